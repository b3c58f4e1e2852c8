/*
 * Backs the breaker settings page and its printout, and supplies a converter that turns a numeric
 * breaker setting into the path of a diagram image. PageVars names two parameters, which
 * GetPrintView lists under a translated heading. BreakerImagePath always returns the same arrow
 * image path.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;

namespace DravoVio.Device.Gensys2.View
{
    /// <summary>
    /// Interaction logic for BreakerSettingVW.xaml
    /// </summary>
    public partial class BreakerSettingVW : LViewGensys2
    {
        #region Constructor
        public BreakerSettingVW()
        {
            InitializeComponent();
        }
        #endregion

        #region Properties
        public string BreakerImagePath
        {
            get
            {
                return "../Image/Arrow.png";
            }
        }

        public static List<string> PageVars
        {
            get
            {
                // A new list is built on each read, in the order the printout lists the rows.
                return new List<string> { "V1993", "V1992"};
            }
        }

        public static DataTable GetPrintView(LDeviceGensys2 d)
        {
            if (d == null)
                return null;

            DataTable tblPrint = new DataTable();

            tblPrint.Columns.Add("Name", System.Type.GetType("System.String"));
            tblPrint.Columns.Add("Display", System.Type.GetType("System.String"));
            tblPrint.Columns.Add("Value", System.Type.GetType("System.String"));
            tblPrint.Columns.Add("Unit", System.Type.GetType("System.String"));

            tblPrint.Rows.Add(new object[] { d.Lang["Breakers settings"].Value, "h", "" });

            LVarParameter vp;

            foreach (string varName in PageVars)
            {
                // Both names must resolve to an LVarParameter, since its fields are read without a
                // check.
                vp = d.Data[varName] as LVarParameter;

                tblPrint.Rows.Add(new object[] { vp.Name, vp.Label, vp.ValueFormatted, vp.Unit.Label });
            }
            return tblPrint;

        }
        #endregion
    }

    /// <summary>
    /// One-way converter for binding a breaker setting to an image path; ConvertBack always throws,
    /// so it cannot serve a two-way binding.
    /// </summary>
    [ValueConversion(typeof(string), typeof(int))]
    public class LBreakerImgPathConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // System.Convert.ToInt32 returns 0 for null, so a missing value shows the case 0
            // image, while a non-numeric string throws a FormatException.
            int sett = System.Convert.ToInt32(value);
            string strPath = null;

            // Settings 0 to 5 each pick one diagram; for example, a value of "3" gives
            // CoilOpenContactClose.png. Any other number, such as 7 or -1, falls back to the same
            // image as setting 1.
            switch (sett)
            {
                case 0:
                    strPath = "../Image/ContactOpenPulseClose.png";
                    break;

                case 1:
                    strPath = "../Image/ContactOpenContactClose.png";
                    break;

                case 2:
                    strPath = "../Image/CoilOpenPulseClose.png";
                    break;

                case 3:
                    strPath = "../Image/CoilOpenContactClose.png";
                    break;

                case 4:
                    strPath = "../Image/PulseOpenPulseClose.png";
                    break;

                case 5:
                    strPath = "../Image/PulseOpenContactClose.png";
                    break;
                default:
                    strPath = "../Image/ContactOpenContactClose.png";
                    break;
            }
            return strPath;
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
