/*
 * Shows an engine meter page for a device. On load it reads two selector parameters from the
 * device, uses them to pick which of five oil and five water value/unit control pairs are visible,
 * and sizes grid row 5 from the device's mode. It then starts a 2-second timer that requests the
 * PageVars variables over SCADA. The device comes from DataContext and is kept in dev, which the
 * timer callback reads on a pool thread. The static GetPrintView builds a four-column text table
 * for printing from the device's cached Data, using the same 0–3 selector mapping as the on-screen
 * logic.
 */
using DravoVio.Comm;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Controls;

namespace DravoVio.Device.GensysCompactV2.View
{
    /// <summary>
    /// Interaction logic for EngineMeterVW.xaml
    /// </summary>
    public partial class EngineMeterVW : LViewGensysCompact
    {
        /// <summary>
        /// Polling timer, created in InitScadaTimer and disabled on Unloaded; being a
        /// System.Timers.Timer, its Elapsed handler runs on a thread pool thread, not the UI
        /// thread.
        /// </summary>
        System.Timers.Timer tmrScadaUnit;
        /// <summary>
        /// Device taken from DataContext at load time; both the load logic and every timer tick
        /// read it.
        /// </summary>
        LDeviceGensysCompact dev;

        /// <summary>
        /// The constructor only wires events; all device-dependent work waits for Loaded, when
        /// DataContext is read.
        /// </summary>
        public EngineMeterVW()
        {
            InitializeComponent();
            this.Loaded += EngineMeterVW_Loaded;
            this.Unloaded += EngineMeterVW_Unloaded;
        }
        void EngineMeterVW_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            
            // The as cast yields null when DataContext is missing or of another type; the handler
            // then returns before any visibility change or timer start.
            dev = this.DataContext as LDeviceGensysCompact;
            if (dev == null) return;

            int oilselect = 0;
            int watertempselect = 0;
            List<LVariableIF> tmpOilvars = new List<LVariableIF>();


            // Both selectors are fetched in one request, and the code reads the results by
            // position: index 0 is taken as the oil selector and index 1 as the water selector,
            // matching the order of the names.
            tmpOilvars = dev.DownloadDataValues(new List<string>() { "D1_OIL_PRESSURE_SELECT", "D1_WATER_TEMP_SELECT"});

