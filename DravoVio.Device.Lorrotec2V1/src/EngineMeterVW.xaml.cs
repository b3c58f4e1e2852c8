/*
 * Polls the two variables named in PageVars while the engine meters view is loaded, and prints
 * them. On Loaded the view keeps the device from its DataContext and starts a System.Timers.Timer.
 * Its Elapsed callback asks the device for those values with SCADA_ONE unless bloc_device is set,
 * and Unloaded disables the timer. The dev and tmrScadaUnit fields carry state from Loaded to the
 * callback and to Unloaded. GetPrintView reads the same names from _page1 into a four-column
 * table, using only values the device already holds.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using DravoVio.Comm;
using DravoVio.Device;
using DravoVio.Util;
using DravoVio.Widget;
using System.Timers;
using DravoVio.Device.Lorrotec2V1.Define;

namespace DravoVio.Device.Lorrotec2V1.View
{
    /// <summary>
    /// Interaction logic for EngineMeterVW.xaml
    /// </summary>
    public partial class EngineMeterVW : LViewLorrotec2
    {
        private System.Timers.Timer tmrScadaUnit;
        private LDeviceLorrotec2 dev;

        public EngineMeterVW()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(EngineMeterVW_Loaded);
            this.Unloaded += new RoutedEventHandler(EngineMeterVW_Unloaded);
        }

        /// <summary>
        /// Starts polling only when the DataContext is a LDeviceLorrotec2; otherwise the screen shows
        /// no live values.
        /// </summary>
        void EngineMeterVW_Loaded(object sender, RoutedEventArgs e)
        {
            dev = this.DataContext as LDeviceLorrotec2;
            
            if (dev != null)
            {
                InitScadaTimer();
            }
        }

        /// <summary>
        /// Only disables the timer. A later Loaded with a device assigns a new timer to
        /// tmrScadaUnit.
        /// </summary>
        void EngineMeterVW_Unloaded(object sender, RoutedEventArgs e)
        {
            if (tmrScadaUnit != null)
            {
                tmrScadaUnit.Enabled = false;
            }
        }

        /// <summary>
        /// Khoi tao timer doc du lieu scada
        /// </summary>
        private void InitScadaTimer()
        {
            // Elapsed fires on a thread-pool thread and, with the default AutoReset, repeats every
            // SCADA_INTERVAL milliseconds.
            tmrScadaUnit = new System.Timers.Timer();
            // Hook up the Elapsed event for the timer.
            tmrScadaUnit.Elapsed += new ElapsedEventHandler(OnTimedEvent);
            tmrScadaUnit.Interval = LConstantLorrotec2.SCADA_INTERVAL;
            tmrScadaUnit.Enabled = true;
        }

        /// <summary>
        /// Doc du lieu scada
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        private void OnTimedEvent(Object source, ElapsedEventArgs e)
        {
            // Passes the dev field captured at Loaded, not the current DataContext.
            UpdateScadaData(dev);
        }

        /// <summary>
        /// Cập nhật trạng thái của các widget theo data của thiết bị
        /// </summary>
        /// <param name="dev"></param>
        private void UpdateScadaData(LDeviceLorrotec2 dev)
        {
            if (dev != null)
            {
                // While bloc_device is set, ticks send no request but the timer keeps running.
                if (!dev.bloc_device)
                {
                    dev.DownloadData(LCommType.SCADA_ONE, PageVars);
                }
            }
        }

        /// <summary>
        /// Danh?sach?ca?c?bie?n?cu?a?t?ng?page hien?thi?trong?man?hin?n?ay
        /// </summary>
        public static List<string> PageVars
        {
            // Returns the shared static list itself, so a change by any caller also changes what
            // each timer tick requests.
            get { return _pageVars; }
        }

        private static List<string> _pageVars = new List<string>()
            {
			"D1_ENGINE_RPM", 
			"D1_VOLT_BATT"
            };

        /// <summary>
        /// Holds the same two names as _pageVars but is a separate list, so changes made through
        /// PageVars do not reach GetPrintView.
        /// </summary>
        private static List<string> _page1 = new List<string>()
            {
            "D1_ENGINE_RPM", 
			"D1_VOLT_BATT"
            };

        public static DataTable GetPrintView(LDeviceLorrotec2 d)
        {
            if (d == null) return null;

            DataTable table = new DataTable();
            table.Columns.Add("Name", Type.GetType("System.String"));
            table.Columns.Add("Display", Type.GetType("System.String"));
            table.Columns.Add("Value", Type.GetType("System.String"));
            table.Columns.Add("Unit", Type.GetType("System.String"));

            //page 1 
            table.Rows.Add(d.Lang["Engine meters"].Value, "h", "", "");
            // No separate section heading is printed here: the "h" title row is followed directly
            // by the variable rows.
            foreach (string varName in _page1)
            {
                LVarParameter var = d.Data[varName] as LVarParameter;
                if (var != null)
                {
                    table.Rows.Add(var.Num, var.Label, var.ValueFormatted, var.Unit.Label);
                }
            }
            return table;
        }
    }
}
