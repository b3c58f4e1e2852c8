/*
 * Shows the timer settings page, asks the device to run MAJStartSequence each time the page loads,
 * and builds a printable table of all seventeen names in PageVars under one title row.
 */
using System.Collections.Generic;
using System.Data;
using System.Windows;

namespace DravoVio.Device.Gensys2.View
{
    /// <summary>
    /// Interaction logic for timersettingvw.xaml
    /// </summary>
    public partial class TimerSettingVW
    {
        private static readonly List<string> _pageVars = new List<string>
        {
            "V1633",
            "V1146",
            "V1145",
            "V1157",
            "V1135",
            "V1136",
            "V1139",
            "V1140",
            "V1141",
            "V1514",
            "V1458",
            "V1142",
            "V1143",
            "V1144",
            "V1085",
            "V1459",
            "V1991",
        }; 

        public static List<string> PageVars
        {
            get { return _pageVars; }
        }

        private LDeviceGensys2 dev;

        public TimerSettingVW()
        {
            InitializeComponent();
            Loaded += TimerSettingVW_Loaded;
        }

        private void TimerSettingVW_Loaded(object sender, RoutedEventArgs e)
        {
            // DataContext must hold an LDeviceGensys2, because dev is used with no null check on
            // the next line.
            dev = this.DataContext as LDeviceGensys2;

            dev.MAJStartSequence();
        }

        public static DataTable GetPrintView(LDeviceGensys2 d)
        {
            if (d == null) return null;

            DataTable table = new DataTable();
            table.Columns.Add("Name", System.Type.GetType("System.String"));
            table.Columns.Add("Display", System.Type.GetType("System.String"));
            table.Columns.Add("Value", System.Type.GetType("System.String"));
            table.Columns.Add("Unit", System.Type.GetType("System.String"));
            // Gives three values for four columns, so the title row has "h" in Display and no
            // Unit.
            table.Rows.Add(new object[]{d.Lang["Timer settings"].Value, "h", ""});

            foreach (string s in PageVars)
            {
                // Every name in PageVars must resolve in d.Data to an LVarParameter, or v is null
                // and the next line throws.
                LVarParameter v = d.Data[s] as LVarParameter;
                table.Rows.Add(new object[] { v.Name, v.Label, v.ValueFormatted, v.Unit.Label });
            }

            return table;
        }
    }
}
