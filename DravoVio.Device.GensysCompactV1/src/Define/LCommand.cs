/*
 * Integer command codes: GET, SET and STATE use 10 to 12, while READ, WRITE and READWRITE use 1 to
 * 3, with 3 equal to READ plus WRITE.
 */
namespace DravoVio.Device.GensysCompactV1.Define
{
    public enum LCommand : int { GET = 10, SET = 11, STATE = 12, READ = 1, WRITE = 2, READWRITE = 3 }
}
