/*
 * Builds the generator breaker page. Its two variable groups are the breaker control variables and
 * the pulse and coil timing variables. When the breaker control combo box changes, three pairs of
 * numeric-up-down and slider controls are turned on or off, so that only the timings that apply to
 * the chosen mode can be edited. GetPrintView writes both groups under localized sub-headings and
 * skips any variable the device data does not have.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

using DravoVio.Widget;


namespace DravoVio.Device.GensysCompactV1.View
{
    /// <summary>
    /// Interaction logic for BreakerSettingVW.xaml
    /// </summary>
    public partial class BreakerSettingVW : LViewGensysCompact
    {
        #region pageVar
        /// <summary>
        /// Printed under the "Generators breaker control" sub-heading.
        /// </summary>
        static List<string> _group1 = new List<string>()
        {   
            "D1_GEN_BREAKER_CTRL", "D1_TPS_ECHEC_BREAK"
        };

        /// <summary>
        /// Printed under "Settings of pulses". These are the variables whose controls the selection
        /// handler turns on and off.
        /// </summary>
        static List<string> _group2 = new List<string>()
        {   
            "D1_PULSE_LENGHT","D1_TEMPO_RESET_BOBINE_A_MANQUE","D1_TEMPO_AFTER_BOBINE_A_MANQUE"
        };

        /// <summary>
        /// Builds a new list on each call, holding group 1 followed by group 2. Any change to
        /// either group must also be made here by hand.
        /// </summary>
        public static List<string> PageVars
        {
            get
            {
                return new List<string>()
                {
                    "D1_GEN_BREAKER_CTRL", "D1_TPS_ECHEC_BREAK",
                    "D1_PULSE_LENGHT","D1_TEMPO_RESET_BOBINE_A_MANQUE","D1_TEMPO_AFTER_BOBINE_A_MANQUE"
                };
            }
        }
        #endregion
        
        public BreakerSettingVW()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Reads the LItem value of the selected mode and sets IsEnabled on the pulse length pair
        /// and on both coil timing pairs.
        /// </summary>
        private void GEN_BREAKER_CTRL_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            LDeviceGensysCompact d = this.DataContext as LDeviceGensysCompact;

            ComboBox comboBox = sender as ComboBox;
            // A sender that is not a ComboBox, or a selection that is not an LItem, returns
            // without changing any control.
            if (comboBox == null) return;

            LItem item = comboBox.SelectedItem as LItem;
            if (item == null) return;
            // Modes 0, 4 and 5 enable only the pulse length. Mode 1 disables all three pairs. Mode
            // 2 enables all three. Mode 3 enables only the two coil timings. Any other value
            // leaves the controls as they were.
            switch (item.Value)
            {
                case 0://ContactOpenPulseClose
                    this.nud_PULSE_LENGHT.IsEnabled = true;
                    this.sl_PULSE_LENGHT.IsEnabled = true;
                    this.nud_TEMPO_RESET_BOBINE_A_MANQUE.IsEnabled = false;
                    this.sl_TEMPO_RESET_BOBINE_A_MANQUE.IsEnabled = false;
                    this.nud_TEMPO_AFTER_BOBINE_A_MANQUE.IsEnabled = false;
                    this.sl_TEMPO_AFTER_BOBINE_A_MANQUE.IsEnabled = false;
                    break;
                // Mode 1 disables all three control pairs.
                case 1://ContactOpenContactClose
                    this.nud_PULSE_LENGHT.IsEnabled = false;
                    this.sl_PULSE_LENGHT.IsEnabled = false;
                    this.nud_TEMPO_RESET_BOBINE_A_MANQUE.IsEnabled = false;
                    this.sl_TEMPO_RESET_BOBINE_A_MANQUE.IsEnabled = false;
                    this.nud_TEMPO_AFTER_BOBINE_A_MANQUE.IsEnabled = false;
                    this.sl_TEMPO_AFTER_BOBINE_A_MANQUE.IsEnabled = false;
                    break;
                // Mode 2 enables all three control pairs.
                case 2://CoilOpenPulseClose
                    this.nud_PULSE_LENGHT.IsEnabled = true;
                    this.sl_PULSE_LENGHT.IsEnabled = true;
                    this.nud_TEMPO_RESET_BOBINE_A_MANQUE.IsEnabled = true;
                    this.sl_TEMPO_RESET_BOBINE_A_MANQUE.IsEnabled = true;
                    this.nud_TEMPO_AFTER_BOBINE_A_MANQUE.IsEnabled = true;
                    this.sl_TEMPO_AFTER_BOBINE_A_MANQUE.IsEnabled = true;
                    break;
                // Mode 3 enables both coil timing pairs and disables the pulse length pair.
                case 3://CoilOpenContactClose
                    this.nud_PULSE_LENGHT.IsEnabled = false;
                    this.sl_PULSE_LENGHT.IsEnabled = false;
                    this.nud_TEMPO_RESET_BOBINE_A_MANQUE.IsEnabled = true;
                    this.sl_TEMPO_RESET_BOBINE_A_MANQUE.IsEnabled = true;
                    this.nud_TEMPO_AFTER_BOBINE_A_MANQUE.IsEnabled = true;
                    this.sl_TEMPO_AFTER_BOBINE_A_MANQUE.IsEnabled = true;
                    break;
                // Modes 4 and 5 give the same result as mode 0: only the pulse length pair is
                // enabled.
                case 4://PulseOpenPulseClose
                    this.nud_PULSE_LENGHT.IsEnabled = true;
                    this.sl_PULSE_LENGHT.IsEnabled = true;
                    this.nud_TEMPO_RESET_BOBINE_A_MANQUE.IsEnabled = false;
                    this.sl_TEMPO_RESET_BOBINE_A_MANQUE.IsEnabled = false;
                    this.nud_TEMPO_AFTER_BOBINE_A_MANQUE.IsEnabled = false;
                    this.sl_TEMPO_AFTER_BOBINE_A_MANQUE.IsEnabled = false;
                    break;
                case 5://PulseOpenContactClose
                    this.nud_PULSE_LENGHT.IsEnabled = true;
                    this.sl_PULSE_LENGHT.IsEnabled = true;
                    this.nud_TEMPO_RESET_BOBINE_A_MANQUE.IsEnabled = false;
                    this.sl_TEMPO_RESET_BOBINE_A_MANQUE.IsEnabled = false;
                    this.nud_TEMPO_AFTER_BOBINE_A_MANQUE.IsEnabled = false;
                    this.sl_TEMPO_AFTER_BOBINE_A_MANQUE.IsEnabled = false;
                    break;
            }
        }

        #region Image Source

        /// <summary>
        /// This is a fixed relative path to an image, the same on every read.
        /// </summary>
        public static string BreakerImagePath
        {
            get
            {
                return "../Image/Arrow.png";
            }
        }

        #endregion

        #region Print View
        /// <summary>
        /// Returns null for a null device. Otherwise it writes a title row, then each group under
        /// its sub-heading.
        /// </summary>
        public static DataTable GetPrintView(LDeviceGensysCompact d)
        {
            if (d == null) return null;

            DataTable tbl = new DataTable();
            tbl.Columns.Add("Name", System.Type.GetType("System.String"));
            tbl.Columns.Add("Display", System.Type.GetType("System.String"));
            tbl.Columns.Add("Value", System.Type.GetType("System.String"));
            tbl.Columns.Add("Unit", System.Type.GetType("System.String"));

            tbl.Rows.Add(new object[] { d.Lang["Generator breaker"].Value, "h", "" });
            tbl.Rows.Add(new object[] { d.Lang["Generators breaker control"].Value, "", "", ""});

            foreach (string s in _group1)
            {
                // Names that are missing from d.Data are skipped, so a device without one of these
                // variables prints fewer rows instead of failing.
                if (d.Data[s] != null)
                {
                    LVarParameter var = d.Data[s] as LVarParameter;
                    tbl.Rows.Add(new object[] { var.Num, var.Label, var.ValueFormatted, var.Unit.Label });
                }
            }
            tbl.Rows.Add(new object[] { d.Lang["Settings of pulses"].Value, "", "", "" });

            foreach (string s in _group2)
            {
                if (d.Data[s] != null)
                {
                    LVarParameter var = d.Data[s] as LVarParameter;
                    tbl.Rows.Add(new object[] { var.Num, var.Label, var.ValueFormatted, var.Unit.Label });
                }
            }
            return tbl;
        }

        #endregion
    }
}
