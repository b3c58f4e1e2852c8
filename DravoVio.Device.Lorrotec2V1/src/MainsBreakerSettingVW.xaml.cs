/*
 * Drives the mains breaker settings page. Choosing the breaker control mode in a combo box enables
 * or disables the pulse length and the two BOBINE_A_MANQUE delay inputs, each a numeric box paired
 * with a slider. Static helpers list which of the five settings the device holds and lay them out
 * in a printable four-column table under two headings. LMainsBreakerImgPathConverter maps the same
 * mode number to a relative image path for display through a binding.
 */
using System.Collections.Generic;
using System.Data;
using System.Windows.Controls;
using System.Windows;
using System;
using System.Windows.Data;

using System.Globalization;

namespace DravoVio.Device.Lorrotec2V1.View
{
    /// <summary>
    /// Interaction logic for MainsBreakerSettingVW.xaml
    /// </summary>
    public partial class MainsBreakerSettingVW : LViewLorrotec2
    {
        /// <summary>
        /// Instance method
        /// </summary>
        public MainsBreakerSettingVW()
        {
            this.InitializeComponent();
        }

        #region event method

        /// <summary>
        /// Event method of under
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event</param>
        private void MAINS_BREAKER_CTRL_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // display block impulsion
            ComboBox cb_mainsbreaker = sender as ComboBox;
            // The handler returns quietly if the sender is not a ComboBox or nothing is selected,
            // leaving every control in its current state.
            if (cb_mainsbreaker == null)
            {
                return;
            }
            LItem item = cb_mainsbreaker.SelectedItem as LItem;
            if (item == null)
            {
                return;
            }

            // The pulse-length pair is enabled for modes 0, 2, 4 and 5, and both delay pairs only
            // for modes 2 and 3. Mode 1 disables all six controls. Any other value leaves them
            // unchanged. For example, mode 3 gives pulse length off and both delays on.
            switch (item.Value)
            {
                /* impulse ouverte fermeture impulse*/
                case 0:
                    // Each numeric box and its slider are switched together, so the two views of
                    // one setting are never in different states.
                    this.nud_PULSE_LENGHT.IsEnabled = true;
                    this.sl_PULSE_LENGHT.IsEnabled = true;
                    this.nud_TEMPO_RESET_BOBINE_A_MANQUE.IsEnabled = false;
                    this.sl_TEMPO_RESET_BOBINE_A_MANQUE.IsEnabled = false;
                    this.nud_TEMPO_AFTER_BOBINE_A_MANQUE.IsEnabled = false;
                    this.sl_TEMPO_AFTER_BOBINE_A_MANQUE.IsEnabled = false;
                    break;

                /* impulse ouverte fermeture contact */
                case 1:
                    this.nud_PULSE_LENGHT.IsEnabled = false;
                    this.sl_PULSE_LENGHT.IsEnabled = false;
                    this.nud_TEMPO_RESET_BOBINE_A_MANQUE.IsEnabled = false;
                    this.sl_TEMPO_RESET_BOBINE_A_MANQUE.IsEnabled = false;
                    this.nud_TEMPO_AFTER_BOBINE_A_MANQUE.IsEnabled = false;
                    this.sl_TEMPO_AFTER_BOBINE_A_MANQUE.IsEnabled = false;
                    break;


                /* bobine ouverte fermeture impulse */
                case 2:
                    this.nud_PULSE_LENGHT.IsEnabled = true;
                    this.sl_PULSE_LENGHT.IsEnabled = true;
                    this.nud_TEMPO_RESET_BOBINE_A_MANQUE.IsEnabled = true;
                    this.sl_TEMPO_RESET_BOBINE_A_MANQUE.IsEnabled = true;
                    this.nud_TEMPO_AFTER_BOBINE_A_MANQUE.IsEnabled = true;
                    this.sl_TEMPO_AFTER_BOBINE_A_MANQUE.IsEnabled = true;
                    break;

                /*bobine ouverte fermeture contact*/
                case 3:
                    this.nud_PULSE_LENGHT.IsEnabled = false;
                    this.sl_PULSE_LENGHT.IsEnabled = false;
                    this.nud_TEMPO_RESET_BOBINE_A_MANQUE.IsEnabled = true;
                    this.sl_TEMPO_RESET_BOBINE_A_MANQUE.IsEnabled = true;
                    this.nud_TEMPO_AFTER_BOBINE_A_MANQUE.IsEnabled = true;
                    this.sl_TEMPO_AFTER_BOBINE_A_MANQUE.IsEnabled = true;
                    break;

                /*impulse ouverte fermeture impulse*/
                case 4:
                    // Mode 4 sets exactly the same states as mode 0.
                    this.nud_PULSE_LENGHT.IsEnabled = true;
                    this.sl_PULSE_LENGHT.IsEnabled = true;
                    this.nud_TEMPO_RESET_BOBINE_A_MANQUE.IsEnabled = false;
                    this.sl_TEMPO_RESET_BOBINE_A_MANQUE.IsEnabled = false;
                    this.nud_TEMPO_AFTER_BOBINE_A_MANQUE.IsEnabled = false;
                    this.sl_TEMPO_AFTER_BOBINE_A_MANQUE.IsEnabled = false;
                    break;

                /* impulse ouverte fermeture contact */
                case 5:
                    // Mode 5 also matches mode 0: pulse length on, both delay pairs off.
                    this.nud_PULSE_LENGHT.IsEnabled = true;
                    this.sl_PULSE_LENGHT.IsEnabled = true;
                    this.nud_TEMPO_RESET_BOBINE_A_MANQUE.IsEnabled = false;
                    this.sl_TEMPO_RESET_BOBINE_A_MANQUE.IsEnabled = false;
                    this.nud_TEMPO_AFTER_BOBINE_A_MANQUE.IsEnabled = false;
                    this.sl_TEMPO_AFTER_BOBINE_A_MANQUE.IsEnabled = false;
                    break;

                default:
                    break;
            }
        }

