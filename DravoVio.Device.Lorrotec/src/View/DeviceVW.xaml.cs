/*
 * Code-behind for the device view, whose only logic passes hyperlink targets to LUtil.OpenBrowser.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

using DravoVio.Util;

namespace DravoVio.Device.Lorrotec.View
{
    /// <summary>
    /// Interaction logic for DeviceVW.xaml
    /// </summary>
    public partial class DeviceVW : UserControl
    {
        public DeviceVW()
        {
            InitializeComponent();
        }

        public void OpenBrowser(object sender, RequestNavigateEventArgs e)
        {
            LUtil.OpenBrowser(e.Uri.ToString());
            // Marking the event handled stops the navigation from being processed any further.
            e.Handled = true;
        }
    }
}