            // A null or empty result falls through to the else branch, which shows the generic
            // pair for both oil and water.
            if ((tmpOilvars != null) && (tmpOilvars.Count != 0))
            {
                LVarParameter oilSelect = tmpOilvars[0] as LVarParameter;
                // Convert.ToInt16 throws FormatException for a non-numeric value and
                // OverflowException for one outside -32768..32767.
                oilselect = Convert.ToInt16(oilSelect.Value);

                LVarParameter temperatureSelect = tmpOilvars[1] as LVarParameter;
                watertempselect = Convert.ToInt16(temperatureSelect.Value);


                // Selector mapping is 0 to AN1, 1 to AN2, 2 to AN3, 3 to J1939, and any other
                // value to the generic pair. Each case sets all five pairs, so exactly one is
                // visible. For example, oilselect 2 leaves only Val_OIL_PRESS_AN3 and
                // Unit_OIL_PRESS_AN3 visible.
                switch (oilselect)
                {
                    case 0:
                        Val_OIL_PRESS.Visibility = Unit_OIL_PRESS.Visibility = System.Windows.Visibility.Hidden;
                        Val_OIL_PRESS_AN1.Visibility = Unit_OIL_PRESS_AN1.Visibility = System.Windows.Visibility.Visible;
                        Val_OIL_PRESS_AN2.Visibility = Unit_OIL_PRESS_AN2.Visibility = System.Windows.Visibility.Hidden;
                        Val_OIL_PRESS_AN3.Visibility = Unit_OIL_PRESS_AN3.Visibility = System.Windows.Visibility.Hidden;
                        Val_OIL_PRESS_J1939.Visibility = Unit_OIL_PRESS_J1939.Visibility = System.Windows.Visibility.Hidden;
                        break;
                    case 1:
                        Val_OIL_PRESS.Visibility = Unit_OIL_PRESS.Visibility = System.Windows.Visibility.Hidden;
                        Val_OIL_PRESS_AN1.Visibility = Unit_OIL_PRESS_AN1.Visibility = System.Windows.Visibility.Hidden;
                        Val_OIL_PRESS_AN2.Visibility = Unit_OIL_PRESS_AN2.Visibility = System.Windows.Visibility.Visible;
                        Val_OIL_PRESS_AN3.Visibility = Unit_OIL_PRESS_AN3.Visibility = System.Windows.Visibility.Hidden;
                        Val_OIL_PRESS_J1939.Visibility = Unit_OIL_PRESS_J1939.Visibility = System.Windows.Visibility.Hidden;
                        break;
                    case 2:
                        Val_OIL_PRESS.Visibility = Unit_OIL_PRESS.Visibility = System.Windows.Visibility.Hidden;
                        Val_OIL_PRESS_AN1.Visibility = Unit_OIL_PRESS_AN1.Visibility = System.Windows.Visibility.Hidden;
                        Val_OIL_PRESS_AN2.Visibility = Unit_OIL_PRESS_AN2.Visibility = System.Windows.Visibility.Hidden;
                        Val_OIL_PRESS_AN3.Visibility = Unit_OIL_PRESS_AN3.Visibility = System.Windows.Visibility.Visible;
                        Val_OIL_PRESS_J1939.Visibility = Unit_OIL_PRESS_J1939.Visibility = System.Windows.Visibility.Hidden;
                        break;
                    case 3:
                        Val_OIL_PRESS.Visibility = Unit_OIL_PRESS.Visibility = System.Windows.Visibility.Hidden;
                        Val_OIL_PRESS_AN1.Visibility = Unit_OIL_PRESS_AN1.Visibility = System.Windows.Visibility.Hidden;
                        Val_OIL_PRESS_AN2.Visibility = Unit_OIL_PRESS_AN2.Visibility = System.Windows.Visibility.Hidden;
                        Val_OIL_PRESS_AN3.Visibility = Unit_OIL_PRESS_AN3.Visibility = System.Windows.Visibility.Hidden;
                        Val_OIL_PRESS_J1939.Visibility = Unit_OIL_PRESS_J1939.Visibility = System.Windows.Visibility.Visible;
                        break;
                    default:
                        Val_OIL_PRESS.Visibility = Unit_OIL_PRESS.Visibility = System.Windows.Visibility.Visible;
                        Val_OIL_PRESS_AN1.Visibility = Unit_OIL_PRESS_AN1.Visibility = System.Windows.Visibility.Hidden;
                        Val_OIL_PRESS_AN2.Visibility = Unit_OIL_PRESS_AN2.Visibility = System.Windows.Visibility.Hidden;
                        Val_OIL_PRESS_AN3.Visibility = Unit_OIL_PRESS_AN3.Visibility = System.Windows.Visibility.Hidden;
                        Val_OIL_PRESS_J1939.Visibility = Unit_OIL_PRESS_J1939.Visibility = System.Windows.Visibility.Hidden;
                        break;
                }
                // The water selector uses the same 0–3 mapping over the WATER_PRESS control pairs.
                // For example, watertempselect 7 hits default and shows only Val_WATER_PRESS and
                // Unit_WATER_PRESS.
                switch (watertempselect)
                {
                    case 0:
                        Val_WATER_PRESS.Visibility = Unit_WATER_PRESS.Visibility = System.Windows.Visibility.Hidden;
                        Val_WATER_PRESS_AN1.Visibility = Unit_WATER_PRESS_AN1.Visibility = System.Windows.Visibility.Visible;
                        Val_WATER_PRESS_AN2.Visibility = Unit_WATER_PRESS_AN2.Visibility = System.Windows.Visibility.Hidden;
                        Val_WATER_PRESS_AN3.Visibility = Unit_WATER_PRESS_AN3.Visibility = System.Windows.Visibility.Hidden;
                        Val_WATER_PRESS_J1939.Visibility = Unit_WATER_PRESS_J1939.Visibility = System.Windows.Visibility.Hidden;
                        break;
                    case 1:
                        Val_WATER_PRESS.Visibility = Unit_WATER_PRESS.Visibility = System.Windows.Visibility.Hidden;
                        Val_WATER_PRESS_AN1.Visibility = Unit_WATER_PRESS_AN1.Visibility = System.Windows.Visibility.Hidden;
                        Val_WATER_PRESS_AN2.Visibility = Unit_WATER_PRESS_AN2.Visibility = System.Windows.Visibility.Visible;
                        Val_WATER_PRESS_AN3.Visibility = Unit_WATER_PRESS_AN3.Visibility = System.Windows.Visibility.Hidden;
                        Val_WATER_PRESS_J1939.Visibility = Unit_WATER_PRESS_J1939.Visibility = System.Windows.Visibility.Hidden;
                        break;
                    case 2:
                        Val_WATER_PRESS.Visibility = Unit_WATER_PRESS.Visibility = System.Windows.Visibility.Hidden;
                        Val_WATER_PRESS_AN1.Visibility = Unit_WATER_PRESS_AN1.Visibility = System.Windows.Visibility.Hidden;
                        Val_WATER_PRESS_AN2.Visibility = Unit_WATER_PRESS_AN2.Visibility = System.Windows.Visibility.Hidden;
                        Val_WATER_PRESS_AN3.Visibility = Unit_WATER_PRESS_AN3.Visibility = System.Windows.Visibility.Visible;
                        Val_WATER_PRESS_J1939.Visibility = Unit_WATER_PRESS_J1939.Visibility = System.Windows.Visibility.Hidden;
                        break;
                    case 3:
                        Val_WATER_PRESS.Visibility = Unit_WATER_PRESS.Visibility = System.Windows.Visibility.Hidden;
                        Val_WATER_PRESS_AN1.Visibility = Unit_WATER_PRESS_AN1.Visibility = System.Windows.Visibility.Hidden;
                        Val_WATER_PRESS_AN2.Visibility = Unit_WATER_PRESS_AN2.Visibility = System.Windows.Visibility.Hidden;
                        Val_WATER_PRESS_AN3.Visibility = Unit_WATER_PRESS_AN3.Visibility = System.Windows.Visibility.Hidden;
                        Val_WATER_PRESS_J1939.Visibility = Unit_WATER_PRESS_J1939.Visibility = System.Windows.Visibility.Visible;
                        break;
                    default:
                        Val_WATER_PRESS.Visibility = Unit_WATER_PRESS.Visibility = System.Windows.Visibility.Visible;
                        Val_WATER_PRESS_AN1.Visibility = Unit_WATER_PRESS_AN1.Visibility = System.Windows.Visibility.Hidden;
                        Val_WATER_PRESS_AN2.Visibility = Unit_WATER_PRESS_AN2.Visibility = System.Windows.Visibility.Hidden;
                        Val_WATER_PRESS_AN3.Visibility = Unit_WATER_PRESS_AN3.Visibility = System.Windows.Visibility.Hidden;
                        Val_WATER_PRESS_J1939.Visibility = Unit_WATER_PRESS_J1939.Visibility = System.Windows.Visibility.Hidden;
                        break;
                }
            }
            else
            {
                // Same result as the default cases above, so without selector data the generic
                // value and unit pairs are shown.
                Val_OIL_PRESS.Visibility = Unit_OIL_PRESS.Visibility = System.Windows.Visibility.Visible;
                Val_OIL_PRESS_AN1.Visibility = Unit_OIL_PRESS_AN1.Visibility = System.Windows.Visibility.Hidden;
                Val_OIL_PRESS_AN2.Visibility = Unit_OIL_PRESS_AN2.Visibility = System.Windows.Visibility.Hidden;
                Val_OIL_PRESS_AN3.Visibility = Unit_OIL_PRESS_AN3.Visibility = System.Windows.Visibility.Hidden;
                Val_OIL_PRESS_J1939.Visibility = Unit_OIL_PRESS_J1939.Visibility = System.Windows.Visibility.Hidden;

                Val_WATER_PRESS.Visibility = Unit_WATER_PRESS.Visibility = System.Windows.Visibility.Visible;
                Val_WATER_PRESS_AN1.Visibility = Unit_WATER_PRESS_AN1.Visibility = System.Windows.Visibility.Hidden;
                Val_WATER_PRESS_AN2.Visibility = Unit_WATER_PRESS_AN2.Visibility = System.Windows.Visibility.Hidden;
                Val_WATER_PRESS_AN3.Visibility = Unit_WATER_PRESS_AN3.Visibility = System.Windows.Visibility.Hidden;
                Val_WATER_PRESS_J1939.Visibility = Unit_WATER_PRESS_J1939.Visibility = System.Windows.Visibility.Hidden;
            }

