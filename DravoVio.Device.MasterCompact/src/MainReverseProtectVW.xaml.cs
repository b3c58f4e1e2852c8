/*
 * Code-behind for a view of reverse kW and reverse kVAR settings, held in two sets of four groups
 * with three parameters each. The static GetPrintView turns the device's Lang and Data entries
 * into a four-column string table for printing. Four ComboBox handlers each keep the last non-null
 * integer choice for one CT parameter and restore it when the selection turns null. Unloading the
 * view calls MAJMainsReversePowerProtOutputList on the device's LDataGensysCompact.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Data;
using DravoVio.Device.MasterCompact.Define;

namespace DravoVio.Device.MasterCompact.View
{
    /// <summary>
    /// MainReverseProtectVW.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class MainReverseProtectVW : LViewGensysCompact
    {
        /// <summary>
        /// Holds the twelve names of _page1 to _page4 combined, in the same order. The list is
        /// exposed as-is through PageVars.
        /// </summary>
        private static List<String> _pageVars = new List<string>()
        {
            "D1_BUS_LV_REVKW", "D1_BUS_TM_REVKW", "D1_BUS_CT_REVKW",
            "D1_BUS_LV_REVKVAR", "D1_BUS_TM_REVKVAR", "D1_BUS_CT_REVKVAR",
			"D1_BUS_LV2_REVKW", "D1_BUS_TM2_REVKW", "D1_BUS_CT2_REVKW",
			"D1_BUS_LV2_REVKVAR", "D1_BUS_TM2_REVKVAR", "D1_BUS_CT2_REVKVAR"
        };
        public static List<String> PageVars
        {
            get
            {
                return _pageVars;
            }
        }

        /// <summary>
        /// Each page list supplies one section of GetPrintView, and its rows keep the order of the
        /// names listed here.
        /// </summary>
        private static List<String> _page1 = new List<String>()
        {
            "D1_BUS_LV_REVKW", "D1_BUS_TM_REVKW", "D1_BUS_CT_REVKW"
        };
        private static List<String> _page2 = new List<String>()
        {
            "D1_BUS_LV_REVKVAR", "D1_BUS_TM_REVKVAR", "D1_BUS_CT_REVKVAR"
        };
        private static List<String> _page3 = new List<String>()
        {
            "D1_BUS_LV2_REVKW", "D1_BUS_TM2_REVKW", "D1_BUS_CT2_REVKW"
        };
        private static List<String> _page4 = new List<String>()
        {
            "D1_BUS_LV2_REVKVAR", "D1_BUS_TM2_REVKVAR", "D1_BUS_CT2_REVKVAR"

        };

        /// <summary>
        /// Returns null for a null device. Otherwise it builds a title row marked "h" in Display,
        /// then for each of the four groups a heading row plus three parameter rows, 17 rows in
        /// total.
        /// </summary>
        public static DataTable GetPrintView(LDeviceGensysCompact d)
        {
            if (d == null)
            {
                return null;
            }

            DataTable dt = new DataTable();
            dt.Columns.Add("Name", Type.GetType("System.String"));
            dt.Columns.Add("Display", Type.GetType("System.String"));
            dt.Columns.Add("Value", Type.GetType("System.String"));
            dt.Columns.Add("Unit", Type.GetType("System.String"));

            dt.Rows.Add(new object[] {
                d.Lang["Reverse kW/kVAR"].Value,
                "h",
                string.Empty,
                string.Empty
            });
            dt.Rows.Add(new object[] {
                d.Lang["Reverse kW"].Value,
                string.Empty,
                string.Empty,
                string.Empty
            });
            LVarParameter vp;
            foreach (String varName in _page1)
            {
                // Nothing checks vp for null. Every listed name must map to an LVarParameter in
                // Data, or reading vp.Num throws NullReferenceException.
                vp = d.Data[varName] as LVarParameter;
                // Each parameter row fills Name, Display, Value and Unit with number, label,
                // formatted value and unit label.
                dt.Rows.Add(new object[] {
                    vp.Num,
                    vp.Label,
                    vp.ValueFormatted,
                    vp.Unit.Label
                });
            }
            dt.Rows.Add(new object[] {
                d.Lang["Reverse kVAR"].Value,
                string.Empty,
                string.Empty,
                string.Empty
            });
            foreach (String varName in _page2)
            {
                vp = d.Data[varName] as LVarParameter;
                dt.Rows.Add(new object[] {
                    vp.Num,
                    vp.Label,
                    vp.ValueFormatted,
                    vp.Unit.Label
                });
            }
            dt.Rows.Add(new object[] {
                d.Lang["Reverse kW 2"].Value,
                string.Empty,
                string.Empty,
                string.Empty
            });
            foreach (String varName in _page3)
            {
                vp = d.Data[varName] as LVarParameter;
                dt.Rows.Add(new object[] {
                    vp.Num,
                    vp.Label,
                    vp.ValueFormatted,
                    vp.Unit.Label
                });
            }
            dt.Rows.Add(new object[] {
                d.Lang["Reverse kVAR 2"].Value,
                string.Empty,
                string.Empty,
                string.Empty
            });
            foreach (String varName in _page4)
            {
                vp = d.Data[varName] as LVarParameter;
                dt.Rows.Add(new object[] {
                    vp.Num,
                    vp.Label,
                    vp.ValueFormatted,
                    vp.Unit.Label
                });
            }

            return dt;
        }

        /// <summary>
        /// Each field holds the last non-null integer picked in one CT ComboBox. It starts at 0
        /// until the first pick.
        /// </summary>
        private int D1_BUS_CT_REVKW_oldValue;
        private int D1_BUS_CT_REVKVAR_oldValue;
        private int D1_BUS_CT2_REVKW_oldValue;
        private int D1_BUS_CT2_REVKVAR_oldValue;

        public MainReverseProtectVW()
        {
            InitializeComponent();
            this.Unloaded += MainReverseProtectVW_Unloaded;
        }

        /// <summary>
        /// Fires on every unload. The DataContext must be an LDeviceGensysCompact whose Data is an
        /// LDataGensysCompact, or a null cast result makes the call throw.
        /// </summary>
        private void MainReverseProtectVW_Unloaded(object sender, RoutedEventArgs e)
        {
            LDeviceGensysCompact d = this.DataContext as LDeviceGensysCompact;
            LDataGensysCompact dataGensys = d.Data as LDataGensysCompact;

            dataGensys.MAJMainsReversePowerProtOutputList();
        }

        /// <summary>
        /// When SelectedValue becomes null, the remembered value is written back; otherwise the new
        /// value is remembered. For example, if the user picks 2 and the selection then clears, the
        /// box is set back to 2.
        /// </summary>
        private void D1_BUS_CT_REVKW_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;

            if (cb.SelectedValue == null)
            {
                cb.SelectedValue = D1_BUS_CT_REVKW_oldValue;
            }
            else
            {
                // Convert.ToInt32 throws if the selected item's value is not numeric.
                D1_BUS_CT_REVKW_oldValue = Convert.ToInt32(cb.SelectedValue);
            }
        }

        /// <summary>
        /// Applies the same restore-or-remember rule to the first CT reverse kVAR selection.
        /// </summary>
        private void D1_BUS_CT_REVKVAR_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;

            if (cb.SelectedValue == null)
            {
                cb.SelectedValue = D1_BUS_CT_REVKVAR_oldValue;
            }
            else
            {
                D1_BUS_CT_REVKVAR_oldValue = Convert.ToInt32(cb.SelectedValue);
            }
        }

        /// <summary>
        /// Applies the same rule to the second-set CT reverse kW selection.
        /// </summary>
        private void D1_BUS_CT2_REVKW_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;

            if (cb.SelectedValue == null)
            {
                cb.SelectedValue = D1_BUS_CT2_REVKW_oldValue;
            }
            else
            {
                D1_BUS_CT2_REVKW_oldValue = Convert.ToInt32(cb.SelectedValue);
            }
        }

        /// <summary>
        /// Applies the same rule to the second-set CT reverse kVAR selection.
        /// </summary>
        private void D1_BUS_CT2_REVKVAR_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;

            if (cb.SelectedValue == null)
            {
                cb.SelectedValue = D1_BUS_CT2_REVKVAR_oldValue;
            }
            else
            {
                D1_BUS_CT2_REVKVAR_oldValue = Convert.ToInt32(cb.SelectedValue);
            }
        }
    }
}
