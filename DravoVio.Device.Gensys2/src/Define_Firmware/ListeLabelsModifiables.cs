/*
 * Holds one static array of variable identifier strings: V2368 through V2383, then V2556 and
 * V2560.
 */
namespace DravoVio.Device.Gensys2.Define_Firmware
{
    public static class ListeLabelsModifiables
    {
        public static string[] From_v5_00 = { "V2368", "V2369", "V2370", "V2371", "V2372", "V2373", "V2374", "V2375", "V2376", "V2377", "V2378",
                                                "V2379", "V2380", "V2381", "V2382", "V2383", "V2556", "V2560" };
    }
}
