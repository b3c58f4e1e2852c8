/*
 * Workspace whose navigation comes from the "Scada" section, with its own icon and translated
 * name.
 */
using DravoVio.Util;

namespace DravoVio.Device.GensysCompactV1.ViewModel
{
    public class DeviceScadaVM : DeviceNavBaseVM
    {
        public DeviceScadaVM(LDeviceGensysCompact d)
            : base(d)
        {
            base.DisplayImg = "pack://application:,,,/DravoVio.Device.GensysCompactV1;component/Image/SystemMonitor.png";
            BindLangDisplayName("Scada");
            // Built at once, because DeviceVM keeps this workspace only if its navigation has
            // children.
            Refresh();
        }

        public override void Refresh()
        {
            base.Refresh();
            CreateNav("Scada");
        }
    }
}
