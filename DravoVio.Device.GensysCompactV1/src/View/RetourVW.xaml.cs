/*
 * Shows and prints the generator reverse kW and reverse kVAR protection settings for two sets of
 * parameters. When the view loads, it enables or disables the kVAR groups from a mains measurement
 * value. When it unloads, it hands off to the data object's output-list update. Four combo-box
 * handlers undo selections that leave no value, using a per-box last good value. Static name lists
 * drive both the page variable set and the four-section print table built by GetPrintView.
 */
using DravoVio.Device.GensysCompactV1.Define;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;

namespace DravoVio.Device.GensysCompactV1.View
{
    /// <summary>
    /// Combo-box entry that shows Text, since a ComboBox displays an item's ToString when no
    /// template is set, and carries an int Value and an IsEnabled flag.
    /// </summary>
    public class ComboBoxItemCustom
    {
        public string Text { get; set; }
        public int Value { get; set; }
        public bool IsEnabled { get; set; }

        public override string ToString()
        {
            return this.Text;
        }

        /// <summary>
        /// Two-argument form; the entry is enabled by default.
        /// </summary>
        public ComboBoxItemCustom(string text, int value)
        {
            this.Text = text;
            this.Value = value;
            this.IsEnabled = true;
        }

        public ComboBoxItemCustom(string text, int value, bool Enabled)
        {
            this.Text = text;
            this.Value = value;
            this.IsEnabled = Enabled;
        }
    }

    /// <summary>
    /// Interaction logic for RetourVW.xaml
    /// </summary>
    public partial class RetourVW : LViewGensysCompact
    {
        /// <summary>
        /// Last non-null SelectedValue of each protection combo box, used to restore the box when a
        /// selection yields null; each starts at 0 until a real value is stored.
        /// </summary>
        private int D1_GEN_CT_REVKW_oldValue;
        private int D1_GEN_CT_REVKVAR_oldValue;
        private int D1_GEN_CT2_REVKW_oldValue;
        private int D1_GEN_CT2_REVKVAR_oldValue;

        public RetourVW()
        {
            this.InitializeComponent();

            this.Loaded += new RoutedEventHandler(RetourVW_Loaded);
            this.Unloaded += new RoutedEventHandler(RetourVW_Unloaded);
        }

        #region Event

        /// <summary>
        /// Only runs when the device is in mains mode; a nonzero D1_MAINS_KW_MEAS disables both
        /// reverse kVAR groups, and zero re-enables them, so the state follows the value at each
        /// load.
        /// </summary>
        private void RetourVW_Loaded(object sender, RoutedEventArgs e)
        {
            LDeviceGensysCompact gcf = this.DataContext as LDeviceGensysCompact;

            if (gcf.IsMains)
            {
                if (Convert.ToInt32(gcf.Data["D1_MAINS_KW_MEAS"].Value) != 0)
                {
                    Group_ReverseKVAR1.IsEnabled = false;
                    Group_ReverseKVAR2.IsEnabled = false;
                }
                else
                {
                    Group_ReverseKVAR1.IsEnabled = true;
                    Group_ReverseKVAR2.IsEnabled = true;
                }
            }
        }

        /// <summary>
        /// Each time the view unloads, the data object's MAJGeneratorReversePowerProtOutputList is
        /// called, so it runs after any edits made on this page.
        /// </summary>
        private void RetourVW_Unloaded(object sender, RoutedEventArgs e)
        {
            LDeviceGensysCompact dev = this.DataContext as LDeviceGensysCompact;
            LDataGensysCompact data = dev.Data as LDataGensysCompact;

            data.MAJGeneratorReversePowerProtOutputList();
        }
        #endregion

        /// <summary>
        /// Union of the four section lists in the same order, twelve names in all.
        /// </summary>
        public static List<string> PageVars
        {
            get { return _pageVars; }
        }

