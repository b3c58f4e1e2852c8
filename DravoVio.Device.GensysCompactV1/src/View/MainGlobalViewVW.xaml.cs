/*
 * Shows the mains bus measurements of one device and keeps them refreshed. On load, the view reads
 * the voltage schema and picks the matching single-, two- or three-phase diagram. It then adjusts
 * rows and labels for Prime or Mains devices and starts a two-second timer. Each tick downloads
 * the PageVars values through the device in the dev field, which the load handler set, and
 * unloading disables the timer. GetPrintView builds a separate printable table from the same
 * device data.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;

using DravoVio.Util;
using DravoVio.Device.GensysCompactV1.Data;
using DravoVio.Device.GensysCompactV1.Define;

namespace DravoVio.Device.GensysCompactV1.View
{
    /// <summary>
    /// Logique d'interaction pour MainGlobalViewVW.xaml
    /// </summary> 
    public partial class MainGlobalViewVW : LViewGensysCompact
    {
        /// <summary>
        /// Polling timer; a new one is created on every Loaded, and Unloaded only disables the
        /// current one.
        /// </summary>
        private System.Timers.Timer tmrScadaUnit;
        /// <summary>
        /// Device captured on load and read by every timer tick; it stays null if the DataContext
        /// was not a device.
        /// </summary>
        private LDeviceGensysCompact dev;

        public MainGlobalViewVW()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(MainGlobalViewVW_Loaded);
            this.Unloaded += new RoutedEventHandler(MainGlobalViewVW_Unloaded);
        }

        private void MainGlobalViewVW_Loaded(object sender, RoutedEventArgs e)
        {
            dev = this.DataContext as LDeviceGensysCompact;
            if (dev == null) return;
            int voltage_schema = 2;
            List<LVariableIF> res = new List<LVariableIF>();
            // Asks the device for a fresh schema reading; a null or empty result falls back to the
            // value already held in dev.Data, and the initial 2 is always overwritten.
            res = dev.DownloadDataValues(new List<string>() { "D1_VOLTAGE_SCHEMA" });
            if (res == null || res.Count == 0)
            {
                // We didn't succeed to get the real value, take the one on the interface
                voltage_schema = Convert.ToInt32(dev.Data["D1_VOLTAGE_SCHEMA"].Value);
            }
            else
            {
                LVarParameter var_value;
                var_value = res[0] as LVarParameter;
                voltage_schema = Convert.ToInt16(var_value.Value);
            }
            // Prime devices lose the third row of each phase grid by giving it height 0, and the
            // power/cosPhi block is set to Hidden, so it still keeps its layout space.
            if (dev.IsPrime)
            {
                // Hide lines 3
                this.Triphase_Grid.RowDefinitions[2].Height = new GridLength(0);
                this.Biphase_Grid.RowDefinitions[2].Height = new GridLength(0);
                this.Monophase_Grid.RowDefinitions[2].Height = new GridLength(0);

                this.P_Q_cosPhi.Visibility = System.Windows.Visibility.Hidden;
            }
            else if (dev.IsMains)
            {
                // A non-zero D1_MAINS_KW_MEAS, for example 1, disables the I1 current and the kVAR
                // and cosPhi labels and units in all three layouts. A value of 0 enables them all
                // again, so each load sets the state either way.
                if (Convert.ToInt32(dev.Data["D1_MAINS_KW_MEAS"].Value) != 0)
                {
                    // Only one wattmeter - desable some labels and numerical
                    D1_BUS_I1_LBL_Triphase.IsEnabled = false;
                    D1_BUS_I1_UNIT_Triphase.IsEnabled = false;
                    D1_BUS_I1_LBL_Biphase.IsEnabled = false;
                    D1_BUS_I1_UNIT_Biphase.IsEnabled = false;
                    D1_BUS_I1_LBL_Monophase.IsEnabled = false;
                    D1_BUS_I1_UNIT_Monophase.IsEnabled = false;

                    D1_BUS_KVAR_LBL.IsEnabled = false;
                    D1_BUS_KVAR_UNIT.IsEnabled = false;
                    D1_BUS_COSPHI_LBL.IsEnabled = false;
                    D1_BUS_COSPHI_UNIT.IsEnabled = false;
                }
                else
                {
                    // 3 wattmeters - normal case
                    D1_BUS_I1_LBL_Triphase.IsEnabled = true;
                    D1_BUS_I1_UNIT_Triphase.IsEnabled = true;
                    D1_BUS_I1_LBL_Biphase.IsEnabled = true;
                    D1_BUS_I1_UNIT_Biphase.IsEnabled = true;
                    D1_BUS_I1_LBL_Monophase.IsEnabled = true;
                    D1_BUS_I1_UNIT_Monophase.IsEnabled = true;

                    D1_BUS_KVAR_LBL.IsEnabled = true;
                    D1_BUS_KVAR_UNIT.IsEnabled = true;
                    D1_BUS_COSPHI_LBL.IsEnabled = true;
                    D1_BUS_COSPHI_UNIT.IsEnabled = true;
                }
            }
            // Schema 0 shows the single-phase diagram, 1 the 180-degree two-phase one and 2 the
            // 120-degree three-phase one; any other value, such as 5, falls to the two-phase
            // diagram.
            switch (voltage_schema)
            {
                case 0:
                    this.VoltCurrent_Monophase.Visibility = Visibility.Visible;
                    this.VoltCurrent_Biphase_180.Visibility = Visibility.Hidden;
                    this.VoltCurrent_Triphase_120.Visibility = Visibility.Hidden;
                    break;
                case 1:
                    this.VoltCurrent_Monophase.Visibility = Visibility.Hidden;
                    this.VoltCurrent_Biphase_180.Visibility = Visibility.Visible;
                    this.VoltCurrent_Triphase_120.Visibility = Visibility.Hidden;
                    break;
                case 2:
                    this.VoltCurrent_Monophase.Visibility = Visibility.Hidden;
                    this.VoltCurrent_Biphase_180.Visibility = Visibility.Hidden;
                    this.VoltCurrent_Triphase_120.Visibility = Visibility.Visible;
                    break;
                default:
                   this.VoltCurrent_Monophase.Visibility = Visibility.Hidden;
                    this.VoltCurrent_Biphase_180.Visibility = Visibility.Visible;
                    this.VoltCurrent_Triphase_120.Visibility = Visibility.Hidden;
                    break;
            }
            // Polling starts only after the layout is set; the early return when no device is
            // present means no timer is started.
            InitScadaUnitTimer();

        }
        private void MainGlobalViewVW_Unloaded(object sender, RoutedEventArgs e)
        {
            // Only disables the timer; the object stays referenced until the next Loaded replaces
            // it.
            if (this.tmrScadaUnit != null)
                this.tmrScadaUnit.Enabled = false;
        }
        /// <summary>
        /// Elapsed is raised on a thread-pool thread every 2000 ms, since no SynchronizingObject is
        /// set.
        /// </summary>
        private void InitScadaUnitTimer()
        {
            this.tmrScadaUnit = new System.Timers.Timer();
            this.tmrScadaUnit.Elapsed += new System.Timers.ElapsedEventHandler(this.OnTimedEvent);
            this.tmrScadaUnit.Interval = 2000;
            this.tmrScadaUnit.Enabled = true;


        }

        /// <summary>
        /// Setting Interval while the timer is enabled restarts its count, so the next tick comes
        /// about 2000 ms after this download returns.
        /// </summary>
        private void OnTimedEvent(Object source, System.Timers.ElapsedEventArgs e)
        {
            UpdateScadaData(this.dev);
            this.tmrScadaUnit.Interval = 2000;
        }
        private void UpdateScadaUnit(LDeviceGensysCompact dev)
        {
        }

        /// <summary>
        /// Skips the download when no device is held or its bloc_device flag is true, the same
        /// guard the logging view's DownloadLog uses; each call sends a new PageVars list with the
        /// SCADA_ONE request.
        /// </summary>
        private void UpdateScadaData(LDeviceGensysCompact dev)
        {
            if ((dev != null) && (dev.bloc_device == false))
            {
                dev.DownloadData(LCommType.SCADA_ONE, PageVars);
            }

        }


        public static List<string> UnitPageVars
        {
            get
            {
                return new List<string>() { "D1_BUS_KW", "D1_BUS_KVAR",  "D1_BUS_COSPHI",
		                                    "D1_BUS_V1", "D1_BUS_V2", "D1_BUS_V3","D1_BUS_U31", "D1_BUS_U23", "D1_BUS_U12",
		                                    "D1_BUS_I1","D1_BUS_COSPHI","D1_BUS_KVAR","D1_BUS_KW","D1_BUS_FREQ" };
            }
        }
        /// <summary>
        /// Builds a new list of eleven names on each read, so callers may change the returned list
        /// without affecting later reads.
        /// </summary>
        public static List<string> PageVars
        {
            get
            {
                return new List<string>() { "D1_BUS_KW", "D1_BUS_KVAR", "D1_BUS_COSPHI", "D1_BUS_V1", "D1_BUS_V2", "D1_BUS_V3","D1_BUS_U31",
		                                        "D1_BUS_U23", "D1_BUS_U12","D1_BUS_I1","D1_BUS_FREQ" };
            }
        }
        /// <summary>
        /// Returns the PageVars names whose entry in data is non-null, in PageVars order; for
        /// example, a device whose data gives null for D1_BUS_V3 gets ten names.
        /// </summary>
        public static List<string> DeleteVarsFromList(LDataGensysCompact data)
        {
            List<string> var_list = new List<string>();
            foreach (string var in PageVars)
            {
                if (data[var] != null)
                    var_list.Add(var);
            }
            return var_list;
        }
        /// <summary>
        /// Variables printed under the voltage/current heading; _page3 holds those printed under
        /// the power heading.
        /// </summary>
        private static List<string> _page2
        {
            get { return new List<string>() { "D1_BUS_V1", "D1_BUS_V2", "D1_BUS_V3", "D1_BUS_U31", "D1_BUS_U23", "D1_BUS_U12", "D1_BUS_I1" }; }

        }
        private static List<string> _page3
        {
            get { return new List<string>() { "D1_BUS_KW", "D1_BUS_KVAR", "D1_BUS_COSPHI" }; }

        }

        /// <summary>
        /// Builds a four-column print table: a title row, then a heading row before each group,
        /// with text only in its first column. In the first two groups, variables that are null in
        /// d.Data are skipped. Each variable row takes Num, Label, the formatted value and the unit
        /// label. Returns null when there is no device.
        /// </summary>
        public static DataTable GetPrintView(LDeviceGensysCompact d)
        {
            if (d == null)
                return null;
            LVarParameter var_param;
            DataTable view = new DataTable();
            view.Columns.Add("Name", Type.GetType("System.String"));
            view.Columns.Add("Display", Type.GetType("System.String"));
            view.Columns.Add("Value", Type.GetType("System.String"));
            view.Columns.Add("Unit", Type.GetType("System.String"));

            view.Rows.Add(new object[] { d.Lang["Mains global view"].Value, "h", "", "" });
            view.Rows.Add(new object[] { d.Lang["Mains voltage/current meters"].Value, "", "", "" });
            foreach (string item in _page2)
            {
                if (d.Data[item] != null)
                {
                    var_param = d.Data[item] as LVarParameter;
                    view.Rows.Add(new object[] { var_param.Num, var_param.Label, var_param.ValueFormatted, var_param.Unit.Label });
                }
            }
            view.Rows.Add(new object[] { d.Lang["Sum of mains power meters"].Value, "", "", "" });
            foreach (string item in _page3)
            {
                if (d.Data[item] != null)
                {
                    var_param = d.Data[item] as LVarParameter;
                    view.Rows.Add(new object[] { var_param.Num, var_param.Label, var_param.ValueFormatted, var_param.Unit.Label });
                }
            }
            view.Rows.Add(new object[] { d.Lang["Mains frequency"].Value, "", "", "" });
            var_param = d.Data["D1_BUS_FREQ"] as LVarParameter;
            view.Rows.Add(new object[] { var_param.Num, var_param.Label, var_param.ValueFormatted, var_param.Unit.Label });
            return view;
        }
    }
}
