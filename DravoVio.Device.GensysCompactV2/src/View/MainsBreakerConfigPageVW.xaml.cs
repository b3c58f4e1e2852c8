/*
 * Code-behind for the mains breaker page, together with two converters used for its display. The
 * page exposes the three parameter names it shows. LMainsBreakerImgPathConverter maps the numeric
 * breaker control mode to a relative image path for the wiring picture. LOptionStatusConverter
 * registers 0 as "Off" and sets NotFound to "On".
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Forms;

    // Ajout de l'import
using DravoVio;
using System.Resources;
using DravoVio.Util;

namespace DravoVio.Device.GensysCompactV2.View
{
    /// <summary>
    /// Mains breaker page (MAINS): its control mode, shown with its wiring picture, and the
    /// opening delay and action.
    /// </summary>
    public partial class MainsBreakerConfigPageVW : LViewGensysCompact
    {
        /// <summary>
        /// Names of the parameters shown on this page: control mode, opening delay and opening
        /// action.
        /// </summary>
        private static List<string> _pageVars = new List<string>() { "D1_MAINS_BREAKER_CTRL", "D1_TM_MAINS_BREAKER_OPENING", "D1_CT_MAINS_BREAKER_OPENING" };

        public MainsBreakerConfigPageVW()
        {
            InitializeComponent();
        }

        public static List<string> PageVars { get { return _pageVars; } }
    }

    // Converter for combobox image display in Mains Breaker Config Page
    [ValueConversion(typeof(string), typeof(int))]
    public class LMainsBreakerImgPathConverter : IValueConverter
    {
        /// <summary>
        /// System.Convert.ToInt32 turns null into 0, so a missing value shows the case 0 picture. A
        /// numeric string such as "3" selects CoilOpenContactClose, and a non-numeric string
        /// throws.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            //we received the value selected

            int myValue = System.Convert.ToInt32(value);
            string myPath = null;

            switch (myValue)
            {
                case 0:
                    myPath = "../Image/ContactOpenPulseClose.png";
                    break;
                case 1:
                    myPath = "../Image/ContactOpenContactClose.png"; 
                    break;
                case 2:
                    myPath = "../Image/CoilOpenPulseClose.png";
                    break;
                case 3:
                    myPath = "../Image/CoilOpenContactClose.png";
                    break;
                case 4:
                    myPath = "../Image/PulseOpenPulseClose.png";
                    break;
                case 5:
                    myPath = "../Image/PulseOpenContactClose.png";
                    break;
                // Any value outside 0 to 5 falls back to the same picture as case 1.
                default:
                    myPath = "../Image/ContactOpenContactClose.png";
                    break;
            }

            return myPath;
        }

        /// <summary>
        /// Only usable in one-way bindings, because converting back always throws.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
    /// <summary>
    /// Converter for Value Option Status
    /// </summary>
    internal class LOptionStatusConverter : DravoVio.Util.LNumberStringConverter
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public LOptionStatusConverter()
        {
            // Registers 0 as "Off" and sets NotFound to "On".
            Add(0, "Off");
            NotFound = "On";
        }
    }
}