        /// <summary>
        /// Builds a four-column table of strings: each section starts with a title row holding the
        /// localized title in Name, "h" in Display and an empty Value, with Unit left at its
        /// default since only three values are passed. Each parameter row holds number, label,
        /// formatted value and unit label. Returns null when no device is given.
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
            tb.Rows.Add(new object[] { d.Lang["Reverse kW/kVAR"].Value, "h", "" });
            tb.Rows.Add(new object[] { d.Lang["Reverse kW"].Value, "", "" });
            foreach (string s in _page1)
            {
                LVarParameter var = d.Data[s] as LVarParameter;
                tb.Rows.Add(new object[] { var.Num, var.Label, var.ValueFormatted, var.Unit.Label });
            }
            tb.Rows.Add(new object[] { d.Lang["Reverse kVAR"].Value, "", "" });
            foreach (string s in _page2)
            {
                LVarParameter var = d.Data[s] as LVarParameter;
                tb.Rows.Add(new object[] { var.Num, var.Label, var.ValueFormatted, var.Unit.Label });
            }
            tb.Rows.Add(new object[] { d.Lang["Reverse kW 2"].Value, "", "" });
            foreach (string s in _page3)
            {
                LVarParameter var = d.Data[s] as LVarParameter;
                tb.Rows.Add(new object[] { var.Num, var.Label, var.ValueFormatted, var.Unit.Label });
            }
            tb.Rows.Add(new object[] { d.Lang["Reverse kVAR 2"].Value, "", "" });
            foreach (string s in _page4)
            {
                LVarParameter var = d.Data[s] as LVarParameter;
                tb.Rows.Add(new object[] { var.Num, var.Label, var.ValueFormatted, var.Unit.Label });
            }
            return tb;
        }
        /// <summary>
        /// A null SelectedValue puts the stored value back; that assignment raises SelectionChanged
        /// again with a non-null value, which takes the else branch and stores it. Example: stored
        /// 2, a selection giving null resets the box to 2.
        /// </summary>
        private void D1_GEN_CT_REVKW_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox comboBox = (ComboBox)sender;
            if (comboBox.SelectedValue == null)
            {
                // 선택한 항목이 disabled일 경우 다시 원복
                comboBox.SelectedValue = D1_GEN_CT_REVKW_oldValue;
            }
            else
            {
                this.D1_GEN_CT_REVKW_oldValue = Convert.ToInt32(comboBox.SelectedValue);
            }
        }

        /// <summary>
        /// Same restore-or-remember logic as the first kW box, for the first kVAR box.
        /// </summary>
        private void D1_GEN_CT_REVKVAR_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox comboBox = (ComboBox)sender;
            if (comboBox.SelectedValue == null)
            {
                comboBox.SelectedValue = D1_GEN_CT_REVKVAR_oldValue;
            }
            else
            {
                this.D1_GEN_CT_REVKVAR_oldValue = Convert.ToInt32(comboBox.SelectedValue);
            }
        }

        /// <summary>
        /// Same restore-or-remember logic, for the second kW box.
        /// </summary>
        private void D1_GEN_CT2_REVKW_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox comboBox = (ComboBox)sender;
            if (comboBox.SelectedValue == null)
            {
                comboBox.SelectedValue = D1_GEN_CT2_REVKW_oldValue;
            }
            else
            {
                this.D1_GEN_CT2_REVKW_oldValue = Convert.ToInt32(comboBox.SelectedValue);
            }
        }

        /// <summary>
        /// Same restore-or-remember logic, for the second kVAR box.
        /// </summary>
        private void D1_GEN_CT2_REVKVAR_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox comboBox = (ComboBox)sender;
            if (comboBox.SelectedValue == null)
            {
                comboBox.SelectedValue = D1_GEN_CT2_REVKVAR_oldValue;
            }
            else
            {
                this.D1_GEN_CT2_REVKVAR_oldValue = Convert.ToInt32(comboBox.SelectedValue);
            }
        }

        private static List<string> _pageVars = new List<string>()
        {
            "D1_GEN_LV_REVKW",
            "D1_GEN_TM_REVKW",
            "D1_GEN_CT_REVKW",
            "D1_GEN_LV_REVKVAR",
            "D1_GEN_TM_REVKVAR",
            "D1_GEN_CT_REVKVAR",
            "D1_GEN_LV2_REVKW",
            "D1_GEN_TM2_REVKW",
            "D1_GEN_CT2_REVKW",
            "D1_GEN_LV2_REVKVAR",
            "D1_GEN_TM2_REVKVAR",
            "D1_GEN_CT2_REVKVAR"
        };

        /// <summary>
        /// Print section one, reverse kW: level, time and the value the first kW combo box edits.
        /// </summary>
        private static List<string> _page1 = new List<string>()
        {
            "D1_GEN_LV_REVKW",
            "D1_GEN_TM_REVKW",
            "D1_GEN_CT_REVKW",
        };

        /// <summary>
        /// Print section two: the first set of reverse kVAR parameters.
        /// </summary>
        private static List<string> _page2 = new List<string>()
        {
            "D1_GEN_LV_REVKVAR",
            "D1_GEN_TM_REVKVAR",
            "D1_GEN_CT_REVKVAR"
        };
        
        /// <summary>
        /// Print section three: the second set of reverse kW parameters.
        /// </summary>
        private static List<string> _page3 = new List<string>()
        {
            "D1_GEN_LV2_REVKW",
            "D1_GEN_TM2_REVKW",
            "D1_GEN_CT2_REVKW"
        };

        /// <summary>
        /// Print section four: the second set of reverse kVAR parameters.
        /// </summary>
        private static List<string> _page4 = new List<string>()
        {
            "D1_GEN_LV2_REVKVAR",
            "D1_GEN_TM2_REVKVAR",
            "D1_GEN_CT2_REVKVAR"
        };
    }
}
