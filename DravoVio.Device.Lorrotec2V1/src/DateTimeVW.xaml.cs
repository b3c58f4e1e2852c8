/*
 * Lets the user view and write the device clock and its energy and running-hour counters. When the
 * control loads, it fills the date and time inputs from the local clock and, if a device is bound
 * and not blocked, requests the device clock variables. Each counter input splits its number into
 * two 16-bit halves kept in paired LSB/MSB device variables. Save buttons upload one pair. Reset
 * buttons read the reset register, OR in a bit for that counter, write the register back and zero
 * the input. The Save, set-time and load paths skip the device while bloc_device is set.
 */
using DravoVio.Device.Lorrotec2V1.Define;
using DravoVio.Device.Lorrotec2V1.ViewModel;
using DravoVio.Util;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;

namespace DravoVio.Device.Lorrotec2V1.View
{
    /// <summary>
    /// Interaction logic for DateTimeVW.xaml
    /// </summary>
    public partial class DateTimeVW : LViewLorrotec2
    {
        /// <summary>
        /// Names the one register the reset handlers read, modify and write back, so each reset
        /// transfers only that variable.
        /// </summary>
        private List<String> ResetMaintenanceMeterVar = new List<String>() { "D1_RESET_MAINTENANCE_METER" };

        public DateTimeVW()
        {
            InitializeComponent();
            // Handlers are attached in code. Each counter has a ValueChanged splitter, a Save and
            // a Reset, and the bus side has no hour counter.
            this.Loaded += DateTimeVW_Loaded;
            this.LNumericMeter_GEN_LSB_KWH.ValueChanged += LNumericMeter_GEN_LSB_KWH_ValueChanged;
            this.LNumericMeter_GEN_LSB_KVARH.ValueChanged += LNumericMeter_GEN_LSB_KVARH_ValueChanged;
            
            this.LNumericMeter_GEN_LSB_HOUR.ValueChanged += LNumericMeter_GEN_LSB_HOUR_ValueChanged;

            this.CmdSave_GEN_LSB_HOUR.Click += CmdSave_GEN_LSB_HOUR_Click;
            this.CmdSave_GEN_LSB_KVARH.Click += CmdSave_GEN_LSB_KVARH_Click;
            this.CmdSave_GEN_LSB_KWH.Click += CmdSave_GEN_LSB_KWH_Click;

            this.CmdReset_GEN_LSB_HOUR.Click += CmdReset_GEN_LSB_HOUR_Click;
            this.CmdReset_GEN_LSB_KVARH.Click += CmdReset_GEN_LSB_KVARH_Click;
            this.CmdReset_GEN_LSB_KWH.Click += CmdReset_GEN_LSB_KWH_Click;

            this.CmdSetTime.Click += CmdSetTime_Click;

            this.LNumericMeter_BUS_LSB_KWH.ValueChanged += LNumericMeter_BUS_LSB_KWH_ValueChanged;
            this.LNumericMeter_BUS_LSB_KVARH.ValueChanged += LNumericMeter_BUS_LSB_KVARH_ValueChanged;

            this.CmdSave_BUS_LSB_KVARH.Click += CmdSave_BUS_LSB_KVARH_Click;
            this.CmdSave_BUS_LSB_KWH.Click += CmdSave_BUS_LSB_KWH_Click;

            this.CmdReset_BUS_LSB_KVARH.Click += CmdReset_BUS_LSB_KVARH_Click;
            this.CmdReset_BUS_LSB_KWH.Click += CmdReset_BUS_LSB_KWH_Click;
        }

