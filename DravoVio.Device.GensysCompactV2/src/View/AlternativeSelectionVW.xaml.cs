/*
 * Code-behind for a page of 16 alternative-selection slots, each made of a chosen variable number,
 * two values and a DI number held in the device data. On load it fills each slot's Variable text
 * box with the chosen variable's label, or the localized "Not used" text for number 0. It also
 * gives the slot's two values the accuracy and min/max of that variable. Focusing a box opens a
 * search dialog over the PRIME or MAINS option list and then repeats that copy for the slot, while
 * text edits pass the slot number to MAJALternativeSelection. Slot numbers come from the
 * characters after the last 'e' in a control's name, so control names must keep that form.
 */
using DravoVio.Widget;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using DravoVio.Device.GensysCompactV2.Define;

namespace DravoVio.Device.GensysCompactV2.View
{
    /// <summary>
    /// Логика взаимодействия для AlternativeSelectionVW.xaml
    /// </summary>
    public partial class AlternativeSelectionVW : LViewGensysCompact
    {
        /// <summary>
        /// Sixty-four data names, four per slot for slots 1 to 16 in order: variable number, first
        /// value, second value and DI number. The same names are built by string concatenation
        /// elsewhere in this class, so the prefixes and suffixes here must stay in step with those.
        /// </summary>
        private static List<string> _pageVars = new List<string>() { "D1_ALTERNATIVE_SELECTION_VAR_NUM_1" , "D1_ALTERNATIVE_SELECTION_VAL1_1" , "D1_ALTERNATIVE_SELECTION_VAL2_1" , "D1_ALTERNATIVE_SELECTION_NUM_DI_1" , "D1_ALTERNATIVE_SELECTION_VAR_NUM_2" , "D1_ALTERNATIVE_SELECTION_VAL1_2" , "D1_ALTERNATIVE_SELECTION_VAL2_2" , "D1_ALTERNATIVE_SELECTION_NUM_DI_2" , "D1_ALTERNATIVE_SELECTION_VAR_NUM_3" , "D1_ALTERNATIVE_SELECTION_VAL1_3" , "D1_ALTERNATIVE_SELECTION_VAL2_3" , "D1_ALTERNATIVE_SELECTION_NUM_DI_3" , "D1_ALTERNATIVE_SELECTION_VAR_NUM_4" , "D1_ALTERNATIVE_SELECTION_VAL1_4" , "D1_ALTERNATIVE_SELECTION_VAL2_4" , "D1_ALTERNATIVE_SELECTION_NUM_DI_4" , "D1_ALTERNATIVE_SELECTION_VAR_NUM_5" , "D1_ALTERNATIVE_SELECTION_VAL1_5" , "D1_ALTERNATIVE_SELECTION_VAL2_5" , "D1_ALTERNATIVE_SELECTION_NUM_DI_5" , "D1_ALTERNATIVE_SELECTION_VAR_NUM_6" , "D1_ALTERNATIVE_SELECTION_VAL1_6" , "D1_ALTERNATIVE_SELECTION_VAL2_6" , "D1_ALTERNATIVE_SELECTION_NUM_DI_6" , "D1_ALTERNATIVE_SELECTION_VAR_NUM_7" , "D1_ALTERNATIVE_SELECTION_VAL1_7" , "D1_ALTERNATIVE_SELECTION_VAL2_7" , "D1_ALTERNATIVE_SELECTION_NUM_DI_7" , "D1_ALTERNATIVE_SELECTION_VAR_NUM_8" , "D1_ALTERNATIVE_SELECTION_VAL1_8" , "D1_ALTERNATIVE_SELECTION_VAL2_8" , "D1_ALTERNATIVE_SELECTION_NUM_DI_8" , "D1_ALTERNATIVE_SELECTION_VAR_NUM_9" , "D1_ALTERNATIVE_SELECTION_VAL1_9" , "D1_ALTERNATIVE_SELECTION_VAL2_9" , "D1_ALTERNATIVE_SELECTION_NUM_DI_9" , "D1_ALTERNATIVE_SELECTION_VAR_NUM_10" , "D1_ALTERNATIVE_SELECTION_VAL1_10" , "D1_ALTERNATIVE_SELECTION_VAL2_10" , "D1_ALTERNATIVE_SELECTION_NUM_DI_10" , "D1_ALTERNATIVE_SELECTION_VAR_NUM_11" , "D1_ALTERNATIVE_SELECTION_VAL1_11" , "D1_ALTERNATIVE_SELECTION_VAL2_11" , "D1_ALTERNATIVE_SELECTION_NUM_DI_11" , "D1_ALTERNATIVE_SELECTION_VAR_NUM_12" , "D1_ALTERNATIVE_SELECTION_VAL1_12" , "D1_ALTERNATIVE_SELECTION_VAL2_12" , "D1_ALTERNATIVE_SELECTION_NUM_DI_12" , "D1_ALTERNATIVE_SELECTION_VAR_NUM_13" , "D1_ALTERNATIVE_SELECTION_VAL1_13" , "D1_ALTERNATIVE_SELECTION_VAL2_13" , "D1_ALTERNATIVE_SELECTION_NUM_DI_13" , "D1_ALTERNATIVE_SELECTION_VAR_NUM_14" , "D1_ALTERNATIVE_SELECTION_VAL1_14" , "D1_ALTERNATIVE_SELECTION_VAL2_14" , "D1_ALTERNATIVE_SELECTION_NUM_DI_14" , "D1_ALTERNATIVE_SELECTION_VAR_NUM_15" , "D1_ALTERNATIVE_SELECTION_VAL1_15" , "D1_ALTERNATIVE_SELECTION_VAL2_15" , "D1_ALTERNATIVE_SELECTION_NUM_DI_15" , "D1_ALTERNATIVE_SELECTION_VAR_NUM_16" , "D1_ALTERNATIVE_SELECTION_VAL1_16" , "D1_ALTERNATIVE_SELECTION_VAL2_16" , "D1_ALTERNATIVE_SELECTION_NUM_DI_16" };
        public AlternativeSelectionVW()
        {
            InitializeComponent();
            Loaded += AlternativeSelectionVW_Loaded;
        }

