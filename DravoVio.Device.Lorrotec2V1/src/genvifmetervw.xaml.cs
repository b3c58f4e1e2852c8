/*
 * Shows live generator voltage, current and frequency readings for a Lorrotec2 device and builds a
 * printable table of the same values. When the view loads, it takes the device from DataContext
 * and requests four current values. It then shows or hides the phase widgets according to the
 * device's voltage schema and starts a timer. Each tick asks the device to download the ten
 * PageVars readings unless bloc_device is set, and unloading disables the timer. GetPrintView
 * works statically from any device, grouping the readings into titled sections, and
 * LNominalKWConverter is a binding converter that divides one of two bound numbers by three.
 */
using DravoVio.Device.Lorrotec2V1.Define;
using DravoVio.Widget;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Threading;

namespace DravoVio.Device.Lorrotec2V1.View
{
    /// <summary>
    /// Interaction logic for GenVIFMeterVW.xaml
    /// </summary>
    public partial class GenVIFMeterVW : LViewLorrotec2
    {
        // Timer Declaration
        // ----------------------------------------------------------------------------------------
        System.Timers.Timer tmrScadaUnit;
        // ----------------------------------------------------------------------------------------

        LDeviceLorrotec2 dev;

        public GenVIFMeterVW()
        {
            InitializeComponent();
            // The handlers are hooked after InitializeComponent so they can reach the named
            // controls; all device work waits for Loaded because DataContext is read there.
            this.Loaded += GenVIFMeterVW_Loaded;
            this.Unloaded += GenVIFMeterVW_Unloaded;
        }

