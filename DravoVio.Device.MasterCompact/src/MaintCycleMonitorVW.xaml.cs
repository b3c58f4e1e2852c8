/*
 * Formats maintenance meter values for display and polls them from the device while the page is
 * shown. LMeterConverter is a one-way multi-binding converter: it chooses between a meter value
 * and a cycle value by connection state and returns "On", "Off" or a number with an optional unit.
 * MaintCycleMonitorVW takes its device from the DataContext on Loaded and only then starts a
 * two-second timer. Each tick downloads the ten hour and day meter names through a SCADA_ONE
 * request unless the device is blocked. Unloaded disables the timer, and the static GetPrintView
 * lists the same ten names under a "Maintenance" heading.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Timers;
using DravoVio.Device.MasterCompact.ViewModel;

namespace DravoVio.Device.MasterCompact.View
{
    #region classa converter

    public class LMeterConverter : IMultiValueConverter
    {
        /// <summary>
        /// Unit, MeterValue, CycleValue and ConnState are rewritten from values[0] to values[3] on
        /// each Convert call and carry no meaning between calls.
        /// </summary>
        string Unit = "";
        int MeterValue;
        int CycleValue;
        bool ConnState;


        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // values[3] holds the unit and may be absent, in which case no unit is appended.
            if (values == null || values.Length < 3)
                return Binding.DoNothing;
            try
            {
                // A value that cannot be converted produces no result.
                MeterValue = System.Convert.ToInt32(values[0]);
                CycleValue = System.Convert.ToInt32(values[1]);
                // The fields belong to the converter instance; a failed conversion returns
                // UnsetValue instead of reusing them.
                ConnState = System.Convert.ToBoolean(values[2]);

                Unit = values.Length > 3 ? System.Convert.ToString(values[3]) : "";
            }
            catch (Exception)
            {
                return DependencyProperty.UnsetValue;
            }


            // Connected: the meter value is shown. For example, meter 5, cycle 12 and unit "h"
            // give "5h"; meter 0 with cycle 12 gives "On"; meter 0 with cycle 0 gives "0h".
            if (ConnState == true)
            {
                //на коннекте нету данных из "вчера"
                if ((MeterValue == 0)&&(CycleValue!=0))
                {
                    return "On";
                }

                return System.Convert.ToString(MeterValue) + Unit;

            }
            else
            {
                // Disconnected: the cycle value is shown instead, and a cycle of 0 gives "Off";
                // for example, cycle 12 with no unit gives "12".
                if(CycleValue == 0)
                    return "Off";
                // - выдаёт корректную суммарную информацию
                return System.Convert.ToString(CycleValue) + Unit;


            }
        }

        /// <summary>
        /// Values flow only from the bindings to the text; any attempt to write back throws
        /// NotSupportedException.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    #endregion

    /// <summary>
    /// Interaction logic for MaintCycleMonitorVW.xaml
    /// </summary>
    public partial class MaintCycleMonitorVW : LViewGensysCompact
    {

        /// <summary>
        /// Created only after Loaded finds a device, so it stays null if none is found, and
        /// Unloaded then has nothing to stop.
        /// </summary>
        private System.Timers.Timer tmrScadaUnit;
        private LDeviceGensysCompact dev;
        public MaintCycleMonitorVW()
        {
            InitializeComponent();
            this.Loaded += MaintCycleMonitorVW_Loaded;
            this.Unloaded += MaintCycleMonitorVW_Unloaded;
        }

        private void MaintCycleMonitorVW_Loaded(object sender, RoutedEventArgs e)
        {
            dev = this.DataContext as LDeviceGensysCompact;
            if (dev != null)
            {
                InitScadaUnitTimer();
            }
        }

        private void MaintCycleMonitorVW_Unloaded(object sender, RoutedEventArgs e)
        {
            if (tmrScadaUnit != null)
            {
                tmrScadaUnit.Enabled = false;
            }
        }

        private void InitScadaUnitTimer()
        {

            tmrScadaUnit = new System.Timers.Timer();
            tmrScadaUnit.Elapsed += OnTimedEvent;
            tmrScadaUnit.Interval = 2000;
            tmrScadaUnit.Enabled = true;

        }



        /// <summary>
        /// Raised on a thread-pool thread every 2000 ms, because AutoReset keeps its default and no
        /// SynchronizingObject is set.
        /// </summary>
        private void OnTimedEvent(Object source, ElapsedEventArgs e)
        {
            UpdateScadaData(dev);
        }

        private void UpdateScadaData(LDeviceGensysCompact dev)
        {
            // Ticks while bloc_device is set send nothing; the timer keeps running and tries again
            // on the next tick.
            if (dev != null && !dev.bloc_device)
            {
                dev.DownloadData(DravoVio.Device.MasterCompact.Define.LCommType.SCADA_ONE, PageVars);
            }
        }

        /// <summary>
        /// Five meters, each with an hour entry and a day entry; GetPrintView prints them in this
        /// order.
        /// </summary>
        private static List<string> _pageVars = new List<string>()
        {

            "D1_METER_1_HOUR",
            "D1_METER_2_HOUR",
            "D1_METER_3_HOUR",
            "D1_METER_4_HOUR",
            "D1_METER_5_HOUR",
            "D1_METER_1_DAY",
            "D1_METER_2_DAY",
            "D1_METER_3_DAY",
            "D1_METER_4_DAY",
            "D1_METER_5_DAY"
        };

        /// <summary>
        /// печатаемые переменные
        /// </summary>
        public static List<string> PageVars { get { return _pageVars; } }

        /// <summary>
        /// Получить список данных для печати
        /// </summary>
        public static DataTable GetPrintView(LDeviceGensysCompact d)
        {
            if (d == null)
                return null;

            DataTable printResult = new DataTable();
            printResult.Columns.Add("Name", System.Type.GetType("System.String"));
            printResult.Columns.Add("Display", System.Type.GetType("System.String"));
            printResult.Columns.Add("Value", System.Type.GetType("System.String"));
            printResult.Columns.Add("Unit", System.Type.GetType("System.String"));


            // One title row with "h" in Display, then one row per name in PageVars order, ten rows
            // in all.
            printResult.Rows.Add(new object[] { d.Lang["Maintenance"].Value, "h", "", "" });
            for (int i = 0; i < PageVars.Count; i++)
            {
                LVarParameter par = d.Data[PageVars[i]] as LVarParameter;

                printResult.Rows.Add(new object[] { par.Num, par.Label, par.ValueFormatted, par.Unit.Label });
            }

            return printResult;
        }
    }
}
