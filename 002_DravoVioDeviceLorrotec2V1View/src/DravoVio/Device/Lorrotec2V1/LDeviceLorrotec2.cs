namespace DravoVio.Device.Lorrotec2V1
{
    public class LDeviceLorrotec2
    {
    }
}
