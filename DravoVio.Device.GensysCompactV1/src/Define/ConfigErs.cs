/*
 * Six error codes, numbered implicitly from 0 (VarNumber) to 5 (AccessDenied).
 */
namespace DravoVio.Device.GensysCompactV1.Define
{
    public enum ConfigErs
    {
        VarNumber,
        VarValue,
        OutOfRange,
        AccessRestricted,
        EquTextTooBig,
        AccessDenied,
    }
}
