/*
 * Code-behind for a communication settings page whose data is the LDeviceGensys2 in its
 * DataContext. On load it shows or hides two notices depending on the hardware type and device
 * data. Its handlers enable or disable the IP fields, hold the COM1 and COM2 speeds at 10 or more,
 * and ask the device to refresh its protocol settings. Seven check boxes and the text box
 * V4107temp mirror each other: clicks pack the boxes into a bit mask in the text, and text changes
 * unpack it back into the boxes. The static GetPrintView builds a printable table from the same
 * variable groups.
 */
using DravoVio.Widget;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace DravoVio.Device.Gensys2.View
{
    public partial class SerialPortVW : LViewGensys2, IComponentConnector
    {
        #region Private & Public attributes

        /// <summary>
        /// Device read from DataContext. Loaded sets it, and each value or selection handler
        /// fetches it again before use, so it follows the current DataContext.
        /// </summary>
        private LDeviceGensys2 dev;

        #region Paramètres d'affichage
        /// <summary>
        /// Holds every variable of _group1, then _group4, then _group5, in the same order (9 + 16 +
        /// 5 = 30 names). If a group changes, this list must change with it.
        /// </summary>
        private static List<string> _pageVars = new List<string> { //MODIF V2.48.LT01
                    "V4136", //CREProtocol
                    "V4137", //CANopenProtocol
                    "V4138", //J1939Protocol
                    "V4223", //COM1Speed
                    "V1596", //COM2Speed
                    "V4230", //DevAddressCOM4
                    "V4231", //COM4IOExtensionType
                    "V1259", //IPAdresse DHCP
                    "V4139", //DevAddressCOM2
                    "V4065", //AverageSynchroAngle
                    "V4010", //IP_0
                    "V4011", //IP_1
                    "V4012", //IP_2
                    "V4013", //IP_3
                    "V4018", //IP_MASK_0
                    "V4019", //IP_MASK_1
                    "V4020", //IP_MASK_2
                    "V4021", //IP_MASK_3
                    "V4026", //IP_GATWAY_0
                    "V4027", //IP_GATWAY_1
                    "V4028", //IP_GATWAY_2
                    "V4029", //IP_GATWAY_3
                    "V4081", //NetworkSpeed
                    "V4082", //NetworkType
                    "V4083", //EthernetMode
                    "V1634", //SlaveMode
                    "V1441", //DevAddressMODBUS
                    "V4168", //ProtocolMODBUS
                    "V4169", //ParityMODBUS
                    "V4107"  //COM_ch + orientation
        };
        /// <summary>
        /// Variables printed under the COM1 and COM2 heading of GetPrintView.
        /// </summary>
        private static List<string> _group1 = new List<string> { //MODIF V2.48.LT01
                    "V4136", //CREProtocol
                    "V4137", //CANopenProtocol
                    "V4138", //J1939Protocol
                    "V4223", //COM1Speed
                    "V1596", //COM2Speed
                    "V4230", //DevAddressCOM4
                    "V4231", //COM4IOExtensionType
                    "V1259", //IPAdresse DHCP
                    "V4139" //DevAddressCOM2
        };
        /// <summary>
        /// Variables printed under the COM 4 Ethernet heading of GetPrintView.
        /// </summary>
        private static List<string> _group4 = new List<string> { //MODIF V2.48.LT01
                    "V4065", //AverageSynchroAngle
                    "V4010", //IP_0
                    "V4011", //IP_1
                    "V4012", //IP_2
                    "V4013", //IP_3
                    "V4018", //IP_MASK_0
                    "V4019", //IP_MASK_1
                    "V4020", //IP_MASK_2
                    "V4021", //IP_MASK_3
                    "V4026", //IP_GATWAY_0
                    "V4027", //IP_GATWAY_1
                    "V4028", //IP_GATWAY_2
                    "V4029", //IP_GATWAY_3
                    "V4081", //NetworkSpeed
                    "V4082", //NetworkType
                    "V4083"  //EthernetMode
        };
        /// <summary>
        /// Variables printed under the COM 5 RS485 MODBUS heading of GetPrintView. V4107 is the
        /// mask that the check boxes and V4107temp edit.
        /// </summary>
        private static List<string> _group5 = new List<string> { //MODIF V2.48.LT01
                    "V1634", //SlaveMode
                    "V1441", //DevAddressMODBUS
                    "V4168", //ProtocolMODBUS
                    "V4169", //ParityMODBUS
                    "V4107"  //COM_ch + orientation
        };

        /// <summary>
        /// Variables de la page ou de ses sous-groupes
        /// </summary>
        public static List<string> PageVars
        {
            // Returns the shared static list itself, not a copy, so a caller that changes it
            // changes it for every page instance.
            get { return _pageVars; }
        }
        #endregion

        #endregion

        public SerialPortVW()
        {
            InitializeComponent();
            // The device is only read in Loaded, after the DataContext has been set, and not in
            // the constructor.
            this.Loaded += SerialPortVW_Loaded;
        }

        private void SerialPortVW_Loaded(object sender, RoutedEventArgs e)
        {
            dev = this.DataContext as LDeviceGensys2;
            // For this exact hardware string the CANopen notice stays hidden whatever the I/O
            // count is. Any other string falls through to the I/O count test.
            if (dev.Config.HwTypeInRange == "GENSYS 2.0 LT - A53Z2")   //MODIF V2.48.LT01
            {
                NoCANopenProtocol.Visibility = Visibility.Hidden;
            }
            else
            {
                // The notice is shown only when the device reports zero CANopen I/O.
                if (dev.GetNbrCANopenIO() == 0)
                {
                    NoCANopenProtocol.Visibility = Visibility.Visible;
                }
                else
                {
                    NoCANopenProtocol.Visibility = Visibility.Hidden;
                }
            }

            // For this hardware string the J1939 notice is always hidden. Otherwise it depends on
            // V4034.
            if (dev.Config.HwTypeInRange == "MASTER 2.0 - A54Zx / A53Cx")//MODIF V2.48.LT01
            {
                NoJ1939Protocol.Visibility = Visibility.Hidden;
            }
            else
            {
                // A V4034 value that converts to 0 shows the notice, and any other value hides it.
                if (System.Convert.ToInt16(dev.Data["V4034"].Value) == 0)
                {
                    NoJ1939Protocol.Visibility = Visibility.Visible;
                }
                else
                {
                    NoJ1939Protocol.Visibility = Visibility.Hidden;
                }
            }
        }

        #region Generate Print View for this page

        /// <summary>
        /// Générer la page printview à partir de la page actuelle de la fenêtre du Contrôle
        /// </summary>
        /// <param name="d"></param>
        /// <returns></returns>
        public static DataTable GetPrintView(LDeviceGensys2 d) //MODIF V2.48.LT01
        {
            // With no device there is nothing to print, so the caller gets null instead of a
            // table.
            if (d == null)
            {
                return null;
            }

            // Four string columns: Name, Display, Value, Unit. Rows added with fewer than four
            // values leave the remaining columns at their default.
            DataTable Pg = new DataTable();
            Pg.Columns.Add("Name", System.Type.GetType("System.String"));
            Pg.Columns.Add("Display", System.Type.GetType("System.String"));
            Pg.Columns.Add("Value", System.Type.GetType("System.String"));
            Pg.Columns.Add("Unit", System.Type.GetType("System.String"));

            // Title row. The "h" in the Display column marks it apart from the section and
            // parameter rows.
            Pg.Rows.Add(d.Lang["Serial port configuration"].Value, "h", "");
            Pg.Rows.Add("COM1 and COM2 (CRE / CANopen/J1939)", "", "", "");
            foreach (var varname in _group1)
            {
                // Each name is looked up in d.Data and cast to LVarParameter. Its name, label,
                // formatted value and unit label fill one row.
                var vaributton = d.Data[varname] as LVarParameter;
                Pg.Rows.Add(vaributton.Name, vaributton.Label, vaributton.ValueFormatted, vaributton.Unit.Label);
            }
            // COM 3 and COM 6 have no variables, so they print only fixed heading and text rows.
            Pg.Rows.Add("COM 3", "", "");
            Pg.Rows.Add("USB", "TCP/IP Protocol", "Isolated", " ");    //MODIF V2.48.LT01

            Pg.Rows.Add("COM 4 - Ethernet", "", "");
            foreach (var varname in _group4)
            {
                var vaributton = d.Data[varname] as LVarParameter;
                Pg.Rows.Add(vaributton.Name, vaributton.Label, vaributton.ValueFormatted, vaributton.Unit.Label);
            }
            Pg.Rows.Add("COM 5 - RS485 MODBUS RTU", "", "");
            foreach (var varname in _group5)
            {
                var vaributton = d.Data[varname] as LVarParameter;
                Pg.Rows.Add(vaributton.Name, vaributton.Label, vaributton.ValueFormatted, vaributton.Unit.Label);
            }
            Pg.Rows.Add("COM 6", "", "");
            Pg.Rows.Add("SD", " ", " ", " ");  //MODIF V2.48.LT01
            return Pg;
        }
        #endregion
        
        /// <summary>
        /// Selection value 0 enables the address, mask and gateway fields. Value 1 disables them.
        /// Any other value, or a sender that is not a ComboBox with an LItem selected, leaves them
        /// unchanged.
        /// </summary>
        private void CAN_SelectionChangedDHCP(object sender, SelectionChangedEventArgs e)
        {
            var _comboBox = sender as ComboBox;
            if (_comboBox == null) return;

            var selection = _comboBox.SelectedItem as LItem;
            if (selection == null) return;

            switch (selection.Value)  // ip autoconfiguré ou non
            {
                case 0:
                    DHCP_Visibility(true);
                    break;
                case 1:
                    DHCP_Visibility(false);
                    break;
            }
        }

        /// <summary>
        /// Despite its parameter name, this only switches IsEnabled. The controls stay visible
        /// either way. The labels, the four numeric boxes and the separators between them all
        /// change together.
        /// </summary>
        private void DHCP_Visibility(bool visibility)
        {
            lblIP.IsEnabled = visibility;
            NUD_IP_0.IsEnabled = visibility;
            IP_0_pt.IsEnabled = visibility;
            NUD_IP_1.IsEnabled = visibility;
            IP_1_pt.IsEnabled = visibility;
            NUD_IP_2.IsEnabled = visibility;
            IP_2_pt.IsEnabled = visibility;
            NUD_IP_3.IsEnabled = visibility;
            lblMASK.IsEnabled = visibility;
            NUD_IP_MASK_0.IsEnabled = visibility;
            IP_MASK_0_pt.IsEnabled = visibility;
            NUD_IP_MASK_1.IsEnabled = visibility;
            IP_MASK_1_pt.IsEnabled = visibility;
            NUD_IP_MASK_2.IsEnabled = visibility;
            IP_MASK_2_pt.IsEnabled = visibility;
            NUD_IP_MASK_3.IsEnabled = visibility;
            lblGATWAY.IsEnabled = visibility;
            NUD_IP_GATWAY_0.IsEnabled = visibility;
            IP_GATWAY_0_pt.IsEnabled = visibility;
            NUD_IP_GATWAY_1.IsEnabled = visibility;
            IP_GATWAY_1_pt.IsEnabled = visibility;
            NUD_IP_GATWAY_2.IsEnabled = visibility;
            IP_GATWAY_2_pt.IsEnabled = visibility;
            NUD_IP_GATWAY_3.IsEnabled = visibility;
        }

        /// <summary>
        /// Builds the V4107 mask from the check boxes: bits 0, 1, 2, 8, 9, 12 and 13 are worth 1,
        /// 2, 4, 256, 512, 4096 and 8192.
        /// </summary>
        private void OnClick(object sender, RoutedEventArgs e)
        {
            int cc_case0 = 0;
            int cc_case1 = 0;
            int cc_case2 = 0;
            int cc_case3 = 0;
            int cc_case4 = 0;
            int cc_case5 = 0;
            int cc_case6 = 0;
            int cc_chTemp = 0;
            String string_cc;


            // A null IsChecked, the third state, matches neither test, so that bit stays 0.
            if (Check0.IsChecked == true)
            {
                cc_case0 = 1;
            }
            if (Check0.IsChecked == false)
            {
                cc_case0 = 0;
            }

            if (Check1.IsChecked == true)
            {
                cc_case1 = 2;
            }
            if (Check1.IsChecked == false)
            {
                cc_case1 = 0;
            }

            if (Check2.IsChecked == true)
            {
                cc_case2 = 4;
            }
            if (Check2.IsChecked == false)
            {
                cc_case2 = 0;
            }

            if (Check3.IsChecked == true)
            {
                cc_case3 = 256;
            }
            if (Check3.IsChecked == false)
            {
                cc_case3 = 0;
            }

            if (Check4.IsChecked == true)
            {
                cc_case4 = 512;
            }
            if (Check4.IsChecked == false)
            {
                cc_case4 = 0;
            }

            if (Check5.IsChecked == true)
            {
                cc_case5 = 4096;
            }
            if (Check5.IsChecked == false)
            {
                cc_case5 = 0;
            }

            if (Check6.IsChecked == true)
            {
                cc_case6 = 8192;
            }
            if (Check6.IsChecked == false)
            {
                cc_case6 = 0;
            }

            // The bits do not overlap, so this sum equals a bitwise OR. For example, Check0 and
            // Check3 checked give 1 + 256 = 257.
            cc_chTemp = cc_case0 + cc_case1 + cc_case2 + cc_case3 + cc_case4 + cc_case5 + cc_case6;

            string_cc = Convert.ToString(cc_chTemp);

            // Writing the text raises TextChanged, so ChangementV4107 runs and sets the boxes
            // again from this same value.
            V4107temp.Text = string_cc;
        }

        /// <summary>
        /// Reverse of OnClick: reads the text as an integer and checks each box whose bit is set.
        /// For example, 4353 = 4096 + 256 + 1 checks Check5, Check3 and Check0 and clears the
        /// others.
        /// </summary>
        private void ChangementV4107(object sender, TextChangedEventArgs args)
        {
            // Empty text is skipped, so the boxes keep their current state.
            if (V4107temp.Text != "")
            {
                int V4107 = Convert.ToInt32(V4107temp.Text);
                int result;
                result = V4107 & 1;    // select only bit 0

                int result2;
                result2 = V4107 & 2;    // select only bit 1

                int result3;
                result3 = V4107 & 4;    // select only bit 2

                int result4;
                result4 = V4107 & 256;    // select only bit 8

                int result5;
                result5 = V4107 & 512;    // select only bit 9

                int result6;
                result6 = V4107 & 4096;    // select only bit 12

                int result7;
                result7 = V4107 & 8192;    // select only bit 13

                Check0.IsChecked = result == 1 ? true : false;

                Check1.IsChecked = result2 == 2 ? true : false;

                Check2.IsChecked = result3 == 4 ? true : false;

                Check3.IsChecked = result4 == 256 ? true : false;

                Check4.IsChecked = result5 == 512 ? true : false;

                Check5.IsChecked = result6 == 4096 ? true : false;

                Check6.IsChecked = result7 == 8192 ? true : false;
            }
        }

        /// <summary>
        /// Holds COM1 speed (V4223) at 10 or more. A lower value is replaced by 10 in both the
        /// device data and the control, and a repeat call then finds 10 and does nothing.
        /// </summary>
        private void COM1Speed_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            dev = this.DataContext as LDeviceGensys2;
            if (Convert.ToInt32(dev.Data["V4223"].Value) < 10) // V4223 = COM1
            {
                dev.Data["V4223"].Value = 10;
                COM1Speed.Value = 10;
            }
        }

        /// <summary>
        /// Same minimum of 10 as COM1, applied to COM2 speed (V1596) and its control.
        /// </summary>
        private void COM2Speed_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            dev = this.DataContext as LDeviceGensys2;
            if (Convert.ToInt32(dev.Data["V1596"].Value) < 10) // V1596 = COM2
            {
                dev.Data["V1596"].Value = 10;
                COM2Speed.Value = 10;
            }
        }

        /// <summary>
        /// A change of CRE protocol refreshes the CANopen/J1939 settings and also calls
        /// MAJ_CAN_bus_kW_Measure. The CANopen and J1939 handlers below only do the first.
        /// </summary>
        private void SelectionChanged_CREProtocol(object sender, SelectionChangedEventArgs e)  //MODIF V2.48.LT01
        {
            dev = this.DataContext as LDeviceGensys2;
            dev.MAJCANopenJ1939Protocol();
            dev.MAJ_CAN_bus_kW_Measure();
            
        }

        private void SelectionChanged_CANopenProtocol(object sender, SelectionChangedEventArgs e) //MODIF V2.48.LT01
        {
            dev = this.DataContext as LDeviceGensys2;
            dev.MAJCANopenJ1939Protocol();
        }

        private void SelectionChanged_J1939Protocol(object sender, SelectionChangedEventArgs e) //MODIF V2.48.LT01
        {
            dev = this.DataContext as LDeviceGensys2;
            dev.MAJCANopenJ1939Protocol();
        }
    }
}
