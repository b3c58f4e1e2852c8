/*
 * Hosts the device view and sends hyperlink requests to the system browser through
 * LUtil.OpenBrowser, then marks the request handled so it is not routed any further.
 */
using DravoVio.Util;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace DravoVio.Device.Gensys2.View
{
    /// <summary>
    /// Interaction logic for DeviceVW.xaml
    /// </summary>
    public partial class DeviceVW : UserControl
    {
        public DeviceVW( )
        {
            InitializeComponent( );
        }

        public void OpenBrowser( object sender, RequestNavigateEventArgs e )
        {
            LUtil.OpenBrowser( e.Uri.ToString( ) );
            e.Handled = true;
        }
    }
}
