using DravoVio.Device.Gensys2.Define;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace DravoVio.Device.Gensys2.View
{
    /// <summary>
    /// Логика взаимодействия для GenFuelVW.xaml
    /// </summary>
    public partial class GenFuelVW : LViewGensys2
    {
        private System.Timers.Timer tmrScadaUnit;
        LDeviceGensys2 dev = null;
        public GenFuelVW()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(GenFuelVW_Loaded);
            this.Unloaded += new RoutedEventHandler(GenFuelVW_Unloaded);
        }
        /// <summary>
        /// Polling starts only when DataContext is an LDeviceGensys2. Otherwise no timer exists and
        /// Unloaded has nothing to stop.
        /// </summary>
        void GenFuelVW_Loaded(object sender, RoutedEventArgs e)
        {
            this.dev = base.DataContext as LDeviceGensys2;


            if (dev != null)
                InitScadaTimer();
        }
        void GenFuelVW_Unloaded(object sender, RoutedEventArgs e)
        {
            if (tmrScadaUnit != null)
                tmrScadaUnit.Enabled = false;

        }


        private void InitScadaTimer()
        {
            tmrScadaUnit = new System.Timers.Timer();
            tmrScadaUnit.Elapsed += new System.Timers.ElapsedEventHandler(OnTimedEvent);

            tmrScadaUnit.Interval = LConstantGensys2.SCADA_INTERVAL;

            tmrScadaUnit.Enabled = true;

        }


        /// <summary>
        /// Polls PageVars at a fixed 2 s, with no unit page in between. It runs on a thread-pool
        /// thread.
        /// </summary>
        private void OnTimedEvent(object source, System.Timers.ElapsedEventArgs e)
        {
            // logique

            if (dev != null)
                UpdateScadaData(dev);


        }

        private void UpdateScadaData(LDeviceGensys2 dev)
        {
            if ((dev != null) && (dev.bloc_device == false))
                dev.DownloadData(LCommType.SCADA_ONE, PageVars);
        }


        /// <summary>
        /// A fresh list is built on every get. V1006 is polled here but appears in neither print
        /// list.
        /// </summary>
        public static System.Collections.Generic.List<string> PageVars
        {
            get
            {
                return new List<string>()
                {
                    "V0033", //Actual generator active power			// V0033 %  Output power %
 					"V0018", //Actual Idle speed			// V0018 %  %
 					"V1006", //Actual speed setting			// V1006 %  SPEED SETTING
 					"V2027", //Speed bias output 032
					"V1074", //Isochronous droop mode		//V1074 N/A  Isochronous droop mode (0: Isoch, 1:Droop, 2:Temp Comp) 
					"V1075", //Droop %				//V1075 %  Actual Droop %
					"V2048", //Gen Actual Speed power drive		//V2048 %  Speed feedback device Output 
					"V2028", //PC2 input Honeywell feedbcak		//V2028 V  Power output feedback device selection
					"V2092", //Load reference power feedback		//V2092 
					"V2029", //Speed PID speed bias - Kp output	//V2029 %  PID speed bias - Kp 
					"V2030", //Speed PID speed bias - Ki output	//V2030 %  PID speed bias - Ki 
					"V2031", //Speed PID speed bias - Kd output	//V2031 %  PID speed bias - Kd 
					"V2032", //Speed PID speed bias output		//V2032 %  PID speed bias
					"V2025", //Speed PID adjust %			//V2025 %  Governor smoothing time constant  
					"V2058" //Speed bias frequency feedback		//V2058 Hz,RPM
                };



            }
        }

        /// <summary>
        /// Printed under "Power/speed meter". V0018 comes before V0033, the reverse of the poll
        /// order.
        /// </summary>
        private static List<string> _page1 = new List<string>()
        {
             "V0018",
             "V0033"
        };

        /// <summary>
        /// Printed under "Power/speed control" in this order. Each name must resolve to an
        /// LVarParameter in d.Data.
        /// </summary>
        private static List<string> _page2 = new List<string>()
        {
            "V2027",
            "V1074",
            "V1075",
            "V2048",
            "V2028",
	    "V2092",
		"V2029",
		"V2030",
		"V2031",
		"V2032",
		"V2025",
		"V2058"
        };

        /// <summary>
        /// Returns null without a device. Otherwise it produces two heading rows and 14 variable
        /// rows.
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

            dt.Rows.Add(new object[] { d.Lang["Speed output summary"].Value, "h", "" });
            dt.Rows.Add(new object[] { d.Lang["Power/speed meter"].Value, "", "" });

            LVarParameter vr;
            foreach (string n in _page1)
            {
                vr = d.Data[n] as LVarParameter;
                dt.Rows.Add(new object[] { vr.Name, vr.Label, vr.ValueFormatted, vr.Unit.Label });
            }

            dt.Rows.Add(new object[] { d.Lang["Power/speed control"].Value, "", "" });

            foreach (string n in _page2)
            {
                vr = d.Data[n] as LVarParameter;
                dt.Rows.Add(new object[] { vr.Name, vr.Label, vr.ValueFormatted, vr.Unit.Label });
            }

            return dt;
        }
    }
}
