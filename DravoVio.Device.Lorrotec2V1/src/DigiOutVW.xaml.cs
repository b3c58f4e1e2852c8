/*
 * Code-behind for a WPF page that configures six digital outputs and two relays of the
 * LDeviceLorrotec2 found in the DataContext. Function combo boxes whose names end in a number
 * after FCT_IO map 1–6 to D1_OUTPUT1–6, 7 to D1_RELAY1 and any larger number to D1_RELAY2. When a
 * new function is picked, that output's label is rebuilt from the function's parameter or from a
 * numbered default text, and the data object's MAJBreakersFunctOutTimer is called with the output
 * number. Label text boxes named LBLM_IO<n> use the same mapping to restore a default label when
 * they are cleared. Two buttons load presets whose content depends on D1_CONTROL_BREAKER, and
 * static helpers list the page's variables and build a printable table.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using DravoVio;
using System.Text.RegularExpressions;

namespace DravoVio.Device.Lorrotec2V1.View
{
    /// <summary>
    /// Interaction logic for DigiOutVW.xaml
    /// </summary>
    public partial class DigiOutVW : LViewLorrotec2
    {
        /// <summary>
        /// Every variable the page shows, in display order; PageVars filters this list against the
        /// device data. It is _group1 plus _group2 plus D1_CONTROL_BREAKER, so a variable added to
        /// a group must also be added here to be reported by PageVars.
        /// </summary>
        private static List<String> _pageVars = new List<String>() { "D1_OUTPUT1",  "D1_OUTPUT1_FUNCTION",  "D1_OUTPUT1_POLA",  "D1_OUTPUT1_PULSE_TIMER",  "D1_OUTPUT2",  "D1_OUTPUT2_FUNCTION",  "D1_OUTPUT2_POLA",  "D1_OUTPUT2_PULSE_TIMER",  "D1_OUTPUT3",  "D1_OUTPUT3_FUNCTION",  "D1_OUTPUT3_POLA",  "D1_OUTPUT3_PULSE_TIMER",  "D1_OUTPUT4",  "D1_OUTPUT4_FUNCTION",  "D1_OUTPUT4_POLA",  "D1_OUTPUT4_PULSE_TIMER",  "D1_OUTPUT5",  "D1_OUTPUT5_FUNCTION",  "D1_OUTPUT5_POLA",  "D1_OUTPUT5_PULSE_TIMER",  "D1_OUTPUT6",  "D1_OUTPUT6_FUNCTION",  "D1_OUTPUT6_POLA",  "D1_OUTPUT6_PULSE_TIMER",  "D1_RELAY1",  "D1_RELAY1_FUNCTION",  "D1_RELAY1_POLA",  "D1_RELAY1_PULSE_TIMER",  "D1_RELAY2",  "D1_RELAY2_FUNCTION",  "D1_RELAY2_POLA",  "D1_RELAY2_PULSE_TIMER",  "D1_CONTROL_BREAKER", };
        /// <summary>
        /// The six outputs, four variables each (state, function, polarity, pulse timer);
        /// GetPrintView prints them in this order under the Outputs heading.
        /// </summary>
        private static List<String> _group1 = new List<String>() { "D1_OUTPUT1",  "D1_OUTPUT1_FUNCTION",  "D1_OUTPUT1_POLA",  "D1_OUTPUT1_PULSE_TIMER",  "D1_OUTPUT2",  "D1_OUTPUT2_FUNCTION",  "D1_OUTPUT2_POLA",  "D1_OUTPUT2_PULSE_TIMER",  "D1_OUTPUT3",  "D1_OUTPUT3_FUNCTION",  "D1_OUTPUT3_POLA",  "D1_OUTPUT3_PULSE_TIMER",  "D1_OUTPUT4",  "D1_OUTPUT4_FUNCTION",  "D1_OUTPUT4_POLA",  "D1_OUTPUT4_PULSE_TIMER",  "D1_OUTPUT5",  "D1_OUTPUT5_FUNCTION",  "D1_OUTPUT5_POLA",  "D1_OUTPUT5_PULSE_TIMER",  "D1_OUTPUT6",  "D1_OUTPUT6_FUNCTION",  "D1_OUTPUT6_POLA",  "D1_OUTPUT6_PULSE_TIMER", };
        /// <summary>
        /// The two relays, with the same four-variable pattern, printed under the Relays heading.
        /// </summary>
        private static List<String> _group2 = new List<String>() { "D1_RELAY1",  "D1_RELAY1_FUNCTION",  "D1_RELAY1_POLA",  "D1_RELAY1_PULSE_TIMER",  "D1_RELAY2",  "D1_RELAY2_FUNCTION",  "D1_RELAY2_POLA",  "D1_RELAY2_PULSE_TIMER", };

        /// <summary>
        /// Device taken from DataContext; each handler that uses it reloads it first, so it follows
        /// the current DataContext rather than a value cached at construction.
        /// </summary>
        private LDeviceLorrotec2 dev;

        public DigiOutVW()
        {
            InitializeComponent();
        }
		
		/// <summary>
		/// Any change of the breaker-control selection re-reads the device and calls its
		/// DeviceMAJBreakerControl.
		/// </summary>
		private void D1_CONTROL_BREAKER_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            dev = DataContext as LDeviceLorrotec2;
            dev.DeviceMAJBreakerControl();
        }

        /// <summary>
        /// Function value selected when a function drop-down was last opened. FCT_IO_DropDownClosed
        /// compares against it to detect a real change and to undo a pick of the -1 placeholder.
        /// One field serves every function combo box, which holds because only one drop-down is
        /// open at a time.
        /// </summary>
        private int CBCurrentValue = 0;

        /// <summary>
        /// Captures the current selection before the user chooses; with no selection, the previous
        /// capture is kept.
        /// </summary>
        private void FCT_IO_DropDownOpened(object sender, EventArgs e)
        {
            ComboBox ctrl = sender as ComboBox;
            if (ctrl == null) return;

            LItem item = ctrl.SelectedItem as LItem;
            if (item == null) return;

            CBCurrentValue = item.Value;
        }

        /// <summary>
        /// Applies a new function choice when a drop-down closes. It leaves early when there is no
        /// selection or when the selection equals the value captured on opening, so closing without
        /// a change does nothing.
        /// </summary>
        private void FCT_IO_DropDownClosed(object sender, EventArgs e)
        {
            dev = DataContext as LDeviceLorrotec2;
            ComboBox ctrl = sender as ComboBox;
            if (ctrl == null) return;

            LItem item = ctrl.SelectedItem as LItem;
            if (item == null) return;

            if (CBCurrentValue == item.Value) return;

            if (item.Value == -1)   // Choose function
            {
                // The placeholder is not a real function, so the selection is set back to the
                // captured value and nothing else is touched.
                ctrl.SelectedValue = CBCurrentValue;
                return;
            }

            // The output number is the text after the six-character FCT_IO prefix; for example
            // FCT_IO3 gives 3 and FCT_IO8 gives 8. A name with no number after the prefix makes
            // Convert throw.
            int ctrlnum = Convert.ToInt16(ctrl.Name.Substring(("FCT_IO").Length));

            string ctrlnst = Convert.ToString(ctrlnum);

            // Numbers below 7 address D1_OUTPUT<n>, 7 addresses D1_RELAY1, and any larger number
            // addresses D1_RELAY2; the same three-way split recurs throughout this handler and in
            // CtrlIOLbl_LostFocus.
            if (ctrlnum < 7)
            {
                int oldvalue = Convert.ToInt32(dev.Data["D1_OUTPUT" + ctrlnst + "_FUNCTION"].Value);
            }
            else if (ctrlnum == 7)
            {
                int oldvalue = Convert.ToInt32(dev.Data["D1_RELAY1_FUNCTION"].Value);
            }
            else
            {
                int oldvalue = Convert.ToInt32(dev.Data["D1_RELAY2_FUNCTION"].Value);
            }

            if (item.Value == 0)    // Not used
            {
                if (ctrlnum < 7)
                {
                    // The default label is the localized LBL_OUTPUT text, a space and the number;
                    // for example, output 3 gets that text followed by " 3".
                    dev.Data["D1_OUTPUT" + ctrlnst].Label = dev.Lang["LBL_OUTPUT"].Value + " " + ctrlnst;
                }
                else if (ctrlnum == 7)
                {
                    dev.Data["D1_RELAY1"].Label = dev.Lang["LBL_RELAY"].Value + " 1";
                }
                else
                {
                    dev.Data["D1_RELAY2"].Label = dev.Lang["LBL_RELAY"].Value + " 2";
                }
            }
            else    // If not not used
            {
                // The function value doubles as a parameter number. The label of the parameter
                // with that number becomes the output's label, and if no such parameter exists,
                // the label is left unchanged.
                LVarParameter var = dev.GetVarByNum (Convert.ToString(item.Value)) as LVarParameter;

                if (var != null)
                {
                    if (ctrlnum < 7)
                    {
                        dev.Data["D1_OUTPUT" + ctrlnst].Label = var.Label;
                    }
                    else if (ctrlnum == 7)
                    {
                        dev.Data["D1_RELAY1"].Label = var.Label;
                    }
                    else
                    {
                        dev.Data["D1_RELAY2"].Label = var.Label;
                    }
                }
            }

            // Called last, after the label is updated, with the output number; the preset buttons
            // instead pass 0 once for all outputs.
            LDataLorrotec2 devdata = dev.Data as LDataLorrotec2;
            devdata.MAJBreakersFunctOutTimer(ctrlnum);
        }

        /// <summary>
        /// When a label text box loses focus, empty text restores the default label from the
        /// output's stored function, and any other text is reduced to a limited character set.
        /// </summary>
        private void CtrlIOLbl_LostFocus(object sender, RoutedEventArgs e)
        {
            dev = DataContext as LDeviceLorrotec2;
            TextBox ctrl = sender as TextBox;
            if (ctrl == null) return;

            if (ctrl.Text.Length == 0)  // if ctrl.Text is empty, take the default value.
            {
                // The number after the seven-character LBLM_IO prefix; for example LBLM_IO7 gives
                // 7, which addresses relay 1.
                int num = Convert.ToInt16(ctrl.Name.Substring(("LBLM_IO").Length));

                string nst = Convert.ToString(num);

                // The default comes from the function value stored in the device data, not from
                // any combo box.
                int ctrlv;
                if (num < 7)
                {
                    ctrlv = Convert.ToInt32(dev.Data["D1_OUTPUT" + nst + "_FUNCTION"].Value);
                }
                else if (num == 7)
                {
                    ctrlv = Convert.ToInt32(dev.Data["D1_RELAY1_FUNCTION"].Value);
                }
                else
                {
                    ctrlv = Convert.ToInt32(dev.Data["D1_RELAY2_FUNCTION"].Value);
                }

                // Function 0 gets the numbered default text. Any other function takes the label of
                // the parameter with that number, and an unknown number leaves the label
                // unchanged.
                if (ctrlv == 0) // not used
                {
                    if (num < 7)
                    {
                        dev.Data["D1_OUTPUT" + nst].Label = dev.Lang["LBL_OUTPUT"].Value + " " + nst;
                    }
                    else if (num == 7)
                    {
                        dev.Data["D1_RELAY1"].Label = dev.Lang["LBL_RELAY"].Value + " 1";
                    }
                    else
                    {
                        dev.Data["D1_RELAY2"].Label = dev.Lang["LBL_RELAY"].Value + " 2";
                    }
                }
                else
                {
                    LVarParameter var = dev.GetVarByNum(Convert.ToString(ctrlv)) as LVarParameter;
                    if (var != null)
                    {
                        if (num < 7)
                        {
                            dev.Data["D1_OUTPUT" + nst].Label = var.Label;
                        }
                        else if (num == 7)
                        {
                            dev.Data["D1_RELAY1"].Label = var.Label;
                        }
                        else
                        {
                            dev.Data["D1_RELAY2"].Label = var.Label;
                        }
                    }
                }
            }
            else
            {
                // Each character outside letters, digits, space and . ! ? # $ ( ) * + - / : ; = [
                // ] ^ _ becomes '?'; for example "Pump é" becomes "Pump ?".
                ctrl.Text = Regex.Replace(ctrl.Text, "[^a-zA-Z0-9.!?#$()*+\\-/:;\\=[\\]\\^_ ]", "?");
            }
        }

        /// <summary>
        /// Returns the names from _pageVars that exist in the device data, keeping their order, or
        /// null when no device is given; variables absent from this device are dropped.
        /// </summary>
        public static List<string> PageVars(LDeviceLorrotec2 d)
        {
            List<string> l = new List<string>();
            if (d == null) return null;
            foreach (var vn in _pageVars)
            {
                if (d.Data[vn] != null)
                {
                    l.Add(vn);
                }
            }
            return l;
        }

        /// <summary>
        /// Builds a printable table with Name, Display, Value and Unit columns, all strings.
        /// Heading rows carry text only in Name, and the first one also has "h" in Display. Each
        /// existing parameter adds a row of its number, label, formatted value and unit label;
        /// parameters absent from the device are skipped.
        /// </summary>
        public static DataTable GetPrintView(LDeviceLorrotec2 d)
        {
            if (d == null) return null;
            DataTable Dt1 = new DataTable();
            Dt1.Columns.Add("Name", Type.GetType("System.String"));
            Dt1.Columns.Add("Display", Type.GetType("System.String"));
            Dt1.Columns.Add("Value", Type.GetType("System.String"));
            Dt1.Columns.Add("Unit", Type.GetType("System.String"));

            Dt1.Rows.Add(new object[] { d.Lang["Digital outputs/relays"].Value, "h", "", "" });
            Dt1.Rows.Add(new object[] { d.Lang["Outputs"].Value, "", "", "" });
            foreach (String s in _group1)
            {
                LVarParameter vp = d.Data[s] as LVarParameter;
                if (vp != null)
                {
                    Dt1.Rows.Add(new object[] { vp.Num, vp.Label, vp.ValueFormatted, vp.Unit.Label });
                }
            }
            Dt1.Rows.Add(new object[] { d.Lang["Relays"].Value, "", "", "" });
            foreach (String s in _group2)
            {
                LVarParameter vp = d.Data[s] as LVarParameter;
                if (vp != null)
                {
                    Dt1.Rows.Add(new object[] { vp.Num, vp.Label, vp.ValueFormatted, vp.Unit.Label });
                }
            }
            {
                // The breaker heading is written only when the breaker parameter exists, so a
                // device without it gets no empty section.
                LVarParameter vp = d.Data["D1_CONTROL_BREAKER"] as LVarParameter;
                if (vp != null)
                {
                    Dt1.Rows.Add(new object[] { d.Lang["Breakers control"].Value, "", "", "" });
                    Dt1.Rows.Add(new object[] { vp.Num, vp.Label, vp.ValueFormatted, vp.Unit.Label });
                }
            }
            return Dt1;
        }

        /// <summary>
        /// Last valid selection of the output 1 function box. The handler below puts it back when
        /// the selection becomes null, and the preset buttons set it to the value they write so
        /// that this fallback matches the new preset.
        /// </summary>
        private int D1_OUTPUT1_FUNCTION_oldValue = 0;
        /// <summary>
        /// A null SelectedValue is replaced by the remembered value; any non-null selection becomes
        /// the new remembered value.
        /// </summary>
        private void D1_OUTPUT1_FUNCTION_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox ctrl = sender as ComboBox;
            if (ctrl.SelectedValue == null)
            {
                ctrl.SelectedValue = D1_OUTPUT1_FUNCTION_oldValue;
            }
            else
            {
                D1_OUTPUT1_FUNCTION_oldValue = Convert.ToInt32(ctrl.SelectedValue);
            }
		}
		
        /// <summary>
        /// Same last-valid-value fallback as output 1, for the output 2 function box.
        /// </summary>
        private int D1_OUTPUT2_FUNCTION_oldValue = 0;
        private void D1_OUTPUT2_FUNCTION_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox ctrl = sender as ComboBox;
            if (ctrl.SelectedValue == null)
            {
                ctrl.SelectedValue = D1_OUTPUT2_FUNCTION_oldValue;
            }
            else
            {
                D1_OUTPUT2_FUNCTION_oldValue = Convert.ToInt32(ctrl.SelectedValue);
            }
		}
		
        /// <summary>
        /// Same fallback, for the output 3 function box.
        /// </summary>
        private int D1_OUTPUT3_FUNCTION_oldValue = 0;
        private void D1_OUTPUT3_FUNCTION_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox ctrl = sender as ComboBox;
            if (ctrl.SelectedValue == null)
            {
                ctrl.SelectedValue = D1_OUTPUT3_FUNCTION_oldValue;
            }
            else
            {
                D1_OUTPUT3_FUNCTION_oldValue = Convert.ToInt32(ctrl.SelectedValue);
            }
		}
		
        /// <summary>
        /// Same fallback, for the output 4 function box.
        /// </summary>
        private int D1_OUTPUT4_FUNCTION_oldValue = 0;
        private void D1_OUTPUT4_FUNCTION_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox ctrl = sender as ComboBox;
            if (ctrl.SelectedValue == null)
            {
                ctrl.SelectedValue = D1_OUTPUT4_FUNCTION_oldValue;
            }
            else
            {
                D1_OUTPUT4_FUNCTION_oldValue = Convert.ToInt32(ctrl.SelectedValue);
            }
		}
		
        /// <summary>
        /// Same fallback, for the output 5 function box.
        /// </summary>
        private int D1_OUTPUT5_FUNCTION_oldValue = 0;
        private void D1_OUTPUT5_FUNCTION_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox ctrl = sender as ComboBox;
            if (ctrl.SelectedValue == null)
            {
                ctrl.SelectedValue = D1_OUTPUT5_FUNCTION_oldValue;
            }
            else
            {
                D1_OUTPUT5_FUNCTION_oldValue = Convert.ToInt32(ctrl.SelectedValue);
            }
		}
		
        /// <summary>
        /// Same fallback, for the output 6 function box.
        /// </summary>
        private int D1_OUTPUT6_FUNCTION_oldValue = 0;
        private void D1_OUTPUT6_FUNCTION_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox ctrl = sender as ComboBox;
            if (ctrl.SelectedValue == null)
            {
                ctrl.SelectedValue = D1_OUTPUT6_FUNCTION_oldValue;
            }
            else
            {
                D1_OUTPUT6_FUNCTION_oldValue = Convert.ToInt32(ctrl.SelectedValue);
            }
		}
		
        /// <summary>
        /// Same fallback, for the relay 1 function box.
        /// </summary>
        private int D1_RELAY1_FUNCTION_oldValue = 0;
        private void D1_RELAY1_FUNCTION_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox ctrl = sender as ComboBox;
            if (ctrl.SelectedValue == null)
            {
                ctrl.SelectedValue = D1_RELAY1_FUNCTION_oldValue;
            }
            else
            {
                D1_RELAY1_FUNCTION_oldValue = Convert.ToInt32(ctrl.SelectedValue);
            }
		}
		
        /// <summary>
        /// Same fallback, for the relay 2 function box.
        /// </summary>
        private int D1_RELAY2_FUNCTION_oldValue = 0;
        private void D1_RELAY2_FUNCTION_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox ctrl = sender as ComboBox;
            if (ctrl.SelectedValue == null)
            {
                ctrl.SelectedValue = D1_RELAY2_FUNCTION_oldValue;
            }
            else
            {
                D1_RELAY2_FUNCTION_oldValue = Convert.ToInt32(ctrl.SelectedValue);
            }
		}
		
		/// <summary>
		/// Loads one preset for this page after the user confirms with OK; Cancel or closing the
		/// box leaves everything unchanged. Which outputs receive functions depends on
		/// D1_CONTROL_BREAKER.
		/// </summary>
		private void GE_GE_GE_Click(object sender, RoutedEventArgs e)
        {
            dev = DataContext as LDeviceLorrotec2;
            LDataLorrotec2 devdata = dev.Data as LDataLorrotec2;

            MessageBoxResult res;

            res = MessageBox.Show(Application.Current.MainWindow, dev.Lang["You will lose all current setting of this page"].Value, dev.Lang["Set default configuration"].Value, MessageBoxButton.OKCancel, MessageBoxImage.Exclamation);

            if (res != MessageBoxResult.OK) return;

            // With D1_CONTROL_BREAKER at 0, output 1 is cleared and the relays get functions 4677
            // and 4675 with labels copied from D1_GEN_BREAK_OPEN and D1_GEN_BREAK_CLOSE. Otherwise
            // output 1 gets 4675 with the D1_GEN_BREAK_CLOSE label and both relays are cleared
            // with their numbered default labels.
            if (devdata.GetUInt16Value("D1_CONTROL_BREAKER") == 0)
            {
                devdata["D1_OUTPUT1"].Label = dev.Lang["Output 1"].Value;
                devdata["D1_OUTPUT1_POLA"].Value = 0;
                devdata["D1_OUTPUT1_PULSE_TIMER"].Value = 0;
                devdata["D1_OUTPUT1_FUNCTION"].Value = 0;
                // Each _oldValue field receives the value just written, so a later null selection
                // falls back to the preset rather than to the earlier choice.
                D1_OUTPUT1_FUNCTION_oldValue = 0;
                devdata["D1_RELAY1"].Label = devdata["D1_GEN_BREAK_OPEN"].Label;
                devdata["D1_RELAY1_POLA"].Value = 0;
                devdata["D1_RELAY1_PULSE_TIMER"].Value = 0;
                devdata["D1_RELAY1_FUNCTION"].Value = 4677;
                D1_RELAY1_FUNCTION_oldValue = 4677;
                devdata["D1_RELAY2"].Label = devdata["D1_GEN_BREAK_CLOSE"].Label;
                devdata["D1_RELAY2_POLA"].Value = 0;
                devdata["D1_RELAY2_PULSE_TIMER"].Value = 0;
                devdata["D1_RELAY2_FUNCTION"].Value = 4675;
                D1_RELAY2_FUNCTION_oldValue = 4675;
            }
            else
            {
                devdata["D1_OUTPUT1"].Label = devdata["D1_GEN_BREAK_CLOSE"].Label;
                devdata["D1_OUTPUT1_POLA"].Value = 0;
                devdata["D1_OUTPUT1_PULSE_TIMER"].Value = 0;
                devdata["D1_OUTPUT1_FUNCTION"].Value = 4675;
                D1_OUTPUT1_FUNCTION_oldValue = 4675;
                devdata["D1_RELAY1"].Label = dev.Lang["LBL_RELAY"].Value + " 1";
                devdata["D1_RELAY1_POLA"].Value = 0;
                devdata["D1_RELAY1_PULSE_TIMER"].Value = 0;
                devdata["D1_RELAY1_FUNCTION"].Value = 0;
                D1_RELAY1_FUNCTION_oldValue = 0;
                devdata["D1_RELAY2"].Label = dev.Lang["LBL_RELAY"].Value + " 2";
                devdata["D1_RELAY2_POLA"].Value = 0;
                devdata["D1_RELAY2_PULSE_TIMER"].Value = 0;
                devdata["D1_RELAY2_FUNCTION"].Value = 0;
                D1_RELAY2_FUNCTION_oldValue = 0;
            }
            // Outputs 2 to 6 are cleared in both cases: numbered default label, and polarity,
            // pulse timer and function all set to 0.
            devdata["D1_OUTPUT2"].Label = dev.Lang["LBL_OUTPUT"].Value + " 2";
            devdata["D1_OUTPUT2_POLA"].Value = 0;
            devdata["D1_OUTPUT2_PULSE_TIMER"].Value = 0;
            devdata["D1_OUTPUT2_FUNCTION"].Value = 0;
            D1_OUTPUT2_FUNCTION_oldValue = 0;
            devdata["D1_OUTPUT3"].Label = dev.Lang["LBL_OUTPUT"].Value + " 3";
            devdata["D1_OUTPUT3_POLA"].Value = 0;
            devdata["D1_OUTPUT3_PULSE_TIMER"].Value = 0;
            devdata["D1_OUTPUT3_FUNCTION"].Value = 0;
            D1_OUTPUT3_FUNCTION_oldValue = 0;
            devdata["D1_OUTPUT4"].Label = dev.Lang["LBL_OUTPUT"].Value + " 4";
            devdata["D1_OUTPUT4_POLA"].Value = 0;
            devdata["D1_OUTPUT4_PULSE_TIMER"].Value = 0;
            devdata["D1_OUTPUT4_FUNCTION"].Value = 0;
            D1_OUTPUT4_FUNCTION_oldValue = 0;
            devdata["D1_OUTPUT5"].Label = dev.Lang["LBL_OUTPUT"].Value + " 5";
            devdata["D1_OUTPUT5_POLA"].Value = 0;
            devdata["D1_OUTPUT5_PULSE_TIMER"].Value = 0;
            devdata["D1_OUTPUT5_FUNCTION"].Value = 0;
            D1_OUTPUT5_FUNCTION_oldValue = 0;
            devdata["D1_OUTPUT6"].Label = dev.Lang["LBL_OUTPUT"].Value + " 6";
            devdata["D1_OUTPUT6_POLA"].Value = 0;
            devdata["D1_OUTPUT6_PULSE_TIMER"].Value = 0;
            devdata["D1_OUTPUT6_FUNCTION"].Value = 0;
            D1_OUTPUT6_FUNCTION_oldValue = 0;

            // Runs once, after every variable has been written, rather than once per output.
            devdata.MAJBreakersFunctOutTimer(0);    // All
        }

        /// <summary>
        /// Same confirmation and structure as the other preset, except that outputs 1 and 2 both
        /// receive functions and only outputs 3 to 6 are always cleared.
        /// </summary>
        private void GE_Mains_Click(object sender, RoutedEventArgs e)
        {
            dev = DataContext as LDeviceLorrotec2;
            LDataLorrotec2 devdata = dev.Data as LDataLorrotec2;

            MessageBoxResult res;

            res = MessageBox.Show(Application.Current.MainWindow, dev.Lang["You will lose all current setting of this page"].Value, dev.Lang["Set default configuration"].Value, MessageBoxButton.OKCancel, MessageBoxImage.Exclamation);

            if (res != MessageBoxResult.OK) return;

            // With D1_CONTROL_BREAKER at 0, outputs 1 and 2 get 4676 and 4678 with the
            // D1_BUS_BREAK_CLOSE and D1_BUS_BREAK_OPEN labels, and the relays get 4677 and 4675 as
            // in the other preset. Otherwise outputs 1 and 2 get 4675 and 4676 with the
            // D1_GEN_BREAK_CLOSE and D1_BUS_BREAK_CLOSE labels, and both relays are cleared.
            if (devdata.GetUInt16Value("D1_CONTROL_BREAKER") == 0)
            {
                devdata["D1_OUTPUT1"].Label = devdata["D1_BUS_BREAK_CLOSE"].Label;
                devdata["D1_OUTPUT1_POLA"].Value = 0;
                devdata["D1_OUTPUT1_PULSE_TIMER"].Value = 0;
                devdata["D1_OUTPUT1_FUNCTION"].Value = 4676;
                D1_OUTPUT1_FUNCTION_oldValue = 4676;
                devdata["D1_OUTPUT2"].Label = devdata["D1_BUS_BREAK_OPEN"].Label;
                devdata["D1_OUTPUT2_POLA"].Value = 0;
                devdata["D1_OUTPUT2_PULSE_TIMER"].Value = 0;
                devdata["D1_OUTPUT2_FUNCTION"].Value = 4678;
                D1_OUTPUT2_FUNCTION_oldValue = 4678;
                devdata["D1_RELAY1"].Label = devdata["D1_GEN_BREAK_OPEN"].Label;
                devdata["D1_RELAY1_POLA"].Value = 0;
                devdata["D1_RELAY1_PULSE_TIMER"].Value = 0;
                devdata["D1_RELAY1_FUNCTION"].Value = 4677;
                D1_RELAY1_FUNCTION_oldValue = 4677;
                devdata["D1_RELAY2"].Label = devdata["D1_GEN_BREAK_CLOSE"].Label;
                devdata["D1_RELAY2_POLA"].Value = 0;
                devdata["D1_RELAY2_PULSE_TIMER"].Value = 0;
                devdata["D1_RELAY2_FUNCTION"].Value = 4675;
                D1_RELAY2_FUNCTION_oldValue = 4675;
            }
            else
            {
                devdata["D1_OUTPUT1"].Label = devdata["D1_GEN_BREAK_CLOSE"].Label;
                devdata["D1_OUTPUT1_POLA"].Value = 0;
                devdata["D1_OUTPUT1_PULSE_TIMER"].Value = 0;
                devdata["D1_OUTPUT1_FUNCTION"].Value = 4675;
                D1_OUTPUT1_FUNCTION_oldValue = 4675;
                devdata["D1_OUTPUT2"].Label = devdata["D1_BUS_BREAK_CLOSE"].Label;
                devdata["D1_OUTPUT2_POLA"].Value = 0;
                devdata["D1_OUTPUT2_PULSE_TIMER"].Value = 0;
                devdata["D1_OUTPUT2_FUNCTION"].Value = 4676;
                D1_OUTPUT2_FUNCTION_oldValue = 4676;
                devdata["D1_RELAY1"].Label = dev.Lang["LBL_RELAY"].Value + " 1";
                devdata["D1_RELAY1_POLA"].Value = 0;
                devdata["D1_RELAY1_PULSE_TIMER"].Value = 0;
                devdata["D1_RELAY1_FUNCTION"].Value = 0;
                D1_RELAY1_FUNCTION_oldValue = 0;
                devdata["D1_RELAY2"].Label = dev.Lang["LBL_RELAY"].Value + " 2";
                devdata["D1_RELAY2_POLA"].Value = 0;
                devdata["D1_RELAY2_PULSE_TIMER"].Value = 0;
                devdata["D1_RELAY2_FUNCTION"].Value = 0;
                D1_RELAY2_FUNCTION_oldValue = 0;
            }
            // Outputs 3 to 6 are cleared in both cases, with their _oldValue fields reset to 0 as
            // well.
            devdata["D1_OUTPUT3"].Label = dev.Lang["LBL_OUTPUT"].Value + " 3";
            devdata["D1_OUTPUT3_POLA"].Value = 0;
            devdata["D1_OUTPUT3_PULSE_TIMER"].Value = 0;
            devdata["D1_OUTPUT3_FUNCTION"].Value = 0;
            D1_OUTPUT3_FUNCTION_oldValue = 0;
            devdata["D1_OUTPUT4"].Label = dev.Lang["LBL_OUTPUT"].Value + " 4";
            devdata["D1_OUTPUT4_POLA"].Value = 0;
            devdata["D1_OUTPUT4_PULSE_TIMER"].Value = 0;
            devdata["D1_OUTPUT4_FUNCTION"].Value = 0;
            D1_OUTPUT4_FUNCTION_oldValue = 0;
            devdata["D1_OUTPUT5"].Label = dev.Lang["LBL_OUTPUT"].Value + " 5";
            devdata["D1_OUTPUT5_POLA"].Value = 0;
            devdata["D1_OUTPUT5_PULSE_TIMER"].Value = 0;
            devdata["D1_OUTPUT5_FUNCTION"].Value = 0;
            D1_OUTPUT5_FUNCTION_oldValue = 0;
            devdata["D1_OUTPUT6"].Label = dev.Lang["LBL_OUTPUT"].Value + " 6";
            devdata["D1_OUTPUT6_POLA"].Value = 0;
            devdata["D1_OUTPUT6_PULSE_TIMER"].Value = 0;
            devdata["D1_OUTPUT6_FUNCTION"].Value = 0;
            D1_OUTPUT6_FUNCTION_oldValue = 0;

            devdata.MAJBreakersFunctOutTimer(0);	// All
        }
    }
}
