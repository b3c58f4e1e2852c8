/*
 * Twenty-one integer codes numbered consecutively with no gaps, from SCADA at 0 to UPDATE at 20,
 * so each value is unique.
 */
namespace DravoVio.Device.GensysCompactV1.Define
{
    public enum LCommType : int { SCADA = 0, SCADA_VALUES = 1, WRITECONFIG = 2, WRITEPASSWORD = 3, LOGO = 4, FAULT = 5, ALARM = 6, LOG = 7, FILE = 8, PASSWORD = 9, TEST = 10, PAGE = 11, SCADA_ONE = 12, VERSION = 13, SCADA_UNIT = 14, ALL = 15, HTTP = 16, LABEL = 17, TEXT = 18, UNIT = 19, UPDATE = 20 }
}
