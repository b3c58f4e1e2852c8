/*
 * Code-behind for a WPF view that edits nine digital inputs of a device taken from DataContext,
 * and builds a printable table of their parameters. Function combo boxes pass through two tracking
 * paths: the drop-down open and close handlers share CBCurrentValue to undo a switch to Not_used,
 * and each per-input SelectionChanged handler keeps its own old-value field so it can restore a
 * cleared selection and turn D1_MAIN_RETURN_ACTIVATED on or off when RETOUR_SECTEUR is taken or
 * left. Label text boxes are refilled or filtered when they lose focus. PageVars fixes six
 * parameter names per input, in an order GetPrintView depends on.
 */
using DravoVio.Device.GenericCANOpenV1;
using DravoVio.Util;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Text.RegularExpressions;

namespace DravoVio.Device.GensysCompactV1.View
{
    /// <summary>
    /// Logique d'interaction pour DigiInVW.xaml
    /// </summary>
    public partial class DigiInVW : LViewGensysCompact
    {
        /// <summary>
        /// Reassigned from DataContext at the start of the handlers that use it, so it holds
        /// whatever device was bound at the last such event.
        /// </summary>
        LDeviceGensysCompact dev;
        /// <summary>
        /// Written when a drop-down opens and compared when it closes, so it only holds the
        /// selection seen just before the latest open.
        /// </summary>
        int CBCurrentValue;
        /// <summary>
        /// Each old-value field holds the last accepted function for its input; all start at 0
        /// until that input's first SelectionChanged.
        /// </summary>
        int D1_DIJ1_FUNCTION_oldValue;
        int D1_DIJ2_FUNCTION_oldValue;
        int D1_DIJ3_FUNCTION_oldValue;
        int D1_DIJ4_FUNCTION_oldValue;
        int D1_DIJ5_FUNCTION_oldValue;
        int D1_DIJ6_FUNCTION_oldValue;
        int D1_DIJ7_FUNCTION_oldValue;
        int D1_DIJ8_FUNCTION_oldValue;
        int D1_DIJ9_FUNCTION_oldValue;

        public DigiInVW()
        {
            InitializeComponent();
        }
        #region Events

        /// <summary>
        /// If the sender is not a ComboBox or its selection is not an LItem, CBCurrentValue keeps
        /// its previous value.
        /// </summary>
        private void FCT_IO_DropDownOpened(object sender, System.EventArgs e)
        {
            ComboBox comboBox;
            LItem item;

            comboBox = sender as ComboBox;

            if (comboBox == null)
                return;

            item = comboBox.SelectedItem as LItem;

            if (item == null)
                return;

            this.CBCurrentValue = item.Value;
        }

        private void FCT_IO_DropDownClosed(object sender, EventArgs e)
        {
            dev = this.DataContext as LDeviceGensysCompact;

            ComboBox comboBox;
            LItem item;

            comboBox = sender as ComboBox;

            if (comboBox == null)
                return;

            item = comboBox.SelectedItem as LItem;

            if (item == null)
                return;

            // Only acts when the pick differs from the value recorded at open; choosing Not_used
            // puts the recorded value back in the box.
            if (this.CBCurrentValue != item.Value)
            {
                if (item.Value == (int)LItemVWGensysCompact.Not_used)
                {
                    comboBox.SelectedValue = this.CBCurrentValue;
                }
                else
                {
                    // The input number is the name's text after its first six characters, e.g. a
                    // suffix "3" gives the key "D1_DIJ3_FUNCTION"; a non-numeric suffix makes
                    // Convert.ToInt16 throw.
                    int currentCB = Convert.ToInt16(comboBox.Name.Substring(6));

                    string currentCBString = Convert.ToString(currentCB);

                    int oldValue = Convert.ToInt32(this.dev.Data["D1_DIJ" + currentCBString + "_FUNCTION"].Value);
                }
            }
        }

