/*
 * Lets the user choose what fills one slot (a device variable, a constant, or nothing) from a
 * searchable combo box, then writes the choice into the device model and into the text box that
 * opened the window. The constructor decodes the slot kind and line index from the passed name
 * before InitVarList runs, because InitVarList uses that kind to enable or disable the constant
 * editor. The "Display (Vn)" labels built in InitVarList are the same text Ok_Click writes to the
 * caller, so reopening the window parses the number back out of it. FilterList rebinds the combo
 * box to a subset, and the drop-down and selection handlers share currentCbValue so that section
 * headers cannot be selected.
 */
using System;
using System.Windows;
using System.Diagnostics;
using System.Collections.Generic;
using System.Windows.Data;
using System.Windows.Controls;
using System.ComponentModel;
using System.Windows.Input;
using DravoVio.Util;

namespace DravoVio.Device.GensysCompactV2.View
{
    /// <summary>
    /// SearchEngine.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SearchEngine : Window
    {
        private const string easyFlexVal1Name = "Variable1_";
        private const string easyFlexVal2Name = "Variable2_";
        private const string easyFlexResultName = "Result";
        private const string easyFlexConditionName = "ConditionVar";
        private const string alternativeSelectionValName = "Variable";
        /// <summary>
        /// Selection in force when the drop-down was opened; CbVarList_SelectionChanged restores it
        /// when a section header is clicked.
        /// </summary>
        private int currentCbValue = 0;
        /// <summary>
        /// Supplies the text that sets the initial selection and receives the chosen label or
        /// constant; the constructors cast the caller argument to TextBox, so any other type throws
        /// InvalidCastException.
        /// </summary>
        private TextBox caller;
        private LDeviceGensysCompact currentDev;
        /// <summary>
        /// The list passed in by the opener; its items are the opener's own objects, so the labels
        /// set in InitVarList change them for the opener too.
        /// </summary>
        private List<LItem> varList;
        private List<LItem> varListFiltered;
        /// <summary>
        /// Holds a VariableType value stored as int; together with currentLineNumber it picks which
        /// field of the device model Ok_Click writes.
        /// </summary>
        private int currentVarType;
        /// <summary>
        /// Zero-based EasyFlex line index for the EasyFlex kinds, but the raw suffix number for the
        /// alternative selection kind, which goes straight into a data key.
        /// </summary>
        private int currentLineNumber;

        private enum VariableType
        {
            EasyFlexVariable1 = 0,
            EasyFlexVariable2 = 1,
            EasyFlexResult = 2,
            EasyFlexCondition = 3,
            AlternativeSelectionVariable = 4,
        }

        /// <summary>
        /// Sentinel codes held in LItem.Value; any other value is a variable number.
        /// </summary>
        private enum CommonInList : int
        {
            Constant = -10,
            NotUsed = 0,
            Section = -1,
        }

        /// <summary>
        /// Variant without a constant editor: the constant label and value box are collapsed.
        /// </summary>
        public SearchEngine(object caller, List<LItem> it, string btText, LDeviceGensysCompact device, string name)
        {
            InitializeComponent();
            this.caller = (TextBox)caller;
            currentDev = device;
            varList = it;
            Closing += new CancelEventHandler(SearchEngine_Closing);
            SearchBt.Content = btText;
            // Must come before InitVarList, which reads currentVarType.
            InitVarTypeAndLineNumber(name);
            InitVarList();
            lblConstantValue.Visibility = Visibility.Collapsed;
            txtConstantValue.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Variant that keeps the constant editor visible, with its label set from lblConstant.
        /// </summary>
        public SearchEngine(object caller, List<LItem> it, string btText, string lblConstant, LDeviceGensysCompact device, string name)
        {
            InitializeComponent();
            this.caller = (TextBox)caller;
            currentDev = device;
            varList = it;
            Closing += new CancelEventHandler(SearchEngine_Closing);
            SearchBt.Content = btText;
            InitVarTypeAndLineNumber(name);
            InitVarList();
            lblConstantValue.Content = lblConstant;
        }

        private void InitVarList()
        {
            foreach (LItem varDesc in varList)
            {
                // A name missing from currentDev.Data, or one that is not an LVarParameter, throws
                // here; the item is logged and keeps its existing label.
                try
                {
                    // -10 = Constant, 0 = NotUsed
                    if ((varDesc.Value != (int)CommonInList.NotUsed) && 
                        (varDesc.Value != (int)CommonInList.Section) && 
                        (varDesc.Value != (int)CommonInList.Constant))
                    {
                        // Example: value 2030 with display text D gives the label "D (V2030)", the
                        // form later parsed from the caller text.
                        varDesc.Label = ((LVarParameter)currentDev.Data[varDesc.Name]).Display + " (V" + varDesc.Value + ")";
                    }
                }
                catch(Exception)
                {
                    Trace.WriteLine("Unknown var: " + varDesc.Name);
                }                
            }

            Binding binding = new Binding();
            binding.Mode = BindingMode.OneWay;
            binding.Source = varList;
            cbVarList.SetBinding(ComboBox.ItemsSourceProperty, binding);

            // Caller text containing V is taken as an earlier variable choice, and the text
            // between the last V and the last closing bracket becomes the selection. Example: "D
            // (V2030)" gives start just after V and a length up to ")", yielding "2030".
            if (caller.Text.Contains("V"))
            {
                int start = caller.Text.LastIndexOf('V') + 1;
                int end = caller.Text.LastIndexOf(')') - start;
                cbVarList.SelectedValue = caller.Text.Substring(start, end);
                // Operand slots that hold a variable start with the constant editor disabled until
                // Constant is picked.
                if(currentVarType == (int)VariableType.EasyFlexVariable1 || currentVarType == (int)VariableType.EasyFlexVariable2)
                {
                    lblConstantValue.IsEnabled = false;
                    txtConstantValue.IsEnabled = false;
                }
            }
            else
            {
                // Caller text that parses as a number is treated as an earlier constant; anything
                // else, including empty text, falls to NotUsed with the value reset to 0.
                try
                {
                    double Constant = Convert.ToDouble(caller.Text);
                    txtConstantValue.Value = Constant;
                    cbVarList.SelectedValue = (int)CommonInList.Constant;
                }
                catch (FormatException)
                {
                    cbVarList.SelectedValue = (int)CommonInList.NotUsed;
                    txtConstantValue.Value = 0;
                    if (currentVarType == (int)VariableType.EasyFlexVariable1 || currentVarType == (int)VariableType.EasyFlexVariable2)
                    {
                        lblConstantValue.IsEnabled = false;
                        txtConstantValue.IsEnabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// Tests run in this order because "Variable" is a substring of both operand prefixes, so
        /// the alternative selection test must come last. Each branch reads the text after the last
        /// occurrence of a marker character, which must be numeric or Convert.ToInt16 throws. A
        /// name matching no prefix leaves both fields at 0.
        /// </summary>
        private void InitVarTypeAndLineNumber(string name)
        {
            if (name.Contains(easyFlexVal1Name))
            {
                currentVarType = (int)VariableType.EasyFlexVariable1;
                currentLineNumber = Convert.ToInt16(name.Substring(name.LastIndexOf('_') + 1, name.Length - name.LastIndexOf('_') - 1)) - 1;
            }

            else if (name.Contains(easyFlexVal2Name))
            {
                currentVarType = (int)VariableType.EasyFlexVariable2;
                currentLineNumber = Convert.ToInt16(name.Substring(name.LastIndexOf('_') + 1, name.Length - name.LastIndexOf('_') - 1)) - 1;
            }

            else if (name.Contains(easyFlexResultName))
            {
                currentVarType = (int)VariableType.EasyFlexResult;
                currentLineNumber = Convert.ToInt16(name.Substring(name.LastIndexOf('t') + 1, name.Length - name.LastIndexOf('t') - 1)) - 1;
            }

            else if (name.Contains(easyFlexConditionName))
            {
                currentVarType = (int)VariableType.EasyFlexCondition;
                currentLineNumber = Convert.ToInt16(name.Substring(name.LastIndexOf('r') + 1, name.Length - name.LastIndexOf('r') - 1)) - 1;
            }

            else if (name.Contains(alternativeSelectionValName))
            {
                currentVarType = (int)VariableType.AlternativeSelectionVariable;
                // No minus one here: "Variable4" gives 4, which Ok_Click appends unchanged to the
                // alternative selection data key.
                currentLineNumber = Convert.ToInt16(name.Substring(name.LastIndexOf('e') + 1, name.Length - name.LastIndexOf('e') - 1));
            }
        }

        /// <summary>
        /// Re-enables the caller text box however the window is closed.
        /// </summary>
        private void SearchEngine_Closing(object sender, CancelEventArgs e)
        {
            caller.IsEnabled = true;
        }

        private void Search_Click(object sender, RoutedEventArgs e)
        {
            FilterList();
        }

        private void SearchBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                FilterList();
            }
        }

        /// <summary>
        /// An empty filter restores the full list and resets the selection to NotUsed. Otherwise
        /// every section header is kept so the grouping stays visible, and other items are kept
        /// when their label contains the filter, ignoring case; the first non-header item becomes
        /// the selection.
        /// </summary>
        private void FilterList()
        {
            string filter = SearchBox.Text;
            if (filter.Equals(""))
            {
                Binding binding = new Binding();
                binding.Mode = BindingMode.OneWay;
                binding.Source = varList;
                cbVarList.SetBinding(ComboBox.ItemsSourceProperty, binding);
                cbVarList.SelectedValue = (int)CommonInList.NotUsed;
                return;
            }

            varListFiltered = new List<LItem>();
            foreach (LItem varDesc in varList)
            {
                if (varDesc.Value == (int)CommonInList.Section)
                {
                    varListFiltered.Add(varDesc);
                }
                else if (varDesc.Label.ToLower().Contains(filter.ToLower()))
                {   
                    varListFiltered.Add(varDesc);
                }
            }
            Binding binding2 = new Binding();
            binding2.Mode = BindingMode.OneWay;
            binding2.Source = varListFiltered;
            cbVarList.SetBinding(ComboBox.ItemsSourceProperty, binding2);
            if (cbVarList.Items.Count > 0)
            {
                foreach (object item in cbVarList.Items)
                {
                    LItem vd = (LItem)item;
                    if (vd.Value != (int)CommonInList.Section)
                    {
                        cbVarList.SelectedValue = vd.Value;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Records the value before the user picks, so a section-header pick can be reverted.
        /// </summary>
        private void CbVarList_DropDownOpened(object sender, EventArgs e)
        {
            ComboBox item = sender as ComboBox;
            if (item == null)
            {
                return;
            }

            currentCbValue = Convert.ToInt16(item.SelectedValue);
        }

        private void CbVarList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox item = (ComboBox)sender;
            if (item == null)
            {
                return;
            }

            if (item.SelectedValue == null)
            {
                return;
            }

            // Section headers cannot be selected: the value recorded when the drop-down opened is
            // restored, which raises this handler again with that value.
            if (Convert.ToInt16(item.SelectedValue) == (int)CommonInList.Section)
            {
                item.SelectedValue = currentCbValue;
                return;
            }

            // The constant editor is enabled only when Constant is chosen for a kind other than
            // Result or Condition.
            if (Convert.ToInt16(item.SelectedValue) == (int)CommonInList.Constant 
                && currentVarType != (int)VariableType.EasyFlexResult 
                && currentVarType != (int)VariableType.EasyFlexCondition)
            {
                lblConstantValue.IsEnabled = true;
                txtConstantValue.IsEnabled = true;
            }
            else
            {
                lblConstantValue.IsEnabled = false;
                txtConstantValue.IsEnabled = false;
            }
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            int index = Convert.ToInt32(cbVarList.SelectedValue);
            if (cbVarList.SelectedItem == null)
            {
                return;
            }
            int temp;
            // -10 = Constant, 0 = NotUsed
            if (index == (int)CommonInList.NotUsed)
            {
                // Bit 0x08 of Bitfield marks Variable1 as a constant and bit 0x04 marks Variable2;
                // NotUsed clears the matching bit and stores 0. Example: 0x0D & 0x07 gives 0x05,
                // and 0x0D & 0x0B gives 0x09; these masks also drop any bit above 0x08.
                switch (currentVarType)
                {
                    case (int)VariableType.EasyFlexVariable1:
                        temp = Convert.ToInt16(currentDev.EasyFlexLines[currentLineNumber].Bitfield);
                        if (((temp & 0x08) >> 3) != 0)
                        {
                            currentDev.EasyFlexLines[currentLineNumber].Bitfield = temp & 0x07;
                        }
                        currentDev.EasyFlexLines[currentLineNumber].Variable1 = 0;
                        break;
                    case (int)VariableType.EasyFlexVariable2:
                        temp = Convert.ToInt16(currentDev.EasyFlexLines[currentLineNumber].Bitfield);
                        if (((temp & 0x04) >> 2) != 0)
                        {
                            currentDev.EasyFlexLines[currentLineNumber].Bitfield = temp & 0x0B;
                        }
                        currentDev.EasyFlexLines[currentLineNumber].Variable2 = 0;
                        break;
                    case (int)VariableType.EasyFlexResult:
                        currentDev.EasyFlexLines[currentLineNumber].Result = 0;
                        break;
                    case (int)VariableType.EasyFlexCondition:
                        currentDev.EasyFlexLines[currentLineNumber].Condition = 0;
                        break;
                    case (int)VariableType.AlternativeSelectionVariable:
                        currentDev.Data["D1_ALTERNATIVE_SELECTION_VAR_NUM_" + currentLineNumber].Value = 0;
                        break;
                }
                // The caller shows the NotUsed item's label rather than a number.
                LItem varDescNotUsed = (LItem)cbVarList.SelectedItem;
                caller.Text = Convert.ToString(varDescNotUsed.Label);
                caller.ToolTip = caller.Text;
            }
            else if (index == (int)CommonInList.Constant)
            {
                // Adding 0x08 only when that bit is clear has the same effect as setting it: 0x05
                // becomes 0x0D. Only the two operand kinds store a constant; for the other kinds
                // only the caller text changes.
                if (currentVarType == (int)VariableType.EasyFlexVariable1)
                {
                    temp = Convert.ToInt16(currentDev.EasyFlexLines[currentLineNumber].Bitfield);
                    if (((temp & 0x08) >> 3) != 1)
                    {
                        currentDev.EasyFlexLines[currentLineNumber].Bitfield = temp + 0x08;
                    }
                    currentDev.EasyFlexLines[currentLineNumber].Variable1 = Convert.ToInt16(txtConstantValue.Value);
                }
                else if (currentVarType == (int)VariableType.EasyFlexVariable2)
                {
                    temp = Convert.ToInt16(currentDev.EasyFlexLines[currentLineNumber].Bitfield);
                    if (((temp & 0x04) >> 2) != 1)
                    {
                        currentDev.EasyFlexLines[currentLineNumber].Bitfield = temp + 0x04;
                    }
                    currentDev.EasyFlexLines[currentLineNumber].Variable2 = Convert.ToInt16(txtConstantValue.Value);
                }
                // The plain number text is what InitVarList parses as a constant next time; unlike
                // the other branches, the tooltip is left as it was.
                caller.Text = Convert.ToString(txtConstantValue.Value);
            }
            else
            {
                // Any other value is a variable number: the constant bit is cleared as in the
                // NotUsed case and the number itself is stored.
                switch (currentVarType)
                {
                    case (int)VariableType.EasyFlexVariable1:
                        temp = Convert.ToInt16(currentDev.EasyFlexLines[currentLineNumber].Bitfield);
                        if (((temp & 0x08) >> 3) != 0)
                        {
                            currentDev.EasyFlexLines[currentLineNumber].Bitfield = temp & 0x07;
                        }
                        currentDev.EasyFlexLines[currentLineNumber].Variable1 = index;
                        break;
                    case (int)VariableType.EasyFlexVariable2:
                        temp = Convert.ToInt16(currentDev.EasyFlexLines[currentLineNumber].Bitfield);
                        if (((temp & 0x04) >> 2) != 0)
                        {
                            currentDev.EasyFlexLines[currentLineNumber].Bitfield = temp & 0x0B;
                        }
                        currentDev.EasyFlexLines[currentLineNumber].Variable2 = index;
                        break;
                    case (int)VariableType.EasyFlexResult:
                        currentDev.EasyFlexLines[currentLineNumber].Result = index;
                        break;
                    case (int)VariableType.EasyFlexCondition:
                        currentDev.EasyFlexLines[currentLineNumber].Condition = index;
                        break;
                    case (int)VariableType.AlternativeSelectionVariable:
                        currentDev.Data["D1_ALTERNATIVE_SELECTION_VAR_NUM_" + currentLineNumber].Value = index;
                        break;
                }
                // The label in "Display (Vn)" form goes to the caller, so InitVarList can recover
                // n when the window is reopened.
                LItem varDesc = (LItem)cbVarList.SelectedItem;
                caller.Text = Convert.ToString(varDesc.Label);
                caller.ToolTip = caller.Text;
            }
            Close();
        }
    }
}
