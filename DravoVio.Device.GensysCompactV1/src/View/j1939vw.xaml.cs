/*
 * Code-behind for the main J1939 engine page: while loaded it refreshes a long list of engine
 * measurements every two seconds, and it can render the same list as a printable table. Loaded
 * takes the device from DataContext, requests the engine model value once, then starts the timer.
 * Each tick calls DownloadData with PageVars unless bloc_device is set. Unloaded only turns the
 * timer off. GetPrintView is static and reads d.Data without touching the timer.
 */
using DravoVio.Device.GensysCompactV1.Define;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Timers;

namespace DravoVio.Device.GensysCompactV1.View {
    /// <summary>
    /// J1939
    /// </summary>
    public partial class J1939VW : LViewGensysCompact {
        /// <summary>
        /// Stays null when Loaded finds no device, which is why Unloaded checks it before
        /// disabling.
        /// </summary>
        private System.Timers.Timer tmrScadaUnit;
        /// <summary>
        /// Captured in Loaded and read by every timer tick.
        /// </summary>
        private LDeviceGensysCompact dev;

        public J1939VW() {
            InitializeComponent();
            this.Loaded += J1939VW_Loaded;
            this.Unloaded += J1939VW_Unloaded;
        }

        private void J1939VW_Loaded(object sender, RoutedEventArgs e) {
            // A DataContext that is not an LDeviceGensysCompact gives null here, and the view then
            // neither downloads nor polls.
            dev = this.DataContext as LDeviceGensysCompact;

            
            if (dev != null) {
                // A one-time request for the engine model, separate from the periodic SCADA list
                // below.
                dev.DownloadDataCurrentValues("D1_J1939_ENGINE_MODEL");
                
                InitScadaTimer();
            }
        }
        private void J1939VW_Unloaded(object sender, RoutedEventArgs e) {
            if(tmrScadaUnit != null) {
                tmrScadaUnit.Enabled = false;
            }
        }

        private void InitScadaTimer() {

            tmrScadaUnit = new System.Timers.Timer();
            tmrScadaUnit.Elapsed += new ElapsedEventHandler(OnTimedEvent);
            // Interval is in milliseconds, so one poll every 2 s. Elapsed fires on a thread-pool
            // thread because no SynchronizingObject is set.
            tmrScadaUnit.Interval = 2000;
            tmrScadaUnit.Enabled = true;
        }

        private void OnTimedEvent(Object source, ElapsedEventArgs e) {
            // Passes the field at tick time, so the tick uses the device stored by the latest
            // Loaded.
            UpdateScadaData(dev);
        }

        void UpdateScadaData(LDeviceGensysCompact dev) {
            // While bloc_device is true, ticks download nothing. Polling resumes by itself once
            // the flag clears.
            if (dev != null && dev.bloc_device == false) {
                dev.DownloadData(LCommType.SCADA_ONE, PageVars);
            }
        }

        #region Static