        private void CtrlIOLbl_LostFocus(object sender, RoutedEventArgs e)
        {
            dev = this.DataContext as LDeviceGensysCompact;
            TextBox txb = sender as TextBox;
            if (txb == null)
                return;
            // An empty label is rebuilt from the input's function; any other text has each
            // character outside letters, digits, space and the listed punctuation replaced by "?",
            // so "é1" becomes "?1".
            if (txb.Text.Length == 0)
            {
                // Same numbering as the combo boxes, but with a seven-character prefix before the
                // input number.
                int currentCB = Convert.ToInt16(txb.Name.Substring(7));
                string currentCBString = Convert.ToString(currentCB);
                int value = Convert.ToInt32(this.dev.Data["D1_DIJ" + currentCBString + "_FUNCTION"].Value);
                // An unused input falls back to the LBL_INPUT language text, a space and the
                // number, e.g. that text followed by " 5".
                if (value == (int)DigitalLabelsParameters.DIJ_NOTUSED)
                {
                    dev.Data["D1_INPUT" + currentCBString].Label = dev.Lang["LBL_INPUT"].Value + " " + currentCBString;
                }
                else
                {
                    // The function value, as a string, is used as a parameter number and that
                    // parameter's label is copied; if the lookup is not an LVarParameter, the
                    // label is left as it was.
                    LVarParameter var = dev.GetVarByNum(Convert.ToString(value)) as LVarParameter;
                    if (var == null)
                        return;
                    dev.Data["D1_INPUT" + currentCBString].Label = var.Label;
                }
            }
            else txb.Text = Regex.Replace(txb.Text, @"[^a-zA-Z0-9.!?#$()*+\-/:;=\[\]\^_ ]", "?");
        }

        #endregion
        #region Print

        /// <summary>
        /// Builds a new list on every read. Input n owns indexes 6(n-1) to 6(n-1)+5, in the order
        /// label, activation timer, deactivation timer, CT, polarity, function.
        /// </summary>
        public static List<string> PageVars
        {
            get
            {
                List<string> pageVars = new List<string>()
            {
                "D1_INPUT1", "D1_TM_DIJ1_ACTIVATION", "D1_TM_DIJ1_DESACTIVATION", "D1_CT_DIJ1", "D1_DIJ1_POLA", "D1_DIJ1_FUNCTION",
                "D1_INPUT2", "D1_TM_DIJ2_ACTIVATION", "D1_TM_DIJ2_DESACTIVATION", "D1_CT_DIJ2", "D1_DIJ2_POLA", "D1_DIJ2_FUNCTION",
                "D1_INPUT3", "D1_TM_DIJ3_ACTIVATION", "D1_TM_DIJ3_DESACTIVATION", "D1_CT_DIJ3", "D1_DIJ3_POLA", "D1_DIJ3_FUNCTION",
                "D1_INPUT4", "D1_TM_DIJ4_ACTIVATION", "D1_TM_DIJ4_DESACTIVATION", "D1_CT_DIJ4", "D1_DIJ4_POLA", "D1_DIJ4_FUNCTION",
                "D1_INPUT5", "D1_TM_DIJ5_ACTIVATION", "D1_TM_DIJ5_DESACTIVATION", "D1_CT_DIJ5", "D1_DIJ5_POLA", "D1_DIJ5_FUNCTION",
                "D1_INPUT6", "D1_TM_DIJ6_ACTIVATION", "D1_TM_DIJ6_DESACTIVATION", "D1_CT_DIJ6", "D1_DIJ6_POLA", "D1_DIJ6_FUNCTION",
                "D1_INPUT7", "D1_TM_DIJ7_ACTIVATION", "D1_TM_DIJ7_DESACTIVATION", "D1_CT_DIJ7", "D1_DIJ7_POLA", "D1_DIJ7_FUNCTION",
                "D1_INPUT8", "D1_TM_DIJ8_ACTIVATION", "D1_TM_DIJ8_DESACTIVATION", "D1_CT_DIJ8", "D1_DIJ8_POLA", "D1_DIJ8_FUNCTION",
                "D1_INPUT9", "D1_TM_DIJ9_ACTIVATION", "D1_TM_DIJ9_DESACTIVATION", "D1_CT_DIJ9", "D1_DIJ9_POLA", "D1_DIJ9_FUNCTION"
            };
                return pageVars;
            }
        }

