/*
 * Shows a generator engine's meter page and keeps its values refreshed. When the view loads, it
 * reads two selector parameters from the device bound as DataContext. For oil pressure and for
 * water temperature separately, it shows one of five value/unit control pairs: the plain pair, or
 * the AN1, AN2, AN3 or J1939 pair. It then starts a two-second timer that asks the device to
 * download every name in the page variable list, and the Unloaded handler stops that timer. A
 * static method builds the same page as a four-column table for printing, choosing source
 * variables by the same selector values read from the device's data.
 */
using System;
using System.Windows;
using System.Data;
using System.Timers;
using System.Collections.Generic;
using System.Threading;

using DravoVio.Device.GensysCompactV1.Define;

namespace DravoVio.Device.GensysCompactV1.View
{
    /// <summary>
    /// EngineMeterVW.xaml 的互動邏輯
    /// </summary>
    public partial class EngineMeterVW : LViewGensysCompact
    {
        /// Data page 1 variables.
        private static List<string> _pageVars = new List<string>() { "D1_OIL_PRESS", "D1_WATER_TEMP", 
                                                                            "D1_AN_MEASURE1", "D1_AN_MEASURE2",
                                                                            "D1_AN_MEASURE3", 
                                                                            "D1_J1939_OIL_PRESSURE", "D1_J1939_WATER_TEMP",
                                                                            "D1_ENGINE_RPM", "D1_VOLT_BATT",
                                                                            "D1_NB_DEM", "D1_GEN_LSB_HOUR",
                                                                            "D1_GEN_MSB_HOUR","D1_GEN_RUN_MINUTES"};

        /// <summary>
        /// Subset of the page variables printed one per row under the other meters heading; it
        /// holds the last six names of the page list. Every name here must resolve to an
        /// LVarParameter in the device data, because the print loop reads its members with no null
        /// check.
        /// </summary>
        private static List<string> _page1 = new List<string>() { "D1_ENGINE_RPM", "D1_VOLT_BATT",
                                                                       "D1_NB_DEM", "D1_GEN_LSB_HOUR",
                                                                       "D1_GEN_MSB_HOUR","D1_GEN_RUN_MINUTES"};
        
        /// <summary>
        /// Function of EngineMeterVW.
        /// </summary>
        /// <param name="None"></param>
        /// <returns>None</returns>
        public EngineMeterVW()
        {
            // Must run before the handlers are attached, since the Loaded handler sets Visibility
            // on named controls that InitializeComponent creates from the XAML.
            InitializeComponent();

            // In WPF, Loaded and Unloaded can fire more than once for one instance when the view
            // leaves and re-enters the visual tree. Setup and teardown therefore live in these
            // handlers rather than in the constructor, and each Loaded builds a new timer.
            Loaded += new RoutedEventHandler(EngineMeterVW_Loaded);
            Unloaded += new RoutedEventHandler(EngineMeterVW_Unloaded);
        }

