/*
 * Backs a breaker-settings page in two ways. A ComboBox selection handler enables or disables the
 * numeric-box and slider pairs for PULSE_LENGHT and the two TEMPO_..._BOBINE_A_MANQUE settings,
 * according to the chosen breaker mode. A static builder turns a device's parameters into a
 * printable table. PageVars and the two private groups hold the same five names as separate lists,
 * so adding a parameter means updating both. GetPrintView reads only the device passed in and
 * touches no control, so it runs without an instance of the page.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace DravoVio.Device.MasterCompact.View
{
    /// <summary>
    /// BreakerSettingVW.xaml 的互動邏輯
    /// </summary>
    public partial class BreakerSettingVW : LViewGensysCompact
    {
        #region Page Configuration
        public static string BreakerImagePath => "../Image/Arrow.png";
        #endregion Page Configuration

        #region Basic Function
        /// <summary>
        /// Parameters printed under the first sub-heading; the list order is the row order in the
        /// print table.
        /// </summary>
        private static List<string> _group1 = new List<string>() { "D1_GEN_BREAKER_CTRL", "D1_TPS_ECHEC_BREAK" };
        /// <summary>
        /// Parameters printed under the second sub-heading, in this order.
        /// </summary>
        private static List<string> _group2 = new List<string>() { "D1_PULSE_LENGHT", "D1_TEMPO_RESET_BOBINE_A_MANQUE", "D1_TEMPO_AFTER_BOBINE_A_MANQUE" };

        /// <summary>
        /// Expression-bodied, so each read builds a new list that callers can change without
        /// affecting later reads; it holds _group1 followed by _group2, in the same order.
        /// </summary>
        public static List<string> PageVars => new List<string>()
        {
            "D1_GEN_BREAKER_CTRL",
            "D1_TPS_ECHEC_BREAK",
            "D1_PULSE_LENGHT",
            "D1_TEMPO_RESET_BOBINE_A_MANQUE",
            "D1_TEMPO_AFTER_BOBINE_A_MANQUE",
        };

        public BreakerSettingVW()
        {
            InitializeComponent();
        }
        
        /// <summary>
        /// Returns null when no device is given; otherwise a table of section-heading rows, each
        /// followed by one row per parameter of that group, filled as number, label, formatted
        /// value and unit label.
        /// </summary>
        public static DataTable GetPrintView(LDeviceGensysCompact d)
        {
            if (d == null) { return null; }

            var result = new DataTable();
            // Type.GetType("System.String") resolves to typeof(string), so every column stores
            // text.
            result.Columns.Add("Name", Type.GetType("System.String"));
            result.Columns.Add("Display", Type.GetType("System.String"));
            result.Columns.Add("Value", Type.GetType("System.String"));
            result.Columns.Add("Unit", Type.GetType("System.String"));
            result.Rows.Add(new object[] { d.Lang["Power plant breaker"].Value, "h", "" });
            // Heading rows take their caption from d.Lang, keyed by the English text, and leave
            // the other cells blank.
            result.Rows.Add(new object[] { d.Lang["Power plant breaker control"].Value, "", "", "" });
            foreach (var item in _group1)
            {
                // Parameters missing from d.Data are skipped, so the table lists only what the
                // device holds; for example, if D1_TPS_ECHEC_BREAK is absent, the control section
                // has a single parameter row.
                if (d.Data[item] != null)
                {
                    var data = d.Data[item] as LVarParameter;
                    result.Rows.Add(new object[] { data.Num, data.Label, data.ValueFormatted, data.Unit.Label });
                }
            }
            result.Rows.Add(new object[] { d.Lang["Settings of pulses"].Value, "", "", "" });
            foreach (var item in _group2)
            {
                if (d.Data[item] != null)
                {
                    var data = d.Data[item] as LVarParameter;
                    result.Rows.Add(new object[] { data.Num, data.Label, data.ValueFormatted, data.Unit.Label});
                }
            }
            return result;
        }
        #endregion Basic Function

        /// <summary>
        /// Reads the selected LItem's Value and sets IsEnabled on each numeric box and its matching
        /// slider together, so each pair always agrees; a sender that is not a ComboBox, or a null
        /// or non-LItem selection, returns without changing anything.
        /// </summary>
        private void GEN_BREAKER_CTRL_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var sen = sender as ComboBox;
            if (sen == null) { return; }
            var item = sen.SelectedItem as LItem;
            if (item == null) { return; }

            // Every handled case sets all six controls explicitly, so the result never depends on
            // the previous mode; for example, switching from 2 to 1 disables all three pairs.
            switch (item.Value)
            {
                case 0: //Breaker:Maintained and Pulse
                    nud_PULSE_LENGHT.IsEnabled = true;
                    sl_PULSE_LENGHT.IsEnabled = true;
                    nud_TEMPO_RESET_BOBINE_A_MANQUE.IsEnabled = false;
                    sl_TEMPO_RESET_BOBINE_A_MANQUE.IsEnabled = false;
                    nud_TEMPO_AFTER_BOBINE_A_MANQUE.IsEnabled = false;
                    sl_TEMPO_AFTER_BOBINE_A_MANQUE.IsEnabled = false;
                    break;
                case 1: //Breaker:Maintained
                    nud_PULSE_LENGHT.IsEnabled = false;
                    sl_PULSE_LENGHT.IsEnabled = false;
                    nud_TEMPO_RESET_BOBINE_A_MANQUE.IsEnabled = false;
                    sl_TEMPO_RESET_BOBINE_A_MANQUE.IsEnabled = false;
                    nud_TEMPO_AFTER_BOBINE_A_MANQUE.IsEnabled = false;
                    sl_TEMPO_AFTER_BOBINE_A_MANQUE.IsEnabled = false;
                    break;
                case 2: //Breaker:Pulse from grid
                    nud_PULSE_LENGHT.IsEnabled = true;
                    sl_PULSE_LENGHT.IsEnabled = true;
                    nud_TEMPO_RESET_BOBINE_A_MANQUE.IsEnabled = true;
                    sl_TEMPO_RESET_BOBINE_A_MANQUE.IsEnabled = true;
                    nud_TEMPO_AFTER_BOBINE_A_MANQUE.IsEnabled = true;
                    sl_TEMPO_AFTER_BOBINE_A_MANQUE.IsEnabled = true;
                    break;
                case 3: //Breaker: Maintained alternant
                    nud_PULSE_LENGHT.IsEnabled = false;
                    sl_PULSE_LENGHT.IsEnabled = false;
                    nud_TEMPO_RESET_BOBINE_A_MANQUE.IsEnabled = true;
                    sl_TEMPO_RESET_BOBINE_A_MANQUE.IsEnabled = true;
                    nud_TEMPO_AFTER_BOBINE_A_MANQUE.IsEnabled = true;
                    sl_TEMPO_AFTER_BOBINE_A_MANQUE.IsEnabled = true;
                    break;
                case 4: //Management by external control
                    nud_PULSE_LENGHT.IsEnabled = true;
                    sl_PULSE_LENGHT.IsEnabled = true;
                    nud_TEMPO_RESET_BOBINE_A_MANQUE.IsEnabled = false;
                    sl_TEMPO_RESET_BOBINE_A_MANQUE.IsEnabled = false;
                    nud_TEMPO_AFTER_BOBINE_A_MANQUE.IsEnabled = false;
                    sl_TEMPO_AFTER_BOBINE_A_MANQUE.IsEnabled = false;
                    break;
                case 5: //Breaker pulse Never open
                    nud_PULSE_LENGHT.IsEnabled = true;
                    sl_PULSE_LENGHT.IsEnabled = true;
                    nud_TEMPO_RESET_BOBINE_A_MANQUE.IsEnabled = false;
                    sl_TEMPO_RESET_BOBINE_A_MANQUE.IsEnabled = false;
                    nud_TEMPO_AFTER_BOBINE_A_MANQUE.IsEnabled = false;
                    sl_TEMPO_AFTER_BOBINE_A_MANQUE.IsEnabled = false;
                    break;
                // Any other value leaves the controls as the last handled mode set them.
                default:
                    break;
            }
        }
    }
}