            // Blocks the UI thread for 50 ms before the mode checks below read dev.Data.
            System.Threading.Thread.Sleep(50);
            // dev is not null here, since the handler returns early when the DataContext is not an
            // LDeviceGensysCompact.
            if (dev.IsPrime)
            {
                // Row 5 is shown only for a prime device whose D1_LOAD_UNLOAD_MODE equals 5. For
                // example, mode 3 collapses the row. A device that is neither prime nor mains
                // keeps the row height set in XAML.
                if (Convert.ToInt16(dev.Data["D1_LOAD_UNLOAD_MODE"].Value) != 5)
                {
                    // A height of 0 hides the row's content without removing it. Index 5 depends
                    // on the row order declared in the XAML.
                    EngineMeter_Grid.RowDefinitions[5].Height = new System.Windows.GridLength(0);
                }
                else
                {
                    EngineMeter_Grid.RowDefinitions[5].Height = System.Windows.GridLength.Auto;
                }
            }
            else if (dev.IsMains)
            {
                // Mains devices always collapse row 5, whatever their load/unload mode.
                EngineMeter_Grid.RowDefinitions[5].Height = new System.Windows.GridLength(0);
            }

            if (dev != null)
            {

                // Polling starts only after the visibility and layout setup above has run.
                InitScadaTimer();

            }

        }