        /// <summary>
        /// DataContext must already be an LDeviceLorrotec2 when Loaded fires; otherwise dev is null
        /// and the first dereference below throws.
        /// </summary>
        void GenVIFMeterVW_Loaded(object sender, RoutedEventArgs e)
        {
            // dev is kept in a field because the timer callback polls through it long after this
            // handler returns.
            dev = this.DataContext as LDeviceLorrotec2;


            // In synchro mode the first two columns of CurrentFreqGrid get zero width, which hides
            // whatever they hold while the remaining columns keep their widths; otherwise the XAML
            // widths stand.
            if (dev.IsSynchro)
            {
                CurrentFreqGrid.ColumnDefinitions[0].Width = new GridLength(0);
                CurrentFreqGrid.ColumnDefinitions[1].Width = new GridLength(0);
            }
            // The schema is requested first, and the switch below reads the
            // local_D1_VOLTAGE_SCHEMA field right afterwards; this method does not read the other
            // three values.
            dev.DownloadDataCurrentValues("D1_VOLTAGE_SCHEMA");
            dev.DownloadDataCurrentValues("D1_GEN_KW_NOM");
            dev.DownloadDataCurrentValues("D1_PNOMINAL_ACTIVE");
            dev.DownloadDataCurrentValues("D1_GEN_V_NOM");

            // Selects how many phase widgets stay visible: schema 0 keeps only U31, V1 and I1,
            // schema 1 adds U12, V3 and I3, and schema 2 or any other value shows all three of
            // each. Hidden, not Collapsed, is used, so the hidden gauges still hold their layout
            // space and the visible ones don't move.
            switch (dev.local_D1_VOLTAGE_SCHEMA)
                {
                    case 0:

                        // The label, gauge and unit of each phase are always set to the same
                        // visibility, so a phase is either fully shown or fully hidden.
                        this.lbl_U31.Visibility = Visibility.Visible;
                        this.lbl_U23.Visibility = Visibility.Hidden;
                        this.lbl_U12.Visibility = Visibility.Hidden;

                        this.Gauge_U31.Visibility = Visibility.Visible;
                        this.Gauge_U23.Visibility = Visibility.Hidden;
                        this.Gauge_U12.Visibility = Visibility.Hidden;

                        this.Unit_U31.Visibility = Visibility.Visible;
                        this.Unit_U23.Visibility = Visibility.Hidden;
                        this.Unit_U12.Visibility = Visibility.Hidden;

                        this.lbl_V1.Visibility = Visibility.Visible;
                        this.lbl_V2.Visibility = Visibility.Hidden;
                        this.lbl_V3.Visibility = Visibility.Hidden;

                        this.Gauge_V1.Visibility = Visibility.Visible;
                        this.Gauge_V2.Visibility = Visibility.Hidden;
                        this.Gauge_V3.Visibility = Visibility.Hidden;

                        this.Unit_V1.Visibility = Visibility.Visible;
                        this.Unit_V2.Visibility = Visibility.Hidden;
                        this.Unit_V3.Visibility = Visibility.Hidden;

                        this.lbl_I1.Visibility = Visibility.Visible;
                        this.lbl_I2.Visibility = Visibility.Hidden;
                        this.lbl_I3.Visibility = Visibility.Hidden;

                        this.Gauge_I1.Visibility = Visibility.Visible;
                        this.Gauge_I2.Visibility = Visibility.Hidden;
                        this.Gauge_I3.Visibility = Visibility.Hidden;

                        this.Unit_I1.Visibility = Visibility.Visible;
                        this.Unit_I2.Visibility = Visibility.Hidden;
                        this.Unit_I3.Visibility = Visibility.Hidden;
                        break;

                    case 1:

                        this.lbl_U31.Visibility = Visibility.Visible;
                        this.lbl_U23.Visibility = Visibility.Hidden;
                        this.lbl_U12.Visibility = Visibility.Visible;

                        this.Gauge_U31.Visibility = Visibility.Visible;
                        this.Gauge_U23.Visibility = Visibility.Hidden;
                        this.Gauge_U12.Visibility = Visibility.Visible;

                        this.Unit_U31.Visibility = Visibility.Visible;
                        this.Unit_U23.Visibility = Visibility.Hidden;
                        this.Unit_U12.Visibility = Visibility.Visible;

                        this.lbl_V1.Visibility = Visibility.Visible;
                        this.lbl_V2.Visibility = Visibility.Hidden;
                        this.lbl_V3.Visibility = Visibility.Visible;

                        this.Gauge_V1.Visibility = Visibility.Visible;
                        this.Gauge_V2.Visibility = Visibility.Hidden;
                        this.Gauge_V3.Visibility = Visibility.Visible;

                        this.Unit_V1.Visibility = Visibility.Visible;
                        this.Unit_V2.Visibility = Visibility.Hidden;
                        this.Unit_V3.Visibility = Visibility.Visible;

                        this.lbl_I1.Visibility = Visibility.Visible;
                        this.lbl_I2.Visibility = Visibility.Hidden;
                        this.lbl_I3.Visibility = Visibility.Visible;

                        this.Gauge_I1.Visibility = Visibility.Visible;
                        this.Gauge_I2.Visibility = Visibility.Hidden;
                        this.Gauge_I3.Visibility = Visibility.Visible;

                        this.Unit_I1.Visibility = Visibility.Visible;
                        this.Unit_I2.Visibility = Visibility.Hidden;
                        this.Unit_I3.Visibility = Visibility.Visible;
                        break;

                    case 2:

                        this.lbl_U31.Visibility = Visibility.Visible;
                        this.lbl_U23.Visibility = Visibility.Visible;
                        this.lbl_U12.Visibility = Visibility.Visible;

                        this.Gauge_U31.Visibility = Visibility.Visible;
                        this.Gauge_U23.Visibility = Visibility.Visible;
                        this.Gauge_U12.Visibility = Visibility.Visible;

                        this.Unit_U31.Visibility = Visibility.Visible;
                        this.Unit_U23.Visibility = Visibility.Visible;
                        this.Unit_U12.Visibility = Visibility.Visible;

                        this.lbl_V1.Visibility = Visibility.Visible;
                        this.lbl_V2.Visibility = Visibility.Visible;
                        this.lbl_V3.Visibility = Visibility.Visible;

                        this.Gauge_V1.Visibility = Visibility.Visible;
                        this.Gauge_V2.Visibility = Visibility.Visible;
                        this.Gauge_V3.Visibility = Visibility.Visible;

                        this.Unit_V1.Visibility = Visibility.Visible;
                        this.Unit_V2.Visibility = Visibility.Visible;
                        this.Unit_V3.Visibility = Visibility.Visible;

                        this.lbl_I1.Visibility = Visibility.Visible;
                        this.lbl_I2.Visibility = Visibility.Visible;
                        this.lbl_I3.Visibility = Visibility.Visible;

                        this.Gauge_I1.Visibility = Visibility.Visible;
                        this.Gauge_I2.Visibility = Visibility.Visible;
                        this.Gauge_I3.Visibility = Visibility.Visible;

                        this.Unit_I1.Visibility = Visibility.Visible;
                        this.Unit_I2.Visibility = Visibility.Visible;
                        this.Unit_I3.Visibility = Visibility.Visible;
                        break;

                    // This repeats case 2, so a schema value the switch doesn't know still shows
                    // every phase instead of leaving the XAML defaults.
                    default:

                        this.lbl_U31.Visibility = Visibility.Visible;
                        this.lbl_U23.Visibility = Visibility.Visible;
                        this.lbl_U12.Visibility = Visibility.Visible;

                        this.Gauge_U31.Visibility = Visibility.Visible;
                        this.Gauge_U23.Visibility = Visibility.Visible;
                        this.Gauge_U12.Visibility = Visibility.Visible;

                        this.Unit_U31.Visibility = Visibility.Visible;
                        this.Unit_U23.Visibility = Visibility.Visible;
                        this.Unit_U12.Visibility = Visibility.Visible;

                        this.lbl_V1.Visibility = Visibility.Visible;
                        this.lbl_V2.Visibility = Visibility.Visible;
                        this.lbl_V3.Visibility = Visibility.Visible;

                        this.Gauge_V1.Visibility = Visibility.Visible;
                        this.Gauge_V2.Visibility = Visibility.Visible;
                        this.Gauge_V3.Visibility = Visibility.Visible;

                        this.Unit_V1.Visibility = Visibility.Visible;
                        this.Unit_V2.Visibility = Visibility.Visible;
                        this.Unit_V3.Visibility = Visibility.Visible;

                        this.lbl_I1.Visibility = Visibility.Visible;
                        this.lbl_I2.Visibility = Visibility.Visible;
                        this.lbl_I3.Visibility = Visibility.Visible;

                        this.Gauge_I1.Visibility = Visibility.Visible;
                        this.Gauge_I2.Visibility = Visibility.Visible;
                        this.Gauge_I3.Visibility = Visibility.Visible;

                        this.Unit_I1.Visibility = Visibility.Visible;
                        this.Unit_I2.Visibility = Visibility.Visible;
                        this.Unit_I3.Visibility = Visibility.Visible;
                        break;
                }

            // The timer is started last; each Loaded creates a new timer and replaces the field
            // with it.
            InitScadaUnitTimer();
        }
        /// <summary>
        /// Only disables the timer; the Elapsed handler and the dev field stay in place, and a
        /// later Loaded builds a new timer.
        /// </summary>
        void GenVIFMeterVW_Unloaded(object sender, RoutedEventArgs e)
        {
            if (tmrScadaUnit != null)
            {
                tmrScadaUnit.Enabled = false;
            }
        }
        private void InitScadaUnitTimer()
        {
            // Create a timer with a 2 second interval.
            tmrScadaUnit = new System.Timers.Timer();
            // Hook up the Elapsed event for the timer. 
            tmrScadaUnit.Elapsed += OnTimedEvent;
            // System.Timers.Timer takes the interval in milliseconds, and AutoReset keeps its
            // default of true, so the timer keeps firing until it is disabled.
            tmrScadaUnit.Interval = LConstantLorrotec2.SCADA_INTERVAL;
            tmrScadaUnit.Enabled = true;
        }
        /// <summary>
        /// Elapsed is raised on a thread-pool thread rather than the UI thread, so UpdateScadaData
        /// runs in the background and must not touch controls directly.
        /// </summary>
        private void OnTimedEvent(Object source, System.Timers.ElapsedEventArgs e)
        {
            UpdateScadaData(dev);
            // Re-applies the constant after each download; assigning Interval on an enabled timer
            // restarts its count, so the next tick is measured from the end of this download
            // rather than from the previous tick.
            tmrScadaUnit.Interval = LConstantLorrotec2.SCADA_INTERVAL;
        }
        /// <summary>
        /// The parameter shadows the field. The null check covers a DataContext that was not a
        /// device, and when bloc_device is set the tick is skipped entirely rather than queued.
        /// </summary>
        private void UpdateScadaData(LDeviceLorrotec2 dev)
        {
            if (dev != null && !dev.bloc_device)
            {
                // Requests all ten PageVars readings in one SCADA_ONE download; the list is
                // rebuilt on each access, so each tick passes a fresh copy.
                dev.DownloadData(LCommType.SCADA_ONE, PageVars);
            }
        }
        /// <summary>
        /// The new modifier hides the base member of the same name, so callers reach this list only
        /// through the GenVIFMeterVW type. It holds frequency plus three phase-to-neutral voltages,
        /// three phase-to-phase voltages and three currents, ten names in total.
        /// </summary>
        new public static List<string> PageVars
        {
            get
            {
                return new List<string> 
                {
                    "D1_GEN_FREQ",
                    "D1_GEN_V1", "D1_GEN_V2", "D1_GEN_V3",
                    "D1_GEN_U31", "D1_GEN_U23", "D1_GEN_U12",
                    "D1_GEN_I1", "D1_GEN_I2", "D1_GEN_I3"
                };
            }
        }
        /// <summary>
        /// _page1 to _page3 split the same phase names into the print sections; each getter builds
        /// a new list, so enumerating one never shares state with another.
        /// </summary>
        private static List<string> _page1
        {
            get
            {
                return new List<string> { "D1_GEN_V1", "D1_GEN_V2", "D1_GEN_V3" };
            }
        }
        private static List<string> _page2
        {
            get
            {
                return new List<string> { "D1_GEN_U31", "D1_GEN_U23", "D1_GEN_U12" };
            }
        }
        private static List<string> _page3
        {
            get
            {
                return new List<string> { "D1_GEN_I1", "D1_GEN_I2", "D1_GEN_I3"};
            }
        }

