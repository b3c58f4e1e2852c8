/*
 * Code-behind for the CANopen settings page, which keeps the visibility and enabled state of its
 * controls in step with parameters in the DataContext device's Data table. On load, a nonzero
 * J1939 engine model forces the CAN2 speed to 250 and locks its selector. The configuration
 * selector shows or hides whole groups of controls based on the selected item's value. The module
 * handlers form a chain over four module slots: a zero ID, or zero input and output counts, zeroes
 * and disables every control after it in the chain, while a positive value unlocks the next step.
 * Static PageVars and GetPrintView report the same fixed parameter list for other code without
 * needing a page instance.
 */
using DravoVio.Widget;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;

namespace DravoVio.Device.Lorrotec2V1.View
{
    public partial class CANOpenVW : LViewLorrotec2
    {
        /// <summary>
        /// Set when the page loads and again at the start of every handler from DataContext.
        /// Handlers do not check it for null, so each one assumes the DataContext is an
        /// LDeviceLorrotec2.
        /// </summary>
        private LDeviceLorrotec2 dev;
        /// <summary>
        /// Parameter names this page covers, in display order. PageVars and GetPrintView both walk
        /// this list in this order, so a name added here shows up in both results for any device
        /// that holds it; GetPrintView also requires the entry to be an LVarParameter.
        /// </summary>
        private static List<string> _pageVars = new List<string>()
        {
            "D1_CANOPEN_CONFIG_TYPE",
            "D1_CANOPEN_ERROR_DELAY",
            "D1_CAN2_SPEED",
            "D1_MOD_ID_01",
            "D1_MOD01_NB_DIGITAL_INPUT",
            "D1_MOD01_NB_DIGITAL_OUTPUT",
            "D1_MOD_ID_02",
            "D1_MOD02_NB_DIGITAL_INPUT",
            "D1_MOD02_NB_DIGITAL_OUTPUT",
            "D1_MOD_ID_03",
            "D1_MOD03_NB_DIGITAL_INPUT",
            "D1_MOD03_NB_DIGITAL_OUTPUT",
            "D1_MOD_ID_04",
            "D1_MOD04_NB_DIGITAL_INPUT",
            "D1_MOD04_NB_DIGITAL_OUTPUT",
        };

        public CANOpenVW()
        {
            InitializeComponent();
            // The CAN2 speed check is attached to Loaded, which WPF raises each time the page is
            // added to the visual tree, so it reruns, and may rewrite D1_CAN2_SPEED, on every
            // display.
            this.Loaded += CANOpenVW_Loaded;
        }

        private void CANOpenVW_Loaded(object sender, RoutedEventArgs e)
        {
            dev = this.DataContext as LDeviceLorrotec2;
            // Engine model 0 leaves the CAN2 speed user-selectable; any other value, for example
            // 3, takes the else branch. Convert.ToUInt16 throws if the stored value is outside
            // 0..65535 or cannot be converted.
            if (Convert.ToUInt16(dev.Data["D1_J1939_ENGINE_MODEL"].Value) == 0)
            {
                CAN2_SPEED_CB.IsEnabled = true;
            }
            else
            {
                // This writes the device parameter itself, not just the control, so a nonzero
                // engine model overwrites whatever speed was stored each time the page loads.
                dev.Data["D1_CAN2_SPEED"].Value = 250;
                CAN2_SPEED_CB.IsEnabled = false;
            }
        }

        /// <summary>
        /// Only the sender and its selected LItem are used. A sender that is not a ComboBox, or an
        /// empty selection, leaves every control as it was.
        /// </summary>
        private void CANConfig_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            dev = this.DataContext as LDeviceLorrotec2;
            ComboBox cb = sender as ComboBox;
            if (cb == null)
            {
                return;
            }

            LItem selectedItem = cb.SelectedItem as LItem;
            if (selectedItem == null)
            {
                return;
            }

