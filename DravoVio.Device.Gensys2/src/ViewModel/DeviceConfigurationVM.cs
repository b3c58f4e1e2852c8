/*
 * Workspace for the "Configuration" navigation of a device. It sets its icon and localized title,
 * then builds the navigation tree from the device spec data. Refresh rebuilds that tree each time
 * it is called.
 */
using DravoVio.Util;

namespace DravoVio.Device.Gensys2.ViewModel
{
    /// <summary>
    /// DeviceConfigurationVM
    /// </summary>
    public class DeviceConfigurationVM : DeviceNavBaseVM
    {
        public DeviceConfigurationVM(LDeviceGensys2 d)
            : base(d)
        {
            DisplayImg = "pack://application:,,,/DravoVio.Device.Gensys2;component/Image/Config.png";
            BindLangDisplayName("Configuration");
            Refresh();
        }

        public override void Refresh()
        {
            base.Refresh();

            CreateNav("Configuration");
        }
    }
}