        #endregion


        #region property

        /// <summary>
        /// Bitmaps used
        /// </summary>
        public static string BreakerImagePath
        {
            get
            {
                // A fixed relative path that does not depend on the mode; the mode-specific
                // picture comes from LMainsBreakerImgPathConverter.
                return "../Image/Arrow.png";
            }
        }

        #endregion


        #region method

        /// <summary>
        /// Variable set used
        /// </summary>
        private static List<string> _pageVars = new List<string> 
        { 
            "D1_MAINS_BREAKER_CTRL", 
            "D1_TPS_ECHEC_BREAK", 
            "D1_PULSE_LENGHT_MAINS", 
            "D1_TEMPO_RESET_BOBINE_A_MANQUE_MAINS",
            "D1_TEMPO_AFTER_BOBINE_A_MANQUE_MAINS"
        };

        /// <summary>
        /// Used in View Group variable
        /// </summary>
        private static List<string> _group1 = new List<string> 
        { 
            "D1_MAINS_BREAKER_CTRL", 
            "D1_TPS_ECHEC_BREAK"
        };
        /// <summary>
        /// _group1 and _group2 split the five _pageVars keys between the two printed sections:
        /// control and failure time first, then the three pulse and delay settings.
        /// </summary>
        private static List<string> _group2 = new List<string> 
        { 
            "D1_PULSE_LENGHT_MAINS", 
            "D1_TEMPO_RESET_BOBINE_A_MANQUE_MAINS",
            "D1_TEMPO_AFTER_BOBINE_A_MANQUE_MAINS"
        };

        /// <summary>
        /// Transfer-only option
        /// </summary>
        /// <param name="d">Device</param>
        /// <returns>Transfer-only option</returns>
        public static List<string> PageVars(LDeviceLorrotec2 d)
        {
            // Keys are kept when d.Data returns non-null for them, in _pageVars order. For
            // example, a device with only the two _group1 keys yields a two-item list.
            List<string> rs = new List<string>();            
            if (d == null)
            {
                // A null device gives null, not an empty list.
                return null;
            }

            foreach (string key in _pageVars)
            {
                if (d.Data[key] != null)
                {
                    rs.Add(key);
                }
            }        
            return rs;
        }

