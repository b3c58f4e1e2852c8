using System.Windows;
using System.Windows.Controls;
using DravoVio.Device.AMF.ViewModel;
using DravoVio.Util;

namespace DravoVio.Device.AMF.View
{
    /// <summary>
    /// View of a device workspace (ViewModel.DeviceNavBaseVM), chosen by the DataTemplate of
    /// Resource.xaml.
    /// </summary>
    public partial class DeviceNavVW : UserControl
    {
        public DeviceNavVW()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The selected node's page is shown (a node without a page lists its children).
        /// </summary>
        private void Nav_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            DeviceNavBaseVM vm = DataContext as DeviceNavBaseVM;
            if (vm != null)
            {
                vm.ChangeDevicePage(e.NewValue as LNavigation);
            }
        }
    }
}