        /// <summary>
        /// Returns the shared static list itself, so any change made to it through this property is
        /// seen by every instance.
        /// </summary>
        public static List<string> PageVars { get { return _pageVars; } }

        void AlternativeSelectionVW_Loaded(object sender, RoutedEventArgs e)
        {
            InitTextBoxVal();
        }

        private void Val_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Edits raised while IsLoaded is false are ignored, so only changes made after load
            // reach MAJALternativeSelection.
            if (IsLoaded)
            {
                TextBox tb = sender as TextBox;
                // Takes the characters after the last 'e' in the box name as the slot number: for
                // "Variable12" the last 'e' is at index 7, so Substring(8, 10 - 7 - 1) yields
                // "12".
                string num = tb.Name.Substring(tb.Name.LastIndexOf('e') + 1, tb.Name.Length - tb.Name.LastIndexOf('e') - 1);
                // The device must be the DataContext and its Data must be an LDataGensysCompact,
                // or the cast or the member access throws.
                LDeviceGensysCompact dev = DataContext as LDeviceGensysCompact;
                LDataGensysCompact data = (LDataGensysCompact)dev.Data;
                data.MAJALternativeSelection(num);
            }
        }

        /// <summary>
        /// For each slot 1 to 16 it reads the chosen variable number. Number 0 marks the slot
        /// unused, and then only the box text and tooltip are set.
        /// </summary>
        void InitTextBoxVal()
        {
            LDeviceGensysCompact dev = DataContext as LDeviceGensysCompact;
            LDataGensysCompact data = (LDataGensysCompact)dev.Data;
            for (int i = 1; i <= 16; i++)
            {
                Int16 num = Convert.ToInt16(dev.Data["D1_ALTERNATIVE_SELECTION_VAR_NUM_" + i].Value);
                if (num == 0)
                {
                    FindChild<TextBox>(AlternativeSelectionGrid, "Variable" + i).Text = dev.Lang["Not used"].Value;
                    FindChild<TextBox>(AlternativeSelectionGrid, "Variable" + i).ToolTip = dev.Lang["Not used"].Value;
                }
                else
                {
                    // Text and tooltip join the variable's Display text with its number, so number
                    // 12 gives "<Display> (V12)".
                    FindChild<TextBox>(AlternativeSelectionGrid, "Variable" + i).Text = ((LVarParameter)data.GetVarByNum(num.ToString())).Display + " (V"+ num +")";
                    FindChild<TextBox>(AlternativeSelectionGrid, "Variable" + i).ToolTip = ((LVarParameter)data.GetVarByNum(num.ToString())).Display + " (V" + num + ")";
                    // Looks the variable up again by name to get the parameter whose Accuracy, Min
                    // and Max are copied onto both values of the slot, so they match the chosen
                    // variable.
                    LVarParameter tmp = (LVarParameter)data[data.GetVarByNum(num.ToString()).Name];
                    LAccuracy d = tmp.Accuracy;
                    ((LVarParameter)data["D1_ALTERNATIVE_SELECTION_VAL1_" + i])
                        .ChangeAccuracy(d);
                    ((LVarParameter)data["D1_ALTERNATIVE_SELECTION_VAL2_" + i])
                        .ChangeAccuracy(d);

                    ((LVarParameter)data["D1_ALTERNATIVE_SELECTION_VAL1_" + i])
                        .ChangeMinMax(tmp.Min, tmp.Max);
                    ((LVarParameter)data["D1_ALTERNATIVE_SELECTION_VAL2_" + i])
                        .ChangeMinMax(tmp.Min, tmp.Max);
                }
            }
        }

