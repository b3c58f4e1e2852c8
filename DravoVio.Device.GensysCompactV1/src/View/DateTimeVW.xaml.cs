/*
 * Lets the user set the controller's real-time clock and edit or reset its energy and running-hour
 * meters, working on the device held in the page's DataContext. On load, the date inputs are
 * filled from the PC clock and, unless the device is blocked, the six clock variables are read;
 * the Set Time button writes the same six back. Each meter control's ValueChanged handler splits
 * its whole-number value into an LSB and an MSB parameter. A Save button then writes that pair,
 * and a Reset button sets one bit in the maintenance reset word and writes it. Bus meter handlers
 * are attached only when the device reports IsMains.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using DravoVio.Device;
using DravoVio.Device.GensysCompactV1;
using DravoVio.Device.GensysCompactV1.Define;
using System.Threading;
using DravoVio.Device.GensysCompactV1.View;

namespace DravoVio.Device.GensysCompactV1.View
{
    /// <summary>
    /// Interaction logic for DateTimeVW.xaml
    /// </summary>
    public partial class DateTimeVW : LViewGensysCompact
    {
        /// <summary>
        /// The six clock variables, shared by the read done on load and the write done by
        /// CmdSetTime; both calls receive this same list instance.
        /// </summary>
        private static List<string> listHoroDate = new List<string>()
                                                {   "D1_RTC_DAY_OF_WEEK",
                                                    "D1_RTC_DAY",
                                                    "D1_RTC_MONTH",
                                                    "D1_RTC_YEAR",
                                                    "D1_RTC_HOUR",
                                                    "D1_RTC_MINUTE"
                                                 };
        /// <summary>
        /// Single-variable list naming the reset word; every Reset handler reads and writes it
        /// through this instance, each ORing in its own bit.
        /// </summary>
        private List<string> ResetMaintenanceMeterVar = new List<string>() { "D1_RESET_MAINTENANCE_METER" };
        /// <summary>
        /// Every variable the page shows: the clock values, the LSB/MSB halves of each meter, and
        /// D1_NB_DEM. PageVars exposes this list and DeleteVarsFromList filters it.
        /// </summary>
        private static List<string> _pageVars = new List<string>()
                                                {   "D1_RTC_DAY_OF_WEEK",
                                                    "D1_RTC_DAY",
                                                    "D1_RTC_MONTH",
                                                    "D1_RTC_YEAR",
                                                    "D1_RTC_HOUR",
                                                    "D1_RTC_MINUTE",
                                                    // Meter
                                                    "D1_GEN_LSB_KWH",
                                                    "D1_GEN_MSB_KWH",
                                                    "D1_GEN_LSB_KVARH",
                                                    "D1_GEN_MSB_KVARH",
                                                    "D1_BUS_LSB_KWH",
                                                    "D1_BUS_MSB_KWH",
                                                    "D1_BUS_LSB_KVARH",
                                                    "D1_BUS_MSB_KVARH",
                                                    "D1_GEN_LSB_HOUR",
                                                    "D1_GEN_MSB_HOUR",
                                                    "D1_NB_DEM"
                                                 };

        public DateTimeVW()
        {
            InitializeComponent();
            // Work that depends on the device type runs in the Loaded handler, where DataContext
            // is read; only handlers common to every device type are attached here.
            this.Loaded += new RoutedEventHandler(DateTimeVW_Loaded);
            // Kwh
            LNumericMeter_GEN_LSB_KWH.ValueChanged += new RoutedPropertyChangedEventHandler<double>(LNumericMeter_GEN_LSB_KWH_ValueChanged);
            // Kvarh
            LNumericMeter_GEN_LSB_KVARH.ValueChanged += new RoutedPropertyChangedEventHandler<double>(LNumericMeter_GEN_LSB_KVARH_ValueChanged);
            // Hour
            LNumericMeter_GEN_LSB_HOUR.ValueChanged += new RoutedPropertyChangedEventHandler<double>(LNumericMeter_GEN_LSB_HOUR_ValueChanged);
            // save
            CmdSave_NB_DEM.Click += new System.Windows.RoutedEventHandler(CmdSave_NB_DEM_Click);
            CmdSave_GEN_LSB_HOUR.Click += new System.Windows.RoutedEventHandler(CmdSave_GEN_LSB_HOUR_Click);
            CmdSave_GEN_LSB_KVARH.Click += new System.Windows.RoutedEventHandler(CmdSave_GEN_LSB_KVARH_Click);
            CmdSave_GEN_LSB_KWH.Click += new System.Windows.RoutedEventHandler(CmdSave_GEN_LSB_KWH_Click);
            // reset
            CmdReset_NB_DEM.Click += new System.Windows.RoutedEventHandler(CmdReset_NB_DEM_Click);
            CmdReset_GEN_LSB_HOUR.Click += new System.Windows.RoutedEventHandler(CmdReset_GEN_LSB_HOUR_Click);
            CmdReset_GEN_LSB_KVARH.Click += new System.Windows.RoutedEventHandler(CmdReset_GEN_LSB_KVARH_Click);
            CmdReset_GEN_LSB_KWH.Click += new System.Windows.RoutedEventHandler(CmdReset_GEN_LSB_KWH_Click);
            CmdSetTime.Click += new RoutedEventHandler(CmdSetTime_Click);
        }

        /// <summary>
        /// Fills the inputs from the PC's local clock, adapts the page to the device type, then
        /// requests the clock values from the device.
        /// </summary>
        private void DateTimeVW_Loaded(object sender, RoutedEventArgs e)
        {
            DateTime now = DateTime.Now;
            // Maps DayOfWeek to the combo index with Monday first, so Monday is 0 and Sunday is 6,
            // whereas DayOfWeek itself numbers Sunday as 0.
            if (now.DayOfWeek == DayOfWeek.Monday)
                CBDayOfWeek.SelectedIndex = 0;
            else if (now.DayOfWeek == DayOfWeek.Tuesday)
                CBDayOfWeek.SelectedIndex = 1;
            else if (now.DayOfWeek == DayOfWeek.Wednesday)
                CBDayOfWeek.SelectedIndex = 2;
            else if (now.DayOfWeek == DayOfWeek.Thursday)
                CBDayOfWeek.SelectedIndex = 3;
            else if (now.DayOfWeek == DayOfWeek.Friday)
                CBDayOfWeek.SelectedIndex = 4;
            else if (now.DayOfWeek == DayOfWeek.Saturday)
                CBDayOfWeek.SelectedIndex = 5;
            else if (now.DayOfWeek == DayOfWeek.Sunday)
                CBDayOfWeek.SelectedIndex = 6;

            InputDay.Value = now.Day;
            InputMonth.Value = now.Month;
            // Only the two-digit year is kept: for 2024, "yy" gives "24" and the input holds 24.
            InputYear.Value = Convert.ToDouble(now.ToString("yy"));
            InputHour.Value = now.Hour;
            InputMin.Value = now.Minute;

            LDeviceGensysCompact device = DataContext as LDeviceGensysCompact;
            if (device != null)
            {
                // IsPrime hides the mains-only group, while IsMains hooks up the bus meter
                // handlers instead. If neither is true, the group stays visible but its controls
                // have no handlers attached.
                if (device.IsPrime)
                {
                    GroupOnlyMAINS.Visibility = Visibility.Collapsed;
                }
                else if (device.IsMains)
                {
                    // GroupOnlyMAINS
                    LNumericMeter_BUS_LSB_KWH.ValueChanged += new RoutedPropertyChangedEventHandler<double>(LNumericMeter_BUS_LSB_KWH_ValueChanged);
                    LNumericMeter_BUS_LSB_KVARH.ValueChanged += new RoutedPropertyChangedEventHandler<double>(LNumericMeter_BUS_LSB_KVARH_ValueChanged);
                    // save
                    CmdSave_BUS_LSB_KVARH.Click += new System.Windows.RoutedEventHandler(CmdSave_BUS_LSB_KVARH_Click);
                    CmdSave_BUS_LSB_KWH.Click += new System.Windows.RoutedEventHandler(CmdSave_BUS_LSB_KWH_Click);
                    // reset
                    CmdReset_BUS_LSB_KVARH.Click += new System.Windows.RoutedEventHandler(CmdReset_BUS_LSB_KVARH_Click);
                    CmdReset_BUS_LSB_KWH.Click += new System.Windows.RoutedEventHandler(CmdReset_BUS_LSB_KWH_Click);
                }
                // While bloc_device is set, the clock read is skipped; every handler below checks
                // the same flag before talking to the device.
                if (!device.bloc_device)
                    device.DownloadData(LCommType.SCADA_ONE, listHoroDate);
            }
        }
        
        /// <summary>
        /// Writes the six clock variables with WRITECONFIG, sending whatever values those variables
        /// hold in device data; nothing is copied from the inputs in this method.
        /// </summary>
        private void CmdSetTime_Click(object sender, EventArgs e)
        {
            LDeviceGensysCompact device = DataContext as LDeviceGensysCompact;
            if (device != null)
            {
                if (!device.bloc_device)
                {
                    device.UploadData(LCommType.WRITECONFIG, listHoroDate);
                }
            }
        }
        
        /// <summary>
        /// Returns the shared static list itself, so a caller that modifies it changes it for every
        /// instance of the page.
        /// </summary>
        public static List<string> PageVars
        {
            get { return _pageVars; }
        }

        /// <summary>
        /// Despite its name, removes nothing: it returns a new list of the page variables that the
        /// given data resolves to a non-null entry, kept in _pageVars order, and an empty list if
        /// none do.
        /// </summary>
        public static List<string> DeleteVarsFromList(LDataGensysCompact data)
        {
            List<string> result = new List<string>();
            foreach (string varName in _pageVars)
            {
                if (data[varName] != null)
                {
                    result.Add(varName);
                }
            }
            return result;
        }
        /// <summary>
        /// Gestion des actions de la page
        /// </summary>
        #region Actions

        private void LNumericMeter_GEN_LSB_KWH_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Assumes DataContext is a device whose Data holds both variables as LVarParameter;
            // the four handlers below repeat this scheme for their own pair.
            LDeviceGensysCompact device = DataContext as LDeviceGensysCompact;
            LVarParameter u = device.Data["D1_GEN_LSB_KWH"] as LVarParameter;
            LVarParameter i = device.Data["D1_GEN_MSB_KWH"] as LVarParameter;
            //u = LSB, i = MSB
            int low = Convert.ToInt32(LNumericMeter_GEN_LSB_KWH.Value);
            // On a little-endian machine, bytes 0-1 are the low 16 bits and bytes 2-3 the high 16
            // bits. Example: 100000 is 0x000186A0, giving LSB 0x86A0 = 34464 and MSB 1.
            byte[] dwordByteData = BitConverter.GetBytes(low);
            UInt16 aaa = Convert.ToUInt16((dwordByteData[1] * 256) + dwordByteData[0]);
            // The high word is stored signed. A negative meter value, such as -1, makes this sum
            // 65535, and Convert.ToInt16 throws OverflowException.
            Int16 bbb = Convert.ToInt16((dwordByteData[3] * 256) + dwordByteData[2]);
            // Only the in-memory parameters change here; the matching Save button sends them to
            // the device.
            u.Value = aaa;
            i.Value = bbb;
        }

        private void LNumericMeter_GEN_LSB_KVARH_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Same split as the kWh handler, for the generator kvarh pair.
            LDeviceGensysCompact device = DataContext as LDeviceGensysCompact;
            LVarParameter u = device.Data["D1_GEN_LSB_KVARH"] as LVarParameter;
            LVarParameter i = device.Data["D1_GEN_MSB_KVARH"] as LVarParameter;
            //u = LSB, i = MSB
            int low = Convert.ToInt32(LNumericMeter_GEN_LSB_KVARH.Value);
            byte[] dwordByteData = BitConverter.GetBytes(low);
            UInt16 aaa = Convert.ToUInt16((dwordByteData[1] * 256) + dwordByteData[0]);
            Int16 bbb = Convert.ToInt16((dwordByteData[3] * 256) + dwordByteData[2]);
            u.Value = aaa;
            i.Value = bbb;
        }

        private void LNumericMeter_BUS_LSB_KWH_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Same split for the bus kWh pair; attached only on mains devices.
            LDeviceGensysCompact device = DataContext as LDeviceGensysCompact;
            LVarParameter u = device.Data["D1_BUS_LSB_KWH"] as LVarParameter;
            LVarParameter i = device.Data["D1_BUS_MSB_KWH"] as LVarParameter;
            //u = LSB, i = MSB
            int low = Convert.ToInt32(LNumericMeter_BUS_LSB_KWH.Value);
            byte[] dwordByteData = BitConverter.GetBytes(low);
            UInt16 aaa = Convert.ToUInt16((dwordByteData[1] * 256) + dwordByteData[0]);
            Int16 bbb = Convert.ToInt16((dwordByteData[3] * 256) + dwordByteData[2]);
            u.Value = aaa;
            i.Value = bbb;
        }

        private void LNumericMeter_BUS_LSB_KVARH_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Same split for the bus kvarh pair; attached only on mains devices.
            LDeviceGensysCompact device = DataContext as LDeviceGensysCompact;
            LVarParameter u = device.Data["D1_BUS_LSB_KVARH"] as LVarParameter;
            LVarParameter i = device.Data["D1_BUS_MSB_KVARH"] as LVarParameter;
            //u = LSB, i = MSB
            int low = Convert.ToInt32(LNumericMeter_BUS_LSB_KVARH.Value);
            byte[] dwordByteData = BitConverter.GetBytes(low);
            UInt16 aaa = Convert.ToUInt16((dwordByteData[1] * 256) + dwordByteData[0]);
            Int16 bbb = Convert.ToInt16((dwordByteData[3] * 256) + dwordByteData[2]);
            u.Value = aaa;
            i.Value = bbb;
        }

        private void LNumericMeter_GEN_LSB_HOUR_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Same split for the generator running-hour pair.
            LDeviceGensysCompact device = DataContext as LDeviceGensysCompact;
            LVarParameter u = device.Data["D1_GEN_LSB_HOUR"] as LVarParameter;
            LVarParameter i = device.Data["D1_GEN_MSB_HOUR"] as LVarParameter;
            //u = LSB, i = MSB
            int low = Convert.ToInt32(LNumericMeter_GEN_LSB_HOUR.Value);
            byte[] dwordByteData = BitConverter.GetBytes(low);
            UInt16 aaa = Convert.ToUInt16((dwordByteData[1] * 256) + dwordByteData[0]);
            Int16 bbb = Convert.ToInt16((dwordByteData[3] * 256) + dwordByteData[2]);
            u.Value = aaa;
            i.Value = bbb;
        }

        /// <summary>
        /// Save handlers write only the named variables with WRITECONFIG, sending both halves of a
        /// meter together. They do nothing when there is no device or it is blocked.
        /// </summary>
        private void CmdSave_NB_DEM_Click(object sender, EventArgs e)
        {
            LDeviceGensysCompact device = DataContext as LDeviceGensysCompact;
            if (device != null)
            {
                if (!device.bloc_device)
                    device.UploadData(LCommType.WRITECONFIG, new List<string> { "D1_NB_DEM" });
            }
        }

        private void CmdSave_GEN_LSB_HOUR_Click(object sender, EventArgs e)
        {
            LDeviceGensysCompact device = DataContext as LDeviceGensysCompact;
            if (device != null)
            {
                if (!device.bloc_device)
                    device.UploadData(LCommType.WRITECONFIG, new List<string> { "D1_GEN_LSB_HOUR", "D1_GEN_MSB_HOUR" });
            }

        }


        private void CmdSave_BUS_LSB_KVARH_Click(object sender, EventArgs e)
        {
            LDeviceGensysCompact device = DataContext as LDeviceGensysCompact;
            if (device != null)
            {
                if (!device.bloc_device)
                    device.UploadData(LCommType.WRITECONFIG, new List<string> { "D1_BUS_LSB_KVARH", "D1_BUS_MSB_KVARH" });
            }
        }

        private void CmdSave_BUS_LSB_KWH_Click(object sender, EventArgs e)
        {
            LDeviceGensysCompact device = DataContext as LDeviceGensysCompact;
            if (device != null)
            {
                if (!device.bloc_device)
                    device.UploadData(LCommType.WRITECONFIG, new List<string> { "D1_BUS_LSB_KWH", "D1_BUS_MSB_KWH" });
            }
        }

        private void CmdSave_GEN_LSB_KVARH_Click(object sender, EventArgs e)
        {
            LDeviceGensysCompact device = DataContext as LDeviceGensysCompact;
            if (device != null)
            {
                if (!device.bloc_device)
                    device.UploadData(LCommType.WRITECONFIG, new List<string> { "D1_GEN_LSB_KVARH", "D1_GEN_MSB_KVARH" });
            }
        }

        private void CmdSave_GEN_LSB_KWH_Click(object sender, EventArgs e)
        {
            LDeviceGensysCompact device = DataContext as LDeviceGensysCompact;
            if (device != null)
            {
                if (!device.bloc_device)
                    device.UploadData(LCommType.WRITECONFIG, new List<string> { "D1_GEN_LSB_KWH", "D1_GEN_MSB_KWH" });
            }
        }

        /// <summary>
        /// Reset handlers share one sequence: read the reset word, wait, set one bit, write the
        /// word back, then zero the display. The early return makes the nested checks that follow
        /// always pass.
        /// </summary>
        private void CmdReset_NB_DEM_Click(object sender, EventArgs e)
        {
            LDeviceGensysCompact device = DataContext as LDeviceGensysCompact;
            if (device == null || device.bloc_device) return;
            if (device != null)
            {
                if (!device.bloc_device)
                {
                    // Fetches the current reset word so the write below keeps the bits already set
                    // in it.
                    device.DownloadData(LCommType.SCADA_ONE, ResetMaintenanceMeterVar);
                }
            }
            // Blocks the UI thread for 100 ms before the value is taken from device data.
            Thread.Sleep(100);
            // Convert.ToUInt16 throws if the stored value lies outside 0-65535.
            int oldValue = Convert.ToUInt16(device.Data["D1_RESET_MAINTENANCE_METER"].Value);
            // 1024 is bit 10; a stored 0 becomes 1024, and any bits already set stay set.
            int newValue = oldValue | 1024;
            device.Data["D1_RESET_MAINTENANCE_METER"].Value = newValue;
            device.UploadData(LCommType.WRITECONFIG, ResetMaintenanceMeterVar);
            // The D1_NB_DEM control has no ValueChanged handler, so only the display is zeroed.
            LNumericMeter_NB_DEM.Value = 0;
        }

        private void CmdReset_GEN_LSB_HOUR_Click(object sender, EventArgs e)
        {
            LDeviceGensysCompact device = DataContext as LDeviceGensysCompact;
            if (device == null || device.bloc_device) return;
            if (device != null)
            {
                if (!device.bloc_device)
                {
                    device.DownloadData(LCommType.SCADA_ONE, ResetMaintenanceMeterVar);
                }
            }
            Thread.Sleep(100);
            int oldValue = Convert.ToUInt16(device.Data["D1_RESET_MAINTENANCE_METER"].Value);
            // 2048 is bit 11, the bit this page uses for the generator hour meter.
            int newValue = oldValue | 2048;
            device.Data["D1_RESET_MAINTENANCE_METER"].Value = newValue;
            device.UploadData(LCommType.WRITECONFIG, ResetMaintenanceMeterVar);
            // When the value actually changes, zeroing the control fires its ValueChanged handler,
            // which also sets the hour LSB/MSB parameters to 0 in device data.
            LNumericMeter_GEN_LSB_HOUR.Value = 0;
        }

        private void CmdReset_BUS_LSB_KVARH_Click(object sender, EventArgs e)
        {
            LDeviceGensysCompact device = DataContext as LDeviceGensysCompact;
            if (device == null || device.bloc_device) return;
            if (device != null)
            {
                if (!device.bloc_device)
                {
                    device.DownloadData(LCommType.SCADA_ONE, ResetMaintenanceMeterVar);
                }
            }
            Thread.Sleep(100);
            int oldValue = Convert.ToUInt16(device.Data["D1_RESET_MAINTENANCE_METER"].Value);
            // 4096 is bit 12, used for the bus kvarh meter; this click handler is attached only
            // for mains devices.
            int newValue = oldValue | 4096;
            device.Data["D1_RESET_MAINTENANCE_METER"].Value = newValue;
            device.UploadData(LCommType.WRITECONFIG, ResetMaintenanceMeterVar);
            LNumericMeter_BUS_LSB_KVARH.Value = 0;
        }

        private void CmdReset_BUS_LSB_KWH_Click(object sender, EventArgs e)
        {
            LDeviceGensysCompact device = DataContext as LDeviceGensysCompact;
            if (device == null || device.bloc_device) return;
            if (device != null)
            {
                if (!device.bloc_device)
                {
                    device.DownloadData(LCommType.SCADA_ONE, ResetMaintenanceMeterVar);
                }
            }
            Thread.Sleep(100);
            int oldValue = Convert.ToUInt16(device.Data["D1_RESET_MAINTENANCE_METER"].Value);
            // 8192 is bit 13, used for the bus kWh meter.
            int newValue = oldValue | 8192;
            device.Data["D1_RESET_MAINTENANCE_METER"].Value = newValue;
            device.UploadData(LCommType.WRITECONFIG, ResetMaintenanceMeterVar);
            LNumericMeter_BUS_LSB_KWH.Value = 0;
        }

        private void CmdReset_GEN_LSB_KVARH_Click(object sender, EventArgs e)
        {
            LDeviceGensysCompact device = DataContext as LDeviceGensysCompact;
            if (device == null || device.bloc_device) return;
            if (device != null)
            {
                if (!device.bloc_device)
                {
                    device.DownloadData(LCommType.SCADA_ONE, ResetMaintenanceMeterVar);
                }
            }
            Thread.Sleep(100);
            int oldValue = Convert.ToUInt16(device.Data["D1_RESET_MAINTENANCE_METER"].Value);
            // 16384 is bit 14, used for the generator kvarh meter.
            int newValue = oldValue | 16384;
            device.Data["D1_RESET_MAINTENANCE_METER"].Value = newValue;
            device.UploadData(LCommType.WRITECONFIG, ResetMaintenanceMeterVar);
            LNumericMeter_GEN_LSB_KVARH.Value = 0;
        }

        private void CmdReset_GEN_LSB_KWH_Click(object sender, EventArgs e)
        {
            LDeviceGensysCompact device = DataContext as LDeviceGensysCompact;
            if (device == null || device.bloc_device) return;
            if (device != null)
            {
                if (!device.bloc_device)
                {
                    device.DownloadData(LCommType.SCADA_ONE, ResetMaintenanceMeterVar);
                }
            }
            Thread.Sleep(100);
            int oldValue = Convert.ToUInt16(device.Data["D1_RESET_MAINTENANCE_METER"].Value);
            // 32768 is bit 15, the top bit of the 16-bit word, so the result still fits the
            // ToUInt16 conversion on the next reset.
            int newValue = oldValue | 32768;
            device.Data["D1_RESET_MAINTENANCE_METER"].Value = newValue;
            device.UploadData(LCommType.WRITECONFIG, ResetMaintenanceMeterVar);
            LNumericMeter_GEN_LSB_KWH.Value = 0;
        }
        #endregion

    }
}
