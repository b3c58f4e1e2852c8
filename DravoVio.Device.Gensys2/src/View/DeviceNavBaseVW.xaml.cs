/*
 * Code-behind for the device navigation panel that forwards two user actions to the
 * DeviceNavBaseVM in DataContext: choosing a tree node changes the device page, and pressing
 * Return passes the TxtPassword control to ConnectDevice.
 */
using DravoVio.Device.Gensys2.ViewModel;
using DravoVio.Util;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DravoVio.Device.Gensys2.View
{
    /// <summary>
    /// Interaction logic for DeviceNavBaseVW.xaml
    /// </summary>
    public partial class DeviceNavBaseVW : UserControl
    {
        public DeviceNavBaseVW(  )
        {
            InitializeComponent( );
        }

        private void ChangeDevicePage( object sender, RoutedEventArgs e )
        {
            DeviceNavBaseVM vm = this.DataContext as DeviceNavBaseVM;
            // OriginalSource is the item that raised the routed event, and its Header should hold
            // the LNavigation node; a header of any other type reaches the view model as null.
            TreeViewItem tvi = e.OriginalSource as TreeViewItem;
            if ( vm != null && tvi != null )
            {
                vm.ChangeDevicePage( tvi.Header as LNavigation );
            }
        }

        private void OnKeyDownHandler( object sender, KeyEventArgs e )
        {
            if ( e.Key == Key.Return )
            {
                DeviceNavBaseVM vm = this.DataContext as DeviceNavBaseVM;
                vm.ConnectDevice( TxtPassword );
            }
        }
    }
}
