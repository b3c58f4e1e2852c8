/*
 * Code-behind for a WPF power plant overview page bound to an LDeviceLorrotec2 device. On load and
 * on most control changes it reads the device from DataContext and then calls DeviceMAJNbGroup or
 * an LDataLorrotec2 update method, so the data object does the recalculation. The static helpers
 * use two identical lists of variable names: PageVars reports which of them exist in a device's
 * Data, and GetPrintView builds a four-column string table for printing.
 */
using DravoVio.Util;
using DravoVio.Widget;
using DravoVio.Device.Lorrotec2V1;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;

namespace DravoVio.Device.Lorrotec2V2.View
{
    /// <summary>
    /// Logique d'interaction pour PowerPlantOverviewVW.xaml
    /// </summary>
    public partial class PowerPlantOverviewVW : LViewLorrotec2
    {
        LDeviceLorrotec2 dev;

        const int MAX_GEN = 32;

        public PowerPlantOverviewVW()
        {
            InitializeComponent();
            this.Loaded += PowerPlantOverviewVW_Loaded;
        }

        void PowerPlantOverviewVW_Loaded(object sender, RoutedEventArgs e)
        {
            // The handler assumes the DataContext is an LDeviceLorrotec2; any other type leaves dev
            // null and the next call throws.
            dev  = this.DataContext as LDeviceLorrotec2;
            // Called with true here and in the group-count handlers. The breaker-count handler
            // passes false instead.
            dev.DeviceMAJNbGroup(true);

            // Sets the lower bound of the breaker-count control to 1, so the control cannot be
            // moved below one breaker.
            D1_NBR_OF_BREAKER.Minimum = Convert.ToDouble(1);
        }


        #region Page Declaration
        static List<string> _pageVars = new List<string>
        {
            "D1_NB_GROUP",
            "D1_MY_GEN_NUMBER",
            "D1_NBR_OF_BREAKER",
            "D1_MAINS_PARALLEL_MODE",
            "D1_MAINS_REGUL_MODE",
            "D1_SYNCHRO_DYN_STATIC",
            "D1_DEADBUS_MODE",
            "D1_VOLTAGE_SCHEMA",
            "D1_VOLTAGE_CHECK_CTRL",
            "D1_PF_SETPOINT",
            "D1_BUS_KW_SETPOINT1",
            "D1_BUS_KW_SETPOINT2",
            "D1_GEN_KW_SETPOINT1",
            "D1_GEN_KW_SETPOINT2",
            "D1_TM_RETOUR_SECTEUR",
            "D1_TM_NORMAL_EMERG"
        };

        static List<string> _group1 = new List<string>
        {
            "D1_NB_GROUP",
            "D1_MY_GEN_NUMBER",
            "D1_NBR_OF_BREAKER",
            "D1_MAINS_PARALLEL_MODE",
            "D1_MAINS_REGUL_MODE",
            "D1_SYNCHRO_DYN_STATIC",
            "D1_DEADBUS_MODE",
            "D1_VOLTAGE_SCHEMA",
            "D1_VOLTAGE_CHECK_CTRL",
            "D1_PF_SETPOINT",
            "D1_BUS_KW_SETPOINT1",
            "D1_BUS_KW_SETPOINT2",
            "D1_GEN_KW_SETPOINT1",
            "D1_GEN_KW_SETPOINT2",
            "D1_TM_RETOUR_SECTEUR",
            "D1_TM_NORMAL_EMERG"
        };
        #endregion

        public static List<string> PageVars(LDeviceLorrotec2 d)
        {
            List<string> ret = new List<string>();
            // A null device yields null rather than an empty list, so callers must handle both.
            // Names whose Data lookup returns null are dropped, and the rest keep their _pageVars
            // order.
            if (d == null) return null;

            foreach (string s in _pageVars)
            {
                if (d.Data[s] != null)
                {
                    ret.Add(s);
                }
            }
            return ret;
        }

        public static DataTable GetPrintView(LDeviceLorrotec2 d)
        {
            if (d == null) return null;

            DataTable dt = new DataTable();
            dt.Columns.Add("Name", Type.GetType("System.String"));
            dt.Columns.Add("Display", Type.GetType("System.String"));
            dt.Columns.Add("Value", Type.GetType("System.String"));
            dt.Columns.Add("Unit", Type.GetType("System.String"));
            // These two title rows come before the parameter rows and leave Value and Unit empty.
            // Only the first one puts "h" in the Display column.
            dt.Rows.Add(d.Lang["General power plant"].Value, "h", "", "");
            dt.Rows.Add(d.Lang["Power plant"].Value, "", "", "");
            LVarParameter x;
            foreach (string s in _group1)
            {
                // Entries that are missing or are not LVarParameter are skipped without a row.
                // Each row reads x.Unit.Label, so a parameter with a null Unit would throw here.
                if ((x = d.Data[s] as LVarParameter) != null)
                {
                    dt.Rows.Add(x.Num, x.Label, x.ValueFormatted, x.Unit.Label);
                }
            }
            return dt;
        }

        private void GE_GE_GE_Click(object sender, RoutedEventArgs e)
        {
            dev = this.DataContext as LDeviceLorrotec2;
            LDataLorrotec2 dat = dev.Data as LDataLorrotec2;
            // Sets the group count to 2 and raises its minimum to 2 before the refresh, so the
            // refresh sees the new count.
            dat["D1_NB_GROUP"].Value = 2;
            dat.D1_NB_GROUP_Min = 2;

            dev.DeviceMAJNbGroup(true);
        }

        private void GE_Mains_Click(object sender, RoutedEventArgs e)
        {
            dev = this.DataContext as LDeviceLorrotec2;
            LDataLorrotec2 dat = dev.Data as LDataLorrotec2;
            // Sets the own generator number and the group count to 1 together, which keeps the
            // generator number within the new count before the refresh.
            dat["D1_MY_GEN_NUMBER"].Value = 1;

            dat["D1_NB_GROUP"].Value = 1;


            dev.DeviceMAJNbGroup(true);
        }

        private void D1_NB_GROUP_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            dev = this.DataContext as LDeviceLorrotec2;
            // Keeps the own generator number within the group count, so with D1_NB_GROUP at 3 the
            // D1_MY_GEN_NUMBER control can go no higher than 3.
            D1_MY_GEN_NUMBER.Maximum = D1_NB_GROUP.Value;

            LDataLorrotec2 dat = dev.Data as LDataLorrotec2;

            dev.DeviceMAJNbGroup(true);
        }

        private void D1_MAINS_PARALLEL_MODE_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            dev = this.DataContext as LDeviceLorrotec2;
            LDataLorrotec2 dat = dev.Data as LDataLorrotec2;
            // Leaves the dependent settings for the new parallel mode to the data object.
            dat.MAJMainsParallelMode();
        }

        private void D1_SYNCHRO_DYN_STATIC_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            dev = this.DataContext as LDeviceLorrotec2;
            LDataLorrotec2 dat = dev.Data as LDataLorrotec2;
            dat.MAJSynchroDynStatic();
        }

        private void D1_NBR_OF_BREAKER_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            dev = this.DataContext as LDeviceLorrotec2;
            LDataLorrotec2 dat = dev.Data as LDataLorrotec2;
            dev.DeviceMAJNbGroup(false);

        }
    }

    /// <summary>
    /// Shows 0 as "Off" and sets NotFound to "On" for the converter's other values.
    /// </summary>
    internal class LOptionStatusConverter : LNumberStringConverter
    {
        public LOptionStatusConverter()
        {
            this.Add(0, "Off");
            this.NotFound = "On";
        }
    }
}
