/*
 * Code-behind for a control-settings view that connects combo boxes and numeric editors to a
 * device's stored parameters and produces a printable table of the same parameters. When the view
 * loads, it takes the device from DataContext, builds combo items from the device's "Speed" and
 * "SwitchAnalog" options, and enables or disables each item from other stored values. It then
 * restores each selection from the stored value, moving it off an item that is disabled. Each
 * SelectionChanged handler writes the chosen index back into dev.Data and updates which pole,
 * teeth and measurement variables are active.
 */
using DravoVio.Device.GensysCompactV1.Data;
using System;
using System.Collections.Generic;
using System.Data;
using DravoVio.Util;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace DravoVio.Device.GensysCompactV1.View
{
    /// <summary>
    /// Interaction logic for ControlSettingVW.xaml
    /// </summary>
    public partial class ControlSettingVW : LViewGensysCompact
    {
        /// <summary>
        /// Every parameter that this page edits: the four print groups below joined in the same
        /// order, 14 names in total.
        /// </summary>
        private static List<string> _pageVars = new List<string>()
        {
            "D1_TYPE_METER_SPEED",
            "D1_NB_PAIR_POLE",
            "D1_NB_TOOTH",
            "D1_IDLE_SPEED",
            "D1_IDLE_SPEED_SELECT",
            "D1_SPEED_SETPOINT1",
            "D1_SPEED_SETPOINT2",
            "D1_SPEED_GAIN",
            "D1_SPEED_OFFSET",
            "D1_SPEED_DROOP_G",
            "D1_WIN_NONACT_PLUS_MINUS_F",
            "D1_TM_PULSE_PLUS_MINUS_F",
            "D1_OIL_PRESSURE_SELECT",
            "D1_WATER_TEMP_SELECT"
        };

        /// <summary>
        /// Print groups used by GetPrintView, each written under its own heading; together they
        /// hold exactly the names in _pageVars.
        /// </summary>
        private static List<string> _group1 = new List<string>()
        { 
            "D1_TYPE_METER_SPEED", 
            "D1_NB_PAIR_POLE", 
            "D1_NB_TOOTH", 
            "D1_IDLE_SPEED", 
            "D1_IDLE_SPEED_SELECT", 
            "D1_SPEED_SETPOINT1", 
            "D1_SPEED_SETPOINT2"
        };

        private static List<string> _group2 = new List<string>()
        {
            "D1_SPEED_GAIN", 
            "D1_SPEED_OFFSET", 
            "D1_SPEED_DROOP_G", 
            "D1_WIN_NONACT_PLUS_MINUS_F", 
            "D1_TM_PULSE_PLUS_MINUS_F"
        };

        private static List<string> _group3 = new List<string>()
        {
            "D1_OIL_PRESSURE_SELECT"
        };

        private static List<string> _group4 = new List<string>()
        {
            "D1_WATER_TEMP_SELECT"
        };

        /// <summary>
        /// Returns the shared static list itself, not a copy, so a caller that changes it also
        /// changes what DeleteVarsFromList iterates.
        /// </summary>
        public static List<string> PageVars
        {
            get { return _pageVars; }
        }

        /// <summary>
        /// Set from DataContext in the Loaded handler; all the selection handlers read and write
        /// device values through this field.
        /// </summary>
        private LDeviceGensysCompact dev;

        /// <summary>
        /// Maps each "SwitchAnalog" option value to its label; filled in the Loaded handler.
        /// </summary>
        Dictionary<int, string> items;

        /// <summary>
        /// Maps each "Speed" option value to its label; filled in the Loaded handler.
        /// </summary>
        Dictionary<int, string> itemsSpeed;

        public ControlSettingVW()
        {
            this.InitializeComponent();
            // Setup waits for Loaded because DataContext, which supplies the device, is read there
            // and not in the constructor.
            Loaded += ControlSettingVW_Loaded;
        }

        /// <summary>
        /// Builds the combo items, restores the stored selections and then sets which
        /// speed-governor editors are enabled. Speed items are created before any selection is
        /// restored, because those steps depend on the items' IsEnabled values.
        /// </summary>
        private void ControlSettingVW_Loaded(object sender, RoutedEventArgs e)
        {
            dev = DataContext as LDeviceGensysCompact;

            // The cast assumes DataContext is an LDeviceGensysCompact whose Data is an
            // LDataGensysCompact; if either cast yields null, this line throws
            // NullReferenceException.
            Dictionary<string, LOption> option_dict = ((DataContext as LDeviceGensysCompact).Data as LDataGensysCompact).Constant.GetOptions();

            LOption option_Speed = new LOption();

            // When the "Speed" key is absent, TryGetValue sets option_Speed to null, and reading
            // its Items on the next lines then throws.
            option_dict.TryGetValue("Speed", out option_Speed);

            List<LItem> item_Speed = new List<LItem>();

            item_Speed = option_Speed.Items;

            itemsSpeed = new Dictionary<int, string>();

            // Requires at least three "Speed" items with distinct values; a fourth item is
            // ignored, and a repeated Value makes Dictionary.Add throw ArgumentException.
            itemsSpeed.Add(item_Speed[0].Value, item_Speed[0].Label);

            itemsSpeed.Add(item_Speed[1].Value, item_Speed[1].Label);

            itemsSpeed.Add(item_Speed[2].Value, item_Speed[2].Label);

            // Each combo item carries a label and a value; DisplayMemberPath "Text" below makes
            // the combo show its label.
            ComboBoxItemCustom cbi_Speed_meter = new ComboBoxItemCustom(item_Speed[0].Label, item_Speed[0].Value);

            ComboBoxItemCustom cbi_Speed_flying_0 = new ComboBoxItemCustom(item_Speed[1].Label, item_Speed[1].Value);

            ComboBoxItemCustom cbi_Speed_j1939 = new ComboBoxItemCustom(item_Speed[2].Label, item_Speed[2].Value);

            LOption option_AnCtrl = new LOption();

            option_dict.TryGetValue("SwitchAnalog", out option_AnCtrl);

            List<LItem> item_AnCtrl = new List<LItem>();

            item_AnCtrl = option_AnCtrl.Items;

            items = new Dictionary<int, string>();

            // Requires at least four "SwitchAnalog" items with distinct values.
            items.Add(item_AnCtrl[0].Value, item_AnCtrl[0].Label);

            items.Add(item_AnCtrl[1].Value, item_AnCtrl[1].Label);

            items.Add(item_AnCtrl[2].Value, item_AnCtrl[2].Label);

            items.Add(item_AnCtrl[3].Value, item_AnCtrl[3].Label);

            ComboBoxItemCustom cbi_anCtrl_an_0 = new ComboBoxItemCustom(item_AnCtrl[0].Label, item_AnCtrl[0].Value);

            ComboBoxItemCustom cbi_anCtrl_an_1 = new ComboBoxItemCustom(item_AnCtrl[1].Label, item_AnCtrl[1].Value);

            ComboBoxItemCustom cbi_anCtrl_an_2 = new ComboBoxItemCustom(item_AnCtrl[2].Label, item_AnCtrl[2].Value);

            ComboBoxItemCustom cbi_anCtrl_j1939 = new ComboBoxItemCustom(item_AnCtrl[3].Label, item_AnCtrl[3].Value);

            // List position is what gets stored, because the handlers write SelectedIndex straight
            // into dev.Data. Position 0 is the first option item, position 3 the fourth.
            List<object> cbi_anCtrl = new List<object>()
            {
                cbi_anCtrl_an_0,
                cbi_anCtrl_an_1,
                cbi_anCtrl_an_2,
                cbi_anCtrl_j1939
            };

            List<object> cbi_speed = new List<object>()
            { 
                cbi_Speed_meter, 
                cbi_Speed_flying_0, 
                cbi_Speed_j1939
            };

            // Configure man dang chay an
            cbi_Speed_meter.IsEnabled = true;

            cbi_Speed_flying_0.IsEnabled = true;

            // Bat chon AN1 cho Oil
            if (Convert.ToInt32(dev.Data["D1_FCT_MEAS1"].Value) > 1)
            {
                // An analog input whose D1_FCT_MEASn value is above 1 cannot be chosen as a
                // source. For example, a value of 2 disables the item, while 0 or 1 leaves it
                // enabled.
                cbi_anCtrl_an_0.IsEnabled = false;
            }
            else
            {
                cbi_anCtrl_an_0.IsEnabled = true;
            }

            // Bat chon AN2 cho Oil
            if (Convert.ToInt32(dev.Data["D1_FCT_MEAS2"].Value) > 1)
            {
                cbi_anCtrl_an_1.IsEnabled = false;
            }
            else
            {
                cbi_anCtrl_an_1.IsEnabled = true;
            }

            // Bat chon AN3 cho Oil
            if (Convert.ToInt32(dev.Data["D1_FCT_MEAS3"].Value) > 1)
            {
                cbi_anCtrl_an_2.IsEnabled = false;
            }
            else
            {
                cbi_anCtrl_an_2.IsEnabled = true;
            }

            // Bat chon J1939
            if (Convert.ToInt32(dev.Data["D1_J1939_ENGINE_MODEL"].Value) == 0)
            {
                // An engine model of 0 disables the J1939 item in both the analog-source list and
                // the speed list; any other value enables both.
                cbi_anCtrl_j1939.IsEnabled = false;

                cbi_Speed_j1939.IsEnabled = false;
            }
            else
            {
                cbi_anCtrl_j1939.IsEnabled = true;

                cbi_Speed_j1939.IsEnabled = true;
            }

            // Restores the oil selection from the stored index before the items are attached.
            CB_Oil.SelectedIndex = Convert.ToInt32(dev.Data["D1_OIL_PRESSURE_SELECT"].Value);

            CB_Oil.DisplayMemberPath = "Text";

            // The same list instance feeds both CB_Oil and CB_Water, so enabling or disabling an
            // item here affects both combos.
            CB_Oil.ItemsSource = cbi_anCtrl;

            // Moves a stored selection off a disabled item. A disabled first input falls back to
            // the third input; a disabled second, third or J1939 item falls back to the first
            // input. Changing SelectedIndex raises the handler, which stores the new index.
            switch (CB_Oil.SelectedIndex)
            {
                case (int)OilPressure.PressureFromMeas1:
                    if (cbi_anCtrl_an_0.IsEnabled == false)
                    {
                        CB_Oil.SelectedIndex = (int)OilPressure.PressureFromMeas3;
                    }
                    break;
                case (int)OilPressure.PressureFromMeas2:
                    if (cbi_anCtrl_an_1.IsEnabled == false)
                    {
                        CB_Oil.SelectedIndex = (int)OilPressure.PressureFromMeas1;
                    }
                    break;
                case (int)OilPressure.PressureFromMeas3:
                    if (cbi_anCtrl_an_2.IsEnabled == false)
                    {
                        CB_Oil.SelectedIndex = (int)OilPressure.PressureFromMeas1;
                    }
                    break;
                case (int)OilPressure.PressureFromMeas4:
                    if (cbi_anCtrl_j1939.IsEnabled == false)
                    {
                        CB_Oil.SelectedIndex = (int)OilPressure.PressureFromMeas1;
                    }
                    break;
                default:
                    break;
            }

            CB_Water.SelectedIndex = Convert.ToInt32(dev.Data["D1_WATER_TEMP_SELECT"].Value);

            CB_Water.DisplayMemberPath = "Text";

            CB_Water.ItemsSource = cbi_anCtrl;

            // Same fallback as for oil, except that a disabled first input moves to the second
            // input, and a disabled third or J1939 item also moves to the second input.
            switch (CB_Water.SelectedIndex)
            {
                case (int)WaterTemperature.TempFromMeas1:
                    if (cbi_anCtrl_an_0.IsEnabled == false)
                    {
                        CB_Water.SelectedIndex = (int)WaterTemperature.TempFromMeas2;
                    }
                    break;
                case (int)WaterTemperature.TempFromMeas2:
                    if (cbi_anCtrl_an_1.IsEnabled == false)
                    {
                        CB_Water.SelectedIndex = (int)WaterTemperature.TempFromMeas3;
                    }
                    break;
                case (int)WaterTemperature.TempFromMeas3:
                    if (cbi_anCtrl_an_2.IsEnabled == false)
                    {
                        CB_Water.SelectedIndex = (int)WaterTemperature.TempFromMeas2;
                    }
                    break;
                case (int)WaterTemperature.TempFromMeas4:
                    if (cbi_anCtrl_j1939.IsEnabled == false)
                    {
                        CB_Water.SelectedIndex = (int)WaterTemperature.TempFromMeas2;
                    }
                    break;
                default:
                    break;
            }

            CmbSpeedMeasure.SelectedIndex = Convert.ToInt32(dev.Data["D1_TYPE_METER_SPEED"].Value);

            CmbSpeedMeasure.DisplayMemberPath = "Text";

            CmbSpeedMeasure.ItemsSource = cbi_speed;

            // Index 2 is the third speed item, the J1939 one. If the J1939 item is disabled, the
            // selection falls back to Meter.
            if (CmbSpeedMeasure.SelectedIndex == 2 && cbi_Speed_j1939.IsEnabled == false)
            {
                CmbSpeedMeasure.SelectedIndex = (int)SpeedMeasureOption.Meter;
            }

            if (dev.IsMains==true)
            {
                // A device in mains mode hides the third row of the grid by giving it a height of
                // zero.
                ControlSettings_Grid.RowDefinitions[2].Height = new GridLength(0);
            }

            // Defaults: gain and offset editors enabled, window and pulse editors disabled. These
            // stand unless the loop below finds an output set to speed up or speed down.
            D1_SPEED_GAIN_DSP.IsEnabled = true;
            D1_SPEED_GAIN_NUD.IsEnabled = true;
            D1_SPEED_GAIN_UDSP.IsEnabled = true;
            D1_SPEED_GAIN_SL.IsEnabled = true;

            D1_SPEED_OFFSET_DSP.IsEnabled = true;
            D1_SPEED_OFFSET_NUD.IsEnabled = true;
            D1_SPEED_OFFSET_UDSP.IsEnabled = true;
            D1_SPEED_OFFSET_SL.IsEnabled = true;

            D1_WIN_NONACT_PLUS_MINUS_F_DSP.IsEnabled = false;
            D1_WIN_NONACT_PLUS_MINUS_F_NUD.IsEnabled = false;
            D1_WIN_NONACT_PLUS_MINUS_F_UDSP.IsEnabled = false;
            D1_WIN_NONACT_PLUS_MINUS_F_SL.IsEnabled = false;

            D1_TM_PULSE_PLUS_MINUS_F_DSP.IsEnabled = false;
            D1_TM_PULSE_PLUS_MINUS_F_NUD.IsEnabled = false;
            D1_TM_PULSE_PLUS_MINUS_F_UDSP.IsEnabled = false;
            D1_TM_PULSE_PLUS_MINUS_F_SL.IsEnabled = false;


            //---------------------------
            foreach (string var_name in LDataGensysCompact.ListOutputsFunctions)
            {
                // Neu Output ma dat la SPEED UP(4703) hoac SPEED DOWN(4704) thi vo hieu hoa cac elements liên quan den
                // D1_SPEED_GAIN va D1_SPEED_OFFSET va co hieu hoa cac elements liên quan den 
                // D1_WIN_NONACT_PLUS_MINUS_F  va D1_TM_PULSE_PLUS_MINUS_F 
                if (Convert.ToInt32(dev.Data[var_name].Value) == (int)DigitalOutputID.SpeedUp ||
                    Convert.ToInt32(dev.Data[var_name].Value) == (int)DigitalOutputID.SpeedDwn)
                {
                    // Any one output whose function value equals SpeedUp or SpeedDwn swaps the
                    // defaults, disabling gain and offset and enabling the window and pulse
                    // editors.
                    D1_SPEED_GAIN_DSP.IsEnabled = false;
                    D1_SPEED_GAIN_NUD.IsEnabled = false;
                    D1_SPEED_GAIN_UDSP.IsEnabled = false;
                    D1_SPEED_GAIN_SL.IsEnabled = false;

                    D1_SPEED_OFFSET_DSP.IsEnabled = false;
                    D1_SPEED_OFFSET_NUD.IsEnabled = false;
                    D1_SPEED_OFFSET_UDSP.IsEnabled = false;
                    D1_SPEED_OFFSET_SL.IsEnabled = false;

                    D1_WIN_NONACT_PLUS_MINUS_F_DSP.IsEnabled = true;
                    D1_WIN_NONACT_PLUS_MINUS_F_NUD.IsEnabled = true;
                    D1_WIN_NONACT_PLUS_MINUS_F_UDSP.IsEnabled = true;
                    D1_WIN_NONACT_PLUS_MINUS_F_SL.IsEnabled = true;

                    D1_TM_PULSE_PLUS_MINUS_F_DSP.IsEnabled = true;
                    D1_TM_PULSE_PLUS_MINUS_F_NUD.IsEnabled = true;
                    D1_TM_PULSE_PLUS_MINUS_F_UDSP.IsEnabled = true;
                    D1_TM_PULSE_PLUS_MINUS_F_SL.IsEnabled = true;

                    // The first match is enough, so the remaining outputs are not checked.
                    break;
                }
            }
        }

        /// <summary>
        /// Keeps D1_TYPE_METER_SPEED in step with the combo and enables the pole or teeth editor
        /// that matches the chosen measurement type.
        /// </summary>
        private void CmbSpeedMeasure_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // An index of -1 means nothing is selected. Instead of writing -1, the handler
            // restores the stored value, which raises this handler again with a valid index that
            // then takes the else branch.
            if (CmbSpeedMeasure.SelectedIndex == -1)
            {
                CmbSpeedMeasure.SelectedIndex = Convert.ToInt32(dev.Data["D1_TYPE_METER_SPEED"].Value);
            }
            else
            {
                dev.Data["D1_TYPE_METER_SPEED"].Value = CmbSpeedMeasure.SelectedIndex;
            }

            #region Cau hinh enable cho Pole Number va Tooth Number, neu Meter speed thi enable tooth numnber, con Engine speed thi enable Pole Number
            //cau hinh Pole Number va Tooth Number
            if (CmbSpeedMeasure.SelectedIndex == (int)SpeedMeasureOption.Meter)
            {
                // Meter speed uses the teeth count, so only the teeth editor and its label are
                // enabled.
                this.nudPole.IsEnabled = false;
                this.lblPole.IsEnabled = false;
                this.nudTeeth.IsEnabled = true;
                this.lblTeeth.IsEnabled = true;

            }
            else if(CmbSpeedMeasure.SelectedIndex == (int)SpeedMeasureOption.FlyWheel_0)
            {
                this.nudPole.IsEnabled = true;
                this.lblPole.IsEnabled = true;
                this.nudTeeth.IsEnabled = false;
                this.lblTeeth.IsEnabled = false;
            }
            else
            {
                // Any other choice, such as the J1939 item at index 2, needs neither the pole
                // count nor the teeth count, so both are disabled.
                this.nudPole.IsEnabled = false;
                this.lblPole.IsEnabled = false;
                this.nudTeeth.IsEnabled = false;
                this.lblTeeth.IsEnabled = false;
            }
            #endregion
        }

        /// <summary>
        /// Stores the oil source index and then tells the device which measurement variable now
        /// supplies oil pressure.
        /// </summary>
        private void OIL_PRESSURE_SELECT_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (CB_Oil.SelectedIndex == -1)
            {
                CB_Oil.SelectedIndex = Convert.ToInt32(dev.Data["D1_OIL_PRESSURE_SELECT"].Value);
            }
            else
            {
                dev.Data["D1_OIL_PRESSURE_SELECT"].Value = CB_Oil.SelectedIndex;
            }

            //0- PRESSURE FRON MEAS1
            //1- PRESSURE FRON MEAS2
            //2- PRESSURE FRON MEAS3
            //3- PRESSURE FRON MEAS j1939

            #region Cau hinh bien do ap suat dau tu AN1, AN2, AN3 hoac J1939
            switch (CB_Oil.SelectedIndex)
            {
                // Each index maps to one source variable: the three analog measures in list order
                // and then the J1939 oil pressure.
                case (int)OilPressure.PressureFromMeas1:
                    dev.SetOilPressureVarAffected("D1_AN_MEASURE1");
                    break;
                case (int)OilPressure.PressureFromMeas2:
                    dev.SetOilPressureVarAffected("D1_AN_MEASURE2");
                    break;
                case (int)OilPressure.PressureFromMeas3:
                    dev.SetOilPressureVarAffected("D1_AN_MEASURE3");
                    break;
                case (int)OilPressure.PressureFromMeas4:
                    dev.SetOilPressureVarAffected("D1_J1939_OIL_PRESSURE");
                    break;

                default:
                    // An index outside the listed cases falls back to the first analog measure.
                    dev.SetOilPressureVarAffected("D1_AN_MEASURE1");
                    break;
            }
            #endregion
        }
        /// <summary>
        /// Same pattern as the oil handler, for the water temperature source.
        /// </summary>
        private void WATER_TEMP_SELECT_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (CB_Water.SelectedIndex == -1)
            {
                CB_Water.SelectedIndex = Convert.ToInt32(dev.Data["D1_WATER_TEMP_SELECT"].Value);
            }
            else
            {
                dev.Data["D1_WATER_TEMP_SELECT"].Value = CB_Water.SelectedIndex;
            }

            switch (CB_Water.SelectedIndex)
            {
                case (int)WaterTemperature.TempFromMeas1:
                    dev.SetWaterTempVarAffected("D1_AN_MEASURE1");
                    break;
                case (int)WaterTemperature.TempFromMeas2:
                    dev.SetWaterTempVarAffected("D1_AN_MEASURE2");
                    break;
                case (int)WaterTemperature.TempFromMeas3:
                    dev.SetWaterTempVarAffected("D1_AN_MEASURE3");
                    break;
                case (int)WaterTemperature.TempFromMeas4:
                    dev.SetWaterTempVarAffected("D1_J1939_WATER_TEMP");
                    break;

                default:
                    // An index outside the listed cases falls back to the second analog measure.
                    dev.SetWaterTempVarAffected("D1_AN_MEASURE2");
                    break;
            }
        }

        /// <summary>
        /// Lay tat ca cac var cua page co trong data
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static List<string> DeleteVarsFromList(LDataGensysCompact data)
        {
            // Builds a new list from the page variables that the data defines, keeping _pageVars
            // order. _pageVars itself is not modified, and a name for which data returns null is
            // left out.
            List<string> outputVARs = new List<string>();

            foreach (string var_name in _pageVars)
            {
                if (data[var_name] != null)
                {
                    outputVARs.Add(var_name);
                }
            }

            return outputVARs;
        }

        /// <summary>
        /// Xuat thông tin bảng Control settings
        /// </summary>
        /// <param name="d"></param>
        /// <returns></returns>
        public static DataTable GetPrintView(LDeviceGensysCompact d)
        {
            // A null device gives a null table, not an empty one.
            if (d == null)
            {
                return null;
            }

            DataTable dt = new DataTable();

            // Four string columns: parameter number, label, formatted value and unit.
            dt.Columns.Add("Name", Type.GetType("System.String"));

            dt.Columns.Add("Display", Type.GetType("System.String"));

            dt.Columns.Add("Value", Type.GetType("System.String"));

            dt.Columns.Add("Unit", Type.GetType("System.String"));

            // Five empty rows come first in the output.
            for (int index = 0; index < 5; index++)
            {
                dt.Rows.Add("", "", "", "");
            }
            // The title row puts "h" in the Display column. Rows added with three values, like
            // this one and the headings, leave Unit empty.
            dt.Rows.Add((d.Lang["Control settings"] as LLangItem).Value, "h", "");
            dt.Rows.Add((d.Lang["Speed common settings"] as LLangItem).Value, "", "");

            // A variable the device lacks is skipped, so its heading can stand with no rows under
            // it.
            foreach (string var in _group1)
            {
                if (d.Data[var] != null)
                {
                    LVarParameter paraVar = d.Data[var] as LVarParameter;

                    // The cast assumes each present variable is an LVarParameter with a non-null
                    // Unit; otherwise this line throws.
                    dt.Rows.Add(paraVar.Num, paraVar.Label, paraVar.ValueFormatted, paraVar.Unit.Label);
                }
            }

            dt.Rows.Add((d.Lang["Speed governor control"] as LLangItem).Value, "", "");

            foreach (string var in _group2)
            {
                if (d.Data[var] != null)
                {
                    LVarParameter paraVar = d.Data[var] as LVarParameter;

                    dt.Rows.Add(paraVar.Num, paraVar.Label, paraVar.ValueFormatted, paraVar.Unit.Label);
                }
            }

            dt.Rows.Add((d.Lang["Oil pressure control"] as LLangItem).Value, "", "");

            foreach (string var in _group3)
            {
                if (d.Data[var] != null)
                {
                    LVarParameter paraVar = d.Data[var] as LVarParameter;

                    dt.Rows.Add(paraVar.Num, paraVar.Label, paraVar.ValueFormatted, paraVar.Unit.Label);
                }
            }

            dt.Rows.Add((d.Lang["Water temperature control"] as LLangItem).Value, "", "");

            foreach (string var in _group4)
            {
                if (d.Data[var] != null)
                {
                    LVarParameter paraVar = d.Data[var] as LVarParameter;

                    dt.Rows.Add(paraVar.Num, paraVar.Label, paraVar.ValueFormatted, paraVar.Unit.Label);
                }
            }

            // With every variable present, the table has 24 rows: 5 blank rows, 1 title, 4
            // headings and 7+5+1+1 parameters.
            return dt;
        }
    }
}