        /// <summary>
        /// Stops polling by disabling the timer. The null check covers an Unloaded that follows a
        /// Loaded which returned early without creating a timer.
        /// </summary>
        void EngineMeterVW_Unloaded(object sender, System.Windows.RoutedEventArgs e)
        {
            if (tmrScadaUnit != null)
            {
                tmrScadaUnit.Enabled = false;
            }
        }


        void InitScadaTimer()
        {
            // Elapsed is hooked before Enabled is set, so the first tick, 2000 ms later, already
            // reaches OnTimedEvent. AutoReset keeps its default of true, so ticks repeat every 2 s
            // until disabled.
            tmrScadaUnit = new System.Timers.Timer();
            tmrScadaUnit.Elapsed += new System.Timers.ElapsedEventHandler(OnTimedEvent);
            tmrScadaUnit.Interval = 2000;
            tmrScadaUnit.Enabled = true;
        }
        /// <summary>
        /// Runs on a thread pool thread. It touches no UI elements, only the device's download
        /// call.
        /// </summary>
        void OnTimedEvent(Object source, System.Timers.ElapsedEventArgs e)
        {
            UpdateScadaData(dev);
        }

        void UpdateScadaData(LDeviceGensysCompact dev)
        {
            // While dev.bloc_device is true the tick does nothing; the next attempt comes on the
            // following 2-second tick.
            if (dev != null && !dev.bloc_device)
            {
                // Requests every name in PageVars in a single SCADA_ONE download on each tick.
                dev.DownloadData(Define.LCommType.SCADA_ONE, PageVars);
            }
        }


        /// <summary>
        /// Static list shared by all instances. It holds the generic, analog and J1939 sources for
        /// both oil and water, so the value is refreshed whichever pair the selectors made visible.
        /// It also holds the RPM, battery, start count and hour counters.
        /// </summary>
        public static List<string> PageVars
        {
            get { return _pageVars; }
        }
        static List<string> _pageVars = new List<string>(){
            "D1_OIL_PRESS", "D1_WATER_TEMP", "D1_AN_MEASURE1", "D1_AN_MEASURE2", "D1_AN_MEASURE3",
            "D1_J1939_OIL_PRESSURE", "D1_J1939_WATER_TEMP", "D1_ENGINE_RPM", "D1_VOLT_BATT", "D1_NB_DEM",
            "D1_GEN_LSB_HOUR", "D1_GEN_MSB_HOUR", "D1_GEN_RUN_MINUTES",
            "D1_GEN_AUX_LSB_HOUR", "D1_GEN_AUX_MSB_HOUR", "D1_GEN_AUX_RUN_MINUTES",
            "D1_GEN_LSB_H_DISASTER_MODE", "D1_GEN_MSB_H_DISASTER_MODE"
        };

        /// <summary>
        /// Names printed, in this order, under the "Other meters" heading in GetPrintView; a subset
        /// of _pageVars.
        /// </summary>
        static List<string> _page1 = new List<string>(){
            "D1_ENGINE_RPM", "D1_VOLT_BATT", "D1_NB_DEM",
            "D1_GEN_LSB_HOUR", "D1_GEN_MSB_HOUR", "D1_GEN_RUN_MINUTES"
        };

