/*
 * Shows a device's mains voltage, current and frequency readings and builds a printable table of
 * the same values. On Loaded, the view takes its DataContext as the device, reads the voltage
 * schema and hides the labels and units that schema does not use. It then starts a two-second
 * timer that asks the device for all ten PageVars keys at each tick. Unloaded switches that timer
 * off. GetPrintView is static, reads the same keys straight from the device's Data, and needs no
 * live view.
 */
using DravoVio;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Timers;
using DravoVio.Device.MasterCompact.Define;
using System.Data;

namespace DravoVio.Device.MasterCompact.View
{
    /// <summary>
    /// GenVIFMeterVW.xaml 的交互逻辑
    /// </summary>
    public partial class GenVIFMeterVW : LViewGensysCompact
    {
        /// <summary>
        /// Created on each Loaded by InitScadaUnitTimer and disabled on Unloaded; its Elapsed
        /// handler drives the periodic downloads.
        /// </summary>
        Timer tmrScadaUnit;
        /// <summary>
        /// Set from DataContext on Loaded and read by the timer handler, so ticks act on whichever
        /// device was bound at the last load.
        /// </summary>
        LDeviceGensysCompact dev;

        // Define
        public static List<string> PageVars
        {
            get
            {
                // Builds a new list on each read; these ten keys are what each timer tick
                // downloads, and they are the keys GetPrintView reads.
                return new List<string> { 
                "D1_BUS_FREQ", 
                "D1_BUS_V1", "D1_BUS_V2", "D1_BUS_V3",
                "D1_BUS_U31", "D1_BUS_U23", "D1_BUS_U12",
                "D1_BUS_I1", "D1_BUS_I2", "D1_BUS_I3" };
            }
        }

        /// <summary>
        /// Phase-to-neutral keys, printed as the second group in GetPrintView.
        /// </summary>
        private static List<string> _page1
        {
            get
            {
                return new List<string> { 
                    "D1_BUS_V1", "D1_BUS_V2", "D1_BUS_V3"
            };
            }
        }

        /// <summary>
        /// Phase-to-phase keys, printed first in GetPrintView.
        /// </summary>
        private static List<string> _page2
        {
            get
            {
                return new List<string> { 
                    "D1_BUS_U31", "D1_BUS_U23", "D1_BUS_U12"
            };
            }
        }

        /// <summary>
        /// Current keys, printed third in GetPrintView.
        /// </summary>
        private static List<string> _page3
        {
            get
            {
                return new List<string> { 
                    "D1_BUS_I1", "D1_BUS_I2", "D1_BUS_I3"
            };
            }
        }

        /// <summary>
        /// 呈现视图
        /// </summary>
        /// <param name="d">设备</param>
        /// <returns></returns>
        public static DataTable GetPrintView(LDeviceGensysCompact d)
        {
            // A missing device gives null, not an empty table, so callers must check before
            // binding or printing.
            if (d == null)
            {
                return null;
            }
            var name = "Name";
            var display = "Display";
            var value = "Value";
            var unit = "Unit";

            LVarParameter p;
            // All four columns hold strings, so numbers go in already formatted.
            DataTable dtm = new DataTable();
            dtm.Columns.Add(name, Type.GetType("System.String"));
            dtm.Columns.Add(display, Type.GetType("System.String"));
            dtm.Columns.Add(value, Type.GetType("System.String"));
            dtm.Columns.Add(unit, Type.GetType("System.String"));

            // The title row puts the translated heading in Name and "h" in Display, unlike the
            // later section heading rows, which leave Display empty.
            dtm.Rows.Add(d.Lang[@"Mains voltage/current meters"].Value, "h", "", "");
            dtm.Rows.Add(d.Lang[@"Phase to phase voltage"].Value, "", "", "");
            // Output order is phase-to-phase, phase-to-neutral, current, then frequency: 1 title +
            // 4 headings + 10 parameter rows = 15 rows.
            foreach (var key in _page2)
            {
                p = d.Data[key] as LVarParameter;
                // Each parameter row holds its number, label, formatted value and unit label as
                // the device last stored them; nothing is downloaded here.
                dtm.Rows.Add(p.Num, p.Label, p.ValueFormatted, p.Unit.Label);
            }
            dtm.Rows.Add(d.Lang[@"Phase to neutral voltage"].Value, "", "", "");
            foreach (var key in _page1)
            {
                p = d.Data[key] as LVarParameter;
                dtm.Rows.Add(p.Num, p.Label, p.ValueFormatted, p.Unit.Label);
            }
            dtm.Rows.Add(d.Lang[@"Current"].Value, "", "", "");
            foreach (var key in _page3)
            {
                p = d.Data[key] as LVarParameter;
                dtm.Rows.Add(p.Num, p.Label, p.ValueFormatted, p.Unit.Label);
            }
            dtm.Rows.Add(d.Lang[@"Frequency"].Value, "", "", "");
            // Frequency is a single key, so it is read directly rather than from a page list.
            p = d.Data["D1_BUS_FREQ"] as LVarParameter;
            dtm.Rows.Add(p.Num, p.Label, p.ValueFormatted, p.Unit.Label);

            return dtm;
        }


