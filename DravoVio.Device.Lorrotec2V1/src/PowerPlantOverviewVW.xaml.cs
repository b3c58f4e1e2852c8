using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using DravoVio.Util;
using DravoVio.Device.Lorrotec2V1.Define;
using DravoVio.Widget;
using System.Windows.Media.Effects;

namespace DravoVio.Device.Lorrotec2V1.View
{
    /// <summary>
    /// Maps 0 to "Off" and every other value to "On" through the NotFound fallback.
    /// </summary>
    internal class LOptionStatusConverter : LNumberStringConverter
    {
        public LOptionStatusConverter()
        {
            // Off
            Add(0, "Off");
            NotFound = "On";
        }
    }
    /// <summary>
    /// Logique d'interaction pour PowerPlantOverviewVW.xaml
    /// </summary>
    public partial class PowerPlantOverviewVW : LViewLorrotec2
    {
        /// <summary>
        /// Upper bound on the number of gen-sets.
        /// </summary>
        private const int MAX_GEN = 32;

        static List<string> _pageVars = new List<string>
        {
            "D1_NB_GROUP", // number of gen-sets
            "D1_MY_GEN_NUMBER", // reference gen-set
            "D1_NBR_OF_BREAKER", // number of breakers (mains + 32 gen)
            "D1_MAINS_PARALLEL_MODE", // mains parallel mode
            "D1_MAINS_REGUL_MODE", // mains regulation mode
            "D1_SYNCHRO_DYN_STATIC", // synchronizer type
            "D1_DEADBUS_MODE",
            "D1_VOLTAGE_SCHEMA", // mains wiring
            "D1_VOLTAGE_CHECK_CTRL", // check phase rotation
            "D1_PF_SETPOINT", // PF setpoint
            "D1_BUS_KW_SETPOINT1", // island mode active power setpoint 1
            "D1_BUS_KW_SETPOINT2", // Base load mode active power setpoint 2
            "D1_GEN_KW_SETPOINT1", // Peak shaving/Grid support mode active power setpoint 1 (closed transition)
            "D1_GEN_KW_SETPOINT2", // Peak shaving/Grid support mode active power setpoint 2 (closed transition)
            "D1_TM_RETOUR_SECTEUR", // Closed transition timeout: Handover timer
            "D1_TM_NORMAL_EMERG" // Closed transition timeout: Parallel timer
        };

        static List<string> _group1 = new List<string>
        {
           "D1_NB_GROUP", // number of gen-sets
           "D1_MY_GEN_NUMBER", // reference gen-set
           "D1_NBR_OF_BREAKER", // number of breakers (mains + 32 gen)
           "D1_MAINS_PARALLEL_MODE", // mains parallel mode
           "D1_MAINS_REGUL_MODE", // mains regulation mode
           "D1_SYNCHRO_DYN_STATIC", // synchronizer type
           "D1_DEADBUS_MODE",
           "D1_VOLTAGE_SCHEMA", // mains wiring
           "D1_VOLTAGE_CHECK_CTRL", // check phase rotation
           "D1_PF_SETPOINT", // PF setpoint
           "D1_BUS_KW_SETPOINT1", // island mode active power setpoint 1
           "D1_BUS_KW_SETPOINT2", // Base load mode active power setpoint 2
           "D1_GEN_KW_SETPOINT1", // Peak shaving/Grid support mode active power setpoint 1 (closed transition)
           "D1_GEN_KW_SETPOINT2", // Peak shaving/Grid support mode active power setpoint 2 (closed transition)
           "D1_TM_RETOUR_SECTEUR", // Closed transition timeout: Handover timer
           "D1_TM_NORMAL_EMERG" // Closed transition timeout: Parallel timer
        };

        LDeviceLorrotec2 dev;

        public PowerPlantOverviewVW()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(PowerPlantOverviewVW_Loaded);
        }

