/*
 * Adapts a power plant settings page to the device bound as its DataContext and keeps dependent
 * controls in step with the user's choices. On load it hides grid rows and groups depending on
 * whether the device reports IsPrime or IsMains, and it sets the enabled state of the PF and kW
 * setpoint controls. Combo box and numeric handlers either toggle related controls locally or call
 * a MAJ method on the device data so that dependent values are refreshed. The static name lists
 * drive GetPrintView, which walks them in group order to build a four-column print table, and
 * DeleteVarsFromList, which filters the page list against a data set. Most handlers cast
 * DataContext and use it without a null check, so they expect the device to be bound before the
 * user interacts.
 */
namespace DravoVio.Device.GensysCompactV2.View
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for PowerPlantOverviewVW.xaml
    /// </summary>
    public partial class PowerPlantOverviewVW : LViewGensysCompact
    {
        /// <summary>
        /// Variables for view content
        /// </summary>
        private static List<string> _pageVars = new List<string>
        {
            "D1_NB_GROUP",
            "D1_MY_GEN_NUMBER",
            "D1_MASTER_QUANTITY",
            "D1_INHIB_RS_MASTER",
            "D1_MA_GRAPPE_DE_BASE",
            "D1_SYNCHRO_DYN_STATIC",
            "D1_DEADBUS_MODE",
            "D1_VOLTAGE_SCHEMA",
            "D1_VOLTAGE_CHECK_CTRL",
            "D1_MAINS_PARALLEL_MODE",
            "D1_MAINS_REGUL_MODE",
            "D1_BUS_KW_SETPOINT1",
            "D1_GEN_KW_SETPOINT1",
            "D1_PF_SETPOINT",
            "D1_TM_RETOUR_SECTEUR",
            "D1_TM_NORMAL_EMERG",
            "D1_POWER_UP_MODE",
            "D1_TEST_MODE",
            "D1_TMR_REMOTE_START",
            "D1_ENABLE_TIMER_TEST",
            "D1_TIMER_TEST_CONFIG",
            "D1_GPID_MODE"
        };

        /// <summary>
        /// Printed under the "Power plant" heading for every device.
        /// </summary>
        private static List<string> _group1 = new List<string>
        {
            "D1_NB_GROUP",
            "D1_MY_GEN_NUMBER",
            "D1_MASTER_QUANTITY",
            "D1_INHIB_RS_MASTER",
            "D1_MA_GRAPPE_DE_BASE",
            "D1_SYNCHRO_DYN_STATIC",
            "D1_DEADBUS_MODE",
            "D1_VOLTAGE_SCHEMA",
            "D1_VOLTAGE_CHECK_CTRL",
            
        };

        /// <summary>
        /// Printed under the heading looked up as "Mains timers", and only when the device IsMains.
        /// </summary>
        private static List<string> _group2 = new List<string>
        {
            "D1_MAINS_PARALLEL_MODE",
            "D1_MAINS_REGUL_MODE",
            "D1_PF_SETPOINT",

        };

        /// <summary>
        /// Printed under the heading looked up as "Permanent mode", and only when the device
        /// IsMains.
        /// </summary>
        private static List<string> _group3 = new List<string>
        {   
            "D1_BUS_KW_SETPOINT1",
            "D1_GEN_KW_SETPOINT1",
        };

        /// <summary>
        /// Printed under the "Mode" heading for every device.
        /// </summary>
        private static List<string> _group4 = new List<string>
        {
            "D1_POWER_UP_MODE",
            "D1_TEST_MODE",
            "D1_TMR_REMOTE_START",
            "D1_ENABLE_TIMER_TEST",
            "D1_TIMER_TEST_CONFIG",
        };

        /// <summary>
        /// Printed under the "kW mode" heading for every device. D1_GEN_KW_SETPOINT1 is also in
        /// _group3, so a mains device gets that row twice in the print table.
        /// </summary>
        private static List<string> _group5 = new List<string>
        {
            "D1_GPID_MODE",
            "D1_GEN_KW_SETPOINT1",
        };
        /// <summary>
        /// Keep old value because of object null value problem
        /// </summary>
        private int D1_VOLTAGE_CHECK_CTRL_oldValue;
        private const int MAX_GEN = 32;

        /// <summary>
        /// Overview constructor
        /// </summary>
        public PowerPlantOverviewVW()
        {
            InitializeComponent();

            // The handlers read DataContext, which this constructor does not set, so the layout
            // changes for each device kind are applied once the view is loaded.
            Loaded += new System.Windows.RoutedEventHandler(PowerPlantOverviewVW_Loaded);
            Unloaded += new System.Windows.RoutedEventHandler(PowerPlantOverviewVW_Unloaded);
        }
        
        /// <summary>
        /// Manage appearance according to plage of number
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">Event parameters</param>
        private void PowerPlantOverviewVW_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // The as-cast gives null when DataContext is not this device type, and in that case
            // the layout is left as declared in XAML.
            LDeviceGensysCompact LDEV = this.DataContext as LDeviceGensysCompact;

            if (LDEV != null)
            {
                if (LDEV.IsPrime)
                {
                    // Disable appearance for prime unit
                    this.D1_MAINS_PARALLEL_MODE_DSP.Visibility = System.Windows.Visibility.Collapsed;
                    this.D1_MAINS_PARALLEL_MODE_SP.Visibility = System.Windows.Visibility.Collapsed;
                    this.D1_MAINS_REGUL_MODE_SP.Visibility = System.Windows.Visibility.Collapsed;
                    this.D1_MAINS_REGUL_MODE_DSP.Visibility = System.Windows.Visibility.Collapsed;
                    // Row indices refer to the order of rows in the XAML grid; reordering the rows
                    // there means updating every index used in this method.
                    this.PowerPlantOverview_Grid.RowDefinitions[11].Height = new System.Windows.GridLength(0);
                    this.PermanentMode_Group.Visibility = System.Windows.Visibility.Collapsed;
                    this.MainsTimers_Group.Visibility = System.Windows.Visibility.Collapsed;
                }
                else if (LDEV.IsMains)
                {
                    // Disable appearance for mains unit
                    this.PowerPlantOverview_Grid.RowDefinitions[0].Height = new System.Windows.GridLength(0);
                    this.PowerPlantOverview_Grid.RowDefinitions[1].Height = new System.Windows.GridLength(0);
                    this.PowerPlantOverview_Grid.RowDefinitions[2].Height = new System.Windows.GridLength(0);
                    this.PowerPlantOverview_Grid.RowDefinitions[3].Height = new System.Windows.GridLength(0);
                    this.PowerPlantOverview_Grid.RowDefinitions[4].Height = new System.Windows.GridLength(0);
                    this.PowerPlantOverview_Grid.RowDefinitions[8].Height = new System.Windows.GridLength(0);

                    // Disable appearance kW mode
                    if (this.D1_MAINS_PARALLEL_MODE_CBOX.SelectedIndex == 2)
                    {
                        if (this.D1_MAINS_REGUL_MODE_CBOX.SelectedIndex == 0)
                        {
                            PeakShavingSelected();
                        }
                        else if (this.D1_MAINS_REGUL_MODE_CBOX.SelectedIndex == 1)
                        {
                            BaseLoadSelected();
                        }
                    }

                    // Expects D1_MAINS_KW_MEAS to exist in the device data. Any nonzero value
                    // disables the PF setpoint, matching the rule in the parallel mode handler.
                    if (Convert.ToInt32(LDEV.Data["D1_MAINS_KW_MEAS"].Value) != 0)
                    {
                        this.D1_PF_SETPOINT_DSP.IsEnabled = false;
                        this.D1_PF_SETPOINT_NUP.IsEnabled = false;
                    }
                    this.kWMode_GroupBox.Visibility = System.Windows.Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Get variable to udpate for and auto group
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">Event parameters</param>
        private void PowerPlantOverviewVW_Unloaded(object sender, System.Windows.RoutedEventArgs e)
        {
            LDeviceGensysCompact LDEV = this.DataContext as LDeviceGensysCompact;

            if (LDEV != null)
            {
                LDataGensysCompact LDT = LDEV.Data as LDataGensysCompact;

                if (LDEV.IsPrime)
                {
                    // Called with false when leaving the page, while each edit of the group count
                    // calls it with true.
                    LDT.MAJNbGroup(false);
                }
            }
        }

        private void D1_GPID_MODE_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            LDeviceGensysCompact LDEV = this.DataContext as LDeviceGensysCompact;

            // Only prime devices refresh the load/unload mode when the GPID mode changes.
            if (LDEV.IsPrime)
            {
                LDataGensysCompact LDT = LDEV.Data as LDataGensysCompact;
                LDT.MAJLoadUnloadMode();
            }
        }

        /// <summary>
        /// Obtain list of variables for PF
        /// </summary>
        public static List<string> PageVars
        {
            get
            {
                // Returns the shared static list itself, so a caller that changes it changes it
                // for every instance and for GetPrintView's sibling lists' source.
                return _pageVars;
            }
        }

        /// <summary>
        /// Method to delete LBooleans from output list
        /// </summary>
        /// <param name="data">Output list</param>
        /// <returns>Output list</returns>
        public static List<string> DeleteVarsFromList(LDataGensysCompact data)
        {
            // Builds a new list in _pageVars order holding only the names for which the data
            // indexer returns non-null; _pageVars itself is not modified. Example: if the data
            // lacks D1_GPID_MODE, 21 names come back.
            List<string> temp = new List<string>();

            foreach (string varr in _pageVars)
            {
                if (data[varr] != null)
                {
                    temp.Add(varr);
                }
            }

            return temp;
        }

        private void D1_NB_GROUP_ValueChanged(object sender, System.Windows.RoutedPropertyChangedEventArgs<double> e)
        {
            // Caps the unit's own number at the group count: setting D1_NB_GROUP to 4 limits
            // D1_MY_GEN_NUMBER to 4, then the data is told to refresh.
            this.D1_MY_GEN_NUMBER.Maximum = this.D1_NB_GROUP.Value;
            LDeviceGensysCompact LDEV = this.DataContext as LDeviceGensysCompact;
            LDataGensysCompact LDT = LDEV.Data as LDataGensysCompact;

            LDT.MAJNbGroup(true);
        }

        public static DataTable GetPrintView(LDeviceGensysCompact d)
        {
            // A null device yields null instead of an empty table.
            if (d is null)
            {
                return null;
            }
            DataTable printTable = new DataTable();
            // All four columns hold strings: variable number, label, formatted value and unit
            // label.
            printTable.Columns.Add("Name", Type.GetType("System.String"));
            printTable.Columns.Add("Display", Type.GetType("System.String"));
            printTable.Columns.Add("Value", Type.GetType("System.String"));
            printTable.Columns.Add("Unit", Type.GetType("System.String"));

            // The top heading row carries "h" in the Display column, while section headings below
            // it leave that column empty.
            printTable.Rows.Add(new object[] { d.Lang["General power plant"].Value, "h", string.Empty, string.Empty });
            printTable.Rows.Add(new object[] { d.Lang["Power plant"].Value, string.Empty, string.Empty, string.Empty });
            foreach (string varr in PowerPlantOverviewVW._group1)
            {
                // Variables absent from the data are skipped, so a section can print as a heading
                // with no rows beneath it.
                if (d.Data[varr] != null)
                {
                    LVarParameter LBOOL = d.Data[varr] as LVarParameter;
                    printTable.Rows.Add(new object[] { LBOOL.Num, LBOOL.Label, LBOOL.ValueFormatted, LBOOL.Unit.Label });
                }
            }

            // Only mains devices get the mains timers and permanent mode sections, in that order
            // after the power plant section.
            if (d.IsMains)
            {
                printTable.Rows.Add(new object[] { d.Lang["Mains timers"].Value, string.Empty, string.Empty, string.Empty });
                foreach (string varr in PowerPlantOverviewVW._group2)
                {
                    if (d.Data[varr] != null)
                    {
                        LVarParameter LBOOL = d.Data[varr] as LVarParameter;
                        printTable.Rows.Add(new object[] { LBOOL.Num, LBOOL.Label, LBOOL.ValueFormatted, LBOOL.Unit.Label });
                    }
                }
                printTable.Rows.Add(new object[] { d.Lang["Permanent mode"].Value, string.Empty, string.Empty, string.Empty });
                foreach (string varr in PowerPlantOverviewVW._group3)
                {
                    if (d.Data[varr] != null)
                    {
                        LVarParameter LBOOL = d.Data[varr] as LVarParameter;
                        printTable.Rows.Add(new object[] { LBOOL.Num, LBOOL.Label, LBOOL.ValueFormatted, LBOOL.Unit.Label });
                    }
                }
            }
            // The Mode and kW mode sections are printed for every device, although the view hides
            // the kW mode group for mains devices.
            printTable.Rows.Add(new object[] { d.Lang["Mode"].Value, string.Empty, string.Empty, string.Empty });
            foreach (string varr in PowerPlantOverviewVW._group4)
            {
                if (d.Data[varr] != null)
                {
                    LVarParameter LBOOL = d.Data[varr] as LVarParameter;
                    printTable.Rows.Add(new object[] { LBOOL.Num, LBOOL.Label, LBOOL.ValueFormatted, LBOOL.Unit.Label });
                }
            }
            printTable.Rows.Add(new object[] { d.Lang["kW mode"].Value, string.Empty, string.Empty, string.Empty });
            foreach (string varr in PowerPlantOverviewVW._group5)
            {
                if (d.Data[varr] != null)
                {
                    LVarParameter LBOOL = d.Data[varr] as LVarParameter;
                    printTable.Rows.Add(new object[] { LBOOL.Num, LBOOL.Label, LBOOL.ValueFormatted, LBOOL.Unit.Label });
                }
            }
            return printTable;

        }

        private void D1_MAINS_PARALLEL_MODE_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;

            // Ignores events whose sender is not a ComboBox.
            if (cb is null)
            {
                return;
            }

            LDeviceGensysCompact LDEV = this.DataContext as LDeviceGensysCompact;

            // Index 0, marked Auto, always disables the PF setpoint; UpdateDisabledMenu is called
            // in each branch after the enabled state is set.
            if (cb.SelectedIndex == 0)
            {
                //Disable for Auto
                this.D1_PF_SETPOINT_DSP.IsEnabled = false;
                this.D1_PF_SETPOINT_NUP.IsEnabled = false;
                LDEV.UpdateDisabledMenu();
            }
            else
            {
                // Outside Auto the PF setpoint is editable only when D1_MAINS_KW_MEAS is 0.
                // Example: index 1 with D1_MAINS_KW_MEAS at 0 enables it, and with 1 disables it.
                if (Convert.ToInt32(LDEV.Data["D1_MAINS_KW_MEAS"].Value) == 0)
                {
                    this.D1_PF_SETPOINT_DSP.IsEnabled = true;
                    this.D1_PF_SETPOINT_NUP.IsEnabled = true;
                }
                else
                {
                    this.D1_PF_SETPOINT_DSP.IsEnabled = false;
                    this.D1_PF_SETPOINT_NUP.IsEnabled = false;
                }
                LDEV.UpdateDisabledMenu();
            }

            // Regulation mode can be chosen only at index 2; any other index disables it and both
            // kW setpoints.
            if (cb.SelectedIndex == 2)
            {
                this.D1_MAINS_REGUL_MODE_CBOX.IsEnabled = true;
                this.D1_MAINS_REGUL_MODE_DSP.IsEnabled = true;
            }
            else
            {
                this.D1_MAINS_REGUL_MODE_CBOX.IsEnabled = false;
                this.D1_MAINS_REGUL_MODE_DSP.IsEnabled = false;
                RegulModeDisableAll();
            }
        }

        private void D1_MAINS_REGUL_MODE_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;

            // Skips changes while the combo is not visible; the Loaded handler applies the
            // selection for mains devices instead. Indices other than 0 and 1 leave the setpoint
            // controls as they were.
            if (cb is null || cb.IsVisible == false)
            {
                return;
            }

            if (cb.SelectedIndex == 0)
            {
                PeakShavingSelected();
            }
            else if (cb.SelectedIndex == 1)
            {
                BaseLoadSelected();
            }
        }

        private void D1_MAINS_REGUL_MODE_EnableChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;

            // A disabled combo turns both kW setpoints off; when it becomes enabled again the
            // current selection is reapplied, so a choice made while it was disabled takes effect
            // then.
            if (cb is null || cb.IsEnabled == false)
            {
                this.RegulModeDisableAll();
                return;
            }

            if (cb.SelectedIndex == 0)
            {
                PeakShavingSelected();

            }
            else if (cb.SelectedIndex == 1)
            {
                BaseLoadSelected();

            }
        }

        /// <summary>
        /// Peak shaving enables the bus kW setpoint and disables the generator kW setpoint; each
        /// setpoint's three controls are always toggled together.
        /// </summary>
        private void PeakShavingSelected()
        {
            this.D1_BUS_KW_SETPOINT1_DSP.IsEnabled = true;
            this.D1_BUS_KW_SETPOINT1_NUP.IsEnabled = true;
            this.D1_BUS_KW_SETPOINT1_UDSP.IsEnabled = true;

            this.D1_GEN_KW_SETPOINT1_DSP.IsEnabled = false;
            this.D1_GEN_KW_SETPOINT1_NUP.IsEnabled = false;
            this.D1_GEN_KW_SETPOINT1_UDSP.IsEnabled = false;
        }

        /// <summary>
        /// Base load is the mirror of peak shaving: generator kW setpoint on, bus kW setpoint off.
        /// </summary>
        private void BaseLoadSelected()
        {
            this.D1_GEN_KW_SETPOINT1_DSP.IsEnabled = true;
            this.D1_GEN_KW_SETPOINT1_NUP.IsEnabled = true;
            this.D1_GEN_KW_SETPOINT1_UDSP.IsEnabled = true;

            this.D1_BUS_KW_SETPOINT1_DSP.IsEnabled = false;
            this.D1_BUS_KW_SETPOINT1_NUP.IsEnabled = false;
            this.D1_BUS_KW_SETPOINT1_UDSP.IsEnabled = false;
        }

        /// <summary>
        /// Used whenever regulation mode does not apply, so neither kW setpoint can be edited.
        /// </summary>
        private void RegulModeDisableAll()
        {
            this.D1_GEN_KW_SETPOINT1_DSP.IsEnabled = false;
            this.D1_GEN_KW_SETPOINT1_NUP.IsEnabled = false;
            this.D1_GEN_KW_SETPOINT1_UDSP.IsEnabled = false;

            this.D1_BUS_KW_SETPOINT1_DSP.IsEnabled = false;
            this.D1_BUS_KW_SETPOINT1_NUP.IsEnabled = false;
            this.D1_BUS_KW_SETPOINT1_UDSP.IsEnabled = false;
        }

        private void D1_VOLTAGE_CHECK_CTRL_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;

            // A null selection is replaced by the last stored value, which starts at 0. Setting
            // SelectedValue raises this handler again with a non-null value. Example: stored 3,
            // null arrives, the combo is set back to 3.
            if (cb.SelectedValue is null)
            {
                cb.SelectedValue = this.D1_VOLTAGE_CHECK_CTRL_oldValue;
                return;
            }

            // Expects the selected value to convert to an integer.
            this.D1_VOLTAGE_CHECK_CTRL_oldValue = Convert.ToInt32(cb.SelectedValue);
        }

        private void D1_VOLTAGE_SCHEMA_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;

            // Only index 0 disables the voltage check control; every other schema enables it.
            if (cb.SelectedIndex == 0)
            {
                //Disable for 1P/N - With Neutral
                this.D1_VOLTAGE_CHECK_CTRL_DSP.IsEnabled = false;
                this.D1_VOLTAGE_CHECK_CTRL_CBOX.IsEnabled = false;
            }
            else
            {
                //Enable for anything else
                this.D1_VOLTAGE_CHECK_CTRL_DSP.IsEnabled = true;
                this.D1_VOLTAGE_CHECK_CTRL_CBOX.IsEnabled = true;
            }
        }

        private void D1_SYNCHRO_DYN_STATIC_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            LDeviceGensysCompact LDEV = this.DataContext as LDeviceGensysCompact;
            LDataGensysCompact LDT = LDEV.Data as LDataGensysCompact;

            // A change of synchronisation mode makes the data refresh its check-before-start
            // state.
            LDT.MAJCheckBeforeStart();
        }

        private void TestTimerChecked(object sender, System.Windows.RoutedEventArgs e)
        {
            LDeviceGensysCompact LDEV = this.DataContext as LDeviceGensysCompact;
            LDataGensysCompact LDT = LDEV.Data as LDataGensysCompact;

            // Checking and unchecking both trigger the same refresh, so the data re-reads the
            // timer state whichever way it toggles.
            LDT.MAJTestModeTimer();
        }

        private void TestTimerUnchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            LDeviceGensysCompact LDEV = this.DataContext as LDeviceGensysCompact;
            LDataGensysCompact LDT = LDEV.Data as LDataGensysCompact;

            LDT.MAJTestModeTimer();
        }

        private void TestMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            LDeviceGensysCompact LDEV = this.DataContext as LDeviceGensysCompact;
            LDataGensysCompact LDT = LDEV.Data as LDataGensysCompact;

            // A change of test mode makes the data refresh the remote start timer.
            LDT.MAJRemoteStartTimer();
        }
    }
}
