/*
 * Code-behind for a view of maximum and minimum kW settings, held in two sets of four groups with
 * three parameters each. The static GetPrintView builds a four-column string table for printing
 * from the device's Lang and Data lookups. At run time, four ComboBox handlers each remember the
 * last non-null integer selection for one CT parameter and put it back whenever the selection
 * becomes null. When the view unloads, it asks the device's LDataGensysCompact to run
 * MAJMainsKwProtOutputList.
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
    /// MainKWProtectVW.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class MainKWProtectVW : LViewGensysCompact
    {
        /// <summary>
        /// Holds the same twelve names as _page1 to _page4 combined, in the same order. The list is
        /// published unchanged through PageVars.
        /// </summary>
        private static List<String> _pageVars = new List<string>()
        {
            "D1_BUS_LV_MAX_KW", "D1_BUS_TM_MAX_KW", "D1_BUS_CT_MAX_KW",
            "D1_BUS_LV_MIN_KW", "D1_BUS_TM_MIN_KW", "D1_BUS_CT_MIN_KW",
			"D1_BUS_LV2_MAX_KW", "D1_BUS_TM2_MAX_KW", "D1_BUS_CT2_MAX_KW",
			"D1_BUS_LV2_MIN_KW", "D1_BUS_TM2_MIN_KW", "D1_BUS_CT2_MIN_KW"
        };
        public static List<String> PageVars
        {
            get
            {
                return _pageVars;
            }
        }

        /// <summary>
        /// Each page list fills one section of GetPrintView, and its rows appear in the order the
        /// names are listed here.
        /// </summary>
        private static List<String> _page1 = new List<String>()
        {
            "D1_BUS_LV_MAX_KW", "D1_BUS_TM_MAX_KW", "D1_BUS_CT_MAX_KW"
        };
        private static List<String> _page2 = new List<String>()
        {
            "D1_BUS_LV_MIN_KW", "D1_BUS_TM_MIN_KW", "D1_BUS_CT_MIN_KW"
        };
        private static List<String> _page3 = new List<String>()
        {
            "D1_BUS_LV2_MAX_KW", "D1_BUS_TM2_MAX_KW", "D1_BUS_CT2_MAX_KW"
        };
        private static List<String> _page4 = new List<String>()
        {
            "D1_BUS_LV2_MIN_KW", "D1_BUS_TM2_MIN_KW", "D1_BUS_CT2_MIN_KW"
        };

        /// <summary>
        /// Returns null for a null device. Otherwise it builds a title row and then, for each of
        /// the four groups, a heading row followed by three parameter rows. That gives 1 + 4 × (1 +
        /// 3) = 17 rows.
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

            // Only the title row carries "h" in the Display column. The group heading rows leave
            // Display empty.
            dt.Rows.Add(new object[] {
                d.Lang["Maxi kW/mini kW"].Value,
                "h",
                string.Empty,
                string.Empty
            });
            dt.Rows.Add(new object[] {
                d.Lang["Maxi kW"].Value,
                string.Empty,
                string.Empty,
                string.Empty
            });
            LVarParameter vp;
            foreach (String varName in _page1)
            {
                // There is no null check here. Every name in the page lists must resolve to an
                // LVarParameter in Data, or the row built from vp throws NullReferenceException.
                vp = d.Data[varName] as LVarParameter;
                // The parameter's number, label, formatted value and unit label fill the Name,
                // Display, Value and Unit columns in that order.
                dt.Rows.Add(new object[] {
                    vp.Num,
                    vp.Label,
                    vp.ValueFormatted,
                    vp.Unit.Label
                });
            }
            dt.Rows.Add(new object[] {
                d.Lang["Mini kW"].Value,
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
                d.Lang["Maxi kW 2"].Value,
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
                d.Lang["Mini kW 2"].Value,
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
        /// Each field holds the last non-null integer selected in one CT ComboBox. It stays 0 until
        /// a first selection is made.
        /// </summary>
        private int D1_BUS_CT_MAX_KW_oldValue;
        private int D1_BUS_CT_MIN_KW_oldValue;
        private int D1_BUS_CT2_MAX_KW_oldValue;
        private int D1_BUS_CT2_MIN_KW_oldValue;

        public MainKWProtectVW()
        {
            InitializeComponent();
            this.Unloaded += MainKWProtectVW_Unloaded;
        }

        /// <summary>
        /// Runs on every unload. It needs a DataContext of type LDeviceGensysCompact whose Data is
        /// an LDataGensysCompact; otherwise a cast gives null and the next access throws.
        /// </summary>
        private void MainKWProtectVW_Unloaded(object sender, RoutedEventArgs e)
        {
            LDeviceGensysCompact d = this.DataContext as LDeviceGensysCompact;
            LDataGensysCompact dataGensys = d.Data as LDataGensysCompact;

            dataGensys.MAJMainsKwProtOutputList();
        }

        /// <summary>
        /// A null SelectedValue is replaced by the remembered value, and a non-null one is stored.
        /// For example, if the user picks 3 and the selection is later cleared, the box is set back
        /// to 3.
        /// </summary>
        private void D1_BUS_CT_MAX_KW_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;

            if (cb.SelectedValue == null)
            {
                cb.SelectedValue = D1_BUS_CT_MAX_KW_oldValue;
            }
            else
            {
                // Convert.ToInt32 requires a numeric item value. A non-numeric value throws here.
                D1_BUS_CT_MAX_KW_oldValue = Convert.ToInt32(cb.SelectedValue);
            }
        }

        /// <summary>
        /// Applies the same restore-or-remember rule as above to the first CT minimum selection.
        /// </summary>
        private void D1_BUS_CT_MIN_KW_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;

            if (cb.SelectedValue == null)
            {
                cb.SelectedValue = D1_BUS_CT_MIN_KW_oldValue;
            }
            else
            {
                D1_BUS_CT_MIN_KW_oldValue = Convert.ToInt32(cb.SelectedValue);
            }
        }

        /// <summary>
        /// Applies the same rule to the second-set CT maximum selection.
        /// </summary>
        private void D1_BUS_CT2_MAX_KW_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;

            if (cb.SelectedValue == null)
            {
                cb.SelectedValue = D1_BUS_CT2_MAX_KW_oldValue;
            }
            else
            {
                D1_BUS_CT2_MAX_KW_oldValue = Convert.ToInt32(cb.SelectedValue);
            }
        }

        /// <summary>
        /// Applies the same rule to the second-set CT minimum selection.
        /// </summary>
        private void D1_BUS_CT2_MIN_KW_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;

            if (cb.SelectedValue == null)
            {
                cb.SelectedValue = D1_BUS_CT2_MIN_KW_oldValue;
            }
            else
            {
                D1_BUS_CT2_MIN_KW_oldValue = Convert.ToInt32(cb.SelectedValue);
            }
        }
    }
}