        /// <summary>
        /// Builds a four-column string table. The first row holds the title with "h" in Display.
        /// Each section then gets a title row with empty Display, Value and Unit, followed by one
        /// row per variable: number, label, formatted value and unit label. Sections come in the
        /// order phase-to-phase, phase-to-neutral, currents, frequency, so _page2 is printed before
        /// _page1. A null device returns null.
        /// </summary>
        new public static DataTable GetPrintView(LDeviceLorrotec2 d)
        {
            if (d == null) return null;

            LVarParameter tmp;

            DataTable tbl = new DataTable();
            tbl.Columns.Add("Name", System.Type.GetType("System.String"));
            tbl.Columns.Add("Display", System.Type.GetType("System.String"));
            tbl.Columns.Add("Value", System.Type.GetType("System.String"));
            tbl.Columns.Add("Unit", System.Type.GetType("System.String"));


            tbl.Rows.Add(d.Lang["Generator voltage/current meters"].Value, "h", "", "");

            tbl.Rows.Add(d.Lang["Phase to phase voltage"].Value, "", "", "");
            foreach (var item in _page2)
            {
                // A name whose lookup does not give an LVarParameter produces no row, so a section
                // may end up with only its title row.
                tmp = d.Data[item] as LVarParameter;
                if (tmp != null)
                {
                    tbl.Rows.Add(tmp.Num, tmp.Label, tmp.ValueFormatted, tmp.Unit.Label);
                }

            }

            tbl.Rows.Add(d.Lang["Phase to neutral voltage"].Value, "", "", "");
            foreach (var item in _page1)
            {
                tmp = d.Data[item] as LVarParameter;
                if (tmp != null)
                {
                    tbl.Rows.Add(tmp.Num, tmp.Label, tmp.ValueFormatted, tmp.Unit.Label);
                }

            }

            tbl.Rows.Add(d.Lang["Currents"].Value, "", "", "");
            foreach (var item in _page3)
            {
                tmp = d.Data[item] as LVarParameter;
                if (tmp != null)
                {
                    tbl.Rows.Add(tmp.Num, tmp.Label, tmp.ValueFormatted, tmp.Unit.Label);
                }

            }

            tbl.Rows.Add(d.Lang["Generator frequency"].Value, "", "", "");
            // Frequency has a single variable, so it is looked up directly instead of through a
            // list.
            tmp = d.Data["D1_GEN_FREQ"] as LVarParameter;
            if (tmp != null)
            {
                tbl.Rows.Add(tmp.Num, tmp.Label, tmp.ValueFormatted, tmp.Unit.Label);
            }

            return tbl;
        }
    }

    /// <summary>
    /// Multi-binding converter that expects at least two values. It returns the first divided by
    /// three, or the second divided by three when the first is zero; for example, {0, 300} gives
    /// 100 and {150, 300} gives 50.
    /// </summary>
    public class LNominalKWConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            double num;
            double cons;

            try
            {
                num = System.Convert.ToDouble(values[0]);
                cons = System.Convert.ToDouble(values[1]);
            }
            catch (InvalidCastException)
            {
                // Binding.DoNothing leaves the target property at its current value instead of
                // setting it.
                return Binding.DoNothing;
            }

            // An exact zero comparison: only a true 0, including one produced from null, switches
            // to the second value.
            if(num == 0)
                return cons / 3;

            return num / 3;
        }

        public object[] ConvertBack(object value, Type[] targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only one-way use is supported; a TwoWay binding would throw here on write-back.
            throw new NotImplementedException();
        }
    }
}
