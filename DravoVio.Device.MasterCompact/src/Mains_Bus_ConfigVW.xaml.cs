/*
 * Configuration page for mains and bus measurement settings bound to a LDeviceGensysCompact, with
 * static helpers for print output. Two selection handlers enable or disable dependent controls.
 * The kW measurement choice switches the bus CT ratio inputs, and the mains breaker opening choice
 * switches the opening timer inputs. _pageVars names all nine printed variables, and _group1 and
 * _group2 split them into the "Mains" and "Electrical fault" print sections. DeleteVarsFromList
 * and GetPrintView are static and work only from the data or device passed in.
 */
using DravoVio.Device.MasterCompact.ViewModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;

namespace DravoVio.Device.MasterCompact.View
{
    /// <summary>
    /// Interaction logic for Mains_Bus_ConfigVW.xaml
    /// </summary>
    public partial class Mains_Bus_ConfigVW : LViewGensysCompact
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        public Mains_Bus_ConfigVW()
        {
            InitializeComponent();

            this.Unloaded += Mains_Bus_ConfigVW_Unloaded;
        }

        private void Mains_Bus_ConfigVW_Unloaded(object sender, RoutedEventArgs e)
        {
            LDeviceGensysCompact dev = this.DataContext as LDeviceGensysCompact;
            var data = dev.Data;
        }

        #region private methods

        private void ExternalMainsMeasureChecked(object sender, RoutedEventArgs e)
        {
            LDeviceGensysCompact dev = this.DataContext as LDeviceGensysCompact;
            LDataGensysCompact data = dev.Data as LDataGensysCompact;
        }

        private void ExternalMainsMeasureUnchecked(object sender, RoutedEventArgs e)
        {
            LDeviceGensysCompact dev = this.DataContext as LDeviceGensysCompact;
            LDataGensysCompact data = dev.Data as LDataGensysCompact;
        }

        /// <summary>
        /// This order is the order DeleteVarsFromList returns; the two groups below list the same
        /// nine names split in two.
        /// </summary>
        private static List<string> _pageVars = new List<string>()
        {
             "D1_MAINS_KW_MEAS",
             "D1_BUS_CT_RATIO",
             "D1_BUS_PT_RATIO",
             "D1_BUS_V_NOM",
             "D1_MAINS_NOMINAL_FREQUENCY",
             "D1_MAINS_EXT_LOW_TRESH",
             "D1_START_ON_FAULT",
             "D1_CT_MAINS_BREAKER_OPENING",
             "D1_TM_MAINS_BREAKER_OPENING"
        };

        /// <summary>
        /// печатаемые переменные
        /// </summary>
        public static List<string> PageVars { get { return _pageVars; } }

        #endregion

        private static List<string> _group1 = new List<string>()
        {
            "D1_MAINS_KW_MEAS",
            "D1_BUS_CT_RATIO",
            "D1_BUS_PT_RATIO",
            "D1_BUS_V_NOM",
            "D1_MAINS_NOMINAL_FREQUENCY",
            "D1_MAINS_EXT_LOW_TRESH"
        };

        private static List<string> _group2 = new List<string>()
        {
            "D1_START_ON_FAULT",
            "D1_CT_MAINS_BREAKER_OPENING",
            "D1_TM_MAINS_BREAKER_OPENING"
        };

        /// <summary>
        /// Получить список, из имён всех переменных DATA которые есть в общем списке. 
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static List<string> DeleteVarsFromList(LDataGensysCompact data)
        {
            // Built fresh on each call; _pageVars itself is left unchanged.
            List<string> _destenation = new List<string>();
            foreach (string name in _pageVars)
            {
                // Keeps only names that data resolves to a non-null entry, in _pageVars order; for
                // example, if D1_BUS_V_NOM is absent, the result holds the other eight names.
                if (data[name] != null)
                    _destenation.Add(name);
            }

            return _destenation;
        }

