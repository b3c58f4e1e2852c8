/*
 * Shows generator breaker control settings, turns the pulse and coil timing inputs on or off to
 * match the chosen control mode, and prints the settings in two blocks. The mode's numeric value
 * drives both the SelectionChanged handler here and LBreakerImgPathConverter, which picks a
 * diagram image for the same value. For modes 0 to 5, the pulse length inputs are on exactly when
 * the image name contains "Pulse", and the two coil timings are on exactly when it contains
 * "Coil". PageVars and GetPrintView read the same variable names, filtered by what the device's
 * Data holds.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;

namespace DravoVio.Device.Lorrotec2V1.View
{
    /// <summary>
    /// Interaction logic for BreakerSettingVW.xaml
    /// </summary>
    public partial class BreakerSettingVW : LViewLorrotec2
    {
        public BreakerSettingVW()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Reads the selected LItem's Value, not its index. A sender that is not a ComboBox, or an
        /// empty selection, returns before any control changes.
        /// </summary>
        private void GEN_BREAKER_CTRL_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (cb == null) return;
            LItem item = cb.SelectedItem as LItem;
            if (item == null) return;
            // Values outside 0 to 5 match no case, so every control keeps its current enabled
            // state.
            switch (item.Value)
            {
                // Modes 0, 4 and 5 set the same states: pulse inputs on and both coil timings off.
                case 0:
                    nud_PULSE_LENGHT.IsEnabled = true;
                    sl_PULSE_LENGHT.IsEnabled = true;
                    nud_TEMPO_RESET_BOBINE_A_MANQUE.IsEnabled = false;
                    sl_TEMPO_RESET_BOBINE_A_MANQUE.IsEnabled = false;
                    nud_TEMPO_AFTER_BOBINE_A_MANQUE.IsEnabled = false;
                    sl_TEMPO_AFTER_BOBINE_A_MANQUE.IsEnabled = false;
                    break;
                // Mode 1 disables all six inputs.
                case 1:
                    nud_PULSE_LENGHT.IsEnabled = false;
                    sl_PULSE_LENGHT.IsEnabled = false;
                    nud_TEMPO_RESET_BOBINE_A_MANQUE.IsEnabled = false;
                    sl_TEMPO_RESET_BOBINE_A_MANQUE.IsEnabled = false;
                    nud_TEMPO_AFTER_BOBINE_A_MANQUE.IsEnabled = false;
                    sl_TEMPO_AFTER_BOBINE_A_MANQUE.IsEnabled = false;
                    break;
                // Mode 2 is the only mode that enables all six inputs; mode 3 enables the coil
                // timings but not the pulse length.
                case 2:
                    nud_PULSE_LENGHT.IsEnabled = true;
                    sl_PULSE_LENGHT.IsEnabled = true;
                    nud_TEMPO_RESET_BOBINE_A_MANQUE.IsEnabled = true;
                    sl_TEMPO_RESET_BOBINE_A_MANQUE.IsEnabled = true;
                    nud_TEMPO_AFTER_BOBINE_A_MANQUE.IsEnabled = true;
                    sl_TEMPO_AFTER_BOBINE_A_MANQUE.IsEnabled = true;
                    break;
                case 3:
                    nud_PULSE_LENGHT.IsEnabled = false;
                    sl_PULSE_LENGHT.IsEnabled = false;
                    nud_TEMPO_RESET_BOBINE_A_MANQUE.IsEnabled = true;
                    sl_TEMPO_RESET_BOBINE_A_MANQUE.IsEnabled = true;
                    nud_TEMPO_AFTER_BOBINE_A_MANQUE.IsEnabled = true;
                    sl_TEMPO_AFTER_BOBINE_A_MANQUE.IsEnabled = true;
                    break;
                case 4:
                    nud_PULSE_LENGHT.IsEnabled = true;
                    sl_PULSE_LENGHT.IsEnabled = true;
                    nud_TEMPO_RESET_BOBINE_A_MANQUE.IsEnabled = false;
                    sl_TEMPO_RESET_BOBINE_A_MANQUE.IsEnabled = false;
                    nud_TEMPO_AFTER_BOBINE_A_MANQUE.IsEnabled = false;
                    sl_TEMPO_AFTER_BOBINE_A_MANQUE.IsEnabled = false;
                    break;
                case 5:
                    nud_PULSE_LENGHT.IsEnabled = true;
                    sl_PULSE_LENGHT.IsEnabled = true;
                    nud_TEMPO_RESET_BOBINE_A_MANQUE.IsEnabled = false;
                    sl_TEMPO_RESET_BOBINE_A_MANQUE.IsEnabled = false;
                    nud_TEMPO_AFTER_BOBINE_A_MANQUE.IsEnabled = false;
                    sl_TEMPO_AFTER_BOBINE_A_MANQUE.IsEnabled = false;
                    break;
            }
        }
        static readonly List<string> _pageVars = new List<string>() {
                "D1_GEN_BREAKER_CTRL",
                "D1_TPS_ECHEC_BREAK",
                "D1_PULSE_LENGHT",
                "D1_TEMPO_RESET_BOBINE_A_MANQUE",
                "D1_TEMPO_AFTER_BOBINE_A_MANQUE"
        };

        /// <summary>
        /// _group1 and _group2 split _pageVars into the two print blocks, keeping the same order.
        /// </summary>
        static readonly List<string> _group1 = new List<string>() {
                "D1_GEN_BREAKER_CTRL",
                "D1_TPS_ECHEC_BREAK"
        };

        static readonly List<string> _group2 = new List<string>() {
                "D1_PULSE_LENGHT",
                "D1_TEMPO_RESET_BOBINE_A_MANQUE",
                "D1_TEMPO_AFTER_BOBINE_A_MANQUE"
        };

       
        /// <summary>
        /// A fixed relative image path that does not depend on any device value.
        /// </summary>
        public static string BreakerImagePath
        {
            get { return  "../Image/Arrow.png"; }
        }
        
        /// <summary>
        /// Keeps _pageVars order and drops names whose Data lookup is null. For example, a device
        /// lacking both TEMPO names returns three names. A null device returns null.
        /// </summary>
        public static List<string> PageVars(LDeviceLorrotec2 d)
        {
            List<string> g = new List<string>();
            if (d == null) return null;
            foreach (string s in _pageVars)
            {
                if (d.Data[s] != null)
                {
                    g.Add(s);
                }
            }
            return g;
        }

        public static DataTable GetPrintView(LDeviceLorrotec2 d)
        {
            if (d == null) return null;

            //init table
            DataTable tbView = new DataTable();
            tbView.Columns.Add("Name", System.Type.GetType("System.String"));
            tbView.Columns.Add("Display", System.Type.GetType("System.String"));
            tbView.Columns.Add("Value", System.Type.GetType("System.String"));
            tbView.Columns.Add("Unit", System.Type.GetType("System.String"));

            // The first heading row has three values, leaving Unit as DBNull; the second fills all
            // four columns with the block title and empty strings.
            tbView.Rows.Add(new Object[] { d.Lang["Generator breaker"].Value, "h", "" });
            tbView.Rows.Add(new Object[] { d.Lang["Generators breaker control"].Value, "", "", "" });

            foreach (string s in BreakerSettingVW._group1)
            {
                // Only names present in Data get a row; the block heading is written even if none
                // of them are present.
                if(d.Data[s] != null)
                {
                    LVarParameter var = d.Data[s] as LVarParameter;
                    tbView.Rows.Add(new Object[] { var.Num, var.Label, var.ValueFormatted, var.Unit.Label });
                }
            }

            // The pulse block heading sits between the two loops so that its rows land under it.
            tbView.Rows.Add(new Object[] { d.Lang["Settings of pulses"].Value, "", "", "" });

            //fill table
            foreach (string s in BreakerSettingVW._group2)
            {
                if (d.Data[s] != null)
                {
                    LVarParameter var = d.Data[s] as LVarParameter;
                    tbView.Rows.Add(new Object[] { var.Num, var.Label, var.ValueFormatted, var.Unit.Label });
                }
            }
            //return table
            return tbView;
        }
    }

    /// <summary>
    /// Maps a breaker control mode value to the relative path of its diagram image, for use in XAML
    /// bindings.
    /// </summary>
    [ValueConversion(typeof(string), typeof(int))]
    public class LBreakerImgPathConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,System.Globalization.CultureInfo culture)
        {
            // Convert.ToInt32 turns null into 0 and throws on text that is not a number, so a null
            // binding value shows the mode 0 image.
            int i = System.Convert.ToInt32(value);
            string p=null;
            switch (i)
            {
                case 0:
                    p= "../Image/ContactOpenPulseClose.png";
                    break;
                case 1:
                    p= "../Image/ContactOpenContactClose.png";
                    break;
                case 2:
                    p = "../Image/CoilOpenPulseClose.png";
                    break;
                case 3:
                    p = "../Image/CoilOpenContactClose.png";
                    break;
                case 4:
                    p = "../Image/PulseOpenPulseClose.png";
                    break;
                case 5:
                    p = "../Image/PulseOpenContactClose.png";
                    break;
                // Any other number, for example 7 or -1, falls back to the same image as mode 1.
                default:
                    p = "../Image/ContactOpenContactClose.png";
                    break;
            }
            return p;
        }

        /// <summary>
        /// Only one-way binding is supported; a two-way binding that reaches this method throws
        /// NotImplementedException.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