        /// <summary>
        /// Polling timer created in InitScadaTimer. It stays null when no device was bound, which
        /// is why the Unloaded handler checks it, and each load replaces it with a new instance.
        /// </summary>
        private System.Timers.Timer tmrScadaUnit;
        /// <summary>
        /// Device taken from DataContext on each load; also read by the timer callback on a
        /// thread-pool thread.
        /// </summary>
        private LDeviceGensysCompact dev;
        private void EngineMeterVW_Loaded(object sender, RoutedEventArgs e)
        {
            // The as-cast gives null for any other DataContext type. In that case no selector
            // values are downloaded and the plain controls are shown.
            dev = DataContext as LDeviceGensysCompact;

            // Selector codes: 0, 1 and 2 pick the AN1, AN2 and AN3 control pairs, 3 picks the
            // J1939 pair, and any other value falls back to the plain pair.
            Int32 i_mesure = 0;
            Int32 i_water_temp = 0;

            List<LVariableIF> lstData = new List<LVariableIF>();
            // Both selectors are fetched in one request. The else branch reads index 0 as the oil
            // pressure selector and index 1 as the water temperature selector, so it relies on the
            // result holding at least two entries in the order requested.
            lstData = dev != null ? dev.DownloadDataValues(new List<string>() { "D1_OIL_PRESSURE_SELECT", "D1_WATER_TEMP_SELECT" }) : null;

            // With no device or an empty result, the plain oil and water pairs are shown and the
            // four alternative pairs of each group are collapsed, the same outcome as an unknown
            // selector code.
            if (lstData == null || lstData.Count == 0)
            {
                Val_OIL_PRESS.Visibility = Visibility.Visible;
                Unit_OIL_PRESS.Visibility = Visibility.Visible;

                Val_OIL_PRESS_AN1.Visibility = Visibility.Collapsed;
                Unit_OIL_PRESS_AN1.Visibility = Visibility.Collapsed;

                Val_OIL_PRESS_AN2.Visibility = Visibility.Collapsed;
                Unit_OIL_PRESS_AN2.Visibility = Visibility.Collapsed;

                Val_OIL_PRESS_AN3.Visibility = Visibility.Collapsed;
                Unit_OIL_PRESS_AN3.Visibility = Visibility.Collapsed;

                Val_OIL_PRESS_J1939.Visibility = Visibility.Collapsed;
                Unit_OIL_PRESS_J1939.Visibility = Visibility.Collapsed;

                Val_WATER_PRESS.Visibility = Visibility.Visible;
                Unit_WATER_PRESS.Visibility = Visibility.Visible;

                Val_WATER_PRESS_AN1.Visibility = Visibility.Collapsed;
                Unit_WATER_PRESS_AN1.Visibility = Visibility.Collapsed;

                Val_WATER_PRESS_AN2.Visibility = Visibility.Collapsed;
                Unit_WATER_PRESS_AN2.Visibility = Visibility.Collapsed;

                Val_WATER_PRESS_AN3.Visibility = Visibility.Collapsed;
                Unit_WATER_PRESS_AN3.Visibility = Visibility.Collapsed;

                Val_WATER_PRESS_J1939.Visibility = Visibility.Collapsed;
                Unit_WATER_PRESS_J1939.Visibility = Visibility.Collapsed;
            }
            else
            {
                LVarParameter v = lstData[0] as LVarParameter;
                // Convert.ToInt16 throws when the stored value cannot be converted or lies outside
                // the Int16 range.
                i_mesure = Convert.ToInt16(v.Value);

                LVarParameter k = lstData[1] as LVarParameter;
                i_water_temp =Convert.ToInt16( k.Value);

                // Every branch leaves exactly one of the five oil pairs visible. Example: a
                // selector value of 2 collapses the plain, AN1, AN2 and J1939 pairs and shows AN3,
                // while a value of 7 lands in default and shows the plain pair.
                switch (i_mesure)
                {
                    case 0:
                        Val_OIL_PRESS.Visibility = Visibility.Collapsed;
                        Unit_OIL_PRESS.Visibility = Visibility.Collapsed;

                        Val_OIL_PRESS_AN1.Visibility = Visibility.Visible;
                        Unit_OIL_PRESS_AN1.Visibility = Visibility.Visible;

                        Val_OIL_PRESS_AN2.Visibility = Visibility.Collapsed;
                        Unit_OIL_PRESS_AN2.Visibility = Visibility.Collapsed;

                        Val_OIL_PRESS_AN3.Visibility = Visibility.Collapsed;
                        Unit_OIL_PRESS_AN3.Visibility = Visibility.Collapsed;

                        Val_OIL_PRESS_J1939.Visibility = Visibility.Collapsed;
                        Unit_OIL_PRESS_J1939.Visibility = Visibility.Collapsed;

                        break;
                    case 1:
                        Val_OIL_PRESS.Visibility = Visibility.Collapsed;
                        Unit_OIL_PRESS.Visibility = Visibility.Collapsed;

                        Val_OIL_PRESS_AN1.Visibility = Visibility.Collapsed;
                        Unit_OIL_PRESS_AN1.Visibility = Visibility.Collapsed;

                        Val_OIL_PRESS_AN2.Visibility = Visibility.Visible;
                        Unit_OIL_PRESS_AN2.Visibility = Visibility.Visible;

                        Val_OIL_PRESS_AN3.Visibility = Visibility.Collapsed;
                        Unit_OIL_PRESS_AN3.Visibility = Visibility.Collapsed;

                        Val_OIL_PRESS_J1939.Visibility = Visibility.Collapsed;
                        Unit_OIL_PRESS_J1939.Visibility = Visibility.Collapsed;

                        break;
                    case 2:
                        Val_OIL_PRESS.Visibility = Visibility.Collapsed;
                        Unit_OIL_PRESS.Visibility = Visibility.Collapsed;

                        Val_OIL_PRESS_AN1.Visibility = Visibility.Collapsed;
                        Unit_OIL_PRESS_AN1.Visibility = Visibility.Collapsed;

                        Val_OIL_PRESS_AN2.Visibility = Visibility.Collapsed;
                        Unit_OIL_PRESS_AN2.Visibility = Visibility.Collapsed;

                        Val_OIL_PRESS_AN3.Visibility = Visibility.Visible;
                        Unit_OIL_PRESS_AN3.Visibility = Visibility.Visible;

                        Val_OIL_PRESS_J1939.Visibility = Visibility.Collapsed;
                        Unit_OIL_PRESS_J1939.Visibility = Visibility.Collapsed;

                        break;
                    case 3:
                        Val_OIL_PRESS.Visibility = Visibility.Collapsed;
                        Unit_OIL_PRESS.Visibility = Visibility.Collapsed;

                        Val_OIL_PRESS_AN1.Visibility = Visibility.Collapsed;
                        Unit_OIL_PRESS_AN1.Visibility = Visibility.Collapsed;

                        Val_OIL_PRESS_AN2.Visibility = Visibility.Collapsed;
                        Unit_OIL_PRESS_AN2.Visibility = Visibility.Collapsed;

                        Val_OIL_PRESS_AN3.Visibility = Visibility.Collapsed;
                        Unit_OIL_PRESS_AN3.Visibility = Visibility.Collapsed;

                        Val_OIL_PRESS_J1939.Visibility = Visibility.Visible;
                        Unit_OIL_PRESS_J1939.Visibility = Visibility.Visible;

                        break;
                    default:
                        Val_OIL_PRESS.Visibility = Visibility.Visible;
                        Unit_OIL_PRESS.Visibility = Visibility.Visible;

                        Val_OIL_PRESS_AN1.Visibility = Visibility.Collapsed;
                        Unit_OIL_PRESS_AN1.Visibility = Visibility.Collapsed;

                        Val_OIL_PRESS_AN2.Visibility = Visibility.Collapsed;
                        Unit_OIL_PRESS_AN2.Visibility = Visibility.Collapsed;

                        Val_OIL_PRESS_AN3.Visibility = Visibility.Collapsed;
                        Unit_OIL_PRESS_AN3.Visibility = Visibility.Collapsed;

                        Val_OIL_PRESS_J1939.Visibility = Visibility.Collapsed;
                        Unit_OIL_PRESS_J1939.Visibility = Visibility.Collapsed;
                        break;
                }

                // Same mapping for the water group, driven by the second selector independently of
                // the oil one. For example, oil 3 with water 0 shows the oil J1939 pair beside the
                // water AN1 pair.
                switch (i_water_temp)
                {
                    case 0:
                        Val_WATER_PRESS.Visibility = Visibility.Collapsed;
                        Unit_WATER_PRESS.Visibility = Visibility.Collapsed;

                        Val_WATER_PRESS_AN1.Visibility = Visibility.Visible;
                        Unit_WATER_PRESS_AN1.Visibility = Visibility.Visible;

                        Val_WATER_PRESS_AN2.Visibility = Visibility.Collapsed;
                        Unit_WATER_PRESS_AN2.Visibility = Visibility.Collapsed;

                        Val_WATER_PRESS_AN3.Visibility = Visibility.Collapsed;
                        Unit_WATER_PRESS_AN3.Visibility = Visibility.Collapsed;

                        Val_WATER_PRESS_J1939.Visibility = Visibility.Collapsed;
                        Unit_WATER_PRESS_J1939.Visibility = Visibility.Collapsed;
                        break;
                    case 1:
                        Val_WATER_PRESS.Visibility = Visibility.Collapsed;
                        Unit_WATER_PRESS.Visibility = Visibility.Collapsed;

                        Val_WATER_PRESS_AN1.Visibility = Visibility.Collapsed;
                        Unit_WATER_PRESS_AN1.Visibility = Visibility.Collapsed;

                        Val_WATER_PRESS_AN2.Visibility = Visibility.Visible;
                        Unit_WATER_PRESS_AN2.Visibility = Visibility.Visible;

                        Val_WATER_PRESS_AN3.Visibility = Visibility.Collapsed;
                        Unit_WATER_PRESS_AN3.Visibility = Visibility.Collapsed;

                        Val_WATER_PRESS_J1939.Visibility = Visibility.Collapsed;
                        Unit_WATER_PRESS_J1939.Visibility = Visibility.Collapsed;
                        break;
                    case 2:
                        Val_WATER_PRESS.Visibility = Visibility.Collapsed;
                        Unit_WATER_PRESS.Visibility = Visibility.Collapsed;

                        Val_WATER_PRESS_AN1.Visibility = Visibility.Collapsed;
                        Unit_WATER_PRESS_AN1.Visibility = Visibility.Collapsed;

                        Val_WATER_PRESS_AN2.Visibility = Visibility.Collapsed;
                        Unit_WATER_PRESS_AN2.Visibility = Visibility.Collapsed;

                        Val_WATER_PRESS_AN3.Visibility = Visibility.Visible;
                        Unit_WATER_PRESS_AN3.Visibility = Visibility.Visible;

                        Val_WATER_PRESS_J1939.Visibility = Visibility.Collapsed;
                        Unit_WATER_PRESS_J1939.Visibility = Visibility.Collapsed;
                        break;
                    case 3:
                        Val_WATER_PRESS.Visibility = Visibility.Collapsed;
                        Unit_WATER_PRESS.Visibility = Visibility.Collapsed;

                        Val_WATER_PRESS_AN1.Visibility = Visibility.Collapsed;
                        Unit_WATER_PRESS_AN1.Visibility = Visibility.Collapsed;

                        Val_WATER_PRESS_AN2.Visibility = Visibility.Collapsed;
                        Unit_WATER_PRESS_AN2.Visibility = Visibility.Collapsed;

                        Val_WATER_PRESS_AN3.Visibility = Visibility.Collapsed;
                        Unit_WATER_PRESS_AN3.Visibility = Visibility.Collapsed;

                        Val_WATER_PRESS_J1939.Visibility = Visibility.Visible;
                        Unit_WATER_PRESS_J1939.Visibility = Visibility.Visible;
                        break;
                    default:
                    
                        Val_WATER_PRESS.Visibility = Visibility.Visible;
                        Unit_WATER_PRESS.Visibility = Visibility.Visible;

                        Val_WATER_PRESS_AN1.Visibility = Visibility.Collapsed;
                        Unit_WATER_PRESS_AN1.Visibility = Visibility.Collapsed;

                        Val_WATER_PRESS_AN2.Visibility = Visibility.Collapsed;
                        Unit_WATER_PRESS_AN2.Visibility = Visibility.Collapsed;

                        Val_WATER_PRESS_AN3.Visibility = Visibility.Collapsed;
                        Unit_WATER_PRESS_AN3.Visibility = Visibility.Collapsed;

                        Val_WATER_PRESS_J1939.Visibility = Visibility.Collapsed;
                        Unit_WATER_PRESS_J1939.Visibility = Visibility.Collapsed;
                        break;

                }
            }
            
            // Load scada data after 50ms
            Thread.Sleep(50);
           
            // The Loaded handler runs on the UI thread, so the preceding sleep blocks it for 50 ms
            // before polling starts. With no device, no timer is created and tmrScadaUnit keeps
            // its previous value.
            if (dev != null)
            {
                InitScadaTimer();
            }
        }