        /// <summary>
        /// Runs each time the control is loaded, so the inputs are refilled from the local clock on
        /// every load.
        /// </summary>
        private void DateTimeVW_Loaded(object sender, RoutedEventArgs e)
        {
            DateTime time = DateTime.Now;
            #region Display DayOfWeek
            // The combo index starts at Monday (0) and ends at Sunday (6), while DayOfWeek numbers
            // Sunday as 0, so the enum value can't be used as the index directly.
            if (time.DayOfWeek == DayOfWeek.Monday)
            {
                CBDayOfWeek.SelectedIndex = 0;
            }
            else if (time.DayOfWeek == DayOfWeek.Tuesday)
            {
                CBDayOfWeek.SelectedIndex = 1;
            }
            else if (time.DayOfWeek == DayOfWeek.Wednesday)
            {
                CBDayOfWeek.SelectedIndex = 2;
            }
            else if (time.DayOfWeek == DayOfWeek.Thursday)
            {
                CBDayOfWeek.SelectedIndex = 3;
            }
            else if (time.DayOfWeek == DayOfWeek.Friday)
            {
                CBDayOfWeek.SelectedIndex = 4;
            }
            else if (time.DayOfWeek == DayOfWeek.Saturday)
            {
                CBDayOfWeek.SelectedIndex = 5;
            }
            else if (time.DayOfWeek == DayOfWeek.Sunday)
            {
                CBDayOfWeek.SelectedIndex = 6;
            }
            #endregion
            #region Display Date
            InputDay.Value = time.Day;
            InputMonth.Value = time.Month;
            // Only the last two digits of the year are shown: a year ending in 07 formats as "07"
            // and becomes 7.
            InputYear.Value = Convert.ToDouble(time.ToString("yy"));
            #endregion
            #region Display Time
            InputHour.Value = time.Hour;
            InputMin.Value = time.Minute;
            #endregion
            LDeviceLorrotec2 D = this.DataContext as LDeviceLorrotec2;
            if (D != null)
            {
                if (!D.bloc_device)
                {
                    // Requests the six clock variables in listHoroDate, then the current value of
                    // D1_NB_GROUP.
                    D.DownloadData(LCommType.SCADA_ONE, listHoroDate);
                    D.DownloadDataCurrentValues("D1_NB_GROUP");
                }
            }
        }

        /// <summary>
        /// Clock variables in day-of-week, day, month, year, hour, minute order, with no seconds.
        /// Loading downloads this list and CmdSetTime uploads it.
        /// </summary>
        private static List<String> listHoroDate = new List<String>()
        {
            "D1_RTC_DAY_OF_WEEK",
            "D1_RTC_DAY",
            "D1_RTC_MONTH",
            "D1_RTC_YEAR",
            "D1_RTC_HOUR",
            "D1_RTC_MINUTE"
        };

        /// <summary>
        /// Writes whatever the six clock variables in D.Data hold at that moment, with one upload
        /// for all of them.
        /// </summary>
        private void CmdSetTime_Click(object sender, EventArgs e)
        {
            LDeviceLorrotec2 D = this.DataContext as LDeviceLorrotec2;
            if (D != null)
            {
                if (!D.bloc_device)
                {
                    D.UploadData(LCommType.WRITECONFIG, listHoroDate);
                }
            }
        }

        /// <summary>
        /// All clock variables plus each LSB/MSB counter pair this page can show.
        /// </summary>
        private static List<string> _pageVars = new List<string>() {            
            "D1_RTC_DAY_OF_WEEK",
            "D1_RTC_DAY",
            "D1_RTC_MONTH",
            "D1_RTC_YEAR",
            "D1_RTC_HOUR",
            "D1_RTC_MINUTE",
            "D1_GEN_LSB_KWH",
            "D1_GEN_MSB_KWH",
            "D1_GEN_LSB_KVARH",
            "D1_GEN_MSB_KVARH",
            "D1_GEN_LSB_HOUR",
            "D1_GEN_MSB_HOUR",
            "D1_BUS_LSB_KWH",
            "D1_BUS_MSB_KWH",
            "D1_BUS_LSB_KVARH",
            "D1_BUS_MSB_KVARH"
        };

        /// <summary>
        /// Keeps the names of _pageVars that D.Data resolves to non-null, in list order. Gives null
        /// for a null device and may give an empty list.
        /// </summary>
        public static List<string> PageVars(LDeviceLorrotec2 D)
        {
            List<string> result = new List<string>();
            if (D == null) return null;
            foreach (string v in _pageVars)
            {
                if (D.Data[v] != null) result.Add(v);
            }
            return result;
        }

        /// <summary>
        /// Splits the meter value into two 16-bit halves. On a little-endian machine, where
        /// BitConverter puts the low byte first, 70000 (0x00011170) gives bytes 70 11 01 00, so the
        /// LSB becomes 0x1170 = 4464 and the MSB becomes 1, and 1 * 65536 + 4464 = 70000.
        /// </summary>
        private void LNumericMeter_GEN_LSB_KWH_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            LDeviceLorrotec2 device = this.DataContext as LDeviceLorrotec2;
            LVarParameter D1_GEN_LSB_KWH = device.Data["D1_GEN_LSB_KWH"] as LVarParameter;
            LVarParameter D1_GEN_MSB_KWH = device.Data["D1_GEN_MSB_KWH"] as LVarParameter;
            // Convert.ToInt32 rounds the double to the nearest integer, with halves going to even
            // (2.5 gives 2), and throws OverflowException above int.MaxValue.
            int gen_lsb = System.Convert.ToInt32(LNumericMeter_GEN_LSB_KWH.Value);
            byte[] c = BitConverter.GetBytes(gen_lsb);
            UInt16 temp = (ushort)((UInt16)c[1] * 256 + c[0]);
            // The high half must fit Int16: from 0 to int.MaxValue it is at most 32767, but a
            // negative value gives 65535, which Convert.ToInt16 rejects with OverflowException.
            Int16 temp2 = System.Convert.ToInt16(c[3] * 256 + c[2]);
            D1_GEN_LSB_KWH.Value = temp;
            D1_GEN_MSB_KWH.Value = temp2;
        }

