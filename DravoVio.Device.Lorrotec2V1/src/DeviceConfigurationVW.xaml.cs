/*
 * Forwards tree navigation to DeviceConfigurationVM. The TreeViewItem that raised the event has
 * its Header passed as an LNavigation. Nothing happens unless the DataContext is that view model
 * and the event source is a TreeViewItem.
 */
using DravoVio.Device.Lorrotec2V1.ViewModel;
using System;
using System.Windows;
using System.Windows.Controls;

namespace DravoVio.Device.Lorrotec2V1.View
{
    /// <summary>
    /// Interaction logic for DeviceConfigurationVW.xaml
    /// </summary>
    public partial class DeviceConfigurationVW : UserControl
    {
        public DeviceConfigurationVW()
        {
            InitializeComponent();
        }

        private void ChangeDevicePage(Object sender, RoutedEventArgs e)
        {
            DeviceConfigurationVM VM = this.DataContext as DeviceConfigurationVM;
            TreeViewItem Item = e.OriginalSource as TreeViewItem;
            if (VM != null && Item != null)
            {
                // A Header that isn't an LNavigation reaches ChangeDevicePage as null.
                VM.ChangeDevicePage(Item.Header as DravoVio.Util.LNavigation);
            }
        }
    }
}