        private void EngineMeterVW_Unloaded(object sender, RoutedEventArgs e)
        {
            // Disable timer scada unit
            if (tmrScadaUnit != null)
            {
                // Disabling stops further Elapsed events, but a callback already running on a pool
                // thread can still finish. The timer object stays in the field until the next
                // Loaded replaces it.
                tmrScadaUnit.Enabled = false;
            }
        }

        /// <summary>
        /// Gets the data page variables.
        /// </summary>
        public static List<string> PageVars
        {
            get
            {
                // Returns the shared static list itself, so every view instance and caller sees
                // the same object. A change made through it alters what the timer downloads.
                return _pageVars;
            }
        }

        /// <summary>
        /// Gets the print view.
        /// </summary>
        /// <param name="d">The device.</param>
        /// <returns>DataTable.</returns>
        public static DataTable GetPrintView(LDeviceGensysCompact d)
        {
            // Returns null instead of a table when no device is given.
            if (d == null) return null;

            // Add columns
            DataTable t = new DataTable();
            // Four string columns. Item rows put the variable number in Name, its label in
            // Display, its formatted value in Value and its unit label in Unit. Heading rows fill
            // only Name, and the first heading also puts "h" in Display.
            t.Columns.Add("Name", System.Type.GetType("System.String"));
            t.Columns.Add("Display", System.Type.GetType("System.String"));
            t.Columns.Add("Value", System.Type.GetType("System.String"));
            t.Columns.Add("Unit", System.Type.GetType("System.String"));

            // Add rows
            t.Rows.Add(new object[] { d.Lang["Engine meters"].Value, "h", "", "" });

            // The oil group heading carries the label of the plain oil variable; the row under it,
            // if any, is the selected source.
            t.Rows.Add(new object[] { d.Data["D1_OIL_PRESS"].Label, "", "", "" });

            LVarParameter v = null;

            // Codes 0 to 3 pick D1_AN_MEASURE1, D1_AN_MEASURE2, D1_AN_MEASURE3 or
            // D1_J1939_OIL_PRESSURE. Any other code leaves v null, so only the heading is printed
            // for this group.
            switch (Convert.ToInt16(d.Data["D1_OIL_PRESSURE_SELECT"].Value))
            {
                case 0:
                    v = d.Data["D1_AN_MEASURE1"] as LVarParameter;
                    break;
                case 1:
                    v = d.Data["D1_AN_MEASURE2"] as LVarParameter;
                   
                    break;
                case 2:
                    v = d.Data["D1_AN_MEASURE3"] as LVarParameter;
                    break;
                case 3:
                    v = d.Data["D1_J1939_OIL_PRESSURE"] as LVarParameter;
                    break;
            }

            if (v != null)
            {
                // The selected variable supplies all four columns, using the same column order as
                // the other meter rows.
                t.Rows.Add(new object[] { v.Num, v.Label, v.ValueFormatted, v.Unit.Label });
            }

            t.Rows.Add(new object[] { d.Data["D1_WATER_TEMP"].Label, "", "",  "" });

            LVarParameter k = null;

            // Same selection for water temperature, with code 3 picking D1_J1939_WATER_TEMP. Codes
            // 0 to 2 read the same analogue variables as the oil group, so both selectors set to 0
            // print the D1_AN_MEASURE1 row under each heading.
            switch (Convert.ToInt16(d.Data["D1_WATER_TEMP_SELECT"].Value))
            {
                case 0:
                    k = d.Data["D1_AN_MEASURE1"] as LVarParameter;
                    break;
                case 1:
                    k = d.Data["D1_AN_MEASURE2"] as LVarParameter;

                    break;
                case 2:
                    k = d.Data["D1_AN_MEASURE3"] as LVarParameter;
                    break;
                case 3:
                    k = d.Data["D1_J1939_WATER_TEMP"] as LVarParameter;
                    break;
            }
            if (k != null)
            {
                t.Rows.Add(new object[] { k.Num, k.Label, k.ValueFormatted, k.Unit.Label });
            }

            //Show all the others
            t.Rows.Add(new object[] { d.Lang["Other meters"].Value, "", "", "" });

            // Appends the other meters in list order, D1_ENGINE_RPM first and D1_GEN_RUN_MINUTES
            // last.
            foreach (string s in _page1)
            {
                LVarParameter x = d.Data[s] as LVarParameter;
                t.Rows.Add(new object[] { x.Num, x.Label, x.ValueFormatted, x.Unit.Label });
            }

            // The table holds one title row, two group headings each followed by zero or one
            // source row, the other meters heading, and six meter rows. That gives between 10 and
            // 12 rows.
            return t;
        }