        #region GetPrintView
        /// <summary>
        /// Returns null for a null device. Otherwise it builds a table whose four columns are all
        /// strings, filled from values already held in d.Data; this method starts no download.
        /// </summary>
        public static DataTable GetPrintView(LDeviceGensysCompact d)
        {
            if (d == null) return null;

            DataTable table = new DataTable();
            table.Columns.Add("Name", System.Type.GetType("System.String"));
            table.Columns.Add("Display", System.Type.GetType("System.String"));
            table.Columns.Add("Value", System.Type.GetType("System.String"));
            table.Columns.Add("Unit", System.Type.GetType("System.String"));

            // Section header row: the translated title in Name, "h" in Display, and empty Value
            // and Unit.
            table.Rows.Add(new object[] { d.Lang["Engine meters"].Value, "h", "", "" });

            // The oil label row is always added, even when no detail row follows it.
            table.Rows.Add(new object[] { d.Data["D1_OIL_PRESS"].Label, "", "", "" });
            LVarParameter tmpOilValue = null;
            // Picks the oil source by selector: 0 to AN_MEASURE1, 1 to AN_MEASURE2, 2 to
            // AN_MEASURE3, 3 to the J1939 oil pressure. Any other value leaves tmpOilValue null,
            // so only the label row above appears.
            int oilPress = Convert.ToInt16(d.Data["D1_OIL_PRESSURE_SELECT"].Value);
            switch (oilPress)
            {
                case 0:
                    tmpOilValue = d.Data["D1_AN_MEASURE1"] as LVarParameter;
                    break;
                case 1:
                    tmpOilValue = d.Data["D1_AN_MEASURE2"] as LVarParameter;
                    break;
                case 2:
                    tmpOilValue = d.Data["D1_AN_MEASURE3"] as LVarParameter;
                    break;
                case 3:
                    tmpOilValue = d.Data["D1_J1939_OIL_PRESSURE"] as LVarParameter;
                    break;
            }
            if (tmpOilValue != null)
            {
                // Detail row layout: Num in Name, Label in Display, ValueFormatted in Value, and
                // the unit's label in Unit.
                table.Rows.Add(new object[] { tmpOilValue.Num, tmpOilValue.Label, tmpOilValue.ValueFormatted, tmpOilValue.Unit.Label });
            }

            table.Rows.Add(new object[] { d.Data["D1_WATER_TEMP"].Label, "", "", "" });

            LVarParameter tmpTemperatureValue = null;
            // Same selector mapping for water temperature, with the J1939 water temperature as
            // source 3. For example, selector 1 prints the AN_MEASURE2 row under the water
            // heading.
            int temp = Convert.ToInt16(d.Data["D1_WATER_TEMP_SELECT"].Value);
            switch (temp)
            {
                case 0:
                    tmpTemperatureValue = d.Data["D1_AN_MEASURE1"] as LVarParameter;
                    break;
                case 1:
                    tmpTemperatureValue = d.Data["D1_AN_MEASURE2"] as LVarParameter;
                    break;
                case 2:
                    tmpTemperatureValue = d.Data["D1_AN_MEASURE3"] as LVarParameter;
                    break;
                case 3:
                    tmpTemperatureValue = d.Data["D1_J1939_WATER_TEMP"] as LVarParameter;
                    break;
            }
            if (tmpTemperatureValue != null)
            {
                table.Rows.Add(new object[] { tmpTemperatureValue.Num, tmpTemperatureValue.Label, tmpTemperatureValue.ValueFormatted, tmpTemperatureValue.Unit.Label });
            }

            table.Rows.Add(new object[] { d.Lang["Other meters"].Value, "", "", "" });

            LVarParameter tmpOtherVariable;
            // Adds one row per _page1 name in list order: six rows, with the same column layout as
            // the detail rows above.
            foreach (string name in _page1)
            {
                tmpOtherVariable = d.Data[name] as LVarParameter;
                table.Rows.Add(new object[] { tmpOtherVariable.Num, tmpOtherVariable.Label, tmpOtherVariable.ValueFormatted, tmpOtherVariable.Unit.Label });
            }
            // Rows appear in this order: engine header, oil label and optional detail, water label
            // and optional detail, then the other-meters header and six rows.
            return table;
        }
        #endregion

    }
}
