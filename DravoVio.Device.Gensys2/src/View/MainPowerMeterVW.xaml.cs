/*
 * Drives a live power-meter page and its printout. While the view is loaded, a System.Timers.Timer
 * polls the bound device: every twentieth tick downloads the unit variables with
 * LCommType.SCADA_UNIT, and the other ticks download the displayed values with
 * LCommType.SCADA_ONE. Loaded must run before the timer exists, because it captures the device
 * from DataContext and builds the timer; Unloaded only disables it. GetPrintView separately
 * formats the current values of three four-parameter groups into a string DataTable.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Data;
using System.Timers;


using DravoVio.Device.Gensys2.ViewModel;
using DravoVio.Device.Gensys2.Define;
namespace DravoVio.Device.Gensys2.View
{
    /// <summary>
    /// Interaction logic for MainPowerMeter.xaml
    /// </summary>
    public partial class MainPowerMeterVW : LViewGensys2
    {
        static List<string> _pageVars = new List<string>() { "V0808", "V0809", "V0810", "V0802", "V0803", "V0804", "V0805", "V0806", "V0807", "V0058", "V0059", "V0060", "V4039" };
        static List<string> _unitPageVars = new List<string>() { "V2048", "V2039", "V4008", "V0009", "V0010", "V0011", "V0012", "V0013", "V0014", "V0018", "V0019", "V4039" };

        /// <summary>
        /// Each get returns a new list, unlike the shared static lists above.
        /// </summary>
        static List<string> _page1
        {
            get { return new List<string>() { "V0808", "V0809", "V0810", "V0058" }; }
        }
        static List<string> _page2
        {
            get { return new List<string>() { "V0802", "V0803", "V0804", "V0060" }; }
        }
        static List<string> _page3
        {
            get { return new List<string>() { "V0805", "V0806", "V0807", "V0059" }; }
        }

        public MainPowerMeterVW()
        {
            InitializeComponent();

            this.Loaded += MainPowerMeterVW_Loaded;
            this.Unloaded += MainPowerMeterVW_Unloaded;
        }

        #region Scada Unit
        /// <summary>
        /// Static, so the tick counter is shared by every instance of this view and reset whenever
        /// any instance loads.
        /// </summary>
        static int nScadaUnit = 0;
        System.Timers.Timer tmrScadaUnit;

        /// <summary>
        /// Captured once in Loaded. The timer callbacks read this field, so a later DataContext
        /// change is not seen until the view loads again.
        /// </summary>
        LDeviceGensys2 dev;

        void MainPowerMeterVW_Loaded(object sender, RoutedEventArgs e)
        {
            dev = this.DataContext as LDeviceGensys2;
            nScadaUnit = 0;
            InitScadaUnitTimer();
        }

        void MainPowerMeterVW_Unloaded(object sender, RoutedEventArgs e)
        {
            if (tmrScadaUnit != null) tmrScadaUnit.Enabled = false;
        }

        void InitScadaUnitTimer()
        {
            // A new timer is created on every load. Elapsed fires on a thread-pool thread, so the
            // download calls run off the UI thread.
            tmrScadaUnit = new System.Timers.Timer();
            tmrScadaUnit.Elapsed += new ElapsedEventHandler(OnTimedEvent);
            tmrScadaUnit.Interval = LConstantGensys2.SCADA_INTERVAL;
            tmrScadaUnit.Enabled = true;
        }

        void OnTimedEvent(Object source, ElapsedEventArgs e)
        {
            // Count 0 reads the units and then waits 5000 ms. Counts 1 to 19 read the values at
            // SCADA_INTERVAL. Count 20 reads the units again, and so on.
            if (nScadaUnit % 20 == 0)
            {
                UpdateScadaUnit(dev);
                tmrScadaUnit.Interval = 5000;
            }
            else
            {
                UpdateScadaData(dev);
                tmrScadaUnit.Interval = LConstantGensys2.SCADA_INTERVAL;
            }
            nScadaUnit++;

            // 10000 is a multiple of 20, so wrapping to 0 keeps the unit read on the same
            // twenty-tick cycle.
            if (nScadaUnit >= 10000) nScadaUnit = 0;
        }

        void UpdateScadaUnit(LDeviceGensys2 dev)
        {
            // Skipped when no device is bound or bloc_device is set.
            if (dev != null && dev.bloc_device == false)
                dev.DownloadData(LCommType.SCADA_UNIT, _unitPageVars);
        }

        void UpdateScadaData(LDeviceGensys2 dev)
        {
            if (dev != null && dev.bloc_device == false)
                dev.DownloadData(LCommType.SCADA_ONE, _pageVars);
            
        }
        #endregion

        public static List<string> PageVars
        {
            get { return _pageVars; }
        }

        static public DataTable GetPrintView(LDeviceGensys2 d)
        {
            if (d == null) return null;

            DataTable printTable = new DataTable();
            printTable.Columns.Add("Name", System.Type.GetType("System.String"));
            printTable.Columns.Add("Display", System.Type.GetType("System.String"));
            printTable.Columns.Add("Value", System.Type.GetType("System.String"));
            printTable.Columns.Add("Unit", System.Type.GetType("System.String"));

            printTable.Rows.Add(new object[] { d.Lang["Mains/bus power meters"].Value, "h", "" });
            // This heading is a fixed literal and is not looked up in d.Lang.
            printTable.Rows.Add(new object[] { "Cos(phi)", "", "" });

            foreach (string var in _page1)
            {
                LVarParameter varData = d.Data[var] as LVarParameter;
                printTable.Rows.Add(new object[] { varData.Name, varData.Label, varData.ValueFormatted, varData.Unit.Label });
            }

            printTable.Rows.Add(new object[] { d.Lang["Active power"].Value, "", "" });
            foreach (string var in _page2)
            {
                LVarParameter varData = d.Data[var] as LVarParameter;
                printTable.Rows.Add(new object[] { varData.Name, varData.Label, varData.ValueFormatted, varData.Unit.Label });
            }

            printTable.Rows.Add(new object[] { d.Lang["Reactive power"].Value, "", "" });
            foreach (string var in _page3)
            {
                LVarParameter varData = d.Data[var] as LVarParameter;
                printTable.Rows.Add(new object[] { varData.Name, varData.Label, varData.ValueFormatted, varData.Unit.Label });
            }

            return printTable;
        }
    }
}
