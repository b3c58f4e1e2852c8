/*
 * Runs a generator overview page that picks a monophase, biphase or triphase layout from a value
 * read from the device, then polls the generator measurements on a timer. Loaded reads four values
 * once through DownloadDataValues and uses the first to set visibility on three pairs of power and
 * voltage/current panels. It then starts a System.Timers.Timer whose ticks download PageVars
 * unless the device's bloc_device flag is set; Unloaded disables the timer. GetPrintView is static
 * and lays the same measurements out in four headed sections, in a different order from PageVars.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Data;

namespace DravoVio.Device.Lorrotec2V1.View
{
    /// <summary>
    /// Interaction logic for GenGlobalViewVW.xaml
    /// </summary>
    public partial class GenGlobalViewVW : LViewLorrotec2
    {
        #region Variables
        /// <summary>
        /// Replaced by each Loaded; Unloaded only disables it.
        /// </summary>
        private System.Timers.Timer tmrScadaUnit;
        /// <summary>
        /// Set in Loaded and read on the timer's thread-pool thread.
        /// </summary>
        private LDeviceLorrotec2 dev;
        #endregion

        #region Interface

        /// <summary>
        /// Khoi tao GenGlobalViewVW
        /// </summary>
        public GenGlobalViewVW()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(GenGlobalViewVW_Loaded);
            this.Unloaded += GenGlobalViewVW_Unloaded;
        }

        /// <summary>
        /// DataContext must already be an LDeviceLorrotec2 here; a null device throws at the download
        /// call below.
        /// </summary>
        void GenGlobalViewVW_Loaded(object sender, RoutedEventArgs e)
        {
            dev = (DataContext as LDeviceLorrotec2);
            // Starts at 2 so that a null or empty download result falls back to the triphase
            // layout.
            int phase = 2;
            List<LVariableIF> lvar = new List<LVariableIF>();
            // A one-off read at load time, separate from the timer's periodic download. Only the
            // first returned entry is used below; the other three values are fetched but not read
            // here.
            lvar = dev.DownloadDataValues(new List<string>() { "D1_VOLTAGE_SCHEMA", "D1_PNOMINAL_ACTIVE", "D1_GEN_KW_NOM", "D1_GEN_KVAR_NOM" });
            if (lvar == null || lvar.Count == 0)
            {
                phase = 2;
            }
            else
            {
                LVarParameter vtmp = lvar[0] as LVarParameter;
                // Convert.ToInt16 turns a null value into 0, which selects the monophase layout.
                // It rounds fractions to the nearest even number, so 1.5 gives 2 and 0.5 gives 0.
                // It throws on text that is not a number or on values above 32767, which ends
                // Loaded before the timer starts.
                phase = System.Convert.ToInt16(vtmp.Value);

            }
            // Afterwards exactly one panel pair is Visible: 0 shows the monophase pair, 1 the
            // biphase 180 pair, and 2 or any other value the triphase 120 pair. Hidden, unlike
            // Collapsed, keeps the space of the other panels reserved in the layout.
            switch (phase)
            {
                case 0:
                    this.Power_Monophase.Visibility = System.Windows.Visibility.Visible;
                    this.VoltCurrent_Monophase.Visibility = System.Windows.Visibility.Visible;
                    this.Power_Biphase_180.Visibility = System.Windows.Visibility.Hidden;
                    this.VoltCurrent_Biphase_180.Visibility = System.Windows.Visibility.Hidden;
                    this.Power_Triphase_120.Visibility = System.Windows.Visibility.Hidden;
                    this.VoltCurrent_Triphase_120.Visibility = System.Windows.Visibility.Hidden;
                    break;
                case 1:
                    this.Power_Monophase.Visibility = System.Windows.Visibility.Hidden;
                    this.VoltCurrent_Monophase.Visibility = System.Windows.Visibility.Hidden;
                    this.Power_Biphase_180.Visibility = System.Windows.Visibility.Visible;
                    this.VoltCurrent_Biphase_180.Visibility = System.Windows.Visibility.Visible;
                    this.Power_Triphase_120.Visibility = System.Windows.Visibility.Hidden;
                    this.VoltCurrent_Triphase_120.Visibility = System.Windows.Visibility.Hidden;
                    break;
                case 2:
                    this.Power_Monophase.Visibility = System.Windows.Visibility.Hidden;
                    this.VoltCurrent_Monophase.Visibility = System.Windows.Visibility.Hidden;
                    this.Power_Biphase_180.Visibility = System.Windows.Visibility.Hidden;
                    this.VoltCurrent_Biphase_180.Visibility = System.Windows.Visibility.Hidden;
                    this.Power_Triphase_120.Visibility = System.Windows.Visibility.Visible;
                    this.VoltCurrent_Triphase_120.Visibility = System.Windows.Visibility.Visible;
                    break;
                default:
                    this.Power_Monophase.Visibility = System.Windows.Visibility.Hidden;
                    this.VoltCurrent_Monophase.Visibility = System.Windows.Visibility.Hidden;
                    this.Power_Biphase_180.Visibility = System.Windows.Visibility.Hidden;
                    this.VoltCurrent_Biphase_180.Visibility = System.Windows.Visibility.Hidden;
                    this.Power_Triphase_120.Visibility = System.Windows.Visibility.Visible;
                    this.VoltCurrent_Triphase_120.Visibility = System.Windows.Visibility.Visible;
                    break;
            }
            // Polling starts only after the layout is chosen, so an exception above leaves this
            // load without a timer.
            InitScadaUnitTimer();
        }

        void GenGlobalViewVW_Unloaded(object sender, RoutedEventArgs e)
        {
            if (tmrScadaUnit != null)
            {
                tmrScadaUnit.Enabled = false;
            }
        }

        private void InitScadaUnitTimer()
        {
            tmrScadaUnit = new System.Timers.Timer();
            tmrScadaUnit.Elapsed += new System.Timers.ElapsedEventHandler(OnTimedEvent);
            tmrScadaUnit.Interval = LConstantLorrotec2.SCADA_INTERVAL;
            // Interval is in milliseconds; AutoReset stays true, so ticks repeat until Unloaded
            // disables the timer.
            tmrScadaUnit.Enabled = true;
        }

        /// <summary>
        /// Runs on a thread-pool thread. There is no null check on dev here because UpdateScadaData
        /// checks it.
        /// </summary>
        private void OnTimedEvent(object source, System.Timers.ElapsedEventArgs e)
        {
            UpdateScadaData(dev);
            // Setting Interval on an enabled System.Timers.Timer restarts its countdown, so the
            // next tick comes a full interval after this download returns.
            tmrScadaUnit.Interval = LConstantLorrotec2.SCADA_INTERVAL;
        }

        private void UpdateScadaUnit(LDeviceLorrotec2 dev)
        {
        }

        private void UpdateScadaData(LDeviceLorrotec2 dev)
        {
            // Ticks that arrive while bloc_device is true are skipped, and the timer keeps
            // running.
            if (dev != null && !dev.bloc_device)
            {
                dev.DownloadData(Define.LCommType.SCADA_ONE, PageVars);
            }
        }
        #endregion

        #region Delegate and Event

        /// <summary>
        /// Page Vars of the GenGlobalView View
        /// </summary>
        public static List<string> UnitPageVars
        {
            get
            {
                // Returns the same 22 names in the same order as PageVars, as a new list on each
                // read.
                return new List<string>() { 
                    "D1_GEN_V1",
                    "D1_GEN_V2",
                    "D1_GEN_V3",
                    "D1_GEN_U31",
                    "D1_GEN_U23",
                    "D1_GEN_U12",
                    "D1_GEN_I1",
                    "D1_GEN_I2",
                    "D1_GEN_I3",
                    "D1_GEN_P1",
                    "D1_GEN_P2",
                    "D1_GEN_P3",
                    "D1_GEN_Q1",
                    "D1_GEN_Q2",
                    "D1_GEN_Q3",
                    "D1_GEN_COSPHI1",
                    "D1_GEN_COSPHI2",
                    "D1_GEN_COSPHI3",
                    "D1_GEN_KW",
                    "D1_GEN_KVAR",
                    "D1_GEN_COSPHI",
                    "D1_GEN_FREQ"};
            }
        }


        public static List<string> PageVars
        {
            get
            {
                // These 22 names are what each timer tick downloads; every read yields a new list.
                return new List<string>()
                {                    
                    "D1_GEN_V1",
                    "D1_GEN_V2",
                    "D1_GEN_V3",
                    "D1_GEN_U31",
                    "D1_GEN_U23",
                    "D1_GEN_U12",
                    "D1_GEN_I1",
                    "D1_GEN_I2",
                    "D1_GEN_I3",
                    "D1_GEN_P1",
                    "D1_GEN_P2",
                    "D1_GEN_P3",
                    "D1_GEN_Q1",
                    "D1_GEN_Q2",
                    "D1_GEN_Q3",
                    "D1_GEN_COSPHI1",
                    "D1_GEN_COSPHI2",
                    "D1_GEN_COSPHI3",
                    "D1_GEN_KW",
                    "D1_GEN_KVAR",
                    "D1_GEN_COSPHI",
                    "D1_GEN_FREQ"
                };
            }
        }
        /// <summary>
        /// Holds the nine per-phase P, Q and COSPHI names for phases 1 to 3.
        /// </summary>
        private static List<string> _page1
        {
            get
            {
                return new List<string>()
                {                    
                    "D1_GEN_P1",
                    "D1_GEN_P2",
                    "D1_GEN_P3",
                    "D1_GEN_Q1",
                    "D1_GEN_Q2",
                    "D1_GEN_Q3",
                    "D1_GEN_COSPHI1",
                    "D1_GEN_COSPHI2",
                    "D1_GEN_COSPHI3"
                };
            }
        }
        private static List<string> _page2
        {
            get
            {
                return new List<string>()
                {
                    "D1_GEN_V1",
                    "D1_GEN_V2",
                    "D1_GEN_V3",
                    "D1_GEN_U31",
                    "D1_GEN_U23",
                    "D1_GEN_U12",
                    "D1_GEN_I1",
                    "D1_GEN_I2",
                    "D1_GEN_I3"
                };
            }
        }
        /// <summary>
        /// Holds the three summed names. D1_GEN_FREQ is in none of the three page lists and is
        /// printed on its own at the end.
        /// </summary>
        private static List<string> _page3
        {
            get
            {
                return new List<string>()
                {
                    "D1_GEN_KW",
                    "D1_GEN_KVAR",
                    "D1_GEN_COSPHI"
                };
            }
        }


        #endregion

        #region Method

        /// <summary>
        /// Print View.
        /// </summary>
        /// <param name="d"></param>
        /// <returns></returns>
        public static DataTable GetPrintView(LDeviceLorrotec2 d)
        {
            if (d == null) { return null; }
            DataTable t = new DataTable();
            t.Columns.Add("Name", typeof(System.String));
            t.Columns.Add("Display", typeof(System.String));
            t.Columns.Add("Value", typeof(System.String));
            t.Columns.Add("Unit", typeof(System.String));
            // Title row, the only row with "h" in the second column.
            t.Rows.Add(new Object[] { d.Lang["Global view generator"].Value, "h", "", "" });
            t.Rows.Add(new Object[] { d.Lang["Generator voltage/current meters"].Value, "", "", "" });
            // Sections print in this order: voltage/current (_page2), power (_page1), sums
            // (_page3), then frequency. Missing or non-LVarParameter entries are skipped, but
            // their section heading still appears.
            foreach (string s in _page2)
            {
                LVarParameter vs = d.Data[s] as LVarParameter;
                if (vs != null)
                {
                    t.Rows.Add(new Object[] { vs.Num, vs.Label, vs.ValueFormatted, vs.Unit.Label });
                }
            }

            t.Rows.Add(new Object[] { d.Lang["Generator power meters"].Value, "", "", "" });
            foreach (string s in _page1)
            {
                LVarParameter vs = d.Data[s] as LVarParameter;
                if (vs != null)
                {
                    t.Rows.Add(new Object[] { vs.Num, vs.Label, vs.ValueFormatted, vs.Unit.Label });
                }
            }
            t.Rows.Add(new Object[] { d.Lang["Sum of generator power meters"].Value, "", "", "" });
            foreach (string s in _page3)
            {
                LVarParameter vs = d.Data[s] as LVarParameter;
                if (vs != null)
                {
                    t.Rows.Add(new Object[] { vs.Num, vs.Label, vs.ValueFormatted, vs.Unit.Label });
                }
            }
            t.Rows.Add(new Object[] { d.Lang["Generator frequency"].Value, "", "", "" });
            // With every name found the table has 1 title + 4 headings + 9 + 9 + 3 + 1 parameters
            // = 27 rows.
            LVarParameter sef = d.Data["D1_GEN_FREQ"] as LVarParameter;
            if (sef != null)
            {
                t.Rows.Add(new Object[] { sef.Num, sef.Label, sef.ValueFormatted, sef.Unit.Label });
            }
            return t;
        }
        #endregion

    }

}
