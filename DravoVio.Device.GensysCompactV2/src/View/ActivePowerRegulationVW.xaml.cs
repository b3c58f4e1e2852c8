/*
 * A WPF page for the regulation loops that, while it is loaded, asks the device for a small set of
 * live values every two seconds. The values are fetched with a SCADA_ONE download, and no request
 * is sent while the device reports itself as blocked. The page keeps three kinds of static
 * variable-name list: DisplayVars for the live polling, PageVars for the page's parameters, and
 * the _group lists used by GetPrintView. GetPrintView turns those groups into a printable table
 * with one section per control loop. Each Loaded event creates a new timer and each Unloaded event
 * disables the current one, so polling runs only while the view is in the visual tree.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Data;

using DravoVio.Device.GensysCompactV2.Define;



namespace DravoVio.Device.GensysCompactV2.View
{
    /// <summary>
    /// Interaction logic for ActivePowerRegulationVW.xaml
    /// </summary>
    public partial class ActivePowerRegulationVW : LViewGensysCompact
    {

        /// <summary>
        /// These are the variables requested on every timer tick. The list is exposed through
        /// DisplayVars and passed to DownloadData unchanged.
        /// </summary>
        private static System.Collections.Generic.List<string> _displayVars = new System.Collections.Generic.List<string>()
        { 
                            "D1_GEN_F_PCT",
                            "D1_PHASE_BUS_GEN",
                            "D1_GEN_U31_PCT",
                            "D1_MY_PERCENT_KW",
                            "D1_MY_PERCENT_KVAR"
        };

        /// <summary>
        /// This is every regulation parameter shown on the page, grouped by loop. The print layout
        /// does not read this list; it uses the _group lists, so adding a name here does not add it
        /// to the printout.
        /// </summary>
        private static System.Collections.Generic.List<string> _pageVars = new System.Collections.Generic.List<string>()
        { 
            //Frequency PID
		    "D1_FREQ_G",
		    "D1_FREQ_P",
		    "D1_FREQ_I",
		    "D1_FREQ_D",

		    //Phase matching
		    "D1_PHASE_G",
		    "D1_PHASE_P",
		    "D1_PHASE_I",
		    "D1_PHASE_D",

		    //Voltage PID
		    "D1_U_EQ_U_G",
		    "D1_U_EQ_U_P",
		    "D1_U_EQ_U_I",
		    "D1_U_EQ_U_D",

		    //Active Load sharing
		    "D1_ILS_G",
		    "D1_ILS_P",
		    "D1_ILS_I",
		    "D1_ILS_D",
		    "D1_FCENTER_G",

		    //KVAR PID
		    "D1_SHARE_Q_G",
		    "D1_SHARE_Q_P",
		    "D1_SHARE_Q_I",
		    "D1_SHARE_Q_D",
		    "D1_UCENTER_G"
        };

        /// <summary>
        /// The timer stays null until the first Loaded event, which is why the Unloaded handler
        /// checks it before disabling it.
        /// </summary>
        private System.Timers.Timer tmrScadaUnit = null;
        /// <summary>
        /// The device is captured once on load and read by the timer callback. If the DataContext
        /// is not an LDeviceGensysCompact it stays null, and every tick then does nothing.
        /// </summary>
        LDeviceGensysCompact dev = null;

        public ActivePowerRegulationVW()
        {
            InitializeComponent();            
            // Loaded and Unloaded can fire more than once as the view leaves and re-enters the
            // visual tree, so the timer is started and stopped with them.
            this.Loaded += new RoutedEventHandler(ActivePowerRegulationVW_Loaded);
            this.Unloaded += new RoutedEventHandler(ActivePowerRegulationVW_Unloaded);
        }

        #region Load and Unload

        private void ActivePowerRegulationVW_Loaded(object sender, RoutedEventArgs e)
        {            
            dev = this.DataContext as LDeviceGensysCompact;
            InitTimer();
        }

        /// <summary>
        /// This only stops the ticks and does not dispose or clear the timer. The next Loaded event
        /// replaces it with a fresh instance from InitTimer.
        /// </summary>
        private void ActivePowerRegulationVW_Unloaded(object sender, RoutedEventArgs e3)
        {
            if(tmrScadaUnit != null)
                tmrScadaUnit.Enabled = false;
        }

        #endregion


        #region Timer methods

        private void InitTimer()
        {
            tmrScadaUnit = new System.Timers.Timer();
            tmrScadaUnit.Elapsed += new System.Timers.ElapsedEventHandler(OnTimedEvent);
            // The interval is 2000 ms, so while the timer is enabled one SCADA request goes out
            // every two seconds.
            tmrScadaUnit.Interval = 2000;
            tmrScadaUnit.Enabled = true;
        }

        /// <summary>
        /// No SynchronizingObject is set, so Elapsed is raised on a thread-pool thread.
        /// UpdateScadaData therefore runs off the UI thread.
        /// </summary>
        private void OnTimedEvent(object source, System.Timers.ElapsedEventArgs e)
        {
            UpdateScadaData(dev);
        }

        #endregion

        #region Update Display

        private void UpdateScadaData(LDeviceGensysCompact dev)
        {
            if (dev != null)
            {
                // While bloc_device is true the tick is skipped entirely, and the next tick tries
                // again.
                if (!dev.bloc_device)
                {
                    dev.DownloadData(LCommType.SCADA_ONE, DisplayVars);
                }
            }
        }
#endregion


        public static System.Collections.Generic.List<string> DisplayVars
        {
            get { return _displayVars; }
        }

        public static System.Collections.Generic.List<string> PageVars
        {
            get { return _pageVars; }
        }
        
        /// <summary>
        /// Keeps the PageVars names that the data set has an entry for, in PageVars order. For
        /// example, if the data lacks D1_FCENTER_G, the result holds 21 of the 22 names. The result
        /// is an empty list, never null, when nothing matches.
        /// </summary>
        public static System.Collections.Generic.List<string> DeleteVarsFromList(LDataGensysCompact data)
        {
            System.Collections.Generic.List<string> lstVar = new System.Collections.Generic.List<string>();
            foreach (string s in PageVars)
            {
                if (data[s] != null)
                    lstVar.Add(s);
            }

            return lstVar;
        }

        /// <summary>
        /// Builds a four-column string table: Name, Display, Value and Unit. It starts with one
        /// title row, then for each loop adds a translated header row followed by one row per
        /// variable present in device.Data. Missing variables are skipped, and the method returns
        /// null for a null device.
        /// </summary>
        public static DataTable GetPrintView(LDeviceGensysCompact device)
        {
            if (device == null)
                return null;

            DataTable dtTemp = new DataTable();
            dtTemp.Columns.Add("Name", System.Type.GetType("System.String"));
            dtTemp.Columns.Add("Display", System.Type.GetType("System.String"));
            dtTemp.Columns.Add("Value", System.Type.GetType("System.String"));
            dtTemp.Columns.Add("Unit", System.Type.GetType("System.String"));

            // The title row carries "h" in the Display column, while the section header rows below
            // leave that column empty.
            dtTemp.Rows.Add(new object[] { device.Lang["Control loops"].Value, "h", "", "" });

            #region Control loops kW

            //Active power control
            dtTemp.Rows.Add(new object[] { device.Lang["kW PID"].Value, "", "", "" });
            // The sections print in the order kW, frequency, kVAR, voltage, phase, which differs
            // from the order in PageVars.
            foreach (string item in _group2)
            {
                if (device.Data[item] != null)
                {
                    // Every listed entry must be an LVarParameter. Otherwise var is null and the
                    // next line throws.
                    LVarParameter var = device.Data[item] as LVarParameter;
                    // The parameter number goes into the Name column and its label into the
                    // Display column.
                    dtTemp.Rows.Add(new object[] { var.Num, var.Label, var.ValueFormatted, var.Unit.Label });
                }
            }
            #endregion

            #region Control loops frequency

            //Frequency PID
            dtTemp.Rows.Add(new object[] { device.Lang["Frequency PID"].Value, "", "", "" });
            foreach (string item in _group3)
            {
                if (device.Data[item] != null)
                {
                    LVarParameter var = device.Data[item] as LVarParameter;
                    dtTemp.Rows.Add(new object[] { var.Num, var.Label, var.ValueFormatted, var.Unit.Label });
                }
            }
            #endregion

            #region Control loops kVAR

            //kVAr PID
            dtTemp.Rows.Add(new object[] { device.Lang["kVAR PID"].Value, "", "", "" });
            foreach (string item in _group4)
            {
                if (device.Data[item] != null)
                {
                    LVarParameter var = device.Data[item] as LVarParameter;
                    dtTemp.Rows.Add(new object[] { var.Num, var.Label, var.ValueFormatted, var.Unit.Label });
                }
            }
            #endregion


            #region Control loops Voltage

            //Voltage PID
            dtTemp.Rows.Add(new object[] { device.Lang["Voltage PID"].Value, "", "", "" });
            foreach (string item in _group5)
            {
                if (device.Data[item] != null)
                {
                    LVarParameter var = device.Data[item] as LVarParameter;
                    dtTemp.Rows.Add(new object[] { var.Num, var.Label, var.ValueFormatted, var.Unit.Label });
                }
            }
            #endregion

            #region Control loops Phase matching

            //Phase matching
            dtTemp.Rows.Add(new object[] { device.Lang["Phase PID"].Value, "", "", "" });
            foreach (string item in _group6)
            {
                if (device.Data[item] != null)
                {
                    LVarParameter var = device.Data[item] as LVarParameter;
                    dtTemp.Rows.Add(new object[] { var.Num, var.Label, var.ValueFormatted, var.Unit.Label });
                }
            }
            #endregion

            return dtTemp;        
             

        }

        /// <summary>
        /// These are the active load-sharing entries, printed under the "kW PID" header.
        /// </summary>
        private static System.Collections.Generic.List<string> _group2 = new System.Collections.Generic.List<string>()
        { 
		    "D1_ILS_G",
		    "D1_ILS_P",
		    "D1_ILS_I",
		    "D1_ILS_D",
		    "D1_FCENTER_G"
        };

        /// <summary>
        /// These are the frequency loop entries, printed under "Frequency PID".
        /// </summary>
        private static System.Collections.Generic.List<string> _group3 = new System.Collections.Generic.List<string>()
        { 
		    "D1_FREQ_G",
		    "D1_FREQ_P",
		    "D1_FREQ_I",
		    "D1_FREQ_D"
        };

        /// <summary>
        /// These are the reactive-power entries, printed under "kVAR PID".
        /// </summary>
        private static System.Collections.Generic.List<string> _group4 = new System.Collections.Generic.List<string>()
        { 
		    "D1_SHARE_Q_G",
		    "D1_SHARE_Q_P",
		    "D1_SHARE_Q_I",
		    "D1_SHARE_Q_D",
		    "D1_UCENTER_G"
        };

        /// <summary>
        /// These are the voltage loop entries, printed under "Voltage PID".
        /// </summary>
        private static System.Collections.Generic.List<string> _group5 = new System.Collections.Generic.List<string>()
        { 
		    "D1_U_EQ_U_G",
		    "D1_U_EQ_U_P",
		    "D1_U_EQ_U_I",
		    "D1_U_EQ_U_D"
        };

        /// <summary>
        /// These are the phase-matching entries, printed under "Phase PID".
        /// </summary>
        private static System.Collections.Generic.List<string> _group6 = new System.Collections.Generic.List<string>()
        { 
		    "D1_PHASE_G",
		    "D1_PHASE_P",
		    "D1_PHASE_I",
		    "D1_PHASE_D"
        };

    }
}
