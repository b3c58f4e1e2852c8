using System.Windows.Controls;

namespace DravoVio.Device.AMF.View
{
    /// <summary>
    /// View of the device tab (ViewModel.DeviceVM), chosen by the DataTemplate of Resource.xaml.
    /// </summary>
    public partial class DeviceVW : UserControl
    {
        public DeviceVW()
        {
            InitializeComponent();
        }
    }
}