        /// <summary>
        /// Returns null for a null device; otherwise a four-column string table of one heading row,
        /// then a title row and up to six parameter rows per input.
        /// </summary>
        public static DataTable GetPrintView(LDeviceGensysCompact d)
        {

            if (d == null)
                return null;

            DataTable table = new DataTable();
            table.Columns.Add("Name", Type.GetType("System.String"));
            table.Columns.Add("Display", Type.GetType("System.String"));
            table.Columns.Add("Value", Type.GetType("System.String"));
            table.Columns.Add("Unit", Type.GetType("System.String"));

            // The heading row carries "h" in the Display column, unlike the per-input title rows.
            table.Rows.Add(new object[] { d.Lang["Digital inputs"].Value, "h", "", "" });

            // Title rows are numbered from 1, so i = 0 gives the "Input" text followed by "1".
            for (int i = 0; i < 9; i++)
            {
                table.Rows.Add(new object[] { d.Lang["Input"].Value + (i + 1), "", "", "" });
                // For i = 2, j runs 12 to 17, from D1_INPUT3 to D1_DIJ3_FUNCTION; entries that are
                // not LVarParameter add no row.
                for (int j = 6 * i; j < 6 * i + 6; j++)
                {
                    LVarParameter Reg = d.Data[PageVars[j]] as LVarParameter;

                    if (Reg != null)
                    {
                        table.Rows.Add(new object[] { Reg.Num, Reg.Label, Reg.ValueFormatted, Reg.Unit.Label });
                    }
                }
            }

            return table;
        }
        #endregion

        #region FunctionManagements
        /// <summary>
        /// Leaving RETOUR_SECTEUR clears D1_MAIN_RETURN_ACTIVATED to 0 and makes it editable again;
        /// choosing RETOUR_SECTEUR sets it to 1 and locks it. The old value is tested first, so
        /// leaving takes priority.
        /// </summary>
        void ManualMainsBackFunctionManagement(int OldFunctionValue, ComboBox cb)
        {
            if (OldFunctionValue == (int)DigitalInputParameters.RETOUR_SECTEUR)
            {

                LDeviceGensysCompact dev = this.DataContext as LDeviceGensysCompact;
                dev.Data["D1_MAIN_RETURN_ACTIVATED"].Value = 0;
                
                LVarParameter retourDetecSect = dev.Data["D1_MAIN_RETURN_ACTIVATED"] as LVarParameter;
                retourDetecSect.IsEnabled = true;
            }
            else if (Convert.ToInt32(cb.SelectedValue) == (int)DigitalInputParameters.RETOUR_SECTEUR)
            {
                LDeviceGensysCompact dev = this.DataContext as LDeviceGensysCompact;
                
                dev.Data["D1_MAIN_RETURN_ACTIVATED"].Value = 1;
                
                LVarParameter retourDetecSect = dev.Data["D1_MAIN_RETURN_ACTIVATED"] as LVarParameter;
                retourDetecSect.IsEnabled = false;
            }
        }
        #endregion
        #region SelectionChangedManagements

        /// <summary>
        /// A null selection is replaced by the stored old value and the handler stops; otherwise
        /// the old value is compared before being overwritten, since
        /// ManualMainsBackFunctionManagement needs the previous function.
        /// </summary>
        private void D1_DIJ1_FUNCTION_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;

            if (cb.SelectedValue == null)
            {
                cb.SelectedValue = D1_DIJ1_FUNCTION_oldValue;
                return;
            }

            ManualMainsBackFunctionManagement(D1_DIJ1_FUNCTION_oldValue, cb);

            // Stored only after the mains-return handling, so the next change compares against
            // this selection.
            D1_DIJ1_FUNCTION_oldValue = Convert.ToInt32(cb.SelectedValue);
        }

        /// <summary>
        /// Same steps as input 1, using input 2's combo box and D1_DIJ2_FUNCTION_oldValue.
        /// </summary>
        private void D1_DIJ2_FUNCTION_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;

