/*
 * Shows the timers page, polls the device for every name in PageVars each SCADA_INTERVAL while the
 * page is loaded, and builds a printable table from part of that list. On load the timer starts
 * only when DataContext holds a device, and unloading disables it. Each tick passes the device
 * captured at load to UpdateScadaData, which skips the poll while bloc_device is set.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Timers;
using System.Windows;
using DravoVio.Device.Gensys2.Define;

namespace DravoVio.Device.Gensys2.View
{
    /// <summary>
    /// Interaction logic for timervw.xaml
    /// </summary>
    public partial class TimerVW
    {
        private Timer tmrScadaUnit;
        private LDeviceGensys2 dev;

        /// <summary>
        /// Order matters: GetPrintView reads entries by index, so inserting or moving a name
        /// changes which variables print under each heading.
        /// </summary>
        private static readonly List<string> _pageVars = new List<string>
        {
            "V1442",
            "V1443",
            "V1444",
            "V1445",
            "V1446",
            "V1447",
            "V1448",
            "V1449",
            "V1450",
            "V1451",
            "V2060",
            "V2061",
            "V2062",
            "V2063",
            "V2064",
            "V2065",
            "V2066",
            "V2067",
            "V2070",
            "V2073",
            "V2074",
            "V2075",
            "V2081",
            "V2082",
            "V2086",
            "V2091",
            "V2239",
            "V2240",
            "V2256",
        }; 

        public static List<string> PageVars
        {
            get { return _pageVars; }
        }

        public TimerVW()
        {
            InitializeComponent();
            Loaded += TimerVW_Loaded;
            Unloaded += TimerVW_Unloaded;
        }

        private void TimerVW_Loaded(object sender, RoutedEventArgs e)
        {
            dev = this.DataContext as LDeviceGensys2;

            if (dev != null)
            {
                InitScadaUnitTimer();
            }


        } //TimerVW_Loaded

        private void TimerVW_Unloaded(object sender, RoutedEventArgs e)
        {

            if (tmrScadaUnit != null)
            {
                tmrScadaUnit.Enabled = false;
            }           
        }

        private void InitScadaUnitTimer()
        {

            tmrScadaUnit = new Timer();
            tmrScadaUnit.Elapsed += OnTimedEvent;
            // The interval comes from LConstantGensys2.SCADA_INTERVAL, not the fixed 1000 ms that
            // SynchVW uses.
            tmrScadaUnit.Interval = LConstantGensys2.SCADA_INTERVAL;
            tmrScadaUnit.Enabled = true;
        }

        private void OnTimedEvent(object source, ElapsedEventArgs e)
        {
            // Passes the field captured at load; the method's parameter shadows that field inside
            // UpdateScadaData.
            UpdateScadaData(dev);
        }


        private void UpdateScadaData(LDeviceGensys2 dev)
        {
            if (dev == null) return;  // Safe exit

            if (!dev.bloc_device)
                dev.DownloadData(LCommType.SCADA_ONE, TimerVW.PageVars);

        }


        public static DataTable GetPrintView(LDeviceGensys2 d)
        {
            if (d == null) return null;

            DataTable table = new DataTable();
            table.Columns.Add("Name", Type.GetType("System.String"));
            table.Columns.Add("Display", Type.GetType("System.String"));
            table.Columns.Add("Value", Type.GetType("System.String"));
            table.Columns.Add("Unit", Type.GetType("System.String"));

            table.Rows.Add(new object[] { d.Lang["Timers"].Value, "h", "", "" });
            //Timer 1
            for (int i = 0; i < 11; i++ )
            {
                // Indices 0 to 10 print under the Timers title, which is V1442 through V1451 and
                // then V2060.
                LVarParameter v = d.Data[PageVars[i]] as LVarParameter;
                table.Rows.Add(new object[] { v.Name, v.Label, v.ValueFormatted, v.Unit.Label });
            }
            //Timer 2
            table.Rows.Add(new object[] { d.Lang["Timer 2"].Value, "", "", "" });
            for (int i = 11; i < 19; i++)
            {
                // Indices 11 to 18 print under the Timer 2 heading, which is V2061 through V2067
                // and then V2070. Entries from V2073 onward are polled but not printed.
                LVarParameter v = d.Data[PageVars[i]] as LVarParameter;
                table.Rows.Add(new object[] { v.Name, v.Label, v.ValueFormatted, v.Unit.Label });
            }

            return table;

        }
    }
}
