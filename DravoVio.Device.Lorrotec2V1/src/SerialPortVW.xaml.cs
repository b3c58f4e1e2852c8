/*
 * Backs the network configuration page of a Lorrotec 2 device. It lists the page's parameter
 * names, builds a printable table from them, and handles control events. On Loaded it caches the
 * device from DataContext into dev. Each access-rights checkbox handler then uses dev to set or
 * clear one bit of D1_MODBUS_ACCESS_RIGHTS. The DHCP combo box enables or disables the IP, mask
 * and gateway inputs, and the T0002 text box is filtered to a fixed character set when it loses
 * focus.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;

namespace DravoVio.Device.Lorrotec2V1.View
{
    ///<summary>Vue de configuration réseau de l'LORROTEC 2V1.</summary>
    public partial class SerialPortVW : LViewLorrotec2
    {
        /// <summary>
        /// Device taken from DataContext in SerialPortVW_Loaded; the checkbox handlers read and
        /// write through it, so they depend on Loaded having run first.
        /// </summary>
        private LDeviceLorrotec2 dev;

        /// <summary>
        /// Candidate parameter names for the page; PageVars keeps only those the device's data
        /// actually holds.
        /// </summary>
        private static List<string> _pageVars = new List<string>()
        {
            #region Affichage

            "T0002",
            "D1_DHCP_SELECT",
            "D1_IP_0",
            "D1_IP_1",
            "D1_IP_2",
            "D1_IP_3",
            "D1_IP_MASK_0",
            "D1_IP_MASK_1",
            "D1_IP_MASK_2",
            "D1_IP_MASK_3",
            "D1_IP_GATWAY_0",
            "D1_IP_GATWAY_1",
            "D1_IP_GATWAY_2",
            "D1_IP_GATWAY_3",
            "D1_MODBUS_ADDRESS",
            "D1_TCP_PORT",
            "D1_MODBUS_TCP_PORT",
            "D1_MODBUS_ACCESS_RIGHTS",
            "D1_CAN1_FAULT_MODE",
            "D1_CAN2_FAULT_MODE"

            #endregion
        };

        /// <summary>
        /// Names printed by GetPrintView, in print order; it holds the same entries as _pageVars.
        /// </summary>
        private static List<string> _group1 = new List<string>()
        {
            "T0002",
            "D1_DHCP_SELECT",
            "D1_IP_0",
            "D1_IP_1",
            "D1_IP_2",
            "D1_IP_3",
            "D1_IP_MASK_0",
            "D1_IP_MASK_1",
            "D1_IP_MASK_2",
            "D1_IP_MASK_3",
            "D1_IP_GATWAY_0",
            "D1_IP_GATWAY_1",
            "D1_IP_GATWAY_2",
            "D1_IP_GATWAY_3",
            "D1_MODBUS_ADDRESS",
            "D1_TCP_PORT",
            "D1_MODBUS_TCP_PORT",
            "D1_MODBUS_ACCESS_RIGHTS",
            "D1_CAN1_FAULT_MODE",
            "D1_CAN2_FAULT_MODE"
        };

        ///<summary>Constructeur principale.</summary>
        public SerialPortVW()
        {
            InitializeComponent();
            this.Loaded += SerialPortVW_Loaded;
            // The five checkboxes each map to one bit of D1_MODBUS_ACCESS_RIGHTS: 0x0001, 0x0002,
            // 0x0008, 0x0100 and 0x0200.
            CheckWHoroDate.Click += OnClickCheckWHoroDate;
            CheckWEngineMeter.Click += OnClickCheckWEngineMeter;
            CheckWInputFunction.Click += OnClickCheckWInputFunction;
            CheckRModbusTCP.Click += OnClickCheckRModbusTCP;
            CheckWModbusTCP.Click += OnClickCheckWModbusTCP;
        }

        private void SerialPortVW_Loaded(object sender, RoutedEventArgs e)
        {
            dev = this.DataContext as LDeviceLorrotec2;
            // Called only after dev is assigned, and again each time the view raises Loaded.
            dev.MAJModbusAccessRightsBitfield();
        }

        ///<summary>Retourne la liste des variables de la page.</summary>  
        public static List<String> PageVars(LDeviceLorrotec2 d)
        {
            List<String> vars = new List<String>();
            // A null device yields null, not an empty list, so callers must check for null.
            if (d == null) return null;
            foreach (String num in _pageVars)
            {
                // Names for which the indexer gives null are skipped, so the result may be shorter
                // than _pageVars.
                if (d.Data[num] != null) vars.Add(num);
            }
            return vars;
        }

        ///<summary>Retourne la liste des propriétés d'impression de la page.</summary>  
        
        public static DataTable GetPrintView(LDeviceLorrotec2 d) 
        {
            if (d == null) return null;
            DataTable dt = new DataTable();
            dt.Columns.Add("Name", Type.GetType("System.String"));
            dt.Columns.Add("Display", Type.GetType("System.String"));
            dt.Columns.Add("Value", Type.GetType("System.String"));
            dt.Columns.Add("Unit", Type.GetType("System.String"));
            // Section heading row: only three values are supplied, so Unit keeps its column
            // default, and "h" in Display marks the row as a heading.
            dt.Rows.Add(new Object[] { d.Lang["Network configuration"].Value, "h", "" });
            foreach (String num in _group1)
            {
                LVarParameter x = d.Data[num] as LVarParameter;
                // Entries that are missing or are not LVarParameter are skipped without a row.
                if (x != null) dt.Rows.Add(new Object[] { x.Num, x.Label, x.ValueFormatted, x.Unit.Label });
            }
            return dt;
        }

        private void T0002_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox tb = sender as TextBox;
            if (tb == null) return;
            // Every character outside letters, digits, space and the punctuation . ! ? # $ ( ) * +
            // - / : ; = [ ] ^ _ becomes "?", one for one, so the length is kept; e.g. "Gén-1"
            // becomes "G?n-1".
            tb.Text = Regex.Replace(tb.Text, "[^a-zA-Z0-9.!?#$()*+\\-/:;=\\[\\]\\^_\\x20]", "?");
        }

        private void CAN_SelectionChangedDHCP(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (cb == null) return;
            LItem item = cb.SelectedItem as LItem;
            if (item == null) return;

            // Item value 0 enables the manual address fields and 1 disables them; any other value
            // leaves them as they are.
            switch(item.Value)
            {
                case 0://MANUAL
                    DHCP_Visibility(true);
                    break;
                case 1://DHCP
                    DHCP_Visibility(false);
                    break;
            }
        }

        private void OnClickCheckWHoroDate(object sender, RoutedEventArgs e)
        {
            // Convert.ToUInt16 throws if the stored value is negative or above 65535; the result
            // widens to int for the bit operations.
            int data = Convert.ToUInt16(dev.Data["D1_MODBUS_ACCESS_RIGHTS"].Value);

            // IsChecked is a nullable bool, so a null (indeterminate) state matches neither branch
            // and the bitfield is left unchanged.
            if (CheckWHoroDate.IsChecked == true)
            {
                // Only bit 0x0001 changes; e.g. 0x0102 becomes 0x0103 when checked and goes back
                // to 0x0102 when cleared.
                dev.Data["D1_MODBUS_ACCESS_RIGHTS"].Value = (data | 0x0001);
            }
            if (CheckWHoroDate.IsChecked == false)
            {
                dev.Data["D1_MODBUS_ACCESS_RIGHTS"].Value = (data & ~0x0001);
            }
        }

        private void OnClickCheckWEngineMeter(object sender, RoutedEventArgs e)
        {
            // Same read-modify-write as OnClickCheckWHoroDate, applied to bit 0x0002.
            int data = Convert.ToUInt16(dev.Data["D1_MODBUS_ACCESS_RIGHTS"].Value);

            if (CheckWEngineMeter.IsChecked == true)
            {
                dev.Data["D1_MODBUS_ACCESS_RIGHTS"].Value = (data | 0x0002);
            }
            if (CheckWEngineMeter.IsChecked == false)
            {
                dev.Data["D1_MODBUS_ACCESS_RIGHTS"].Value = (data & ~0x0002);
            }
        }

        private void OnClickCheckWInputFunction(object sender, RoutedEventArgs e)
        {
            int data = Convert.ToUInt16(dev.Data["D1_MODBUS_ACCESS_RIGHTS"].Value);

            if (CheckWInputFunction.IsChecked == true)
            {
                // Bit 0x0008 is used here; no handler in this class touches bit 0x0004.
                dev.Data["D1_MODBUS_ACCESS_RIGHTS"].Value = (data | 0x0008);
            }
            if (CheckWInputFunction.IsChecked == false)
            {
                dev.Data["D1_MODBUS_ACCESS_RIGHTS"].Value = (data & ~0x0008);
            }
        }

        private void OnClickCheckRModbusTCP(object sender, RoutedEventArgs e)
        {
            int data = Convert.ToUInt16(dev.Data["D1_MODBUS_ACCESS_RIGHTS"].Value);

            if (CheckRModbusTCP.IsChecked == true)
            {
                // Bits 0x0100 and 0x0200 lie in the upper byte; e.g. 0x0003 with this box checked
                // becomes 0x0103.
                dev.Data["D1_MODBUS_ACCESS_RIGHTS"].Value = (data | 0x0100);
            }
            if (CheckRModbusTCP.IsChecked == false)
            {
                dev.Data["D1_MODBUS_ACCESS_RIGHTS"].Value = (data & ~0x0100);
            }
        }

        private void OnClickCheckWModbusTCP(object sender, RoutedEventArgs e)
        {
            int data = Convert.ToUInt16(dev.Data["D1_MODBUS_ACCESS_RIGHTS"].Value);

            if (CheckWModbusTCP.IsChecked == true)
            {
                dev.Data["D1_MODBUS_ACCESS_RIGHTS"].Value = (data | 0x0200);
            }
            if (CheckWModbusTCP.IsChecked == false)
            {
                dev.Data["D1_MODBUS_ACCESS_RIGHTS"].Value = (data & ~0x0200);
            }
        }

        #region function
        /// <summary>
        /// It sets IsEnabled rather than Visibility, so when false the fields stay shown but greyed
        /// out; the last octet of each address has no separator control after it.
        /// </summary>
        private void DHCP_Visibility(bool visibility)
        {
            this.lblIP.IsEnabled = visibility;
            this.NUD_IP_0.IsEnabled = visibility;
            this.IP_0_pt.IsEnabled = visibility;
            this.NUD_IP_1.IsEnabled = visibility;
            this.IP_1_pt.IsEnabled = visibility;
            this.NUD_IP_2.IsEnabled = visibility;
            this.IP_2_pt.IsEnabled = visibility;
            this.NUD_IP_3.IsEnabled = visibility;
            this.lblMASK.IsEnabled = visibility;
            this.NUD_IP_MASK_0.IsEnabled = visibility;
            this.IP_MASK_0_pt.IsEnabled = visibility;
            this.NUD_IP_MASK_1.IsEnabled = visibility;
            this.IP_MASK_1_pt.IsEnabled = visibility;
            this.NUD_IP_MASK_2.IsEnabled = visibility;
            this.IP_MASK_2_pt.IsEnabled = visibility;
            this.NUD_IP_MASK_3.IsEnabled = visibility;
            this.lblGATWAY.IsEnabled = visibility;
            this.NUD_IP_GATWAY_0.IsEnabled = visibility;
            this.IP_GATWAY_0_pt.IsEnabled = visibility;
            this.NUD_IP_GATWAY_1.IsEnabled = visibility;
            this.IP_GATWAY_1_pt.IsEnabled = visibility;
            this.NUD_IP_GATWAY_2.IsEnabled = visibility;
            this.IP_GATWAY_2_pt.IsEnabled = visibility;
            this.NUD_IP_GATWAY_3.IsEnabled = visibility;
        }
        #endregion
    }
}
