/*
 * Shows a device's power meter page. On Loaded it takes the device from DataContext and reads
 * D1_VOLTAGE_SCHEMA to choose which of the three phase columns of P, Q and cos(phi) controls are
 * visible, then starts a 2-second timer. Each tick requests the twelve PageVars values through
 * DownloadData with SCADA_ONE, unless the device's bloc_device flag is set. Unloaded only disables
 * the timer. The static GetPrintView builds a four-column string table from the same twelve
 * variables, grouped under active power, reactive power and cos(phi) headings, and does not use
 * any view instance.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using DravoVio.Device.MasterCompact.Define;
using System.Timers;

namespace DravoVio.Device.MasterCompact.View
{
    /// <summary>
    /// Interaction logic for GenPMeterVW.xaml
    /// </summary>
    public partial class GenPMeterVW : LViewGensysCompact
    {
        /// <summary>
        /// Created in Loaded only when a device is present and stays null otherwise, which is why
        /// Unloaded checks it before use.
        /// </summary>
        private System.Timers.Timer tmrScadaUnit;
        
        /// <summary>
        /// Set from DataContext in Loaded and read from the timer's thread on every tick.
        /// </summary>
        private LDeviceGensysCompact dev;

        public GenPMeterVW()
        {
            InitializeComponent();
            // Device setup waits for Loaded, where DataContext is read; the constructor never
            // touches the device.
            this.Loaded += new RoutedEventHandler(GenPMeterVW_Loaded);
            this.Unloaded += GenPMeterVW_Unloaded;    
        }

        /// <summary>
        /// The timer starts as soon as Enabled is set. AutoReset keeps its default, so it repeats
        /// every 2000 ms, and Elapsed is raised on a thread-pool thread rather than the UI thread.
        /// </summary>
        private void InitScadaUnitTimer()
        {
            tmrScadaUnit = new System.Timers.Timer();
            tmrScadaUnit.Elapsed += new ElapsedEventHandler(OnTimedEvent);
            tmrScadaUnit.Interval = 2000;
            tmrScadaUnit.Enabled = true;
        }

        /// <summary>
        /// Reads the dev field on each tick, so it polls whichever device Loaded last stored.
        /// </summary>
        private void OnTimedEvent(object source, ElapsedEventArgs e)
        {
            UpdateScadaData(dev);
            // Setting Interval on a running timer restarts its countdown, so the next tick comes
            // 2000 ms after this line rather than on the original schedule.
            tmrScadaUnit.Interval = 2000;
        }

        /// <summary>
        /// Tải trang thông số scada 1 
        /// Lấy trang thông số phụ thuộc vào thiết bị
        /// </summary>
        private void UpdateScadaData(LDeviceGensysCompact dev)
        {
            
            // With no device there is nothing to poll. While bloc_device is true the tick is
            // skipped, and the values are requested again on the next tick 2 s later.
            if (dev == null) return;
            if (!dev.bloc_device)
                dev.DownloadData(LCommType.SCADA_ONE, PageVars);
               
        }

        /// <summary>
        /// Stores dev first and creates the timer only at the end, so no polling starts when
        /// DataContext is not an LDeviceGensysCompact.
        /// </summary>
        void GenPMeterVW_Loaded(object sender, RoutedEventArgs e)
        {
            //truyền dev
            dev = this.DataContext as LDeviceGensysCompact;
            if (dev == null) return;

            //lấy system schema
            dev.DownloadDataCurrentValues("D1_VOLTAGE_SCHEMA");      

            // Every case sets all 21 phase controls (P and Q labels and units, plus cos labels,
            // gauges and units), so the result never depends on XAML defaults. For example, schema
            // 1 keeps phases 1 and 3 and collapses only the phase-2 column.
            switch (dev.local_D1_VOLTAGE_SCHEMA)
            {
                // Schema 0 shows only the phase-1 column.
                case 0:
                    lbl_P1.Visibility = System.Windows.Visibility.Visible;
                    lbl_P2.Visibility = System.Windows.Visibility.Collapsed;
                    lbl_P3.Visibility = System.Windows.Visibility.Collapsed;

                    Unit_P1.Visibility = System.Windows.Visibility.Visible;
                    Unit_P2.Visibility = System.Windows.Visibility.Collapsed;
                    Unit_P3.Visibility = System.Windows.Visibility.Collapsed;

                    lbl_Q1.Visibility = System.Windows.Visibility.Visible;
                    lbl_Q2.Visibility = System.Windows.Visibility.Collapsed;
                    lbl_Q3.Visibility = System.Windows.Visibility.Collapsed;
                    Unit_Q1.Visibility = System.Windows.Visibility.Visible;
                    Unit_Q2.Visibility = System.Windows.Visibility.Collapsed;
                    Unit_Q3.Visibility = System.Windows.Visibility.Collapsed;

                    lbl_cos1.Visibility = System.Windows.Visibility.Visible;
                    lbl_cos2.Visibility = System.Windows.Visibility.Collapsed;
                    lbl_cos3.Visibility = System.Windows.Visibility.Collapsed;
                    Gauge_cos1.Visibility = System.Windows.Visibility.Visible;
                    Gauge_cos2.Visibility = System.Windows.Visibility.Collapsed;
                    Gauge_cos3.Visibility = System.Windows.Visibility.Collapsed;
                    Unit_cos1.Visibility = System.Windows.Visibility.Visible;
                    Unit_cos2.Visibility = System.Windows.Visibility.Collapsed;
                    Unit_cos3.Visibility = System.Windows.Visibility.Collapsed;

                    break;

                // Schema 1 shows phases 1 and 3 and collapses phase 2.
                case 1:
                    lbl_P1.Visibility = System.Windows.Visibility.Visible;
                    lbl_P2.Visibility = System.Windows.Visibility.Collapsed;
                    lbl_P3.Visibility = System.Windows.Visibility.Visible;

                    Unit_P1.Visibility = System.Windows.Visibility.Visible;
                    Unit_P2.Visibility = System.Windows.Visibility.Collapsed;
                    Unit_P3.Visibility = System.Windows.Visibility.Visible;

                    lbl_Q1.Visibility = System.Windows.Visibility.Visible;
                    lbl_Q2.Visibility = System.Windows.Visibility.Collapsed;
                    lbl_Q3.Visibility = System.Windows.Visibility.Visible;
                    Unit_Q1.Visibility = System.Windows.Visibility.Visible;
                    Unit_Q2.Visibility = System.Windows.Visibility.Collapsed;
                    Unit_Q3.Visibility = System.Windows.Visibility.Visible;

                    lbl_cos1.Visibility = System.Windows.Visibility.Visible;
                    lbl_cos2.Visibility = System.Windows.Visibility.Collapsed;
                    lbl_cos3.Visibility = System.Windows.Visibility.Visible;
                    Gauge_cos1.Visibility = System.Windows.Visibility.Visible;
                    Gauge_cos2.Visibility = System.Windows.Visibility.Collapsed;
                    Gauge_cos3.Visibility = System.Windows.Visibility.Visible;
                    Unit_cos1.Visibility = System.Windows.Visibility.Visible;
                    Unit_cos2.Visibility = System.Windows.Visibility.Collapsed;
                    Unit_cos3.Visibility = System.Windows.Visibility.Visible;
                    break;

                // Schema 2 shows all three phases. The default branch repeats this, so any other
                // value also shows everything.
                case 2:
                    lbl_P1.Visibility = System.Windows.Visibility.Visible;
                    lbl_P2.Visibility = System.Windows.Visibility.Visible;
                    lbl_P3.Visibility = System.Windows.Visibility.Visible;

                    Unit_P1.Visibility = System.Windows.Visibility.Visible;
                    Unit_P2.Visibility = System.Windows.Visibility.Visible;
                    Unit_P3.Visibility = System.Windows.Visibility.Visible;

                    lbl_Q1.Visibility = System.Windows.Visibility.Visible;
                    lbl_Q2.Visibility = System.Windows.Visibility.Visible;
                    lbl_Q3.Visibility = System.Windows.Visibility.Visible;
                    Unit_Q1.Visibility = System.Windows.Visibility.Visible;
                    Unit_Q2.Visibility = System.Windows.Visibility.Visible;
                    Unit_Q3.Visibility = System.Windows.Visibility.Visible;

                    lbl_cos1.Visibility = System.Windows.Visibility.Visible;
                    lbl_cos2.Visibility = System.Windows.Visibility.Visible;
                    lbl_cos3.Visibility = System.Windows.Visibility.Visible;
                    Gauge_cos1.Visibility = System.Windows.Visibility.Visible;
                    Gauge_cos2.Visibility = System.Windows.Visibility.Visible;
                    Gauge_cos3.Visibility = System.Windows.Visibility.Visible;
                    Unit_cos1.Visibility = System.Windows.Visibility.Visible;
                    Unit_cos2.Visibility = System.Windows.Visibility.Visible;
                    Unit_cos3.Visibility = System.Windows.Visibility.Visible;
                    break;

                default:
                    lbl_P1.Visibility = System.Windows.Visibility.Visible;
                    lbl_P2.Visibility = System.Windows.Visibility.Visible;
                    lbl_P3.Visibility = System.Windows.Visibility.Visible;

                    Unit_P1.Visibility = System.Windows.Visibility.Visible;
                    Unit_P2.Visibility = System.Windows.Visibility.Visible;
                    Unit_P3.Visibility = System.Windows.Visibility.Visible;

                    lbl_Q1.Visibility = System.Windows.Visibility.Visible;
                    lbl_Q2.Visibility = System.Windows.Visibility.Visible;
                    lbl_Q3.Visibility = System.Windows.Visibility.Visible;
                    Unit_Q1.Visibility = System.Windows.Visibility.Visible;
                    Unit_Q2.Visibility = System.Windows.Visibility.Visible;
                    Unit_Q3.Visibility = System.Windows.Visibility.Visible;

                    lbl_cos1.Visibility = System.Windows.Visibility.Visible;
                    lbl_cos2.Visibility = System.Windows.Visibility.Visible;
                    lbl_cos3.Visibility = System.Windows.Visibility.Visible;
                    Gauge_cos1.Visibility = System.Windows.Visibility.Visible;
                    Gauge_cos2.Visibility = System.Windows.Visibility.Visible;
                    Gauge_cos3.Visibility = System.Windows.Visibility.Visible;
                    Unit_cos1.Visibility = System.Windows.Visibility.Visible;
                    Unit_cos2.Visibility = System.Windows.Visibility.Visible;
                    Unit_cos3.Visibility = System.Windows.Visibility.Visible;
                    break;
            }

            // Started last, after dev is known and the layout is set, so the first tick, 2000 ms
            // later, already has a device.
            InitScadaUnitTimer();
        }

        /// <summary>
        /// Only disables the timer. A later Loaded calls InitScadaUnitTimer again, which creates
        /// and starts a new timer in this field.
        /// </summary>
        void GenPMeterVW_Unloaded(object sender, RoutedEventArgs e)
        {
            if(tmrScadaUnit != null)
                tmrScadaUnit.Enabled = false;
        }

        #region Lấy dữ liệu

        /// <summary>
        /// Danh sách các biến thông số
        /// </summary>
        public static List<string> PageVars
        {
            // Builds a new list on every call, so a caller can change it without affecting later
            // reads. The same twelve names are split by quantity in the three lists below.
            get
            {
                return new List<string>()
                { "D1_BUS_P1", "D1_BUS_P2", "D1_BUS_P3", "D1_BUS_Q1", "D1_BUS_Q2", "D1_BUS_Q3", "D1_BUS_COSPHI1"
                ,"D1_BUS_COSPHI2", "D1_BUS_COSPHI3","D1_BUS_KW", "D1_BUS_KVAR", "D1_BUS_COSPHI"};
            }
        }      
        
        /// <summary>
        /// The _page1 (cos), _page2 (P and kW) and _page3 (Q and kvar) lists are used by
        /// GetPrintView, are also rebuilt on each access, and hold four names each.
        /// </summary>
        static List<string> _page1
        {
            get { return new List<string>() { "D1_BUS_COSPHI1", "D1_BUS_COSPHI2", "D1_BUS_COSPHI3", "D1_BUS_COSPHI" }; }
        }
        static List<string> _page2
        {
            get { return new List<string>() { "D1_BUS_P1", "D1_BUS_P2", "D1_BUS_P3","D1_BUS_KW" }; }
        }
        static List<string> _page3
        {
            get { return new List<string>() { "D1_BUS_Q1", "D1_BUS_Q2", "D1_BUS_Q3", "D1_BUS_KVAR" }; }
        }
             
        #endregion


        /// <summary>
        /// Returns null for a null device. Otherwise it returns 16 rows: a title row, then a
        /// heading and four value rows for each of active power (_page2), reactive power (_page3)
        /// and cos(phi) (_page1), in that order.
        /// </summary>
        public static DataTable GetPrintView(LDeviceGensysCompact d)
        {
            if (d == null) return null;
            DataTable dt = new DataTable();
            dt.Columns.Add("Name", Type.GetType("System.String"));
            dt.Columns.Add("Display", Type.GetType("System.String"));
            dt.Columns.Add("Value", Type.GetType("System.String"));
            dt.Columns.Add("Unit", Type.GetType("System.String"));

            // Only the title row puts "h" in Display; the three section heading rows leave Display
            // empty.
            dt.Rows.Add(d.Lang["Mains power meters"].Value, "h", "", "");
            dt.Rows.Add(d.Lang["Active power"].Value, "" , "", "");
            LVarParameter temp;
            // Each name must resolve to an LVarParameter in d.Data. Values are whatever d.Data
            // holds at call time, because nothing is downloaded here.
            foreach (string p in _page2)
            {
                temp = d.Data[p] as LVarParameter;
                // Row fields map in order to the Name, Display, Value and Unit columns.
                dt.Rows.Add(temp.Num, temp.Label, temp.ValueFormatted, temp.Unit.Label);
            }
            dt.Rows.Add(d.Lang["Reactive power"].Value, "", "", "");
            foreach (string p in _page3)
            {
                temp = d.Data[p] as LVarParameter;
                dt.Rows.Add(temp.Num, temp.Label, temp.ValueFormatted, temp.Unit.Label);
            }
            dt.Rows.Add(d.Lang["Cos(phi)"].Value, "", "", "");
            foreach (string p in _page1)
            {
                temp = d.Data[p] as LVarParameter;
                dt.Rows.Add(temp.Num, temp.Label, temp.ValueFormatted, temp.Unit.Label);
            }

            return dt;
        }

    }
}