        /// <summary>
        /// DataContext is read on Loaded instead of in the constructor, because binding sets it
        /// later.
        /// </summary>
        void PowerPlantOverviewVW_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            dev = DataContext as LDeviceLorrotec2;
            // Refreshes the gen-count dependent data once the device is known.
            dev.DeviceMAJNbGroup(true);
            // Sets the minimum on the control only, so at least one breaker can be chosen whatever
            // the variable's own range.
            D1_NBR_OF_BREAKER.Minimum = Convert.ToDouble(1);
        }

        public static List<string> PageVars(LDeviceLorrotec2 d)
        {
            List<string> vars = new List<string>();
            if (d == null) return null;
            foreach (string s in _pageVars)
                if (d.Data[s] != null) vars.Add(s);
            return vars;
        }

        /// <summary>
        /// Same layout as the other print views: an "h" heading row, a subheading row, then
        /// parameter rows in _group1 order.
        /// </summary>
        public static DataTable GetPrintView(LDeviceLorrotec2 d)
        {
            if (d == null) return null;
            DataTable dataTable = new DataTable();
            dataTable.Columns.Add("Name", Type.GetType("System.String"));
            dataTable.Columns.Add("Display", Type.GetType("System.String"));
            dataTable.Columns.Add("Value", Type.GetType("System.String"));
            dataTable.Columns.Add("Unit", Type.GetType("System.String"));

            dataTable.Rows.Add(new object[] { d.Lang["General power plant"].Value, "h", "", "" });
            dataTable.Rows.Add(new object[] { d.Lang["Power plant"].Value, "", "", "" });

            foreach (string s in _group1)
            {
                LVarParameter p = d.Data[s] as LVarParameter;
                if (p != null)
                    dataTable.Rows.Add(new object[] { p.Num, p.Label, p.ValueFormatted, p.Unit.Label });
            }

            return dataTable;
        }

        /// <summary>
        /// A GE/GE/GE layout needs at least two gen-sets, so both the count and its minimum are set
        /// to 2.
        /// </summary>
        private void GE_GE_GE_Click(object sender, RoutedEventArgs e)
        {
            dev = DataContext as LDeviceLorrotec2;
            LDataLorrotec2 data = dev.Data as LDataLorrotec2;
            //if application GE / GE / GE
            data["D1_NB_GROUP"].Value = 2;
            data.D1_NB_GROUP_Min = 2;

            dev.DeviceMAJNbGroup(true);
        }

        /// <summary>
        /// A GE/Mains layout has one gen-set, which is also the reference one.
        /// </summary>
        private void GE_Mains_Click(object sender, RoutedEventArgs e)
        {
            dev = DataContext as LDeviceLorrotec2;
            LDataLorrotec2 data = dev.Data as LDataLorrotec2;
            //if application GE / Mains 
            data["D1_MY_GEN_NUMBER"].Value = 1;
            data["D1_NB_GROUP"].Value = 1;

            dev.DeviceMAJNbGroup(true);
        }

        /// <summary>
        /// Keeps the reference gen-set number no higher than the gen-set count.
        /// </summary>
        private void D1_MY_GEN_NUMBER_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (D1_MY_GEN_NUMBER.Value > D1_NB_GROUP.Value)
            {
                D1_MY_GEN_NUMBER.Value = D1_NB_GROUP.Value;
            }
        }

        /// <summary>
        /// Clamps in the other direction: the count cannot drop below the reference gen-set number.
        /// </summary>
        private void D1_NB_GROUP_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            dev = DataContext as LDeviceLorrotec2;
            if (D1_NB_GROUP.Value < D1_MY_GEN_NUMBER.Value)
            {
                D1_NB_GROUP.Value = D1_MY_GEN_NUMBER.Value;
            }
            LDataLorrotec2 data = dev.Data as LDataLorrotec2;
            // Passes true here but false from the breaker handler, so the two trigger different
            // refreshes.
            dev.DeviceMAJNbGroup(true);
        }

        private void D1_MAINS_PARALLEL_MODE_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            dev = DataContext as LDeviceLorrotec2;
            LDataLorrotec2 data = dev.Data as LDataLorrotec2;
            data.MAJMainsParallelMode();
        }

        private void D1_SYNCHRO_DYN_STATIC_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            dev = DataContext as LDeviceLorrotec2;
            LDataLorrotec2 data = dev.Data as LDataLorrotec2;
            data.MAJSynchroDynStatic();
        }

        /// <summary>
        /// A change in breaker count refreshes gen-count dependent data with false.
        /// </summary>
        private void D1_NBR_OF_BREAKER_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            dev = DataContext as LDeviceLorrotec2;
            LDataLorrotec2 data = dev.Data as LDataLorrotec2;
            dev.DeviceMAJNbGroup(false);
        }
    }
}
