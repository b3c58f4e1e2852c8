/*
 * Drives the control-settings page of a device view: it fills the speed-measure, oil-pressure and
 * water-temperature combo boxes, greys out choices that the device data rules out, and writes the
 * user's picks back into the device data. The Loaded handler runs first and sets dev, which the
 * three SelectionChanged handlers read; called earlier, they would find dev null. Each handler
 * stores the combo box's SelectedIndex, not an option's Value, so the stored number is a position
 * in the item list. The static members list the page's variables and build a four-column DataTable
 * that prints the same variables in four titled groups.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using DravoVio.Widget;
using System.Windows;
using DravoVio.Device;
using System.Data;
using DravoVio.Comm;
using DravoVio.Util;

namespace DravoVio.Device.GensysCompactV2.View
{
    /// <summary>
    /// Interaction logic for ControlSettingVW.xaml
    /// </summary>
    public partial class ControlSettingVW : LViewGensysCompact
    {
        /// <summary>
        /// Combo box entry pairing a label with an option value; the enabled flag lets the Loaded
        /// handler mark an entry as unavailable without removing it, so list positions stay fixed.
        /// </summary>
        public class ComboBoxItemCustom
        {
            public string Text { get; set; }
            public int Value { get; set; }
            public bool IsEnabled { get; set; }
            /// <summary>
            /// Returning Text makes the entry show its label wherever it is turned into a string.
            /// </summary>
            public override string ToString()
            {
                return Text;
            }

            /// <summary>
            /// The two-argument form leaves the entry enabled.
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
        /// Every variable shown on the page, in the same order as _group1 to _group4 joined
        /// together; DeleteVarsFromList filters this list.
        /// </summary>
        private static List<string> _pageVars = new List<string>()
        {
            "D1_TYPE_METER_SPEED",
            "D1_NB_PAIR_POLE",
            "D1_NB_TOOTH",
            "D1_IDLE_SPEED",
            "D1_SPEED_SETPOINT1",
            "D1_SPEED_SETPOINT2",
            "D1_SPEED_OUTPUT_INVERT",
            "D1_SPEED_GAIN",
            "D1_SPEED_OFFSET",
            "D1_SPEED_DROOP_G",
            "D1_WIN_NONACT_PLUS_MINUS_F",
            "D1_PULSE_F_DIVIDER",
            "D1_OIL_PRESSURE_SELECT",
            "D1_WATER_TEMP_SELECT",
        };
        /// <summary>
        /// First print section of GetPrintView, covering the speed measure and setpoint variables.
        /// </summary>
        private static List<string> _group1 = new List<string>()
        {
            "D1_TYPE_METER_SPEED",
            "D1_NB_PAIR_POLE",
            "D1_NB_TOOTH",
            "D1_IDLE_SPEED",
            "D1_SPEED_SETPOINT1",
            "D1_SPEED_SETPOINT2",
        };
        /// <summary>
        /// Second print section, covering the speed output variables.
        /// </summary>
        private static List<string> _group2 = new List<string>()
        {
            "D1_SPEED_OUTPUT_INVERT",
            "D1_SPEED_GAIN",
            "D1_SPEED_OFFSET",
            "D1_SPEED_DROOP_G",
            "D1_WIN_NONACT_PLUS_MINUS_F",
            "D1_PULSE_F_DIVIDER",
        };
        private static List<string> _group3 = new List<string>()
        {
            "D1_OIL_PRESSURE_SELECT",
        };
        private static List<string> _group4 = new List<string>()
        {
            "D1_WATER_TEMP_SELECT",
        };
        /// <summary>
        /// Set only in the Loaded handler; the selection handlers read and write its Data table.
        /// </summary>
        private LDeviceGensysCompact dev;
        /// <summary>
        /// Value-to-label map of the first five SwitchAnalog options. Dictionary.Add throws on a
        /// repeated key, so those five Values must be distinct.
        /// </summary>
        private Dictionary<int, string> items;
        /// <summary>
        /// Value-to-label map of the first three Speed options; those three Values must also be
        /// distinct.
        /// </summary>
        private Dictionary<int, string> itemsSpeed;
        /// <summary>
        /// Constructor
        /// </summary>
        public ControlSettingVW()
        {
            InitializeComponent();
            this.Loaded += new System.Windows.RoutedEventHandler(ControlSettingVW_Loaded);
        }

        private void ControlSettingVW_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // The DataContext must be an LDeviceGensysCompact whose Data is an LDataGensysCompact;
            // otherwise the cast yields null and the next line throws.
            this.dev = this.DataContext as LDeviceGensysCompact;
            var optDict = (this.dev.Data as LDataGensysCompact).Constant.GetOptions();
            LOption speedOption = new LOption();
            //Fill the comboBox Speed with the good options, depending on the DEVICE model
            optDict.TryGetValue("Speed", out speedOption);
            var speedOptionItems = new List<LItem>();
            speedOptionItems = speedOption.Items;
            this.itemsSpeed = new Dictionary<int, string>();
            this.itemsSpeed.Add(speedOptionItems[0].Value, speedOptionItems[0].Label);
            this.itemsSpeed.Add(speedOptionItems[1].Value, speedOptionItems[1].Label);
            this.itemsSpeed.Add(speedOptionItems[2].Value, speedOptionItems[2].Label);
            ComboBoxItemCustom speedItem1 = new ComboBoxItemCustom(speedOptionItems[0].Label, speedOptionItems[0].Value);
            ComboBoxItemCustom speedItem2 = new ComboBoxItemCustom(speedOptionItems[1].Label, speedOptionItems[1].Value);
            ComboBoxItemCustom speedItem3 = new ComboBoxItemCustom(speedOptionItems[2].Label, speedOptionItems[2].Value);

            //Fill the comboboxes Oil and Water with the good options, depending on if the analog are available or not on the DEVICE
            LOption switchAnalogOption = new LOption();
            // The "SwitchAnalog" option must exist and hold at least five items. They become, in
            // order, the entries shared by the oil and water combo boxes.
            optDict.TryGetValue("SwitchAnalog", out switchAnalogOption);
            var switchAnalogOptionItems = new List<LItem>();
            switchAnalogOptionItems = switchAnalogOption.Items;
            this.items = new Dictionary<int, string>();
            this.items.Add(switchAnalogOptionItems[0].Value, switchAnalogOptionItems[0].Label);
            this.items.Add(switchAnalogOptionItems[1].Value, switchAnalogOptionItems[1].Label);
            this.items.Add(switchAnalogOptionItems[2].Value, switchAnalogOptionItems[2].Label);
            this.items.Add(switchAnalogOptionItems[3].Value, switchAnalogOptionItems[3].Label);
            this.items.Add(switchAnalogOptionItems[4].Value, switchAnalogOptionItems[4].Label);
            ComboBoxItemCustom switchAnalogItem1 = new ComboBoxItemCustom(switchAnalogOptionItems[0].Label, switchAnalogOptionItems[0].Value);
            ComboBoxItemCustom switchAnalogItem2 = new ComboBoxItemCustom(switchAnalogOptionItems[1].Label, switchAnalogOptionItems[1].Value);
            ComboBoxItemCustom switchAnalogItem3 = new ComboBoxItemCustom(switchAnalogOptionItems[2].Label, switchAnalogOptionItems[2].Value);
            ComboBoxItemCustom switchAnalogItem4 = new ComboBoxItemCustom(switchAnalogOptionItems[3].Label, switchAnalogOptionItems[3].Value);
            ComboBoxItemCustom switchAnalogItem5 = new ComboBoxItemCustom(switchAnalogOptionItems[4].Label, switchAnalogOptionItems[4].Value);
            // Both combo boxes share this array, so enabling or disabling an entry affects both
            // lists at once.
            object[] allSelect = { switchAnalogItem1, switchAnalogItem2, switchAnalogItem3, switchAnalogItem4, switchAnalogItem5 };
            object[] speedSelect = { speedItem1, speedItem2, speedItem3 };

            speedItem1.IsEnabled = true;
            speedItem2.IsEnabled = true;
            // A measurement-function value above 1 disables the first source entry; 0 or 1 leaves
            // it enabled. The next two checks apply the same rule to the second and third entries.
            if (Convert.ToInt32(this.dev.Data["D1_FCT_MEAS1"].Value) > 1)
            {
                switchAnalogItem1.IsEnabled = false;
            }
            else
            {
                switchAnalogItem1.IsEnabled = true;
            }
            if (Convert.ToInt32(this.dev.Data["D1_FCT_MEAS2"].Value) > 1)
            {
                switchAnalogItem2.IsEnabled = false;
            }
            else
            {
                switchAnalogItem2.IsEnabled = true;
            }
            if (Convert.ToInt32(this.dev.Data["D1_FCT_MEAS3"].Value) > 1)
            {
                switchAnalogItem3.IsEnabled = false;
            }
            else
            {
                switchAnalogItem3.IsEnabled = true;
            }
            // With an engine model of 0, both the fourth source entry and the third speed entry
            // are disabled. The fifth source entry is never disabled.
            if (Convert.ToInt32(this.dev.Data["D1_J1939_ENGINE_MODEL"].Value) == 0)
            {
                switchAnalogItem4.IsEnabled = false;
                speedItem3.IsEnabled = false;
            }
            else
            {
                switchAnalogItem4.IsEnabled = true;
                speedItem3.IsEnabled = true;
            }
            // The stored value is applied as a list position before the items are attached.
            // Example: a stored 2 selects switchAnalogItem3.
            this.CB_Oil.SelectedIndex = Convert.ToInt32(this.dev.Data["D1_OIL_PRESSURE_SELECT"].Value);
            this.CB_Oil.DisplayMemberPath = "Text";
            this.CB_Oil.ItemsSource = allSelect;

            // A stored position that points at a disabled entry is moved to another one. Example:
            // oil stored as 0 with D1_FCT_MEAS1 = 3 disables entry 1, so the selection moves to
            // position 2. Position 4 has no case because its entry is always enabled.
            switch (this.CB_Oil.SelectedIndex)
            {
                case 0:
                    if (!switchAnalogItem1.IsEnabled)
                    {
                        this.CB_Oil.SelectedIndex = 2;
                    }
                    break;
                case 1:
                    if (!switchAnalogItem2.IsEnabled)
                    {
                        this.CB_Oil.SelectedIndex = 0;
                    }
                    break;
                case 2:
                    if (!switchAnalogItem3.IsEnabled)
                    {
                        this.CB_Oil.SelectedIndex = 0;
                    }
                    break;
                case 3:
                    if (!switchAnalogItem4.IsEnabled)
                    {
                        this.CB_Oil.SelectedIndex = 0;
                    }
                    break;
            }


            this.CB_Water.SelectedIndex = Convert.ToInt32(this.dev.Data["D1_WATER_TEMP_SELECT"].Value);
            this.CB_Water.DisplayMemberPath = "Text";
            this.CB_Water.ItemsSource = allSelect;

            // Same correction for water, with different fallbacks: a disabled position 0 moves to
            // 1, a disabled 1 moves to 2, and a disabled 2 or 3 moves to 1.
            switch (this.CB_Water.SelectedIndex)
            {
                case 0:
                    if (!switchAnalogItem1.IsEnabled)
                    {
                        this.CB_Water.SelectedIndex = 1;
                    }
                    break;
                case 1:
                    if (!switchAnalogItem2.IsEnabled)
                    {
                        this.CB_Water.SelectedIndex = 2;
                    }
                    break;
                case 2:
                    if (!switchAnalogItem3.IsEnabled)
                    {
                        this.CB_Water.SelectedIndex = 1;
                    }
                    break;
                case 3:
                    if (!switchAnalogItem4.IsEnabled)
                    {
                        this.CB_Water.SelectedIndex = 1;
                    }
                    break;
            }

            // The stored speed-measure value is likewise used as a position in speedSelect (0, 1
            // or 2).
            this.CmbSpeedMeasure.SelectedIndex = Convert.ToInt32(this.dev.Data["D1_TYPE_METER_SPEED"].Value);
            this.CmbSpeedMeasure.DisplayMemberPath = "Text";
            this.CmbSpeedMeasure.ItemsSource = speedSelect;

            //Without a J1939 engine, the J1939 speed measure can't be used
            if (this.CmbSpeedMeasure.SelectedIndex == 2 && !speedItem3.IsEnabled)
            {
                this.CmbSpeedMeasure.SelectedIndex = 0;
            }

            //Speed control isn't possible on a Mains
            if (this.dev.IsMains)
            {
                // A height of 0 hides the fourth row of ControlSettings_Grid while leaving its
                // controls in place.
                ControlSettings_Grid.RowDefinitions[3].Height = new System.Windows.GridLength(0);
            }

            //These settings are enabled by default
            this.D1_SPEED_OUTPUT_INVERT_DSP.IsEnabled = true;
            // Every speed gain, offset and invert control exists in four parts (label, numeric
            // box, unit, slider, or a checkbox). All parts must be switched together, both here
            // and in the loop below.
            this.D1_SPEED_OUTPUT_INVERT_Checkbox.IsEnabled = true;
            this.D1_SPEED_GAIN_DSP.IsEnabled = true;
            this.D1_SPEED_GAIN_NUD.IsEnabled = true;
            this.D1_SPEED_GAIN_UDSP.IsEnabled = true;
            this.D1_SPEED_GAIN_SL.IsEnabled = true;
            this.D1_SPEED_OFFSET_DSP.IsEnabled = true;
            this.D1_SPEED_OFFSET_NUD.IsEnabled = true;
            this.D1_SPEED_OFFSET_UDSP.IsEnabled = true;
            this.D1_SPEED_OFFSET_SL.IsEnabled = true;


            //These settings are disabled by default
            this.D1_WIN_NONACT_PLUS_MINUS_F_DSP.IsEnabled = false;
            this.D1_WIN_NONACT_PLUS_MINUS_F_NUD.IsEnabled = false;
            this.D1_WIN_NONACT_PLUS_MINUS_F_UDSP.IsEnabled = false;
            this.D1_WIN_NONACT_PLUS_MINUS_F_SL.IsEnabled = false;
            this.D1_PULSE_F_DIVIDER_DSP.IsEnabled = false;
            this.D1_PULSE_F_DIVIDER_NUD.IsEnabled = false;
            this.D1_PULSE_F_DIVIDER_UDSP.IsEnabled = false;
            this.D1_PULSE_F_DIVIDER_SL.IsEnabled = false;

            // If any output function holds 4699 or 4700, the defaults above are swapped: gain,
            // offset and invert are disabled, and the frequency window and pulse divider are
            // enabled. The break stops the search at the first match, since a later output cannot
            // change the result.
            foreach (string s in LDataGensysCompact.ListOutputsFunctions)
            {
                if (Convert.ToInt32(this.dev.Data[s].Value) == 4699 || Convert.ToInt32(this.dev.Data[s].Value) == 4700)
                {
                    this.D1_SPEED_OUTPUT_INVERT_DSP.IsEnabled = false;
                    this.D1_SPEED_OUTPUT_INVERT_Checkbox.IsEnabled = false;
                    this.D1_SPEED_GAIN_DSP.IsEnabled = false;
                    this.D1_SPEED_GAIN_NUD.IsEnabled = false;
                    this.D1_SPEED_GAIN_UDSP.IsEnabled = false;
                    this.D1_SPEED_GAIN_SL.IsEnabled = false;
                    this.D1_SPEED_OFFSET_DSP.IsEnabled = false;
                    this.D1_SPEED_OFFSET_NUD.IsEnabled = false;
                    this.D1_SPEED_OFFSET_UDSP.IsEnabled = false;
                    this.D1_SPEED_OFFSET_SL.IsEnabled = false;
                    this.D1_WIN_NONACT_PLUS_MINUS_F_DSP.IsEnabled = true;
                    this.D1_WIN_NONACT_PLUS_MINUS_F_NUD.IsEnabled = true;
                    this.D1_WIN_NONACT_PLUS_MINUS_F_UDSP.IsEnabled = true;
                    this.D1_WIN_NONACT_PLUS_MINUS_F_SL.IsEnabled = true;
                    this.D1_PULSE_F_DIVIDER_DSP.IsEnabled = true;
                    this.D1_PULSE_F_DIVIDER_NUD.IsEnabled = true;
                    this.D1_PULSE_F_DIVIDER_UDSP.IsEnabled = true;
                    this.D1_PULSE_F_DIVIDER_SL.IsEnabled = true;
                    break;
                }
            }
        }

        /// <summary>
        /// Keeps D1_TYPE_METER_SPEED and the tooth-count controls in step with the speed-measure
        /// choice.
        /// </summary>
        private void CmbSpeedMeasure_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            //If a binding update from DB, won't normally happen, the value displayed by CmbSpeedMeasure is always set from the Data Table on the device
            if (this.CmbSpeedMeasure.SelectedIndex == -1)
            {
                // Assigning SelectedIndex here can raise SelectionChanged again; that second call
                // then takes the else branch and writes the same value back.
                this.CmbSpeedMeasure.SelectedIndex = Convert.ToInt32(this.dev.Data["D1_TYPE_METER_SPEED"].Value);
            }
            else
            {
                this.dev.Data["D1_TYPE_METER_SPEED"].Value = this.CmbSpeedMeasure.SelectedIndex;
            }

            // The tooth count is editable only for position 0. Positions 1 and 2, the J1939 entry,
            // both disable it.
            if (this.CmbSpeedMeasure.SelectedIndex == 0)
            {
                this.nudTeeth.IsEnabled = true;
                this.lblTeeth.IsEnabled = true;
            }
            else if (this.CmbSpeedMeasure.SelectedIndex == 1)
            {
                this.nudTeeth.IsEnabled = false;
                this.lblTeeth.IsEnabled = false;
            }
            else
            {
                this.nudTeeth.IsEnabled = false;
                this.lblTeeth.IsEnabled = false;
            }
        }

        /// <summary>
        /// Stores the oil source position, then tells the device which variable supplies oil
        /// pressure.
        /// </summary>
        private void OIL_PRESSURE_SELECT_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            //If a binding update from DB, won't normally happen, the value displayed by CB_Oil is always set from the Data Table on the device
            if (this.CB_Oil.SelectedIndex == -1)
            {
                this.CB_Oil.SelectedIndex = Convert.ToInt32(this.dev.Data["D1_OIL_PRESSURE_SELECT"].Value);
            }
            else
            {
                this.dev.Data["D1_OIL_PRESSURE_SELECT"].Value = this.CB_Oil.SelectedIndex;
            }

            // Positions 0–2 select D1_AN_MEASURE1–3 and position 3 selects the J1939 oil pressure.
            // Any other index, for example 4 for the fifth entry, falls back to D1_AN_MEASURE1.
            switch (this.CB_Oil.SelectedIndex)
            {
                case 0:
                    this.dev.SetOilPressureVarAffected("D1_AN_MEASURE1");
                    break;
                case 1:
                    this.dev.SetOilPressureVarAffected("D1_AN_MEASURE2");
                    break;
                case 2:
                    this.dev.SetOilPressureVarAffected("D1_AN_MEASURE3");
                    break;
                case 3:
                    this.dev.SetOilPressureVarAffected("D1_J1939_OIL_PRESSURE");
                    break;
                default:
                    this.dev.SetOilPressureVarAffected("D1_AN_MEASURE1");
                    break;
            }
        }

        /// <summary>
        /// Same flow as the oil handler, but for D1_WATER_TEMP_SELECT and SetWaterTempVarAffected.
        /// </summary>
        private void WATER_TEMP_SELECT_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            //If a binding update from DB, won't normally happen, the value displayed by CB_Water is always set from the Data Table on the device
            if (this.CB_Water.SelectedIndex == -1)
            {
                this.CB_Water.SelectedIndex = Convert.ToInt32(this.dev.Data["D1_WATER_TEMP_SELECT"].Value);
            }
            else
            {
                this.dev.Data["D1_WATER_TEMP_SELECT"].Value = this.CB_Water.SelectedIndex;
            }

            // Positions 0–3 map as in the oil handler, using the J1939 water temperature for 3.
            // Any other index, such as 4, falls back to D1_AN_MEASURE2 rather than D1_AN_MEASURE1.
            switch (this.CB_Water.SelectedIndex)
            {
                case 0:
                    this.dev.SetWaterTempVarAffected("D1_AN_MEASURE1");
                    break;
                case 1:
                    this.dev.SetWaterTempVarAffected("D1_AN_MEASURE2");
                    break;
                case 2:
                    this.dev.SetWaterTempVarAffected("D1_AN_MEASURE3");
                    break;
                case 3:
                    this.dev.SetWaterTempVarAffected("D1_J1939_WATER_TEMP");
                    break;
                default:
                    this.dev.SetWaterTempVarAffected("D1_AN_MEASURE2");
                    break;
            }
        }

        /// <summary>
        /// Returns the shared static list itself, so a caller that changes it changes it for every
        /// user of the class.
        /// </summary>
        public static List<string> PageVars
        {
            get { return _pageVars; }
        }
        
        /// <summary>
        /// Delete in the List all component name which are not in the Datatable
        /// UI create for the machine won't have all data if the firmware version is the old one
        /// </summary>
        public static List<string> DeleteVarsFromList(LDataGensysCompact data)
        {
            // A new list is built, so _pageVars is left unchanged. Names are kept in page order;
            // example: if data lacks D1_PULSE_F_DIVIDER, the result has 13 of the 14 names.
            List<string> _pageVarsContent = new List<string>();
            foreach (string s in _pageVars)
            {
                if (data[s] != null)
                {
                    _pageVarsContent.Add(s);
                }
            }
            return _pageVarsContent;
        }

        /// <summary>
        /// Builds the table printed for this page
        /// </summary>
        public static DataTable GetPrintView(LDeviceGensysCompact d)
        {
            // With no device, no table is built and the caller receives null.
            if (d == null) return null;
            DataTable table = new DataTable();
            table.Columns.Add("Name", Type.GetType("System.String"));
            table.Columns.Add("Display", Type.GetType("System.String"));
            table.Columns.Add("Value", Type.GetType("System.String"));
            table.Columns.Add("Unit", Type.GetType("System.String"));
            // Five empty rows come first, ahead of the page title row.
            for (int i = 0; i < 5; i++)
            {
                table.Rows.Add(new object[] { "", "", "", "" });
            }

            // The title row puts "h" in the Display column. Title and section rows pass three
            // values, so their Unit cell is left empty.
            table.Rows.Add(new object[] { d.Lang["Control settings"].Value, "h", "" });
            table.Rows.Add(new object[] { d.Lang["Speed common settings"].Value, "", "" });
            foreach (var item in _group1)
            {
                // Variables missing from the data table are skipped. Each variable that is present
                // must be an LVarParameter with a Unit, because its number, label, formatted value
                // and unit label fill the row.
                if (d.Data[item] != null)
                {
                    LVarParameter varUI = d.Data[item] as LVarParameter;
                    table.Rows.Add(new object[] { varUI.Num, varUI.Label, varUI.ValueFormatted, varUI.Unit.Label });
                }
            }
            table.Rows.Add(new object[] { d.Lang["Speed governor control"].Value, "", "" });
            foreach (var item in _group2)
            {
                if (d.Data[item] != null)
                {
                    LVarParameter varUI = d.Data[item] as LVarParameter;
                    table.Rows.Add(new object[] { varUI.Num, varUI.Label, varUI.ValueFormatted, varUI.Unit.Label });
                }
            }
            // The last two sections each print a single variable: the oil-pressure source and then
            // the water-temperature source.
            table.Rows.Add(new object[] { d.Lang["Oil pressure monitoring"].Value, "", "" });
            foreach (var item in _group3)
            {
                if (d.Data[item] != null)
                {
                    LVarParameter varUI = d.Data[item] as LVarParameter;
                    table.Rows.Add(new object[] { varUI.Num, varUI.Label, varUI.ValueFormatted, varUI.Unit.Label });
                }
            }
            table.Rows.Add(new object[] { d.Lang["Water temperature monitoring"].Value, "", "" });
            foreach (var item in _group4)
            {
                if (d.Data[item] != null)
                {
                    LVarParameter varUI = d.Data[item] as LVarParameter;
                    table.Rows.Add(new object[] { varUI.Num, varUI.Label, varUI.ValueFormatted, varUI.Unit.Label });
                }
            }
            return table;
        }
    }
}
