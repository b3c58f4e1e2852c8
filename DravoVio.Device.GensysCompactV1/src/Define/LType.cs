/*
 * Three codes: PARAM is 11, TEXT is implicitly 12, and FILE is 15.
 */
namespace DravoVio.Device.GensysCompactV1.Define
{
    public enum LType : int { PARAM = 11, TEXT, FILE = 15 }
}
