/*
 * Drives a WPF page for setting up and calibrating three analog inputs of an LDeviceLorrotec2,
 * whose variables are looked up by name in dev.Data. When the view loads, each input's D1_FCT_MEAS
 * value picks its layout: 1 shows mA axis labels, above 1 swaps the calibration controls for
 * TM/CT/SS controls, and anything else shows Ohm labels. Closing an input's function drop-down
 * compares the choice with the value recorded when it opened. A real change resets that input's 11
 * calibration points, accuracy and unit, relabels it, and adds or removes its TM/CT/SS names in
 * the static _pageVars list. The edit buttons open an LCurveEditor on the 11 points and write the
 * result back, and the static PageVars and GetPrintView give callers the page's variables without
 * an instance.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using DravoVio.Widget;

namespace DravoVio.Device.Lorrotec2V1.View
{
    public partial class AnalogInCalibVW : LViewLorrotec2
    {
        #region Private Variable
        /// <summary>
        /// Device taken from DataContext. Loaded and most handlers reassign it, while
        /// LBL_AI_LostFocus uses it as last set, so it stays null until one of them has run.
        /// </summary>
        private LDeviceLorrotec2 dev;
        /// <summary>
        /// Value of the item selected when a function drop-down opened. One field serves all three
        /// drop-downs, each opening overwriting it, and FCT_IO_DropDownClosed both compares against
        /// it and restores it.
        /// </summary>
        private int CBCurrentValue;

        /// <summary>
        /// Last non-null SelectedValue of input 1's function combo, put back when the selection
        /// turns null. It starts at 0 until a value is seen. The next two fields do the same for
        /// inputs 2 and 3.
        /// </summary>
        private int D1_FCT_MEAS1_oldValue;
        private int D1_FCT_MEAS2_oldValue;
        private int D1_FCT_MEAS3_oldValue;
        #endregion

        /// <summary>
        /// Builds the XAML controls and subscribes to Loaded, the point where the device data can
        /// first be read.
        /// </summary>
        public AnalogInCalibVW()
        {
            InitializeComponent();
            Loaded += AnalogInCalibVW_Loaded;

            // Until Loaded reads the function values, all three inputs start with their analog
            // calibration controls shown and their digital controls hidden.
            OnAI1AnalogToDigital(false);
            OnAI2AnalogToDigital(false);
            OnAI3AnalogToDigital(false);
        }

        /// <summary>
        /// Sets each input's layout from its stored function value. WPF can raise Loaded again when
        /// the view re-enters the visual tree, and each time the layout is rebuilt from the current
        /// data.
        /// </summary>
        private void AnalogInCalibVW_Loaded(object sender, RoutedEventArgs e)
        {
            // DataContext is available only once the view is loaded, so the initial layout is
            // built from the device data here rather than in the constructor. A DataContext that
            // is not an LDeviceLorrotec2 leaves dev null, and the next line then throws.
            dev = DataContext as LDeviceLorrotec2;
            // Function 1 gives the mA axis with analog controls. Any value above 1 gives the
            // digital controls, and 0 or a negative value gives the Ohm axis with analog controls.
            // For example, a stored 3 hides the calibration grid and shows the TM/CT/SS controls.
            // Inputs 2 and 3 below follow the same three cases.
            if (System.Convert.ToInt32(dev.Data["D1_FCT_MEAS1"].Value) == 1)
            {
                ChangeXAxisValueToTransducer20mA(true, 1);
                OnAI1AnalogToDigital(false);

                // After every branch here and in FCT_IO_DropDownClosed, exactly one of each
                // Tb_Lbl_Anal/Tb_Lbl_Digi pair is visible.
                Tb_Lbl_Anal1.Visibility = Visibility.Visible;
                Tb_Lbl_Digi1.Visibility = Visibility.Hidden;
            }
            else if (System.Convert.ToInt32(dev.Data["D1_FCT_MEAS1"].Value) > 1)
            {
                ChangeXAxisValueToTransducer20mA(false, 1);
                OnAI1AnalogToDigital(true);

                Tb_Lbl_Anal1.Visibility = Visibility.Hidden;
                Tb_Lbl_Digi1.Visibility = Visibility.Visible;
            }
            else
            {
                ChangeXAxisValueToTransducer20mA(false, 1);
                OnAI1AnalogToDigital(false);

                Tb_Lbl_Anal1.Visibility = Visibility.Visible;
                Tb_Lbl_Digi1.Visibility = Visibility.Hidden;
            }

            if (System.Convert.ToInt32(dev.Data["D1_FCT_MEAS2"].Value) == 1)
            {
                ChangeXAxisValueToTransducer20mA(true, 2);
                OnAI2AnalogToDigital(false);

                Tb_Lbl_Anal2.Visibility = Visibility.Visible;
                Tb_Lbl_Digi2.Visibility = Visibility.Hidden;
            }
            else if (System.Convert.ToInt32(dev.Data["D1_FCT_MEAS2"].Value) > 1)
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

            if (System.Convert.ToInt32(dev.Data["D1_FCT_MEAS3"].Value) == 1)
            {
                ChangeXAxisValueToTransducer20mA(true, 3);
                OnAI3AnalogToDigital(false);

                Tb_Lbl_Anal3.Visibility = Visibility.Visible;
                Tb_Lbl_Digi3.Visibility = Visibility.Hidden;
            }
            else if (System.Convert.ToInt32(dev.Data["D1_FCT_MEAS3"].Value) > 1)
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
        /// Records the current choice as the drop-down opens, so the close handler can tell a real
        /// change from reselecting the same item and can roll back a rejected one. It returns
        /// without recording if the sender is not a ComboBox or the selected item is not an LItem,
        /// and the earlier record then stays.
        /// </summary>
        private void FCT_IO_DropDownOpened(object sender, EventArgs e)
        {
            var cb = sender as ComboBox; if (cb == null) return;
            var si = cb.SelectedItem as LItem; if (si == null) return;

            CBCurrentValue = si.Value;
        }

        /// <summary>
        /// Applies a change of an input's function once its drop-down closes. The new value picks
        /// analog (0), 20 mA transducer (1) or digital (any other value but -1). Every applied case
        /// overwrites the calibration table and resets the accuracy and unit of D1_AN_MEASUREn, so
        /// the previous calibration is lost.
        /// </summary>
        private void FCT_IO_DropDownClosed(object sender, EventArgs e)
        {
            // state
            dev = DataContext as LDeviceLorrotec2;

            // sender
            var cb = sender as ComboBox; if (cb == null) return;
            // With no LItem selected, nothing changes.
            var si = cb.SelectedItem as LItem; if (si == null) return;

            // Reselecting the value seen at opening leaves the calibration table as is; without
            // this check it would be reset to the defaults below.
            if (CBCurrentValue == si.Value) return; // identical item selected

            // Value -1 marks an item that cannot be applied: the earlier value is put back and
            // nothing else changes.
            if (si.Value == -1)
            {
                cb.SelectedValue = CBCurrentValue;
                return;
            }

            // The input number is whatever follows the first five characters of the combo's name,
            // parsed as a 16-bit integer. For example, a tail of "2" gives n = 2 and nn = "2",
            // which builds keys such as D1_FCT_MEAS2. A non-numeric tail throws FormatException.
            int n = System.Convert.ToInt16(cb.Name.Substring(5));
            string nn = System.Convert.ToString(n);

            var fct = System.Convert.ToInt32(dev.Data["D1_FCT_MEAS" + nn].Value);

            // Input 1's text blocks are the fallback for any n that is not 2 or 3, and such an n
            // also matches none of the switch cases below.
            var tbAnal = n == 2 ? Tb_Lbl_Anal2 : n == 3 ? Tb_Lbl_Anal3 : Tb_Lbl_Anal1;
            var tbDigi = n == 2 ? Tb_Lbl_Digi2 : n == 3 ? Tb_Lbl_Digi3 : Tb_Lbl_Digi1;

            LVarParameter varAN;
            // Analog mode names the measurement and its D1_INPUT1x variable "Analog n", for
            // example "Analog 2" for n = 2.
            if (si.Value == 0)
            {
                tbAnal.Visibility = Visibility.Visible;
                tbDigi.Visibility = Visibility.Hidden;
                dev.Data["D1_AN_MEASURE" + nn].Label = "Analog " + nn;

                switch (n)
                {
                    case 1: dev.Data["D1_INPUT10"].Label = "Analog " + nn; break;
                    case 2: dev.Data["D1_INPUT11"].Label = "Analog " + nn; break;
                    case 3: dev.Data["D1_INPUT12"].Label = "Analog " + nn; break;
                }

                switch (n)
                {
                    case 1: OnAI1AnalogToDigital(false); break;
                    case 2: OnAI2AnalogToDigital(false); break;
                    case 3: OnAI3AnalogToDigital(false); break;
                }

                // Ohm axis labels, 0 to 500 in steps of 50.
                ChangeXAxisValueToTransducer20mA(false, n);

                // The as-cast gives null if the variable is not an LVarParameter, and the next
                // line then throws.
                varAN = dev.Data["D1_AN_MEASURE" + nn] as LVarParameter;

                // Accuracy and unit are set back to 0, and the data object is notified after each
                // one so it can react to both changes in turn.
                varAN.AccuracyValue = 0;
                (dev.Data as LDataLorrotec2).OnSpecVarAccuracyChanged(varAN);
                varAN.UnitValue = 0;
                (dev.Data as LDataLorrotec2).OnSpecVarUnitChanged(varAN);

                // The 11 calibration points are reset to a straight line, point k getting (k - 1)
                // * 500: CALIB01 = 0, CALIB06 = 2500, CALIB11 = 5000. All three branches write
                // this same table.
                dev.Data["D1_AN" + nn + "_CALIB01"].Value = 0;
                dev.Data["D1_AN" + nn + "_CALIB02"].Value = 500;
                dev.Data["D1_AN" + nn + "_CALIB03"].Value = 1000;
                dev.Data["D1_AN" + nn + "_CALIB04"].Value = 1500;
                dev.Data["D1_AN" + nn + "_CALIB05"].Value = 2000;
                dev.Data["D1_AN" + nn + "_CALIB06"].Value = 2500;
                dev.Data["D1_AN" + nn + "_CALIB07"].Value = 3000;
                dev.Data["D1_AN" + nn + "_CALIB08"].Value = 3500;
                dev.Data["D1_AN" + nn + "_CALIB09"].Value = 4000;
                dev.Data["D1_AN" + nn + "_CALIB10"].Value = 4500;
                dev.Data["D1_AN" + nn + "_CALIB11"].Value = 5000;

                // Digital-only settings are zeroed, and their names are removed from the static
                // _pageVars list so that later PageVars calls, for any instance, leave them out.
                // Remove does nothing when a name is not in the list.
                dev.Data["D1_TM_MEAS" + nn].Value = 0;
                dev.Data["D1_CT_MEAS" + nn].Value = 0;
                dev.Data["D1_SS_MEAS" + nn].Value = 0;

                _pageVars.Remove("D1_TM_MEAS" + nn);
                _pageVars.Remove("D1_CT_MEAS" + nn);
                _pageVars.Remove("D1_SS_MEAS" + nn);
            }
            else if (si.Value == 1)
            {
                tbAnal.Visibility = Visibility.Visible;
                tbDigi.Visibility = Visibility.Hidden;
                dev.Data["D1_AN_MEASURE" + nn].Label = "20mATrans";

                switch (n)
                {
                    case 1: dev.Data["D1_INPUT10"].Label = "20mATrans"; break;
                    case 2: dev.Data["D1_INPUT11"].Label = "20mATrans"; break;
                    case 3: dev.Data["D1_INPUT12"].Label = "20mATrans"; break;
                }

                switch (n)
                {
                    case 1: OnAI1AnalogToDigital(false); break;
                    case 2: OnAI2AnalogToDigital(false); break;
                    case 3: OnAI3AnalogToDigital(false); break;
                }

                // Switches the axis labels to the mA scale, 0 to 20.
                ChangeXAxisValueToTransducer20mA(true, n);

                varAN = dev.Data["D1_AN_MEASURE" + nn] as LVarParameter;

                varAN.AccuracyValue = 0;
                (dev.Data as LDataLorrotec2).OnSpecVarAccuracyChanged(varAN);
                varAN.UnitValue = 0;
                (dev.Data as LDataLorrotec2).OnSpecVarUnitChanged(varAN);

                dev.Data["D1_AN" + nn + "_CALIB01"].Value = 0;
                dev.Data["D1_AN" + nn + "_CALIB02"].Value = 500;
                dev.Data["D1_AN" + nn + "_CALIB03"].Value = 1000;
                dev.Data["D1_AN" + nn + "_CALIB04"].Value = 1500;
                dev.Data["D1_AN" + nn + "_CALIB05"].Value = 2000;
                dev.Data["D1_AN" + nn + "_CALIB06"].Value = 2500;
                dev.Data["D1_AN" + nn + "_CALIB07"].Value = 3000;
                dev.Data["D1_AN" + nn + "_CALIB08"].Value = 3500;
                dev.Data["D1_AN" + nn + "_CALIB09"].Value = 4000;
                dev.Data["D1_AN" + nn + "_CALIB10"].Value = 4500;
                dev.Data["D1_AN" + nn + "_CALIB11"].Value = 5000;

                dev.Data["D1_TM_MEAS" + nn].Value = 0;
                dev.Data["D1_CT_MEAS" + nn].Value = 0;
                dev.Data["D1_SS_MEAS" + nn].Value = 0;

                _pageVars.Remove("D1_TM_MEAS" + nn);
                _pageVars.Remove("D1_CT_MEAS" + nn);
                _pageVars.Remove("D1_SS_MEAS" + nn);
            }
            else
            {
                // Digital mode covers 2 and up, or any negative value other than -1. The analog
                // label is hidden, the TM/CT/SS controls are shown, and the calibration points are
                // still reset below.
                tbAnal.Visibility = Visibility.Hidden;
                tbDigi.Visibility = Visibility.Visible;

                switch (n)
                {
                    case 1: OnAI1AnalogToDigital(true); break;
                    case 2: OnAI2AnalogToDigital(true); break;
                    case 3: OnAI3AnalogToDigital(true); break;
                }

                ChangeXAxisValueToTransducer20mA(false, n);
                varAN = dev.Data["D1_AN_MEASURE" + nn] as LVarParameter;

                varAN.AccuracyValue = 0;
                (dev.Data as LDataLorrotec2).OnSpecVarAccuracyChanged(varAN);
                varAN.UnitValue = 0;
                (dev.Data as LDataLorrotec2).OnSpecVarUnitChanged(varAN);

                dev.Data["D1_AN" + nn + "_CALIB01"].Value = 0;
                dev.Data["D1_AN" + nn + "_CALIB02"].Value = 500;
                dev.Data["D1_AN" + nn + "_CALIB03"].Value = 1000;
                dev.Data["D1_AN" + nn + "_CALIB04"].Value = 1500;
                dev.Data["D1_AN" + nn + "_CALIB05"].Value = 2000;
                dev.Data["D1_AN" + nn + "_CALIB06"].Value = 2500;
                dev.Data["D1_AN" + nn + "_CALIB07"].Value = 3000;
                dev.Data["D1_AN" + nn + "_CALIB08"].Value = 3500;
                dev.Data["D1_AN" + nn + "_CALIB09"].Value = 4000;
                dev.Data["D1_AN" + nn + "_CALIB10"].Value = 4500;
                dev.Data["D1_AN" + nn + "_CALIB11"].Value = 5000;

                // Digital mode appends the three TM/CT/SS names to the static _pageVars list, so
                // PageVars reports them for every instance from now on.
                _pageVars.Add("D1_TM_MEAS" + nn);
                _pageVars.Add("D1_CT_MEAS" + nn);
                _pageVars.Add("D1_SS_MEAS" + nn);

                // Get digital input label
                var varDI = dev.GetVarByNum(System.Convert.ToString(si.Value)) as LVarParameter;
                // The selected value, as a string, is passed to GetVarByNum. If no LVarParameter
                // comes back, the method stops here after the resets above, and the input keeps
                // its previous labels.
                if (varDI == null) return;

                // The digital input's own label becomes the label of the measurement and of its
                // D1_INPUT1x variable, so both show the same name.
                dev.Data["D1_AN_MEASURE" + nn].Label = varDI.Label;
                switch (n)
                {
                    case 1: dev.Data["D1_INPUT10"].Label = varDI.Label; break;
                    case 2: dev.Data["D1_INPUT11"].Label = varDI.Label; break;
                    case 3: dev.Data["D1_INPUT12"].Label = varDI.Label; break;
                }
            }
        }

        /// <summary>
        /// Keeps the combo from staying empty: a null SelectedValue is replaced by the last value
        /// seen, otherwise that value is recorded. Either way, MAJAIEngineProtect is then called on
        /// the device data with input number 1. This runs on every selection change and throws if
        /// DataContext is not a device or its Data is not an LDataLorrotec2.
        /// </summary>
        private void D1_FCT_MEAS1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var vData = sender as ComboBox;

            // Before any value has been seen, the value put back is 0.
            if (vData.SelectedValue == null)
                vData.SelectedValue = D1_FCT_MEAS1_oldValue;
            else
                D1_FCT_MEAS1_oldValue = System.Convert.ToInt32(vData.SelectedValue);

            dev = DataContext as LDeviceLorrotec2;
            var data = dev.Data as LDataLorrotec2;
            data.MAJAIEngineProtect(1);
        }

        /// <summary>
        /// Input 2 counterpart of the handler above, passing 2 to MAJAIEngineProtect and keeping
        /// its own old value.
        /// </summary>
        private void D1_FCT_MEAS2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var vData = sender as ComboBox;

            if (vData.SelectedValue == null)
                vData.SelectedValue = D1_FCT_MEAS2_oldValue;
            else
                D1_FCT_MEAS2_oldValue = System.Convert.ToInt32(vData.SelectedValue);

            dev = DataContext as LDeviceLorrotec2;
            var data = dev.Data as LDataLorrotec2;
            data.MAJAIEngineProtect(2);
        }

        /// <summary>
        /// Input 3 counterpart, passing 3 and keeping its own old value.
        /// </summary>
        private void D1_FCT_MEAS3_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var vData = sender as ComboBox;

            if (vData.SelectedValue == null)
                vData.SelectedValue = D1_FCT_MEAS3_oldValue;
            else
                D1_FCT_MEAS3_oldValue = System.Convert.ToInt32(vData.SelectedValue);

            dev = DataContext as LDeviceLorrotec2;
            var data = dev.Data as LDataLorrotec2;
            data.MAJAIEngineProtect(3);
        }

        /// <summary>
        /// Sets the x-axis unit and the 11 tick labels of input noIO's calibration grid: the mA
        /// scale when ChangeToTransducer20mA is true, the Ohm scale otherwise. Only labels change;
        /// the stored calibration values are not touched. A noIO outside 1 to 3 matches no case and
        /// changes nothing.
        /// </summary>
        private void ChangeXAxisValueToTransducer20mA(bool ChangeToTransducer20mA, int noIO)
        {
            switch (noIO)
            {
                case 1:
                    // The mA ticks are not evenly spaced: 0, 0.5, then 4.2 up to 20 in uneven
                    // steps, one label per calibration point.
                    if (ChangeToTransducer20mA)
                    {
                        UNIT_AN1_XAXIS.Content = "mA";

                        LBL_AN1_CALIB01.Content = "0";
                        LBL_AN1_CALIB02.Content = "0.5";
                        LBL_AN1_CALIB03.Content = "4.2";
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
                        // The Ohm ticks run from 0 to 500 in steps of 50, the same x values the
                        // EditAI*Calibration methods give the curve editor.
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
                // Input 2 uses the same two scales on its own labels.
                case 2:
                    if (ChangeToTransducer20mA)
                    {
                        UNIT_AN2_XAXIS.Content = "mA";

                        LBL_AN2_CALIB01.Content = "0";
                        LBL_AN2_CALIB02.Content = "0.5";
                        LBL_AN2_CALIB03.Content = "4.2";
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
                // Input 3 uses the same two scales on its own labels.
                case 3:
                    if (ChangeToTransducer20mA)
                    {
                        UNIT_AN3_XAXIS.Content = "mA";

                        LBL_AN3_CALIB01.Content = "0";
                        LBL_AN3_CALIB02.Content = "0.5";
                        LBL_AN3_CALIB03.Content = "4.2";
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
        /// Stores the text typed into an input's name box as the label of both its measurement and
        /// its D1_INPUT1x variable. The input number is parsed from what follows the first 11
        /// characters of the box's name, so that part must be numeric. It uses the dev field as
        /// last set and does not read DataContext again.
        /// </summary>
        private void LBL_AI_LostFocus(object sender, RoutedEventArgs e)
        {
            var vData = sender as TextBox; if (vData == null) return;

            var n = System.Convert.ToInt16(vData.Name.Substring(11));
            string nn = System.Convert.ToString(n);

            // An empty box restores a default label: function 0 or 1 gives "Input n", and any
            // other function gives "20mATrans". For example, clearing input 3's box while its
            // function is 1 sets "Input 3".
            if (vData.Text.Length == 0)
            {
                var fct = System.Convert.ToInt32(dev.Data["D1_FCT_MEAS" + nn].Value);
                if (fct == 0)
                    dev.Data["D1_AN_MEASURE" + nn].Label = "Input " + nn;
                else if (fct == 1)
                    dev.Data["D1_AN_MEASURE" + nn].Label = "Input " + nn;
                else
                    dev.Data["D1_AN_MEASURE" + nn].Label = "20mATrans";

                // The D1_INPUT1x variable copies the label just chosen, so both names stay
                // identical.
                switch (n)
                {
                    case 1: dev.Data["D1_INPUT10"].Label = dev.Data["D1_AN_MEASURE" + nn].Label; break;
                    case 2: dev.Data["D1_INPUT11"].Label = dev.Data["D1_AN_MEASURE" + nn].Label; break;
                    case 3: dev.Data["D1_INPUT12"].Label = dev.Data["D1_AN_MEASURE" + nn].Label; break;
                }
            }
            else
            {
                // Any character outside ASCII letters, digits, space and the listed punctuation
                // becomes '?', and the cleaned text is written back into the box. For example,
                // "Temp é" becomes "Temp ?".
                vData.Text = Regex.Replace(vData.Text, @"[^a-zA-Z0-9.!?#$()*+\-/:;=\[\]\^_ ]", "?");

                switch (n)
                {
                    case 1:
                        dev.Data["D1_AN_MEASURE" + nn].Label = vData.Text;
                        dev.Data["D1_INPUT10"].Label = vData.Text; break;
                    case 2:
                        dev.Data["D1_AN_MEASURE" + nn].Label = vData.Text;
                        dev.Data["D1_INPUT11"].Label = vData.Text; break;
                    case 3:
                        dev.Data["D1_AN_MEASURE" + nn].Label = vData.Text;
                        dev.Data["D1_INPUT12"].Label = vData.Text; break;
                }
            }
        }

        #region AI 1

        /// <summary>
        /// Passes D1_AN_MEASURE1 to OnSpecVarAccuracyChanged when input 1's accuracy selection
        /// changes. It does nothing while DataContext is not a device.
        /// </summary>
        private void OnAI1AccuracyChanged(object sender, SelectionChangedEventArgs e)
        {
            dev = DataContext as LDeviceLorrotec2; if (dev == null) return;

            var varAN = dev.Data["D1_AN_MEASURE1"] as LVarParameter;
            (dev.Data as LDataLorrotec2).OnSpecVarAccuracyChanged(varAN);
        }

        /// <summary>
        /// Same as above for a unit change on input 1, calling OnSpecVarUnitChanged.
        /// </summary>
        private void OnAI1UnitChanged(object sender, SelectionChangedEventArgs e)
        {
            dev = DataContext as LDeviceLorrotec2; if (dev == null) return;

            var varAN = dev.Data["D1_AN_MEASURE1"] as LVarParameter;
            (dev.Data as LDataLorrotec2).OnSpecVarUnitChanged(varAN);
        }

        /// <summary>
        /// Switches input 1 between its analog layout (accuracy, unit, edit button, calibration
        /// grid) and its digital layout (TM, CT and SS controls). Hidden keeps each control's
        /// layout space, so the page does not reflow when the mode changes.
        /// </summary>
        private void OnAI1AnalogToDigital(bool ChangeToDigital)
        {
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
        /// Opens the curve editor on input 1's 11 calibration points. If it returns data, the
        /// method writes the points, unit name and accuracy back to the device variables. The local
        /// dev hides the field, which stays unchanged.
        /// </summary>
        private void EditAI1Calibration(object sender, RoutedEventArgs e)
        {
            var dev = DataContext as LDeviceLorrotec2; if (dev == null) return;

            double x = 0;
            double y = 500;

            var curveEdit = new LCurveEditor();
            // The keys are copied into a list first, so the loop can assign into Lang without
            // enumerating the collection it is changing. Each key is looked up in the device's
            // Lang for its translated text.
            var keyList = new List<string>(curveEdit.Lang.Keys);
            foreach (var key in keyList) curveEdit.Lang[key] = dev.Lang[key].Value;

            var varAN = dev.Data["D1_AN_MEASURE1"] as LVarParameter;

            // Point i gets x label i * 50 and variable D1_AN1_CALIB{i+1:D2}: i = 0 gives "0" and
            // CALIB01, i = 10 gives "500" and CALIB11. A missing variable adds no point.
            for (int i = 0; i <= 10; i++)
            {
                string sx = (i * 50).ToString();
                string n = "D1_AN1_CALIB" + string.Format("{0:D2}", i + 1);
                Trace.WriteLine("n=" + n);

                // The hard cast throws InvalidCastException if the variable exists but is not an
                // LVarParameter.
                var calvar = (LVarParameter)dev.Data[n];
                if (calvar != null)
                    curveEdit.AddItem(sx, System.Convert.ToDouble(calvar.Value));
            }

            // The x axis is always labelled Ohm and spans 0 to 500, whatever function the input
            // has.
            curveEdit.Title = dev.Lang["Analog input 1"].Value;
            curveEdit.LabelX = dev.Lang["Ohm"].Value;
            curveEdit.LabelY = varAN.Unit.Name;
            curveEdit.DataAccuracy = varAN.Accuracy.Place;

            curveEdit.RangeMinX = x;
            curveEdit.RangeMaxX = y;

            curveEdit.DataMin = -32767 * System.Convert.ToDouble(varAN.Accuracy.Label);
            curveEdit.DataMax = 32767 * System.Convert.ToDouble(varAN.Accuracy.Label);

            curveEdit.Owner = Application.Current.MainWindow;
            curveEdit.ShowEditor();

            // A non-null Data is taken as accepted edits. The write-back reads Data[0] to Data[10]
            // by index, so Data must hold at least 11 points in editor order.
            if (curveEdit.Data != null)
            {
                x = y;
                y = 0;
                for (int i = 0; i < 11; i++)
                {
                    // Each point's name and value go back to the variable with the same two-digit
                    // index.
                    var calvar = (LVarParameter)dev.Data["D1_AN1_CALIB" + string.Format("{0:D2}", i + 1)];
                    calvar.Name = curveEdit.Data[i].Name;
                    calvar.Value = curveEdit.Data[i].Value;
                }

                // A null unit label from the editor keeps the existing unit name.
                if (curveEdit.LabelY != null)
                    varAN.UnitName = curveEdit.LabelY;

                // An accuracy of -1 leaves the accuracy as it was. Otherwise the number of places
                // is stored in string form, for example 2 becomes "2".
                if (curveEdit.DataAccuracy != -1)
                    varAN.AccuracyName = System.Convert.ToString(curveEdit.DataAccuracy);
            }
        }

        #endregion

        #region AI 2

        /// <summary>
        /// Input 2 counterpart of OnAI1AccuracyChanged, notifying for D1_AN_MEASURE2.
        /// </summary>
        private void OnAI2AccuracyChanged(object sender, SelectionChangedEventArgs e)
        {
            dev = DataContext as LDeviceLorrotec2; if (dev == null) return;

            var varAN = dev.Data["D1_AN_MEASURE2"] as LVarParameter;
            (dev.Data as LDataLorrotec2).OnSpecVarAccuracyChanged(varAN);
        }

        /// <summary>
        /// Input 2 counterpart of OnAI1UnitChanged.
        /// </summary>
        private void OnAI2UnitChanged(object sender, SelectionChangedEventArgs e)
        {
            dev = DataContext as LDeviceLorrotec2; if (dev == null) return;

            var varAN = dev.Data["D1_AN_MEASURE2"] as LVarParameter;
            (dev.Data as LDataLorrotec2).OnSpecVarUnitChanged(varAN);
        }

        /// <summary>
        /// Input 2 counterpart of OnAI1AnalogToDigital; the same control groups swap visibility.
        /// </summary>
        private void OnAI2AnalogToDigital(bool ChangeToDigital)
        {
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
        /// Same editor flow as EditAI1Calibration for input 2's points D1_AN2_CALIB01 to
        /// D1_AN2_CALIB11, without the trace line for each key.
        /// </summary>
        private void EditAI2Calibration(object sender, RoutedEventArgs e)
        {
            var dev = DataContext as LDeviceLorrotec2; if (dev == null) return;

            double x = 0;
            double y = 500;

            var curveEdit = new LCurveEditor();
            var keyList = new List<string>(curveEdit.Lang.Keys);
            foreach (var key in keyList) curveEdit.Lang[key] = dev.Lang[key].Value;

            var varAN = dev.Data["D1_AN_MEASURE2"] as LVarParameter;

            for (int i = 0; i <= 10; i++)
            {
                string sx = (i * 50).ToString();

                var calvar = (LVarParameter)dev.Data["D1_AN2_CALIB" + string.Format("{0:D2}", i + 1)];
                if (calvar != null)
                    curveEdit.AddItem(sx, System.Convert.ToDouble(calvar.Value));
            }

            curveEdit.Title = dev.Lang["Analog input 2"].Value;
            curveEdit.LabelX = dev.Lang["Ohm"].Value;
            curveEdit.LabelY = varAN.Unit.Name;
            curveEdit.DataAccuracy = varAN.Accuracy.Place;

            curveEdit.RangeMinX = x;
            curveEdit.RangeMaxX = y;

            // The data limits again scale 32767 by input 2's accuracy label.
            curveEdit.DataMin = -32767 * System.Convert.ToDouble(varAN.Accuracy.Label);
            curveEdit.DataMax = 32767 * System.Convert.ToDouble(varAN.Accuracy.Label);

            curveEdit.Owner = Application.Current.MainWindow;
            curveEdit.ShowEditor();

            if (curveEdit.Data != null)
            {
                x = y;
                y = 0;

                for (int i = 0; i < 11; i++)
                {
                    // Write-back again needs at least 11 editor points, matched to CALIB01 to
                    // CALIB11 by position.
                    var calvar = (LVarParameter)dev.Data["D1_AN2_CALIB" + string.Format("{0:D2}", i + 1)];
                    calvar.Name = curveEdit.Data[i].Name;
                    calvar.Value = curveEdit.Data[i].Value;
                }

                if (curveEdit.LabelY != null)
                    varAN.UnitName = curveEdit.LabelY;

                if (curveEdit.DataAccuracy != -1)
                    varAN.AccuracyName = System.Convert.ToString(curveEdit.DataAccuracy);
            }
        }

        #endregion

        #region AI 3

        /// <summary>
        /// Input 3 counterpart of OnAI1AccuracyChanged.
        /// </summary>
        private void OnAI3AccuracyChanged(object sender, SelectionChangedEventArgs e)
        {
            dev = DataContext as LDeviceLorrotec2; if (dev == null) return;

            var varAN = dev.Data["D1_AN_MEASURE3"] as LVarParameter;
            (dev.Data as LDataLorrotec2).OnSpecVarAccuracyChanged(varAN);
        }

        /// <summary>
        /// Input 3 counterpart of OnAI1UnitChanged.
        /// </summary>
        private void OnAI3UnitChanged(object sender, SelectionChangedEventArgs e)
        {
            dev = DataContext as LDeviceLorrotec2; if (dev == null) return;

            var varAN = dev.Data["D1_AN_MEASURE3"] as LVarParameter;
            (dev.Data as LDataLorrotec2).OnSpecVarUnitChanged(varAN);
        }

        /// <summary>
        /// Input 3 counterpart of OnAI1AnalogToDigital.
        /// </summary>
        private void OnAI3AnalogToDigital(bool ChangeToDigital)
        {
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
        /// Same editor flow as EditAI1Calibration for input 3's points D1_AN3_CALIB01 to
        /// D1_AN3_CALIB11.
        /// </summary>
        private void EditAI3Calibration(object sender, RoutedEventArgs e)
        {
            var dev = DataContext as LDeviceLorrotec2; if (dev == null) return;

            double x = 0;
            double y = 500;

            var curveEdit = new LCurveEditor();
            var keyList = new List<string>(curveEdit.Lang.Keys);
            foreach (var key in keyList) curveEdit.Lang[key] = dev.Lang[key].Value;

            var varAN = dev.Data["D1_AN_MEASURE3"] as LVarParameter;

            for (int i = 0; i <= 10; i++)
            {
                string sx = (i * 50).ToString();

                var calvar = (LVarParameter)dev.Data["D1_AN3_CALIB" + string.Format("{0:D2}", i + 1)];
                if (calvar != null)
                    curveEdit.AddItem(sx, System.Convert.ToDouble(calvar.Value));
            }

            // Title comes from the device's language table under "Analog input 3"; the x axis is
            // still Ohm, 0 to 500.
            curveEdit.Title = dev.Lang["Analog input 3"].Value;
            curveEdit.LabelX = dev.Lang["Ohm"].Value;
            curveEdit.LabelY = varAN.Unit.Name;
            curveEdit.DataAccuracy = varAN.Accuracy.Place;

            curveEdit.RangeMinX = x;
            curveEdit.RangeMaxX = y;

            curveEdit.DataMin = -32767 * System.Convert.ToDouble(varAN.Accuracy.Label);
            curveEdit.DataMax = 32767 * System.Convert.ToDouble(varAN.Accuracy.Label);

            curveEdit.Owner = Application.Current.MainWindow;
            curveEdit.ShowEditor();

            if (curveEdit.Data != null)
            {
                x = y;
                y = 0;

                for (int i = 0; i < 11; i++)
                {
                    var calvar = (LVarParameter)dev.Data["D1_AN3_CALIB" + string.Format("{0:D2}", i + 1)];
                    calvar.Name = curveEdit.Data[i].Name;
                    calvar.Value = curveEdit.Data[i].Value;
                }

                if (curveEdit.LabelY != null)
                    varAN.UnitName = curveEdit.LabelY;

                if (curveEdit.DataAccuracy != -1)
                    varAN.AccuracyName = System.Convert.ToString(curveEdit.DataAccuracy);
            }
        }

        #endregion

        #region Base Interface Implementation

        /// <summary>
        /// Names of every variable this page can show. The list is static, so all instances share
        /// it. FCT_IO_DropDownClosed adds an input's TM/CT/SS names in digital mode and removes
        /// them in the other modes, so the contents depend on the choices made so far in the
        /// process.
        /// </summary>
        private static List<string> _pageVars = new List<string>
        {
            "D1_AN_MEASURE1", "D1_INPUT10", "D1_FCT_MEAS1",
            "D1_AN1_CALIB01", "D1_AN1_CALIB02", "D1_AN1_CALIB03", "D1_AN1_CALIB04", "D1_AN1_CALIB05", "D1_AN1_CALIB06", "D1_AN1_CALIB07", "D1_AN1_CALIB08",
            "D1_AN1_CALIB09", "D1_AN1_CALIB10", "D1_AN1_CALIB11",
            "D1_AN_MEASURE2", "D1_INPUT11", "D1_FCT_MEAS2",
            "D1_AN2_CALIB01", "D1_AN2_CALIB02", "D1_AN2_CALIB03", "D1_AN2_CALIB04", "D1_AN2_CALIB05", "D1_AN2_CALIB06", "D1_AN2_CALIB07", "D1_AN2_CALIB08",
            "D1_AN2_CALIB09", "D1_AN2_CALIB10", "D1_AN2_CALIB11",
            "D1_AN_MEASURE3", "D1_INPUT12", "D1_FCT_MEAS3",
            "D1_AN3_CALIB01", "D1_AN3_CALIB02", "D1_AN3_CALIB03", "D1_AN3_CALIB04", "D1_AN3_CALIB05", "D1_AN3_CALIB06", "D1_AN3_CALIB07", "D1_AN3_CALIB08",
            "D1_AN3_CALIB09", "D1_AN3_CALIB10", "D1_AN3_CALIB11"
        };
        /// <summary>
        /// Returns the names from _pageVars that exist in the device data, in list order; for
        /// example, if D1_AN3_CALIB11 is absent it is skipped. A null device gives null, not an
        /// empty list.
        /// </summary>
        public static List<string> PageVars(LDeviceLorrotec2 d)
        {
            var vs = new List<string>();
            if (d == null) return null;

            foreach (string name in _pageVars)
            {
                if (d.Data[name] != null) vs.Add(name);
            }

            return vs;
        }

        /// <summary>
        /// Fixed per-input name lists for the printed view. Unlike _pageVars, they never change and
        /// hold no TM/CT/SS names.
        /// </summary>
        private static List<string> _group1 = new List<string>
        {
            "D1_AN_MEASURE1", "D1_INPUT10", "D1_FCT_MEAS1",
            "D1_AN1_CALIB01", "D1_AN1_CALIB02", "D1_AN1_CALIB03", "D1_AN1_CALIB04", "D1_AN1_CALIB05", "D1_AN1_CALIB06", "D1_AN1_CALIB07", "D1_AN1_CALIB08",
            "D1_AN1_CALIB09", "D1_AN1_CALIB10", "D1_AN1_CALIB11"
        };
        private static List<string> _group2 = new List<string>
        {
            "D1_AN_MEASURE2", "D1_INPUT11", "D1_FCT_MEAS2",
            "D1_AN2_CALIB01", "D1_AN2_CALIB02", "D1_AN2_CALIB03", "D1_AN2_CALIB04", "D1_AN2_CALIB05", "D1_AN2_CALIB06", "D1_AN2_CALIB07", "D1_AN2_CALIB08",
            "D1_AN2_CALIB09", "D1_AN2_CALIB10", "D1_AN2_CALIB11"
        };
        private static List<string> _group3 = new List<string>
        {
            "D1_AN_MEASURE3", "D1_INPUT12", "D1_FCT_MEAS3",
            "D1_AN3_CALIB01", "D1_AN3_CALIB02", "D1_AN3_CALIB03", "D1_AN3_CALIB04", "D1_AN3_CALIB05", "D1_AN3_CALIB06", "D1_AN3_CALIB07", "D1_AN3_CALIB08",
            "D1_AN3_CALIB09", "D1_AN3_CALIB10", "D1_AN3_CALIB11"
        };

        /// <summary>
        /// Builds a four-column string table for printing. It starts with a heading row carrying
        /// "h" in Display, then for each input a row with its localized title, followed by one row
        /// for each of that input's variables that exists as an LVarParameter. With 14 names per
        /// group, the table has at most 1 + 3 × 15 = 46 rows. A null device gives null.
        /// </summary>
        public static DataTable GetPrintView(LDeviceLorrotec2 d)
        {
            if (d == null) return null;

            var dataTable = new DataTable();
            // Type.GetType("System.String") resolves to typeof(string), so every column holds
            // strings.
            dataTable.Columns.Add("Name", Type.GetType("System.String"));
            dataTable.Columns.Add("Display", Type.GetType("System.String"));
            dataTable.Columns.Add("Value", Type.GetType("System.String"));
            dataTable.Columns.Add("Unit", Type.GetType("System.String"));


            // Only this top heading has "h" in Display; the per-input headings leave it empty.
            dataTable.Rows.Add(new object[] { d.Lang["Analog inputs"].Value, "h", "", "" });
            dataTable.Rows.Add(new object[] { d.Lang["Analog input 1"].Value, "", "", "" });

            LVarParameter varP;
            foreach (string name in _group1)
            {
                varP = d.Data[name] as LVarParameter;
                // Each row holds the variable's number, label, formatted value and unit label.
                // Variables that are missing or not LVarParameter are skipped, but a present
                // variable with a null Unit makes the row build throw.
                if (varP != null) dataTable.Rows.Add(new object[] { varP.Num, varP.Label, varP.ValueFormatted, varP.Unit.Label });
            }

            dataTable.Rows.Add(new object[] { d.Lang["Analog input 2"].Value, "", "", "" });
            LVarParameter varP2;
            foreach (string name in _group2)
            {
                varP2 = d.Data[name] as LVarParameter;
                // Input 2 rows follow the same rule and column order as input 1.
                if (varP2 != null) dataTable.Rows.Add(new object[] { varP2.Num, varP2.Label, varP2.ValueFormatted, varP2.Unit.Label });
            }


            dataTable.Rows.Add(new object[] { d.Lang["Analog input 3"].Value, "", "", "" });
            LVarParameter varP3;
            foreach (string name in _group3)
            {
                varP3 = d.Data[name] as LVarParameter;
                // Input 3 rows follow the same rule, ending the table.
                if (varP3 != null) dataTable.Rows.Add(new object[] { varP3.Num, varP3.Label, varP3.ValueFormatted, varP3.Unit.Label });
            }
            return dataTable;
        }

        #endregion
    }
}