            // Cases 1, 2 and 3 give the same layout: information labels, CAN2 speed and error
            // delay shown, custom section hidden. Case 4 hides the information labels and shows
            // the custom section along with speed and error delay. Any other value, such as 0,
            // collapses every control this switch touches.
            switch (selectedItem.Value)
            {
                case 4:
                    NoneCustomerConfigModInfo.Visibility = Visibility.Collapsed;
                    lblNoneCustomerConfigIOInfo.Visibility = Visibility.Collapsed;
                    LBL_CAN2_SPEED_CB.Visibility = Visibility.Visible;
                    CAN2_SPEED_SP.Visibility = Visibility.Visible;
                    LBL_ERROR_DELAY.Visibility = Visibility.Visible;
                    NUD_ERROR_DELAY.Visibility = Visibility.Visible;
                    UNIT_ERROR_DELAY.Visibility = Visibility.Visible;
                    CANCustom.Visibility = Visibility.Visible;
                    CANCustom.Visibility = Visibility.Visible;
                    break;
                case 1:
                    NoneCustomerConfigModInfo.Visibility = Visibility.Visible;
                    lblNoneCustomerConfigIOInfo.Visibility = Visibility.Visible;
                    LBL_CAN2_SPEED_CB.Visibility = Visibility.Visible;
                    CAN2_SPEED_SP.Visibility = Visibility.Visible;
                    LBL_ERROR_DELAY.Visibility = Visibility.Visible;
                    NUD_ERROR_DELAY.Visibility = Visibility.Visible;
                    UNIT_ERROR_DELAY.Visibility = Visibility.Visible;
                    CANCustom.Visibility = Visibility.Collapsed;
                    CANCustom.Visibility = Visibility.Collapsed;
                    break;
                case 2:
                    NoneCustomerConfigModInfo.Visibility = Visibility.Visible;
                    lblNoneCustomerConfigIOInfo.Visibility = Visibility.Visible;
                    LBL_CAN2_SPEED_CB.Visibility = Visibility.Visible;
                    CAN2_SPEED_SP.Visibility = Visibility.Visible;
                    LBL_ERROR_DELAY.Visibility = Visibility.Visible;
                    NUD_ERROR_DELAY.Visibility = Visibility.Visible;
                    UNIT_ERROR_DELAY.Visibility = Visibility.Visible;
                    CANCustom.Visibility = Visibility.Collapsed;
                    CANCustom.Visibility = Visibility.Collapsed;
                    break;
                case 3:
                    NoneCustomerConfigModInfo.Visibility = Visibility.Visible;
                    lblNoneCustomerConfigIOInfo.Visibility = Visibility.Visible;
                    LBL_CAN2_SPEED_CB.Visibility = Visibility.Visible;
                    CAN2_SPEED_SP.Visibility = Visibility.Visible;
                    LBL_ERROR_DELAY.Visibility = Visibility.Visible;
                    NUD_ERROR_DELAY.Visibility = Visibility.Visible;
                    UNIT_ERROR_DELAY.Visibility = Visibility.Visible;
                    CANCustom.Visibility = Visibility.Collapsed;
                    CANCustom.Visibility = Visibility.Collapsed;
                    break;
                default:
                    NoneCustomerConfigModInfo.Visibility = Visibility.Collapsed;
                    lblNoneCustomerConfigIOInfo.Visibility = Visibility.Collapsed;
                    LBL_CAN2_SPEED_CB.Visibility = Visibility.Collapsed;
                    CAN2_SPEED_SP.Visibility = Visibility.Collapsed;
                    LBL_ERROR_DELAY.Visibility = Visibility.Collapsed;
                    NUD_ERROR_DELAY.Visibility = Visibility.Collapsed;
                    UNIT_ERROR_DELAY.Visibility = Visibility.Collapsed;
                    CANCustom.Visibility = Visibility.Collapsed;
                    CANCustom.Visibility = Visibility.Collapsed;
                    break;
            }
        }