        /// <summary>
        /// Engine hours, trip fuel and total fuel appear as LSB/MSB pairs. Both halves are in this
        /// one list, so a single DownloadData call refreshes them together.
        /// </summary>
        private static List<String> _pageVars = new List<String>() { 

   
"D1_J1939_ACC_PEDAL_POS",
"D1_J1939_LOAD_C_SPEED",
"D1_J1939_DD_TORQUE",
"D1_J1939_ACTUAL_TORQUE",
"D1_J1939_PERCENT_TORQUE",

"D1_J1939_INTAKE_MANIFOLD_ABS_PRESS",
"D1_J1939_TEMP_RIGHT_MANIFOLD",
"D1_J1939_TEMP_LEFT_MANIFOLD",

"D1_J1939_FUEL_PRESSURE",
"D1_J1939_AUX_PRESSURE1",
"D1_J1939_AUX_PRESSURE2",
"D1_J1939_PREFILTER_OIL_PRESS",
"D1_J1939_INS_ESTIMATED_BRAKE_PW",


"D1_J1939_ECU_TEMPERATURE",
"D1_J1939_TWINDING1",
"D1_J1939_TWINDING2",
"D1_J1939_TWINDING3",
"D1_J1939_TRIP_FUEL_GASEOUS_LSB",
"D1_J1939_TRIP_FUEL_GASEOUS_MSB",
"D1_J1939_TOTAL_FUEL_GASEOUS_LSB",
"D1_J1939_TOTAL_FUEL_GASEOUS_MSB",
"D1_J1939_ENGINE_RATED_POWER",
"D1_J1939_ENGINE_RATED_SPEED",
"D1_J1939_FAULTS",

"D1_J1939_INJECTOR_RAIL_PRESSURE",
"D1_J1939_NOMINAL_FRICTION",

"D1_J1939_DESIRED_SPEED",
"D1_J1939_ENGINE_HOURS_LSB",
"D1_J1939_ENGINE_HOURS_MSB",
"D1_J1939_ENGINE_TRIP_FUEL_LSB",
"D1_J1939_ENGINE_TRIP_FUEL_MSB",
"D1_J1939_ENGINE_TOTAL_FUEL_LSB",
"D1_J1939_ENGINE_TOTAL_FUEL_MSB",

"D1_J1939_FUEL_TEMPERATURE",
"D1_J1939_OIL_TEMPERATURE",
"D1_J1939_TURBO_OIL_TEMP",
"D1_J1939_INTERCOOL_TEMP",

"D1_J1939_FUEL_DEL_PRESS",
"D1_J1939_EXT_CRANKCASE_PRESS",

"D1_J1939_OIL_LEVEL",
"D1_J1939_CRANK_CASE_PRESS",
"D1_J1939_COOL_PRESSURE",
"D1_J1939_COOL_LEVEL",

"D1_J1939_FUEL_RATE",
"D1_J1939_INS_FUEL_ECONOMY",

"D1_J1939_ATMOSPHERIC_PRESSURE",
"D1_J1939_AMBIENT_AIR_TEMP",
"D1_J1939_INLET_TEMPERATURE",
"D1_J1939_PARTICULATE_TRAP_INTLET",

"D1_J1939_BOOST_PRESSURE",
"D1_J1939_CHARGE_AIR_TEMP",
"D1_J1939_AIR_INTLET_PRESSURE",
"D1_J1939_AIR_FILTER_DIFF",

"D1_J1939_EXHAUST_GAS_TEMP",
"D1_J1939_COOL_FILTER_DIFF",
	        
"D1_J1939_BATTERY_POTENTIAL",
"D1_J1939_KEY_BATTERY_POTENTIAL",

"D1_J1939_OIL_FILTER_DIFF_PRESS",
"D1_J1939_WATER_IN_FUEL",

"D1_J1939_IDLE_SPEED",
"D1_J1939_MAX_SPEED",
"D1_J1939_MTU_ERROR_CODE"
        };


