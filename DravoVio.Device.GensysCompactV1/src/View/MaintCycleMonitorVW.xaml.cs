/*
 * Shows the ten D1_METER hour and day variables, refreshes them every two seconds while the view
 * is loaded, and exports them as a print table. Load takes the device from the DataContext and
 * starts a timer that polls the list through SCADA_ONE unless bloc_device is set; unload disables
 * that timer. LMeterConverter turns a meter value, a cycle value, a connection flag and an
 * optional unit from a multi-binding into the text "On", "Off", or a number followed by the unit.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Timers;
using System.Windows.Data;
using DravoVio.Comm;
using DravoVio.Device.GensysCompactV1.Define;

namespace DravoVio.Device.GensysCompactV1.View
{
    /// <summary>
    /// Interaction logic for MaintCycleMonitorVW.xaml
    /// </summary>
    public partial class MaintCycleMonitorVW : LViewGensysCompact
    {
        #region Data members
        /// <summary>
        /// Created on each load that finds a device, and disabled but not disposed on unload;
        /// Elapsed runs off the UI thread.
        /// </summary>
        private Timer tmrScadaUnit;

        /// <summary>
        /// Call all page var
        /// </summary>
        private static System.Collections.Generic.List<String> _pageVars = new System.Collections.Generic.List<String> {
            "D1_METER_1_HOUR","D1_METER_2_HOUR","D1_METER_3_HOUR","D1_METER_4_HOUR","D1_METER_5_HOUR", 
            "D1_METER_1_DAY","D1_METER_2_DAY","D1_METER_3_DAY","D1_METER_4_DAY","D1_METER_5_DAY"
        };
        #endregion

        #region Properties
        /// <summary>
        /// Returns the single static list itself, not a copy, so any change a caller makes alters
        /// what every instance polls and prints.
        /// </summary>
        public static System.Collections.Generic.List<string> PageVars
        {
            get { return _pageVars; }
        }
        #endregion
        LDeviceGensysCompact dev;
        #region Constructor
        public MaintCycleMonitorVW()
        {
            InitializeComponent();

            Loaded += MaintCycleMonitorVW_Loaded;
            Unloaded += MaintCycleMonitorVW_Unloaded;
        }
        #endregion

        void MaintCycleMonitorVW_Loaded(object sender, RoutedEventArgs e)
        {
            dev = this.DataContext as LDeviceGensysCompact;

            if (dev != null)
            {
                InitScadaUnitTimer();
            }
        }
        void MaintCycleMonitorVW_Unloaded(object sender, RoutedEventArgs e)
        {
            if (tmrScadaUnit != null)
            {
                tmrScadaUnit.Enabled = false;
            }
        }

        #region Timers
        private void InitScadaUnitTimer()
        {
            tmrScadaUnit = new Timer();
            tmrScadaUnit.Elapsed += new ElapsedEventHandler(OnTimedEvent);
            tmrScadaUnit.Interval = 2000;
            tmrScadaUnit.Enabled = true;
        }

        private void OnTimedEvent(Object source, ElapsedEventArgs e)
        {
            UpdateScadaData(dev);
        }

        /// <summary>
        /// Polls the ten meter variables unless bloc_device is set; the parameter shadows the
        /// field.
        /// </summary>
        private void UpdateScadaData(LDeviceGensysCompact dev)
        {
            if (dev != null && !dev.bloc_device)
                dev.DownloadData(LCommType.SCADA_ONE, PageVars);
        }

        #endregion

        #region Print
        /// <summary>
        /// Print this view
        /// </summary>
        /// <param name="d"></param>
        /// <returns></returns>
        public static System.Data.DataTable GetPrintView(LDeviceGensysCompact d)
        {
            // Only a null device yields null; there is no IsPrime check.
            if (d == null)
                return null;

            DataTable t = new DataTable();
            t.Columns.Add("Name", Type.GetType("System.String"));
            t.Columns.Add("Display", Type.GetType("System.String"));
            t.Columns.Add("Value", Type.GetType("System.String"));
            t.Columns.Add("Unit", Type.GetType("System.String"));

            //Title
            t.Rows.Add(new object[] { d.Lang["Maintenance cycle monitoring"].Value,"h","","" });
            // Detail
            t.Rows.Add(new object[] { d.Lang["Maintenance cycle monitoring"].Value,"","","" });

            // Rows follow list order: hours for meters 1 to 5, then days for meters 1 to 5. They
            // come after a title row and a detail header that use the same language key, giving 12
            // rows in all.
            for (int i = 0; i < PageVars.Count; i++)
            {
                LVarParameter p = (d.Data[PageVars[i]] as LVarParameter);
                t.Rows.Add(new object[] { p.Num, p.Label, p.ValueFormatted, p.Unit.Label });
            }

            return t;

        }

        #endregion
    }


    /// <summary>
    /// Multi-value converter for one meter's text: values[0] is read as the meter value, values[1]
    /// as the cycle value, values[2] as the connection flag, and an optional values[3] as a suffix.
    /// </summary>
    public class LMeterConverter : System.Windows.Data.IMultiValueConverter
    {
        /// <summary>
        /// These fields hold the values of the last call; a conversion that throws returns
        /// UnsetValue instead of reusing them.
        /// </summary>
        string Unit = "";
        int MeterValue;
        int CycleValue;
        bool ConnState;

        #region IMultiValueConverter Members
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null array or fewer than three inputs returns Binding.DoNothing, which leaves the
            // target's current value in place.
            if (values == null || values.Length < 3)
                return Binding.DoNothing;

            // Convert.ToInt32 turns null into 0 and Convert.ToBoolean turns it into false, so a
            // missing flag takes the disconnected branch. A value that cannot convert returns
            // UnsetValue, and the target then falls back to its FallbackValue or default.
            try
            {
                MeterValue = System.Convert.ToInt32(values[0]);
                CycleValue = System.Convert.ToInt32(values[1]);
                ConnState = System.Convert.ToBoolean(values[2]);
                Unit = values.Length > 3 ? System.Convert.ToString(values[3]) : "";
            }
            catch (Exception)
            {
                return DependencyProperty.UnsetValue;
            }


            // Connected: a meter value of 0 with a non-zero cycle shows "On"; otherwise the meter
            // value is shown with the raw fourth value appended, e.g. 120 and "h" give "120h".
            // Disconnected: a zero cycle shows "Off"; otherwise the cycle value is shown with the
            // suffix, e.g. 500 and "h" give "500h".
            if (ConnState)
            {
                if (MeterValue == 0 && CycleValue != 0)
                    return "On";
                else
                    return (System.Convert.ToString(MeterValue) + (values.Length > 3 ? values[3] : ""));
            }
            else
            {
                if (CycleValue == 0)
                    return "Off";
                else
                    return (System.Convert.ToString(CycleValue) + (values.Length > 3 ? values[3] : ""));
            }


        }

        /// <summary>
        /// Conversion is one-way; a two-way binding that tries to write back throws
        /// NotSupportedException.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {

            throw new System.NotSupportedException();
        }

        #endregion
    }
}
