/*
 * Code-behind for the generator settings page. On Loaded it stores the device from DataContext and
 * picks which of two AVR control sections to show, using V0819 and the output function variables.
 * Changing the selection tied to V4037 calls MAJ_kW_Measurements on the device. The static members
 * list the 25 page variables and build a print table in three sections.
 */
namespace DravoVio.Device.Gensys2.View
{
    using System.Collections.Generic;
    using System.Data;
    using System.Windows;
    using System.Windows.Controls;

    public partial class GMSettingVW : LViewGensys2
    {
        public GMSettingVW()
        {
            this.InitializeComponent();
            this.Loaded += new RoutedEventHandler(this.GMSettingVW_Loaded);
        }

        /// <summary>
        /// Assumes DataContext is a device when the page loads; there is no null check before V0819
        /// is read.
        /// </summary>
        private void GMSettingVW_Loaded(object sender, RoutedEventArgs e)
        {
            this.dev = this.DataContext as LDeviceGensys2;

            // With V0819 at 0 the plain AVR section is shown by default; any other value hides
            // both sections.
            if (System.Convert.ToInt16(this.dev.Data["V0819"].Value) == 0)
            {
                this.AVRControlSection.Visibility = Visibility.Visible;
                this.AVRControlPulsesSection.Visibility = Visibility.Collapsed;

                // The loop does not stop at a match, but once any output function equals 2343 or
                // 2344 the pulses section stays shown, since later entries never switch it back.
                foreach (string name in LDataGensys2.ListOutputsFunctions)
                {
                    int use = System.Convert.ToInt32(this.dev.Data[name].Value);
                    if (use == 2343 || use == 2344)
                    {
                        this.AVRControlSection.Visibility = Visibility.Collapsed;
                        this.AVRControlPulsesSection.Visibility = Visibility.Visible;
                    }
                }
            }
            else
            {
                this.AVRControlSection.Visibility = Visibility.Collapsed;
                this.AVRControlPulsesSection.Visibility = Visibility.Collapsed;
            }
        }

        public static List<string> PageVars
        {
            get
            {
                return _pageVars;
            }
        }

        /// <summary>
        /// After the title row, a "Generator" section lists _group1, a "Generator electrical fault"
        /// section lists _group2 and an "AVR control" section lists _group3; null when d is null.
        /// </summary>
        public static DataTable GetPrintView(LDeviceGensys2 d)
        {
            if (d == null)
            {
                return null;
            }

            DataTable table = new DataTable();

            table.Columns.Add("Name", System.Type.GetType("System.String"));
            table.Columns.Add("Display", System.Type.GetType("System.String"));
            table.Columns.Add("Value", System.Type.GetType("System.String"));
            table.Columns.Add("Unit", System.Type.GetType("System.String"));

            table.Rows.Add(d.Lang["Generator"].Value, "h", string.Empty);
            table.Rows.Add(d.Lang["Generator"].Value, string.Empty, string.Empty);

            foreach (string name in _group1)
            {
                LVarParameter point = d.Data[name] as LVarParameter;
                table.Rows.Add(point.Name, point.Label, point.ValueFormatted, point.Unit.Label);
            }

            table.Rows.Add(d.Lang["Generator electrical fault"].Value, string.Empty, string.Empty);

            foreach (string name in _group2)
            {
                LVarParameter point = d.Data[name] as LVarParameter;
                table.Rows.Add(point.Name, point.Label, point.ValueFormatted, point.Unit.Label);
            }

            table.Rows.Add(d.Lang["AVR control"].Value, string.Empty, string.Empty);

            foreach (string name in _group3)
            {
                LVarParameter point = d.Data[name] as LVarParameter;
                table.Rows.Add(point.Name, point.Label, point.ValueFormatted, point.Unit.Label);
            }

            return table;
        }

        /// <summary>
        /// The concatenation of _group1, _group2 and _group3 in that order; the groups feed
        /// GetPrintView and this list is what PageVars returns.
        /// </summary>
        private static List<string> _pageVars = new List<string>
        {
            "V1006", "V1015", "V1107", "V1607", "V1636", "V1108", "V1007", "V4037", "V1020", "V1021",
            "V1008", "V1009", "V1010", "V1110", "V1091", "V1092", "V1151", "V1152", "V1843", "V1844",
            "V1103", "V1104", "V1105", "V1599", "V1601"
        };

        private static List<string> _group1 = new List<string>
        {
            "V1006", "V1015", "V1107", "V1607", "V1636", "V1108", "V1007", "V4037", "V1020", "V1021",
            "V1008", "V1009", "V1010", "V1110", "V1091", "V1092", "V1151", "V1152"
        };

        private static List<string> _group2 = new List<string>
        {
            "V1843", "V1844"
        };

        private static List<string> _group3 = new List<string>
        {
            "V1103", "V1104", "V1105", "V1599", "V1601"
        };

        private LDeviceGensys2 dev;

        /// <summary>
        /// Reads DataContext again rather than relying on the field set in Loaded, then calls
        /// MAJ_kW_Measurements on the device.
        /// </summary>
        private void SelectionChanged_4037(object sender, SelectionChangedEventArgs e)
        {
            this.dev = this.DataContext as LDeviceGensys2;
            this.dev.MAJ_kW_Measurements();
        }
    }
}
