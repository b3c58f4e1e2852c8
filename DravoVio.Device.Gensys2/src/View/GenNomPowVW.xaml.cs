/*
 * Code-behind for the generator nominal power page, which polls the device while shown. Loaded
 * stores the device from DataContext and, if there is one, starts a System.Timers.Timer at
 * SCADA_INTERVAL. Each tick downloads PageVars with SCADA_ONE unless the device's bloc_device flag
 * is set, and Unloaded disables the timer. GetPrintView lays the same keys out as a table.
 */
namespace DravoVio.Device.Gensys2.View
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Timers;
    using System.Windows;
    using DravoVio.Device.Gensys2.Define;

    /// <summary>
    /// Interaction logic for GenNomPowVW.xaml
    /// </summary>
    public partial class GenNomPowVW : LViewGensys2
    {
        /// <summary>
        /// Created in InitScadaTimer; stays null if the page never loaded with a device, which is
        /// why Unloaded checks it.
        /// </summary>
        private Timer tmrScadaUnit;

        private LDeviceGensys2 dev;

        public GenNomPowVW()
        {
            this.InitializeComponent();

            this.Loaded += this.GenNomPowVW_Loaded;
            this.Unloaded += this.GenNomPowVW_Unloaded;
        }

        private void GenNomPowVW_Loaded(object sender, RoutedEventArgs e)
        {
            this.dev = this.DataContext as LDeviceGensys2;
            if (this.dev != null)
            {
                this.InitScadaTimer();
            }
        }

        private void GenNomPowVW_Unloaded(object sender, RoutedEventArgs e)
        {
            if (tmrScadaUnit != null)
            {
                tmrScadaUnit.Enabled = false;
            }
        }

        /////
        //// SCADA
        /////

        private void InitScadaTimer()
        {
            // With no SynchronizingObject set, Elapsed is raised on a thread-pool thread, so
            // OnTimedEvent and the download run off the UI thread.
            this.tmrScadaUnit = new Timer { };
            this.tmrScadaUnit.Elapsed += this.OnTimedEvent;
            this.tmrScadaUnit.Interval = LConstantGensys2.SCADA_INTERVAL;
            this.tmrScadaUnit.Enabled = true;
        }

        private void OnTimedEvent(object source, ElapsedEventArgs e)
        {
            this.UpdateScadaData(this.dev);
        }

        /// <summary>
        /// Skips the download while bloc_device is true; nothing is queued, so the next read
        /// happens one interval later.
        /// </summary>
        private void UpdateScadaData(LDeviceGensys2 dev)
        {
            if (dev != null)
            {
                if (!dev.bloc_device)
                {
                    dev.DownloadData(LCommType.SCADA_ONE, PageVars);
                }
            }
        }

        ////
        //// PagePrint
        ////

        public static List<string> PageVars
        {
            // Builds a new list on each call: index 0 is V1179, indexes 1 to 16 are V0073 to
            // V0088, and indexes 17 to 32 are V6003 to V6453 in steps of 30.
            get
            {
                return new List<string>
                        {
                            "V1179",
                            "V0073",
                            "V0074",
                            "V0075",
                            "V0076",
                            "V0077",
                            "V0078",
                            "V0079",
                            "V0080",
                            "V0081",
                            "V0082",
                            "V0083",
                            "V0084",
                            "V0085",
                            "V0086",
                            "V0087",
                            "V0088",
                            "V6003",
                            "V6033",
                            "V6063",
                            "V6093",
                            "V6123",
                            "V6153",
                            "V6183",
                            "V6213",
                            "V6243",
                            "V6273",
                            "V6303",
                            "V6333",
                            "V6363",
                            "V6393",
                            "V6423",
                            "V6453"
                        };
            }
        }

        /// <summary>
        /// Puts V1179 alone under the title row, then reads indexes 1 to 32 under an "Active
        /// nominal power" heading, so the list must keep at least 33 entries in this order; null
        /// when d is null.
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

            table.Rows.Add(d.Lang["Generator nominal power"].Value, "h", "", "");

            // Each access to PageVars here builds a fresh list, one per row read.
            LVarParameter p = d.Data[PageVars[0]] as LVarParameter;
            table.Rows.Add(p.Name, p.Label, p.ValueFormatted, p.Unit.Label);

            table.Rows.Add(d.Lang["Active nominal power"].Value, "", "", "");

            for (int i = 1; i <= 32; i++)
            {
                p = d.Data[PageVars[i]] as LVarParameter;
                table.Rows.Add(p.Name, p.Label, p.ValueFormatted, p.Unit.Label);
            }

            return table;
        }
    }
}