        /// <summary>
        /// Same split as the generator kWh handler, applied to the generator kVARh pair.
        /// </summary>
        private void LNumericMeter_GEN_LSB_KVARH_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            LDeviceLorrotec2 device = this.DataContext as LDeviceLorrotec2;
            LVarParameter D1_GEN_LSB_KVARH = device.Data["D1_GEN_LSB_KVARH"] as LVarParameter;
            LVarParameter D1_GEN_MSB_KVARH = device.Data["D1_GEN_MSB_KVARH"] as LVarParameter;
            int gen_lsb = System.Convert.ToInt32(LNumericMeter_GEN_LSB_KVARH.Value);
            byte[] c = BitConverter.GetBytes(gen_lsb);
            UInt16 temp = (ushort)((UInt16)c[1] * 256 + c[0]);
            Int16 temp2 = System.Convert.ToInt16(c[3] * 256 + c[2]);
            D1_GEN_LSB_KVARH.Value = temp;
            D1_GEN_MSB_KVARH.Value = temp2;
        }

        /// <summary>
        /// Same split, applied to the generator hour pair.
        /// </summary>
        private void LNumericMeter_GEN_LSB_HOUR_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            LDeviceLorrotec2 device = this.DataContext as LDeviceLorrotec2;
            LVarParameter D1_GEN_LSB_HOUR = device.Data["D1_GEN_LSB_HOUR"] as LVarParameter;
            LVarParameter D1_GEN_MSB_HOUR = device.Data["D1_GEN_MSB_HOUR"] as LVarParameter;
            int gen_lsb = System.Convert.ToInt32(LNumericMeter_GEN_LSB_HOUR.Value);
            byte[] c = BitConverter.GetBytes(gen_lsb);
            UInt16 temp = (ushort)((UInt16)c[1] * 256 + c[0]);
            Int16 temp2 = System.Convert.ToInt16(c[3] * 256 + c[2]);
            D1_GEN_LSB_HOUR.Value = temp;
            D1_GEN_MSB_HOUR.Value = temp2;
        }

        /// <summary>
        /// Same split, applied to the bus kWh pair.
        /// </summary>
        private void LNumericMeter_BUS_LSB_KWH_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            LDeviceLorrotec2 device = this.DataContext as LDeviceLorrotec2;
            LVarParameter D1_BUS_LSB_KWH = device.Data["D1_BUS_LSB_KWH"] as LVarParameter;
            LVarParameter D1_BUS_MSB_KWH = device.Data["D1_BUS_MSB_KWH"] as LVarParameter;
            int gen_lsb = System.Convert.ToInt32(LNumericMeter_BUS_LSB_KWH.Value);
            byte[] c = BitConverter.GetBytes(gen_lsb);
            UInt16 temp = (ushort)((UInt16)c[1] * 256 + c[0]);
            Int16 temp2 = System.Convert.ToInt16(c[3] * 256 + c[2]);
            D1_BUS_LSB_KWH.Value = temp;
            D1_BUS_MSB_KWH.Value = temp2;
        }

        /// <summary>
        /// Same split, applied to the bus kVARh pair.
        /// </summary>
        private void LNumericMeter_BUS_LSB_KVARH_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            LDeviceLorrotec2 device = this.DataContext as LDeviceLorrotec2;
            LVarParameter D1_BUS_LSB_KVARH = device.Data["D1_BUS_LSB_KVARH"] as LVarParameter;
            LVarParameter D1_BUS_MSB_KVARH = device.Data["D1_BUS_MSB_KVARH"] as LVarParameter;
            int gen_lsb = System.Convert.ToInt32(LNumericMeter_BUS_LSB_KVARH.Value);
            byte[] c = BitConverter.GetBytes(gen_lsb);
            UInt16 temp = (ushort)((UInt16)c[1] * 256 + c[0]);
            Int16 temp2 = System.Convert.ToInt16(c[3] * 256 + c[2]);
            D1_BUS_LSB_KVARH.Value = temp;
            D1_BUS_MSB_KVARH.Value = temp2;
        }

        /// <summary>
        /// Uploads both halves in one call, so the device gets the high and low words of a counter
        /// from a single write.
        /// </summary>
        private void CmdSave_GEN_LSB_HOUR_Click(object sender, EventArgs e)
        {
            LDeviceLorrotec2 D = this.DataContext as LDeviceLorrotec2;
            if (D != null)
            {
                if (!D.bloc_device)
                {
                    D.UploadData(LCommType.WRITECONFIG, new List<String>() { "D1_GEN_LSB_HOUR", "D1_GEN_MSB_HOUR" });
                }
            }
        }

        private void CmdSave_GEN_LSB_KVARH_Click(object sender, EventArgs e)
        {
            LDeviceLorrotec2 D = this.DataContext as LDeviceLorrotec2;
            if (D != null)
            {
                if (!D.bloc_device)
                {
                    D.UploadData(LCommType.WRITECONFIG, new List<String>() { "D1_GEN_LSB_KVARH", "D1_GEN_MSB_KVARH" });
                }
            }
        }

        private void CmdSave_GEN_LSB_KWH_Click(object sender, EventArgs e)
        {
            LDeviceLorrotec2 D = this.DataContext as LDeviceLorrotec2;
            if (D != null)
            {
                if (!D.bloc_device)
                {
                    D.UploadData(LCommType.WRITECONFIG, new List<String>() { "D1_GEN_LSB_KWH", "D1_GEN_MSB_KWH" });
                }
            }
        }

        private void CmdSave_BUS_LSB_KVARH_Click(object sender, EventArgs e)
        {
            LDeviceLorrotec2 D = this.DataContext as LDeviceLorrotec2;
            if (D != null)
            {
                if (!D.bloc_device)
                {
                    D.UploadData(LCommType.WRITECONFIG, new List<String>() { "D1_BUS_LSB_KVARH", "D1_BUS_MSB_KVARH" });
                }
            }
        }

        private void CmdSave_BUS_LSB_KWH_Click(object sender, EventArgs e)
        {
            LDeviceLorrotec2 D = this.DataContext as LDeviceLorrotec2;
            if (D != null)
            {
                if (!D.bloc_device)
                {
                    D.UploadData(LCommType.WRITECONFIG, new List<String>() { "D1_BUS_LSB_KWH", "D1_BUS_MSB_KWH" });
                }
            }
        }

        /// <summary>
        /// Read-modify-write of the reset register that sets bit 0x0400. Unlike the other resets,
        /// it has no early return and zeroes no input.
        /// </summary>
        private void CmdReset_NB_DEM_Click(object sender, EventArgs e)
        {
            LDeviceLorrotec2 D = this.DataContext as LDeviceLorrotec2;
            if (D != null)
            {
                if (!D.bloc_device)
                {
                    D.DownloadData(LCommType.SCADA_ONE, ResetMaintenanceMeterVar);
                }
            }
            // The 100 ms pause sits between the download request and reading the register from
            // D.Data.
            System.Threading.Thread.Sleep(100);
            // ORing in the bit keeps any bits already set: a register holding 0x0003 becomes
            // 0x0403. The result is an int, because ushort | int promotes to int.
            var temp_data = System.Convert.ToUInt16(D.Data["D1_RESET_MAINTENANCE_METER"].Value) | 0x0400;
            D.Data["D1_RESET_MAINTENANCE_METER"].Value = temp_data;
            D.UploadData(LCommType.WRITECONFIG, ResetMaintenanceMeterVar);
        }

        /// <summary>
        /// Resets the generator hour counter through bit 0x0800 of the reset register.
        /// </summary>
        private void CmdReset_GEN_LSB_HOUR_Click(object sender, EventArgs e)
        {
            LDeviceLorrotec2 D = this.DataContext as LDeviceLorrotec2;
            // Once past this return, both nested checks below always hold, so the download always
            // runs.
            if (D == null || D.bloc_device) return;
            if (D != null)
            {
                if (!D.bloc_device)
                {
                    D.DownloadData(LCommType.SCADA_ONE, ResetMaintenanceMeterVar);
                }
            }
            System.Threading.Thread.Sleep(100);
            var temp_data = System.Convert.ToUInt16(D.Data["D1_RESET_MAINTENANCE_METER"].Value) | 0x0800;
            D.Data["D1_RESET_MAINTENANCE_METER"].Value = temp_data;
            D.UploadData(LCommType.WRITECONFIG, ResetMaintenanceMeterVar);
            // Setting the input to 0 raises its ValueChanged handler when the value actually
            // changes, which sets both halves in D.Data to 0. Those halves are not uploaded here.
            LNumericMeter_GEN_LSB_HOUR.Value = 0;
        }

        /// <summary>
        /// Resets the generator kVARh counter through bit 0x4000, in the same sequence as the hour
        /// reset.
        /// </summary>
        private void CmdReset_GEN_LSB_KVARH_Click(object sender, EventArgs e)
        {
            LDeviceLorrotec2 D = this.DataContext as LDeviceLorrotec2;
            if (D == null || D.bloc_device) return;
            if (D != null)
            {
                if (!D.bloc_device)
                {
                    D.DownloadData(LCommType.SCADA_ONE, ResetMaintenanceMeterVar);
                }
            }
            System.Threading.Thread.Sleep(100);
            var temp_data = System.Convert.ToUInt16(D.Data["D1_RESET_MAINTENANCE_METER"].Value) | 0x4000;
            D.Data["D1_RESET_MAINTENANCE_METER"].Value = temp_data;
            D.UploadData(LCommType.WRITECONFIG, ResetMaintenanceMeterVar);
            LNumericMeter_GEN_LSB_KVARH.Value = 0;
        }

        /// <summary>
        /// Resets the generator kWh counter through bit 0x8000, the top bit of the 16-bit register.
        /// </summary>
        private void CmdReset_GEN_LSB_KWH_Click(object sender, EventArgs e)
        {
            LDeviceLorrotec2 D = this.DataContext as LDeviceLorrotec2;
            if (D == null || D.bloc_device) return;
            if (D != null)
            {
                if (!D.bloc_device)
                {
                    D.DownloadData(LCommType.SCADA_ONE, ResetMaintenanceMeterVar);
                }
            }
            System.Threading.Thread.Sleep(100);
            var temp_data = System.Convert.ToUInt16(D.Data["D1_RESET_MAINTENANCE_METER"].Value) | 0x8000;
            D.Data["D1_RESET_MAINTENANCE_METER"].Value = temp_data;
            D.UploadData(LCommType.WRITECONFIG, ResetMaintenanceMeterVar);
            LNumericMeter_GEN_LSB_KWH.Value = 0;
        }

        /// <summary>
        /// Resets the bus kVARh counter through bit 0x1000.
        /// </summary>
        private void CmdReset_BUS_LSB_KVARH_Click(object sender, EventArgs e)
        {
            LDeviceLorrotec2 D = this.DataContext as LDeviceLorrotec2;
            if (D == null || D.bloc_device) return;
            if (D != null)
            {
                if (!D.bloc_device)
                {
                    D.DownloadData(LCommType.SCADA_ONE, ResetMaintenanceMeterVar);
                }
            }
            System.Threading.Thread.Sleep(100);
            var temp_data = System.Convert.ToUInt16(D.Data["D1_RESET_MAINTENANCE_METER"].Value) | 0x1000;
            D.Data["D1_RESET_MAINTENANCE_METER"].Value = temp_data;
            D.UploadData(LCommType.WRITECONFIG, ResetMaintenanceMeterVar);
            LNumericMeter_BUS_LSB_KVARH.Value = 0;
        }

        /// <summary>
        /// Resets the bus kWh counter through bit 0x2000.
        /// </summary>
        private void CmdReset_BUS_LSB_KWH_Click(object sender, EventArgs e)
        {
            LDeviceLorrotec2 D = this.DataContext as LDeviceLorrotec2;
            if (D == null || D.bloc_device) return;
            if (D != null)
            {
                if (!D.bloc_device)
                {
                    D.DownloadData(LCommType.SCADA_ONE, ResetMaintenanceMeterVar);
                }
            }
            System.Threading.Thread.Sleep(100);
            var temp_data = System.Convert.ToUInt16(D.Data["D1_RESET_MAINTENANCE_METER"].Value) | 0x2000;
            D.Data["D1_RESET_MAINTENANCE_METER"].Value = temp_data;
            D.UploadData(LCommType.WRITECONFIG, ResetMaintenanceMeterVar);
            LNumericMeter_BUS_LSB_KWH.Value = 0;
        }
    }
}
