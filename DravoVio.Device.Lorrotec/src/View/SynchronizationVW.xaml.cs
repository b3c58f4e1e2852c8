/*
 * Synchronization monitoring page that scans its own variable list while visible. The Loaded
 * handler passes the list to StartScada, and the Unloaded handler calls StopScada, so polling
 * stops when the page leaves the view.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace DravoVio.Device.Lorrotec.View
{
    public partial class SynchronizationVW : LViewLorrotec
    {
        /// <summary>
        /// Fixed names scanned on each load, in the order written.
        /// </summary>
        static readonly List<string> _pageVars = new List<string>
        {
                "V00006", "V00007", "V00008",
                "V01047", "V01048", "V01049", "V01050",
                "V02005", "V02006", "V02007",
                "V12010","V12011",
                "V12020","V12021",
        };

        /// <summary>
        /// Returns the static list itself, so edits by callers carry into later scans.
        /// </summary>
        public static List<string> PageVars
        {
            get { return _pageVars; }
        }

        public SynchronizationVW()
        {
            InitializeComponent();

            this.Loaded += new RoutedEventHandler(View_Loaded);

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

            // Called on every unload, so returning to the page restarts the scan from the list.
            dev.StopScada();
        }
    }
}
