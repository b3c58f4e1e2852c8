/*
 * Shows the speed control settings page for the device held in DataContext and builds a printable
 * table of its parameters. On load it shows the pulses configuration panel instead of the default
 * one when any output function variable holds 2341 or 2342. The speed measure combo box switches
 * which of the pole or teeth inputs is enabled. GetPrintView is static, reads only the device it
 * is passed, and lists the common settings group and then the governor control group.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using DravoVio.Device.Gensys2.Define;
using Label = System.Windows.Controls.Label;

namespace DravoVio.Device.Gensys2.View
{
    /// <summary>
    /// Interaction logic for speedsettingvw.xaml
    /// </summary>
    public partial class SpeedSettingVW
    {
        private LDeviceGensys2 dev;
        /// <summary>
        /// Holds the same twelve names as _group1 followed by _group2, in that order. The lists are
        /// separate, so a name added to a group must also be added here to reach PageVars.
        /// </summary>
        private static readonly List<string> _pageVars = new List<string>
        {
            "V1078",
            "V1109",
            "V1106",
            "V1079",
            "V1080",
            "V1081",
            "V1076",
            "V1077",
            "V1598",
            "V1600",
            "V1087",
            "V1075",
        }; 

        public static List<string> PageVars
        {
            get { return _pageVars; }
        }

        private static readonly List<string> _group1 = new List<string>
        {
            "V1078",
            "V1109",
            "V1106",
            "V1079",
            "V1080",
            "V1081",
        }; 

        private static readonly List<string> _group2 = new List<string>
        {
            "V1076",
            "V1077",
            "V1598",
            "V1600",
            "V1087",
            "V1075",
        }; 

        public SpeedSettingVW()
        {
            InitializeComponent();
            Loaded += SpeedSettingVW_Loaded;
        }

        private void SpeedSettingVW_Loaded(object sender, RoutedEventArgs e)
        {
            // DataContext must already hold an LDeviceGensys2, or dev is null and the loop below
            // throws on dev.Data.
            dev = DataContext as LDeviceGensys2;

            // Sets the default panel first so it stays visible when no output matches.
            DefaultConfig.Visibility = Visibility.Visible;
            PulsesConfig.Visibility = Visibility.Hidden;
            // Once a match is found nothing switches back, so one matching output has the same
            // effect as several.
            foreach (var variable in LDataGensys2.ListOutputsFunctions)
                if (Convert.ToInt32(dev.Data[variable].Value) == 2341 ||
                    Convert.ToInt32(dev.Data[variable].Value) == 2342)
                {
                    DefaultConfig.Visibility = Visibility.Hidden;
                    PulsesConfig.Visibility = Visibility.Visible;
                }
        }

        public static DataTable GetPrintView(LDeviceGensys2 d)
        {
            if (d == null) return null;

            DataTable table = new DataTable();
            table.Columns.Add("Name", Type.GetType("System.String"));
            table.Columns.Add("Display", Type.GetType("System.String"));
            table.Columns.Add("Value", Type.GetType("System.String"));
            table.Columns.Add("Unit", Type.GetType("System.String"));

            //Empty line before frame
            for (int u = 0; u < 5; u++ )
            {
                table.Rows.Add(new object[] { "", "", "", "" });
            }

            // The title row has "h" in Display, while the section rows leave it empty.
            table.Rows.Add(new object[] { d.Lang["Speed control settings"].Value, "h", "" });

            table.Rows.Add(new object[] { d.Lang["Speed common settings"].Value, "", "" });
            foreach (string s in _group1)
            {
                // Every name in the groups must be in d.Data as an LVarParameter, or v is null and
                // the next line throws.
                LVarParameter v = d.Data[s] as LVarParameter;
                table.Rows.Add(new object[] { v.Name, v.Label, v.ValueFormatted, v.Unit.Label });
            }
            table.Rows.Add(new object[] { d.Lang["Speed governor control"].Value, "", "" });
            foreach (string s in _group2)
            {
                LVarParameter v = d.Data[s] as LVarParameter;
                table.Rows.Add(new object[] { v.Name, v.Label, v.ValueFormatted, v.Unit.Label });
            }

            return table;
        }

        private void CmbSpeedMeasure_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Index 0 enables teeth and disables pole. Any other index does the reverse, including
            // -1 when nothing is selected.
            if (CmbSpeedMeasure.SelectedIndex == 0)
            {
                nudPole.IsEnabled = false;
                lblPole.IsEnabled = false;
                nudTeeth.IsEnabled = true;
                lblTeeth.IsEnabled = true;
            }
            else
            {
                nudPole.IsEnabled = true;
                lblPole.IsEnabled = true;
                nudTeeth.IsEnabled = false;
                lblTeeth.IsEnabled = false;
            }
        }
    }
}