            if (cb.SelectedValue == null)
            {
                cb.SelectedValue = D1_DIJ2_FUNCTION_oldValue;
                return;
            }

            ManualMainsBackFunctionManagement(D1_DIJ2_FUNCTION_oldValue, cb);

            D1_DIJ2_FUNCTION_oldValue = Convert.ToInt32(cb.SelectedValue);
        }

        /// <summary>
        /// Same steps as input 1, for input 3 and its own old-value field.
        /// </summary>
        private void D1_DIJ3_FUNCTION_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;

            if (cb.SelectedValue == null)
            {
                cb.SelectedValue = D1_DIJ3_FUNCTION_oldValue;
                return;
            }

            ManualMainsBackFunctionManagement(D1_DIJ3_FUNCTION_oldValue, cb);

            D1_DIJ3_FUNCTION_oldValue = Convert.ToInt32(cb.SelectedValue);
        }

        /// <summary>
        /// Same steps as input 1, for input 4 and its own old-value field.
        /// </summary>
        private void D1_DIJ4_FUNCTION_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;

            if (cb.SelectedValue == null)
            {
                cb.SelectedValue = D1_DIJ4_FUNCTION_oldValue;
                return;
            }

            ManualMainsBackFunctionManagement(D1_DIJ4_FUNCTION_oldValue, cb);

            D1_DIJ4_FUNCTION_oldValue = Convert.ToInt32(cb.SelectedValue);
        }

        /// <summary>
        /// Same steps as input 1, for input 5 and its own old-value field.
        /// </summary>
        private void D1_DIJ5_FUNCTION_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;

            if (cb.SelectedValue == null)
            {
                cb.SelectedValue = D1_DIJ5_FUNCTION_oldValue;
                return;
            }

            ManualMainsBackFunctionManagement(D1_DIJ5_FUNCTION_oldValue, cb);

            D1_DIJ5_FUNCTION_oldValue = Convert.ToInt32(cb.SelectedValue);
        }

        /// <summary>
        /// Same steps as input 1, for input 6 and its own old-value field.
        /// </summary>
        private void D1_DIJ6_FUNCTION_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;

            if (cb.SelectedValue == null)
            {
                cb.SelectedValue = D1_DIJ6_FUNCTION_oldValue;
                return;
            }

            ManualMainsBackFunctionManagement(D1_DIJ6_FUNCTION_oldValue, cb);

            D1_DIJ6_FUNCTION_oldValue = Convert.ToInt32(cb.SelectedValue);
        }

        /// <summary>
        /// Same steps as input 1, for input 7 and its own old-value field.
        /// </summary>
        private void D1_DIJ7_FUNCTION_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;

            if (cb.SelectedValue == null)
            {
                cb.SelectedValue = D1_DIJ7_FUNCTION_oldValue;
                return;
            }

            ManualMainsBackFunctionManagement(D1_DIJ7_FUNCTION_oldValue, cb);

            D1_DIJ7_FUNCTION_oldValue = Convert.ToInt32(cb.SelectedValue);

        }

        /// <summary>
        /// Same steps as input 1, for input 8 and its own old-value field.
        /// </summary>
        private void D1_DIJ8_FUNCTION_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;

            if (cb.SelectedValue == null)
            {
                cb.SelectedValue = D1_DIJ8_FUNCTION_oldValue;
                return;
            }

            ManualMainsBackFunctionManagement(D1_DIJ8_FUNCTION_oldValue, cb);

            D1_DIJ8_FUNCTION_oldValue = Convert.ToInt32(cb.SelectedValue);
        }

        /// <summary>
        /// Same steps as input 1, for input 9, the last entry covered by PageVars and GetPrintView.
        /// </summary>
        private void D1_DIJ9_FUNCTION_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;

            if (cb.SelectedValue == null)
            {
                cb.SelectedValue = D1_DIJ9_FUNCTION_oldValue;
                return;
            }

            ManualMainsBackFunctionManagement(D1_DIJ9_FUNCTION_oldValue, cb);

            D1_DIJ9_FUNCTION_oldValue = Convert.ToInt32(cb.SelectedValue);
        }

        #endregion
    }
}
