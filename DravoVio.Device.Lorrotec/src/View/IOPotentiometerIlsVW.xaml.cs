/*
 * Monitoring page that scans a fixed set of device variables only while it is shown. Loading
 * passes the page list to StartScada, and unloading calls StopScada, so the scan lasts from the
 * Loaded event to the Unloaded event.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace DravoVio.Device.Lorrotec.View
{
    public partial class IOPotentiometerIlsVW : LViewLorrotec
    {
        /// <summary>
        /// Names handed to StartScada, in this order, each time the page loads.
        /// </summary>
        static readonly List<string> _pageVars = new List<string>
        {
                "V00109", "V12010", "V12011", "V02193", "V10035",
                "V00112", "V00113", "V00114", "V00115", "V00116", "V00117", "V10034",
                "V00004", "V00005",
                "V00107",
                "V12002",
                "V02000",
        };

        /// <summary>
        /// Returns the same list object, not a copy, so a caller that edits it changes what the
        /// next load scans.
        /// </summary>
        public static List<string> PageVars
        {
            get { return _pageVars; }
        }

        public IOPotentiometerIlsVW()
        {
            InitializeComponent();

            this.Loaded += new RoutedEventHandler(View_Loaded);

            // Unloaded pairs with Loaded, so leaving the page ends the scan it started.
            this.Unloaded += new RoutedEventHandler(View_Unloaded);
        }

        void View_Loaded(object sender, RoutedEventArgs e)
        {
            // Lay bien DataContext
            LDeviceLorrotec dev = this.DataContext as LDeviceLorrotec;

            dev.StartScada(_pageVars);
        }

        void View_Unloaded(object sender, RoutedEventArgs e)
        {
            // Lay bien DataContext
            LDeviceLorrotec dev = this.DataContext as LDeviceLorrotec;

            dev.StopScada();
        }
    }
}
