using System.Windows.Controls;

namespace DravoVio.Widget
{
    /// <summary>
    /// Place of the device toolbar at the top of the AMF views. No command of it is named in the
    /// code, so it is a blank placeholder.
    /// </summary>
    public class DeviceToolbarVW : UserControl
    {
    }
}
