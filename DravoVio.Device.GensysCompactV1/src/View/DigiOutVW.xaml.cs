/*
 * Backs the WPF page that sets up six digital outputs and two relays of the device taken from the
 * DataContext. It also has a static helper that turns the same parameters into a printable table.
 * Function combo boxes keep a remembered value: opening a list records the current selection, so
 * closing on an item valued -1 goes back to it. Each per-channel SelectionChanged handler restores
 * its last non-null value and turns a companion "_NUD" control on or off. Label text boxes, on
 * losing focus, either rebuild an empty label from the channel's function setting or replace
 * characters that are not allowed with '?'.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;

using DravoVio.Widget;

namespace DravoVio.Device.GensysCompactV1.View
{
    /// <summary>
    /// Digital out/Relay view
    /// </summary>
    public partial class DigiOutVW : LViewGensysCompact
    {
        #region --- Members ---
        //Member
        LDeviceGensysCompact dev;
        /// <summary>
        /// Shared by every combo that uses the FCT_IO handlers: written when a list opens and read
        /// when it closes, so it depends on each open being followed by the close of the same
        /// combo.
        /// </summary>
        int CBCurrentValue;
        /// <summary>
        /// Last non-null SelectedValue of each channel's function combo, one field per channel.
        /// Each starts at 0, so a null selection before any real one restores 0.
        /// </summary>
        int D1_OUTPUT1_FUNCTION_oldValue;
        int D1_OUTPUT2_FUNCTION_oldValue;
        int D1_OUTPUT3_FUNCTION_oldValue;
        int D1_OUTPUT4_FUNCTION_oldValue;
        int D1_OUTPUT5_FUNCTION_oldValue;
        int D1_OUTPUT6_FUNCTION_oldValue;
        int D1_RELAY1_FUNCTION_oldValue;
        int D1_RELAY2_FUNCTION_oldValue;
        #endregion

        #region --- CONSTRUCTOR ----
        /// <summary>
        /// CONSTRUCTOR
        /// </summary>
        public DigiOutVW()
        {
            InitializeComponent();
        }
        #endregion

        #region ---Event Handler ---
        /// <summary>
        /// Captures the value of the item selected when the list opens, for comparison in
        /// FCT_IO_DropDownClosed. If no LItem is selected, the previous value is kept.
        /// </summary>
        private void FCT_IO_DropDownOpened(object sender, EventArgs e)
        {
            ComboBox combo = sender as ComboBox;
            if (combo != null)
            {
                LItem item = combo.SelectedItem as LItem;
                if (item != null)
                {
                    CBCurrentValue = item.Value;
                }
            }
        }

        /// <summary>
        /// The device is read from the DataContext again on every close, so the handler follows a
        /// DataContext that has been swapped.
        /// </summary>
        private void FCT_IO_DropDownClosed(object sender, EventArgs e)
        {
            dev = this.DataContext as LDeviceGensysCompact;
            ComboBox combo = sender as ComboBox;
            if (combo != null)
            {
                LItem item = combo.SelectedItem as LItem;
                if (item != null)
                {
                    // Closing the list on the same item does nothing.
                    if (CBCurrentValue != item.Value)
                    {
                        // An item valued -1 cannot stay selected: the selection goes back to the
                        // value captured on open. For example, open on 12, pick -1, close, and 12
                        // is selected again.
                        if (item.Value == -1)
                        {
                            combo.SelectedValue = CBCurrentValue;
                            return;
                        }
                        else
                        {
                            // The channel number is the control name after its first six
                            // characters and must parse as a 16-bit number, or Convert throws. For
                            // example, a suffix "03" gives 3, and strNum becomes "3" with no
                            // leading zero.
                            int intnum = Convert.ToInt16(combo.Name.Substring(6));
                            string strNum = Convert.ToString(intnum);
                            if (intnum < 7)
                            {
                                int FIO = Convert.ToInt32(dev.Data["D1_OUTPUT" + strNum + "_FUNCTION"].Value);

                            }
                            else if (intnum == 7)
                            {
                                int FIO = Convert.ToInt32(dev.Data["D1_RELAY1_FUNCTION"].Value);
                            }
                            else
                            {
                                int FIO = Convert.ToInt32(dev.Data["D1_RELAY2_FUNCTION"].Value); 
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs when a channel label box loses focus. An empty box gets a generated label; any
        /// other text is filtered.
        /// </summary>
        private void CtrlIOLbl_LostFocus(object sender, RoutedEventArgs e)
        {
            dev = this.DataContext as LDeviceGensysCompact;
            TextBox tb = sender as TextBox;

            if (tb != null)
            {
                // Only an empty box triggers the lookups below; non-empty text skips the device
                // entirely.
                if (tb.Text.Length == 0)
                {
                    // The channel number is the name after its first seven characters, mapped as
                    // in the drop-down handler: 1–6 are outputs, 7 is relay 1, and any higher
                    // number is relay 2.
                    int intnum = Convert.ToInt16(tb.Name.Substring(7));
                    string strNum = Convert.ToString(intnum);
                    int FIO;
                    if (intnum < 7)
                    {
                        FIO = Convert.ToInt32(dev.Data["D1_OUTPUT" + strNum + "_FUNCTION"].Value);

                    }
                    else if (intnum == 7)
                    {
                        FIO = Convert.ToInt32(dev.Data["D1_RELAY1_FUNCTION"].Value);
                    }
                    else
                    {
                        FIO = Convert.ToInt32(dev.Data["D1_RELAY2_FUNCTION"].Value);
                    }
                    // A function value of 0 gives the localized default. For channel 4 that is the
                    // LBL_OUTPUT text plus " 4"; relays use the LBL_RELAY text with a fixed " 1"
                    // or " 2".
                    if (FIO == 0)
                    {
                        if (intnum < 7)
                        {
                            dev.Data["D1_OUTPUT" + strNum].Label = dev.Lang["LBL_OUTPUT"].Value + " " + strNum;
                        }
                        else if (intnum == 7)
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
                        // Any other function value is used as a variable number, and that
                        // variable's label is copied. If no LVarParameter has that number, the
                        // method returns with the label unchanged.
                        LVarParameter varName = dev.GetVarByNum(Convert.ToString(FIO)) as LVarParameter;
                        if (varName == null)
                            return;
                        if (intnum < 7)
                        {
                            dev.Data["D1_OUTPUT" + strNum].Label = varName.Label;
                        }
                        else if (intnum == 7)
                        {
                            dev.Data["D1_RELAY1"].Label = varName.Label;
                        }
                        else
                        {
                            dev.Data["D1_RELAY2"].Label = varName.Label;
                        }
                    }
                }
                else
                {
                    // Each character outside ASCII letters, digits, space and . ! ? # $ ( ) * + -
                    // / : ; = [ ] ^ _ becomes one '?'. For example, "Pompe é1" becomes "Pompe ?1".
                    tb.Text = Regex.Replace(tb.Text, @"[^a-zA-Z0-9.!?#$()*+\-/:;=\[\]\^_\x20]", @"?");
                }
            }
        }
        #endregion

        #region ---Static ---
        /// <summary>
        /// All 32 keys on the page. For each of the eight channels it holds the value key and its
        /// _FUNCTION, _POLA and _PULSE_TIMER keys, outputs first.
        /// </summary>
        static List<string> _pageVars = new List<string>()
                   {
                   "D1_OUTPUT1",
                   "D1_OUTPUT1_FUNCTION",
                   "D1_OUTPUT1_POLA",
                   "D1_OUTPUT1_PULSE_TIMER",
                   "D1_OUTPUT2",
                   "D1_OUTPUT2_FUNCTION",
                   "D1_OUTPUT2_POLA",
                   "D1_OUTPUT2_PULSE_TIMER",
                   "D1_OUTPUT3",
                   "D1_OUTPUT3_FUNCTION",
                   "D1_OUTPUT3_POLA",
                   "D1_OUTPUT3_PULSE_TIMER",
                   "D1_OUTPUT4",
                   "D1_OUTPUT4_FUNCTION",
                   "D1_OUTPUT4_POLA",
                   "D1_OUTPUT4_PULSE_TIMER",
                   "D1_OUTPUT5",
                   "D1_OUTPUT5_FUNCTION",
                   "D1_OUTPUT5_POLA",
                   "D1_OUTPUT5_PULSE_TIMER",
                   "D1_OUTPUT6",
                   "D1_OUTPUT6_FUNCTION",
                   "D1_OUTPUT6_POLA",
                   "D1_OUTPUT6_PULSE_TIMER",
                   "D1_RELAY1",
                   "D1_RELAY1_FUNCTION",
                   "D1_RELAY1_POLA",
                   "D1_RELAY1_PULSE_TIMER",
                   "D1_RELAY2",
                   "D1_RELAY2_FUNCTION",
                   "D1_RELAY2_POLA",
                   "D1_RELAY2_PULSE_TIMER"
                   };

        /// <summary>
        /// Page parameter variables
        /// </summary>
        public static List<string> PageVars
        {
            // Returns the shared static list itself, so a caller that changes it changes it for
            // every instance.
            get
            {
                return _pageVars;
            }
        }

        /// <summary>
        /// The 24 output keys that GetPrintView prints under the Outputs heading, in the same order
        /// as the first part of _pageVars.
        /// </summary>
        static List<string> _group1 = new List<string>()
                    {
                   "D1_OUTPUT1",
                   "D1_OUTPUT1_FUNCTION",
                   "D1_OUTPUT1_POLA",
                   "D1_OUTPUT1_PULSE_TIMER",
                   "D1_OUTPUT2",
                   "D1_OUTPUT2_FUNCTION",
                   "D1_OUTPUT2_POLA",
                   "D1_OUTPUT2_PULSE_TIMER",
                   "D1_OUTPUT3",
                   "D1_OUTPUT3_FUNCTION",
                   "D1_OUTPUT3_POLA",
                   "D1_OUTPUT3_PULSE_TIMER",
                   "D1_OUTPUT4",
                   "D1_OUTPUT4_FUNCTION",
                   "D1_OUTPUT4_POLA",
                   "D1_OUTPUT4_PULSE_TIMER",
                   "D1_OUTPUT5",
                   "D1_OUTPUT5_FUNCTION",
                   "D1_OUTPUT5_POLA",
                   "D1_OUTPUT5_PULSE_TIMER",
                   "D1_OUTPUT6",
                   "D1_OUTPUT6_FUNCTION",
                   "D1_OUTPUT6_POLA",
                   "D1_OUTPUT6_PULSE_TIMER"
                   };

        /// <summary>
        /// The eight relay keys that GetPrintView prints under the Relays heading.
        /// </summary>
        static List<string> _group2 = new List<string>()
                    {
                   "D1_RELAY1",
                   "D1_RELAY1_FUNCTION",
                   "D1_RELAY1_POLA",
                   "D1_RELAY1_PULSE_TIMER",
                   "D1_RELAY2",
                   "D1_RELAY2_FUNCTION",
                   "D1_RELAY2_POLA",
                   "D1_RELAY2_PULSE_TIMER"
                   };

        /// <summary>
        /// Print table
        /// </summary>
        /// <param name="d">Device</param>
        public static DataTable GetPrintView(LDeviceGensysCompact d)
        {
            // A null device gives null, not an empty table.
            if (d == null) return null;
            DataTable dt = new DataTable();
            // All four columns hold strings, so numbers and formatted values are stored as text.
            dt.Columns.Add("Name", Type.GetType("System.String"));
            dt.Columns.Add("Display", Type.GetType("System.String"));
            dt.Columns.Add("Value", Type.GetType("System.String"));
            dt.Columns.Add("Unit", Type.GetType("System.String"));

            // Title row: the localized heading in Name and "h" in Display, with Value and Unit
            // empty. The section rows below fill only Name.
            dt.Rows.Add(
                d.Lang["Digital outputs/relays"].Value,
                "h",
                "",
                ""
                );

            dt.Rows.Add(
                 d.Lang["Outputs"].Value,
                 "",
                 "",
                 ""
                 );

            // Each key must resolve to an LVarParameter with a Unit; the cast result is used
            // without a null check.
            foreach (string s in _group1)
            {
                LVarParameter x = d.Data[s] as LVarParameter;
                // Each row holds the parameter number, its current label, its formatted value and
                // its unit label.
                dt.Rows.Add(x.Num,
                            x.Label,
                            x.ValueFormatted,
                            x.Unit.Label
                            );
            }

            dt.Rows.Add(
                 d.Lang["Relays"].Value,
                 "",
                 "",
                 ""
                 );

            // Relays follow the same row layout as outputs.
            foreach (string s in _group2)
            {
                LVarParameter x = d.Data[s] as LVarParameter;
                dt.Rows.Add(x.Num,
                            x.Label,
                            x.ValueFormatted,
                            x.Unit.Label
                            );
            }
            // With both groups the table has 35 rows: 1 title, 2 section headings, 24 output rows
            // and 8 relay rows.
            return dt;
        }
        #endregion
        /// <summary>
        /// Keeps output 1's function combo from staying empty and sets its companion control. A
        /// null SelectedValue is replaced by the stored value; if an item has that value, the
        /// change re-enters this handler, which then stores it through the else branch.
        /// </summary>
        private void D1_OUTPUT1_FUNCTION_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox mycbx = sender as ComboBox;
            if (mycbx.SelectedValue == null)
                mycbx.SelectedValue = D1_OUTPUT1_FUNCTION_oldValue;
            else
                D1_OUTPUT1_FUNCTION_oldValue = Convert.ToInt32(mycbx.SelectedValue);
            // The companion control is found by name: the combo name plus "_NUD". It is used
            // without a null check, so it must exist.
            Control myNUD = this.FindName(mycbx.Name + "_NUD") as Control;
            int selectedvalue = Convert.ToInt32(mycbx.SelectedValue);

            // A selected value of 4675, 4676, 4677 or 4678 disables the companion control. Any
            // other value, including 0 restored when nothing was stored, enables it.
            switch (selectedvalue)
            {
                case 4675:
                case 4677:
                case 4676:
                case 4678:
                    myNUD.IsEnabled = false;
                    break;
                default:
                    myNUD.IsEnabled = true;
                    break;
            }
        }

        /// <summary>
        /// Same logic as the output 1 handler, with its remembered value kept in
        /// D1_OUTPUT2_FUNCTION_oldValue.
        /// </summary>
        private void D1_OUTPUT2_FUNCTION_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox mycbx = sender as ComboBox;
            if (mycbx.SelectedValue == null)
                mycbx.SelectedValue = D1_OUTPUT2_FUNCTION_oldValue;
            else
                D1_OUTPUT2_FUNCTION_oldValue = Convert.ToInt32(mycbx.SelectedValue);
            Control myNUD = this.FindName(mycbx.Name + "_NUD") as Control;
            int selectedvalue = Convert.ToInt32(mycbx.SelectedValue);

            switch (selectedvalue)
            {
                case 4675:
                case 4677:
                case 4676:
                case 4678:
                    myNUD.IsEnabled = false;
                    break;
                default:
                    myNUD.IsEnabled = true;
                    break;
            }
        }

        /// <summary>
        /// Same logic as the output 1 handler, with its remembered value kept in
        /// D1_OUTPUT3_FUNCTION_oldValue.
        /// </summary>
        private void D1_OUTPUT3_FUNCTION_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox mycbx = sender as ComboBox;

            if (mycbx.SelectedValue == null)
                mycbx.SelectedValue = D1_OUTPUT3_FUNCTION_oldValue;
            else
                D1_OUTPUT3_FUNCTION_oldValue = Convert.ToInt32(mycbx.SelectedValue);

            Control myNUD = this.FindName(mycbx.Name + "_NUD") as Control;
            int selectedvalue = Convert.ToInt32(mycbx.SelectedValue);

            switch (selectedvalue)
            {
                case 4675:
                case 4677:
                case 4676:
                case 4678:
                    myNUD.IsEnabled = false;
                    break;
                default:
                    myNUD.IsEnabled = true;
                    break;
            }
        }

        /// <summary>
        /// Same logic as the output 1 handler, with its remembered value kept in
        /// D1_OUTPUT4_FUNCTION_oldValue.
        /// </summary>
        private void D1_OUTPUT4_FUNCTION_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox mycbx = sender as ComboBox;
            if (mycbx.SelectedValue == null)
                mycbx.SelectedValue = D1_OUTPUT4_FUNCTION_oldValue;
            else
                D1_OUTPUT4_FUNCTION_oldValue = Convert.ToInt32(mycbx.SelectedValue);

            Control myNUD = this.FindName(mycbx.Name + "_NUD") as Control;
            int selectedvalue = Convert.ToInt32(mycbx.SelectedValue);

            switch (selectedvalue)
            {
                case 4675:
                case 4677:
                case 4676:
                case 4678:
                    myNUD.IsEnabled = false;
                    break;
                default:
                    myNUD.IsEnabled = true;
                    break;
            }
        }

        /// <summary>
        /// Same logic as the output 1 handler, with its remembered value kept in
        /// D1_OUTPUT5_FUNCTION_oldValue.
        /// </summary>
        private void D1_OUTPUT5_FUNCTION_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox mycbx = sender as ComboBox;
            if (mycbx.SelectedValue == null)
                mycbx.SelectedValue = D1_OUTPUT5_FUNCTION_oldValue;
            else
                D1_OUTPUT5_FUNCTION_oldValue = Convert.ToInt32(mycbx.SelectedValue);

            Control myNUD = this.FindName(mycbx.Name + "_NUD") as Control;
            int selectedvalue = Convert.ToInt32(mycbx.SelectedValue);

            switch (selectedvalue)
            {
                case 4675:
                case 4677:
                case 4676:
                case 4678:
                    myNUD.IsEnabled = false;
                    break;
                default:
                    myNUD.IsEnabled = true;
                    break;
            }
        }

        /// <summary>
        /// Same logic as the output 1 handler, with its remembered value kept in
        /// D1_OUTPUT6_FUNCTION_oldValue.
        /// </summary>
        private void D1_OUTPUT6_FUNCTION_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox mycbx = sender as ComboBox;
            if (mycbx.SelectedValue == null)
                mycbx.SelectedValue = D1_OUTPUT6_FUNCTION_oldValue;
            else
                D1_OUTPUT6_FUNCTION_oldValue = Convert.ToInt32(mycbx.SelectedValue);

            Control myNUD = this.FindName(mycbx.Name + "_NUD") as Control;
            int selectedvalue = Convert.ToInt32(mycbx.SelectedValue);

            switch (selectedvalue)
            {
                case 4675:
                case 4677:
                case 4676:
                case 4678:
                    myNUD.IsEnabled = false;
                    break;
                default:
                    myNUD.IsEnabled = true;
                    break;
            }
        }

        /// <summary>
        /// Same logic as the output handlers, for relay 1, with its remembered value kept in
        /// D1_RELAY1_FUNCTION_oldValue.
        /// </summary>
        private void D1_RELAY1_FUNCTION_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox mycbx = sender as ComboBox;
            if (mycbx.SelectedValue == null)
                mycbx.SelectedValue = D1_RELAY1_FUNCTION_oldValue;
            else
                D1_RELAY1_FUNCTION_oldValue = Convert.ToInt32(mycbx.SelectedValue);

            Control myNUD = this.FindName(mycbx.Name + "_NUD") as Control;
            int selectedvalue = Convert.ToInt32(mycbx.SelectedValue);

            switch (selectedvalue)
            {
                case 4675:
                case 4677:
                case 4676:
                case 4678:
                    myNUD.IsEnabled = false;
                    break;
                default:
                    myNUD.IsEnabled = true;
                    break;
            }
        }

        /// <summary>
        /// Same logic as the output handlers, for relay 2, with its remembered value kept in
        /// D1_RELAY2_FUNCTION_oldValue.
        /// </summary>
        private void D1_RELAY2_FUNCTION_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox mycbx = sender as ComboBox;
            if (mycbx.SelectedValue == null)
                mycbx.SelectedValue = D1_RELAY2_FUNCTION_oldValue;
            else
                D1_RELAY2_FUNCTION_oldValue = Convert.ToInt32(mycbx.SelectedValue);

            Control myNUD = this.FindName(mycbx.Name + "_NUD") as Control;
            int selectedvalue = Convert.ToInt32(mycbx.SelectedValue);

            // The same four values as in the other handlers disable this companion control.
            switch (selectedvalue)
            {
                case 4675:
                case 4677:
                case 4676:
                case 4678:
                    myNUD.IsEnabled = false;
                    break;
                default:
                    myNUD.IsEnabled = true;
                    break;
            }
        }
    }
}
