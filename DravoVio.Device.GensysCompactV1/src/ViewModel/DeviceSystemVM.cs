/*
 * The same kind of workspace as the Scada one, built from the "System" section with its own icon.
 */
using DravoVio.Util;

namespace DravoVio.Device.GensysCompactV1.ViewModel
{
    public class DeviceSystemVM : DeviceNavBaseVM
    {
        public DeviceSystemVM(LDeviceGensysCompact d)
            : base(d)
        {
            base.DisplayImg = "pack://application:,,,/DravoVio.Device.GensysCompactV1;component/Image/System.png";
            BindLangDisplayName("System");
            // Built at once, so DeviceVM can leave it out when the section yields no page.
            Refresh();
        }

        public override void Refresh()
        {
            base.Refresh();
            CreateNav("System");
        }
    }
}
