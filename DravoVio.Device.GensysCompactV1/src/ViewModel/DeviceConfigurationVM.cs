/*
 * Configuration workspace of the device: it sets its icon and a language-bound title, then builds
 * its tree from the spec's Navigation element named "Configuration", which each Refresh rebuilds
 * after raising DeviceName.
 */
using DravoVio.Util;

namespace DravoVio.Device.GensysCompactV1.ViewModel
{
    public class DeviceConfigurationVM : DeviceNavBaseVM
    {
        public DeviceConfigurationVM(LDeviceGensysCompact d)
            : base(d)
        {
            base.DisplayImg = "pack://application:,,,/DravoVio.Device.GensysCompactV1;component/Image/Config.png";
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