        /// <summary>
        /// Module 1 ID handler. It reloads ID1 from D1_MOD_ID_01 and tests that stored value, not
        /// e.NewValue. ID 0 zeroes and disables module 1's counts and all of modules 2 to 4. A
        /// positive ID only enables module 1's counts and leaves ID2 as it is, because ID2 is
        /// unlocked by the count handlers. A negative value matches neither branch and changes
        /// nothing.
        /// </summary>
        private void ID1_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            dev = this.DataContext as LDeviceLorrotec2;
            ID1.Value = Convert.ToDouble(dev.Data["D1_MOD_ID_01"].Value);
            if (ID1.Value == 0)
            {
                ID1_NB_IN.IsEnabled = false;
                ID1_NB_IN.Value = 0;
                ID1_NB_OUT.IsEnabled = false;
                ID1_NB_OUT.Value = 0;
                ID2.IsEnabled = false;
                ID2.Value = 0;
                ID2_NB_IN.IsEnabled = false;
                ID2_NB_IN.Value = 0;
                ID2_NB_OUT.IsEnabled = false;
                ID2_NB_OUT.Value = 0;
                ID3.IsEnabled = false;
                ID3.Value = 0;
                ID3_NB_IN.IsEnabled = false;
                ID3_NB_IN.Value = 0;
                ID3_NB_OUT.IsEnabled = false;
                ID3_NB_OUT.Value = 0;
                ID4.IsEnabled = false;
                ID4.Value = 0;
                ID4_NB_IN.IsEnabled = false;
                ID4_NB_IN.Value = 0;
                ID4_NB_OUT.IsEnabled = false;
                ID4_NB_OUT.Value = 0;
            }
            else if (ID1.Value > 0)
            {
                ID1_NB_IN.IsEnabled = true;
                ID1_NB_OUT.IsEnabled = true;
            }
        }

        /// <summary>
        /// Module 1 input-count handler, paired with ID1_NB_OUT_ValueChanged. The input count comes
        /// from D1_MOD01_NB_DIGITAL_INPUT, while the output count is read from the ID1_NB_OUT
        /// control. When both are 0, modules 2 to 4 are zeroed and locked. Otherwise only a
        /// positive input count enables ID2. With input 0 and output 3, this handler changes
        /// nothing, and ID2 stays enabled only if the output handler already enabled it.
        /// </summary>
        private void ID1_NB_IN_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            dev = this.DataContext as LDeviceLorrotec2;
            ID1_NB_IN.Value = Convert.ToDouble(dev.Data["D1_MOD01_NB_DIGITAL_INPUT"].Value);
            if ((ID1_NB_IN.Value == 0) && (ID1_NB_OUT.Value == 0))
            {
                ID2.IsEnabled = false;
                ID2.Value = 0;
                ID2_NB_IN.IsEnabled = false;
                ID2_NB_IN.Value = 0;
                ID2_NB_OUT.IsEnabled = false;
                ID2_NB_OUT.Value = 0;
                ID3.IsEnabled = false;
                ID3.Value = 0;
                ID3_NB_IN.IsEnabled = false;
                ID3_NB_IN.Value = 0;
                ID3_NB_OUT.IsEnabled = false;
                ID3_NB_OUT.Value = 0;
                ID4.IsEnabled = false;
                ID4.Value = 0;
                ID4_NB_IN.IsEnabled = false;
                ID4_NB_IN.Value = 0;
                ID4_NB_OUT.IsEnabled = false;
                ID4_NB_OUT.Value = 0;
            }
            else if (ID1_NB_IN.Value > 0)
            {
                ID2.IsEnabled = true;
            }
        }

        /// <summary>
        /// Mirror of ID1_NB_IN_ValueChanged with the roles swapped. The output count comes from the
        /// device parameter, the input count from the control, and a positive output count enables
        /// ID2.
        /// </summary>
        private void ID1_NB_OUT_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            dev = this.DataContext as LDeviceLorrotec2;
            ID1_NB_OUT.Value = Convert.ToDouble(dev.Data["D1_MOD01_NB_DIGITAL_OUTPUT"].Value);
            if ((ID1_NB_IN.Value == 0) && (ID1_NB_OUT.Value == 0))
            {
                ID2.IsEnabled = false;
                ID2.Value = 0;
                ID2_NB_IN.IsEnabled = false;
                ID2_NB_IN.Value = 0;
                ID2_NB_OUT.IsEnabled = false;
                ID2_NB_OUT.Value = 0;
                ID3.IsEnabled = false;
                ID3.Value = 0;
                ID3_NB_IN.IsEnabled = false;
                ID3_NB_IN.Value = 0;
                ID3_NB_OUT.IsEnabled = false;
                ID3_NB_OUT.Value = 0;
                ID4.IsEnabled = false;
                ID4.Value = 0;
                ID4_NB_IN.IsEnabled = false;
                ID4_NB_IN.Value = 0;
                ID4_NB_OUT.IsEnabled = false;
                ID4_NB_OUT.Value = 0;
            }
            else if (ID1_NB_OUT.Value > 0)
            {
                ID2.IsEnabled = true;
            }
        }

        /// <summary>
        /// Same rule as ID1_ValueChanged, one slot down. ID 0 zeroes and locks module 2's counts
        /// and modules 3 and 4; a positive ID enables module 2's counts only.
        /// </summary>
        private void ID2_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            dev = this.DataContext as LDeviceLorrotec2;
            ID2.Value = Convert.ToDouble(dev.Data["D1_MOD_ID_02"].Value);
            if (ID2.Value == 0)
            {
                ID2_NB_IN.IsEnabled = false;
                ID2_NB_IN.Value = 0;
                ID2_NB_OUT.IsEnabled = false;
                ID2_NB_OUT.Value = 0;
                ID3.IsEnabled = false;
                ID3.Value = 0;
                ID3_NB_IN.IsEnabled = false;
                ID3_NB_IN.Value = 0;
                ID3_NB_OUT.IsEnabled = false;
                ID3_NB_OUT.Value = 0;
                ID4.IsEnabled = false;
                ID4.Value = 0;
                ID4_NB_IN.IsEnabled = false;
                ID4_NB_IN.Value = 0;
                ID4_NB_OUT.IsEnabled = false;
                ID4_NB_OUT.Value = 0;
            }
            else if (ID2.Value > 0)
            {
                ID2_NB_IN.IsEnabled = true;
                ID2_NB_OUT.IsEnabled = true;
            }
        }

        /// <summary>
        /// Same pairing as the module 1 count handlers. Both module 2 counts at 0 zero and lock
        /// modules 3 and 4; a positive input count enables ID3.
        /// </summary>
        private void ID2_NB_IN_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            dev = this.DataContext as LDeviceLorrotec2;
            ID2_NB_IN.Value = Convert.ToDouble(dev.Data["D1_MOD02_NB_DIGITAL_INPUT"].Value);
            if ((ID2_NB_IN.Value == 0) && (ID2_NB_OUT.Value == 0))
            {
                ID3.IsEnabled = false;
                ID3.Value = 0;
                ID3_NB_IN.IsEnabled = false;
                ID3_NB_IN.Value = 0;
                ID3_NB_OUT.IsEnabled = false;
                ID3_NB_OUT.Value = 0;
                ID4.IsEnabled = false;
                ID4.Value = 0;
                ID4_NB_IN.IsEnabled = false;
                ID4_NB_IN.Value = 0;
                ID4_NB_OUT.IsEnabled = false;
                ID4_NB_OUT.Value = 0;
            }
            else if (ID2_NB_IN.Value > 0)
            {
                ID3.IsEnabled = true;
            }
        }

        /// <summary>
        /// Output-side twin of ID2_NB_IN_ValueChanged; a positive output count enables ID3.
        /// </summary>
        private void ID2_NB_OUT_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            dev = this.DataContext as LDeviceLorrotec2;
            ID2_NB_OUT.Value = Convert.ToDouble(dev.Data["D1_MOD02_NB_DIGITAL_OUTPUT"].Value);
            if ((ID2_NB_IN.Value == 0) && (ID2_NB_OUT.Value == 0))
            {
                ID3.IsEnabled = false;
                ID3.Value = 0;
                ID3_NB_IN.IsEnabled = false;
                ID3_NB_IN.Value = 0;
                ID3_NB_OUT.IsEnabled = false;
                ID3_NB_OUT.Value = 0;
                ID4.IsEnabled = false;
                ID4.Value = 0;
                ID4_NB_IN.IsEnabled = false;
                ID4_NB_IN.Value = 0;
                ID4_NB_OUT.IsEnabled = false;
                ID4_NB_OUT.Value = 0;
            }
            else if (ID2_NB_OUT.Value > 0)
            {
                ID3.IsEnabled = true;
            }
        }

        /// <summary>
        /// ID 0 zeroes and locks module 3's counts and all of module 4; a positive ID enables
        /// module 3's counts.
        /// </summary>
        private void ID3_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            dev = this.DataContext as LDeviceLorrotec2;
            ID3.Value = Convert.ToDouble(dev.Data["D1_MOD_ID_03"].Value);
            if (ID3.Value == 0)
            {
                ID3_NB_IN.IsEnabled = false;
                ID3_NB_IN.Value = 0;
                ID3_NB_OUT.IsEnabled = false;
                ID3_NB_OUT.Value = 0;
                ID4.IsEnabled = false;
                ID4.Value = 0;
                ID4_NB_IN.IsEnabled = false;
                ID4_NB_IN.Value = 0;
                ID4_NB_OUT.IsEnabled = false;
                ID4_NB_OUT.Value = 0;
            }
            else if (ID3.Value > 0)
            {
                ID3_NB_IN.IsEnabled = true;
                ID3_NB_OUT.IsEnabled = true;
            }
        }

        /// <summary>
        /// Both module 3 counts at 0 zero and lock module 4; a positive input count enables ID4.
        /// </summary>
        private void ID3_NB_IN_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            dev = this.DataContext as LDeviceLorrotec2;
            ID3_NB_IN.Value = Convert.ToDouble(dev.Data["D1_MOD03_NB_DIGITAL_INPUT"].Value);
            if ((ID3_NB_IN.Value == 0) && (ID3_NB_OUT.Value == 0))
            {
                ID4.IsEnabled = false;
                ID4.Value = 0;
                ID4_NB_IN.IsEnabled = false;
                ID4_NB_IN.Value = 0;
                ID4_NB_OUT.IsEnabled = false;
                ID4_NB_OUT.Value = 0;
            }
            else if (ID3_NB_IN.Value > 0)
            {
                ID4.IsEnabled = true;
            }
        }

        /// <summary>
        /// Output-side twin of ID3_NB_IN_ValueChanged; a positive output count enables ID4.
        /// </summary>
        private void ID3_NB_OUT_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            dev = this.DataContext as LDeviceLorrotec2;
            ID3_NB_OUT.Value = Convert.ToDouble(dev.Data["D1_MOD03_NB_DIGITAL_OUTPUT"].Value);
            if ((ID3_NB_IN.Value == 0) && (ID3_NB_OUT.Value == 0))
            {
                ID4.IsEnabled = false;
                ID4.Value = 0;
                ID4_NB_IN.IsEnabled = false;
                ID4_NB_IN.Value = 0;
                ID4_NB_OUT.IsEnabled = false;
                ID4_NB_OUT.Value = 0;
            }
            else if (ID3_NB_OUT.Value > 0)
            {
                ID4.IsEnabled = true;
            }
        }

        /// <summary>
        /// Last slot, so there is no later module to clear. ID 0 only zeroes and disables module
        /// 4's counts, and a positive ID enables them.
        /// </summary>
        private void ID4_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            dev = this.DataContext as LDeviceLorrotec2;
            ID4.Value = Convert.ToDouble(dev.Data["D1_MOD_ID_04"].Value);
            if (ID4.Value == 0)
            {
                ID4_NB_IN.IsEnabled = false;
                ID4_NB_IN.Value = 0;
                ID4_NB_OUT.IsEnabled = false;
                ID4_NB_OUT.Value = 0;
            }
            else if (ID4.Value > 0)
            {
                ID4_NB_IN.IsEnabled = true;
                ID4_NB_OUT.IsEnabled = true;
            }
        }

        /// <summary>
        /// Returns null for a null device. Otherwise it returns, in list order, the names from
        /// _pageVars for which d.Data gives a non-null entry; an empty list means the device has
        /// none of them. Unlike GetPrintView, it does not check the entry's type, so it can list
        /// names that the print view leaves out.
        /// </summary>
        public static List<string> PageVars(LDeviceLorrotec2 d)
        {
            List<string> pageVars = new List<string>();
            if (d == null)
                return null;

            foreach (string varName in _pageVars)
            {
                if (d.Data[varName] != null)
                {
                    pageVars.Add(varName);
                }
            }

            return pageVars;
        }

        /// <summary>
        /// Builds a four-column string table for printing: one heading row, then one row per page
        /// parameter that d.Data holds as an LVarParameter, giving its number, label, formatted
        /// value and unit label. Returns null for a null device.
        /// </summary>
        public static DataTable GetPrintView(LDeviceLorrotec2 d)
        {
            if (d == null)
                return null;

            DataTable v = new DataTable();
            v.Columns.Add("Name", System.Type.GetType("System.String"));
            v.Columns.Add("Display", System.Type.GetType("System.String"));
            v.Columns.Add("Value", System.Type.GetType("System.String"));
            v.Columns.Add("Unit", System.Type.GetType("System.String"));

            // Heading row: the localized "CANopen" text goes in the Name column, with Value and
            // Unit left empty.
            v.Rows.Add(new object[] { d.Lang["CANopen"].Value, "h", "", "" });

            LVarParameter vp;
            foreach (string varName in _pageVars)
            {
                // The as cast yields null both for a missing entry and for an entry of another
                // type, so either one is skipped without a row.
                vp = d.Data[varName] as LVarParameter;
                if (vp != null)
                {
                    v.Rows.Add(new object[] { vp.Num, vp.Label, vp.ValueFormatted, vp.Unit.Label });
                }
            }

            return v;
        }
    }
}
