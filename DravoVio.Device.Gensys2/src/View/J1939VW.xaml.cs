/*
 * Shows a long set of J1939 engine variables and polls them from the device on a timer while the
 * view is loaded. Loaded picks one of two panels from the V4034 and V4068 settings and starts the
 * timer; Unloaded disables it. Every tick sends the full _pageVars list with SCADA_ONE unless the
 * device is blocked. GetPrintView prints one row per name in _page1, using values already held in
 * d.Data.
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
    /// Логика взаимодействия для J1939VW.xaml
    /// </summary>
    public partial class J1939VW : LViewGensys2
    {
        // timer for quering sostava
        private Timer tmrScadaUnit;
        /// <summary>
        /// Assigned on Loaded and read by the timer thread on each tick.
        /// </summary>
        LDeviceGensys2 dev = null;

        public J1939VW()
        {
            InitializeComponent();

            this.Loaded += new RoutedEventHandler(J1939VW_Loaded);
            this.Unloaded += new RoutedEventHandler(J1939VW_Unloaded);
        }
        /// <summary>
        /// DataContext must be an LDeviceGensys2 that holds V4034 and V4068, or the panels keep
        /// their default visibility and no polling starts.
        /// </summary>
        void J1939VW_Loaded(object sender, RoutedEventArgs e)
        {
            this.dev = base.DataContext as LDeviceGensys2;
            if (dev == null)
                return;

            // If either conversion throws, the exception leaves Loaded before the timer is
            // started.
            int inout = Convert.ToInt32(dev.Data["V4034"].Value);            //V4034 Intput & Output settting
            int volt = Convert.ToInt32(dev.Data["V4068"].Value);            //V4068 J1939 Voltage Ignore

            // This is the same rule as in J1939SPNVW: a V4034 of 0, or of 11 together with a V4068
            // of 3, shows MTUMDEC2; otherwise MTUMDEC1 shows. Example: a V4034 of 5 shows MTUMDEC1
            // whatever V4068 holds.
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
        void J1939VW_Unloaded(object sender, RoutedEventArgs e)
        {
            if (tmrScadaUnit != null)
                tmrScadaUnit.Enabled = false;

        }


        /// <summary>
        /// Creates a new timer on each call. Elapsed is raised on a thread-pool thread every
        /// SCADA_INTERVAL milliseconds until Unloaded disables it.
        /// </summary>
        private void InitScadaTimer()
        {
            tmrScadaUnit = new System.Timers.Timer();
            tmrScadaUnit.Elapsed += new ElapsedEventHandler(OnTimedEvent);

            tmrScadaUnit.Interval = LConstantGensys2.SCADA_INTERVAL;

            tmrScadaUnit.Enabled = true;

        }


        /// <summary>
        /// dev is passed as it stands at this moment; UpdateScadaData does the null and blocked
        /// checks.
        /// </summary>
        private void OnTimedEvent(object source, ElapsedEventArgs e)
        {
            // logique

            UpdateScadaData(dev);


        }

        private void UpdateScadaData(LDeviceGensys2 dev)
        {
            // A true bloc_device skips only this tick; the timer keeps running and tries again at
            // the next interval.
            if ((dev != null) && (dev.bloc_device == false))
                dev.DownloadData(LCommType.SCADA_ONE, PageVars);
        }

        /// <summary>
        /// Hands out the one static list, not a copy, so editing it changes every later request.
        /// </summary>
        public static System.Collections.Generic.List<string> PageVars
        {
            get
            {
                return _pageVars;
            }
        }

        /// <summary>
        /// _pageVars and _page1 hold the same 63 names in the same order but are separate lists. A
        /// name added to only one is polled but not printed, or printed but not polled, so both
        /// need the change.
        /// </summary>
        private static List<string> _pageVars = new List<string>()
        {
              "V2853",
              "V2854",
              "V0033",
              "V2851",
              "V2852",
              "V6486",
              "V6503",
              "V6487",
              "V6488",
              "V2832",
              "V6497",
              "V6498",
              "V6499",
              "V6500",
              "V6491",
              "V6480",
              "V6481",
              "V6482",
              "V2861",
              "V2862",
              "V2863",
              "V2864",
              "V6496",
              "V6492",
              "V6493",
              "V6501",
              "V6494",
              "V6502",
              "V6495",
              "V2857",
              "V2858",
              "V2865",
              "V2866",
              "V2867",
              "V2868",
              "V0030",
              "V2855",
              "V2829",
              "V2856",
              "V6489",
              "V0029",
              "V2870",
              "V6490",
              "V2871",
              "V2882",
              "V2872",
              "V2873",
              "V2833",
              "V6483",
              "V2874",
              "V2875",
              "V2830",
              "V2879",
              "V2831",
              "V2876",
              "V2877",
              "V2880",
              "V2878",
              "V2881",
              "V6484",
              "V2860",
              "V2859",
              "V6485"
        };

        private static List<string> _page1 = new List<string>()
        {
              "V2853",
              "V2854",
              "V0033",
              "V2851",
              "V2852",
              "V6486",
              "V6503",
              "V6487",
              "V6488",
              "V2832",
              "V6497",
              "V6498",
              "V6499",
              "V6500",
              "V6491",
              "V6480",
              "V6481",
              "V6482",
              "V2861",
              "V2862",
              "V2863",
              "V2864",
              "V6496",
              "V6492",
              "V6493",
              "V6501",
              "V6494",
              "V6502",
              "V6495",
              "V2857",
              "V2858",
              "V2865",
              "V2866",
              "V2867",
              "V2868",
              "V0030",
              "V2855",
              "V2829",
              "V2856",
              "V6489",
              "V0029",
              "V2870",
              "V6490",
              "V2871",
              "V2882",
              "V2872",
              "V2873",
              "V2833",
              "V6483",
              "V2874",
              "V2875",
              "V2830",
              "V2879",
              "V2831",
              "V2876",
              "V2877",
              "V2880",
              "V2878",
              "V2881",
              "V6484",
              "V2860",
              "V2859",
              "V6485"
        };

        /// <summary>
        /// The title row and the single section row both use the translated "J1939" heading and
        /// differ only in the "h" Display marker. Header rows leave Unit unset because they pass
        /// three values.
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


            dt.Rows.Add(new object[] { d.Lang["J1939"].Value, "h", "" });
            dt.Rows.Add(new object[] { d.Lang["J1939"].Value, "", "" });

            LVarParameter vr;
            foreach (string n in _page1)
            {
                // The cast yields null for an entry that isn't an LVarParameter, and vr.Name then
                // throws, so every _page1 name must map to an LVarParameter in d.Data.
                vr = d.Data[n] as LVarParameter;
                dt.Rows.Add(new object[] { vr.Name, vr.Label, vr.ValueFormatted, vr.Unit.Label });
            }

            return dt;
        }
    }
}
