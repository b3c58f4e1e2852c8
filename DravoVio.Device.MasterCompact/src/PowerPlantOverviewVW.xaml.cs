/*
 * Code-behind for a WPF page that edits a device's power plant settings, plus a static export of
 * those settings as a printable table. Static name lists set which device variables the page uses
 * and how the print table groups them. GetPrintView walks four of these lists in order and adds a
 * titled header row before each section. Instance handlers react to combo box changes by enabling
 * or disabling the bus and generator kW setpoint controls. The Loaded handler re-applies the same
 * selection rules from the combo boxes' current indices.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using DravoVio.Device.MasterCompact.ViewModel;
using DravoVio.Util;

namespace DravoVio.Device.MasterCompact.View
{
    #region "Converter"

    /// <summary>
    /// Shows an option's status: 0 is added as "Off" and NotFound is set to "On"; all set-up
    /// happens in the constructor.
    /// </summary>
    class LOptionStatusConverter : LNumberStringConverter
    {
        public LOptionStatusConverter()
            : base()
        {
            base.Add(0, "Off");
            base.NotFound = "On";
        }
    }
    #endregion

    public partial class PowerPlantOverviewVW : LViewGensysCompact
    {
        private const int MAX_GEN = 32;
        /// <summary>
        /// Last non-null value accepted by the voltage check combo box. It starts at 0, so a null
        /// selection before any valid one restores 0.
        /// </summary>
        private int D1_VOLTAGE_CHECK_CTRL_oldValue = 0;

        /// <summary>
        /// Rows of the "Power plant" section of the print table, printed in this order.
        /// </summary>
        private static List<string> _group1 = new List<string>()
        {
            "D1_NB_GROUP",
            "D1_MY_GEN_NUMBER",
            "D1_MASTER_QUANTITY",
            "D1_MA_GRAPPE_DE_BASE",
            "D1_MA_GRAPPE_DE_BASE_B",
            "D1_TEST_MODE",
            "D1_MAINS_PARALLEL_MODE",
            "D1_MAINS_REGUL_MODE",
            "D1_VOLTAGE_SCHEMA",
            "D1_VOLTAGE_CHECK_CTRL",
            "D1_PF_SETPOINT",
            "D1_INHIB_RS_MASTER"
        };

        /// <summary>
        /// Rows of the "Mode" section. D1_TEST_MODE is also in _group1, so it prints in both
        /// sections when the device has it.
        /// </summary>
        private static List<string> _group2 = new List<string>()
        {
            "D1_POWER_UP_MODE",
            "D1_TEST_MODE",
            "D1_TMR_REMOTE_START",
            "D1_ENABLE_TIMER_TEST",
            "D1_TIMER_TEST_CONFIG"
        };

        /// <summary>
        /// Rows of the "Permanent mode" section.
        /// </summary>
        private static List<string> _group3 = new List<string>()
        {
            "D1_BUS_KW_SETPOINT1",
            "D1_GEN_KW_SETPOINT1"
        };

        /// <summary>
        /// Rows of the "Mains timers" section.
        /// </summary>
        private static List<string> _group4 = new List<string>()
        {
            "D1_TM_RETOUR_SECTEUR",
            "D1_TM_NORMAL_EMERG",
        };

        /// <summary>
        /// Every variable the page shows. D1_MAINS_NOMINAL_FREQUENCY and D1_LOAD_RAMP belong to no
        /// print group, and D1_TEST_MODE is listed twice.
        /// </summary>
        private static List<string> _pageVars = new List<string>()
        {
            "D1_NB_GROUP",
            "D1_MY_GEN_NUMBER",
            "D1_MASTER_QUANTITY",
            "D1_MA_GRAPPE_DE_BASE",
            "D1_MA_GRAPPE_DE_BASE_B",
            "D1_TEST_MODE",
            "D1_MAINS_PARALLEL_MODE",
            "D1_MAINS_REGUL_MODE",
            "D1_VOLTAGE_SCHEMA",
            "D1_VOLTAGE_CHECK_CTRL",
            "D1_PF_SETPOINT",
            "D1_INHIB_RS_MASTER",
            "D1_MAINS_NOMINAL_FREQUENCY",
            "D1_LOAD_RAMP",
            "D1_POWER_UP_MODE",
            "D1_TEST_MODE",
            "D1_TMR_REMOTE_START",
            "D1_ENABLE_TIMER_TEST",
            "D1_TIMER_TEST_CONFIG",
            "D1_BUS_KW_SETPOINT1",
            "D1_GEN_KW_SETPOINT1",
            "D1_TM_RETOUR_SECTEUR",
            "D1_TM_NORMAL_EMERG",
        };

        /// <summary>
        /// Returns the same list instance, not a copy, so changes made by a caller affect this
        /// class.
        /// </summary>
        public static List<string> PageVars
        {
            get { return _pageVars; }
        }

        /// <summary>
        /// Collects, in _pageVars order, each name whose entry in data is non-null; nothing is
        /// removed from data or from the list. Because D1_TEST_MODE is listed twice, it appears
        /// twice in the result when present. If data has none of the names, the result is an empty
        /// list.
        /// </summary>
        public static List<string> DeleteVarsFromList(LDataGensysCompact data)
        {
            List<string> dels = new List<string>();

            foreach (string str in _pageVars)
            {
                if (data[str] != null)
                {
                    dels.Add(str);
                }
            }
            return dels;
        }

        /// <summary>
        /// Builds a four-column string table (Name, Display, Value, Unit). A null device gives
        /// null, not an empty table. Each section is a header row with a translated title in Name,
        /// followed by one row per variable the device has.
        /// </summary>
        public static DataTable GetPrintView(LDeviceGensysCompact device)
        {
            if (device == null)
            {
                return null;
            }

           DataTable tableData = new DataTable();
           tableData.Columns.Add("Name", System.Type.GetType("System.String"));
           tableData.Columns.Add("Display", System.Type.GetType("System.String"));
           tableData.Columns.Add("Value", System.Type.GetType("System.String"));
           tableData.Columns.Add("Unit", System.Type.GetType("System.String"));

           // Only this first header row puts "h" in the Display column; the other section headers
           // leave it empty.
           tableData.Rows.Add(new object[] { device.Lang["General power plant"].Value, "h", "", ""});
           tableData.Rows.Add(new object[] { device.Lang["Power plant"].Value, "", "", "" });
           LVarParameter var = null;
           foreach (string str in _group1)
           {
               // Names missing from the device data are skipped, so a section can end up with only
               // its header row.
               if (device.Data[str] != null)
               {
                   var = device.Data[str] as LVarParameter;
                   // A variable row holds its Num, Label, formatted value and unit label, in the
                   // Name, Display, Value and Unit columns.
                   tableData.Rows.Add(new object[] { var.Num, var.Label, var.ValueFormatted, var.Unit.Label });
               }
           }

           tableData.Rows.Add(new object[] { device.Lang["Mode"].Value, "", "", "" });
           LVarParameter var2 = null;
           foreach (string str in _group2)
           {
               if (device.Data[str] != null)
               {
                   var2 = device.Data[str] as LVarParameter;
                   tableData.Rows.Add(new object[] { var2.Num, var2.Label, var2.ValueFormatted, var2.Unit.Label });
               }
           }

           tableData.Rows.Add(new object[] { device.Lang["Permanent mode"].Value, "", "", "" });
           LVarParameter var3 = null;
           foreach (string str in _group3)
           {
               if (device.Data[str] != null)
               {
                   var3 = device.Data[str] as LVarParameter;
                   tableData.Rows.Add(new object[] { var3.Num, var3.Label, var3.ValueFormatted, var3.Unit.Label });
               }
           }

           tableData.Rows.Add(new object[] { device.Lang["Mains timers"].Value, "", "", "" });
           LVarParameter var4 = null;
           foreach (string str in _group4)
           {
               if (device.Data[str] != null)
               {
                   var4 = device.Data[str] as LVarParameter;
                   tableData.Rows.Add(new object[] { var4.Num, var4.Label, var4.ValueFormatted, var4.Unit.Label });
               }
           }

           return tableData;
        }

        /// <summary>
        /// Hooks Loaded so that the setpoint enable state is set up from the bound combo values
        /// once the view is loaded.
        /// </summary>
        public PowerPlantOverviewVW()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(PowerPlantOverviewVW_Loaded);
        }

        void PowerPlantOverviewVW_Loaded(object sender, RoutedEventArgs e)
        {
            // Does nothing unless the DataContext is an LDeviceGensysCompact.
            LDeviceGensysCompact device = this.DataContext as LDeviceGensysCompact;
            if (device == null)
            {
                return;
            }

            // Only parallel mode index 2 brings regulation mode into play. Regulation index 0 then
            // enables the bus kW setpoint and index 1 the generator kW setpoint. Any other
            // combination leaves the controls as they are.
            if (D1_MAINS_PARALLEL_MODE_CBOX.SelectedIndex == 2)
            {
                if(D1_MAINS_REGUL_MODE_CBOX.SelectedIndex == 0)
                {                  
                    PeakShavingSelected();
                }
                else if(D1_MAINS_REGUL_MODE_CBOX.SelectedIndex == 1)
                {
                    BaseLoadSelected();
                }
            }
        }


        private void D1_MASTER_QUANTITY_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Ties the upper bound of the generator number to the master quantity. For example, a
            // quantity of 4 caps D1_MY_GEN_NUMBER at 4.
            D1_MY_GEN_NUMBER.Maximum = D1_MASTER_QUANTITY.Value;
        }

        private void D1_MAINS_PARALLEL_MODE_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox com = sender as ComboBox;

            if (com == null)
            {
                return;
            }
            
            // Assumes the DataContext is an LDeviceGensysCompact with a DeviceVM workspace; only
            // the device is used below.
            LDeviceGensysCompact device = this.DataContext as LDeviceGensysCompact;
            LDataGensysCompact data = device.Data as LDataGensysCompact;
            DeviceVM vm = device.Appearance.MainWorkspace as DeviceVM;
            DeviceNavGensysCompact devType = vm.DeviceConfig.DeviceNav as DeviceNavGensysCompact;
            DeviceNavGensysCompact devTypeScada = vm.DeviceScada.DeviceNav as DeviceNavGensysCompact;

            // Both branches refresh the disabled menu, so every selection change updates it.
            if (com.SelectedIndex == 0)
            {
                device.UpdateDisabledMenu();
            }
            else
            {            
                device.UpdateDisabledMenu();
            }

            // Index 2 enables the regulation mode combo box and its label. Any other index
            // disables them and turns off both setpoint groups, so no stale setpoint stays
            // editable.
            if (com.SelectedIndex == 2)
            {
                D1_MAINS_REGUL_MODE_CBOX.IsEnabled = true;
                D1_MAINS_REGUL_MODE_DSP.IsEnabled = true;             
            }
            else
            {
                D1_MAINS_REGUL_MODE_CBOX.IsEnabled = false;
                D1_MAINS_REGUL_MODE_DSP.IsEnabled = false;
                RegulModeDisableAll();
            }

        }

        private void D1_MAINS_REGUL_MODE_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            ComboBox com = sender as ComboBox;

            // Ignores changes while the combo box is not visible.
            if (com == null || !com.IsVisible)
            {
                return;
            }

            if (com.SelectedIndex == 0)
            {
                PeakShavingSelected();
            }
            else if (com.SelectedIndex == 1)
            {
                BaseLoadSelected();
            }
        }

        /// <summary>
        /// When the regulation combo box becomes disabled, or the sender is not a ComboBox, both
        /// setpoint groups are turned off. When it becomes enabled, its current selection is
        /// applied again, so the matching setpoint group comes back.
        /// </summary>
        private void D1_MAINS_REGUL_MODE_EnableChanged(object sender, DependencyPropertyChangedEventArgs e)
        {

            ComboBox com = sender as ComboBox;

            if (com == null || !com.IsEnabled)
            {
                RegulModeDisableAll();
                return;
            }

            if (com.SelectedIndex == 0)
            {
                PeakShavingSelected();
            }
            else if (com.SelectedIndex == 1)
            {
                BaseLoadSelected();
            }
        }

        /// <summary>
        /// Peak shaving: turns on the bus kW setpoint's label, numeric editor and unit, and turns
        /// off the generator kW ones. BaseLoadSelected does the reverse, so at most one group is
        /// editable.
        /// </summary>
        private void PeakShavingSelected()
        {
            LDeviceGensysCompact device = this.DataContext as LDeviceGensysCompact;

            D1_BUS_KW_SETPOINT1_DSP.IsEnabled = true;
            this.D1_BUS_KW_SETPOINT1_NUP.IsEnabled = true;
            D1_BUS_KW_SETPOINT1_UDSP.IsEnabled = true;

            D1_GEN_KW_SETPOINT1_DSP.IsEnabled = false;
            this.D1_GEN_KW_SETPOINT1_NUP.IsEnabled = false;
            D1_GEN_KW_SETPOINT1_UDSP.IsEnabled = false;
                       
        }

        /// <summary>
        /// Base load: the generator kW setpoint controls become editable and the bus kW ones are
        /// turned off.
        /// </summary>
        private void BaseLoadSelected()
        {
            LDeviceGensysCompact device = this.DataContext as LDeviceGensysCompact;

            D1_GEN_KW_SETPOINT1_DSP.IsEnabled = true;
            this.D1_GEN_KW_SETPOINT1_NUP.IsEnabled = true;
            D1_GEN_KW_SETPOINT1_UDSP.IsEnabled = true;

            D1_BUS_KW_SETPOINT1_DSP.IsEnabled = false;
            this.D1_BUS_KW_SETPOINT1_NUP.IsEnabled = false;
            D1_BUS_KW_SETPOINT1_UDSP.IsEnabled = false;
        }

        /// <summary>
        /// Turns off both setpoint groups, for when regulation mode does not apply.
        /// </summary>
        private void RegulModeDisableAll()
        {
            D1_GEN_KW_SETPOINT1_DSP.IsEnabled = false;
            this.D1_GEN_KW_SETPOINT1_NUP.IsEnabled = false;
            D1_GEN_KW_SETPOINT1_UDSP.IsEnabled = false;

            D1_BUS_KW_SETPOINT1_DSP.IsEnabled = false;
            this.D1_BUS_KW_SETPOINT1_NUP.IsEnabled = false;
            D1_BUS_KW_SETPOINT1_UDSP.IsEnabled = false;
        }

        #region "VOLTAGE"

        private void D1_VOLTAGE_CHECK_CTRL_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox com = sender as ComboBox;

            // A null selection is replaced by the last accepted value, so the box never stays
            // empty. Setting SelectedValue can raise this handler again with that value.
            if (com.SelectedValue == null)
            {
                com.SelectedValue = D1_VOLTAGE_CHECK_CTRL_oldValue;
                return;
            }

            // Convert.ToInt32 throws if the selected value is not convertible to an integer.
            D1_VOLTAGE_CHECK_CTRL_oldValue = Convert.ToInt32(com.SelectedValue);           
        }

        private void D1_VOLTAGE_SCHEMA_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox com = sender as ComboBox;

            // Voltage schema index 0 disables the voltage check control and its label; any other
            // index enables them.
            if (com.SelectedIndex == 0)
            {
                this.D1_VOLTAGE_CHECK_CTRL_DSP.IsEnabled = false;
                this.D1_VOLTAGE_CHECK_CTRL_CBOX.IsEnabled = false;
            }
            else
            {
                this.D1_VOLTAGE_CHECK_CTRL_DSP.IsEnabled = true;
                this.D1_VOLTAGE_CHECK_CTRL_CBOX.IsEnabled = true;
            }
        }

        #endregion

        private void D1_SYNCHRO_DYN_STATIC_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            LDeviceGensysCompact device = this.DataContext as LDeviceGensysCompact;
            LDataGensysCompact data = device.Data as LDataGensysCompact;
        }

        #region "TEST TIMER"

        private void TestTimerChecked(object sender, RoutedEventArgs e)
        {
            LDeviceGensysCompact device = this.DataContext as LDeviceGensysCompact;
            LDataGensysCompact data = device.Data as LDataGensysCompact;
        }

        private void TestTimerUnchecked(object sender, RoutedEventArgs e)
        {
            LDeviceGensysCompact device = this.DataContext as LDeviceGensysCompact;
            LDataGensysCompact data = device.Data as LDataGensysCompact;
        }

        private void TestMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            LDeviceGensysCompact device = this.DataContext as LDeviceGensysCompact;
            LDataGensysCompact data = device.Data as LDataGensysCompact;

            // Only a master device updates the remote start timer when the test mode changes; on
            // other devices the change has no effect here.
            if (device.IsMaster)
            {
                data.MAJRemoteStartTimer();
            }
        }

        #endregion
    }
}
