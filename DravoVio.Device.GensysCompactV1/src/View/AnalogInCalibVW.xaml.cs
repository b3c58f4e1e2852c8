/*
 * Code-behind for a WPF page that shows and edits the calibration of three analog inputs held in
 * the device data of the page's DataContext. When the page loads, each input's D1_FCT_MEASn value
 * chooses its layout. A value of 1 shows the mA axis labels, a value above 1 shows the TM/CT/SS
 * controls instead of the calibration grid, and any other value shows the Ohm axis labels.
 * Changing the function drop-down resets that input's accuracy, unit and eleven calibration
 * points, and adds or removes its TM/CT/SS names in the shared static page-variable list. The EDIT
 * buttons round-trip the eleven points through a curve editor, and GetPrintView flattens the three
 * inputs into a table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Diagnostics;
using DravoVio.Device;
using DravoVio.Widget;

namespace DravoVio.Device.GensysCompactV1.View
{
    /// <summary>
    /// Interaction logic for AnalogInCalibVW.xaml
    /// </summary>
    public partial class AnalogInCalibVW : LViewGensysCompact
    {

        /// <summary>
        /// Device taken from DataContext. Loaded, FCT_IO_DropDownClosed and the accuracy/unit
        /// handlers reassign it. LBL_AI_LostFocus uses it without refreshing it, so it relies on
        /// one of those having run first. The EditAIn methods declare a local of the same name and
        /// leave this field alone.
        /// </summary>
        private LDeviceGensysCompact dev;
        /// <summary>
        /// Static, so one list is shared by every instance of the page. It starts with 42 names, 14
        /// per input: measure, input label, function, then CALIB01..CALIB11. FCT_IO_DropDownClosed
        /// adds and removes the D1_TM/CT/SS_MEASn names at runtime, so the contents depend on the
        /// selections made so far in the process.
        /// </summary>
        private static readonly List<string> _pageVars = new List<string>
        {
            "D1_AN_MEASURE1", "D1_INPUT10", "D1_FCT_MEAS1", "D1_AN1_CALIB01", "D1_AN1_CALIB02", "D1_AN1_CALIB03", "D1_AN1_CALIB04", "D1_AN1_CALIB05", "D1_AN1_CALIB06", 
            "D1_AN1_CALIB07", "D1_AN1_CALIB08", "D1_AN1_CALIB09", "D1_AN1_CALIB10", "D1_AN1_CALIB11", "D1_AN_MEASURE2", "D1_INPUT11", "D1_FCT_MEAS2",
            "D1_AN2_CALIB01", "D1_AN2_CALIB02", "D1_AN2_CALIB03", "D1_AN2_CALIB04", "D1_AN2_CALIB05", "D1_AN2_CALIB06", "D1_AN2_CALIB07", "D1_AN2_CALIB08", 
            "D1_AN2_CALIB09", "D1_AN2_CALIB10", "D1_AN2_CALIB11", "D1_AN_MEASURE3", 
            "D1_INPUT12", "D1_FCT_MEAS3", "D1_AN3_CALIB01", "D1_AN3_CALIB02", "D1_AN3_CALIB03", "D1_AN3_CALIB04", "D1_AN3_CALIB05", "D1_AN3_CALIB06", "D1_AN3_CALIB07", 
            "D1_AN3_CALIB08", "D1_AN3_CALIB09", "D1_AN3_CALIB10", "D1_AN3_CALIB11"
        };

        /// <summary>
        /// Returns the live static list rather than a copy, so callers see later additions and
        /// removals, and any change a caller makes reaches every page.
        /// </summary>
        public static List<string> PageVars
        {
            get { return _pageVars; }
        }

        /// <summary>
        /// LItem.Value that was selected when a function drop-down opened. One field serves all
        /// three drop-downs and is overwritten on each open.
        /// </summary>
        private int CBCurrentValue; // For drop list value changed event.

        /// <summary>
        /// Constructor
        /// </summary>
        public AnalogInCalibVW()
        {
            // The OnAInAnalogToDigital calls below touch named controls, so they must come after
            // InitializeComponent has created them.
            InitializeComponent();
            // Device data is read in the Loaded handler from DataContext. The constructor only
            // prepares a default layout.
            Loaded += AnalogInCalibVW_Loaded;
            // Starts all three inputs in the analog layout, which the Loaded handler then adjusts
            // to each stored function value.
            OnAI1AnalogToDigital(false);
            OnAI2AnalogToDigital(false);
            OnAI3AnalogToDigital(false);
        }

        /// <summary>
        /// Form load event handler
        /// </summary>
        void AnalogInCalibVW_Loaded(object sender, RoutedEventArgs e)
        {
            // No null check follows. If DataContext is not an LDeviceGensysCompact, dev is null
            // and the first dev.Data access throws a NullReferenceException.
            dev = DataContext as LDeviceGensysCompact;

            // Update Analog Input 1
            if (Convert.ToInt32(dev.Data["D1_FCT_MEAS1"].Value) == 1)
            {
                // A function value of 1 gives mA axis labels with the calibration grid shown.
                // Values above 1 hide the grid and show the TM/CT/SS controls. Zero and negatives
                // fall through to Ohm labels with the grid. For example, D1_FCT_MEAS1 = 2 takes
                // the second branch: Ohm labels are written, the digital controls appear and
                // Tb_Lbl_Digi1 replaces Tb_Lbl_Anal1.
                ChangeXAxisValueToTransducer20mA(true, 1);
                OnAI1AnalogToDigital(false);
                Tb_Lbl_Anal1.Visibility = Visibility.Visible;
                Tb_Lbl_Digi1.Visibility = Visibility.Hidden;
            }
            else if (Convert.ToInt32(dev.Data["D1_FCT_MEAS1"].Value) > 1)
            {
                // The axis labels are set to Ohm here even though the next call hides the grid
                // that holds them.
                ChangeXAxisValueToTransducer20mA(false, 1);
                OnAI1AnalogToDigital(true);
                Tb_Lbl_Anal1.Visibility = Visibility.Hidden;
                Tb_Lbl_Digi1.Visibility = Visibility.Visible;
            }
            else
            {
                // Reached for 0 and for any negative function value.
                ChangeXAxisValueToTransducer20mA(false, 1);
                OnAI1AnalogToDigital(false);
                Tb_Lbl_Anal1.Visibility = Visibility.Visible;
                Tb_Lbl_Digi1.Visibility = Visibility.Hidden;
            }

            // Update Analog Input 2
            if (Convert.ToInt32(dev.Data["D1_FCT_MEAS2"].Value) == 1)
            {
                // Input 2 repeats input 1's three-way choice on D1_FCT_MEAS2.
                ChangeXAxisValueToTransducer20mA(true, 2);
                OnAI2AnalogToDigital(false);
                Tb_Lbl_Anal2.Visibility = Visibility.Visible;
                Tb_Lbl_Digi2.Visibility = Visibility.Hidden;
            }
            else if (Convert.ToInt32(dev.Data["D1_FCT_MEAS2"].Value) > 1)
            {
                ChangeXAxisValueToTransducer20mA(false, 2);
                OnAI2AnalogToDigital(true);
                Tb_Lbl_Anal2.Visibility = Visibility.Hidden;
                Tb_Lbl_Digi2.Visibility = Visibility.Visible;
            }
            else
            {
                ChangeXAxisValueToTransducer20mA(false, 2);
                OnAI2AnalogToDigital(false);
                Tb_Lbl_Anal2.Visibility = Visibility.Visible;
                Tb_Lbl_Digi2.Visibility = Visibility.Hidden;
            }

            // Update Analog Input 3
            if (Convert.ToInt32(dev.Data["D1_FCT_MEAS3"].Value) == 1)
            {
                // Input 3 repeats the same choice on D1_FCT_MEAS3.
                ChangeXAxisValueToTransducer20mA(true, 3);
                OnAI3AnalogToDigital(false);
                Tb_Lbl_Anal3.Visibility = Visibility.Visible;
                Tb_Lbl_Digi3.Visibility = Visibility.Hidden;
            }
            else if (Convert.ToInt32(dev.Data["D1_FCT_MEAS3"].Value) > 1)
            {
                ChangeXAxisValueToTransducer20mA(false, 3);
                OnAI3AnalogToDigital(true);
                Tb_Lbl_Anal3.Visibility = Visibility.Hidden;
                Tb_Lbl_Digi3.Visibility = Visibility.Visible;
            }
            else
            {
                ChangeXAxisValueToTransducer20mA(false, 3);
                OnAI3AnalogToDigital(false);
                Tb_Lbl_Anal3.Visibility = Visibility.Visible;
                Tb_Lbl_Digi3.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Event for IO function drop down event
        /// </summary>
        void FCT_IO_DropDownOpened(object sender, EventArgs e)
        {
            // Records the selection before the user changes it. A sender that is not a ComboBox,
            // or one with no LItem selected, leaves CBCurrentValue as it was.
            ComboBox cb = sender as ComboBox;
            if (cb == null) return;

            LItem t = cb.SelectedItem as LItem;
            if (t == null) return;
            CBCurrentValue = t.Value;
        }

        /// <summary>
        /// Event for IO function drop down event
        /// </summary>
        void FCT_IO_DropDownClosed(object sender, EventArgs e)
        {
            // Runs when a function drop-down closes. Nothing happens unless the selected LItem
            // differs from the one recorded at open. Otherwise the selection picks one of three
            // branches (0, 1, anything else), each of which sets the layout and axis labels and
            // resets the input's accuracy, unit and calibration points. Reaching any branch
            // overwrites those values.
            dev = DataContext as LDeviceGensysCompact;
            ComboBox cb = sender as ComboBox;
            if (cb == null) return;

            LItem t = cb.SelectedItem as LItem;
            if (t == null) return;
            // Reselecting the same item returns here, so the user's calibration stays untouched.
            if (CBCurrentValue == t.Value) return;  // Ignore if value is still the same

            // The input number is read from the control name after its first five characters. For
            // example, five characters followed by "3" gives 3. A name with anything but digits
            // after position 5 makes Convert.ToInt16 throw a FormatException, and a shorter name
            // makes Substring throw.
            int noIO = Convert.ToInt16(cb.Name.Substring(5));
            String SnoIO = Convert.ToString(noIO);
            Convert.ToInt32(dev.Data["D1_FCT_MEAS" + SnoIO].Value);
            // Any number other than 2 or 3 selects input 1's text boxes.
            TextBox tbAnal = noIO == 2 ? Tb_Lbl_Anal2 : (noIO == 3 ? Tb_Lbl_Anal3 : Tb_Lbl_Anal1);
            TextBox tbDigi = noIO == 2 ? Tb_Lbl_Digi2 : (noIO == 3 ? Tb_Lbl_Digi3 : Tb_Lbl_Digi1);
            // "var" is used here as a variable name of type LVarParameter, which C# allows because
            // var is only a contextual keyword.
            LVarParameter var;

            // Function 0 is the analog layout with Ohm axis labels.
            if (t.Value == 0)
            {
                tbAnal.Visibility = Visibility.Visible;
                tbDigi.Visibility = Visibility.Hidden;
                switch(noIO){
                case 1:
                    OnAI1AnalogToDigital(false);
                    break;
                case 2:
                    OnAI2AnalogToDigital(false);
                    break;
                case 3:
                    OnAI3AnalogToDigital(false);
                    break;
                }
                // Ohm labels 0..500 on the calibration columns.
                ChangeXAxisValueToTransducer20mA(false, noIO);
                // Each setter is followed by the matching OnSpecVar...Changed call on the data
                // object, the same call the accuracy and unit combo handlers make. Keep each
                // setter paired with its call and in this order.
                var = dev.Data["D1_AN_MEASURE" + SnoIO] as LVarParameter;
                var.AccuracyValue = 0;
                (dev.Data as LDataGensysCompact).OnSpecVarAccuracyChanged(var);
                var.UnitValue = 0;
                (dev.Data as LDataGensysCompact).OnSpecVarUnitChanged(var);
                // Calibration points reset to an even ramp. Point k of 1..11 gets (k-1)*500, so
                // CALIB01 = 0, CALIB06 = 2500 and CALIB11 = 5000.
                dev.Data["D1_AN" + SnoIO + "_CALIB01"].Value = 0;
                dev.Data["D1_AN" + SnoIO + "_CALIB02"].Value = 500;
                dev.Data["D1_AN" + SnoIO + "_CALIB03"].Value = 1000;
                dev.Data["D1_AN" + SnoIO + "_CALIB04"].Value = 1500;
                dev.Data["D1_AN" + SnoIO + "_CALIB05"].Value = 2000;
                dev.Data["D1_AN" + SnoIO + "_CALIB06"].Value = 2500;
                dev.Data["D1_AN" + SnoIO + "_CALIB07"].Value = 3000;
                dev.Data["D1_AN" + SnoIO + "_CALIB08"].Value = 3500;
                dev.Data["D1_AN" + SnoIO + "_CALIB09"].Value = 4000;
                dev.Data["D1_AN" + SnoIO + "_CALIB10"].Value = 4500;
                dev.Data["D1_AN" + SnoIO + "_CALIB11"].Value = 5000;
                // Zeroes the three variables that belong with the TM/CT/SS controls, which this
                // layout hides.
                dev.Data["D1_TM_MEAS" + SnoIO].Value = 0;
                dev.Data["D1_CT_MEAS" + SnoIO].Value = 0;
                dev.Data["D1_SS_MEAS" + SnoIO].Value = 0;
                // Drops them from the shared page list. List.Remove does nothing when a name is
                // absent, so this also works if they were never added.
                _pageVars.Remove("D1_TM_MEAS" + SnoIO);
                _pageVars.Remove("D1_CT_MEAS" + SnoIO);
                _pageVars.Remove("D1_SS_MEAS" + SnoIO);
                
                return;
            }

            // Function 1 is the same as the function-0 branch except that the axis labels become
            // mA. Any change to the reset must be made in all three branches.
            if (t.Value == 1)
            {
                tbAnal.Visibility = Visibility.Visible;
                tbDigi.Visibility = Visibility.Hidden;
                switch(noIO){
                case 1:
                    OnAI1AnalogToDigital(false);
                    break;
                case 2:
                    OnAI2AnalogToDigital(false);
                    break;
                case 3:
                    OnAI3AnalogToDigital(false);
                    break;
                }
                // mA labels 0, 0.5 .. 20 on the calibration columns.
                ChangeXAxisValueToTransducer20mA(true, noIO);
                var = dev.Data["D1_AN_MEASURE" + SnoIO] as LVarParameter;
                var.AccuracyValue = 0;
                (dev.Data as LDataGensysCompact).OnSpecVarAccuracyChanged(var);
                var.UnitValue = 0;
                (dev.Data as LDataGensysCompact).OnSpecVarUnitChanged(var);
                // Same 0..5000 ramp as function 0.
                dev.Data["D1_AN" + SnoIO + "_CALIB01"].Value = 0;
                dev.Data["D1_AN" + SnoIO + "_CALIB02"].Value = 500;
                dev.Data["D1_AN" + SnoIO + "_CALIB03"].Value = 1000;
                dev.Data["D1_AN" + SnoIO + "_CALIB04"].Value = 1500;
                dev.Data["D1_AN" + SnoIO + "_CALIB05"].Value = 2000;
                dev.Data["D1_AN" + SnoIO + "_CALIB06"].Value = 2500;
                dev.Data["D1_AN" + SnoIO + "_CALIB07"].Value = 3000;
                dev.Data["D1_AN" + SnoIO + "_CALIB08"].Value = 3500;
                dev.Data["D1_AN" + SnoIO + "_CALIB09"].Value = 4000;
                dev.Data["D1_AN" + SnoIO + "_CALIB10"].Value = 4500;
                dev.Data["D1_AN" + SnoIO + "_CALIB11"].Value = 5000;
                // Same zeroing and page-list removal as function 0.
                dev.Data["D1_TM_MEAS" + SnoIO].Value = 0;
                dev.Data["D1_CT_MEAS" + SnoIO].Value = 0;
                dev.Data["D1_SS_MEAS" + SnoIO].Value = 0;
                _pageVars.Remove("D1_TM_MEAS" + SnoIO);
                _pageVars.Remove("D1_CT_MEAS" + SnoIO);
                _pageVars.Remove("D1_SS_MEAS" + SnoIO);
                return;
            }

            // Any selection other than 0 or 1 gives the digital layout. The calibration grid is
            // hidden but its axis labels are still set to Ohm.
            tbAnal.Visibility = Visibility.Hidden;
            tbDigi.Visibility = Visibility.Visible;
            switch(noIO){
            case 1:
                OnAI1AnalogToDigital(true);
                break;
            case 2:
                OnAI2AnalogToDigital(true);
                break;
            case 3:
                OnAI3AnalogToDigital(true);
                break;
            }
            ChangeXAxisValueToTransducer20mA(false, noIO);
            var = dev.Data["D1_AN_MEASURE" + SnoIO] as LVarParameter;
            var.AccuracyValue = 0;
            (dev.Data as LDataGensysCompact).OnSpecVarAccuracyChanged(var);
            var.UnitValue = 0;
            (dev.Data as LDataGensysCompact).OnSpecVarUnitChanged(var);
            // The calibration points are reset to the 0..5000 ramp here too. The TM/CT/SS values
            // are not zeroed in this branch.
            dev.Data["D1_AN" + SnoIO + "_CALIB01"].Value = 0;
            dev.Data["D1_AN" + SnoIO + "_CALIB02"].Value = 500;
            dev.Data["D1_AN" + SnoIO + "_CALIB03"].Value = 1000;
            dev.Data["D1_AN" + SnoIO + "_CALIB04"].Value = 1500;
            dev.Data["D1_AN" + SnoIO + "_CALIB05"].Value = 2000;
            dev.Data["D1_AN" + SnoIO + "_CALIB06"].Value = 2500;
            dev.Data["D1_AN" + SnoIO + "_CALIB07"].Value = 3000;
            dev.Data["D1_AN" + SnoIO + "_CALIB08"].Value = 3500;
            dev.Data["D1_AN" + SnoIO + "_CALIB09"].Value = 4000;
            dev.Data["D1_AN" + SnoIO + "_CALIB10"].Value = 4500;
            dev.Data["D1_AN" + SnoIO + "_CALIB11"].Value = 5000;
            // Appends the three names to the static list. Every page instance then sees them
            // through PageVars.
            _pageVars.Add("D1_TM_MEAS" + SnoIO);
            _pageVars.Add("D1_CT_MEAS" + SnoIO);
            _pageVars.Add("D1_SS_MEAS" + SnoIO);
            return;
        }
        
        /// <summary>
        /// Change X axis value to 'Transducer 20mA'
        /// </summary>
        private void ChangeXAxisValueToTransducer20mA(bool ChangeToTransducer20mA, int noIO)
        {
            // Writes one of two fixed label sets onto the eleven calibration columns of one input
            // and its x-axis unit label. Only labels change, not the stored calibration values. An
            // input number outside 1..3 matches no case and changes nothing.
            switch (noIO)
            {
                case 1:
                    // In mA mode the labels run 0, 0.5, then in steps of about 2.1 up to 20. Note
                    // the uneven 2.2 and 2.6 gaps near the top.
                    if (ChangeToTransducer20mA == true)
                    {
                        UNIT_AN1_XAXIS.Content = "mA";
                        LBL_AN1_CALIB01.Content = "0";
                        LBL_AN1_CALIB02.Content = "0.5";
                        LBL_AN1_CALIB03.Content = "2.6";
                        LBL_AN1_CALIB04.Content = "4.7";
                        LBL_AN1_CALIB05.Content = "6.8";
                        LBL_AN1_CALIB06.Content = "8.9";
                        LBL_AN1_CALIB07.Content = "11";
                        LBL_AN1_CALIB08.Content = "13.1";
                        LBL_AN1_CALIB09.Content = "15.3";
                        LBL_AN1_CALIB10.Content = "17.4";
                        LBL_AN1_CALIB11.Content = "20";
                    }
                    else
                    {
                        // Ohm labels are (k-1)*50 for column k, e.g. CALIB05 = "200". These match
                        // the x positions the curve editor uses.
                        UNIT_AN1_XAXIS.Content = "Ohm";
                        LBL_AN1_CALIB01.Content = "0";
                        LBL_AN1_CALIB02.Content = "50";
                        LBL_AN1_CALIB03.Content = "100";
                        LBL_AN1_CALIB04.Content = "150";
                        LBL_AN1_CALIB05.Content = "200";
                        LBL_AN1_CALIB06.Content = "250";
                        LBL_AN1_CALIB07.Content = "300";
                        LBL_AN1_CALIB08.Content = "350";
                        LBL_AN1_CALIB09.Content = "400";
                        LBL_AN1_CALIB10.Content = "450";
                        LBL_AN1_CALIB11.Content = "500";
                    }
                    break;
                // Input 2 gets the same two label sets.
                case 2:
                    if (ChangeToTransducer20mA == true)
                    {
                        UNIT_AN2_XAXIS.Content = "mA";
                        LBL_AN2_CALIB01.Content = "0";
                        LBL_AN2_CALIB02.Content = "0.5";
                        LBL_AN2_CALIB03.Content = "2.6";
                        LBL_AN2_CALIB04.Content = "4.7";
                        LBL_AN2_CALIB05.Content = "6.8";
                        LBL_AN2_CALIB06.Content = "8.9";
                        LBL_AN2_CALIB07.Content = "11";
                        LBL_AN2_CALIB08.Content = "13.1";
                        LBL_AN2_CALIB09.Content = "15.3";
                        LBL_AN2_CALIB10.Content = "17.4";
                        LBL_AN2_CALIB11.Content = "20";
                    }
                    else
                    {
                        UNIT_AN2_XAXIS.Content = "Ohm";
                        LBL_AN2_CALIB01.Content = "0";
                        LBL_AN2_CALIB02.Content = "50";
                        LBL_AN2_CALIB03.Content = "100";
                        LBL_AN2_CALIB04.Content = "150";
                        LBL_AN2_CALIB05.Content = "200";
                        LBL_AN2_CALIB06.Content = "250";
                        LBL_AN2_CALIB07.Content = "300";
                        LBL_AN2_CALIB08.Content = "350";
                        LBL_AN2_CALIB09.Content = "400";
                        LBL_AN2_CALIB10.Content = "450";
                        LBL_AN2_CALIB11.Content = "500";
                    }
                    break;
                // Input 3 gets the same two label sets.
                case 3:
                    if (ChangeToTransducer20mA == true)
                    {
                        UNIT_AN3_XAXIS.Content = "mA";
                        LBL_AN3_CALIB01.Content = "0";
                        LBL_AN3_CALIB02.Content = "0.5";
                        LBL_AN3_CALIB03.Content = "2.6";
                        LBL_AN3_CALIB04.Content = "4.7";
                        LBL_AN3_CALIB05.Content = "6.8";
                        LBL_AN3_CALIB06.Content = "8.9";
                        LBL_AN3_CALIB07.Content = "11";
                        LBL_AN3_CALIB08.Content = "13.1";
                        LBL_AN3_CALIB09.Content = "15.3";
                        LBL_AN3_CALIB10.Content = "17.4";
                        LBL_AN3_CALIB11.Content = "20";
                    }
                    else
                    {
                        UNIT_AN3_XAXIS.Content = "Ohm";
                        LBL_AN3_CALIB01.Content = "0";
                        LBL_AN3_CALIB02.Content = "50";
                        LBL_AN3_CALIB03.Content = "100";
                        LBL_AN3_CALIB04.Content = "150";
                        LBL_AN3_CALIB05.Content = "200";
                        LBL_AN3_CALIB06.Content = "250";
                        LBL_AN3_CALIB07.Content = "300";
                        LBL_AN3_CALIB08.Content = "350";
                        LBL_AN3_CALIB09.Content = "400";
                        LBL_AN3_CALIB10.Content = "450";
                        LBL_AN3_CALIB11.Content = "500";
                    }
                    break;
            }
        }

        /// <summary>
        /// Event handler for LBL_AI
        /// </summary>
        private void LBL_AI_LostFocus(object sender, RoutedEventArgs e)
        {
            // Runs when an input-name text box loses focus. An empty box restores a default label.
            // Otherwise the text is cleaned and used as the label. Either way, the label is copied
            // from D1_AN_MEASUREn to the matching D1_INPUT entry.
            TextBox cb = sender as TextBox;
            if (cb == null) return;

            // The input number follows the first eleven characters of the text box name. For
            // example, eleven characters followed by "2" gives 2. Other suffixes throw as in
            // FCT_IO_DropDownClosed.
            int noIO = Convert.ToInt16(cb.Name.Substring(11));
            String SnoIO = Convert.ToString(noIO);

            // Empty text restores a default label that depends on the input's current function
            // value.
            if (cb.Text.Length == 0)
            {
                // Functions 0 and 1 both get "Input n", and every other value gets "20mATrans".
                // For example, x = 2 on input 3 sets "20mATrans".
                int x = Convert.ToInt32(dev.Data["D1_FCT_MEAS" + SnoIO].Value);
                if (x == 0)
                {
                    dev.Data["D1_AN_MEASURE" + SnoIO].Label = "Input " + SnoIO;
                }
                else if (x == 1)
                {
                    dev.Data["D1_AN_MEASURE" + SnoIO].Label = "Input " + SnoIO;
                }
                else
                {
                    dev.Data["D1_AN_MEASURE" + SnoIO].Label = "20mATrans";
                }
                // Input n mirrors its label to D1_INPUT(9+n): 1 → D1_INPUT10, 2 → D1_INPUT11, 3 →
                // D1_INPUT12.
                switch (noIO)
                {
                    case 1:
                        dev.Data["D1_INPUT10"].Label = dev.Data["D1_AN_MEASURE" + SnoIO].Label;
                        break;
                    case 2:
                        dev.Data["D1_INPUT11"].Label = dev.Data["D1_AN_MEASURE" + SnoIO].Label;
                        break;
                    case 3:
                        dev.Data["D1_INPUT12"].Label = dev.Data["D1_AN_MEASURE" + SnoIO].Label;
                        break;
                }
                return;
            }

            // Replace characters that are not allowed with "?"
            cb.Text = Regex.Replace(cb.Text, @"[^a-zA-Z0-9.!?#$()*+\-/:;=\[\]\^_\x20]", @"?");

            // Just above, each character outside ASCII letters, digits, space and the listed
            // punctuation became one '?', and the cleaned text was written back into the box. For
            // example, "Öl 2" becomes "?l 2". That cleaned text is the label stored below.
            switch (noIO)
            {
                case 1:
                    dev.Data["D1_AN_MEASURE" + SnoIO].Label = cb.Text;
                    dev.Data["D1_INPUT10"].Label = cb.Text;
                    break;
                case 2:
                    dev.Data["D1_AN_MEASURE" + SnoIO].Label = cb.Text;
                    dev.Data["D1_INPUT11"].Label = cb.Text;
                    break;
                case 3:
                    dev.Data["D1_AN_MEASURE" + SnoIO].Label = cb.Text;
                    dev.Data["D1_INPUT12"].Label = cb.Text;
                    break;
            }
        }

        #region ------------------ Analog input 1 ------------------
        private void OnAI1AccuracyChanged(object sender, SelectionChangedEventArgs e)
        {
            // Runs after the accuracy selection for input 1 changes. The handler notifies the data
            // object, then informs the device if input 1 is the selected oil-pressure or
            // water-temperature source. It returns early while DataContext holds no device.
            dev = DataContext as LDeviceGensysCompact;
            if (dev == null) return;

            LVarParameter v = dev.Data["D1_AN_MEASURE1"] as LVarParameter;
            (dev.Data as LDataGensysCompact).OnSpecVarAccuracyChanged(v);

            // Selector value 0 stands for input 1 here. Input 2's handlers test 1 and input 3's
            // test 2.
            if (Convert.ToInt32(dev.Data["D1_OIL_PRESSURE_SELECT"].Value) == 0)
            {
                dev.SetOilPressureVarAffected("D1_AN_MEASURE1");
            }
            if (Convert.ToInt32(dev.Data["D1_WATER_TEMP_SELECT"].Value) == 0)
            {
                dev.SetWaterTempVarAffected("D1_AN_MEASURE1");
            }
        }

        private void OnAI1UnitChanged(object sender, SelectionChangedEventArgs e)
        {
            // Same as the accuracy handler, but forwards a unit change.
            dev = DataContext as LDeviceGensysCompact;
            if (dev == null) return;

            LVarParameter v = dev.Data["D1_AN_MEASURE1"] as LVarParameter;
            (dev.Data as LDataGensysCompact).OnSpecVarUnitChanged(v);

            if (Convert.ToInt32(dev.Data["D1_OIL_PRESSURE_SELECT"].Value) == 0)
            {
                dev.SetOilPressureVarAffected("D1_AN_MEASURE1");
            }
            if (Convert.ToInt32(dev.Data["D1_WATER_TEMP_SELECT"].Value) == 0)
            {
                dev.SetWaterTempVarAffected("D1_AN_MEASURE1");
            }
        }

        /// <summary>
        /// Analog to digital input 1
        /// </summary>
        private void OnAI1AnalogToDigital(bool ChangeToDigital)
        {
            // Switches between two control sets for input 1. True hides accuracy, unit, EDIT and
            // the calibration grid, and shows the TM/CT/SS controls. False does the reverse. Every
            // control is set explicitly, so the result does not depend on the previous state.
            // Hidden, unlike Collapsed, keeps each control's layout space, so the page does not
            // reflow.
            if (ChangeToDigital)
            {
                AI1_ACC_LBL.Visibility = Visibility.Hidden;
                AI1_ACC_CB.Visibility = Visibility.Hidden;
                AI1_UNIT_LBL.Visibility = Visibility.Hidden;
                AI1_UNIT_CB.Visibility = Visibility.Hidden;
                AI1_EDIT_LBL.Visibility = Visibility.Hidden;
                AI1_EDIT_BT.Visibility = Visibility.Hidden;
                AI1_CALIB_GRID.Visibility = Visibility.Hidden;
                AI1_TM_DSP.Visibility = Visibility.Visible;
                AI1_TM_NUD.Visibility = Visibility.Visible;
                AI1_TM_UDSP.Visibility = Visibility.Visible;
                AI1_CT_DSP.Visibility = Visibility.Visible;
                AI1_CT_CB.Visibility = Visibility.Visible;
                AI1_SS_DSP.Visibility = Visibility.Visible;
                AI1_SS_CB.Visibility = Visibility.Visible;
            }
            else
            {
                AI1_ACC_LBL.Visibility = Visibility.Visible;
                AI1_ACC_CB.Visibility = Visibility.Visible;
                AI1_UNIT_LBL.Visibility = Visibility.Visible;
                AI1_UNIT_CB.Visibility = Visibility.Visible;
                AI1_EDIT_LBL.Visibility = Visibility.Visible;
                AI1_EDIT_BT.Visibility = Visibility.Visible;
                AI1_CALIB_GRID.Visibility = Visibility.Visible;
                AI1_TM_DSP.Visibility = Visibility.Hidden;
                AI1_TM_NUD.Visibility = Visibility.Hidden;
                AI1_TM_UDSP.Visibility = Visibility.Hidden;
                AI1_CT_DSP.Visibility = Visibility.Hidden;
                AI1_CT_CB.Visibility = Visibility.Hidden;
                AI1_SS_DSP.Visibility = Visibility.Hidden;
                AI1_SS_CB.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Event for Sensor Curve Editor 'EDIT' button
        /// </summary>
        private void EditAI1Calibration(object sender, RoutedEventArgs e)
        {
            // A local dev shadows the field, so this handler leaves the field unchanged. The
            // handler seeds a curve editor with input 1's eleven points, shows it, and writes the
            // edited points, unit and accuracy back when the editor returns data.
            LDeviceGensysCompact dev = DataContext as LDeviceGensysCompact;
            if (dev == null) return;

            double dataMin = 0.0;
            double dataMax = 500.0;

            LCurveEditor ed = new LCurveEditor();
            // Iterates a snapshot of the editor's keys while writing into ed.Lang, so the
            // collection is not enumerated while it changes. Each key must also be present in
            // dev.Lang.
            List<String> keys = new List<string>(ed.Lang.Keys);
            foreach (string key in keys)
            {
                ed.Lang[key] = dev.Lang[key].Value;
            }

            LVarParameter v = dev.Data["D1_AN_MEASURE1"] as LVarParameter;
            LVarParameter d;
            // n = 0..10 gives eleven points. The x label is n*50 and the key is padded to two
            // digits. For example, n = 3 gives x "150" and key D1_AN1_CALIB04. A null entry is
            // skipped, so fewer points may reach the editor.
            for (int n = 0; n <= 10; n++)
            {
                String x = (n * 50).ToString();
                String m = "D1_AN1_CALIB" + String.Format("{0:D2}", n + 1);
                // Writes each looked-up key to the trace listeners.
                Trace.WriteLine("n=" + m);
                d = (LVarParameter)dev.Data[m];
                if (d != null)
                {
                    ed.AddItem(x, Convert.ToDouble(d.Value));
                }
            }
            ed.Title = dev.Lang["Analog input 1"].Value;
            // The editor's x axis is always labelled Ohm and spans 0..500, whatever the function
            // value. The mA labels exist only on the page.
            ed.LabelX = dev.Lang["Ohm"].Value;
            ed.LabelY = v.Unit.Name;
            ed.DataAccuracy = v.Accuracy.Place;
            ed.RangeMinX = dataMin;
            ed.RangeMaxX = dataMax;
            // The value limits are ±32767 times the accuracy label parsed as a number in the
            // current culture. For example, a label of "0.1" gives -3276.7..3276.7. A label that
            // does not parse throws.
            ed.DataMin = -32767l * Convert.ToDouble(v.Accuracy.Label);
            ed.DataMax = 32767l * Convert.ToDouble(v.Accuracy.Label);
            // ed.Data is read right after ShowEditor returns, and a non-null result is treated as
            // edited data to apply.
            ed.Owner = Application.Current.MainWindow;
            ed.ShowEditor();

            // Write-back indexes ed.Data[0..10], so the returned data must hold at least eleven
            // entries.
            if (ed.Data != null)
            {
                dataMin = dataMax;
                dataMax = 0.0;
                for (int i = 0; i < 11; i++)
                {
                    // Copies both Name and Value of each editor point onto CALIB01..CALIB11 in
                    // order.
                    d = (LVarParameter)dev.Data["D1_AN1_CALIB" + String.Format("{0:D2}", i + 1)];
                    d.Name = ed.Data[i].Name;
                    d.Value = ed.Data[i].Value;
                }
                // A null unit label and an accuracy of -1 both leave the measure variable's
                // setting unchanged.
                if (ed.LabelY != null) v.UnitName = ed.LabelY;
                if (ed.DataAccuracy != -1) v.AccuracyName = Convert.ToString(ed.DataAccuracy);
            }
        }
        #endregion

        #region ------------------ Analog input 2 ------------------
        private void OnAI2AccuracyChanged(object sender, SelectionChangedEventArgs e)
        {
            // Input 2 version of the accuracy handler. This input counts as the oil-pressure or
            // water-temperature source when the selector equals 1.
            dev = DataContext as LDeviceGensysCompact;
            if (dev == null) return;

            LVarParameter v = dev.Data["D1_AN_MEASURE2"] as LVarParameter;
            (dev.Data as LDataGensysCompact).OnSpecVarAccuracyChanged(v);

            if (Convert.ToInt32(dev.Data["D1_OIL_PRESSURE_SELECT"].Value) == 1)
            {
                dev.SetOilPressureVarAffected("D1_AN_MEASURE2");
            }
            if (Convert.ToInt32(dev.Data["D1_WATER_TEMP_SELECT"].Value) == 1)
            {
                dev.SetWaterTempVarAffected("D1_AN_MEASURE2");
            }
        }

        private void OnAI2UnitChanged(object sender, SelectionChangedEventArgs e)
        {
            // Input 2 unit handler, with the same selector value 1 as the accuracy handler above.
            dev = DataContext as LDeviceGensysCompact;
            if (dev == null) return;

            LVarParameter v = dev.Data["D1_AN_MEASURE2"] as LVarParameter;
            (dev.Data as LDataGensysCompact).OnSpecVarUnitChanged(v);

            if (Convert.ToInt32(dev.Data["D1_OIL_PRESSURE_SELECT"].Value) == 1)
            {
                dev.SetOilPressureVarAffected("D1_AN_MEASURE2");
            }
            if (Convert.ToInt32(dev.Data["D1_WATER_TEMP_SELECT"].Value) == 1)
            {
                dev.SetWaterTempVarAffected("D1_AN_MEASURE2");
            }
        }

        /// <summary>
        /// Analog to digital input 2
        /// </summary>
        private void OnAI2AnalogToDigital(bool ChangeToDigital)
        {
            // Toggles input 2's two control sets exactly as OnAI1AnalogToDigital does for input 1.
            if (ChangeToDigital)
            {
                AI2_ACC_LBL.Visibility = Visibility.Hidden;
                AI2_ACC_CB.Visibility = Visibility.Hidden;
                AI2_UNIT_LBL.Visibility = Visibility.Hidden;
                AI2_UNIT_CB.Visibility = Visibility.Hidden;
                AI2_EDIT_LBL.Visibility = Visibility.Hidden;
                AI2_EDIT_BT.Visibility = Visibility.Hidden;
                AI2_CALIB_GRID.Visibility = Visibility.Hidden;
                AI2_TM_DSP.Visibility = Visibility.Visible;
                AI2_TM_NUD.Visibility = Visibility.Visible;
                AI2_TM_UDSP.Visibility = Visibility.Visible;
                AI2_CT_DSP.Visibility = Visibility.Visible;
                AI2_CT_CB.Visibility = Visibility.Visible;
                AI2_SS_DSP.Visibility = Visibility.Visible;
                AI2_SS_CB.Visibility = Visibility.Visible;
            }
            else
            {
                AI2_ACC_LBL.Visibility = Visibility.Visible;
                AI2_ACC_CB.Visibility = Visibility.Visible;
                AI2_UNIT_LBL.Visibility = Visibility.Visible;
                AI2_UNIT_CB.Visibility = Visibility.Visible;
                AI2_EDIT_LBL.Visibility = Visibility.Visible;
                AI2_EDIT_BT.Visibility = Visibility.Visible;
                AI2_CALIB_GRID.Visibility = Visibility.Visible;
                AI2_TM_DSP.Visibility = Visibility.Hidden;
                AI2_TM_NUD.Visibility = Visibility.Hidden;
                AI2_TM_UDSP.Visibility = Visibility.Hidden;
                AI2_CT_DSP.Visibility = Visibility.Hidden;
                AI2_CT_CB.Visibility = Visibility.Hidden;
                AI2_SS_DSP.Visibility = Visibility.Hidden;
                AI2_SS_CB.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Event for Sensor Curve Editor 'EDIT' button
        /// </summary>
        private void EditAI2Calibration(object sender, RoutedEventArgs e)
        {
            // Same editor round trip as input 1, on D1_AN2_CALIB01..11, titled Analog input 2,
            // without the trace output.
            LDeviceGensysCompact dev = DataContext as LDeviceGensysCompact;
            if (dev == null) return;

            double dataMin = 0.0;
            double dataMax = 500.0;

            LCurveEditor ed = new LCurveEditor();
            List<String> keys = new List<string>(ed.Lang.Keys);
            foreach (string key in keys)
            {
                ed.Lang[key] = dev.Lang[key].Value;
            }
            LVarParameter v = dev.Data["D1_AN_MEASURE2"] as LVarParameter;
            LVarParameter d;
            // Eleven points at x = 0, 50 .. 500.
            for (int n = 0; n <= 10; n++)
            {
                String x = (n * 50).ToString();
                d = (LVarParameter)dev.Data["D1_AN2_CALIB" + String.Format("{0:D2}", n + 1)];
                if (d != null)
                {
                    ed.AddItem(x, Convert.ToDouble(d.Value));
                }
            }
            ed.Title = dev.Lang["Analog input 2"].Value;
            ed.LabelX = dev.Lang["Ohm"].Value;
            ed.LabelY = v.Unit.Name;
            ed.DataAccuracy = v.Accuracy.Place;
            ed.RangeMinX = dataMin;
            ed.RangeMaxX = dataMax;
            ed.DataMin = -32767l * Convert.ToDouble(v.Accuracy.Label);
            ed.DataMax = 32767l * Convert.ToDouble(v.Accuracy.Label);
            ed.Owner = Application.Current.MainWindow;
            ed.ShowEditor();

            // Writes back eleven names and values, then unit and accuracy, as for input 1.
            if (ed.Data != null)
            {
                dataMin = dataMax;
                dataMax = 0.0;
                for (int i = 0; i < 11; i++)
                {
                    d = (LVarParameter)dev.Data["D1_AN2_CALIB" + String.Format("{0:D2}", i + 1)];
                    d.Name = ed.Data[i].Name;
                    d.Value = ed.Data[i].Value;
                }
                if (ed.LabelY != null) v.UnitName = ed.LabelY;
                if (ed.DataAccuracy != -1) v.AccuracyName = Convert.ToString(ed.DataAccuracy);
            }
        }
        #endregion

        #region ------------------ Analog input 3 ------------------
        private void OnAI3AccuracyChanged(object sender, SelectionChangedEventArgs e)
        {
            // Input 3 version of the accuracy handler. This input counts as the oil-pressure or
            // water-temperature source when the selector equals 2.
            dev = DataContext as LDeviceGensysCompact;
            if (dev == null) return;

            LVarParameter v = dev.Data["D1_AN_MEASURE3"] as LVarParameter;
            (dev.Data as LDataGensysCompact).OnSpecVarAccuracyChanged(v);

            if (Convert.ToInt32(dev.Data["D1_OIL_PRESSURE_SELECT"].Value) == 2)
            {
                dev.SetOilPressureVarAffected("D1_AN_MEASURE3");
            }
            if (Convert.ToInt32(dev.Data["D1_WATER_TEMP_SELECT"].Value) == 2)
            {
                dev.SetWaterTempVarAffected("D1_AN_MEASURE3");
            }
        }

        private void OnAI3UnitChanged(object sender, SelectionChangedEventArgs e)
        {
            // Input 3 unit handler, with the same selector value 2.
            dev = DataContext as LDeviceGensysCompact;
            if (dev == null) return;

            LVarParameter v = dev.Data["D1_AN_MEASURE3"] as LVarParameter;
            (dev.Data as LDataGensysCompact).OnSpecVarUnitChanged(v);

            if (Convert.ToInt32(dev.Data["D1_OIL_PRESSURE_SELECT"].Value) == 2)
            {
                dev.SetOilPressureVarAffected("D1_AN_MEASURE3");
            }
            if (Convert.ToInt32(dev.Data["D1_WATER_TEMP_SELECT"].Value) == 2)
            {
                dev.SetWaterTempVarAffected("D1_AN_MEASURE3");
            }
        }

        /// <summary>
        /// Analog to digital input 3
        /// </summary>
        private void OnAI3AnalogToDigital(bool ChangeToDigital)
        {
            // Toggles input 3's two control sets exactly as for input 1.
            if (ChangeToDigital)
            {
                AI3_ACC_LBL.Visibility = Visibility.Hidden;
                AI3_ACC_CB.Visibility = Visibility.Hidden;
                AI3_UNIT_LBL.Visibility = Visibility.Hidden;
                AI3_UNIT_CB.Visibility = Visibility.Hidden;
                AI3_EDIT_LBL.Visibility = Visibility.Hidden;
                AI3_EDIT_BT.Visibility = Visibility.Hidden;
                AI3_CALIB_GRID.Visibility = Visibility.Hidden;
                AI3_TM_DSP.Visibility = Visibility.Visible;
                AI3_TM_NUD.Visibility = Visibility.Visible;
                AI3_TM_UDSP.Visibility = Visibility.Visible;
                AI3_CT_DSP.Visibility = Visibility.Visible;
                AI3_CT_CB.Visibility = Visibility.Visible;
                AI3_SS_DSP.Visibility = Visibility.Visible;
                AI3_SS_CB.Visibility = Visibility.Visible;
            }
            else
            {
                AI3_ACC_LBL.Visibility = Visibility.Visible;
                AI3_ACC_CB.Visibility = Visibility.Visible;
                AI3_UNIT_LBL.Visibility = Visibility.Visible;
                AI3_UNIT_CB.Visibility = Visibility.Visible;
                AI3_EDIT_LBL.Visibility = Visibility.Visible;
                AI3_EDIT_BT.Visibility = Visibility.Visible;
                AI3_CALIB_GRID.Visibility = Visibility.Visible;
                AI3_TM_DSP.Visibility = Visibility.Hidden;
                AI3_TM_NUD.Visibility = Visibility.Hidden;
                AI3_TM_UDSP.Visibility = Visibility.Hidden;
                AI3_CT_DSP.Visibility = Visibility.Hidden;
                AI3_CT_CB.Visibility = Visibility.Hidden;
                AI3_SS_DSP.Visibility = Visibility.Hidden;
                AI3_SS_CB.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Event for Sensor Curve Editor 'EDIT' button
        /// </summary>
        private void EditAI3Calibration(object sender, RoutedEventArgs e)
        {
            // Same editor round trip on D1_AN3_CALIB01..11, titled Analog input 3.
            LDeviceGensysCompact dev = DataContext as LDeviceGensysCompact;
            if (dev == null) return;

            double dataMin = 0.0;
            double dataMax = 500.0;

            LCurveEditor ed = new LCurveEditor();
            List<String> keys = new List<string>(ed.Lang.Keys);
            foreach (string key in keys)
            {
                ed.Lang[key] = dev.Lang[key].Value;
            }
            
            LVarParameter v = dev.Data["D1_AN_MEASURE3"] as LVarParameter;
            LVarParameter d;
            // Eleven points at x = 0, 50 .. 500, skipping null entries.
            for (int n = 0; n <= 10; n++)
            {
                String x = (n * 50).ToString();
                d = (LVarParameter)dev.Data["D1_AN3_CALIB" + String.Format("{0:D2}", n + 1)];
                if (d != null)
                {
                    ed.AddItem(x, Convert.ToDouble(d.Value));
                }
            }
            ed.Title = dev.Lang["Analog input 3"].Value;
            ed.LabelX = dev.Lang["Ohm"].Value;
            ed.LabelY = v.Unit.Name;
            ed.DataAccuracy = v.Accuracy.Place;
            ed.RangeMinX = dataMin;
            ed.RangeMaxX = dataMax;
            ed.DataMin = -32767l * Convert.ToDouble(v.Accuracy.Label);
            ed.DataMax = 32767l * Convert.ToDouble(v.Accuracy.Label);
            ed.Owner = Application.Current.MainWindow;
            ed.ShowEditor();

            // Write-back of eleven points, unit and accuracy, as for the other inputs.
            if (ed.Data != null)
            {
                dataMin = dataMax;
                dataMax = 0.0;
                for (int i = 0; i < 11; i++)
                {
                    d = (LVarParameter)dev.Data["D1_AN3_CALIB" + String.Format("{0:D2}", i + 1)];
                    d.Name = ed.Data[i].Name;
                    d.Value = ed.Data[i].Value;
                }
                if (ed.LabelY != null) v.UnitName = ed.LabelY;
                if (ed.DataAccuracy != -1) v.AccuracyName = Convert.ToString(ed.DataAccuracy);
            }
        }
        #endregion

        /// <summary>
        /// Print order for input 1: the same 14 names it starts with in _pageVars. Nothing here
        /// changes these lists, so the print view never lists TM/CT/SS even after they join the
        /// page list.
        /// </summary>
        private static readonly List<string> _group1 = new List<string>
        {
            "D1_AN_MEASURE1", "D1_INPUT10", "D1_FCT_MEAS1", "D1_AN1_CALIB01", "D1_AN1_CALIB02", "D1_AN1_CALIB03", "D1_AN1_CALIB04", "D1_AN1_CALIB05", "D1_AN1_CALIB06", 
            "D1_AN1_CALIB07", "D1_AN1_CALIB08", "D1_AN1_CALIB09", "D1_AN1_CALIB10", "D1_AN1_CALIB11"
        };

        /// <summary>
        /// Print order for input 2, 14 names.
        /// </summary>
        private static readonly List<string> _group2 = new List<string>
        {
            "D1_AN_MEASURE2", "D1_INPUT11", "D1_FCT_MEAS2",
            "D1_AN2_CALIB01", "D1_AN2_CALIB02", "D1_AN2_CALIB03", "D1_AN2_CALIB04", "D1_AN2_CALIB05", "D1_AN2_CALIB06", "D1_AN2_CALIB07", "D1_AN2_CALIB08", 
            "D1_AN2_CALIB09", "D1_AN2_CALIB10", "D1_AN2_CALIB11"
        };

        /// <summary>
        /// Print order for input 3, 14 names.
        /// </summary>
        private static readonly List<string> _group3 = new List<string>
        {
            "D1_AN_MEASURE3", "D1_INPUT12", "D1_FCT_MEAS3", 
            "D1_AN3_CALIB01", "D1_AN3_CALIB02", "D1_AN3_CALIB03", "D1_AN3_CALIB04", "D1_AN3_CALIB05", "D1_AN3_CALIB06", "D1_AN3_CALIB07", "D1_AN3_CALIB08", "D1_AN3_CALIB09", "D1_AN3_CALIB10", "D1_AN3_CALIB11"
        };

        /// <summary>
        /// Builds a four-column string table: one "h"-marked header row, then for each input a
        /// title row followed by its 14 variables. That makes 1 + 3 × 15 = 46 rows. A null device
        /// gives null. Each name must resolve to an LVarParameter, or p is null and the row access
        /// throws.
        /// </summary>
        public static DataTable GetPrintView(LDeviceGensysCompact d)
        {
            if (d == null) return null;
            DataTable t = new DataTable();
            // Type.GetType("System.String") yields typeof(string), so every column holds strings.
            t.Columns.Add("Name", Type.GetType("System.String"));
            t.Columns.Add("Display", Type.GetType("System.String"));
            t.Columns.Add("Value", Type.GetType("System.String"));
            t.Columns.Add("Unit", Type.GetType("System.String"));
            t.Rows.Add(new Object[] { d.Lang["Analog inputs"].Value, "h", "", "" });

            t.Rows.Add(new Object[] { d.Lang["Analog input 1"].Value, "", "", "" });
            LVarParameter p;
            foreach (String s in _group1)
            {
                p = d.Data[s] as LVarParameter;
                // Row values are the variable number, label, formatted value and unit label, in
                // the column order above.
                t.Rows.Add(new object[] { p.Num, p.Label, p.ValueFormatted, p.Unit.Label });
            }

            t.Rows.Add(new Object[] { d.Lang["Analog input 2"].Value, "", "", "" });
            foreach (String s in _group2)
            {
                p = d.Data[s] as LVarParameter;
                t.Rows.Add(new object[] { p.Num, p.Label, p.ValueFormatted, p.Unit.Label });
            }

            t.Rows.Add(new Object[] { d.Lang["Analog input 3"].Value, "", "", "" });
            foreach (String s in _group3)
            {
                p = d.Data[s] as LVarParameter;
                t.Rows.Add(new object[] { p.Num, p.Label, p.ValueFormatted, p.Unit.Label });
            }
            return t;
        }

        private void D1_FCT_MEAS1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Keeps the function combo from showing no selection. A null SelectedValue is replaced
            // by the last non-null value, and setting it raises SelectionChanged again, which then
            // records that value. The sender must be a ComboBox whose value Convert.ToInt32
            // accepts.
            var comboBox = sender as ComboBox;
            if (comboBox.SelectedValue == null)
            {
                comboBox.SelectedValue = D1_FCT_MEAS1_oldValue;
                return;
            }
            D1_FCT_MEAS1_oldValue = Convert.ToInt32(comboBox.SelectedValue);
        }
        /// <summary>
        /// Last non-null selection for input 1. It is 0 until a value has been selected.
        /// </summary>
        int D1_FCT_MEAS1_oldValue = 0;

        private void D1_FCT_MEAS2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Same restore-on-null logic for input 2's function combo.
            var comboBox = sender as ComboBox;
            if (comboBox.SelectedValue == null)
            {
                comboBox.SelectedValue = D1_FCT_MEAS2_oldValue;
                return;
            }
            D1_FCT_MEAS2_oldValue = Convert.ToInt32(comboBox.SelectedValue);
        }

        /// <summary>
        /// Last non-null selection for input 2, 0 at start.
        /// </summary>
        int D1_FCT_MEAS2_oldValue = 0;

        private void D1_FCT_MEAS3_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Same restore-on-null logic for input 3's function combo.
            var comboBox = sender as ComboBox;
            if (comboBox.SelectedValue == null)
            {
                comboBox.SelectedValue = D1_FCT_MEAS3_oldValue;
                return;
            }
            D1_FCT_MEAS3_oldValue = Convert.ToInt32(comboBox.SelectedValue);
        }

        /// <summary>
        /// Last non-null selection for input 3, 0 at start.
        /// </summary>
        int D1_FCT_MEAS3_oldValue = 0;
    }
}
