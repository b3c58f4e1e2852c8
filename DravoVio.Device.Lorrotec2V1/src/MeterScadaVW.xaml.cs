/*
 * Polls the generator run-time and energy counters of an LDeviceLorrotec2 while the view is
 * loaded, and formats the same keys for printing. Loaded starts a repeating timer only when the
 * DataContext is a device; each tick downloads _pageVars unless bloc_device is set, and Unloaded
 * disables the timer. The static _pageVars list is shared by polling and GetPrintView, so both
 * cover the same keys in the same order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

using DravoVio;
using DravoVio.Device.Lorrotec2V1.Define;

namespace DravoVio.Device.Lorrotec2V1.View
{
    /// <summary>
    /// Interaction logic for MeterScadaVW.xaml
    /// </summary>
    public partial class MeterScadaVW : LViewLorrotec2
    {
        private Timer tmrScadaUnit;
        private LDeviceLorrotec2 dev=null;
        /// <summary>
        /// PageVars returns this very instance, not a copy, so any change made through it affects
        /// every later poll and print view in all instances.
        /// </summary>
        private static List<string> _pageVars = new List<string>()
        {
            "D1_GEN_RUN_MINUTES",
            "D1_GEN_LSB_HOUR",
            "D1_GEN_MSB_HOUR",
            "D1_GEN_LSB_KVARH",
            "D1_GEN_MSB_KVARH",
            "D1_GEN_LSB_KWH",
            "D1_GEN_MSB_KWH",

        };

        public MeterScadaVW()
        {
            this.InitializeComponent();

            this.Loaded += new RoutedEventHandler(MeterScadaVW_Loaded);
            this.Unloaded += new RoutedEventHandler(MeterScadaVW_Unloaded);
        }
        
        private void MeterScadaVW_Loaded(object sender, RoutedEventArgs e)
        {
            dev = this.DataContext as LDeviceLorrotec2;

            if (dev != null)
            {
                InitScadaTimer();
            }
        }

        private void MeterScadaVW_Unloaded(object sender, RoutedEventArgs e)
        {
            if (tmrScadaUnit != null)
                tmrScadaUnit.Enabled = false;
        }

       private void InitScadaTimer()
        {
            tmrScadaUnit = new Timer();
            tmrScadaUnit.Elapsed += new ElapsedEventHandler(OnTimedEvent);
            tmrScadaUnit.Interval = LConstantLorrotec2.SCADA_INTERVAL;
            tmrScadaUnit.Enabled = true;
        }

        /// <summary>
        /// Fires on a thread-pool thread; dev is the field set in Loaded and is passed on so that
        /// UpdateScadaData tests it for null.
        /// </summary>
        private void OnTimedEvent(Object source, ElapsedEventArgs e)
        {
            this.UpdateScadaData(dev);
        }

        private void UpdateScadaData(LDeviceLorrotec2 dev)
        {
            if(dev!=null)
            if (!dev.bloc_device)
            {
                dev.DownloadData(LCommType.SCADA_ONE, MeterScadaVW.PageVars);
            }
        }
        public static List<string> PageVars
        {
            get
            {
                return _pageVars;
            }
        }


        /// <summary>
        /// A null device yields null. The table has a title row marked "h", then one row per key
        /// whose lookup is an LVarParameter; keys that do not resolve leave no placeholder, so if
        /// only D1_GEN_RUN_MINUTES resolves, the table has two rows.
        /// </summary>
        public static DataTable GetPrintView(LDeviceLorrotec2 d)
        {
            if (d == null) return null;

            DataTable _dt = new DataTable();
            _dt.Columns.Add("Name", System.Type.GetType("System.String"));
            _dt.Columns.Add("Display", System.Type.GetType("System.String"));
            _dt.Columns.Add("Value", System.Type.GetType("System.String"));
            _dt.Columns.Add("Unit", System.Type.GetType("System.String"));

            _dt.Rows.Add(new object[] { d.Lang["Generator energy meters"].Value, "h", "", "" });

            LVarParameter item;
            foreach (string k in _pageVars)
            {
                item = (d.Data[k] as LVarParameter);
                if (item != null)
                {
                    _dt.Rows.Add(new object[] { item.Num, item.Label, item.ValueFormatted, item.Unit.Label });
                }
            }
            return _dt;
        }
    }
}
