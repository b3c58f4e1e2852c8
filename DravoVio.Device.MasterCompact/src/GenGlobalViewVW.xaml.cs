/*
 * Code-behind for a bus overview view that shows power and voltage/current panels for one of three
 * layouts and refreshes its values every two seconds. On Loaded it fetches D1_VOLTAGE_SCHEMA,
 * D1_BUS_KW_NOM and D1_BUS_KVAR_NOM from the device and picks the layout from the schema value. It
 * hides that layout's power panel when IsBTB is set, then starts a System.Timers.Timer. Each tick
 * requests the 22 PageVars names with LCommType.SCADA_ONE unless bloc_device is set, and Unloaded
 * disables the timer. GetPrintView turns the same names into a titled four-column string table.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using DravoVio.Util;
using System.Data;
using DravoVio.Device.MasterCompact.Define;
namespace DravoVio.Device.MasterCompact.View
{
    /// <summary>
    /// Interaction logic for GenGlobalViewVW.xaml
    /// </summary>
    public partial class GenGlobalViewVW : LViewGensysCompact
    {
        /// <summary>
        /// Assigned by InitScadaUnitTimer at the end of each Loaded that finds a device; it stays
        /// null, and Unloaded does nothing, when DataContext was not an LDeviceGensysCompact.
        /// </summary>
        System.Timers.Timer tmrScadaUnit = null;
        LDeviceGensysCompact dev = null;

        public GenGlobalViewVW()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(GenGlobalViewVW_Loaded);
            this.Unloaded += new RoutedEventHandler(GenGlobalViewVW_Unloaded);
        }

        void GenGlobalViewVW_Loaded(object sender, RoutedEventArgs e)
        {
            dev = DataContext as LDeviceGensysCompact;
            // With no device the view keeps its XAML visibilities and no polling timer is started.
            if (dev == null)
            {
                return;
            }
            // Both branches below overwrite this 2, with either the cached or the downloaded
            // schema value.
            int iDisplayMode = 2;
            List<LVariableIF> lVarToFind = new List<LVariableIF>();
            // The result replaces the empty list created just above; this method reads only its
            // first entry, which it takes as the schema value.
            lVarToFind = dev.DownloadDataValues( new List<string>() 
            { 
                // Choix d'affichage de la schema de tension
                "D1_VOLTAGE_SCHEMA",
                "D1_BUS_KW_NOM",
                "D1_BUS_KVAR_NOM"
            });
            LVarParameter o;
            // When the download returns nothing, the value already held in dev.Data for
            // D1_VOLTAGE_SCHEMA is used, so the layout follows the last known schema.
            if (lVarToFind == null || lVarToFind.Count == 0)
            {
                iDisplayMode = Convert.ToInt32(dev.Data["D1_VOLTAGE_SCHEMA"].Value);
            }
            else
            {
                o = lVarToFind[0] as LVarParameter;
                // If Convert cannot turn the value into an integer, it throws and the rest of
                // Loaded is skipped, including starting the timer.
                iDisplayMode = Convert.ToInt16(o.Value);
            }
            
            // Each case shows exactly one Power panel and its matching VoltCurrent panel and
            // collapses the other four; schema values outside 0 to 2, such as 5, fall to default
            // and get the same layout as 2.
            switch (iDisplayMode)
            {
                case 0: // Monophasé
                    Power_Monophase.Visibility = Visibility.Visible;
                    VoltCurrent_Monophase.Visibility = Visibility.Visible;
                    Power_Biphase_180.Visibility = Visibility.Collapsed;
                    VoltCurrent_Biphase_180.Visibility = Visibility.Collapsed;
                    Power_Triphase_120.Visibility = Visibility.Collapsed;
                    VoltCurrent_Triphase_120.Visibility = Visibility.Collapsed;
                    // Check if convertor visibility should be forcing to hide
                    if (dev.IsBTB)
                    {
                        // For IsBTB devices the power panel just made visible is collapsed again,
                        // leaving only this layout's voltage/current panel; cases 1, 2 and default
                        // do the same for their own panel.
                        Power_Monophase.Visibility = Visibility.Collapsed;
                    }

                    break;
                case 1: // Biphasé
                    Power_Monophase.Visibility = Visibility.Collapsed;
                    VoltCurrent_Monophase.Visibility = Visibility.Collapsed;
                    Power_Biphase_180.Visibility = Visibility.Visible;
                    VoltCurrent_Biphase_180.Visibility = Visibility.Visible;
                    Power_Triphase_120.Visibility = Visibility.Collapsed;
                    VoltCurrent_Triphase_120.Visibility = Visibility.Collapsed;
                    // Check if convertor visibility should be forcing to hide
                    if (dev.IsBTB)
                    {
                        Power_Biphase_180.Visibility = Visibility.Collapsed;
                    }
                    break;
                case 2: // Triphasé
                    Power_Monophase.Visibility = Visibility.Collapsed;
                    VoltCurrent_Monophase.Visibility = Visibility.Collapsed;
                    Power_Biphase_180.Visibility = Visibility.Collapsed;
                    VoltCurrent_Biphase_180.Visibility = Visibility.Collapsed;
                    Power_Triphase_120.Visibility = Visibility.Visible;
                    VoltCurrent_Triphase_120.Visibility = Visibility.Visible;
                    // Check if convertor visibility should be forcing to hide
                    if (dev.IsBTB)
                    {
                        Power_Triphase_120.Visibility = Visibility.Collapsed;
                    }
                    break;
                default: // Triphasé
                    Power_Monophase.Visibility = Visibility.Collapsed;
                    VoltCurrent_Monophase.Visibility = Visibility.Collapsed;
                    Power_Biphase_180.Visibility = Visibility.Collapsed;
                    VoltCurrent_Biphase_180.Visibility = Visibility.Collapsed;
                    Power_Triphase_120.Visibility = Visibility.Visible;
                    VoltCurrent_Triphase_120.Visibility = Visibility.Visible;

                    // Check if convertor visibility should be forcing to hide
                    if (dev.IsBTB)
                    {
                        Power_Triphase_120.Visibility = Visibility.Collapsed;
                    }
                    break;
            }
            // Polling starts only after the layout is set, and each Loaded creates a new timer
            // that replaces the field.
            InitScadaUnitTimer();
        }

        void GenGlobalViewVW_Unloaded(object sender, RoutedEventArgs e)
        {
            if (tmrScadaUnit != null)
            {
                tmrScadaUnit.Enabled = false;
            }
        }

        void InitScadaUnitTimer()
        {
            tmrScadaUnit = new System.Timers.Timer();
            tmrScadaUnit.Elapsed += OnTimedEvent;
            tmrScadaUnit.Interval = 2000;
            tmrScadaUnit.Enabled = true;
        }

        void OnTimedEvent(Object source, System.Timers.ElapsedEventArgs e)
        {

            // Runs on a thread-pool thread and passes the field set in Loaded; UpdateScadaData
            // checks it for null.
            UpdateScadaData(dev);
            // Reassigning Interval while the timer is enabled restarts its count, so the next tick
            // is measured from this point rather than from the previous tick.
            tmrScadaUnit.Interval = 2000;
        }

        void UpdateScadaUnit(LDeviceGensysCompact dev)
        {
        }

        void UpdateScadaData(LDeviceGensysCompact dev)
        {
            // While bloc_device is true the request is skipped; the timer keeps running, so
            // polling resumes on a later tick once it is false.
            if(dev != null && dev.bloc_device == false)
                dev.DownloadData(LCommType.SCADA_ONE, PageVars);
        }

        /// <summary>
        /// Builds a new list on each read, with the same 22 names as PageVars in the same order.
        /// </summary>
        public static List<string> UnitPageVars
        {
            get
            {
                return new List<string>()
                {
                    "D1_BUS_V1",
                    "D1_BUS_V2",
                    "D1_BUS_V3",
                    "D1_BUS_U31",
                    "D1_BUS_U23",
                    "D1_BUS_U12",
                    "D1_BUS_I1",
                    "D1_BUS_I2",
                    "D1_BUS_I3",

                    "D1_BUS_P1",
                    "D1_BUS_P2",
                    "D1_BUS_P3",
                    "D1_BUS_Q1",
                    "D1_BUS_Q2",
                    "D1_BUS_Q3",
                    "D1_BUS_COSPHI1",
                    "D1_BUS_COSPHI2",
                    "D1_BUS_COSPHI3",
                    

                    "D1_BUS_KW",
                    "D1_BUS_KVAR",
                    "D1_BUS_COSPHI",
                    "D1_BUS_FREQ"                    

                };
            }
        }

        /// <summary>
        /// Returns a fresh list on each read, holding every name the three print pages use plus
        /// D1_BUS_FREQ, which GetPrintView prints on its own.
        /// </summary>
        public static List<string> PageVars
        {
            get
            {
                return new List<string>()
                {
                    "D1_BUS_V1",
                    "D1_BUS_V2",
                    "D1_BUS_V3",
                    "D1_BUS_U31",
                    "D1_BUS_U23",
                    "D1_BUS_U12",
                    "D1_BUS_I1",
                    "D1_BUS_I2",
                    "D1_BUS_I3",
                    "D1_BUS_P1",
                    "D1_BUS_P2",
                    "D1_BUS_P3",
                    "D1_BUS_Q1",
                    "D1_BUS_Q2",
                    "D1_BUS_Q3",
                    "D1_BUS_COSPHI1",
                    "D1_BUS_COSPHI2",
                    "D1_BUS_COSPHI3",
                    "D1_BUS_KW",
                    "D1_BUS_KVAR",
                    "D1_BUS_COSPHI",
                    "D1_BUS_FREQ" 
                };
            }
        }

        /*******************************
         * Printing
         */
        private static List<string> _page1
        {
            // Page numbers differ from print order: GetPrintView emits _page2 first, then _page1,
            // then _page3.
            get
            {
                return new List<string>()
                {  
                    "D1_BUS_P1",
                    "D1_BUS_P2",
                    "D1_BUS_P3",
                    "D1_BUS_Q1",
                    "D1_BUS_Q2",
                    "D1_BUS_Q3",
                    "D1_BUS_COSPHI1",
                    "D1_BUS_COSPHI2",
                    "D1_BUS_COSPHI3",
                 
                };
            }
        }

        private static List<string> _page2
        {
            get
            {
                return new List<string>()
                {
                    "D1_BUS_V1",
                    "D1_BUS_V2",
                    "D1_BUS_V3",
                    "D1_BUS_U31",
                    "D1_BUS_U23",
                    "D1_BUS_U12",
                    "D1_BUS_I1",
                    "D1_BUS_I2",
                    "D1_BUS_I3",
                };
            }
        }

        private static List<string> _page3
        {
            get
            {
                return new List<string>()
                {
                    "D1_BUS_KW",
                    "D1_BUS_KVAR",
                    "D1_BUS_COSPHI", 
                };
            }
        }


        /// <summary>
        /// Returns null for a null device; otherwise 27 rows: a title row, four section rows, 9 + 9
        /// + 3 names from the three pages and one frequency row. Every name must resolve to an
        /// LVarParameter in d.Data, because its fields are read unchecked.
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

            // Only this title row carries h in the Display column; section rows leave the other
            // three cells empty.
            dt.Rows.Add(new object[] { d.Lang["Mains global view"].Value, "h", "", "", });
            dt.Rows.Add(new object[] { d.Lang["Mains voltage/current meters"].Value, "", "", "" });
            LVarParameter o;
            foreach (string varName in GenGlobalViewVW._page2)
            {
                o = d.Data[varName] as LVarParameter;

                dt.Rows.Add(new object[] { o.Num, o.Label, o.ValueFormatted, o.Unit.Label });
            }
            dt.Rows.Add(new object[] { d.Lang["Mains power meters"].Value, "", "", "" });
            foreach (string varName in GenGlobalViewVW._page1)
            {
                o = d.Data[varName] as LVarParameter;

                dt.Rows.Add(new object[] { o.Num, o.Label, o.ValueFormatted, o.Unit.Label });
            }
            dt.Rows.Add(new object[] { d.Lang["Sum of power meters"].Value, "", "", "" });
            foreach (string varName in GenGlobalViewVW._page3)
            {
                o = d.Data[varName] as LVarParameter;

                dt.Rows.Add(new object[] { o.Num, o.Label, o.ValueFormatted, o.Unit.Label });
            }
            dt.Rows.Add(new object[] { d.Lang["Frequency"].Value, "", "", "" });
            // D1_BUS_FREQ is in none of the page lists, so it is looked up directly and printed as
            // the only row under the Frequency section.
            o = d.Data["D1_BUS_FREQ"] as LVarParameter;
            dt.Rows.Add(new object[] { o.Num, o.Label, o.ValueFormatted, o.Unit.Label });

            return dt;
        }


    }
}
