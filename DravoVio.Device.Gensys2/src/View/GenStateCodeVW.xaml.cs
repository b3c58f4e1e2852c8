/*
 * Code-behind for the power plant status page, which polls the device while shown. Loaded stores
 * the device from DataContext and, if present, starts a System.Timers.Timer at SCADA_INTERVAL.
 * Each tick downloads the shared list of 33 keys with SCADA_ONE unless bloc_device is set, and
 * Unloaded disables the timer. GetPrintView prints all 33 keys under one title row.
 */
namespace DravoVio.Device.Gensys2.View
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Timers;
    using System.Windows;

    /// <summary>
    /// Interaction logic for GenStateCodeVW.xaml
    /// </summary>
    public partial class GenStateCodeVW : LViewGensys2
    {
        /// <summary>
        /// Null until a load with a device creates it in InitScadaTimer.
        /// </summary>
        private Timer tmrScadaUnit;

        private LDeviceGensys2 dev;

        public GenStateCodeVW()
        {
            this.InitializeComponent();

            this.Loaded += this.LViewGensys2_Loaded;
            this.Unloaded += this.LViewGensys2_Unloaded;
        }

        private void LViewGensys2_Loaded(object sender, RoutedEventArgs e)
        {
            this.dev = this.DataContext as LDeviceGensys2;

            if (this.dev != null)
            {
                this.InitScadaTimer();
            }
        }

        private void LViewGensys2_Unloaded(object sender, RoutedEventArgs e)
        {
            if (this.tmrScadaUnit != null)
            {
                this.tmrScadaUnit.Enabled = false;
            }
        }

        /////
        //// SCADA
        /////

        private void InitScadaTimer()
        {
            // Elapsed is raised on a thread-pool thread since no SynchronizingObject is set, so
            // the download runs off the UI thread.
            this.tmrScadaUnit = new Timer { };
            this.tmrScadaUnit.Elapsed += this.OnTimedEvent;
            this.tmrScadaUnit.Interval = LConstantGensys2.SCADA_INTERVAL;
            this.tmrScadaUnit.Enabled = true;
        }

        /// <summary>
        /// Checks the field before calling UpdateScadaData, which checks its parameter again;
        /// either way a missing device means no download.
        /// </summary>
        private void OnTimedEvent(object source, ElapsedEventArgs e)
        {
            if (this.dev != null)
            {
                this.UpdateScadaData(this.dev);
            }
        }

        private void UpdateScadaData(LDeviceGensys2 dev)
        {
            if (dev != null)
            {
                if (!dev.bloc_device)
                {
                    // LCommType is qualified with Define because this file has no using for that
                    // namespace.
                    dev.DownloadData(Define.LCommType.SCADA_ONE, PageVars);
                }
            }
        }

        ////
        //// PagePrint
        ////
        private static List<string> _pageVars = new List<string>
                        {
                            "V1179",
                            "V0109",
                            "V0110",
                            "V0111",
                            "V0112",
                            "V0113",
                            "V0114",
                            "V0115",
                            "V0116",
                            "V0117",
                            "V0118",
                            "V0119",
                            "V0120",
                            "V0121",
                            "V0122",
                            "V0123",
                            "V0124",
                            "V6002",
                            "V6032",
                            "V6062",
                            "V6092",
                            "V6122",
                            "V6152",
                            "V6182",
                            "V6212",
                            "V6242",
                            "V6272",
                            "V6302",
                            "V6332",
                            "V6362",
                            "V6392",
                            "V6422",
                            "V6452"
                        };

        /// <summary>
        /// Returns the same static list on every call: V1179 first, then V0109 to V0124, then V6002
        /// to V6452 in steps of 30.
        /// </summary>
        public static List<string> PageVars
        {
            get
            {
                return _pageVars;
            }
        }

        /// <summary>
        /// Unlike the power pages, V1179 is not split off: the loop reads indexes 0 to 32 with no
        /// sub-heading, so _pageVars must keep at least 33 entries; null when d is null.
        /// </summary>
        public static DataTable GetPrintView(LDeviceGensys2 d)
        {
            if (d == null)
            {
                return null;
            }

            DataTable table = new DataTable();

            table.Columns.Add("Name", Type.GetType("System.String"));
            table.Columns.Add("Display", Type.GetType("System.String"));
            table.Columns.Add("Value", Type.GetType("System.String"));
            table.Columns.Add("Unit", Type.GetType("System.String"));

            table.Rows.Add(d.Lang["Power plant status"].Value, "h", "", "");

            for (int i = 0; i < 33; i++)
            {
                // Reads _pageVars directly; an entry that is not an LVarParameter makes p null,
                // and the row add then throws.
                LVarParameter p = d.Data[_pageVars[i]] as LVarParameter;
                table.Rows.Add(p.Name, p.Label, p.ValueFormatted, p.Unit.Label);
            }

            return table;
        }
    }
}
