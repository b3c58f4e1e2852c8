/*
 * Workspace for the "Scada" navigation of a device. Its Refresh raises DeviceName itself instead
 * of calling the base, then rebuilds the tree from the "Scada" node of the spec data.
 */
using DravoVio.Util;

namespace DravoVio.Device.Gensys2.ViewModel
{
    /// <summary>
    /// DeviceScadaVM
    /// </summary>
    public class DeviceScadaVM : DeviceNavBaseVM
    {
        public DeviceScadaVM(LDeviceGensys2 d)
            : base(d)
        {
            DisplayImg = "pack://application:,,,/DravoVio.Device.Gensys2;component/Image/SystemMonitor.png";
            BindLangDisplayName("Scada");
            Refresh();
        }

        public override void Refresh()
        {
            RaisePropertyChanged("DeviceName");

            CreateNav("Scada");
        }

        
    }
}
