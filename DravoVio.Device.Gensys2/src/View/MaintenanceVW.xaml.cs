/*
 * Code-behind for the maintenance page: it lists the variables the page binds, builds a printable
 * DataTable of the maintenance-cycle set points, and asks the device for the cycle meter values
 * when the page loads. The hours set points V1442–V1446 and the days set points V1447–V1451 appear
 * both in the print groups and in the download list. The meter readings V2304–V2313 are requested
 * over SCADA_ONE only when a device is present and bloc_device is false. Every load also clears
 * the ten check boxes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using DravoVio.Device.Gensys2.Define;
using DravoVio.Util;

namespace DravoVio.Device.Gensys2.View
{
    /// <summary>
    /// Interaction logic for MaintenanceVW.xaml
    /// </summary>
    public partial class MaintenanceVW : LViewGensys2
    {
        /// <summary>
        /// Hours set points, printed first by GetPrintView.
        /// </summary>
        private static List<string> _group1 = new List<string>() { "V1442", "V1443", "V1444", "V1445", "V1446" };
        /// <summary>
        /// Days set points, printed after the hours section.
        /// </summary>
        private static List<string> _group2 = new List<string>() { "V1447", "V1448", "V1449", "V1450", "V1451" };
        /// <summary>
        /// Set points and meter readings for both hours and days, sent as one download request when
        /// the page loads.
        /// </summary>
        private static List<string> _cycleMeterVars = new List<string>() 
        { 
            //Maintenance Cycle
            //-Hours
            "V1442", "V1443", "V1444", "V1445", "V1446",  //Set Points 
            "V2304", "V2305", "V2306", "V2307", "V2308",
            //-Days
            "V1447", "V1448", "V1449", "V1450", "V1451",  //Set Points 
            "V2309", "V2310", "V2311", "V2312", "V2313",
        };
        private static List<string> _meterVars = new List<string>() 
        {
            "V2304", "V2305", "V2306", "V2307", "V2308",
            "V2309", "V2310", "V2311", "V2312", "V2313",
        };

        public MaintenanceVW()
        {
            InitializeComponent();
        }

        public static List<string> PageVars
        {
            get
            {
                // A new list is built on every get, so a change made by one caller does not reach
                // other callers. It holds the set points, their L-prefixed labels and V4097–V4106,
                // but not the V2304–V2313 meter readings, which are downloaded on load instead.
                List<string> list = new List<string> {
                    //-Hours
                    "V1442", "V1443", "V1444", "V1445", "V1446",  //Set Points 
                    "L1442", "L1443", "L1444", "L1445", "L1446",  //Labels
                    //-Days
                    "V1447", "V1448", "V1449", "V1450", "V1451",  //Set Points 
                    "L1447", "L1448", "L1449", "L1450", "L1451",  //Labels

                    "V4097", "V4098", "V4099", "V4100", "V4101",
                    "V4102", "V4103", "V4104", "V4105", "V4106",
                };

                return list;
            }
        }

        /// <summary>
        /// The result has 13 rows: a "Maintenance" heading, the hours heading with five set points,
        /// then the days heading with five set points.
        /// </summary>
        public static DataTable GetPrintView(LDeviceGensys2 d)
        {
            LDeviceGensys2 dev = d as LDeviceGensys2;
            if (dev == null)
                return null;

            DataTable dt = new DataTable();
            dt.Columns.Add("Name", Type.GetType("System.String"));
            dt.Columns.Add("Display", Type.GetType("System.String"));
            dt.Columns.Add("Value", Type.GetType("System.String"));
            dt.Columns.Add("Unit", Type.GetType("System.String"));

            dt.Rows.Add(new object[] { dev.Lang["Maintenance"].Value, "h", "" });
            dt.Rows.Add(new object[] { dev.Lang["Maintenance cycle in running hours"].Value, "", "" });
            
            LVarParameter var;
            foreach (string item in _group1)
            {
                // Each name must resolve to an LVarParameter; otherwise the cast gives null and
                // the next line throws.
                var = d.Data[item] as LVarParameter;
                dt.Rows.Add(new object[] { var.Name, var.Label, var.ValueFormatted, var.Unit.Label });
            }
            dt.Rows.Add(new object[] { dev.Lang["Maintenance cycle in running days"].Value, "", "" });
            LVarParameter var2;
            foreach (string item in _group2)
            {
                var2 = d.Data[item] as LVarParameter;
                dt.Rows.Add(new object[] { var2.Name, var2.Label, var2.ValueFormatted, var2.Unit.Label });
            }
            return dt;
        }

        private void LViewGensys2_Loaded(object sender, RoutedEventArgs e)
        {
            LDeviceGensys2 d = this.DataContext as LDeviceGensys2;

            // A null DataContext or a true bloc_device skips the download, but the check boxes are
            // still reset below.
            if ((d != null) && (!d.bloc_device))
            {
                //Scada One commands to fill cycle meter
                d.DownloadData(LCommType.SCADA_ONE, _cycleMeterVars);
            }

            // The boxes are reset on each load, so ticks made earlier do not carry over when the
            // page is shown again.
            CheckBox1.IsChecked = false;
            CheckBox2.IsChecked = false;
            CheckBox3.IsChecked = false;
            CheckBox4.IsChecked = false;
            CheckBox5.IsChecked = false;
            CheckBox6.IsChecked = false;
            CheckBox7.IsChecked = false;
            CheckBox8.IsChecked = false;
            CheckBox9.IsChecked = false;
            CheckBox10.IsChecked = false;
        }
    }
}