        /// <summary>
        /// Duplicates _pageVars for printing. Add a name to both lists if it must be both polled
        /// and printed.
        /// </summary>
        private static List<String> _page1 = new List<String>() {

         
"D1_J1939_ACC_PEDAL_POS",
"D1_J1939_LOAD_C_SPEED",
"D1_J1939_DD_TORQUE",
"D1_J1939_ACTUAL_TORQUE",
"D1_J1939_PERCENT_TORQUE",

"D1_J1939_INTAKE_MANIFOLD_ABS_PRESS",
"D1_J1939_TEMP_RIGHT_MANIFOLD",
"D1_J1939_TEMP_LEFT_MANIFOLD",

"D1_J1939_FUEL_PRESSURE",
"D1_J1939_AUX_PRESSURE1",
"D1_J1939_AUX_PRESSURE2",
"D1_J1939_PREFILTER_OIL_PRESS",
"D1_J1939_INS_ESTIMATED_BRAKE_PW",


"D1_J1939_ECU_TEMPERATURE",
"D1_J1939_TWINDING1",
"D1_J1939_TWINDING2",
"D1_J1939_TWINDING3",
"D1_J1939_TRIP_FUEL_GASEOUS_LSB",
"D1_J1939_TRIP_FUEL_GASEOUS_MSB",
"D1_J1939_TOTAL_FUEL_GASEOUS_LSB",
"D1_J1939_TOTAL_FUEL_GASEOUS_MSB",
"D1_J1939_ENGINE_RATED_POWER",
"D1_J1939_ENGINE_RATED_SPEED",
"D1_J1939_FAULTS",

"D1_J1939_INJECTOR_RAIL_PRESSURE",
"D1_J1939_NOMINAL_FRICTION",

"D1_J1939_DESIRED_SPEED",
"D1_J1939_ENGINE_HOURS_LSB",
"D1_J1939_ENGINE_HOURS_MSB",
"D1_J1939_ENGINE_TRIP_FUEL_LSB",
"D1_J1939_ENGINE_TRIP_FUEL_MSB",
"D1_J1939_ENGINE_TOTAL_FUEL_LSB",
"D1_J1939_ENGINE_TOTAL_FUEL_MSB",

"D1_J1939_FUEL_TEMPERATURE",
"D1_J1939_OIL_TEMPERATURE",
"D1_J1939_TURBO_OIL_TEMP",
"D1_J1939_INTERCOOL_TEMP",

"D1_J1939_FUEL_DEL_PRESS",
"D1_J1939_EXT_CRANKCASE_PRESS",

"D1_J1939_OIL_LEVEL",
"D1_J1939_CRANK_CASE_PRESS",
"D1_J1939_COOL_PRESSURE",
"D1_J1939_COOL_LEVEL",

"D1_J1939_FUEL_RATE",
"D1_J1939_INS_FUEL_ECONOMY",

"D1_J1939_ATMOSPHERIC_PRESSURE",
"D1_J1939_AMBIENT_AIR_TEMP",
"D1_J1939_INLET_TEMPERATURE",
"D1_J1939_PARTICULATE_TRAP_INTLET",

"D1_J1939_BOOST_PRESSURE",
"D1_J1939_CHARGE_AIR_TEMP",
"D1_J1939_AIR_INTLET_PRESSURE",
"D1_J1939_AIR_FILTER_DIFF",

"D1_J1939_EXHAUST_GAS_TEMP",
"D1_J1939_COOL_FILTER_DIFF",
	        
"D1_J1939_BATTERY_POTENTIAL",
"D1_J1939_KEY_BATTERY_POTENTIAL",

"D1_J1939_OIL_FILTER_DIFF_PRESS",
"D1_J1939_WATER_IN_FUEL",

"D1_J1939_IDLE_SPEED",
"D1_J1939_MAX_SPEED",
"D1_J1939_MTU_ERROR_CODE"

        };




        /// <summary>
        /// Returns page view variables used in this page view.
        /// </summary>     
        public static List<String> PageVars { get { return _pageVars; } }

        /// <summary>
        /// Returns null for a null device. Otherwise it returns a table of four string columns:
        /// Name, Display, Value and Unit.
        /// </summary>
        public static DataTable GetPrintView(LDeviceGensysCompact d) {
            if (d == null)
                return null;

            DataTable table = new DataTable();

            table.Columns.Add("Name", System.Type.GetType("System.String"));
            table.Columns.Add("Display", System.Type.GetType("System.String"));
            table.Columns.Add("Value", System.Type.GetType("System.String"));
            table.Columns.Add("Unit", System.Type.GetType("System.String"));



            // Two heading rows lead the table, and only the first puts "h" in its Display column.
            table.Rows.Add(d.Lang["J1939"].Value, "h", "", "");
            table.Rows.Add(d.Lang["J1939"].Value, "", "", "");


            LVarParameter v;

            //General
            foreach (String paramVar in _page1) {
                // Each name must map to an LVarParameter in d.Data. A missing name leaves v null,
                // and the next line throws without being caught here.
                v = d.Data[paramVar] as LVarParameter;
                table.Rows.Add(v.Num, v.Label, v.ValueFormatted, v.Unit.Label);
            }



            return table;
        }
        #endregion
    }
}
