// Test support only: the name of WPF's resource dictionary, so that types implementing
// DravoVio.Device.LDeviceIF load under .NET 10. It has no members; no WPF behaviour is stood in for.
namespace System.Windows
{
    public class ResourceDictionary
    {
    }
}
