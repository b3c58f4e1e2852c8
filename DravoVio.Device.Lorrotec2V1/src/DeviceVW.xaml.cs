/*
 * Code-behind whose handler opens a requested navigation URI through LUtil.OpenBrowser.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using DravoVio.Util;
namespace DravoVio.Device.Lorrotec2V1.View {
    public partial class DeviceVW : UserControl {
        public DeviceVW()
        {
            InitializeComponent();
        }
        public void OpenBrowser(object sender, RequestNavigateEventArgs e) {
            LUtil.OpenBrowser(e.Uri.ToString());
            // Marking the event handled stops it routing further up the element tree.
            e.Handled = true;
        }
    }
}