        // Init scada timer
        private void InitScadaTimer()
        {
            // Creates a new timer on every call and keeps only the latest in the field. The
            // previous one, already disabled by Unloaded, is no longer reachable from the view.
            tmrScadaUnit = new System.Timers.Timer();
            // No SynchronizingObject is set, so Elapsed is raised on a thread-pool thread and
            // OnTimedEvent does not run on the UI thread.
            tmrScadaUnit.Elapsed += new ElapsedEventHandler(OnTimedEvent);
            // Interval is in milliseconds: the first poll comes 2 seconds after enabling, and with
            // AutoReset at its default of true the timer repeats every 2 seconds.
            tmrScadaUnit.Interval = 2000;
            tmrScadaUnit.Enabled = true;
        }

        // Scada timer
        private void OnTimedEvent(Object source, ElapsedEventArgs e)
        {
            // Passes the field into the parameter of the same name; the device is not re-read from
            // DataContext, so the device captured at the last Loaded keeps being polled.
            UpdateScadaData(dev);
        }

        //  Update scada data
        private void UpdateScadaData(LDeviceGensysCompact dev)
        {
            // Skips the poll while the device's bloc_device flag is set; polling resumes on the
            // next tick after the flag is cleared.
            if (dev != null && (!dev.bloc_device))
            {
                // Requests every page variable in one SCADA_ONE call, including all candidates for
                // both groups and the other meters. This method does not touch the controls
                // itself.
                dev.DownloadData(LCommType.SCADA_ONE, PageVars);
            }
        }
    }
}
