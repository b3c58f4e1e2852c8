/*
 * Shows J1939 diagnostic variables and polls them from the device at a fixed interval while the
 * view is loaded. On Loaded it reads two configuration variables to decide whether MTUMDEC1 or
 * MTUMDEC2 is visible, then starts the timer; Unloaded disables it. Each tick downloads the shared
 * _pageVars list with SCADA_ONE unless the device is blocked. GetPrintView lays out the current
 * values from d.Data under fixed English headings.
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
    /// Логика взаимодействия для J1939SPNVW.xaml
    /// </summary>
    public partial class J1939SPNVW : LViewGensys2
    {
        // timer for quering sostava
        private Timer tmrScadaUnit;
        LDeviceGensys2 dev = null;

        public J1939SPNVW()
        {
            InitializeComponent();

            this.Loaded += new RoutedEventHandler(J1939SPNVW_Loaded);
            this.Unloaded += new RoutedEventHandler(J1939SPNVW_Unloaded);
        }
        /// <summary>
        /// DataContext must be an LDeviceGensys2 that holds V4034 and V4068. Both are read after
        /// dev is checked for null, and Convert.ToInt32 throws on a non-numeric value.
        /// </summary>
        void J1939SPNVW_Loaded(object sender, RoutedEventArgs e)
        {
            this.dev = base.DataContext as LDeviceGensys2;
            if (dev == null)
                return;

            int inout = Convert.ToInt32(dev.Data["V4034"].Value);            //V4034 Intput & Output settting
            int volt = Convert.ToInt32(dev.Data["V4068"].Value);            //V4068 J1939 Voltage Ignore

            // MTUMDEC2 shows when V4034 is 0, or when V4034 is 11 and V4068 is 3; any other pair
            // shows MTUMDEC1. Example: V4034 of 11 with V4068 of 2 shows MTUMDEC1. Hidden keeps
            // the hidden panel's layout space.
            if ((inout == 0) || ((inout == 11) && (volt == 3)))
            {
                MTUMDEC1.Visibility = Visibility.Hidden;
                MTUMDEC2.Visibility = Visibility.Visible;
            }
            else
            {
                MTUMDEC1.Visibility = Visibility.Visible;
                MTUMDEC2.Visibility = Visibility.Hidden;
            }

            
            if (dev != null)
                InitScadaTimer();
        }
        void J1939SPNVW_Unloaded(object sender, RoutedEventArgs e)
        {
            if (tmrScadaUnit != null)
                tmrScadaUnit.Enabled = false;

        }


        private void InitScadaTimer()
        {
            tmrScadaUnit = new System.Timers.Timer();
            tmrScadaUnit.Elapsed += new ElapsedEventHandler(OnTimedEvent);

            tmrScadaUnit.Interval = LConstantGensys2.SCADA_INTERVAL;

            tmrScadaUnit.Enabled = true;

        }


        /// <summary>
        /// dev is passed unchecked; UpdateScadaData skips the request for a null or blocked device.
        /// </summary>
        private void OnTimedEvent(object source, ElapsedEventArgs e)
        {
            // logique

            UpdateScadaData(dev);


        }

        private void UpdateScadaData(LDeviceGensys2 dev)
        {
            if ((dev != null) && (dev.bloc_device == false))
                dev.DownloadData(LCommType.SCADA_ONE, PageVars);
        }

        /// <summary>
        /// Returns the single static list rather than a copy, so any change a caller makes to it
        /// changes what every later tick requests.
        /// </summary>
        public static System.Collections.Generic.List<string> PageVars
        {
            get
            {
                return _pageVars;
            }
        }

        /// <summary>
        /// The polled names cover both print pages plus V2869. V0853, V0856, V0859, V0862 and V0865
        /// are polled but appear in neither print list.
        /// </summary>
        private static List<string> _pageVars = new List<string>()
        {
            //page1
            "V2834",
            "V2835",
            "V2836",
            "V2837",
            "V2869",

            //page2
            "V0852",
            "V0853",
            "V0855",
            "V0856",
            "V0858",
            "V0859",
            "V0861",
            "V0862",
            "V0864",
            "V0865",
            "V0854",
            "V0857",
            "V0860",
            "V0863",
            "V0866"
        };

        private static List<string> _page1 = new List<string>()
        {
             //page1
            "V2834",
            "V2835",
            "V2836",
            "V2837"
        };

        private static List<string> _page2 = new List<string>()
        {
           //page2
            "V0852",
            "V0855",
            "V0858",
            "V0861",
            "V0864",
            "V0854",
            "V0857",
            "V0860",
            "V0863",
            "V0866"
        };

        /// <summary>
        /// Headings here are fixed English strings rather than entries from d.Lang. Each name must
        /// map to an LVarParameter in d.Data, or the null cast makes vr.Name throw.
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

            // Header rows pass three values, leaving Unit unset. "h" in Display marks the title
            // row.
            dt.Rows.Add(new object[] { "J1939 SPN/FMI", "h", "" });
            dt.Rows.Add(new object[] { "Diagnostic Message 1 (DM1) - PGN 65226", "", "" });

            LVarParameter vr;
            foreach (string n in _page1)
            {
                vr = d.Data[n] as LVarParameter;
                dt.Rows.Add(new object[] { vr.Name, vr.Label, vr.ValueFormatted, vr.Unit.Label });
            }

            dt.Rows.Add(new object[] { "Diagnostic Readiness 1 (DM5) - PGN 65230", "", "" });
            // V2869 is in _pageVars but not in _page1, so it is printed on its own under the DM5
            // heading.
            vr = d.Data["V2869"] as LVarParameter;
            dt.Rows.Add(new object[] { vr.Name, vr.Label, vr.ValueFormatted, vr.Unit.Label });

            
            dt.Rows.Add(new object[] { "J1939 SPN/FMI", "", "" });

            foreach (string n in _page2)
            {
                vr = d.Data[n] as LVarParameter;
                dt.Rows.Add(new object[] { vr.Name, vr.Label, vr.ValueFormatted, vr.Unit.Label });
            }

            return dt;
        }
    }
}
