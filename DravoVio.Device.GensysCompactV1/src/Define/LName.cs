/*
 * Integer codes with gaps; a member without a value follows the one before it, so FILE_PARAM to
 * FILE_UNIT are 81 to 83 and FAULT and LOG are 91 and 92.
 */
namespace DravoVio.Device.GensysCompactV1.Define
{
    public enum LName : int { PASSWORD = 3, REG1_BLOCK0 = 60, REG2_BLOCK0 = 70, FILE_CONFIG = 80, FILE_PARAM, FILE_LABEL, FILE_UNIT, ALARM = 90, FAULT, LOG, VERSION = 1 }
}
