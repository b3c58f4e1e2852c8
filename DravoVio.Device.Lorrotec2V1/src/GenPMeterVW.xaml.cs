/*
 * Code-behind for a WPF view that shows a generator's active power, reactive power and cos(phi)
 * per phase and in total for the LDeviceLorrotec2 found in its DataContext. On Loaded it requests
 * a few setup values, hides the phase controls that the device's voltage schema does not use, and
 * starts a timer whose ticks download all twelve PageVars in one SCADA request. Unloaded disables
 * that timer. The static GetPrintView turns the same variables into a four-column string table.
 * The three multi-value converters choose a gauge scale from a nominal power, either a tenth of it
 * or all of it, and two of them format that scale as text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using DravoVio.Device;
using DravoVio.Device.Lorrotec2V1.Define;
using DravoVio.Util;
using System.Timers;

namespace DravoVio.Device.Lorrotec2V1.View
{
    public partial class GenPMeterVW : LViewLorrotec2
    {
        /// <summary>
        /// Each of these properties builds a new list on every read, so a caller can change the
        /// list it gets without affecting later reads. _page2 holds active power per phase plus
        /// total, _page3 reactive power, and _page1 cos(phi). GetPrintView walks them in the order
        /// _page2, _page3, _page1.
        /// </summary>
        static List<string> _page2 { get { return new List<string> { "D1_GEN_P1", "D1_GEN_P2", "D1_GEN_P3", "D1_GEN_KW" }; } }
        static List<string> _page3 { get { return new List<string> { "D1_GEN_Q1", "D1_GEN_Q2", "D1_GEN_Q3", "D1_GEN_KVAR" }; } }
        static List<string> _page1 { get { return new List<string> { "D1_GEN_COSPHI1", "D1_GEN_COSPHI2", "D1_GEN_COSPHI3", "D1_GEN_COSPHI" }; } }
        /// <summary>
        /// The names from the three page lists joined into one list, which UpdateScadaData passes
        /// to DownloadData in a single SCADA_ONE request.
        /// </summary>
        public static List<string> PageVars { get { return new List<string> { "D1_GEN_P1", "D1_GEN_P2", "D1_GEN_P3", "D1_GEN_Q1", "D1_GEN_Q2", "D1_GEN_Q3", "D1_GEN_COSPHI1", "D1_GEN_COSPHI2", "D1_GEN_COSPHI3", "D1_GEN_KW", "D1_GEN_KVAR", "D1_GEN_COSPHI" }; } }
        /// <summary>
        /// Created only in the Loaded handler, so it stays null if the view is never loaded.
        /// </summary>
        private System.Timers.Timer tmrScadaUnit;
        /// <summary>
        /// Set from the DataContext in the Loaded handler and read by each timer tick.
        /// </summary>
        private LDeviceLorrotec2 dev;
        public GenPMeterVW()
        {
            InitializeComponent();
            Loaded += GenPMeterVW_Loaded;

            Unloaded += GenPMeterVW_Unloaded;

        }

        void InitScadaUnitTimer()
        {
            // System.Timers.Timer raises Elapsed on a thread-pool thread, not the UI thread.
            // AutoReset keeps its default of true, so ticks repeat until Enabled is set to false.
            tmrScadaUnit = new System.Timers.Timer();
            tmrScadaUnit.Elapsed += OnTimedEvent;
            tmrScadaUnit.Interval = LConstantLorrotec2.SCADA_INTERVAL;
            tmrScadaUnit.Enabled = true;

        }
        /// <summary>
        /// Runs every SCADA_INTERVAL while the view is loaded and passes the dev field to
        /// UpdateScadaData.
        /// </summary>
        void OnTimedEvent(Object source, ElapsedEventArgs e)
        {
            UpdateScadaData(dev);
            // Assigning Interval while the timer runs restarts its countdown. The next tick is
            // therefore timed from the moment DownloadData returns, not from the previous tick.
            tmrScadaUnit.Interval = LConstantLorrotec2.SCADA_INTERVAL;

        }

        void UpdateScadaUnit(LDeviceLorrotec2 dev)
        {


        }

        /// <summary>
        /// Nothing is requested when no device is set or while dev.bloc_device is true. That tick
        /// is skipped and the timer tries again on the next one.
        /// </summary>
        void UpdateScadaData(LDeviceLorrotec2 dev)
        {
            if (dev != null)
            {
                if (!dev.bloc_device)
                    dev.DownloadData(LCommType.SCADA_ONE, PageVars);

            }

        }

        private void GenPMeterVW_Loaded(object sender, RoutedEventArgs e)
        {
            // The view expects an LDeviceLorrotec2 as DataContext. The switch below reads dev at
            // once.
            dev = this.DataContext as LDeviceLorrotec2;
            // Five single values are requested one by one before the switch. D1_VOLTAGE_SCHEMA
            // feeds dev.local_D1_VOLTAGE_SCHEMA, which the switch tests next.
            dev.DownloadDataCurrentValues("D1_VOLTAGE_SCHEMA");
            dev.DownloadDataCurrentValues("D1_GEN_KW_NOM");
            dev.DownloadDataCurrentValues("D1_PNOMINAL_ACTIVE");
            dev.DownloadDataCurrentValues("D1_ACTIVE_Q_NOM");
            dev.DownloadDataCurrentValues("D1_GEN_KVAR_NOM");
            // Only the per-phase controls (index 1 to 3 of lbl_, Gauge_ and Unit_) are set here,
            // and the total fields are not touched. Visibility.Hidden keeps each hidden control's
            // layout space, so the visible ones do not move.
            switch (dev.local_D1_VOLTAGE_SCHEMA)
            {
                //Voltage schema: 0-1PH2W; 1-1PH3W; 2-3PH3W; 3-3PH4W;
                case 0:
                    lbl_P1.Visibility = Visibility.Visible;
                    lbl_P2.Visibility = Visibility.Hidden;
                    lbl_P3.Visibility = Visibility.Hidden;

                    Gauge_P1.Visibility = Visibility.Visible;
                    Gauge_P2.Visibility = Visibility.Hidden;
                    Gauge_P3.Visibility = Visibility.Hidden;

                    Unit_P1.Visibility = Visibility.Visible;
                    Unit_P2.Visibility = Visibility.Hidden;
                    Unit_P3.Visibility = Visibility.Hidden;

                    lbl_Q1.Visibility = Visibility.Visible;
                    lbl_Q2.Visibility = Visibility.Hidden;
                    lbl_Q3.Visibility = Visibility.Hidden;

                    Gauge_Q1.Visibility = Visibility.Visible;
                    Gauge_Q2.Visibility = Visibility.Hidden;
                    Gauge_Q3.Visibility = Visibility.Hidden;

                    Unit_Q1.Visibility = Visibility.Visible;
                    Unit_Q2.Visibility = Visibility.Hidden;
                    Unit_Q3.Visibility = Visibility.Hidden;

                    lbl_cos1.Visibility = Visibility.Visible;
                    lbl_cos2.Visibility = Visibility.Hidden;
                    lbl_cos3.Visibility = Visibility.Hidden;

                    Gauge_cos1.Visibility = Visibility.Visible;
                    Gauge_cos2.Visibility = Visibility.Hidden;
                    Gauge_cos3.Visibility = Visibility.Hidden;

                    Unit_cos1.Visibility = Visibility.Visible;
                    Unit_cos2.Visibility = Visibility.Hidden;
                    Unit_cos3.Visibility = Visibility.Hidden;
                    break;

                // Schema 1 shows phases 1 and 3 and hides phase 2 in every group.
                case 1:
                    lbl_P1.Visibility = Visibility.Visible;
                    lbl_P2.Visibility = Visibility.Hidden;
                    lbl_P3.Visibility = Visibility.Visible;

                    Gauge_P1.Visibility = Visibility.Visible;
                    Gauge_P2.Visibility = Visibility.Hidden;
                    Gauge_P3.Visibility = Visibility.Visible;

                    Unit_P1.Visibility = Visibility.Visible;
                    Unit_P2.Visibility = Visibility.Hidden;
                    Unit_P3.Visibility = Visibility.Visible;

                    lbl_Q1.Visibility = Visibility.Visible;
                    lbl_Q2.Visibility = Visibility.Hidden;
                    lbl_Q3.Visibility = Visibility.Visible;

                    Gauge_Q1.Visibility = Visibility.Visible;
                    Gauge_Q2.Visibility = Visibility.Hidden;
                    Gauge_Q3.Visibility = Visibility.Visible;

                    Unit_Q1.Visibility = Visibility.Visible;
                    Unit_Q2.Visibility = Visibility.Hidden;
                    Unit_Q3.Visibility = Visibility.Visible;

                    lbl_cos1.Visibility = Visibility.Visible;
                    lbl_cos2.Visibility = Visibility.Hidden;
                    lbl_cos3.Visibility = Visibility.Visible;

                    Gauge_cos1.Visibility = Visibility.Visible;
                    Gauge_cos2.Visibility = Visibility.Hidden;
                    Gauge_cos3.Visibility = Visibility.Visible;

                    Unit_cos1.Visibility = Visibility.Visible;
                    Unit_cos2.Visibility = Visibility.Hidden;
                    Unit_cos3.Visibility = Visibility.Visible;
                    break;

                // Schemas 2 and 3 both show all three phases.
                case 2:
                    lbl_P1.Visibility = Visibility.Visible;
                    lbl_P2.Visibility = Visibility.Visible;
                    lbl_P3.Visibility = Visibility.Visible;

                    Gauge_P1.Visibility = Visibility.Visible;
                    Gauge_P2.Visibility = Visibility.Visible;
                    Gauge_P3.Visibility = Visibility.Visible;

                    Unit_P1.Visibility = Visibility.Visible;
                    Unit_P2.Visibility = Visibility.Visible;
                    Unit_P3.Visibility = Visibility.Visible;

                    lbl_Q1.Visibility = Visibility.Visible;
                    lbl_Q2.Visibility = Visibility.Visible;
                    lbl_Q3.Visibility = Visibility.Visible;

                    Gauge_Q1.Visibility = Visibility.Visible;
                    Gauge_Q2.Visibility = Visibility.Visible;
                    Gauge_Q3.Visibility = Visibility.Visible;

                    Unit_Q1.Visibility = Visibility.Visible;
                    Unit_Q2.Visibility = Visibility.Visible;
                    Unit_Q3.Visibility = Visibility.Visible;

                    lbl_cos1.Visibility = Visibility.Visible;
                    lbl_cos2.Visibility = Visibility.Visible;
                    lbl_cos3.Visibility = Visibility.Visible;

                    Gauge_cos1.Visibility = Visibility.Visible;
                    Gauge_cos2.Visibility = Visibility.Visible;
                    Gauge_cos3.Visibility = Visibility.Visible;

                    Unit_cos1.Visibility = Visibility.Visible;
                    Unit_cos2.Visibility = Visibility.Visible;
                    Unit_cos3.Visibility = Visibility.Visible;
                    break;

                case 3:
                    lbl_P1.Visibility = Visibility.Visible;
                    lbl_P2.Visibility = Visibility.Visible;
                    lbl_P3.Visibility = Visibility.Visible;

                    Gauge_P1.Visibility = Visibility.Visible;
                    Gauge_P2.Visibility = Visibility.Visible;
                    Gauge_P3.Visibility = Visibility.Visible;

                    Unit_P1.Visibility = Visibility.Visible;
                    Unit_P2.Visibility = Visibility.Visible;
                    Unit_P3.Visibility = Visibility.Visible;

                    lbl_Q1.Visibility = Visibility.Visible;
                    lbl_Q2.Visibility = Visibility.Visible;
                    lbl_Q3.Visibility = Visibility.Visible;

                    Gauge_Q1.Visibility = Visibility.Visible;
                    Gauge_Q2.Visibility = Visibility.Visible;
                    Gauge_Q3.Visibility = Visibility.Visible;

                    Unit_Q1.Visibility = Visibility.Visible;
                    Unit_Q2.Visibility = Visibility.Visible;
                    Unit_Q3.Visibility = Visibility.Visible;

                    lbl_cos1.Visibility = Visibility.Visible;
                    lbl_cos2.Visibility = Visibility.Visible;
                    lbl_cos3.Visibility = Visibility.Visible;

                    Gauge_cos1.Visibility = Visibility.Visible;
                    Gauge_cos2.Visibility = Visibility.Visible;
                    Gauge_cos3.Visibility = Visibility.Visible;

                    Unit_cos1.Visibility = Visibility.Visible;
                    Unit_cos2.Visibility = Visibility.Visible;
                    Unit_cos3.Visibility = Visibility.Visible;
                    break;

                // Any other schema value shows all three phases, the same as cases 2 and 3.
                default:
                    lbl_P1.Visibility = Visibility.Visible;
                    lbl_P2.Visibility = Visibility.Visible;
                    lbl_P3.Visibility = Visibility.Visible;

                    Gauge_P1.Visibility = Visibility.Visible;
                    Gauge_P2.Visibility = Visibility.Visible;
                    Gauge_P3.Visibility = Visibility.Visible;

                    Unit_P1.Visibility = Visibility.Visible;
                    Unit_P2.Visibility = Visibility.Visible;
                    Unit_P3.Visibility = Visibility.Visible;

                    lbl_Q1.Visibility = Visibility.Visible;
                    lbl_Q2.Visibility = Visibility.Visible;
                    lbl_Q3.Visibility = Visibility.Visible;

                    Gauge_Q1.Visibility = Visibility.Visible;
                    Gauge_Q2.Visibility = Visibility.Visible;
                    Gauge_Q3.Visibility = Visibility.Visible;

                    Unit_Q1.Visibility = Visibility.Visible;
                    Unit_Q2.Visibility = Visibility.Visible;
                    Unit_Q3.Visibility = Visibility.Visible;

                    lbl_cos1.Visibility = Visibility.Visible;
                    lbl_cos2.Visibility = Visibility.Visible;
                    lbl_cos3.Visibility = Visibility.Visible;

                    Gauge_cos1.Visibility = Visibility.Visible;
                    Gauge_cos2.Visibility = Visibility.Visible;
                    Gauge_cos3.Visibility = Visibility.Visible;

                    Unit_cos1.Visibility = Visibility.Visible;
                    Unit_cos2.Visibility = Visibility.Visible;
                    Unit_cos3.Visibility = Visibility.Visible;
                    break;
            }
            // The timer starts only after the visibility has been set, so the first periodic
            // download comes one SCADA_INTERVAL after loading.
            InitScadaUnitTimer();

        }

        private void GenPMeterVW_Unloaded(object sender, RoutedEventArgs e)
        {
            // The check covers an Unloaded event that arrives before any Loaded event has created
            // the timer.
            if (tmrScadaUnit != null)
            {
                tmrScadaUnit.Enabled = false;
            }
        }

        /// <summary>
        /// Builds a print table with the columns Name, Display, Value and Unit, all of type string.
        /// A null device returns null and no table.
        /// </summary>
        public static DataTable GetPrintView(LDeviceLorrotec2 d)
        {
            if (d == null)
                return null;

            DataTable tbl = new DataTable();
            tbl.Columns.Add("Name", Type.GetType("System.String"));
            tbl.Columns.Add("Display", Type.GetType("System.String"));
            tbl.Columns.Add("Value", Type.GetType("System.String"));
            tbl.Columns.Add("Unit", Type.GetType("System.String"));

            // The title row has "h" in the Display column. The section rows that follow leave
            // Display empty, so "h" is the only mark that separates the title from the section
            // headings.
            tbl.Rows.Add(new object[] { d.Lang["Generator power meters"].Value, "h", "", "" });
            tbl.Rows.Add(new object[] { d.Lang["Active power"].Value, "", "", "" });
            // Each entry that casts to LVarParameter adds a row of its number, label, formatted
            // value and unit label. Any other entry is skipped without a row.
            foreach (string v in _page2)
            {
                LVarParameter p = d.Data[v] as LVarParameter;
                if (p != null)
                {
                    tbl.Rows.Add(new object[] { p.Num, p.Label, p.ValueFormatted, p.Unit.Label });
                }
            }
            tbl.Rows.Add(new object[] { d.Lang["Reactive power"].Value, "", "", "" });
            foreach (string v in _page3)
            {
                LVarParameter p = d.Data[v] as LVarParameter;
                if (p != null)
                {
                    tbl.Rows.Add(new object[] { p.Num, p.Label, p.ValueFormatted, p.Unit.Label });
                }
            }
            // The cos(phi) heading is a fixed string, while the two power headings above are
            // looked up through d.Lang.
            tbl.Rows.Add(new object[] { "Cos(phi)", "", "", "" });
            foreach (string v in _page1)
            {
                LVarParameter p = d.Data[v] as LVarParameter;
                if (p != null)
                {
                    tbl.Rows.Add(new object[] { p.Num, p.Label, p.ValueFormatted, p.Unit.Label });
                }
            }

            return tbl;
        }
    }
    /// <summary>
    /// Chooses a gauge maximum from three bound values, in the order reading, max and nominal
    /// power. For example, with nomPower 200: power 0 and max 50 gives 20; power 0 and max 150
    /// gives 200; power 50 gives 20 whatever max is; power 150 gives 200.
    /// </summary>
    public class LNominalPConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Double power;
            Double max;
            Double nomPower;

            try
            {
                power = System.Convert.ToDouble(values[0]);
                max = System.Convert.ToDouble(values[1]);
                nomPower = System.Convert.ToDouble(values[2]);
            }
            catch (InvalidCastException)
            {
                // Binding.DoNothing leaves the target property at its current value and does not
                // apply a new one.
                return Binding.DoNothing;
            }

            // max is only read when the reading is exactly 0. Any nonzero reading below 100,
            // negative values included, selects the tenth scale.
            if (power == 0)
            {
                if (max < 100)
                {
                    return (nomPower / 10);
                }
            }
            else
            {
                if (power < 100)
                {
                    return (nomPower / 10);
                }
            }

            return nomPower;
        }

        /// <summary>
        /// These bindings only flow from source to target.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Uses the same scale choice as LNominalPConverter but returns a label instead of a number.
    /// With nomPower 200 and power 50 the result is "20 kW", and with power 150 it is "200 kW".
    /// </summary>
    public class LPUnitConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Double power;
            Double max;
            Double nomPower;

            try
            {
                power = System.Convert.ToDouble(values[0]);
                max = System.Convert.ToDouble(values[1]);
                nomPower = System.Convert.ToDouble(values[2]);
            }
            catch (InvalidCastException)
            {
                return Binding.DoNothing;
            }

            String result;
            if (power == 0)
            {
                if (max < 100)
                {
                    // System.Convert.ToString(double) formats with the current thread culture, so
                    // 12.5 may show as "12,5 kW".
                    result = System.Convert.ToString(nomPower / 10) + " kW";
                    return result;
                }
            }
            else
            {
                if (power < 100)
                {
                    result = System.Convert.ToString(nomPower / 10) + " kW";
                    return result;
                }
            }


            return (System.Convert.ToString(nomPower) + " kW");
        }

        public object[] ConvertBack(object value, Type[] targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Works the same way as LPUnitConverter but adds " kVAR". With nomPower 80, power 0 and max 40
    /// the result is "8 kVAR", and with power 0 and max 100 it is "80 kVAR".
    /// </summary>
    public class LQUnitConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Double power;
            Double max;
            Double nomPower;

            try
            {
                power = System.Convert.ToDouble(values[0]);
                max = System.Convert.ToDouble(values[1]);
                nomPower = System.Convert.ToDouble(values[2]);
            }
            catch (InvalidCastException)
            {
                return Binding.DoNothing;
            }

            String result;
            if (power == 0)
            {
                if (max < 100)
                {
                    result = System.Convert.ToString(nomPower / 10) + " kVAR";
                    return result;
                }
            }
            else
            {
                // 100 is a strict bound, so a reading of exactly 100 falls through to the full
                // nominal value.
                if (power < 100)
                {
                    result = System.Convert.ToString(nomPower / 10) + " kVAR";
                    return result;
                }
            }


            return (System.Convert.ToString(nomPower) + " kVAR");
        }

        /// <summary>
        /// Converting back is not supported, so the bindings must be one-way.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
