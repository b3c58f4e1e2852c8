/*
 * Backs a WPF view of an LDeviceGensys2 device's filling settings. The static part builds a
 * printable four-column string table (name, display, value, unit) from the device's variable store
 * and localized labels. The instance part forwards each selection change to the device's
 * MAJFillingInputs with the matching filling-input type. The handlers read the device from
 * DataContext, so it must hold an LDeviceGensys2 before any selection changes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace DravoVio.Device.Gensys2.View
{
    /// <summary>
    /// Logique d'interaction pour RemplissageVW.xaml
    /// </summary>
    public partial class RemplissageVW : LViewGensys2
    {
        public RemplissageVW()
        {
            InitializeComponent();
        }

        #region print
        /// <summary>
        /// Wider variable list published through PageVars; GetPrintView itself reads only the nine
        /// V40xx names held in the three groups below.
        /// </summary>
        private static List<string> _pageVars = new List<string>()
            { "A0031", "A0032", "U0031", "U0032", "V4085", "V4086", 
            "V4087", "V4088", "V4089", "V4090", "V4091", "V4092", "V4093", 
            "A0285", "A0286", "A0287", "A0288", "A0289", "A0290",
            "A0291", "A0292", "A0293", "A0294", "A0295", "A0296", "A0297", 
            "A0298", "A0299", "A0300", "A0301", "A0302", "A0303", 
            "A0304", "A0305", "A0306", "A0307", "A0308", "A0309", "A0310",
            "A0311", "A0312", "A0313", "A0314", "A0315", "A0316", 
            "A0317", "A0318", "A0319", "A0320", "A0321", "A0322", 
            "A0323", "A0324", "A0325", "A0326", "A0327", "A0328", 
            "U0285", "U0286", "U0287", "U0288", "U0289", "U0290", 
            "U0291", "U0292", "U0293", "U0294", "U0295", "U0296", 
            "U0297", "U0298", "U0299", "U0300", "U0301", "U0302", 
            "U0303", "U0304", "U0305", "U0306", "U0307", "U0308", 
            "U0309", "U0310", "U0311", "U0312", "U0313", "U0314", 
            "U0315", "U0316", "U0317", "U0318", "U0319", "U0320", 
            "U0321", "U0322", "U0323", "U0324", "U0325", "U0326", 
            "U0327", "U0328"};

        /// <summary>
        /// Each group lists the three variables printed under one section title: this one under
        /// fuel filling, the next two under coolant and oil filling.
        /// </summary>
        private static List<string> _group1 = new List<String>
            { "V4085", "V4086", "V4087"};

        private static List<string> _group2 = new List<String>
            { "V4088", "V4089", "V4090"};

        private static List<string> _group3 = new List<String>
            { "V4091", "V4092", "V4093"};

        /// <summary>
        /// Returns the shared static list itself, so any change a caller makes to it is seen by
        /// every other caller.
        /// </summary>
        public static List<string> PageVars
        {
            get { return _pageVars; }
        }

        /// <summary>
        /// Returns null for a null device. Otherwise rows come out in a fixed order: a header row,
        /// then for each of fuel, coolant and oil a title row followed by one row per group
        /// variable, giving 1 + 3 × (1 + 3) = 13 rows.
        /// </summary>
        public static DataTable GetPrintView(LDeviceGensys2 dev)
        {
            if (dev == null) return null;
            DataTable _printView = new DataTable();

            _printView.Columns.Add("Name", Type.GetType("System.String"));
            _printView.Columns.Add("Display", Type.GetType("System.String"));
            _printView.Columns.Add("Value", Type.GetType("System.String"));
            _printView.Columns.Add("Unit", Type.GetType("System.String"));

            // The header row carries "h" in the Display column with empty Value and Unit cells,
            // while section title rows leave all three of those cells empty.
            _printView.Rows.Add(new object[] { dev.Lang["Filling"].Value,
                "h", "", "" });

            _printView.Rows.Add(new object[] { dev.Lang["Fuel filling"].Value, 
                "", "", "" });
            foreach (string varName in _group1)
            {
                // If the entry is not an LVarParameter, the as cast yields null and reading its
                // members on the next line throws, so every group name must resolve to a
                // parameter.
                LVarParameter var = dev.Data[varName] as LVarParameter;
                _printView.Rows.Add(new object[] { var.Name, var.Label, 
                var.ValueFormatted, var.Unit.Label });
            }
            _printView.Rows.Add(new object[] { dev.Lang["Coolant filling"].Value, 
                "", "", "" });
            foreach (string varName in _group2)
            {
                LVarParameter var = dev.Data[varName] as LVarParameter;
                _printView.Rows.Add(new object[] { var.Name, var.Label, 
                var.ValueFormatted, var.Unit.Label });
            }
            _printView.Rows.Add(new object[] { dev.Lang["Oil filling"].Value, 
                "", "", "" });
            foreach (string varName in _group3)
            {
                LVarParameter var = dev.Data[varName] as LVarParameter;
                _printView.Rows.Add(new object[] { var.Name, var.Label, 
                var.ValueFormatted, var.Unit.Label });
            }
            return _printView;
        }

        #endregion

        /// <summary>
        /// The three handlers differ only in the filling-input type they pass to MAJFillingInputs;
        /// this one also writes a trace line first.
        /// </summary>
        private void FuelFillingInput_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            System.Diagnostics.Trace.WriteLine("fuel_fill_input_SelectionChanged");

            // A DataContext that is not an LDeviceGensys2 leaves dev null, and the call below then
            // throws.
            LDeviceGensys2 dev = this.DataContext as LDeviceGensys2;
            dev.MAJFillingInputs(Define.FillingInputsType.FUEL_FILLING_INPUT);
        }

        private void OilFillingInput_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            LDeviceGensys2 dev = this.DataContext as LDeviceGensys2;
            dev.MAJFillingInputs(Define.FillingInputsType.OIL_FILLING_INPUT);
        }

        private void CoolantFillingInput_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            LDeviceGensys2 dev = this.DataContext as LDeviceGensys2;
            dev.MAJFillingInputs(Define.FillingInputsType.COOLANT_FILLING_INPUT);
        }

    }
}