        /// <summary>
        /// Получить список данных для печати
        /// </summary>
        /// <param name="d"></param>
        /// <returns></returns>
        public static DataTable GetPrintView(LDeviceGensysCompact d)
        {
            if (d == null)
                return null;

            DataTable printResult = new DataTable();
            printResult.Columns.Add("Name", System.Type.GetType("System.String"));
            printResult.Columns.Add("Display", System.Type.GetType("System.String"));
            printResult.Columns.Add("Value", System.Type.GetType("System.String"));
            printResult.Columns.Add("Unit", System.Type.GetType("System.String"));


            // The "Mains" text appears twice: first as the "h" title row of the page, then as the
            // heading of the first section.
            printResult.Rows.Add(new object[] { d.Lang["Mains"].Value, "h", "", "" });
            printResult.Rows.Add(new object[] { d.Lang["Mains"].Value, "", "", "" });
            // Parameters that d.Data lacks are skipped without leaving an empty row.
            foreach (string p in _group1)
            {
                if (d.Data[p] != null)
                {
                    LVarParameter par = d.Data[p] as LVarParameter;
                    printResult.Rows.Add(new object[] { par.Num, par.Label, par.ValueFormatted, par.Unit.Label });
                }
            }

            printResult.Rows.Add(new object[] { d.Lang["Electrical fault"].Value, "", "", "" });
            foreach (string p in _group2)
            {
                if (d.Data[p] != null)
                {
                    LVarParameter par = d.Data[p] as LVarParameter;
                    printResult.Rows.Add(new object[] { par.Num, par.Label, par.ValueFormatted, par.Unit.Label });
                }
            }


            return printResult;
        }

        #region события

        
        private void D1_MAINS_KW_MEAS_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox changedCheckBox = sender as ComboBox;

            // Senders that are not a ComboBox are ignored.
            if (changedCheckBox == null)
                return;

            // These lookups expect a LDeviceGensysCompact in the DataContext and a DeviceVM as its
            // Appearance.MainWorkspace.
            LDeviceGensysCompact dev = this.DataContext as LDeviceGensysCompact;
            DeviceVM dvm = dev.Appearance.MainWorkspace as DeviceVM;
            var devNav = dvm.DeviceConfig.DeviceNav;

            // Only index 0 enables the three CT ratio controls; any other index, including -1 when
            // nothing is selected, disables them.
            if(changedCheckBox.SelectedIndex == 0)
            {
                D1_BUS_CT_RATIO_DSP.IsEnabled = true;
                D1_BUS_CT_RATIO_NUP.IsEnabled = true;
                D1_BUS_CT_RATIO_UDSP.IsEnabled = true;
            }
            else
            {
                D1_BUS_CT_RATIO_DSP.IsEnabled = false;
                D1_BUS_CT_RATIO_NUP.IsEnabled = false;
                D1_BUS_CT_RATIO_UDSP.IsEnabled = false;
            }
        }

        private void D1_CT_MAINS_BREAKER_OPENING_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox changedCheckBox = sender as ComboBox;

            if (changedCheckBox == null)
                return;

            // Index 3 is the only choice that enables the four breaker opening timer controls;
            // indices 0 to 2, any higher index and -1 all disable them.
            if (changedCheckBox.SelectedIndex == 3)
            {
                D1_TM_MAINS_BREAKER_OPENING_DSP.IsEnabled = true;
                D1_TM_MAINS_BREAKER_OPENING_NUD.IsEnabled = true;
                D1_TM_MAINS_BREAKER_OPENING_UDSP.IsEnabled = true;
                D1_TM_MAINS_BREAKER_OPENING_SL.IsEnabled = true;
            }
            else
            {
                D1_TM_MAINS_BREAKER_OPENING_DSP.IsEnabled = false;
                D1_TM_MAINS_BREAKER_OPENING_NUD.IsEnabled = false;
                D1_TM_MAINS_BREAKER_OPENING_UDSP.IsEnabled = false;
                D1_TM_MAINS_BREAKER_OPENING_SL.IsEnabled = false;
            }
        }
        #endregion
    }
}
