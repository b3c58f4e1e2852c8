/*
 * Shows the maintenance cycle monitoring page of a Gensys2 device. When the view loads with a
 * device, a System.Timers.Timer downloads the ten PageVars entries as SCADA_ONE on each tick
 * unless bloc_device is set, and Unloaded disables it. GetPrintView builds a print table from a
 * title row marked "h" and one row per variable with its name, label, formatted value and unit
 * label. PageVars hands out the static list itself, so a caller that changes it changes what every
 * d082VW polls and prints.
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
    /// Logique d'interaction pour d082.xaml
    /// </summary>
    public partial class d082VW : LViewGensys2
    {
        /// <summary>
        /// Stays null when Loaded finds no device, which is why Unloaded tests it before disabling.
        /// </summary>
        private Timer tmrScadaUnit;

        private LDeviceGensys2 dev;

        public d082VW()
        {
            InitializeComponent();

            this.Loaded += d082VW_Loaded;
            this.Unloaded += d082VW_Unloaded;
        }

        #region Event

        private void d082VW_Loaded(object sender, RoutedEventArgs e)
        {
            // Polling starts only when a device is bound; the timer ticks every 2 s until the view
            // unloads.
            dev = this.DataContext as LDeviceGensys2;
            if (dev != null)
            {
                InitScadaUnitTimer();
            }
        }

        private void d082VW_Unloaded(object sender, RoutedEventArgs e)
        {
            if (tmrScadaUnit != null)
            {
                tmrScadaUnit.Enabled = false;
            }
        }

        private void InitScadaUnitTimer()
        {
            tmrScadaUnit = new Timer();
            tmrScadaUnit.Elapsed += new ElapsedEventHandler(OnTimedEvent);
            // The interval is set once and never changed, so every tick is a plain data poll with
            // no unit refresh.
            tmrScadaUnit.Interval = LConstantGensys2.SCADA_INTERVAL;
            tmrScadaUnit.Enabled = true;
        }

        private void OnTimedEvent(object source, ElapsedEventArgs e)
        {
            UpdateScadaData(dev);
        }

        private void UpdateScadaData(LDeviceGensys2 dev)
        {
            // While bloc_device is set, ticks do nothing but keep firing, so downloads resume when
            // it clears.
            if (dev != null && !dev.bloc_device)
                dev.DownloadData(LCommType.SCADA_ONE, PageVars);
        }

        #endregion

        #region Variable

        /// <summary>
        /// Shared static list; GetPrintView reads indexes 0 to 9 of it, so it must keep at least 10
        /// entries.
        /// </summary>
        private static List<string> _pageVars = new List<string>() {
            "V2304","V2305","V2306","V2307","V2308","V2309","V2310","V2311","V2312","V2313"
        };

        public static List<string> PageVars
        {
            // Returns the shared instance, not a copy.
            get { return _pageVars; }
        }

        public static DataTable GetPrintView(LDeviceGensys2 d)
        {
            if (d == null) return null;

            DataTable tbl = new DataTable();
            tbl.Columns.Add("Name", Type.GetType("System.String"));
            tbl.Columns.Add("Display", Type.GetType("System.String"));
            tbl.Columns.Add("Value", Type.GetType("System.String"));
            tbl.Columns.Add("Unit", Type.GetType("System.String"));
            tbl.Rows.Add(d.Lang["Maintenance cycle monitoring"].Value, "h", "", "");

            // The fixed count 10 matches _pageVars; a shorter list throws and a longer one is
            // silently truncated.
            for (int i = 0; i < 10; i++)
            {
                // If a variable is not an LVarParameter, var is null and the row access throws.
                LVarParameter var = d.Data[PageVars[i]] as LVarParameter;
                tbl.Rows.Add(var.Name, var.Label, var.ValueFormatted, var.Unit.Label);
            }

            return tbl;
        }

        #endregion
    }
}