        /// <summary>
        /// It is a method to output to paper.
        /// </summary>
        /// <param name="d">Device</param>
        /// <returns>Display content to output to paper</returns>
        public static DataTable GetPrintView(LDeviceLorrotec2 d)
        {
            // d must not be null: unlike PageVars, this method has no early return, and d.Lang is
            // read before any row is added.
            DataTable x = new DataTable();
            x.Columns.Add("Name", System.Type.GetType("System.String"));
            x.Columns.Add("Display", System.Type.GetType("System.String"));
            x.Columns.Add("Value", System.Type.GetType("System.String"));
            x.Columns.Add("Unit", System.Type.GetType("System.String"));

            // The title row is marked with "h" in Display; the section rows below it leave Display
            // empty.
            x.Rows.Add(d.Lang["Mains breaker"].Value, "h", "");
            x.Rows.Add(d.Lang["Mains breaker control"].Value, "", "", "");
            foreach (string key in _group1)
            {
                // Presence is tested in d.Data before the cast, so a missing key adds no row under
                // its heading.
                if (d.Data[key] != null)
                {
                    LVarParameter var = d.Data[key] as LVarParameter;
                    x.Rows.Add(var.Num, var.Label, var.ValueFormatted, var.Unit.Label);
                }
            }
            x.Rows.Add(d.Lang["Settings of pulses"].Value, "", "", "");
            foreach (string key in _group2)
            {
                if (d.Data[key] != null)
                {
                    LVarParameter var = d.Data[key] as LVarParameter;
                    x.Rows.Add(var.Num, var.Label, var.ValueFormatted, var.Unit.Label);
                }
            }

            return x;
        }

        #endregion
    }

    /// <summary>
    /// Converter mains breaker control bitmap to image class
    /// </summary>
    [ValueConversion(typeof(string), typeof(int))]
    public class LMainsBreakerImgPathConverter : IValueConverter
    {
        /// <summary>
        /// Method of converting the displayed bitmap path
        /// </summary>
        /// <param name="value">Argument value</param>
        /// <param name="targetType">Argument target type</param>
        /// <param name="parameter">Parameter</param>
        /// <param name="culture">Culture</param>
        /// <returns>Image Path</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // System.Convert.ToInt32 turns a null binding value into 0, which picks the first
            // image; a value it cannot convert throws instead.
            int impulsion = System.Convert.ToInt32(value);            
            string path = null;
            switch (impulsion)
            {
                /*impulse ouverte fermeture impulse*/
                case 0:
                    path = @"../Image/ContactOpenPulseClose.png";
                    break;

                /*impulse ouverte fermeture contact*/
                case 1:
                    path = @"../Image/ContactOpenContactClose.png";
                    break;

                /*bobine ouverte fermeture impulse*/
                case 2:
                    path = @"../Image/CoilOpenPulseClose.png";
                    break;

                /*bobine ouverte fermeture contact*/
                case 3:
                    path = @"../Image/CoilOpenContactClose.png";
                    break;

                /*impulse ouverte fermeture impulse*/
                case 4:
                    path = @"../Image/PulseOpenPulseClose.png";
                    break;

                /*impulse ouverte fermeture contact*/
                case 5:
                    path = @"../Image/PulseOpenContactClose.png";
                    break;

                // Any number outside 0 to 5 falls back to the same picture as mode 1.
                default:
                    path = @"../Image/ContactOpenContactClose.png";
                    break;
            }

            // The converter returns the path as a string and leaves loading the image to the
            // binding target.
            return path;
        }

        /// <summary>
        /// Method of getting the bitmap shown
        /// </summary>
        /// <param name="value">Argument value</param>
        /// <param name="targetType">Argument target type</param>
        /// <param name="parameter">Parameter</param>
        /// <param name="culture">Culture</param>
        /// <returns>Not supported</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only one-way bindings work with this converter; any attempt to convert back throws.
            throw new NotSupportedException();
        }
    }
}
