/*
 * Shows the reactive nominal power page of a Gensys2 device. When the view loads with a device, a
 * System.Timers.Timer repeatedly asks the device to download PageVars as SCADA_ONE, skipping ticks
 * while bloc_device is set, and Unloaded disables it. GetPrintView builds a four-column print
 * table on its own: a title row, the V1179 row, a heading row, then 32 variable rows. PageVars
 * returns a fresh list on every read, so polling and printing share nothing but the device.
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
    /// Logique d'interaction pour d033.xaml
    /// </summary>
    public partial class d033VW : LViewGensys2
    {
        private Timer tmrScadaUnit;

        /// <summary>
        /// Assigned only in Loaded, so the timer keeps using the device found at load time even if
        /// DataContext changes later.
        /// </summary>
        private LDeviceGensys2 dev;

        public d033VW()
        {
            InitializeComponent();
            this.Loaded += d033VW_Loaded;
            this.Unloaded += d033VW_Unloaded;
        }

        #region Event

        private void d033VW_Loaded(object sender, RoutedEventArgs e)
        {
            // Only a non-null device starts polling; Unloaded checks for a null timer to cover
            // this case.
            dev = this.DataContext as LDeviceGensys2;
            if (dev != null)
            {
                InitScadaTimer();
            }
        }

        private void d033VW_Unloaded(object sender, RoutedEventArgs e)
        {
            if (tmrScadaUnit != null)
            {
                tmrScadaUnit.Enabled = false;
            }
        }

        private void InitScadaTimer()
        {
            tmrScadaUnit = new Timer();
            // Elapsed fires on a thread-pool thread, so OnTimedEvent works only through dev and
            // touches no WPF control.
            tmrScadaUnit.Elapsed += new ElapsedEventHandler(OnTimedEvent);
            tmrScadaUnit.Interval = LConstantGensys2.SCADA_INTERVAL;
            tmrScadaUnit.Enabled = true;
        }

        private void OnTimedEvent(object source, ElapsedEventArgs e)
        {
            UpdateScadaData(dev);
        }

        private void UpdateScadaData(LDeviceGensys2 dev)
        {
            // A set bloc_device skips just this tick; the timer keeps running, so polling resumes
            // once the flag clears.
            if (dev != null && !dev.bloc_device)
                dev.DownloadData(LCommType.SCADA_ONE, PageVars);
        }

        #endregion

        #region Variable

        /// <summary>
        /// A new list is built on every call. Index 0 is V1179, followed by 32 entries for the loop
        /// in GetPrintView.
        /// </summary>
        public static List<string> PageVars
        {
            get {
                return new List<string>() {
                    "V1179",
                    "V0089","V0090","V0091","V0092","V0093","V0094","V0095","V0096","V0097","V0098","V0099","V0100","V0101","V0102","V0103","V0104",
                    "V6004","V6034","V6064","V6094","V6124","V6154","V6184","V6214","V6244","V6274","V6304","V6334","V6364",
                    "V6394","V6424","V6454"
                };
            }
        }

        public static DataTable GetPrintView(LDeviceGensys2 d)
        {
            if (d == null) return null;

            DataTable tbl = new DataTable();
            tbl.Columns.Add("Name", Type.GetType("System.String"));
            tbl.Columns.Add("Display", Type.GetType("System.String"));
            tbl.Columns.Add("Value", Type.GetType("System.String"));
            tbl.Columns.Add("Unit", Type.GetType("System.String"));
            // Every row here passes four values, so the title row has "h" in Display and empty
            // Value and Unit cells.
            tbl.Rows.Add(d.Lang["Reactive nominal power"].Value, "h", "", "");

            // A variable that is not an LVarParameter makes var null, and the next line then
            // throws.
            var var = d.Data[PageVars[0]] as LVarParameter;
            tbl.Rows.Add(var.Name, var.Label, var.ValueFormatted, var.Unit.Label);

            // Same localized text as the title, but with an empty Display cell, so it is a section
            // heading rather than the title row.
            tbl.Rows.Add(d.Lang["Reactive nominal power"].Value, "", "", "");
            // PageVars is rebuilt on every iteration; the bound 32 assumes at least 33 entries.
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
