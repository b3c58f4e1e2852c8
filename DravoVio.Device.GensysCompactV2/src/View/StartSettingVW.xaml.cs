/*
 * Drives a settings view bound to a device data context, and builds a four-column print table from
 * the same parameters through a static method. On load it checks whether any output, relay or
 * CANopen output is assigned each of three crank function codes, and shows or hides the matching
 * crank drop-out row. It then enables the starter configuration controls only when enough crank
 * rows are visible and the attempt parameter allows it. Combo box handlers ask the device data
 * object to recompute dependent values, and show or hide whole control groups. The dev field is
 * filled as a side effect of the crank output check, which must run before the starter
 * configuration update reads it.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using DravoVio.Comm;
using DravoVio.Device;
using DravoVio.Util;
using DravoVio.Widget;
using System.Data;

namespace DravoVio.Device.GensysCompactV2.View
{
    public partial class StartSettingVW : LViewGensysCompact
    {
        #region Public methods and variable
        /// <summary>
        /// Assigned from DataContext inside isCrankOutputSet and read by UpdateCrankSequenceList;
        /// it stays null until isCrankOutputSet has run once.
        /// </summary>
        LDeviceGensysCompact dev;

        //Code for print
        private static List<string> _pageVars = new List<string>()
        {"D1_EXTERNAL_START",
         "D1_TM_FAIL_TO_START",
         "D1_WARM_UP_SPEED_SELECT",
         "D1_ENGINE_TYPE",
         "D1_NB_TENTATIVE_STARTER",
         "D1_TM_MIN_CRANK",
         "D1_TPS_NON_DEM",
         "D1_TPS_ENTRE_DEM",
         "D1_STARTER_CONFIG",
         "D1_1ST_STARTER",
         "D1_CRANK1_DROP_OUT",
         "D1_CRANK2_DROP_OUT",
         "D1_CRANK3_DROP_OUT",
         "D1_LV_WATER_TEMP_PREGLOW",
         "D1_LV_OIL_PRESS_PRELUB",
         "D1_SEUIL_COOLING",
         "D1_COOLING_SPEED_SELECT"};
        /// <summary>
        /// Print sections: _group1 rows follow the "Crank settings" heading, _group2 rows follow
        /// "Check before start", and _group3 rows follow "Stop sequence". GetPrintView builds its
        /// rows from these three lists, not from _pageVars.
        /// </summary>
        private static List<string> _group1 = new List<string>() 
        {"D1_EXTERNAL_START",
         "D1_TM_FAIL_TO_START",
         "D1_WARM_UP_SPEED_SELECT",
         "D1_ENGINE_TYPE",
         "D1_NB_TENTATIVE_STARTER",
         "D1_TM_MIN_CRANK",
         "D1_TPS_NON_DEM",
         "D1_TPS_ENTRE_DEM",
         "D1_STARTER_CONFIG",
         "D1_1ST_STARTER",
         "D1_CRANK1_DROP_OUT",
         "D1_CRANK2_DROP_OUT",
         "D1_CRANK3_DROP_OUT"};
        private static List<string> _group2 = new List<string>() 
        {"D1_LV_WATER_TEMP_PREGLOW",
         "D1_LV_OIL_PRESS_PRELUB",
         "D1_SEUIL_COOLING",
         "D1_EXCIT_SPEED",
         "D1_EXCIT_VOLT"};
        private static List<string> _group3 = new List<string>() 
        {"D1_COOLING_SPEED_SELECT"};
        /// <summary>
        /// Returns the shared static list itself, so a caller that edits it changes it for every
        /// user of this class.
        /// </summary>
        public static List<string> PageVars
        {
            get { return _pageVars; }
        }

        public static DataTable GetPrintView(LDeviceGensysCompact d)
        {
            if (d == null) { return null; }
            DataTable dt = new DataTable();
            dt.Columns.Add("Name", System.Type.GetType("System.String"));
            dt.Columns.Add("Display", System.Type.GetType("System.String"));
            dt.Columns.Add("Value", System.Type.GetType("System.String"));
            dt.Columns.Add("Unit", System.Type.GetType("System.String"));
            // Heading rows pass three values for four columns, so the Unit column stays DBNull and
            // the translated heading lands in the Name column.
            dt.Rows.Add(new object[] { d.Lang["Start/Stop settings"].Value, "h", "" });
            dt.Rows.Add(new object[] { d.Lang["Crank settings"].Value, "", "" });
            foreach (string s in _group1)
            {
                LVarParameter temp;
                // Each name must resolve to an LVarParameter in d.Data. The row holds its number,
                // label, formatted value and unit label in column order.
                temp = (d.Data[s]) as LVarParameter;
                dt.Rows.Add(new object[] { temp.Num, temp.Label, temp.ValueFormatted, temp.Unit.Label });
            }
            dt.Rows.Add(new object[] { d.Lang["Check before start"].Value, "", "" });
            foreach (string s in _group2)
            {
                LVarParameter temp;
                temp = (d.Data[s]) as LVarParameter;
                dt.Rows.Add(new object[] { temp.Num, temp.Label, temp.ValueFormatted, temp.Unit.Label });
            }
            dt.Rows.Add(new object[] { d.Lang["Stop sequence"].Value, "", "" });
            foreach (string s in _group3)
            {
                LVarParameter temp;
                temp = (d.Data[s]) as LVarParameter;
                dt.Rows.Add(new object[] { temp.Num, temp.Label, temp.ValueFormatted, temp.Unit.Label });
            }
            return dt;
        }
        //End code for print
        #endregion

        #region Private events
        public StartSettingVW()
        {
            InitializeComponent();
            Loaded += StartSettingVW_Loaded;
        }

        /// <summary>
        /// Each isCrankOutputSet call refreshes dev from the current DataContext. That is why these
        /// checks come before UpdateCrankSequenceList, which reads both dev and the crank rows'
        /// visibility.
        /// </summary>
        void StartSettingVW_Loaded(object sender, RoutedEventArgs e)
        {
            if (isCrankOutputSet(4652))
                D1_CRANK1_DROP_OUT_Visibility(true);
            else
                D1_CRANK1_DROP_OUT_Visibility(false);

            if (isCrankOutputSet(4653))
                D1_CRANK2_DROP_OUT_Visibility(true);
            else
                D1_CRANK2_DROP_OUT_Visibility(false);

            if (isCrankOutputSet(4654))
                D1_CRANK3_DROP_OUT_Visibility(true);
            else
                D1_CRANK3_DROP_OUT_Visibility(false);
            
            UpdateCrankSequenceList();
        }
        /// <summary>
        /// Returns true on the first match. It checks six output function parameters, then two
        /// relay function parameters, then 32 CANopen output parameters, and returns false only
        /// when none of the 40 values equals FunctionValue.
        /// </summary>
        private bool isCrankOutputSet(int FunctionValue)
        {
            dev = DataContext as LDeviceGensysCompact;
            for(int i = 1; i <= 6; i++)
            {
                if (Convert.ToInt16(dev.Data["D1_OUTPUT" + i + "_FUNCTION"].Value) == FunctionValue)
                    return true;        
            }       
            for (int i = 1; i <= 2; i++)
            {
                if (Convert.ToInt16(dev.Data["D1_RELAY" + i + "_FUNCTION"].Value) == FunctionValue)
                    return true;
            }
            for (int i = 1; i <= 32; i++)
            {
                // CANopen parameter names below 10 are zero-padded: i = 5 reads
                // D1_FCT_CANOPEN_OUTPUT05, while i = 12 reads D1_FCT_CANOPEN_OUTPUT12.
                if (i < 10)
                {
                    if (Convert.ToInt16(dev.Data["D1_FCT_CANOPEN_OUTPUT0" + i].Value) == FunctionValue)
                        return true;
                }
                else
                    if(Convert.ToInt16(dev.Data["D1_FCT_CANOPEN_OUTPUT" + i].Value) == FunctionValue)
                        return true;
            }
            return false;
        }

        private void D1_EXTERNAL_START_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            LDeviceGensysCompact d = DataContext as LDeviceGensysCompact;
            LDataGensysCompact dat = d.Data as LDataGensysCompact;
            // These recomputations run before the sender and selection checks, so they happen even
            // when nothing is selected.
            dat.MAJEngineGasOutputList();        
            dat.MAJTimerFailToStart();
            ComboBox cb = sender as ComboBox;
            if (cb == null) { return; }
            LItem i = cb.SelectedItem as LItem;
            if (i == null) { return; }
            // Only values 0 and 1 change anything. 0 shows the crank and check groups and the
            // engine type label and combo box; 1 hides them. Any other value leaves the current
            // visibility as it is.
            switch (i.Value)
            {
                case 0:
                    gCrank.Visibility = Visibility.Visible;
                    gCheck.Visibility = Visibility.Visible;
                    ENGINE_TYPE_DSP.Visibility = Visibility.Visible;
                    ENGINE_TYPE_CB.Visibility = Visibility.Visible;
                    break;
                case 1:
                    gCrank.Visibility = Visibility.Hidden;
                    gCheck.Visibility = Visibility.Hidden;
                    ENGINE_TYPE_DSP.Visibility = Visibility.Hidden;
                    ENGINE_TYPE_CB.Visibility = Visibility.Hidden;
                    break;
            }
        }

        private void D1_ENGINE_TYPE_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            LDeviceGensysCompact d = DataContext as LDeviceGensysCompact;
            LDataGensysCompact dat = d.Data as LDataGensysCompact;
            // The engine type data is recomputed first, then the gas output list, both through the
            // device data object rather than the view.
            dat.MAJEngineType();
            dat.MAJEngineGasOutputList();
        }

        /// <summary>
        /// Shows or hides the four controls of the first crank drop-out row together. Hidden,
        /// unlike Collapsed, keeps their layout space, so the grid does not shift.
        /// </summary>
        private void D1_CRANK1_DROP_OUT_Visibility(bool visible)
        {
            if (visible == false)
            {
                CRANK1_DSP.Visibility = Visibility.Hidden;
                CRANK1_NUD.Visibility = Visibility.Hidden;
                CRANK1_UDSP.Visibility = Visibility.Hidden;
                CRANK1_SL.Visibility = Visibility.Hidden;
                return;
            }

            CRANK1_DSP.Visibility = Visibility.Visible;
            CRANK1_NUD.Visibility = Visibility.Visible;
            CRANK1_UDSP.Visibility = Visibility.Visible;
            CRANK1_SL.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Same pattern for the second crank drop-out row.
        /// </summary>
        private void D1_CRANK2_DROP_OUT_Visibility(bool visible)
        {
            if (visible == false)
            {
                CRANK2_DSP.Visibility = Visibility.Hidden;
                CRANK2_NUD.Visibility = Visibility.Hidden;
                CRANK2_UDSP.Visibility = Visibility.Hidden;
                CRANK2_SL.Visibility = Visibility.Hidden;
                return;
            }

            CRANK2_DSP.Visibility = Visibility.Visible;
            CRANK2_NUD.Visibility = Visibility.Visible;
            CRANK2_UDSP.Visibility = Visibility.Visible;
            CRANK2_SL.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Same pattern for the third crank drop-out row.
        /// </summary>
        private void D1_CRANK3_DROP_OUT_Visibility(bool visible)
        {
            if (visible == false)
            {
                CRANK3_DSP.Visibility = Visibility.Hidden;
                CRANK3_NUD.Visibility = Visibility.Hidden;
                CRANK3_UDSP.Visibility = Visibility.Hidden;
                CRANK3_SL.Visibility = Visibility.Hidden;
                return;
            }
            CRANK3_DSP.Visibility = Visibility.Visible;
            CRANK3_NUD.Visibility = Visibility.Visible;
            CRANK3_UDSP.Visibility = Visibility.Visible;
            CRANK3_SL.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Shared selection handler. It re-evaluates the starter configuration only when a value is
        /// actually selected.
        /// </summary>
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if(cb == null)
                return;

            if (cb.SelectedValue == null)
                return;

            UpdateCrankSequenceList();
        }

        private void UpdateCrankSequenceList()
        {
            // Convert.ToInt16 turns each IsVisible flag into 1 or 0, so value counts the visible
            // crank rows; with rows 1 and 3 visible it is 2. IsVisible is also false while the
            // element or an ancestor is not shown, so it can differ from the Visibility property
            // set above.
            int value = Convert.ToInt16(CRANK1_DSP.IsVisible) + Convert.ToInt16(CRANK2_DSP.IsVisible) + Convert.ToInt16(CRANK3_DSP.IsVisible);

            // The starter configuration label and combo box are enabled only when at least two
            // crank rows are visible and D1_NB_TENTATIVE_STARTER is 2 or more. For example, value
            // 2 with the parameter at 1 still disables them.
            if (value < 2 || Convert.ToInt16(dev.Data["D1_NB_TENTATIVE_STARTER"].Value) < 2)
            {
                D1_STARTER_CONFIG_LB.IsEnabled = false;
                D1_STARTER_CONFIG_CB.IsEnabled = false;
            }
            else {
                D1_STARTER_CONFIG_LB.IsEnabled = true;
                D1_STARTER_CONFIG_CB.IsEnabled = true;
            }
        
        }

        #endregion
    }
}
