/*
 * Code-behind for a WPF view that edits a fixed number of equation lines held by the device in its
 * DataContext. Each line has two operands, an operator, a condition variable, a result variable
 * and a bitfield. On Loaded it enables or disables each line's set/reset combo and timer from the
 * operator, writes display text into the operand, result and condition boxes, then seeds the
 * set/reset and condition combos from the bitfield. Focus handlers open a SearchEngine picker, and
 * selection handlers write bits back into the line's bitfield. Controls are found by a name prefix
 * plus the 1-based line number, so the XAML names must follow these patterns.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using DravoVio.Widget;

namespace DravoVio.Device.GensysCompactV2.View
{
    /// <summary>logique d'interaction pour EquationsVW.xaml</summary>
    public partial class EquationsVW : LViewGensysCompact
    {
        private const double maxTimerValue = 1000;
        /// <summary>
        /// Operator value captured when an operator drop-down opens; Operator_SelectionChanged puts
        /// it back when -1 is picked. One field is shared by every operator combo, so it only holds
        /// the value of the combo opened last.
        /// </summary>
        private int currentOperatorValue;

        /// <summary>
        /// The variables of the equation lines (see EasyFlexLine), sent by Upload current page.
        /// </summary>
        public static List<string> PageVars
        {
            get
            {
                List<string> list = new List<string>();
                for (int i = 1; i <= LDataGensysCompact.EasyFlexNbLine; i++)
                {
                    foreach (string field in new[] { "BITFIELD", "VAR1", "VAR2", "OPERATOR", "CONDITION", "RESULT" })
                        list.Add("D1_EASYFLEX" + i.ToString("00") + "_" + field);
                }
                return list;
            }
        }

        public EquationsVW()
        {
            InitializeComponent();

            // The init steps cast DataContext and walk the visual tree with FindChild, so they run
            // on Loaded rather than in the constructor.
            Loaded += EquationsVW_Loaded;
        }


        /// <summary>
        /// InitSetResetCondition runs last. Setting SelectedValue raises the selection handlers,
        /// which write back the same bit each combo was read from, so the bitfield ends unchanged.
        /// </summary>
        void EquationsVW_Loaded(object sender, RoutedEventArgs e)
        {
            IsEnableSetResetEquationTimer();
            InitTextBoxVal();
            InitSetResetCondition();
        }

        /// <summary>
        /// Bit 1 (value 2) drives the SetReset combo and bit 0 (value 1) drives the Condition
        /// combo. For example, bitfield 6 gives SetReset 1 and Condition 0. These combos are found
        /// with FindName, not FindChild.
        /// </summary>
        private void InitSetResetCondition()
        {
            ComboBox combo;
            var lDevice = (LDeviceGensysCompact)DataContext;

            for(int i = 1; i <= lDevice.EasyFlexNbLine; i++)
            {
                combo = (ComboBox)this.FindName("SetReset"+Convert.ToString(i));
                combo.SelectedValue = (lDevice.EasyFlexLines[i-1].Bitfield & 2)>>1;
                combo = (ComboBox)this.FindName("Condition" + Convert.ToString(i));
                combo.SelectedValue = (lDevice.EasyFlexLines[i-1].Bitfield & 1);
            }
        }

        /// <summary>
        /// Depth-first search of the visual tree that returns the first descendant of type T whose
        /// Name equals childName. With an empty or null childName it returns the first T found. It
        /// returns null when the parent is null or nothing matches, and callers here use the result
        /// directly.
        /// </summary>
        public static T FindChild<T>(DependencyObject parent, string childName)
           where T : DependencyObject
        {
            // Confirm parent and childName are valid. 
            if (parent == null) return null;

            T foundChild = null;

            int childrenCount = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < childrenCount; i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                // If the child is not of the request child type child
                T childType = child as T;
                // Children that are not T are still searched into, so a match can sit at any
                // depth.
                if (childType == null)
                {
                    // recursively drill down the tree
                    foundChild = FindChild<T>(child, childName);

                    // If the child is found, break so we do not overwrite the found child. 
                    if (foundChild != null) break;
                }
                else if (!string.IsNullOrEmpty(childName))
                {
                    // A T whose name differs is also searched into, so a named control inside
                    // another control of the same type is still found.
                    var frameworkElement = child as FrameworkElement;
                    // If the child's name is set for search
                    if (frameworkElement != null && frameworkElement.Name == childName)
                    {
                        // if the child's name is of the request name
                        foundChild = (T)child;
                        break;
                    }
                    else
                    {
                        // recursively drill down the tree
                        foundChild = FindChild<T>(child, childName);

                        // If the child is found, break so we do not overwrite the found child. 
                        if (foundChild != null) break;
                    }
                }
                else
                {
                    // child element found.
                    foundChild = (T)child;
                    break;
                }
            }

            return foundChild;
        }


        /// <summary>
        /// Opens the constant and variable picker for the first operand. The options list is chosen
        /// by device kind (PRIME or MAINS). If the device is neither, it returns with the box
        /// already disabled and no dialog shown. The box name is passed so SearchEngine knows which
        /// field it serves.
        /// </summary>
        private void Val1_OnFocus(object sender, RoutedEventArgs e)
        {
            var tb = sender as TextBox;

            if (tb == null)
                return;

            var lDevice = (LDeviceGensysCompact)DataContext;
            var lData = (LDataGensysCompact)lDevice.Data;
            // Disabled before the dialog; no method here enables it again.
            tb.IsEnabled = false;

            string nameSearch = "";
            if (lDevice.IsPrime)
                nameSearch = "EasyFlexSearchValPRIME";
            else if (lDevice.IsMains)
                nameSearch = "EasyFlexSearchValMAINS";
            else
                return;

            var mSearch = new SearchEngine(sender, lData.Constant.Options[nameSearch].Items, lDevice.Lang["Filter"].Value, lDevice.Lang["Constant value"].Value, lDevice, tb.Name);

            mSearch.ShowDialog();
            // After the dialog returns, focus moves forward from the box.
            tb.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
        }

        /// <summary>
        /// Same flow as Val1_OnFocus for the second operand, except focus moves backward
        /// afterwards.
        /// </summary>
        private void Val2_OnFocus(object sender, RoutedEventArgs e)
        {
            var tb = sender as TextBox;
            if (tb == null)
                return;

            var lDevice = (LDeviceGensysCompact)DataContext;
            var lData = (LDataGensysCompact)lDevice.Data;
            tb.IsEnabled = false;

            string nameSearch = "";
            if (lDevice.IsPrime)
                nameSearch = "EasyFlexSearchValPRIME";
            else if (lDevice.IsMains)
                nameSearch = "EasyFlexSearchValMAINS";
            else
                return;

            var mSearch = new SearchEngine(sender, lData.Constant.Options[nameSearch].Items, lDevice.Lang["Filter"].Value, lDevice.Lang["Constant value"].Value, lDevice, tb.Name);

            mSearch.ShowDialog();
            tb.MoveFocus(new TraversalRequest(FocusNavigationDirection.Previous));
        }

        /// <summary>
        /// Opens the picker for a line's result. The list depends on the line's operator as well as
        /// the device kind, and the overload used passes no "Constant value" label.
        /// </summary>
        private void ValResult_OnFocus(object sender, RoutedEventArgs e)
        {
            var tb = sender as TextBox;
            if (tb == null)
                return;

            FocusNavigationDirection FND = FocusNavigationDirection.Next;
            var lDevice = (LDeviceGensysCompact)DataContext;
            var lData = (LDataGensysCompact)lDevice.Data;
            tb.IsEnabled = false;

            string nameSearch = "";

            // Takes the text after the last 't' in the name, so "Result12" gives "12". This is the
            // line number used to find "Operator12".
            String lineNumber = tb.Name.Substring(tb.Name.LastIndexOf('t') + 1, tb.Name.Length - tb.Name.LastIndexOf('t') - 1);
            ComboBox operatorCombo = FindChild<ComboBox>(Equations_Grid, "Operator"+lineNumber);

            // Operators below 50 use the test result list and keep focus moving Next. Operators of
            // 50 and above use the calculus list and send focus to Last. A null SelectedValue
            // converts to 0 and takes the test path.
            if (Convert.ToInt16(operatorCombo.SelectedValue) < 50)
            {
                nameSearch = "EasyFlexSearchResultForTest";
            }
            else
            {
                nameSearch = "EasyFlexSearchResultForCalculus";
                FND = FocusNavigationDirection.Last;
            }
            

            // The device suffix is appended, for example "EasyFlexSearchResultForTestPRIME";
            // neither kind returns without a dialog.
            if (lDevice.IsPrime)
                nameSearch += "PRIME";
            else if (lDevice.IsMains)
                nameSearch += "MAINS";
            else
                return;

            var mSearch = new SearchEngine(sender, lData.Constant.Options[nameSearch].Items, lDevice.Lang["Filter"].Value, lDevice, tb.Name);


            mSearch.ShowDialog();
            tb.MoveFocus(new TraversalRequest(FND));
        }

        /// <summary>
        /// Opens the picker for a line's condition variable, with its list chosen by device kind,
        /// then moves focus forward.
        /// </summary>
        private void ConditionVar_OnFocus(object sender, RoutedEventArgs e)
        {
            var tb = sender as TextBox;
            if (tb == null)
                return;

            var lDevice = (LDeviceGensysCompact)DataContext;
            var lData = (LDataGensysCompact)lDevice.Data;
            tb.IsEnabled = false;

            string nameSearch = "";
            if (lDevice.IsPrime)
                nameSearch = "EasyFlexSearchConditionPRIME";
            else if (lDevice.IsMains)
                nameSearch = "EasyFlexSearchConditionMAINS";
            else
                return;

            var mSearch = new SearchEngine(sender, lData.Constant.Options[nameSearch].Items, lDevice.Lang["Filter"].Value, lDevice, tb.Name);
            mSearch.ShowDialog();
            tb.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
        }

        /// <summary>
        /// Writes the set/reset choice into bit 1 of the line's bitfield. A null selection, which
        /// can occur while items change, is ignored.
        /// </summary>
        private void SetReset_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var combo = sender as ComboBox;
            if (combo == null)
                return;
            if (combo.SelectedValue == null)
                return;

            var lDevice = (LDeviceGensysCompact)DataContext;

            // "SetReset3" has "3" after its last 't'; subtracting 1 gives the zero-based index 2
            // into EasyFlexLines.
            int lineNumber = Convert.ToInt16(combo.Name.Substring(combo.Name.LastIndexOf('t') + 1, combo.Name.Length - combo.Name.LastIndexOf('t') - 1)) - 1;
            int oldBitfield = lDevice.EasyFlexLines[lineNumber].Bitfield;
            if (Convert.ToInt32(combo.SelectedValue) == 0)
            {
                // Masking with 13 (binary 1101) clears bit 1 and keeps bits 0, 2 and 3, so 7
                // becomes 5. Bits above bit 3 are cleared as well.
                lDevice.EasyFlexLines[lineNumber].Bitfield = oldBitfield & 13;
                return;
            }

            int SetReset = (oldBitfield & 2) >> 1;  //0:RESET - 1:SET
            // Adding 2 sets bit 1 only because the check ensures it was clear, so 5 becomes 7; an
            // already set bit is left alone.
            if (SetReset != 1)
            {
                lDevice.EasyFlexLines[lineNumber].Bitfield = (oldBitfield + 2);
            }
        }

        /// <summary>
        /// Writes the condition choice into bit 0 of the line's bitfield, in the same way
        /// SetReset_SelectionChanged handles bit 1.
        /// </summary>
        private void Condition_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var combo = sender as ComboBox;
            if (combo == null)
                return;
            if (combo.SelectedValue == null)
                return;

            var lDevice = (LDeviceGensysCompact)DataContext;

            // The last 'n' of "Condition3" is the final letter of the prefix, so the text after it
            // is the line number.
            int lineNumber = Convert.ToInt16(combo.Name.Substring(combo.Name.LastIndexOf('n') + 1, combo.Name.Length - combo.Name.LastIndexOf('n') - 1)) - 1;
            int oldBitfield = lDevice.EasyFlexLines[lineNumber].Bitfield;
            if (Convert.ToInt32(combo.SelectedValue) == 0)
            {
                // Masking with 14 (binary 1110) clears bit 0 and keeps bits 1 to 3, so 7 becomes
                // 6.
                lDevice.EasyFlexLines[lineNumber].Bitfield = oldBitfield & 14;
                return;
            }

            int Condition = oldBitfield & 1;
            if (Condition != 1)
            {
                // Adding 1 only when bit 0 is clear sets it, so 6 becomes 7.
                lDevice.EasyFlexLines[lineNumber].Bitfield = (oldBitfield + 1);
            }
        }

        /// <summary>
        /// Records the selection before the user picks, so a -1 choice can be undone. A null
        /// selection converts to 0.
        /// </summary>
        private void Operator_DropDownOpened(object sender, EventArgs e)
        {
            var combo = sender as ComboBox;
            if (combo == null)
                return;

            currentOperatorValue = Convert.ToInt16(combo.SelectedValue);
        }

        /// <summary>
        /// Reacts to an operator choice by enabling or disabling that line's set/reset combo and
        /// timer.
        /// </summary>
        private void Operator_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var combo = sender as ComboBox;
            if (combo == null)
                return;
            if (combo.SelectedValue == null)
                return;

            // -1 is refused by restoring the stored value. That assignment raises this handler
            // again with the restored value, and that second pass applies the enable rule. For
            // example, with 52 stored, picking -1 restores 52 and then disables both controls.
            if(Convert.ToInt16(combo.SelectedValue) == -1)
            {
                combo.SelectedValue = currentOperatorValue;
                return;
            }

            // "Operator3" has "3" after its last 'r'; unlike the other handlers, the number is
            // kept as a string suffix and not made zero-based.
            String LineNumber = combo.Name.Substring(combo.Name.LastIndexOf('r') + 1, combo.Name.Length - combo.Name.LastIndexOf('r') - 1);

            // Same rule as IsEnableSetResetEquationTimer: values below 50 enable set/reset and the
            // timer, and values of 50 and above disable both.
            if (Convert.ToInt32(combo.SelectedValue) < 50)
            {
                FindChild<ComboBox>(Equations_Grid, "SetReset" + LineNumber).IsEnabled = true;
                FindChild<Control>(Equations_Grid, "EquationTimer" + LineNumber).IsEnabled = true;
            }
            else
            {
                FindChild<ComboBox>(Equations_Grid, "SetReset" + LineNumber).IsEnabled = false;
                FindChild<Control>(Equations_Grid, "EquationTimer" + LineNumber).IsEnabled = false;
            }
        }

        /// <summary>
        /// Applies the below-50 rule on load from each line's stored Operator, not from the combo,
        /// so it does not depend on combo selections already being made.
        /// </summary>
        private void IsEnableSetResetEquationTimer()
        {
            var lDevice = (LDeviceGensysCompact)DataContext;

            for (int i = 1; i <= lDevice.EasyFlexNbLine; i++)
            {
                if (lDevice.EasyFlexLines[i - 1].Operator < 50)
                {
                    FindChild<ComboBox>(Equations_Grid, "SetReset" + Convert.ToString(i)).IsEnabled = true;
                    FindChild<Control>(Equations_Grid, "EquationTimer" + Convert.ToString(i)).IsEnabled = true;
                }
                else
                {
                    FindChild<ComboBox>(Equations_Grid, "SetReset" + Convert.ToString(i)).IsEnabled = false;
                    FindChild<Control>(Equations_Grid, "EquationTimer" + Convert.ToString(i)).IsEnabled = false;
                }  
            }
        }

        /// <summary>
        /// Fills the operand, result and condition boxes from each line. A value of 0 shows the
        /// localized "Not used". Any other variable number shows the variable's Display text with a
        /// " (Vn)" suffix, for example Variable1 = 123 gives "&lt;Display&gt; (V123)".
        /// </summary>
        private void InitTextBoxVal()
        {
            var lDevice = (LDeviceGensysCompact)DataContext;
            var lData = (LDataGensysCompact)lDevice.Data;

            for (int i = 1; i <= lDevice.EasyFlexNbLine; i++)
            {
                int Bitfield = lDevice.EasyFlexLines[i - 1].Bitfield;
                // Bit 3 (value 8) marks Variable1 as a literal number. That number is shown as
                // plain text, with no variable lookup and no ToolTip.
                if ((Bitfield & 8) >> 3 == 1)
                {
                    FindChild<TextBox>(Equations_Grid, "Variable1_" + Convert.ToString(i)).Text = Convert.ToString(lDevice.EasyFlexLines[i-1].Variable1);
                }
                else
                {
                    if (lDevice.EasyFlexLines[i-1].Variable1 == 0)
                    { 
                        FindChild<TextBox>(Equations_Grid, "Variable1_" + Convert.ToString(i)).Text = lDevice.Lang["Not used"].Value;
                        FindChild<TextBox>(Equations_Grid, "Variable1_" + Convert.ToString(i)).ToolTip = lDevice.Lang["Not used"].Value;
                    }
                    else
                    {
                        var valString = Convert.ToString(lDevice.EasyFlexLines[i - 1].Variable1);
                        FindChild<TextBox>(Equations_Grid, "Variable1_" + Convert.ToString(i)).Text = ((LVarParameter)lData.GetVarByNum(valString)).Display + " (V" + valString + ")";
                        FindChild<TextBox>(Equations_Grid, "Variable1_" + Convert.ToString(i)).ToolTip = ((LVarParameter)lData.GetVarByNum(valString)).Display + " (V" + valString + ")";
                    }
                }

                // Bit 2 (value 4) plays the same literal role for Variable2.
                if ((Bitfield & 4) >> 2 == 1)
                {
                    FindChild<TextBox>(Equations_Grid, "Variable2_" + Convert.ToString(i)).Text = Convert.ToString(lDevice.EasyFlexLines[i-1].Variable2);
                }
                else
                {
                    if (lDevice.EasyFlexLines[i - 1].Variable2 == 0)
                    { 
                        FindChild<TextBox>(Equations_Grid, "Variable2_" + Convert.ToString(i)).Text = lDevice.Lang["Not used"].Value;
                        FindChild<TextBox>(Equations_Grid, "Variable2_" + Convert.ToString(i)).ToolTip = lDevice.Lang["Not used"].Value;
                    }
                    else
                    {
                        var valString = Convert.ToString(lDevice.EasyFlexLines[i - 1].Variable2);
                        FindChild<TextBox>(Equations_Grid, "Variable2_" + Convert.ToString(i)).Text = ((LVarParameter)lData.GetVarByNum(valString)).Display + " (V" + valString + ")";
                        FindChild<TextBox>(Equations_Grid, "Variable2_" + Convert.ToString(i)).ToolTip = ((LVarParameter)lData.GetVarByNum(valString)).Display + " (V" + valString + ")";
                    }
                }

                // Result and Condition have no literal bit; they are always read as variable
                // numbers or 0.
                if (lDevice.EasyFlexLines[i - 1].Result == 0)
                {
                    FindChild<TextBox>(Equations_Grid, "Result" + Convert.ToString(i)).Text = lDevice.Lang["Not used"].Value;
                    FindChild<TextBox>(Equations_Grid, "Result" + Convert.ToString(i)).ToolTip = lDevice.Lang["Not used"].Value;
                }
                else
                {
                    var valString = Convert.ToString(lDevice.EasyFlexLines[i - 1].Result);
                    FindChild<TextBox>(Equations_Grid, "Result" + Convert.ToString(i)).Text = ((LVarParameter)lData.GetVarByNum(valString)).Display + " (V" + valString + ")";
                    FindChild<TextBox>(Equations_Grid, "Result" + Convert.ToString(i)).ToolTip = ((LVarParameter)lData.GetVarByNum(valString)).Display + " (V" + valString + ")";
                }

                if (lDevice.EasyFlexLines[i - 1].Condition == 0)
                {
                    FindChild<TextBox>(Equations_Grid, "ConditionVar" + Convert.ToString(i)).Text = lDevice.Lang["Not used"].Value;
                    FindChild<TextBox>(Equations_Grid, "ConditionVar" + Convert.ToString(i)).ToolTip = lDevice.Lang["Not used"].Value;
                }
                else
                {
                    var valString = Convert.ToString(lDevice.EasyFlexLines[i - 1].Condition);
                    FindChild<TextBox>(Equations_Grid, "ConditionVar" + Convert.ToString(i)).Text = ((LVarParameter)lData.GetVarByNum(valString)).Display + " (V" + valString + ")";
                    FindChild<TextBox>(Equations_Grid, "ConditionVar" + Convert.ToString(i)).ToolTip = ((LVarParameter)lData.GetVarByNum(valString)).Display + " (V" + valString + ")";
                }
            }
        }
        /// <summary>
        /// Does the same as Operator_DropDownOpened and writes the same shared field.
        /// </summary>
        private void Operator_DropDownOpen(object sender, EventArgs e)
        {
            var combo = sender as ComboBox;
            if (combo == null)
                return;

            currentOperatorValue = Convert.ToInt16(combo.SelectedValue);
        }
    }
}
