/*
 * Shows generator voltages, currents and frequency, and polls them from the device on a timer
 * while the view is loaded. Loaded takes the device from DataContext, resets the shared tick
 * counter and starts the timer; Unloaded only disables it. Depending on the counter, a tick
 * requests either the unit block (UnitPageVars with SCADA_UNIT) or the measurements (PageVars with
 * SCADA_ONE). The static GetPrintView builds a four-column table from values already in the
 * device's Data, under translated section headings.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using DravoVio.Util;
using DravoVio.Device;
using DravoVio.Widget;
using DravoVio.Device.Gensys2.Define;
using System.Timers;
using System.Data;


namespace DravoVio.Device.Gensys2.View
{
    /// <summary>
    /// Логика взаимодействия для GeneratorVolCurrentFreqMeterVW.xaml
    /// </summary>
    public partial class GeneratorVolCurrentFreqMeterVW : LViewGensys2
    {
        // counter scada unit
        static int nScadaUnit = 0;
        // timer for quering sostava
        private Timer tmrScadaUnit;
        /// <summary>
        /// Set on Loaded. It stays null if DataContext is not an LDeviceGensys2; ticks then still
        /// fire, but both update methods skip the download.
        /// </summary>
        LDeviceGensys2 dev = null;

        public GeneratorVolCurrentFreqMeterVW()
        {
            InitializeComponent();

            this.Loaded += new RoutedEventHandler(GeneratorVolCurrentFreqMeterVW_Loaded);
            this.Unloaded += new RoutedEventHandler(GeneratorVolCurrentFreqMeterVW_Unloaded);
        }

        void GeneratorVolCurrentFreqMeterVW_Loaded(object sender, RoutedEventArgs e)
        {
            dev = this.DataContext as LDeviceGensys2;

            // nScadaUnit is static, so every instance of this view shares it. Resetting it here
            // makes the first tick after each load fetch the unit block.
            nScadaUnit = 0;

            InitScadaUnitTimer();
        }

        void GeneratorVolCurrentFreqMeterVW_Unloaded(object sender, RoutedEventArgs e)
        {
            if (tmrScadaUnit != null)
                tmrScadaUnit.Enabled = false;
        }

        private void InitScadaUnitTimer()
        {
            tmrScadaUnit = new Timer();
            tmrScadaUnit.Elapsed += new ElapsedEventHandler(OnTimedEvent);

            tmrScadaUnit.Interval = LConstantGensys2.SCADA_INTERVAL;

            tmrScadaUnit.Enabled = true;
        }

        /// <summary>
        /// Runs on the timer's thread-pool thread. Counter values 0, 20, 40 and so on request the
        /// unit variables and stretch the next wait to 5000 ms; every other value requests the
        /// measurements at SCADA_INTERVAL. Example: after Loaded, tick 0 fetches units, ticks 1 to
        /// 19 fetch measurements, and tick 20 fetches units again.
        /// </summary>
        private void OnTimedEvent(object source, ElapsedEventArgs e)
        {
            // logique
            if(nScadaUnit % 20 == 0)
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

            // 10000 is a multiple of 20, so wrapping to 0 keeps the unit request on every
            // twentieth tick.
            if (nScadaUnit >= 10000)
                nScadaUnit = 0;
        }

        private void UpdateScadaUnit(LDeviceGensys2 dev)
        {
            if ((dev != null) && (dev.bloc_device == false))
                dev.DownloadData(LCommType.SCADA_UNIT, UnitPageVars);
        }

        private void UpdateScadaData(LDeviceGensys2 dev)
        {
            if((dev != null) && (dev.bloc_device == false))
                dev.DownloadData(LCommType.SCADA_ONE, PageVars);
        }

        /// <summary>
        /// Each get builds a new list, so a caller may change the returned list without affecting
        /// later requests.
        /// </summary>
        public static System.Collections.Generic.List<string> UnitPageVars
        {
            get
            {
                return new List<string>()
                {
                    "V2048",
                    "V2039",
                    "V4008",
                    "V0009",
                    "V0010",
                    "V0011",
                    "V0018",
                    "V0012",
                    "V0013",
                    "V0014",
                    "V0019"
                };
            }
        }

        public static System.Collections.Generic.List<string> PageVars
        {
            get
            {
                return new List<string>()
                {
                    "V0020", //Gen freq				    //V0020 Hertz
                    "V0000",                            //V0000 Voltage( L1-L2)
                    "V0001",                            //V0001 Voltage( L2-L3)
                    "V0002",                            //V0002 Voltage( L3-L1)
                    "V0003",                            //V0003 Voltage( L1-N)
                    "V0004",                            //V0004 Voltage( L2-N)
                    "V0005",                            //V0005 Voltage( L3-N)
                    "V0006",                            //V0006 Current L1
                    "V0007",                            //V0007 Current L2
                    "V0008",                            //V0008 Current L3
                    "V4039",                            //V4039 alternator fequency bits for U, V, W
                };

                

            }
        }

        /// <summary>
        /// These three lists are the rows printed under the phase-to-phase, phase-to-neutral and
        /// current headings. Every name in them, and V0020, is also in PageVars, so printing shows
        /// values the regular poll keeps current.
        /// </summary>
        private static List<string> _page1 = new List<string>()
        {
             "V0000",
             "V0001",
             "V0002",
        };

        private static List<string> _page2 = new List<string>()
        {
            "V0003",
            "V0004",
            "V0005",
        };

        private static List<string> _page3 = new List<string>()
        {
            "V0006",
            "V0007",
            "V0008",
        };

        /// <summary>
        /// Reads whatever d.Data already holds and does not contact the device. Each listed name
        /// must map to an LVarParameter; otherwise the cast yields null and reading vr.Name throws.
        /// </summary>
        public static DataTable GetPrintView(LDeviceGensys2 d)
        {
            if (d == null)
                return null;
            DataTable dt = new DataTable();
            dt.Columns.Add("Name", System.Type.GetType("System.String"));
            dt.Columns.Add("Display", System.Type.GetType("System.String"));
            dt.Columns.Add("Value", System.Type.GetType("System.String"));
            dt.Columns.Add("Unit", System.Type.GetType("System.String"));

            // Header rows pass three values, so their Unit cell is left unset. The title row
            // carries "h" in Display, while section rows carry an empty string.
            dt.Rows.Add(new object[] { d.Lang["Generator voltage/current meters"].Value, "h", "" });
            dt.Rows.Add(new object[] { d.Lang["Phase to phase voltage"].Value, "", "" });

            LVarParameter vr;
            foreach (string n in _page1)
            {
                vr = d.Data[n] as LVarParameter;
                dt.Rows.Add(new object[] { vr.Name, vr.Label, vr.ValueFormatted, vr.Unit.Label });
            }

            dt.Rows.Add(new object[] { d.Lang["Phase to neutral voltage"].Value, "", "" });

            foreach (string n in _page2)
            {
                vr = d.Data[n] as LVarParameter;
                dt.Rows.Add(new object[] { vr.Name, vr.Label, vr.ValueFormatted, vr.Unit.Label });
            }

            dt.Rows.Add(new object[] { d.Lang["Currents"].Value, "", "" });

            foreach (string n in _page3)
            {
                vr = d.Data[n] as LVarParameter;
                dt.Rows.Add(new object[] { vr.Name, vr.Label, vr.ValueFormatted, vr.Unit.Label });
            }

            dt.Rows.Add(new object[] { d.Lang["Generator frequency"].Value, "", "" });
            vr = d.Data["V0020"] as LVarParameter;
            dt.Rows.Add(new object[] { vr.Name, vr.Label, vr.ValueFormatted, vr.Unit.Label });

            return dt;
        }
    }
}
