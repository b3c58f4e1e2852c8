/*
 * Monitoring page that scans a fixed variable list while shown: the Loaded handler starts the
 * device scan with the page list, and the Unloaded handler stops it. The list holds every name
 * scanned by the IOPotentiometerVW page, plus V00110, V00111, V00107 and V10041.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace DravoVio.Device.Lorrotec.View
{
    public partial class IOPotentiometerPlusVW : LViewLorrotec
    {
        /// <summary>
        /// Passed to StartScada exactly as written, repeated names included, on every load.
        /// </summary>
        static readonly List<string> _pageVars = new List<string>
        {
                "V00109", "V02193", "V10035",
                "V00013", "V00014", "V10036", "V10042", "V10043",
                "V00112", "V00110", "V00111", "V00113",
                "V00107",
                "V10034",
                "V00004", "V00005",
                "V10033", "V10032", "V10031", "V10041",
                "V12002",
                "V02000",
                "V12010", "V12011",
                "V12001", "V02001",
                "V12020", "V12021",
                "V00112", "V00113", "V00114", "V00115", "V00116", "V00117",
        };

        /// <summary>
        /// Hands out the live static list, so any change to it affects every later load of this
        /// page.
        /// </summary>
        public static List<string> PageVars
        {
            get { return _pageVars; }
        }

        public IOPotentiometerPlusVW()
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

        /// <summary>
        /// StopScada takes no list, so it ends the running scan without naming which variables it
        /// covered.
        /// </summary>
        void View_Unloaded(object sender, RoutedEventArgs e)
        {
            // Lay bien DataContext
            LDeviceLorrotec dev = this.DataContext as LDeviceLorrotec;

            dev.StopScada();
        }
    }
}
