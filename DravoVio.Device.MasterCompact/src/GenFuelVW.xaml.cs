/*
 * Code-behind for a view of two groups of device parameters that polls the device every two
 * seconds while loaded and can print the same values. Loaded stores the DataContext device and, if
 * there is one, starts a System.Timers.Timer. The timer's Elapsed handler requests the PageVars
 * names with LCommType.SCADA_ONE unless bloc_device is set. Unloaded only disables that timer, and
 * GetPrintView builds a four-column string table from _page1 and _page2.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Data;
using DravoVio.Device.MasterCompact.Define;
using System.Windows.Media.Media3D;

namespace DravoVio.Device.MasterCompact.View
{
    /// <summary>
    /// Interaction logic for GenFuelVW.xaml
    /// </summary>
    public partial class GenFuelVW : LViewGensysCompact
    {
        /// <summary>
        /// Created anew by InitScadaTimer on each Loaded that finds a device; it stays null if none
        /// was ever found, which Unloaded checks.
        /// </summary>
        System.Timers.Timer tmrScadaUnit = null;
        LDeviceGensysCompact dev = null;
       
        public GenFuelVW()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(GenFuelVW_Loaded);
            this.Unloaded += new RoutedEventHandler(GenFuelVW_Unloaded);
            

        }

        void GenFuelVW_Loaded(object sender, RoutedEventArgs e)
        {
            dev = DataContext as LDeviceGensysCompact;
            if (dev != null)
            {
                InitScadaTimer();
            } 
            
        }

        void GenFuelVW_Unloaded(object sender, RoutedEventArgs e)
        {
            if (tmrScadaUnit != null)
            {
                tmrScadaUnit.Enabled = false;
            }
        }

        void InitScadaTimer()
        {
            tmrScadaUnit = new System.Timers.Timer();
            tmrScadaUnit.Elapsed += OnTimedEvent;
            // Elapsed fires every 2000 ms on a thread-pool thread, not the UI thread, and
            // AutoReset keeps its default, so it repeats until Unloaded disables it.
            tmrScadaUnit.Interval = 2000;
            tmrScadaUnit.Enabled = true;
        }

        void OnTimedEvent(Object source, System.Timers.ElapsedEventArgs e)
        {
            if (dev != null)
            {
                UpdateScadaData(dev);
            }

        }

        void UpdateScadaData(LDeviceGensysCompact dev)
        {
            // While bloc_device is true the request is skipped; the timer keeps running, so the
            // next tick checks again.
            if (dev != null && dev.bloc_device == false)
                dev.DownloadData(LCommType.SCADA_ONE, PageVars);
        }


        private static List<string> _page1
        {
            get
            {
                return new List<string>()
                {"V00072",
                 "V00202"
                };
            }
        }

        private static List<string> _page2
        {
            get
            {
                return new List<string>()
                {"V04402",
                 "V02204",
                 "V02105",
                 "V02204"
                };
            }
        }




        /// <summary>
        /// Builds a new list on every read: the entries of _page1 and _page2 in the same order,
        /// plus three names that are polled but not printed.
        /// </summary>
        public static List<string> PageVars
        {
            get
            {
                return new List<string>()
                {
                    "V00072", "V00202","V04402","V02204","V02105","V02204","V2032","V2025","V2058",
                };
            }
        }

        /// <summary>
        /// Returns null for a null device; otherwise nine rows: a title row, a section row before
        /// each page and one row per name (1 + 1 + 2 + 1 + 4). Each name must resolve to an
        /// LVarParameter in d.Data.
        /// </summary>
        public static DataTable GetPrintView(LDeviceGensysCompact d)
        {
            if (d == null)
            {
                return null;
            }
            DataTable dt = new DataTable();
            dt.Columns.Add("Name", Type.GetType("System.String"));
            dt.Columns.Add("Display", Type.GetType("System.String"));
            dt.Columns.Add("Value", Type.GetType("System.String"));
            dt.Columns.Add("Unit", Type.GetType("System.String"));

            dt.Rows.Add(new object[] { d.Lang["Speed output summary"].Value, "h", "", "" });
            dt.Rows.Add(new object[] { d.Lang["Power/speed meter"].Value, "", "", "" });
            LVarParameter p;
            foreach (string varName in GenFuelVW._page1)
            {
                p = d.Data[varName] as LVarParameter;

                dt.Rows.Add(new object[] { p.Num, p.Label, p.ValueFormatted, p.Unit.Label });
            }
            dt.Rows.Add(new object[] { d.Lang["Power/speed control"].Value, "", "", "" });
            
            foreach (string varName in GenFuelVW._page2)
            {
                p = d.Data[varName] as LVarParameter;
                dt.Rows.Add(new object[] { p.Num, p.Label, p.ValueFormatted, p.Unit.Label });
            }

            return dt;
        }

    }
}
