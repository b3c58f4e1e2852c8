/*
 * Two integer lengths, one per kind: PARAM is 2 and TEXT is 14.
 */
namespace DravoVio.Device.GensysCompactV1.Define
{
    public enum LCellLen : int { PARAM = 2, TEXT = 14 }
}
