/*
 * Workspace for the "System" navigation of a device. The constructor sets the icon and localized
 * title, and Refresh raises DeviceName and rebuilds the tree from the "System" node.
 */
using DravoVio.Util;

namespace DravoVio.Device.Gensys2.ViewModel
{
    /// <summary>
    /// DeviceSystemVM
    /// </summary>
    public class DeviceSystemVM : DeviceNavBaseVM
    {
        public DeviceSystemVM(LDeviceGensys2 d)
            : base(d)
        {
            DisplayImg = "pack://application:,,,/DravoVio.Device.Gensys2;component/Image/System.png";
            BindLangDisplayName("System");
            Refresh();
        }

        public override void Refresh()
        {
            base.Refresh();

            CreateNav("System");
        }
    }
}
