/*
 * Backs the short-circuit protection settings page, which is bound to an LDeviceGensysCompact
 * through DataContext. On load it reads the K, C, alpha and Is parameters and maps them to a
 * curve-type number: 0 to 5 for six fixed presets and 6 for anything else. Choosing a curve type
 * later writes that preset's four values back and locks or unlocks their editors. A second combo
 * box for CT_SHORT_CIRCUIT turns the whole page on or off, and value 0 disables every editor. On
 * unload the data object's MAJShortCircuitProtOutputList is called, and static members supply the
 * parameter names and a four-column print table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;

namespace DravoVio.Device.GensysCompactV1.View
{
    /// <summary>
    /// Interaction logic for ShortCircuitVW.xaml
    /// </summary>
    public partial class ShortCircuitVW : LViewGensysCompact
    {
        /// <summary>
        /// Holds the last non-null selection of the CT_SHORT_CIRCUIT combo box, which is put back
        /// when the selection becomes null. It starts at 0, so a null before any real choice
        /// restores 0.
        /// </summary>
        int CT_SHORT_CIRCUIT_oldValues;

        public ShortCircuitVW()
        {
            InitializeComponent();
            // Loaded and Unloaded are hooked here, and both handlers read DataContext when they
            // run, so it must already hold an LDeviceGensysCompact by then.
            this.Loaded += ShortCircuitVW_Loaded;
            this.Unloaded += ShortCircuitVW_Unloaded;
        }

        /// <summary>
        /// Works out which curve preset the stored parameters match and records it in
        /// ShortCircuitCurveType. It tests presets 0 through 5 in order and returns on the first
        /// full match.
        /// </summary>
        void ShortCircuitVW_Loaded(object sender, RoutedEventArgs e)
        {
            LDeviceGensysCompact _device = this.DataContext as LDeviceGensysCompact;

            
            double v1 = Convert.ToDouble(_device.Data["D1_GEN_K_SHORT_CIRCUIT"].Value);
            double v2 = Convert.ToDouble(_device.Data["D1_GEN_C_SHORT_CIRCUIT"].Value);
            double v3 = Convert.ToDouble(_device.Data["D1_GEN_ALPHA_SHORT_CIRCUIT"].Value);
            double v5 = Convert.ToDouble(_device.Data["D1_GEN_IS_SHORT_CIRCUIT"].Value);

            // Matches use exact == on doubles, so all four values must equal the preset constants
            // exactly. For example, K 0.14, C 0, alpha 0.02 and Is 110 give type 0, but K
            // 0.1400001 with the same other values falls through to type 6.
            if ((v1 == 0.14) && (v2 == 0) && 
                (v3 == 0.02) && (v5 == 110))
            {
                _device.ShortCircuitCurveType = 0;
                return;
            }

            if ((v1 == 13.5) && (v2 == 0) &&
                (v3 == 1) && (v5 == 110))
            {
                _device.ShortCircuitCurveType = 1;
                return;
            }
            
            if ((v1 == 80) && (v2 == 0) &&
                (v3 == 2) && (v5 == 110))
            {
                _device.ShortCircuitCurveType = 2;
                return;
            }
            
            if ((v1 == 0.515) && (v2 == 0.114) &&
                (v3 == 0.02) && (v5 == 110))
            {
                _device.ShortCircuitCurveType = 3;
                return;
            }
            
            if ((v1 == 19.61) && (v2 == 0.491) &&
                (v3 == 2) && (v5 == 110))
            {
                _device.ShortCircuitCurveType = 4;
                return;
            }

            if ((v1 == 28.2) && (v2 == 0.1217) &&
                (v3 == 2) && (v5 == 110))
            {
                _device.ShortCircuitCurveType = 5;
                return;
            }
            
            // No preset matched all four values, so the stored settings are treated as the custom
            // curve type 6.
            _device.ShortCircuitCurveType = 6;
        }

        /// <summary>
        /// Runs when the page is unloaded and calls MAJShortCircuitProtOutputList on the device's
        /// data object, cast to LDataGensysCompact, once edits on this page are done.
        /// </summary>
        void ShortCircuitVW_Unloaded(object sender, RoutedEventArgs e)
        {
            LDeviceGensysCompact _device = this.DataContext as LDeviceGensysCompact;
            LDataGensysCompact _data = _device.Data as LDataGensysCompact;
            _data.MAJShortCircuitProtOutputList();
        }

        /// <summary>
        /// Handles the CT_SHORT_CIRCUIT combo box: it keeps the selection from staying null, then
        /// enables or disables the page's editors from the selected LItem's Value.
        /// </summary>
        private void CT_SHORT_CIRCUIT_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            LDeviceGensysCompact _device = this.DataContext as LDeviceGensysCompact;
            
            var cb = sender as ComboBox;
            if (cb == null) return;
            // A null SelectedValue is replaced by the last stored one, and assigning it makes the
            // combo box select the matching item again. A non-null value is stored as an int for
            // next time.
            if (cb.SelectedValue == null)
            {
                cb.SelectedValue = this.CT_SHORT_CIRCUIT_oldValues;
            }
            else
            {
                this.CT_SHORT_CIRCUIT_oldValues = Convert.ToInt32(cb.SelectedValue);
            }
            var _item = cb.SelectedItem as LItem;
            if (_item == null) return;

            int i = _item.Value;

            // Value 0 turns off every editor on the page, including the curve-parameter ones
            // through SetEnablePage(false). Any non-zero value turns the nominal-current,
            // CB_shortcircuit and TMS editors back on.
            if (i == 0)
            {
                this.NUD_geninom.IsEnabled = false;
                this.SL_geninom.IsEnabled = false;
                this.CB_shortcircuit.IsEnabled = false;

                SetEnablePage(false);

                this.NUD_tmsshort.IsEnabled = false;
                this.SL_tmsshort.IsEnabled = false;
            }
            else
            {
                this.NUD_geninom.IsEnabled = true;
                this.SL_geninom.IsEnabled = true;
                this.CB_shortcircuit.IsEnabled = true;

                // The K/C/alpha/Is controls are enabled here only when the custom curve (6) is the
                // current curve type; CurveType_SelectionChanged also toggles them.
                SetEnablePage(_device != null && _device.ShortCircuitCurveType == 6);

                this.NUD_tmsshort.IsEnabled = true;
                this.SL_tmsshort.IsEnabled = true;
            }


        }

        /// <summary>
        /// Enables or disables the four curve-parameter editors (K, C, alpha and Is) together, each
        /// shown as a NUD and SL pair.
        /// </summary>
        private void SetEnablePage(bool enable)
        {
            this.NUD_kshort.IsEnabled = enable;
            this.SL_kshort.IsEnabled = enable;
            this.NUD_cshort.IsEnabled = enable;
            this.SL_cshort.IsEnabled = enable;
            this.NUD_alphashort.IsEnabled = enable;
            this.SL_alphashort.IsEnabled = enable;
            this.NUD_isshort.IsEnabled = enable;
            this.SL_isshort.IsEnabled = enable;
        }

        /// <summary>
        /// Handles the curve-type combo box. For presets 0 to 5 it locks the parameter editors and
        /// writes the preset's K, C, alpha and Is into the device data. For 6 it unlocks the
        /// editors and leaves the stored values as they are.
        /// </summary>
        private void CurveType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            LDeviceGensysCompact _device = this.DataContext as LDeviceGensysCompact;
            var cb = sender as ComboBox;
            if (cb == null) return;
            var _item = cb.SelectedItem as LItem;
            if (_item == null) return;

            // The constants in each case are the same ones ShortCircuitVW_Loaded tests, so values
            // written here map back to the same curve type the next time the page loads. Changing
            // one set means changing the other to match.
            switch (_item.Value)
            {
                case 0:
                    SetEnablePage(false);

                    _device.Data["D1_GEN_K_SHORT_CIRCUIT"].Value = 0.14;
                    _device.Data["D1_GEN_C_SHORT_CIRCUIT"].Value = 0;
                    _device.Data["D1_GEN_ALPHA_SHORT_CIRCUIT"].Value = 0.02;
                    _device.Data["D1_GEN_IS_SHORT_CIRCUIT"].Value = 110;

                    _device.ShortCircuitCurveType = 0;
                    break;

                case 1:
                    SetEnablePage(false);

                    _device.Data["D1_GEN_K_SHORT_CIRCUIT"].Value = 13.5;
                    _device.Data["D1_GEN_C_SHORT_CIRCUIT"].Value = 0;
                    _device.Data["D1_GEN_ALPHA_SHORT_CIRCUIT"].Value = 1;
                    _device.Data["D1_GEN_IS_SHORT_CIRCUIT"].Value = 110;

                    _device.ShortCircuitCurveType = 1;
                    break;

                case 2:
                    SetEnablePage(false);

                    _device.Data["D1_GEN_K_SHORT_CIRCUIT"].Value = 80;
                    _device.Data["D1_GEN_C_SHORT_CIRCUIT"].Value = 0;
                    _device.Data["D1_GEN_ALPHA_SHORT_CIRCUIT"].Value = 2;
                    _device.Data["D1_GEN_IS_SHORT_CIRCUIT"].Value = 110;

                    _device.ShortCircuitCurveType = 2;
                    break;

                case 3:
                    SetEnablePage(false);

                    _device.Data["D1_GEN_K_SHORT_CIRCUIT"].Value = 0.515;
                    _device.Data["D1_GEN_C_SHORT_CIRCUIT"].Value = 0.114;
                    _device.Data["D1_GEN_ALPHA_SHORT_CIRCUIT"].Value = 0.02;
                    _device.Data["D1_GEN_IS_SHORT_CIRCUIT"].Value = 110;

                    _device.ShortCircuitCurveType = 3;
                    break;

                case 4:
                    SetEnablePage(false);

                    _device.Data["D1_GEN_K_SHORT_CIRCUIT"].Value = 19.61;
                    _device.Data["D1_GEN_C_SHORT_CIRCUIT"].Value = 0.491;
                    _device.Data["D1_GEN_ALPHA_SHORT_CIRCUIT"].Value = 2;
                    _device.Data["D1_GEN_IS_SHORT_CIRCUIT"].Value = 110;

                    _device.ShortCircuitCurveType = 4;
                    break;

                case 5:
                    SetEnablePage(false);

                    _device.Data["D1_GEN_K_SHORT_CIRCUIT"].Value = 28.2;
                    _device.Data["D1_GEN_C_SHORT_CIRCUIT"].Value = 0.1217;
                    _device.Data["D1_GEN_ALPHA_SHORT_CIRCUIT"].Value = 2;
                    _device.Data["D1_GEN_IS_SHORT_CIRCUIT"].Value = 110;

                    _device.ShortCircuitCurveType = 5;
                    break;

                case 6:
                    // For the custom curve the current values are kept and left for the user to
                    // edit.
                    SetEnablePage(true);

                    _device.ShortCircuitCurveType = 6;
                    break;

                // Any other Value changes nothing, neither the data nor ShortCircuitCurveType.
                default:
                    break;
            }
        }

        /// <summary>
        /// Lists the device variables shown on this page. Each call builds a new list, so callers
        /// can change it without affecting others.
        /// </summary>
        public static List<string> PageVars
        {
            get
            {
                return new List<string>()
                {
                    "D1_GEN_CT_SHORT_CIRCUIT",
                    "D1_GEN_I_NOM",
                    "D1_GEN_K_SHORT_CIRCUIT",
                    "D1_GEN_C_SHORT_CIRCUIT",
                    "D1_GEN_ALPHA_SHORT_CIRCUIT",
                    "D1_GEN_IS_SHORT_CIRCUIT",
                    "D1_GEN_TMS_SHORT_CIRCUIT",
                };
            }
        }

        /// <summary>
        /// Holds the same names as PageVars in the same order, and GetPrintView uses it to pick the
        /// rows printed under the settings sub-header.
        /// </summary>
        static List<string> _page1
        {
            get
            {
                return new List<string>()
                {
                    "D1_GEN_CT_SHORT_CIRCUIT",
                    "D1_GEN_I_NOM",
                    "D1_GEN_K_SHORT_CIRCUIT",
                    "D1_GEN_C_SHORT_CIRCUIT",
                    "D1_GEN_ALPHA_SHORT_CIRCUIT",
                    "D1_GEN_IS_SHORT_CIRCUIT",
                    "D1_GEN_TMS_SHORT_CIRCUIT"
                };
            }
        }

        /// <summary>
        /// Builds a four-column string table for printing: a page header row, a sub-header row,
        /// then one row per variable in _page1 with its number, label, formatted value and unit
        /// label. Returns null when no device is given.
        /// </summary>
        public static DataTable GetPrintView(LDeviceGensysCompact d)
        {
            if (d == null) return null;

            LVarParameter v;

            DataTable table = new DataTable();

            table.Columns.Add("Name", Type.GetType("System.String"));
            table.Columns.Add("Display", Type.GetType("System.String"));
            table.Columns.Add("Value", Type.GetType("System.String"));
            table.Columns.Add("Unit", Type.GetType("System.String"));

            // Header rows pass three values for four columns, so Unit is left at its default. The
            // page title puts "h" in Display, while the sub-header row leaves it as an empty
            // string.
            table.Rows.Add(new object[] { d.Lang["Short circuit protection"].Value, "h", "" });
            table.Rows.Add(new object[] { d.Lang["Short circuit protection setting"].Value, "", "" });
            foreach (var item in _page1)
            {
                // Each name is looked up in d.Data and cast to LVarParameter to reach Num, Label,
                // ValueFormatted and Unit.
                v = d.Data[item] as LVarParameter;
                table.Rows.Add(new object[] { v.Num, v.Label, v.ValueFormatted, v.Unit.Label });
            }            

            return table;
        }
    }
}
