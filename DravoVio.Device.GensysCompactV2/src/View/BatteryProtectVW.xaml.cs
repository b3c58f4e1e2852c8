/*
 * Code-behind for a battery protection settings page and a converter that turns a breaker control
 * mode number into an image path. When the page loads, it enables or disables the boost threshold
 * controls from the device's stored boost flag. After that, the boost checkbox handlers keep those
 * controls in step. When the page unloads, it hands back to the device data object. A static
 * method builds a printable table from the same variable names, in five fixed groups.
 */
using DravoVio.Device.GensysCompactV2;
using DravoVio.Util;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace DravoVio.Device.GensysCompactV2.View
{
    /// <summary> 頁面071351_Battery_Protect </summary>
    public partial class BatteryProtectVW : LViewGensysCompact
    {
        // 頁面原始輸出值
        private int D1_CT_MAX_VBATT_oldValue, D1_CT_MIN_VBATT_oldValue, D1_CT2_MAX_VBATT_oldValue, D1_CT2_MIN_VBATT_oldValue;

        #region 整理UI用變數
        /// <summary>
        /// All fifteen variables shown on the page, in the same order as groups one to five joined
        /// together, so the two must be edited together.
        /// </summary>
        private static List<string> _pageVars = new List<string>() {
        "D1_LV_MAX_VBATT", 
        "D1_TM_MAX_VBATT", 
        "D1_CT_MAX_VBATT", 
        "D1_LV_MIN_VBATT",
        "D1_TM_MIN_VBATT",        
        "D1_CT_MIN_VBATT",    
        "D1_LV2_MAX_VBATT",
        "D1_TM2_MAX_VBATT",
        "D1_CT2_MAX_VBATT",    
        "D1_LV2_MIN_VBATT",    
        "D1_TM2_MIN_VBATT",    
        "D1_CT2_MIN_VBATT",    
        "D1_CT_BATTERY_BOOST",    
        "D1_LOW_THRESH_BATTERY_BOOST",    
        "D1_HIGH_THRESH_BATTERY_BOOST"};

        /// <summary>
        /// Each group list below is printed under its own section title in GetPrintView, in list
        /// order.
        /// </summary>
        private static List<string> _group1 = new List<string>() {
        "D1_LV_MAX_VBATT", 
        "D1_TM_MAX_VBATT", 
        "D1_CT_MAX_VBATT"};

        private static List<string> _group2 = new List<string>() {
        "D1_LV_MIN_VBATT", 
        "D1_TM_MIN_VBATT", 
        "D1_CT_MIN_VBATT" };

        private static List<string> _group3 = new List<string>() {
        "D1_LV2_MAX_VBATT", 
        "D1_TM2_MAX_VBATT", 
        "D1_CT2_MAX_VBATT" };

        private static List<string> _group4 = new List<string>() {
        "D1_LV2_MIN_VBATT", 
        "D1_TM2_MIN_VBATT", 
        "D1_CT2_MIN_VBATT" };

        private static List<string> _group5 = new List<string>() {        
        "D1_CT_BATTERY_BOOST",    
        "D1_LOW_THRESH_BATTERY_BOOST",    
        "D1_HIGH_THRESH_BATTERY_BOOST" };
        #endregion

        public BatteryProtectVW()
            : base()        
        {         
            InitializeComponent();

            // Loaded and Unloaded can fire more than once if the view is removed and re-added, so
            // the setup below reruns on each load.
            Loaded += BatteryProtectVW_Loaded;
            Unloaded += BatteryProtectVW_Unloaded;
        }

        void BatteryProtectVW_Loaded(object sender, RoutedEventArgs e)
        {
            LDeviceGensysCompact dev = this.DataContext as LDeviceGensysCompact;

            // Only a stored value of exactly 1 enables the threshold controls; 0, 2 or any other
            // number disables them. The eight controls match BatteryBoostChecked and
            // BatteryBoostUnchecked, so the first display agrees with later checkbox clicks.
            if (Convert.ToInt32(dev.Data["D1_CT_BATTERY_BOOST"].Value) == 1)
            {
                this.LOW_THRESH_BATTERY_BOOST_DSP.IsEnabled = true;
                this.LOW_THRESH_BATTERY_BOOST_NUD.IsEnabled = true;
                this.LOW_THRESH_BATTERY_BOOST_UDSP.IsEnabled = true;
                this.LOW_THRESH_BATTERY_BOOST_SL.IsEnabled = true;

                this.HIGH_THRESH_BATTERY_BOOST_DSP.IsEnabled = true;
                this.HIGH_THRESH_BATTERY_BOOST_NUD.IsEnabled = true;
                this.HIGH_THRESH_BATTERY_BOOST_UDSP.IsEnabled = true;
                this.HIGH_THRESH_BATTERY_BOOST_SL.IsEnabled = true;
            }
            else
            {
                this.LOW_THRESH_BATTERY_BOOST_DSP.IsEnabled = false;
                this.LOW_THRESH_BATTERY_BOOST_NUD.IsEnabled = false;
                this.LOW_THRESH_BATTERY_BOOST_UDSP.IsEnabled = false;
                this.LOW_THRESH_BATTERY_BOOST_SL.IsEnabled = false;

                this.HIGH_THRESH_BATTERY_BOOST_DSP.IsEnabled = false;
                this.HIGH_THRESH_BATTERY_BOOST_NUD.IsEnabled = false;
                this.HIGH_THRESH_BATTERY_BOOST_UDSP.IsEnabled = false;
                this.HIGH_THRESH_BATTERY_BOOST_SL.IsEnabled = false;
            }
        }

        void BatteryProtectVW_Unloaded(object sender, RoutedEventArgs e)
        {
            LDeviceGensysCompact dev = this.DataContext as LDeviceGensysCompact;
            // The page's data object is cast to the concrete data type so the method below, which
            // is not reached through the base type here, can be called on leaving the page.
            LDataGensysCompact Data = dev.Data as LDataGensysCompact;

            Data.MAJEngineBatteryProtOutputList();
        }

        #region 列印顯示
        /// <summary>
        /// Returns the shared static list itself rather than a copy, so every caller sees the same
        /// fifteen names.
        /// </summary>
        public static List<string> PageVars
        {
            get
            {
                return _pageVars;
            }
        }

        /// <summary>
        /// Returns null for a missing device instead of an empty table. Otherwise it gives 21 rows:
        /// one page title row, then for each of the five groups a section title row followed by its
        /// three variable rows.
        /// </summary>
        public static DataTable GetPrintView(LDeviceGensysCompact d)
        {
            if (d == null) return null;

            DataTable dt = new DataTable();

            // All four columns hold strings, so values are shown already formatted and units by
            // their label.
            dt.Columns.Add("Name", Type.GetType("System.String"));
            dt.Columns.Add("Display", Type.GetType("System.String"));
            dt.Columns.Add("Value", Type.GetType("System.String"));
            dt.Columns.Add("Unit", Type.GetType("System.String"));

            // The page title row carries "h" in the Display column, which sets it apart from the
            // section title rows, whose Display column is empty. Title rows supply three values
            // for four columns, so Unit is left empty.
            dt.Rows.Add(new object[] { d.Lang["Battery protection"].Value, "h", "" });

            dt.Rows.Add(new object[] { d.Lang["Maximum battery voltage protection"].Value, "", "" });
            foreach (string s in _group1)
            {
                // Each name must resolve to an LVarParameter in the device data, because its
                // number, label, formatted value and unit label fill the four columns.
                LVarParameter vp = d.Data[s] as LVarParameter;
                dt.Rows.Add(new object[] { vp.Num, vp.Label, vp.ValueFormatted, vp.Unit.Label });
            }

            dt.Rows.Add(new object[] { d.Lang["Minimum battery voltage protection"].Value, "", "" });
            foreach (string s in _group2)
            {
                LVarParameter vp = d.Data[s] as LVarParameter;
                dt.Rows.Add(new object[] { vp.Num, vp.Label, vp.ValueFormatted, vp.Unit.Label });
            }

            dt.Rows.Add(new object[] { d.Lang["Maximum battery voltage 2 protection"].Value, "", "" });
            foreach (string s in _group3)
            {
                LVarParameter vp = d.Data[s] as LVarParameter;
                dt.Rows.Add(new object[] { vp.Num, vp.Label, vp.ValueFormatted, vp.Unit.Label });
            }

            dt.Rows.Add(new object[] { d.Lang["Minimum battery voltage 2 protection"].Value, "", "" });
            foreach (string s in _group4)
            {
                LVarParameter vp = d.Data[s] as LVarParameter;
                dt.Rows.Add(new object[] { vp.Num, vp.Label, vp.ValueFormatted, vp.Unit.Label });
            }

            dt.Rows.Add(new object[] { d.Lang["Boost battery"].Value, "", "" });
            foreach (string s in _group5)
            {
                LVarParameter vp = d.Data[s] as LVarParameter;
                dt.Rows.Add(new object[] { vp.Num, vp.Label, vp.ValueFormatted, vp.Unit.Label });
            }

            return dt;
        }
        #endregion


        /// <summary> 選取值為空時還原為前一次的值 </summary>
        private void D1_CT_MAX_VBATT_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {            
            ComboBox cb = sender as ComboBox;
            // A null SelectedValue, for example when the bound value matches no item, is replaced
            // by the last good value. If that value matches an item, the change raises this
            // handler again, and the non-null path then stores the same value.
            if (cb.SelectedValue == null)
            {
                cb.SelectedValue = D1_CT_MAX_VBATT_oldValue;
                return;
            }

            // Stored as an int, so the restore above always sets an int; this relies on the items'
            // selected values converting cleanly with Convert.ToInt32.
            D1_CT_MAX_VBATT_oldValue = Convert.ToInt32(cb.SelectedValue);
        }

        /// <summary>
        /// Same restore-on-null logic as the maximum voltage handler, kept in its own field so each
        /// combo box restores only its own value.
        /// </summary>
        private void D1_CT_MIN_VBATT_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (cb.SelectedValue == null)
            {
                cb.SelectedValue = D1_CT_MIN_VBATT_oldValue;
                return;
            }

            D1_CT_MIN_VBATT_oldValue = Convert.ToInt32(cb.SelectedValue);
        }

        /// <summary>
        /// Same restore-on-null logic for the second maximum voltage combo box.
        /// </summary>
        private void D1_CT2_MAX_VBATT_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (cb.SelectedValue == null)
            {
                cb.SelectedValue = D1_CT2_MAX_VBATT_oldValue;
                return;
            }

            D1_CT2_MAX_VBATT_oldValue = Convert.ToInt32(cb.SelectedValue);
        }

        /// <summary>
        /// Same restore-on-null logic for the second minimum voltage combo box.
        /// </summary>
        private void D1_CT2_MIN_VBATT_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (cb.SelectedValue == null)
            {
                cb.SelectedValue = D1_CT2_MIN_VBATT_oldValue;
                return;
            }

            D1_CT2_MIN_VBATT_oldValue = Convert.ToInt32(cb.SelectedValue);
        }


        /// <summary>
        /// Enables the display, numeric entry, unit display and slider of both the low and high
        /// boost thresholds, the same set the Loaded handler turns on when the flag is 1.
        /// </summary>
        private void BatteryBoostChecked(object sender, RoutedEventArgs e)
        {
            this.LOW_THRESH_BATTERY_BOOST_DSP.IsEnabled = true;
            this.LOW_THRESH_BATTERY_BOOST_NUD.IsEnabled = true;
            this.LOW_THRESH_BATTERY_BOOST_UDSP.IsEnabled = true;
            this.LOW_THRESH_BATTERY_BOOST_SL.IsEnabled = true;

            this.HIGH_THRESH_BATTERY_BOOST_DSP.IsEnabled = true;
            this.HIGH_THRESH_BATTERY_BOOST_NUD.IsEnabled = true;
            this.HIGH_THRESH_BATTERY_BOOST_UDSP.IsEnabled = true;
            this.HIGH_THRESH_BATTERY_BOOST_SL.IsEnabled = true;
        }

        /// <summary>
        /// Disables the same eight controls, matching the Loaded handler's result for any flag
        /// value other than 1.
        /// </summary>
        private void BatteryBoostUnchecked(object sender, RoutedEventArgs e)
        {
            this.LOW_THRESH_BATTERY_BOOST_DSP.IsEnabled = false;
            this.LOW_THRESH_BATTERY_BOOST_NUD.IsEnabled = false;
            this.LOW_THRESH_BATTERY_BOOST_UDSP.IsEnabled = false;
            this.LOW_THRESH_BATTERY_BOOST_SL.IsEnabled = false;

            this.HIGH_THRESH_BATTERY_BOOST_DSP.IsEnabled = false;
            this.HIGH_THRESH_BATTERY_BOOST_NUD.IsEnabled = false;
            this.HIGH_THRESH_BATTERY_BOOST_UDSP.IsEnabled = false;
            this.HIGH_THRESH_BATTERY_BOOST_SL.IsEnabled = false;
        }
    }

    /// <summary> 斷路器控制方式轉圖片路徑 </summary>
    [ValueConversion(typeof(string), typeof(int))]
    public class LBreakerImgPathConverter : IValueConverter
    {
        /// <summary>
        /// The incoming value is turned into an int with Convert.ToInt32, so the string "2" and the
        /// integer 2 both give the CoilOpenPulseClose image. Codes 0 to 5 each map to their own
        /// relative image path.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            int iValue = System.Convert.ToInt32(value);
            String str_path = null;

            switch(iValue)
            {
                case 0:
                    str_path = "../Image/ContactOpenPulseClose.png";
                    break;
                case 1:
                    str_path = "../Image/ContactOpenContactClose.png";
                    break;
                case 2:
                    str_path = "../Image/CoilOpenPulseClose.png";
                    break;
                case 3:
                    str_path = "../Image/CoilOpenContactClose.png";
                    break;
                case 4:
                    str_path = "../Image/PulseOpenPulseClose.png";
                    break;
                case 5:
                    str_path = "../Image/PulseOpenContactClose.png";
                    break;
                // Any code outside 0 to 5, such as 7, falls back to the same image as code 1.
                default:
                    str_path = "../Image/ContactOpenContactClose.png";
                    break;
            }
            
            return str_path;
        }

        /// <summary>
        /// Only one-way bindings work; converting back throws NotSupportedException.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
