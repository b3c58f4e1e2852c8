/*
 * Code-behind that passes the LNavigation header of the tree item that raised a routed event to
 * its DeviceScadaVM data context to switch device pages.
 */
using System.Windows;
using System.Windows.Controls;
using DravoVio.Device.Lorrotec2V1.ViewModel;
using DravoVio.Util;
namespace DravoVio.Device.Lorrotec2V1.View {
    public partial class DeviceScadaVW : UserControl {
        public DeviceScadaVW() {
            InitializeComponent();
        }
        private void ChangeDevicePage(object sender, RoutedEventArgs e) {
            DeviceScadaVM vm = DataContext as DeviceScadaVM;
            TreeViewItem item = e.OriginalSource as TreeViewItem;
            // Events from anything but a tree item, or with no such view model, are ignored; a
            // header that isn't an LNavigation is passed as null.
            if (vm != null && item != null) {
                vm.ChangeDevicePage(item.Header as LNavigation);
            }
        }
    }
}