        /// <summary>
        /// Depth-first search of the visual tree under parent for the first T named childName, or
        /// the first T at all when childName is null or empty. It returns null when parent is null
        /// or nothing matches.
        /// </summary>
        public static T FindChild<T>(DependencyObject parent, string childName) where T : DependencyObject
        {
            if (parent == null) return null;

            T foundChild = null;
            // Counts only elements already in the visual tree, so the result depends on the view
            // having been built.
            int childrenCount = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < childrenCount; i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                T childType = child as T;
                // Children that are not T are still searched, so a T nested inside panels or
                // borders is found.
                if (childType == null)
                {
                    foundChild = FindChild<T>(child, childName);
                    if (foundChild != null) break;
                }
                else if (!string.IsNullOrEmpty(childName))
                {
                    var frameworkElement = child as FrameworkElement;
                    if (frameworkElement != null && frameworkElement.Name == childName)
                    {
                        foundChild = (T)child;
                        break;
                    }
                    else
                    {
                        // A T with a different name is searched as well, because the wanted
                        // element may sit inside it.
                        foundChild = FindChild<T>(child, childName);
                        if (foundChild != null) break;
                    }
                }
                else
                {
                    foundChild = (T)child;
                    break;
                }
            }
            return foundChild;
        }

        /// <summary>
        /// Lets the user pick the slot's variable in a modal search dialog, then updates the slot's
        /// value formats from the variable number the slot holds afterwards.
        /// </summary>
        void Val_OnFocus(object sender, RoutedEventArgs e)
        {
            TextBox txt = sender as TextBox;
            if (txt == null) return;
            LDeviceGensysCompact dev = DataContext as LDeviceGensysCompact;
            LDataGensysCompact data = (LDataGensysCompact)dev.Data;
            txt.IsEnabled = false;
            string optName = "";

            // The option list depends on the device mode, with PRIME checked before MAINS. A
            // device that is neither returns without opening the dialog.
            if (dev.IsPrime)
            {
                optName = "AlternativeSelectionVariablePRIME";
            }
            else if (dev.IsMains)
            {
                optName = "AlternativeSelectionVariableMAINS";
            }
            else return;

            SearchEngine se = new SearchEngine(sender, data.Constant.Options[optName].Items , dev.Lang["Filter"].Value ,dev , txt.Name);
            // ShowDialog blocks until the dialog closes, so the slot's variable number below is
            // read only after the user is done.
            se.ShowDialog();
            // Moves keyboard focus to the previous element, away from this box.
            txt.MoveFocus(new TraversalRequest(FocusNavigationDirection.Previous));

            // Any failure in parsing, lookup or casts is swallowed, leaving both slot values with
            // their earlier accuracy and range.
            try
            {
                // Slot number from the box name, parsed the same way as in Val_TextChanged.
                Int16 num = Convert.ToInt16(txt.Name.Substring(txt.Name.LastIndexOf('e') + 1, txt.Name.Length - txt.Name.LastIndexOf('e') - 1));

                string s = dev.Data["D1_ALTERNATIVE_SELECTION_VAR_NUM_" + num].Value.ToString();

                // Copies accuracy and min/max of the slot's variable to both slot values, as
                // InitTextBoxVal does on load.
                LVarParameter tmp = (LVarParameter)data[data.GetVarByNum(s).Name];
                LAccuracy d = tmp.Accuracy;
                ((LVarParameter)data["D1_ALTERNATIVE_SELECTION_VAL1_" + num])
                    .ChangeAccuracy(d);
                ((LVarParameter)data["D1_ALTERNATIVE_SELECTION_VAL2_" + num])
                    .ChangeAccuracy(d);
                ((LVarParameter)data["D1_ALTERNATIVE_SELECTION_VAL1_" + num])
                    .ChangeMinMax(tmp.Min, tmp.Max);
                ((LVarParameter)data["D1_ALTERNATIVE_SELECTION_VAL2_" + num])
                    .ChangeMinMax(tmp.Min, tmp.Max);
            }
            catch (Exception)
            {

            }
        }

    }
}
