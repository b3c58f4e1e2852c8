/*
 * Four identity kinds, numbered 0 to 3 in declared order.
 */
namespace DravoVio.Device.Lorrotec2V1.Define
{
    public enum LIdentify : int { GEN, LCD, COM, SOF }
}
