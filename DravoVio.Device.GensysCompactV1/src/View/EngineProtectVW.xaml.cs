/*
 * Configures the three analog-input protection panels of the device view and records which device
 * variables each enabled panel covers. On load, each input's function value, read from the device
 * data, decides whether that input's twelve controls are enabled and whether its eight keys go
 * into the static lists; a value above 1 disables the panel and leaves its keys out. The lists are
 * static and shared by every instance, so PageVars and GetPrintView reflect whichever view loaded
 * last. Unloading passes control to the device data object. The LostFocus handlers replace
 * disallowed characters in the label text, and the SelectionChanged handlers restore a combo box's
 * last value when its selection goes to null.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;

namespace DravoVio.Device.GensysCompactV1.View
{
    public partial class EngineProtectVW : LViewGensysCompact
    {
        /// <summary>
        /// Union of the keys of every enabled input, in input order 1, 2, 3, and exposed through
        /// PageVars. With all three inputs enabled it holds 24 keys; with input 2 disabled it holds
        /// 16.
        /// </summary>
        private static List<string> _pageVars = new List<string>();
        /// <summary>
        /// Per-input key lists read by GetPrintView. Each holds eight keys when its input is
        /// enabled and is empty otherwise.
        /// </summary>
        private static List<string> _page1 = new List<string>();
        private static List<string> _page2 = new List<string>();
        private static List<string> _page3 = new List<string>();

        public EngineProtectVW()
        {
            this.InitializeComponent();

            this.Loaded += EngineProtectVW_Loaded;
            this.Unloaded += EngineProtectVW_Unloaded;
        }

        private void EngineProtectVW_Loaded(object sender, RoutedEventArgs e)
        {
            // When DataContext is not the device, nothing is configured and the static lists keep
            // the contents from the previous load.
            LDeviceGensysCompact dev = this.DataContext as LDeviceGensysCompact;
            if (dev == null)
                return;

            // The lists are static and Loaded can run again, so without these clears a second load
            // would append every key twice and the print view would repeat rows.
            _pageVars.Clear();
            _page1.Clear();
            _page2.Clear();
            _page3.Clear();
            //AI1
            if (Convert.ToInt16(dev.Data["D1_FCT_MEAS1"].Value) > 1)
            {
                // A function value above 1 on input 1, say 2, greys out all twelve of its controls
                // and adds none of its keys. A value of 0 or 1 takes the else branch instead.
                LBL_MIN_MAX1.IsEnabled = false;
                AI1_LV_NUD.IsEnabled = false;
                AI1_LV_SL.IsEnabled = false;
                AI1_TM_NUD.IsEnabled = false;
                AI1_TM_SL.IsEnabled = false;
                AI1_CT_CB.IsEnabled = false;
                AI1_LV2_NUD.IsEnabled = false;
                AI1_LV2_SL.IsEnabled = false;
                AI1_TM2_NUD.IsEnabled = false;
                AI1_TM2_SL.IsEnabled = false;
                AI1_CT2_CB.IsEnabled = false;
                AI1_SS_CB.IsEnabled = false;
            }
            else
            {
                // Enabling and registering go together: a key lands in _pageVars and _page1 only
                // while its controls are editable.
                LBL_MIN_MAX1.IsEnabled = true;
                AI1_LV_NUD.IsEnabled = true;
                AI1_LV_SL.IsEnabled = true;
                AI1_TM_NUD.IsEnabled = true;
                AI1_TM_SL.IsEnabled = true;
                AI1_CT_CB.IsEnabled = true;                
                AI1_LV2_NUD.IsEnabled = true;
                AI1_LV2_SL.IsEnabled = true;
                AI1_TM2_NUD.IsEnabled = true;
                AI1_TM2_SL.IsEnabled = true;
                AI1_CT2_CB.IsEnabled = true;
                AI1_SS_CB.IsEnabled = true;

                // These are the same eight keys in the same order as _page1 below, so PageVars and
                // the print view cover identical variables for this input.
                _pageVars.Add("D1_MIN_MAX_MEAS1");
                _pageVars.Add("D1_LV_MEAS1");
                _pageVars.Add("D1_TM_MEAS1");
                _pageVars.Add("D1_CT_MEAS1");
                _pageVars.Add("D1_LV2_MEAS1");
                _pageVars.Add("D1_TM2_MEAS1");
                _pageVars.Add("D1_CT2_MEAS1");
                _pageVars.Add("D1_SS_MEAS1");

                _page1.Add("D1_MIN_MAX_MEAS1");
                _page1.Add("D1_LV_MEAS1");
                _page1.Add("D1_TM_MEAS1");
                _page1.Add("D1_CT_MEAS1");
                _page1.Add("D1_LV2_MEAS1");
                _page1.Add("D1_TM2_MEAS1");
                _page1.Add("D1_CT2_MEAS1");
                _page1.Add("D1_SS_MEAS1");
            }

            // Input 2 repeats the input 1 rule against its own function value and fills _page2.
            if (Convert.ToInt16(dev.Data["D1_FCT_MEAS2"].Value) > 1)
            {
                LBL_MIN_MAX2.IsEnabled = false;
                AI2_LV_NUD.IsEnabled = false;
                AI2_LV_SL.IsEnabled = false;
                AI2_TM_NUD.IsEnabled = false;
                AI2_TM_SL.IsEnabled = false;
                AI2_CT_CB.IsEnabled = false;
                AI2_LV2_NUD.IsEnabled = false;
                AI2_LV2_SL.IsEnabled = false;
                AI2_TM2_NUD.IsEnabled = false;
                AI2_TM2_SL.IsEnabled = false;
                AI2_CT2_CB.IsEnabled = false;
                AI2_SS_CB.IsEnabled = false;
            }
            else
            {
                LBL_MIN_MAX2.IsEnabled = true;
                AI2_LV_NUD.IsEnabled = true;
                AI2_LV_SL.IsEnabled = true;
                AI2_TM_NUD.IsEnabled = true;
                AI2_TM_SL.IsEnabled = true;
                AI2_CT_CB.IsEnabled = true;
                AI2_LV2_NUD.IsEnabled = true;
                AI2_LV2_SL.IsEnabled = true;
                AI2_TM2_NUD.IsEnabled = true;
                AI2_TM2_SL.IsEnabled = true;
                AI2_CT2_CB.IsEnabled = true;
                AI2_SS_CB.IsEnabled = true;

                _pageVars.Add("D1_MIN_MAX_MEAS2");
                _pageVars.Add("D1_LV_MEAS2");
                _pageVars.Add("D1_TM_MEAS2");
                _pageVars.Add("D1_CT_MEAS2");
                _pageVars.Add("D1_LV2_MEAS2");
                _pageVars.Add("D1_TM2_MEAS2");
                _pageVars.Add("D1_CT2_MEAS2");
                _pageVars.Add("D1_SS_MEAS2");

                _page2.Add("D1_MIN_MAX_MEAS2");
                _page2.Add("D1_LV_MEAS2");
                _page2.Add("D1_TM_MEAS2");
                _page2.Add("D1_CT_MEAS2");
                _page2.Add("D1_LV2_MEAS2");
                _page2.Add("D1_TM2_MEAS2");
                _page2.Add("D1_CT2_MEAS2");
                _page2.Add("D1_SS_MEAS2");
            }

            // Input 3 follows the same rule and fills _page3; its keys come last in _pageVars.
            if (Convert.ToInt16(dev.Data["D1_FCT_MEAS3"].Value) > 1)
            {
                LBL_MIN_MAX3.IsEnabled = false;
                AI3_LV_NUD.IsEnabled = false;
                AI3_LV_SL.IsEnabled = false;
                AI3_TM_NUD.IsEnabled = false;
                AI3_TM_SL.IsEnabled = false;
                AI3_CT_CB.IsEnabled = false;
                AI3_LV2_NUD.IsEnabled = false;
                AI3_LV2_SL.IsEnabled = false;
                AI3_TM2_NUD.IsEnabled = false;
                AI3_TM2_SL.IsEnabled = false;
                AI3_CT2_CB.IsEnabled = false;
                AI3_SS_CB.IsEnabled = false;
            }
            else
            {
                LBL_MIN_MAX3.IsEnabled = true;
                AI3_LV_NUD.IsEnabled = true;
                AI3_LV_SL.IsEnabled = true;
                AI3_TM_NUD.IsEnabled = true;
                AI3_TM_SL.IsEnabled = true;
                AI3_CT_CB.IsEnabled = true;
                AI3_LV2_NUD.IsEnabled = true;
                AI3_LV2_SL.IsEnabled = true;
                AI3_TM2_NUD.IsEnabled = true;
                AI3_TM2_SL.IsEnabled = true;
                AI3_CT2_CB.IsEnabled = true;
                AI3_SS_CB.IsEnabled = true;

                _pageVars.Add("D1_MIN_MAX_MEAS3");
                _pageVars.Add("D1_LV_MEAS3");
                _pageVars.Add("D1_TM_MEAS3");
                _pageVars.Add("D1_CT_MEAS3");
                _pageVars.Add("D1_LV2_MEAS3");
                _pageVars.Add("D1_TM2_MEAS3");
                _pageVars.Add("D1_CT2_MEAS3");
                _pageVars.Add("D1_SS_MEAS3");

                _page3.Add("D1_MIN_MAX_MEAS3");
                _page3.Add("D1_LV_MEAS3");
                _page3.Add("D1_TM_MEAS3");
                _page3.Add("D1_CT_MEAS3");
                _page3.Add("D1_LV2_MEAS3");
                _page3.Add("D1_TM2_MEAS3");
                _page3.Add("D1_CT2_MEAS3");
                _page3.Add("D1_SS_MEAS3");
            }
        }

        /// <summary>
        /// Runs on unload only when DataContext is the device and its Data is the GensysCompact
        /// data type; otherwise nothing is called.
        /// </summary>
        private void EngineProtectVW_Unloaded(object sender, RoutedEventArgs e)
        {
            LDeviceGensysCompact dev = this.DataContext as LDeviceGensysCompact;
            if (dev == null)
                return;
            LDataGensysCompact dataDev = dev.Data as LDataGensysCompact;
            if (dataDev == null)
                return;
            dataDev.MAJEngineAnaInProtOutputList();
        }

        /// <summary>
        /// When the label box loses focus, each character outside ASCII letters, digits, space and
        /// the listed punctuation is replaced with a question mark, so "Température" becomes
        /// "Temp?rature". The input 2 and input 3 handlers use the identical pattern.
        /// </summary>
        private void LBL_MIN_MAX1_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox txtBox = sender as TextBox;
            if (txtBox == null)
                return;

            // The caret and hyphen are escaped inside the character class so they count as literal
            // characters rather than negation or a range.
            txtBox.Text = System.Text.RegularExpressions.Regex.Replace(txtBox.Text, @"[^a-zA-Z0-9.!?#$()*+\-/:;=\[\]\^_\x20]", "?");
        }

        private void LBL_MIN_MAX2_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox txtBox = sender as TextBox;
            if (txtBox == null)
                return;

            txtBox.Text = System.Text.RegularExpressions.Regex.Replace(txtBox.Text, @"[^a-zA-Z0-9.!?#$()*+\-/:;=\[\]\^_\x20]", "?");
        }

        private void LBL_MIN_MAX3_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox txtBox = sender as TextBox;
            if (txtBox == null)
                return;

            txtBox.Text = System.Text.RegularExpressions.Regex.Replace(txtBox.Text, @"[^a-zA-Z0-9.!?#$()*+\-/:;=\[\]\^_\x20]", "?");
        }

        /// <summary>
        /// Returns the live static list, not a copy, so its contents change whenever a view loads
        /// and it is empty before the first load.
        /// </summary>
        public static List<string> PageVars
        {
            get
            {
                return _pageVars;
            }
        }

        /// <summary>
        /// Builds a four-column table of Name, Display, Value and Unit. It starts with a header row
        /// marked "h" in Display, then adds for each input a translated title row followed by one
        /// row per key in that input's list. Each key row carries the variable's number, label,
        /// formatted value and unit label. A null device returns null, and a disabled input yields
        /// only its title row because its list is empty.
        /// </summary>
        public static DataTable GetPrintView(LDeviceGensysCompact d)
        {
            if (d == null)
                return null;

            DataTable tb = new DataTable();
            tb.Columns.Add("Name", Type.GetType("System.String"));
            tb.Columns.Add("Display", Type.GetType("System.String"));
            tb.Columns.Add("Value", Type.GetType("System.String"));
            tb.Columns.Add("Unit", Type.GetType("System.String"));

            tb.Rows.Add(new object[] {
            d.Lang["Analog inputs protection"].Value, "h", "", "" });

            tb.Rows.Add(new object[] {
                 d.Lang["Analog input 1 protection"].Value, "", "", "" });

            LVarParameter varItem;
            foreach (string item in _page1)
            {
                // Keys come from the lists filled at load, so the rows mirror which inputs were
                // enabled at that time.
                varItem = d.Data[item] as LVarParameter;
                tb.Rows.Add(new object[] { varItem.Num, varItem.Label, varItem.ValueFormatted,
                  varItem.Unit.Label
                    });
            }

            tb.Rows.Add(new object[] {
                 d.Lang["Analog input 2 protection"].Value, "", "", "" });

            foreach (string item in _page2)
            {
                varItem = d.Data[item] as LVarParameter;
                tb.Rows.Add(new object[] { varItem.Num, varItem.Label, varItem.ValueFormatted,
                  varItem.Unit.Label
                    });
            }

            tb.Rows.Add(new object[] {
                 d.Lang["Analog input 3 protection"].Value, "", "", "" });

            foreach (string item in _page3)
            {
                varItem = d.Data[item] as LVarParameter;
                tb.Rows.Add(new object[] { varItem.Num, varItem.Label, varItem.ValueFormatted,
                  varItem.Unit.Label
                    });
            }

            return tb;
        }

        /// <summary>
        /// These fields hold the last non-null value seen by each combo box, starting at 0. The
        /// matching SelectionChanged handler uses this value to undo a selection that goes to null.
        /// </summary>
        private int D1_CT_MEAS1_oldValue = 0;
        private int D1_CT2_MEAS1_oldValue = 0;
        private int D1_CT_MEAS2_oldValue = 0;
        private int D1_CT2_MEAS2_oldValue = 0;
        private int D1_CT_MEAS3_oldValue = 0;
        private int D1_CT2_MEAS3_oldValue = 0;

        /// <summary>
        /// When the selection becomes null, the stored value is written back; otherwise the new
        /// value is stored as an integer. After picking 3 and then losing the selection, the box is
        /// set back to 3, and before any pick it is set to 0.
        /// </summary>
        private void D1_CT_MEAS1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (cb.SelectedValue == null)
            {
                cb.SelectedValue = D1_CT_MEAS1_oldValue;
                return;
            }

            D1_CT_MEAS1_oldValue = Convert.ToInt32(cb.SelectedValue);
        }

        /// <summary>
        /// Same restore-or-remember logic for the second combo box of input 1; the remaining
        /// handlers repeat it for inputs 2 and 3.
        /// </summary>
        private void D1_CT2_MEAS1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (cb.SelectedValue == null)
            {
                cb.SelectedValue = D1_CT2_MEAS1_oldValue;
                return;
            }

            D1_CT2_MEAS1_oldValue = Convert.ToInt32(cb.SelectedValue);
        }

        private void D1_CT_MEAS2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (cb.SelectedValue == null)
            {
                cb.SelectedValue = D1_CT_MEAS2_oldValue;
                return;
            }

            D1_CT_MEAS2_oldValue = Convert.ToInt32(cb.SelectedValue);
        }

        private void D1_CT2_MEAS2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (cb.SelectedValue == null)
            {
                cb.SelectedValue = D1_CT2_MEAS2_oldValue;
                return;
            }

            D1_CT2_MEAS2_oldValue = Convert.ToInt32(cb.SelectedValue);
        }

        private void D1_CT_MEAS3_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (cb.SelectedValue == null)
            {
                cb.SelectedValue = D1_CT_MEAS3_oldValue;
                return;
            }

            D1_CT_MEAS3_oldValue = Convert.ToInt32(cb.SelectedValue);
        }

        private void D1_CT2_MEAS3_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (cb.SelectedValue == null)
            {
                cb.SelectedValue = D1_CT2_MEAS3_oldValue;
                return;
            }

            D1_CT2_MEAS3_oldValue = Convert.ToInt32(cb.SelectedValue);
        }
    }
}
