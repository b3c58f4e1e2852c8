/*
 * Shows maintenance counters on a page that polls the device while it is visible, and turns bound
 * counter values into display text. When the view is loaded with an LDeviceLorrotec2 as
 * DataContext, it starts a System.Timers.Timer. Each tick asks that device for a SCADA download of
 * the ten meter variables, unless the device's bloc_device flag is set. Unloading the view
 * disables the timer. LMeterConverter chooses between the meter value, the cycle value and the
 * words On or Off, depending on the connection state, and GetPrintView lists the same ten
 * variables as printable rows.
 */
using System;
using System.Windows;
using DravoVio;
using DravoVio.Device.Lorrotec2V1.Define;
using System.Collections.Generic;
using System.Data;
using System.Timers;
using System.Windows.Data;
using System.Globalization;


namespace DravoVio.Device.Lorrotec2V1.View
{
    #region LMeterConverter
    /// <summary>
    /// Combines four bound values into one label: meter value, cycle value, connection state and
    /// unit text, in that order. A conversion that fails returns UnsetValue rather than the values
    /// of a previous call.
    /// </summary>
    public class LMeterConverter : IMultiValueConverter
    {
        /// <summary>
        /// The parsed inputs are kept in fields, so one converter instance shared by several
        /// bindings overwrites them on each call; they carry no meaning between calls.
        /// </summary>
        private Int32 MeterValue;
        private Int32 CycleValue;
        private Boolean ConnState;
        private string Unit = "";
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // With fewer than four values the target keeps its current value instead of being
            // cleared.
            if (values == null || values.Length < 4)
                return Binding.DoNothing;

            try
            {
                // System.Convert turns null into 0 or false, but a non-numeric string or an object
                // it cannot convert throws and ends in the catch.
                MeterValue = System.Convert.ToInt32(values[0]);
                CycleValue = System.Convert.ToInt32(values[1]);
                ConnState = System.Convert.ToBoolean(values[2]);
                Unit = System.Convert.ToString(values[3]);


            }
            catch (System.Exception ex)
            {
                return DependencyProperty.UnsetValue;
            }


            // Examples with unit "h": connected, meter 0 and cycle 500 gives "On"; connected,
            // meter 120 gives "120h"; disconnected, cycle 0 gives "Off"; disconnected, cycle 500
            // gives "500h".
            if (ConnState == true)
            {
                if ((MeterValue == 0) 
                    && (CycleValue != 0))
                    return "On";
                else
                    return System.Convert.ToString(MeterValue)+(values[3]);
            }
            else
            {
                if (CycleValue == 0)
                    return "Off";
                else
                    return System.Convert.ToString(CycleValue)+(values[3]);

            }
        }
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
    #endregion
    public partial class MaintCycleMonitorVW : LViewLorrotec2
    {
        /// <summary>
        /// A new instance is created on each Loaded pass; Elapsed is raised on a thread-pool
        /// thread, not on the UI thread.
        /// </summary>
        private  Timer tmrScadaUnit;
        private static List<string> _pageVars = new List<string>() { "D1_METER_1_HOUR", "D1_METER_2_HOUR", "D1_METER_3_HOUR", 
            "D1_METER_4_HOUR", "D1_METER_5_HOUR", "D1_METER_1_DAY", "D1_METER_2_DAY" , "D1_METER_3_DAY", "D1_METER_4_DAY", "D1_METER_5_DAY" };
        /// <summary>
        /// Captured at Loaded time, so a later DataContext change reaches the timer ticks only on
        /// the next Loaded.
        /// </summary>
        private LDeviceLorrotec2 dev;

        public MaintCycleMonitorVW()
        {
            InitializeComponent();
            Loaded += MaintCycleMonitorVW_Loaded;
            Unloaded += MaintCycleMonitorVW_Unloaded;
        }


        private void MaintCycleMonitorVW_Loaded(object sender, RoutedEventArgs e)
        {
            // Without a device DataContext no timer is started, and the page does not poll.
            dev = DataContext as LDeviceLorrotec2;

            if (dev != null)
            {
                InitScadaUnitTimer();
            }
        }

        private void MaintCycleMonitorVW_Unloaded(object sender, RoutedEventArgs e)
        {
            // Only disables the timer; the instance and its Elapsed subscription stay referenced
            // by the field.
            if (tmrScadaUnit != null)
                tmrScadaUnit.Enabled = false;
        }

        private void InitScadaUnitTimer()
        {
            // Replaces any earlier instance held in the field, so each load gets its own timer.
            tmrScadaUnit = new Timer();
            tmrScadaUnit.Elapsed += new ElapsedEventHandler(OnTimedEvent);
            // The interval is in milliseconds, and AutoReset defaults to true, so ticks repeat
            // until Enabled is cleared.
            tmrScadaUnit.Interval = LConstantLorrotec2.SCADA_INTERVAL;
            tmrScadaUnit.Enabled = true;
        }

        private void OnTimedEvent(Object source, ElapsedEventArgs e)
        {
            UpdateScadaData(dev);
        }

        private void UpdateScadaData(LDeviceLorrotec2 dev)
        {
            // A set bloc_device skips only this tick; polling resumes on a later tick once the
            // flag clears.
            if (dev != null && !dev.bloc_device)
            {
                dev.DownloadData(LCommType.SCADA_ONE, PageVars);
            }
        }

        /// <summary>
        /// Returns the shared static list itself, so a caller that changes it changes what every
        /// view polls and prints.
        /// </summary>
        public static List<string> PageVars
        {
            get{
                return _pageVars;
            }
        }

        public static DataTable GetPrintView(LDeviceLorrotec2 d)
        {
            if (d == null)
                return null;

            DataTable dt = new DataTable();

            dt.Columns.Add("Name", System.Type.GetType("System.String"));
            dt.Columns.Add("Display", System.Type.GetType("System.String"));
            dt.Columns.Add("Value", System.Type.GetType("System.String"));
            dt.Columns.Add("Unit", System.Type.GetType("System.String"));

            // Title row, marked by "h" in the Display column, followed by a heading row with the
            // same translated text.
            dt.Rows.Add(new object[] {d.Lang["Maintenance cycle monitoring"].Value, "h", "", ""});
            dt.Rows.Add(new object[] { d.Lang["Maintenance cycle monitoring"].Value, "", "", "" });

            for (int i = 0; i < PageVars.Count ; i++)
            {
                // Entries missing from the device data or not of type LVarParameter are skipped.
                LVarParameter v = d.Data[PageVars[i]] as LVarParameter;
                if (v != null)
                {
                    dt.Rows.Add(new Object[] { v.Num, v.Label, v.ValueFormatted, v.Unit.Label });
                }
            }
            return dt;
        }

    }
}