        // Dev Func
        public GenVIFMeterVW()
        {
            this.InitializeComponent();

            // Loaded and Unloaded can each fire more than once as the view enters and leaves the
            // visual tree, so setup and timer start live in these handlers rather than in the
            // constructor.
            this.Loaded += GenVIFMeterVW_Loaded;
            this.Unloaded += GenVIFMeterVW_Unloaded;
        }

        private void GenVIFMeterVW_Loaded(object sender, RoutedEventArgs e)
        {
            // Without a LDeviceGensysCompact context the handler stops here: visibility is left as
            // declared and no timer starts.
            dev = this.DataContext as LDeviceGensysCompact;
            if (dev == null)
            {
                return;
            }
            // The schema is requested before the switch reads local_D1_VOLTAGE_SCHEMA, which
            // decides the layout.
            dev.DownloadDataCurrentValues("D1_VOLTAGE_SCHEMA");
            // Schema 0 shows only the first item of each group, schema 1 hides only the middle
            // item (U23, V2, I2), and schema 2 shows everything.
            switch (dev.local_D1_VOLTAGE_SCHEMA)
            {
                case 0://L1_L2_L3
                    {
                        lbl_U31.Visibility = System.Windows.Visibility.Visible;
                        // Hidden keeps the element's layout space, so the visible labels stay in
                        // their positions instead of shifting.
                        lbl_U23.Visibility = System.Windows.Visibility.Hidden;
                        lbl_U12.Visibility = System.Windows.Visibility.Hidden;
                        Unit_U31.Visibility = System.Windows.Visibility.Visible;
                        Unit_U23.Visibility = System.Windows.Visibility.Hidden;
                        Unit_U12.Visibility = System.Windows.Visibility.Hidden;

                        lbl_V1.Visibility = System.Windows.Visibility.Visible;
                        lbl_V2.Visibility = System.Windows.Visibility.Hidden;
                        lbl_V3.Visibility = System.Windows.Visibility.Hidden;
                        Unit_V1.Visibility = System.Windows.Visibility.Visible;
                        Unit_V2.Visibility = System.Windows.Visibility.Hidden;
                        Unit_V3.Visibility = System.Windows.Visibility.Hidden;

                        lbl_I1.Visibility = System.Windows.Visibility.Visible;
                        lbl_I2.Visibility = System.Windows.Visibility.Hidden;
                        lbl_I3.Visibility = System.Windows.Visibility.Hidden;
                        Unit_I1.Visibility = System.Windows.Visibility.Visible;
                        Unit_I2.Visibility = System.Windows.Visibility.Hidden;
                        Unit_I3.Visibility = System.Windows.Visibility.Hidden;
                    }
                    break;
                case 1://L1_N_L3
                    {
                        lbl_U31.Visibility = System.Windows.Visibility.Visible;
                        lbl_U23.Visibility = System.Windows.Visibility.Hidden;
                        lbl_U12.Visibility = System.Windows.Visibility.Visible;
                        Unit_U31.Visibility = System.Windows.Visibility.Visible;
                        Unit_U23.Visibility = System.Windows.Visibility.Hidden;
                        Unit_U12.Visibility = System.Windows.Visibility.Visible;

                        lbl_V1.Visibility = System.Windows.Visibility.Visible;
                        lbl_V2.Visibility = System.Windows.Visibility.Hidden;
                        lbl_V3.Visibility = System.Windows.Visibility.Visible;
                        Unit_V1.Visibility = System.Windows.Visibility.Visible;
                        Unit_V2.Visibility = System.Windows.Visibility.Hidden;
                        Unit_V3.Visibility = System.Windows.Visibility.Visible;

                        lbl_I1.Visibility = System.Windows.Visibility.Visible;
                        lbl_I2.Visibility = System.Windows.Visibility.Hidden;
                        lbl_I3.Visibility = System.Windows.Visibility.Visible;
                        Unit_I1.Visibility = System.Windows.Visibility.Visible;
                        Unit_I2.Visibility = System.Windows.Visibility.Hidden;
                        Unit_I3.Visibility = System.Windows.Visibility.Visible;
                    }
                    break;
                case 2://L1_L2_N_L3
                    {
                        lbl_U31.Visibility = System.Windows.Visibility.Visible;
                        lbl_U23.Visibility = System.Windows.Visibility.Visible;
                        lbl_U12.Visibility = System.Windows.Visibility.Visible;
                        Unit_U31.Visibility = System.Windows.Visibility.Visible;
                        Unit_U23.Visibility = System.Windows.Visibility.Visible;
                        Unit_U12.Visibility = System.Windows.Visibility.Visible;

                        lbl_V1.Visibility = System.Windows.Visibility.Visible;
                        lbl_V2.Visibility = System.Windows.Visibility.Visible;
                        lbl_V3.Visibility = System.Windows.Visibility.Visible;
                        Unit_V1.Visibility = System.Windows.Visibility.Visible;
                        Unit_V2.Visibility = System.Windows.Visibility.Visible;
                        Unit_V3.Visibility = System.Windows.Visibility.Visible;

                        lbl_I1.Visibility = System.Windows.Visibility.Visible;
                        lbl_I2.Visibility = System.Windows.Visibility.Visible;
                        lbl_I3.Visibility = System.Windows.Visibility.Visible;
                        Unit_I1.Visibility = System.Windows.Visibility.Visible;
                        Unit_I2.Visibility = System.Windows.Visibility.Visible;
                        Unit_I3.Visibility = System.Windows.Visibility.Visible;
                    }
                    break;
                // Any unrecognised schema value shows every label and unit, the same as schema 2.
                default:
                    {
                        lbl_U31.Visibility = System.Windows.Visibility.Visible;
                        lbl_U23.Visibility = System.Windows.Visibility.Visible;
                        lbl_U12.Visibility = System.Windows.Visibility.Visible;
                        Unit_U31.Visibility = System.Windows.Visibility.Visible;
                        Unit_U23.Visibility = System.Windows.Visibility.Visible;
                        Unit_U12.Visibility = System.Windows.Visibility.Visible;

                        lbl_V1.Visibility = System.Windows.Visibility.Visible;
                        lbl_V2.Visibility = System.Windows.Visibility.Visible;
                        lbl_V3.Visibility = System.Windows.Visibility.Visible;
                        Unit_V1.Visibility = System.Windows.Visibility.Visible;
                        Unit_V2.Visibility = System.Windows.Visibility.Visible;
                        Unit_V3.Visibility = System.Windows.Visibility.Visible;

                        lbl_I1.Visibility = System.Windows.Visibility.Visible;
                        lbl_I2.Visibility = System.Windows.Visibility.Visible;
                        lbl_I3.Visibility = System.Windows.Visibility.Visible;
                        Unit_I1.Visibility = System.Windows.Visibility.Visible;
                        Unit_I2.Visibility = System.Windows.Visibility.Visible;
                        Unit_I3.Visibility = System.Windows.Visibility.Visible;
                    }
                    break;
            }
            // The timer starts only after a device was found and the layout was set.
            InitScadaUnitTimer();
        }

