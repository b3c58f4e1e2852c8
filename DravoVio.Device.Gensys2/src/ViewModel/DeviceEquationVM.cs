/*
 * Workspace for the "Equations" navigation of a device. The constructor sets the icon, binds the
 * localized title and calls Refresh. Refresh raises DeviceName through the base class and rebuilds
 * the navigation from the "Equations" node of the spec data.
 */
using System.Windows;
using System.Windows.Controls;

using DravoVio.Util;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using DravoVio.Device.Gensys2.View;

namespace DravoVio.Device.Gensys2.ViewModel
{
    /// <summary>
    /// DeviceEquationVM
    /// </summary>
    public class DeviceEquationVM : DeviceNavBaseVM
    {
        public DeviceEquationVM(LDeviceGensys2 d) : base(d)
        {
            DisplayImg = "pack://application:,,,/DravoVio.Device.Gensys2;component/Image/Equation.png";
            BindLangDisplayName("Equations");
            Refresh();
        }

        public override void Refresh()
        {
            base.Refresh();

            CreateNav("Equations");
        }
    }
}
