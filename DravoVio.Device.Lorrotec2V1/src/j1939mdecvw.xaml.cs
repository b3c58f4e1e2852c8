/*
 * Code-behind for a J1939 page that keeps two group boxes and the device's J1939 address variables
 * in step with the chosen engine model and ECU type. On Loaded it reads D1_J1939_ENGINE_MODEL from
 * the bound device to show or collapse gb1V4068 and gb2V4068. CAN_SelectionChanged applies the
 * same show/collapse table for a newly chosen model, resets cb2V4068, and writes an ECU/controller
 * address pair and the CAN2 speed. ECU_SelectionChanged then rewrites the address pair from the
 * stored model and the chosen item. All three handlers work on dev.Data of the object in
 * DataContext, and the static GetPrintView turns the page variables into a printable table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

using DravoVio.Device.Lorrotec2V1.Define;

namespace DravoVio.Device.Lorrotec2V1.View
{
    /// <summary>
    /// J1939MDECVW.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class J1939MDECVW : LViewLorrotec2
    {
        /// <summary>
        /// Names of the device variables shown on this page. GetPrintView emits one row per name in
        /// this order, so adding a name here also adds it to the printout.
        /// </summary>
        static List<string> _pageVars = new List<string>() { 
            "D1_J1939_ENGINE_MODEL",
            "D1_J1939_ECU_MODEL"
        };
        public static List<string> PageVars
        {
            get { return _pageVars; }
        }
        /// <summary>
        /// Returns null when no device is given. Otherwise it returns a four-column string table
        /// (Name, Display, Value, Unit) with a title row followed by one row per entry of PageVars.
        /// </summary>
        public static DataTable GetPrintView(LDeviceLorrotec2 d)
        {
            if (d == null)
            {
                return null;
            }

            LVarParameter var;
            DataTable tbl = new DataTable();
            tbl.Columns.Add("Name", System.Type.GetType("System.String"));
            tbl.Columns.Add("Display", System.Type.GetType("System.String"));
            tbl.Columns.Add("Value", System.Type.GetType("System.String"));
            tbl.Columns.Add("Unit", System.Type.GetType("System.String"));

            // Title row: the localized "J1939" text goes in Name and the marker "h" in Display,
            // with Value and Unit left empty.
            tbl.Rows.Add(new object[] { 
						d.Lang["J1939"].Value,
						"h",
						"", 
						"",
            });
            foreach (string p in PageVars)
            {
                var = d.Data[p] as LVarParameter;
                // Entries that are not LVarParameter are skipped, so the table can hold fewer than
                // two data rows. If both are skipped, it holds only the title row.
                if (var == null) continue;

                tbl.Rows.Add(new object[] { 
							var.Num,
							var.Label,
							var.ValueFormatted,
							var.Unit.Label,
				});

            }
            return tbl;
        }
        public J1939MDECVW()
        {
            InitializeComponent();
            // Visibility is applied on each Loaded, so it reflects whatever model the device holds
            // when the view is shown, not when it was built.
            Loaded += new RoutedEventHandler(J1939MDECVW_Loaded);
        }

        private void J1939MDECVW_Loaded(object sender, RoutedEventArgs e)
        {
            // The handler assumes DataContext is an LDeviceLorrotec2; any other context makes dev
            // null and the next line throws.
            LDeviceLorrotec2 dev = this.DataContext as LDeviceLorrotec2;

            // Convert.ToInt32 turns a null Value into 0, which falls to case 0 and collapses both
            // group boxes.
            int selectedIndex = Convert.ToInt32(dev.Data["D1_J1939_ENGINE_MODEL"].Value);
            
            // Models 0 and 5 and any value outside 0–11 collapse both group boxes; models 1–4 and
            // 6–11 show them. CAN_SelectionChanged repeats this table, so a model added here must
            // be added there too. Otherwise the boxes would differ between picking the model and
            // reloading the page.
            switch (selectedIndex)
            {
                case 0: 
                    gb1V4068.Visibility = Visibility.Collapsed;
                    gb2V4068.Visibility = Visibility.Collapsed;
                    break;
                case 1:
                    gb1V4068.Visibility = Visibility.Visible;
                    gb2V4068.Visibility = Visibility.Visible;
                    break;
                case 2:
                    gb1V4068.Visibility = Visibility.Visible;
                    gb2V4068.Visibility = Visibility.Visible;
                    break;
                case 3:
                    gb1V4068.Visibility = Visibility.Visible;
                    gb2V4068.Visibility = Visibility.Visible;
                    break;
                case 4:
                    gb1V4068.Visibility = Visibility.Visible;
                    gb2V4068.Visibility = Visibility.Visible;
                    break;
                case 5:
                    gb1V4068.Visibility = Visibility.Collapsed;
                    gb2V4068.Visibility = Visibility.Collapsed;
                    break;
                case 6:
                    gb1V4068.Visibility = Visibility.Visible;
                    gb2V4068.Visibility = Visibility.Visible;
                    break;
                case 7:
                    gb1V4068.Visibility = Visibility.Visible;
                    gb2V4068.Visibility = Visibility.Visible;
                    break;
                case 8:
                    gb1V4068.Visibility = Visibility.Visible;
                    gb2V4068.Visibility = Visibility.Visible;
                    break;
                case 9:
                    gb1V4068.Visibility = Visibility.Visible;
                    gb2V4068.Visibility = Visibility.Visible;
                    break;
                case 10:
                    gb1V4068.Visibility = Visibility.Visible;
                    gb2V4068.Visibility = Visibility.Visible;
                    break;
                case 11:
                    gb1V4068.Visibility = Visibility.Visible;
                    gb2V4068.Visibility = Visibility.Visible;
                    break;
                default:
                    gb1V4068.Visibility = Visibility.Collapsed;
                    gb2V4068.Visibility = Visibility.Collapsed;
                    break;
            }
        }

        /// <summary>
        /// Handles a change of the model combo box, reading item.Value as the engine model index on
        /// the same 0–11 table as the Loaded handler. A missing sender or selection returns before
        /// anything changes.
        /// </summary>
        private void CAN_SelectionChanged(object sender, RoutedEventArgs e)
        {
            LDeviceLorrotec2 dev = this.DataContext as LDeviceLorrotec2;

            ComboBox cb = sender as ComboBox;
            if (cb == null) return;
            LItem item = cb.SelectedItem as LItem;
            if (item == null) return;

            // cb2V4068 is set before the addresses are written: to 3 for model 10 and to 0 for
            // every other model.
            if (item.Value == 10)
            {
                cb2V4068.SelectedValue = 3;
            }
            else
            {
                cb2V4068.SelectedValue = 0;
            }
            // Each case shows or collapses the group boxes and writes an address pair. The ECU
            // address is 0 in every case. The controller address is 0 for model 0 and unlisted
            // values, 39 for model 1, 220 for 6, 17 for 7, 234 for 10, and 3 for the rest.
            switch (item.Value)
            {
                case 0:
                    gb1V4068.Visibility = Visibility.Collapsed;
                    gb2V4068.Visibility = Visibility.Collapsed;
                    dev.Data["D1_J1939_ECU_ADDRESS"].Value = 0;
                    dev.Data["D1_J1939_GENSYS_ADDRESS"].Value = 0;
                    break;
                case 1:
                    gb1V4068.Visibility = Visibility.Visible;
                    gb2V4068.Visibility = Visibility.Visible;
                    dev.Data["D1_J1939_ECU_ADDRESS"].Value = 0;
                    dev.Data["D1_J1939_GENSYS_ADDRESS"].Value = 39;
                    break;
                case 2:
                    gb1V4068.Visibility = Visibility.Visible;
                    gb2V4068.Visibility = Visibility.Visible;
                    dev.Data["D1_J1939_ECU_ADDRESS"].Value = 0;
                    dev.Data["D1_J1939_GENSYS_ADDRESS"].Value = 3;
                    break;
                case 3:
                    gb1V4068.Visibility = Visibility.Visible;
                    gb2V4068.Visibility = Visibility.Visible;
                    dev.Data["D1_J1939_ECU_ADDRESS"].Value = 0;
                    dev.Data["D1_J1939_GENSYS_ADDRESS"].Value = 3;
                    break;
                case 4:
                    gb1V4068.Visibility = Visibility.Visible;
                    gb2V4068.Visibility = Visibility.Visible;
                    dev.Data["D1_J1939_ECU_ADDRESS"].Value = 0;
                    dev.Data["D1_J1939_GENSYS_ADDRESS"].Value = 3;
                    break;
                case 5:
                    gb1V4068.Visibility = Visibility.Collapsed;
                    gb2V4068.Visibility = Visibility.Collapsed;
                    dev.Data["D1_J1939_ECU_ADDRESS"].Value = 0;
                    dev.Data["D1_J1939_GENSYS_ADDRESS"].Value = 3;
                    break;
                case 6:
                    gb1V4068.Visibility = Visibility.Visible;
                    gb2V4068.Visibility = Visibility.Visible;
                    dev.Data["D1_J1939_ECU_ADDRESS"].Value = 0;
                    dev.Data["D1_J1939_GENSYS_ADDRESS"].Value = 220;
                    break;
                case 7:
                    gb1V4068.Visibility = Visibility.Visible;
                    gb2V4068.Visibility = Visibility.Visible;
                    dev.Data["D1_J1939_ECU_ADDRESS"].Value = 0;
                    dev.Data["D1_J1939_GENSYS_ADDRESS"].Value = 17;
                    break;
                case 8:
                    gb1V4068.Visibility = Visibility.Visible;
                    gb2V4068.Visibility = Visibility.Visible;
                    dev.Data["D1_J1939_ECU_ADDRESS"].Value = 0;
                    dev.Data["D1_J1939_GENSYS_ADDRESS"].Value = 3;
                    break;
                case 9:
                    gb1V4068.Visibility = Visibility.Visible;
                    gb2V4068.Visibility = Visibility.Visible;
                    dev.Data["D1_J1939_ECU_ADDRESS"].Value = 0;
                    dev.Data["D1_J1939_GENSYS_ADDRESS"].Value = 3;
                    break;
                case 10:
                    gb1V4068.Visibility = Visibility.Visible;
                    gb2V4068.Visibility = Visibility.Visible;
                    // Model 10 preselects ECU type 3, so it takes that type's pair: ECU 0 and
                    // controller 234.
                    dev.Data["D1_J1939_ECU_ADDRESS"].Value = 0;
                    dev.Data["D1_J1939_GENSYS_ADDRESS"].Value = 234;
                    break;
                case 11:
                    gb1V4068.Visibility = Visibility.Visible;
                    gb2V4068.Visibility = Visibility.Visible;
                    dev.Data["D1_J1939_ECU_ADDRESS"].Value = 0;
                    dev.Data["D1_J1939_GENSYS_ADDRESS"].Value = 3;
                    break;
                default:
                    gb1V4068.Visibility = Visibility.Collapsed;
                    gb2V4068.Visibility = Visibility.Collapsed;
                    dev.Data["D1_J1939_ECU_ADDRESS"].Value = 0;
                    dev.Data["D1_J1939_GENSYS_ADDRESS"].Value = 0;
                    break;
            }
            // Every model except 0 sets the CAN2 speed to 250, and model 0 leaves the current
            // speed as it is. Unlisted values such as 12 also reach this line and set 250.
            if (item.Value != 0)
            {
                dev.Data["D1_CAN2_SPEED"].Value = 250;
            }
        }

        /// <summary>
        /// Handles a change of the ECU combo box by rewriting only the address pair; visibility and
        /// CAN2 speed are left to the model handler. The chosen item matters only for models 2 and
        /// 10. Every other model writes the same pair as CAN_SelectionChanged.
        /// </summary>
        private void ECU_SelectionChanged(object sender, RoutedEventArgs e)
        {
            LDeviceLorrotec2 dev = this.DataContext as LDeviceLorrotec2;

            ComboBox cb = sender as ComboBox;
            if (cb == null) return;
            LItem item = cb.SelectedItem as LItem;
            if (item == null) return;

            // The model comes from the stored D1_J1939_ENGINE_MODEL value, not from the model
            // combo box, so the pair follows whatever model the device data holds when this runs.
            int MD_EC_index = Convert.ToInt32(dev.Data["D1_J1939_ENGINE_MODEL"].Value);

            switch (MD_EC_index)
            {
                case 0:
                    dev.Data["D1_J1939_ECU_ADDRESS"].Value = 0;
                    dev.Data["D1_J1939_GENSYS_ADDRESS"].Value = 0;
                    break;
                case 1:
                    dev.Data["D1_J1939_ECU_ADDRESS"].Value = 0;
                    dev.Data["D1_J1939_GENSYS_ADDRESS"].Value = 39;
                    break;
                case 2:
                    // For model 2, items 0 and 2 give controller address 3, while item 1 and any
                    // other value give 17. For example, after model 2 is picked the model handler
                    // writes 3 and sets cb2V4068 to 0. Picking item 1 then changes the controller
                    // address to 17, and returning to item 0 restores 3.
                    switch (item.Value)
                    {
                        case 0:
                            dev.Data["D1_J1939_ECU_ADDRESS"].Value = 0;
                            dev.Data["D1_J1939_GENSYS_ADDRESS"].Value = 3;
                            break;
                        case 2:
                            dev.Data["D1_J1939_ECU_ADDRESS"].Value = 0;
                            dev.Data["D1_J1939_GENSYS_ADDRESS"].Value = 3;
                            break;
                        case 1:
                        default:
                            dev.Data["D1_J1939_ECU_ADDRESS"].Value = 0;
                            dev.Data["D1_J1939_GENSYS_ADDRESS"].Value = 17;
                            break;
                    }
                    break;
                case 3:
                    dev.Data["D1_J1939_ECU_ADDRESS"].Value = 0;
                    dev.Data["D1_J1939_GENSYS_ADDRESS"].Value = 3;
                    break;
                case 4:
                    dev.Data["D1_J1939_ECU_ADDRESS"].Value = 0;
                    dev.Data["D1_J1939_GENSYS_ADDRESS"].Value = 3;
                    break;
                case 5:
                    dev.Data["D1_J1939_ECU_ADDRESS"].Value = 0;
                    dev.Data["D1_J1939_GENSYS_ADDRESS"].Value = 3;
                    break;
                case 6:
                    dev.Data["D1_J1939_ECU_ADDRESS"].Value = 0;
                    dev.Data["D1_J1939_GENSYS_ADDRESS"].Value = 220;
                    break;
                case 7:
                    dev.Data["D1_J1939_ECU_ADDRESS"].Value = 0;
                    dev.Data["D1_J1939_GENSYS_ADDRESS"].Value = 17;
                    break;
                case 8:
                    dev.Data["D1_J1939_ECU_ADDRESS"].Value = 0;
                    dev.Data["D1_J1939_GENSYS_ADDRESS"].Value = 3;
                    break;
                case 9:
                    dev.Data["D1_J1939_ECU_ADDRESS"].Value = 0;
                    dev.Data["D1_J1939_GENSYS_ADDRESS"].Value = 3;
                    break;
                case 10:
                    switch (item.Value)
                    {
                        // Only ECU type 3 changes model 10's pair, to ECU 0 and controller 234;
                        // all other types use 0x80 and 1.
                        case 3:
                            dev.Data["D1_J1939_ECU_ADDRESS"].Value = 0;
                            dev.Data["D1_J1939_GENSYS_ADDRESS"].Value = 234;
                            break;
                        case 0:
                        case 1:
                        case 2:
                        default:
                            // 0x80 is 128 in decimal, and this is the only case in any handler
                            // that writes a non-zero ECU address.
                            dev.Data["D1_J1939_ECU_ADDRESS"].Value = 0x80;
                            dev.Data["D1_J1939_GENSYS_ADDRESS"].Value = 1;
                            break;
                    }
                    break;
                case 11:
                    dev.Data["D1_J1939_ECU_ADDRESS"].Value = 0;
                    dev.Data["D1_J1939_GENSYS_ADDRESS"].Value = 3;
                    break;
                // Model values outside 0–11 clear both addresses to 0, as model 0 does.
                default:
                    dev.Data["D1_J1939_ECU_ADDRESS"].Value = 0;
                    dev.Data["D1_J1939_GENSYS_ADDRESS"].Value = 0;
                    break;
            }
        }
    }
}
