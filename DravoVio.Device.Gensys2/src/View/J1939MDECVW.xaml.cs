/*
 * Backs an engine and ECU configuration page. PageVars lists the eighteen variables it covers, and
 * GetPrintView turns them into a printable table. Choosing an engine type refreshes the device's
 * protocol settings, resets the second V4068 selector to 0, and shows or hides the V4068 groups
 * and protection panels according to the chosen value. Choosing an ECU only has an effect when
 * V4034 equals 11. It then switches between the J1939 and MTU MDEC protection panels and refreshes
 * the device's labels, leaving the V4068 groups as the engine handler set them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using DravoVio.Device.Gensys2.Define;
using DravoVio.Widget;

namespace DravoVio.Device.Gensys2.View
{
    public partial class J1939MDECVW : LViewGensys2
    {
        /// <summary>
        /// Print order follows this list, not numeric order; for example, V1862 is printed before
        /// V1859.
        /// </summary>
        static List<string> _pageVars = new List<string>() { 
            "V4034", "V4068", "V4080", "V1857", "V1862", "V1859", "V1861", "V1858", "V1860","V1863","V1864", "V1865", "V1866", "V1867",
            "V1868", "V1869", "V1870", "V1871"
        };
       
        public J1939MDECVW()
        {
            this.InitializeComponent();
        }
        public static List<string> PageVars
        {
            get { return _pageVars; }
        }
        /// <summary>
        /// Returns null for a missing device. Otherwise it returns a four-column string table with
        /// one header row, then one row per PageVars entry in list order.
        /// </summary>
        public static DataTable GetPrintView(LDeviceGensys2 dev)
        {
            if (dev == null)
            {
                return null;
            }
            DataTable dataPrint = new DataTable();
            dataPrint.Columns.Add("Name", Type.GetType("System.String"));
            dataPrint.Columns.Add("Display", Type.GetType("System.String"));
            dataPrint.Columns.Add("Value", Type.GetType("System.String"));
            dataPrint.Columns.Add("Unit", Type.GetType("System.String"));
            // The header row supplies three values, so its Unit column is left unset.
            dataPrint.Rows.Add("J1939/MDEC", "h", "");
            foreach (var pageVar in PageVars)
            {
                // Each listed variable is expected to be an LVarParameter; any other entry type
                // makes item null and the next line throws.
                LVarParameter item = dev.Data[pageVar] as LVarParameter;
                dataPrint.Rows.Add(item.Name, item.Label, item.ValueFormatted, item.Unit.Label);
            }
            return dataPrint;
        } 

        #region Events
        private void ENGINE_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (cb == null) return;
            LItem itemSelected = cb.SelectedItem as LItem;
            if (itemSelected == null) return;
            LDeviceGensys2 dev = DataContext as LDeviceGensys2;
            // This is called on every engine selection before any panel changes, even when the
            // same panels end up visible.
            dev.MAJCANopenJ1939Protocol();
            // Resets the second V4068 selector to 0 whenever the engine changes, so the previous
            // engine's choice does not remain selected.
            this.gb2V4068.SelectedValue = 0;
            // Only the two V4068 groups and the J1939 protection panel vary here. The doc label
            // and MTU MDEC panel are collapsed for every value from 0 to 12, and any other value
            // leaves all five elements unchanged.
            switch (itemSelected.Value)
            {
                // Value 0 hides all five elements.
                case 0:
                    this.gb1V4068.Visibility = Visibility.Collapsed;
                    this.gb2V4068.Visibility = Visibility.Collapsed;
                    this.Lbl_Doc_MTUMDEC.Visibility = Visibility.Collapsed;
                    this.GB_J1939_Protect.Visibility = Visibility.Collapsed;
                    this.GB_MTUMDEC_Protect.Visibility = Visibility.Collapsed;
                    break;
                // Values 1 to 4 and 7 to 12 share this layout, with both V4068 groups and the
                // J1939 protection panel visible.
                case 1:
                    this.gb1V4068.Visibility = Visibility.Visible;
                    this.gb2V4068.Visibility = Visibility.Visible;
                    this.Lbl_Doc_MTUMDEC.Visibility = Visibility.Collapsed;
                    this.GB_J1939_Protect.Visibility = Visibility.Visible;
                    this.GB_MTUMDEC_Protect.Visibility = Visibility.Collapsed;
                    break;
                case 2:
                    this.gb1V4068.Visibility = Visibility.Visible;
                    this.gb2V4068.Visibility = Visibility.Visible;
                    this.Lbl_Doc_MTUMDEC.Visibility = Visibility.Collapsed;
                    this.GB_J1939_Protect.Visibility = Visibility.Visible;
                    this.GB_MTUMDEC_Protect.Visibility = Visibility.Collapsed;
                    break;
                case 3:
                    this.gb1V4068.Visibility = Visibility.Visible;
                    this.gb2V4068.Visibility = Visibility.Visible;
                    this.Lbl_Doc_MTUMDEC.Visibility = Visibility.Collapsed;
                    this.GB_J1939_Protect.Visibility = Visibility.Visible;
                    this.GB_MTUMDEC_Protect.Visibility = Visibility.Collapsed;
                    break;
                case 4:
                    this.gb1V4068.Visibility = Visibility.Visible;
                    this.gb2V4068.Visibility = Visibility.Visible;
                    this.Lbl_Doc_MTUMDEC.Visibility = Visibility.Collapsed;
                    this.GB_J1939_Protect.Visibility = Visibility.Visible;
                    this.GB_MTUMDEC_Protect.Visibility = Visibility.Collapsed;
                    break;
                // Values 5 and 6 keep the J1939 protection panel but hide both V4068 groups.
                case 5:
                    this.gb1V4068.Visibility = Visibility.Collapsed;
                    this.gb2V4068.Visibility = Visibility.Collapsed;
                    this.Lbl_Doc_MTUMDEC.Visibility = Visibility.Collapsed;
                    this.GB_J1939_Protect.Visibility = Visibility.Visible;
                    this.GB_MTUMDEC_Protect.Visibility = Visibility.Collapsed;
                    break;
                case 6:
                    this.gb1V4068.Visibility = Visibility.Collapsed;
                    this.gb2V4068.Visibility = Visibility.Collapsed;
                    this.Lbl_Doc_MTUMDEC.Visibility = Visibility.Collapsed;
                    this.GB_J1939_Protect.Visibility = Visibility.Visible;
                    this.GB_MTUMDEC_Protect.Visibility = Visibility.Collapsed;
                    break;
                case 7:
                    this.gb1V4068.Visibility = Visibility.Visible;
                    this.gb2V4068.Visibility = Visibility.Visible;
                    this.Lbl_Doc_MTUMDEC.Visibility = Visibility.Collapsed;
                    this.GB_J1939_Protect.Visibility = Visibility.Visible;
                    this.GB_MTUMDEC_Protect.Visibility = Visibility.Collapsed;
                    break;
                case 8:
                    this.gb1V4068.Visibility = Visibility.Visible;
                    this.gb2V4068.Visibility = Visibility.Visible;
                    this.Lbl_Doc_MTUMDEC.Visibility = Visibility.Collapsed;
                    this.GB_J1939_Protect.Visibility = Visibility.Visible;
                    this.GB_MTUMDEC_Protect.Visibility = Visibility.Collapsed;
                    break;
                case 9:
                    this.gb1V4068.Visibility = Visibility.Visible;
                    this.gb2V4068.Visibility = Visibility.Visible;
                    this.Lbl_Doc_MTUMDEC.Visibility = Visibility.Collapsed;
                    this.GB_J1939_Protect.Visibility = Visibility.Visible;
                    this.GB_MTUMDEC_Protect.Visibility = Visibility.Collapsed;
                    break;
                case 10:
                    this.gb1V4068.Visibility = Visibility.Visible;
                    this.gb2V4068.Visibility = Visibility.Visible;
                    this.Lbl_Doc_MTUMDEC.Visibility = Visibility.Collapsed;
                    this.GB_J1939_Protect.Visibility = Visibility.Visible;
                    this.GB_MTUMDEC_Protect.Visibility = Visibility.Collapsed;
                    break;
                case 11:
                    this.gb1V4068.Visibility = Visibility.Visible;
                    this.gb2V4068.Visibility = Visibility.Visible;
                    this.Lbl_Doc_MTUMDEC.Visibility = Visibility.Collapsed;
                    this.GB_J1939_Protect.Visibility = Visibility.Visible;
                    this.GB_MTUMDEC_Protect.Visibility = Visibility.Collapsed;
                    break;
                case 12:
                    this.gb1V4068.Visibility = Visibility.Visible;
                    this.gb2V4068.Visibility = Visibility.Visible;
                    this.Lbl_Doc_MTUMDEC.Visibility = Visibility.Collapsed;
                    this.GB_J1939_Protect.Visibility = Visibility.Visible;
                    this.GB_MTUMDEC_Protect.Visibility = Visibility.Collapsed;
                    break;
                default:
                    break;
            }

        }

        private void ECU_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (cb == null) return;
            LItem itemSelected = cb.SelectedItem as LItem;
            if (itemSelected == null) return;
            LDeviceGensys2 dev = DataContext as LDeviceGensys2;
            // The check reads the stored V4034 value, not this combo's item. With any value other
            // than 11, the panels keep the state the engine handler left.
            if (Convert.ToInt32(dev.Data["V4034"].Value) == 11)
            {
                // Example: with V4034 at 11 and item value 3, the doc label and MTU MDEC panel
                // show and the J1939 panel hides. Any other item value restores the J1939 panel.
                if (itemSelected.Value == 3)
                {
                    this.Lbl_Doc_MTUMDEC.Visibility = Visibility.Visible;
                    this.GB_J1939_Protect.Visibility = Visibility.Collapsed;
                    this.GB_MTUMDEC_Protect.Visibility = Visibility.Visible;
                    // Both branches refresh the device labels, so the label update runs on every
                    // ECU change that passes the V4034 check.
                    dev.MAJJ1939MTUMDECLabels();
                }
                else
                {
                    this.Lbl_Doc_MTUMDEC.Visibility = Visibility.Collapsed;
                    this.GB_J1939_Protect.Visibility = Visibility.Visible;
                    this.GB_MTUMDEC_Protect.Visibility = Visibility.Collapsed;
                    dev.MAJJ1939MTUMDECLabels();
                }
            }            
        }
        #endregion
    }
}
