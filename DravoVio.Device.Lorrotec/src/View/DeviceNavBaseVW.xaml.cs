/*
 * Code-behind for the navigation tree: a routed event from a tree item becomes a page change on
 * the DeviceNavBaseVM set as DataContext.
 */
using System.Windows;
using System.Windows.Controls;

using DravoVio.Util;
using DravoVio.Device.Lorrotec.ViewModel;

namespace DravoVio.Device.Lorrotec.View
{
    /// <summary>
    /// Interaction logic for DeviceNavBaseVW.xaml
    /// </summary>
    public partial class DeviceNavBaseVW : UserControl
    {
        public DeviceNavBaseVW()
        {
            InitializeComponent();
        }

        /// <summary>
        /// OriginalSource is the tree item that raised the event. A header that is not an
        /// LNavigation is passed as null, which ChangeDevicePage ignores.
        /// </summary>
        private void ChangeDevicePage(object sender, RoutedEventArgs e)
        {
            DeviceNavBaseVM dvm = this.DataContext as DeviceNavBaseVM;
            TreeViewItem v = e.OriginalSource as TreeViewItem;

            if (dvm != null && v != null)
            {
                dvm.ChangeDevicePage(v.Header as LNavigation);
            }
        }
    }
}