        private void GenVIFMeterVW_Unloaded(object sender, RoutedEventArgs e)
        {
            if (tmrScadaUnit != null)
            {
                // Disabling stops further Elapsed events; a later Loaded creates a new timer
                // rather than re-enabling this one.
                tmrScadaUnit.Enabled = false;
            }

        }

        #region SCADA Data
        private void InitScadaUnitTimer()
        {
            // System.Timers.Timer raises Elapsed on a thread-pool thread, not the UI thread, so
            // the handler path must not touch WPF controls directly.
            tmrScadaUnit = new Timer();
            tmrScadaUnit.Elapsed += new ElapsedEventHandler(OnTimedEvent);
            // 2000 ms; AutoReset defaults to true, so the event repeats until Enabled is set
            // false.
            tmrScadaUnit.Interval = 2000;
            tmrScadaUnit.Enabled = true;
        }
        private void OnTimedEvent(object source, ElapsedEventArgs e)
        {
            UpdateScadaData(dev);
            // Setting Interval on an enabled timer restarts its countdown, so the next tick comes
            // 2 s after this line rather than on the original schedule.
            tmrScadaUnit.Interval = 2000;
        }
        private void UpdateScadaUnit(LDeviceGensysCompact dev)
        {
        }
        private void UpdateScadaData(LDeviceGensysCompact dev)
        {
            // Ticks with no device, or with bloc_device set, do nothing, but the timer keeps
            // running and tries again 2 s later.
            if (dev != null && !dev.bloc_device)
            {
                // All ten PageVars keys go in one SCADA_ONE request.
                dev.DownloadData(LCommType.SCADA_ONE, PageVars);
            }
        }
        #endregion
    }
}
