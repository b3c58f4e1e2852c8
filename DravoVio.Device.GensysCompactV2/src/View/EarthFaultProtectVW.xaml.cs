/*
 * Code-behind for the earth fault protection page of a Gensys Compact device. When the page
 * unloads, it rebuilds one of two output lists in the device data, and which one depends on
 * whether the device is flagged Mains or Prime. A static list of seven parameter names drives
 * GetPrintView, which turns those parameters into a four-column DataTable. Two combobox handlers
 * each keep the last non-null selection and put it back when the selection is cleared.
 */
using DravoVio.Device.GensysCompactV2;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using System.Windows.Controls;
using System.Windows;
using System.Data;

namespace DravoVio.Device.GensysCompactV2.View
{
    /// <summary>
    /// Interaction logic for EarthFaultProtectVW.xaml
    /// </summary>
    public partial class EarthFaultProtectVW : LViewGensysCompact
    {
        #region Fileds

        /// <summary>
        /// Last non-null selection of the first earth fault combobox, which starts at 0. It is
        /// restored when that combobox's selection becomes null.
        /// </summary>
        int D1_GEN_CT_EARTH_FAULT_oldValue;
        int D1_GEN_CT2_EARTH_FAULT_oldValue;

        #endregion

        #region Contructor

        public EarthFaultProtectVW()
        {
            InitializeComponent();

            // Write MAJ OutputList when exit from the Page
            this.Unloaded += this.EarthFaultProtectVW_Unloaded;
        }
        #endregion

        #region Unloaded Event

        /// <summary>
        /// Rebuilds the output list that matches the device role. Mains is tested first, so a
        /// device flagged both Mains and Prime only gets the mains list, and a device flagged
        /// neither gets no update.
        /// </summary>
        private void EarthFaultProtectVW_Unloaded(object sender, RoutedEventArgs e)
        {
            LDeviceGensysCompact device = this.DataContext as LDeviceGensysCompact;
            LDataGensysCompact data = device.Data as LDataGensysCompact;

            if (device.IsMains == true)
            {
                data.MAJEarthFaultProtMainsOutputList();
            }
            else if (device.IsPrime == true)
            {
                data.MAJEarthFaultProtOutputList();
            }
        }

        #endregion Unloaded Event

        #region Fields

        /// <summary>
        /// The seven parameter names on this page, in the order GetPrintView prints them. Each name
        /// must resolve in the device data to an LVarParameter.
        /// </summary>
        private static List<string> _pageVars = new List<string>()
        {

            "D1_GEN_CT_RATIO_EARTH_FAULT",
            "D1_GEN_LV_EARTH_FAULT",
            "D1_GEN_TM_EARTH_FAULT",
            "D1_GEN_CT_EARTH_FAULT",
            "D1_GEN_LV2_EARTH_FAULT",
            "D1_GEN_TM2_EARTH_FAULT",
            "D1_GEN_CT2_EARTH_FAULT"
        };

        public static List<string> PageVars
        {
            get { return EarthFaultProtectVW._pageVars; }
        }

        #endregion Fields

        #region Methods

        /// <summary>
        /// Only Prime devices get a print table: a null device or one that is not Prime returns
        /// null, so callers must handle null. The table holds two title rows and then one row per
        /// _pageVars entry.
        /// </summary>
        public static DataTable GetPrintView(LDeviceGensysCompact d)
        {
            if ((d == null) || (d.IsPrime != true))
            {
                return null;
            }

            DataTable printable = new DataTable();
            printable.Columns.Add("Name", Type.GetType("System.String"));
            printable.Columns.Add("Display", Type.GetType("System.String"));
            printable.Columns.Add("Value", Type.GetType("System.String"));
            printable.Columns.Add("Unit", Type.GetType("System.String"));

            // The title rows supply only three values for four columns, so Unit is left at its
            // default. The two rows differ only by "h" in the Display column.
            printable.Rows.Add(new Object[] { d.Lang["Earth fault protection"].Value, "h", "" });
            printable.Rows.Add(new Object[] { d.Lang["Earth fault protection"].Value, "", "" });

            LVarParameter var;

            foreach (string str in _pageVars)
            {
                var = d.Data[str] as LVarParameter;
                printable.Rows.Add(new Object[] { var.Num, var.Label, var.ValueFormatted, var.Unit.Label });
            }

            return printable;
        }

        #endregion

        #region Event
        /// <summary>
        /// A null selection is replaced by the stored value. That assignment raises this handler
        /// again with a non-null value, which is stored again. For example, after the user picks 2,
        /// a cleared selection reverts to 2; before any pick, it reverts to 0.
        /// </summary>
        private void D1_GEN_CT_EARTH_FAULT_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox control = sender as ComboBox;

            if (control.SelectedValue == null)
            {
                control.SelectedValue = D1_GEN_CT_EARTH_FAULT_oldValue;
            }
            else
            {
                D1_GEN_CT_EARTH_FAULT_oldValue = Convert.ToInt32(control.SelectedValue);
            }
        }

        /// <summary>
        /// Same restore logic as the first handler, applied to the second combobox with its own
        /// stored value.
        /// </summary>
        private void D1_GEN_CT2_EARTH_FAULT_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox control = sender as ComboBox;

            if (control.SelectedValue == null)
            {
                control.SelectedValue = D1_GEN_CT2_EARTH_FAULT_oldValue;
            }
            else
            {
                D1_GEN_CT2_EARTH_FAULT_oldValue = Convert.ToInt32(control.SelectedValue);
            }
        }
        #endregion Event
    }
}
