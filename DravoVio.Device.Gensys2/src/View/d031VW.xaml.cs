/*
 * Code-behind for a view that, when loaded with a device as its DataContext, starts a
 * System.Timers.Timer. On each tick it requests every name in PageVars through a SCADA_ONE
 * download at the fixed SCADA_INTERVAL. Unloading disables the timer. GetPrintView reads the same
 * 33 names from a device's Data and lays them out as a four-column table for printing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Timers;
using System.Windows;
using DravoVio.Device.Gensys2.Define;
using DravoVio.Util;
using DravoVio.Widget;

namespace DravoVio.Device.Gensys2.View
{
    /// <summary>
    /// Logique d'interaction pour d031.xaml
    /// </summary>
    public partial class d031VW : LViewGensys2
    {
        /// <summary>
        /// Created on each load that has a device and disabled on unload.
        /// </summary>
        private Timer tmrScadaUnit;

        private LDeviceGensys2 dev;

        public d031VW()
        {
            InitializeComponent();
            this.Loaded += d031VW_Loaded;
            this.Unloaded += d031VW_Unloaded;
        }

        #region Event

        private void d031VW_Loaded(object sender, RoutedEventArgs e)
        {
            // A null result, such as a DataContext of another type, leaves the timer unstarted.
            dev = this.DataContext as LDeviceGensys2;
            if (dev != null)
            {
                InitScadaTimer();
            }
        }

        private void d031VW_Unloaded(object sender, RoutedEventArgs e)
        {
            if (tmrScadaUnit != null)
            {
                tmrScadaUnit.Enabled = false;
            }
        }

        private void InitScadaTimer()
        {
            tmrScadaUnit = new Timer();
            tmrScadaUnit.Elapsed += new ElapsedEventHandler(OnTimedEvent);
            tmrScadaUnit.Interval = LConstantGensys2.SCADA_INTERVAL;
            tmrScadaUnit.Enabled = true;
        }

        /// <summary>
        /// Runs on a thread-pool thread and, unlike the counter-driven views, downloads the same
        /// list on every tick with the interval unchanged.
        /// </summary>
        private void OnTimedEvent(object source, ElapsedEventArgs e)
        {
            UpdateScadaData(dev);
        }

        private void UpdateScadaData(LDeviceGensys2 dev)
        {
            if (dev != null && !dev.bloc_device)
                dev.DownloadData(LCommType.SCADA_ONE, PageVars);
        }

        #endregion

        #region Variable

        /// <summary>
        /// Built once and shared. PageVars returns this same instance, so changes made through it
        /// affect every later caller. V1179 comes first, followed by the 32 names V0956 to V0987.
        /// </summary>
        private static List<string> _pageVars = new List<string>() {
           "V1179",
           "V0956","V0957","V0958","V0959","V0960","V0961","V0962","V0963","V0964","V0965","V0966","V0967","V0968","V0969","V0970","V0971","V0972","V0973",
           "V0974","V0975","V0976","V0977","V0978","V0979","V0980","V0981","V0982","V0983","V0984","V0985","V0986","V0987",
        };

        public static List<string> PageVars
        {
            get { return _pageVars; }
        }

        /// <summary>
        /// Index 0 (V1179) is printed alone and indices 1 to 32 follow under a second heading,
        /// giving 35 rows. Each name must resolve to an LVarParameter in d.Data.
        /// </summary>
        public static DataTable GetPrintView(LDeviceGensys2 d)
        {
            if (d == null) return null;

            DataTable tbl = new DataTable();
            tbl.Columns.Add("Name", Type.GetType("System.String"));
            tbl.Columns.Add("Display", Type.GetType("System.String"));
            tbl.Columns.Add("Value", Type.GetType("System.String"));
            tbl.Columns.Add("Unit", Type.GetType("System.String"));
            tbl.Rows.Add(d.Lang["Reactive power"].Value, "h", "", "");

            var var = d.Data[PageVars[0]] as LVarParameter;
            tbl.Rows.Add(var.Name, var.Label, var.ValueFormatted, var.Unit.Label);

            tbl.Rows.Add(d.Lang["Reactive power"].Value, "", "", "");
            for (int i = 1; i <= 32; i++)
            {
                var = d.Data[PageVars[i]] as LVarParameter;
                tbl.Rows.Add(var.Name, var.Label, var.ValueFormatted, var.Unit.Label);
            }

            return tbl;
        }

        #endregion
    }
}
