/*
 * Forwards tree navigation to DeviceNavBaseVM in the same way as the configuration view. It also
 * reacts to the Return key by asking the view model to connect, handing it the password control.
 */
using DravoVio.Device.Lorrotec2V1.Define;
using DravoVio.Device.Lorrotec2V1.ViewModel;
using DravoVio.Util;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DravoVio.Device.Lorrotec2V1.View
{
    /// <summary>
    /// Logique d'interaction pour DeviceNavBaseVW.xaml
    /// </summary>
    public partial class DeviceNavBaseVW : UserControl
    {
        public DeviceNavBaseVW()
        {
            InitializeComponent();
        }

        private void ChangeDevicePage(Object sender, RoutedEventArgs e)
        {
            DeviceNavBaseVM VM = this.DataContext as DeviceNavBaseVM;
            TreeViewItem Item = e.OriginalSource as TreeViewItem;
            if (VM != null && Item != null)
            {
                VM.ChangeDevicePage(Item.Header as DravoVio.Util.LNavigation);
            }
        }

        private void OnKeyDownHandler(object sender, KeyEventArgs e)
        {
            DeviceNavBaseVM VM = this.DataContext as DeviceNavBaseVM;
            // Only Return triggers a connection attempt, and every other key passes through
            // unhandled.
            if (e.Key == Key.Return)
            {
                // Passes the password control itself rather than its text, so ConnectDevice reads
                // the entry from the control.
                VM.ConnectDevice(TxtPassword);
            }
        }
    }
}
