/*
 * Monitoring page that polls its variable list between the Loaded and Unloaded events: loading
 * starts the device scan with the list, and unloading stops it. No other logic runs, so what the
 * page shows depends on these scanned names and the XAML bindings.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace DravoVio.Device.Lorrotec.View
{
    public partial class IOPotentiometerVW : LViewLorrotec
    {
        /// <summary>
        /// The order here is the order given to StartScada on each load.
        /// </summary>
        static readonly List<string> _pageVars = new List<string>
        {
                "V00109", "V12010", "V12011", "V12020", "V12021", "V02193", "V10035",
                "V00013", "V00014", "V10036", "V10042", "V10043",
                "V00112", "V00113", "V00114", "V00115", "V00116", "V00117",
                "V10034",
                "V00004", "V00005",
                "V10033", "V10032", "V10031",
                "V12002",
                "V02000",
                "V12001", "V02001",
        };

        /// <summary>
        /// Exposes the list reference itself; callers must not change it unless they want this
        /// page's scan to change.
        /// </summary>
        public static List<string> PageVars
        {
            get { return _pageVars; }
        }

        public IOPotentiometerVW()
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
        /// Stops the scan without a variable list, so the stop is not limited to this page's names.
        /// </summary>
        void View_Unloaded(object sender, RoutedEventArgs e)
        {
            // Lay bien DataContext
            LDeviceLorrotec dev = this.DataContext as LDeviceLorrotec;

            dev.StopScada();
        }
    }
}
