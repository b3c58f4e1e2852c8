/*
 * Backs a WPF page that sets the device clock and shows, edits and resets the device's energy,
 * hour and demand counters, using the LDeviceGensysCompact found in DataContext. On load, the
 * clock inputs are filled from the PC clock and then the six clock variables are read from the
 * device with SCADA_ONE. Set Time writes those six variables back with WRITECONFIG. Most counters
 * are edited as one 32-bit number in a meter control, whose ValueChanged handler splits it into
 * low and high 16-bit words in gen.Data; the matching Save button then uploads that word pair.
 * Reset buttons run a fixed exchange with 100 ms pauses: read a reset register, raise the
 * read/write flag, set one bit, then drop the flag. Every DownloadData and UploadData call is
 * skipped while bloc_device is true.
 */
using System;
using System.Collections.Generic;
using DravoVio.Device;
using DravoVio.Device.GensysCompactV2.Define;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Threading;

namespace DravoVio.Device.GensysCompactV2.View
{
    /// <summary>
    /// Interaction logic for DateTimeVW.xaml
    /// </summary>
    public partial class DateTimeVW : LViewGensysCompact
    {
        /// <summary>
        /// Names of the six clock variables, in the order day of week, day, month, year, hour,
        /// minute. The same list is read on load and written by Set Time, so adding a name here
        /// changes both transfers.
        /// </summary>
        static List<String> listHoroDate = new List<string> { "D1_RTC_DAY_OF_WEEK", "D1_RTC_DAY", "D1_RTC_MONTH", "D1_RTC_YEAR", "D1_RTC_HOUR", "D1_RTC_MINUTE" };
        /// <summary>
        /// Every variable the page shows: the six clock names, then low/high word pairs for
        /// generator kWh, generator kvarh, bus kWh, bus kvarh and generator hours, then D1_NB_DEM.
        /// The disaster-mode pair, the reset registers and the read/write flag are not in it.
        /// </summary>
        static List<string> _pageVars = new List<string>() { "D1_RTC_DAY_OF_WEEK", "D1_RTC_DAY", "D1_RTC_MONTH", "D1_RTC_YEAR", "D1_RTC_HOUR", "D1_RTC_MINUTE","D1_GEN_LSB_KWH", "D1_GEN_MSB_KWH","D1_GEN_LSB_KVARH", "D1_GEN_MSB_KVARH", "D1_BUS_LSB_KWH", "D1_BUS_MSB_KWH", "D1_BUS_LSB_KVARH", "D1_BUS_MSB_KVARH","D1_GEN_LSB_HOUR","D1_GEN_MSB_HOUR","D1_NB_DEM"};
        /// <summary>
        /// One-element lists naming the two reset registers. Each reset handler downloads and
        /// uploads the whole list, so any name added here would also be transferred on every reset.
        /// </summary>
        List<String> ResetMaintenanceMeterVar = new List<string>() { "D1_RESET_MAINTENANCE_METER"};
        List<String> ResetMaintenanceMeterVar2 = new List<string>() { "D1_RESET_MAINTENANCE_METER_2" };

        /// <summary>
        /// Returns the shared static list itself, so a caller that adds or removes items changes it
        /// for every instance and for DeleteVarsFromList.
        /// </summary>
        public static List<string> PageVars
        {
            get { return _pageVars; }
        }

        /// <summary>
        /// Builds a new list of the PageVars names whose data[name] is not null, keeping PageVars
        /// order. For example, if only the clock names resolve, the result holds those six.
        /// PageVars itself is not changed.
        /// </summary>
        public static List<String> DeleteVarsFromList(LDataGensysCompact data)
        {
            List<String> lists = new List<String>();
            foreach (var da in _pageVars)
            {
                if (data[da] != null)
                {
                    lists.Add(da);
                }
            }

            return lists;
        }

        /// <summary>
        /// Wires the counter controls and buttons that every device uses. The bus counter handlers
        /// are wired later, in the Loaded handler, and only for a mains device.
        /// </summary>
        public DateTimeVW()
        {
            InitializeComponent();

            this.Loaded += DateTimeVW_Loaded;
            LNumericMeter_GEN_LSB_KWH.ValueChanged += LNumericMeter_GEN_LSB_KWH_ValueChanged;
            LNumericMeter_GEN_LSB_KVARH.ValueChanged += LNumericMeter_GEN_LSB_KVARH_ValueChanged;
            LNumericMeter_GEN_LSB_HOUR.ValueChanged += LNumericMeter_GEN_LSB_HOUR_ValueChanged;
            LNumericMeter_D1_GEN_LSB_H_DISASTER_MODE.ValueChanged += LNumericMeter_D1_GEN_LSB_H_DISASTER_MODE_ValueChanged;
            CmdSave_NB_DEM.Click += CmdSave_NB_DEM_Click;
            CmdSave_GEN_LSB_HOUR.Click += CmdSave_GEN_LSB_HOUR_Click;
            CmdSave_GEN_LSB_KVARH.Click += CmdSave_GEN_LSB_KVARH_Click;
            CmdSave_GEN_LSB_KWH.Click += CmdSave_GEN_LSB_KWH_Click;
            CmdSave_D1_GEN_LSB_H_DISASTER_MODE.Click += CmdSave_D1_GEN_LSB_H_DISASTER_MODE_Click;
            CmdReset_NB_DEM.Click += CmdReset_NB_DEM_Click;
            CmdReset_GEN_LSB_HOUR.Click += CmdReset_GEN_LSB_HOUR_Click;
            CmdReset_D1_GEN_LSB_H_DISASTER_MODE.Click += CmdReset_D1_GEN_LSB_H_DISASTER_MODE_Click;
            CmdReset_GEN_LSB_KVARH.Click += CmdReset_GEN_LSB_KVARH_Click;
            CmdReset_GEN_LSB_KWH.Click += CmdReset_GEN_LSB_KWH_Click;
            CmdSetTime.Click += CmdSetTime_Click;
        }

        /// <summary>
        /// Fills the clock inputs from the PC clock first, then asks the device for its own clock
        /// values.
        /// </summary>
        private void DateTimeVW_Loaded(object sender, RoutedEventArgs e)
        {
            DateTime now = DateTime.Now;

            // Maps DayOfWeek onto a list that starts on Monday, so Monday gives 0 and Sunday gives
            // 6. The enum numbers Sunday as 0, so casting it directly would shift every day by
            // one.
            if (now.DayOfWeek == DayOfWeek.Monday)
            {
                CBDayOfWeek.SelectedIndex = 0;
            }
            else if (now.DayOfWeek == DayOfWeek.Tuesday)
            {
                CBDayOfWeek.SelectedIndex = 1;
            }
            else if (now.DayOfWeek == DayOfWeek.Wednesday)
            {
                CBDayOfWeek.SelectedIndex = 2;
            }
            else if (now.DayOfWeek == DayOfWeek.Thursday)
            {
                CBDayOfWeek.SelectedIndex = 3;
            }
            else if (now.DayOfWeek == DayOfWeek.Friday)
            {
                CBDayOfWeek.SelectedIndex = 4;
            }
            else if (now.DayOfWeek == DayOfWeek.Saturday)
            {
                CBDayOfWeek.SelectedIndex = 5;
            }
            else if (now.DayOfWeek == DayOfWeek.Sunday)
            {
                CBDayOfWeek.SelectedIndex = 6;
            }

            InputDay.Value = now.Day;
            InputMonth.Value = now.Month;
            // Keeps a two-digit year: for 2024 the format "yy" gives "24", which becomes 24.0.
            InputYear.Value = Convert.ToDouble(now.ToString("yy"));
            InputHour.Value = now.Hour;
            InputMin.Value = now.Minute;

            // Without a device in DataContext, the inputs still show PC time, but nothing is read
            // and the bus handlers stay unwired.
            LDeviceGensysCompact gc = this.DataContext as LDeviceGensysCompact;
            if (gc != null)
            {
                // A prime device hides the mains-only group. A mains device keeps the group and
                // gets the bus counter and button handlers. IsPrime is tested first, so a device
                // reporting both flags is treated as prime.
                if(gc.IsPrime)
                {
                    GroupOnlyMAINS.Visibility = Visibility.Collapsed;
                }
                else if(gc.IsMains)
                {
                    LNumericMeter_BUS_LSB_KWH.ValueChanged += LNumericMeter_BUS_LSB_KWH_ValueChanged;
                    LNumericMeter_BUS_LSB_KVARH.ValueChanged += LNumericMeter_BUS_LSB_KVARH_ValueChanged;
                    CmdSave_BUS_LSB_KVARH.Click += CmdSave_BUS_LSB_KVARH_Click;
                    CmdSave_BUS_LSB_KWH.Click += CmdSave_BUS_LSB_KWH_Click;
                    CmdReset_BUS_LSB_KVARH.Click += CmdReset_BUS_LSB_KVARH_Click;
                    CmdReset_BUS_LSB_KWH.Click += CmdReset_BUS_LSB_KWH_Click;
                }

                // Reads the six clock variables from the device with SCADA_ONE. This runs after
                // the inputs were set from the PC clock.
                if (!gc.bloc_device)
                {
                    gc.DownloadData(LCommType.SCADA_ONE, listHoroDate);
                }
            }
        }

        /// <summary>
        /// Writes the values held under the six clock names to the device with WRITECONFIG. Nothing
        /// is sent while bloc_device is true or when DataContext is not a device.
        /// </summary>
        private void CmdSetTime_Click(object sender, EventArgs e)
        {
            LDeviceGensysCompact gen = this.DataContext as LDeviceGensysCompact;

            if (gen != null && !gen.bloc_device)
            {
                gen.UploadData(LCommType.WRITECONFIG, listHoroDate);
            }
        }

        /// <summary>
        /// Splits the counter shown in the control into two 16-bit registers. The value is rounded
        /// to Int32 and its bytes are taken low first on a little-endian machine; bytes 0 and 1
        /// form the low word and bytes 2 and 3 the high word. For 70000 (0x00011170) the bytes are
        /// 0x70, 0x11, 0x01, 0x00, giving low 4464 and high 1. Only gen.Data changes here; the Save
        /// button uploads the pair.
        /// </summary>
        private void LNumericMeter_GEN_LSB_KWH_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            LDeviceGensysCompact gen = this.DataContext as LDeviceGensysCompact;
            LVarParameter low = gen.Data["D1_GEN_LSB_KWH"] as LVarParameter;
            LVarParameter high = gen.Data["D1_GEN_MSB_KWH"] as LVarParameter;

            Int32 Int = Convert.ToInt32(LNumericMeter_GEN_LSB_KWH.Value);
            Byte[] bytes1 = BitConverter.GetBytes(Int);

            UInt16 lia = Convert.ToUInt16(bytes1[1]*256 + bytes1[0]);
            // A negative control value puts 0xFF in byte 3, so the sum exceeds 32767.
            // Convert.ToInt16 then throws OverflowException before either register is assigned.
            Int16 mia = Convert.ToInt16(bytes1[3]*256+ bytes1[2]);

            low.Value = lia;
            high.Value = mia;
        }

        /// <summary>
        /// Same low/high word split as the generator kWh handler, applied to the generator kvarh
        /// pair.
        /// </summary>
        private void LNumericMeter_GEN_LSB_KVARH_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            LDeviceGensysCompact gen = this.DataContext as LDeviceGensysCompact;
            LVarParameter low = gen.Data["D1_GEN_LSB_KVARH"] as LVarParameter;
            LVarParameter high = gen.Data["D1_GEN_MSB_KVARH"] as LVarParameter;

            Int32 Int = Convert.ToInt32(LNumericMeter_GEN_LSB_KVARH.Value);
            Byte[] bytes1 = BitConverter.GetBytes(Int);

            UInt16 lia = Convert.ToUInt16(bytes1[1] * 256 + bytes1[0]);
            Int16 mia = Convert.ToInt16(bytes1[3] * 256 + bytes1[2]);

            low.Value = lia;
            high.Value = mia;
        }

        /// <summary>
        /// Same word split for the disaster-mode pair. That pair is not in PageVars and is uploaded
        /// by its own Save button.
        /// </summary>
        private void LNumericMeter_D1_GEN_LSB_H_DISASTER_MODE_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            LDeviceGensysCompact gen = this.DataContext as LDeviceGensysCompact;
            LVarParameter low = gen.Data["D1_GEN_LSB_H_DISASTER_MODE"] as LVarParameter;
            LVarParameter high = gen.Data["D1_GEN_MSB_H_DISASTER_MODE"] as LVarParameter;

            Int32 Int = Convert.ToInt32(LNumericMeter_D1_GEN_LSB_H_DISASTER_MODE.Value);
            Byte[] bytes1 = BitConverter.GetBytes(Int);

            UInt16 lia = Convert.ToUInt16(bytes1[1] * 256 + bytes1[0]);
            Int16 mia = Convert.ToInt16(bytes1[3] * 256 + bytes1[2]);

            low.Value = lia;
            high.Value = mia;
        }

        /// <summary>
        /// Same word split for the bus kWh pair. This handler is wired only when the Loaded handler
        /// found a mains device.
        /// </summary>
        private void LNumericMeter_BUS_LSB_KWH_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            LDeviceGensysCompact gen = this.DataContext as LDeviceGensysCompact;
            LVarParameter low = gen.Data["D1_BUS_LSB_KWH"] as LVarParameter;
            LVarParameter high = gen.Data["D1_BUS_MSB_KWH"] as LVarParameter;

            Int32 Int = Convert.ToInt32(LNumericMeter_BUS_LSB_KWH.Value);
            Byte[] bytes1 = BitConverter.GetBytes(Int);

            UInt16 lia = Convert.ToUInt16(bytes1[1] * 256 + bytes1[0]);
            Int16 mia = Convert.ToInt16(bytes1[3] * 256 + bytes1[2]);

            low.Value = lia;
            high.Value = mia;
        }

        /// <summary>
        /// Same word split for the bus kvarh pair, also wired only for a mains device.
        /// </summary>
        private void LNumericMeter_BUS_LSB_KVARH_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            LDeviceGensysCompact gen = this.DataContext as LDeviceGensysCompact;
            LVarParameter low = gen.Data["D1_BUS_LSB_KVARH"] as LVarParameter;
            LVarParameter high = gen.Data["D1_BUS_MSB_KVARH"] as LVarParameter;

            Int32 Int = Convert.ToInt32(LNumericMeter_BUS_LSB_KVARH.Value);
            Byte[] bytes1 = BitConverter.GetBytes(Int);

            UInt16 lia = Convert.ToUInt16(bytes1[1] * 256 + bytes1[0]);
            Int16 mia = Convert.ToInt16(bytes1[3] * 256 + bytes1[2]);

            low.Value = lia;
            high.Value = mia;
        }

        /// <summary>
        /// Same word split for the generator hour pair; 70000 hours would become low word 4464 and
        /// high word 1.
        /// </summary>
        private void LNumericMeter_GEN_LSB_HOUR_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            LDeviceGensysCompact gen = this.DataContext as LDeviceGensysCompact;
            LVarParameter low = gen.Data["D1_GEN_LSB_HOUR"] as LVarParameter;
            LVarParameter high = gen.Data["D1_GEN_MSB_HOUR"] as LVarParameter;

            Int32 Int = Convert.ToInt32(LNumericMeter_GEN_LSB_HOUR.Value);
            Byte[] bytes1 = BitConverter.GetBytes(Int);

            UInt16 lia = Convert.ToUInt16(bytes1[1] * 256 + bytes1[0]);
            Int16 mia = Convert.ToInt16(bytes1[3] * 256 + bytes1[2]);

            low.Value = lia;
            high.Value = mia;
        }

        ////UPLOAD Meter
        private void CmdSave_NB_DEM_Click(object sender, EventArgs e)
        {
            // Uploads the single demand-count variable with WRITECONFIG. This counter has no word
            // split, so the value sent is whatever gen.Data holds under D1_NB_DEM.
            LDeviceGensysCompact gen = this.DataContext as LDeviceGensysCompact;

            if (gen != null && !gen.bloc_device)
            {
                gen.UploadData(LCommType.WRITECONFIG, listDem);
            }

        }
        /// <summary>
        /// Static lists like this one are initialised with the class before any handler runs, so
        /// placing them after their handler is harmless.
        /// </summary>
        static List<String> listDem = new List<string> { "D1_NB_DEM"};

        /// <summary>
        /// Uploads the generator hour pair, low word first, from the values
        /// LNumericMeter_GEN_LSB_HOUR_ValueChanged stored.
        /// </summary>
        private void CmdSave_GEN_LSB_HOUR_Click(object sender, EventArgs e)
        {
            LDeviceGensysCompact gen = this.DataContext as LDeviceGensysCompact;

            if (gen != null && !gen.bloc_device)
            {
                gen.UploadData(LCommType.WRITECONFIG, listGenHour);
            }

        }
        static List<String> listGenHour = new List<string> { "D1_GEN_LSB_HOUR", "D1_GEN_MSB_HOUR"};

        /// <summary>
        /// Uploads the disaster-mode pair that its ValueChanged handler filled.
        /// </summary>
        private void CmdSave_D1_GEN_LSB_H_DISASTER_MODE_Click(object sender, EventArgs e)
        {
            LDeviceGensysCompact gen = this.DataContext as LDeviceGensysCompact;

            if (gen != null && !gen.bloc_device)
            {
                gen.UploadData(LCommType.WRITECONFIG, listDisasterKWh);
            }

        }
        static List<String> listDisasterKWh = new List<string> { "D1_GEN_LSB_H_DISASTER_MODE", "D1_GEN_MSB_H_DISASTER_MODE" };

        /// <summary>
        /// Uploads the bus kvarh pair. Its button is wired only for a mains device.
        /// </summary>
        private void CmdSave_BUS_LSB_KVARH_Click(object sender, EventArgs e)
        {
            LDeviceGensysCompact gen = this.DataContext as LDeviceGensysCompact;

            if (gen != null && !gen.bloc_device)
            {
                gen.UploadData(LCommType.WRITECONFIG, listBusKVarh);
            }

        }
        static List<String> listBusKVarh = new List<string> { "D1_BUS_LSB_KVARH", "D1_BUS_MSB_KVARH"};

        /// <summary>
        /// Uploads the bus kWh pair. Its button is wired only for a mains device.
        /// </summary>
        private void CmdSave_BUS_LSB_KWH_Click(object sender, EventArgs e)
        {
            LDeviceGensysCompact gen = this.DataContext as LDeviceGensysCompact;

            if (gen != null && !gen.bloc_device)
            {
                gen.UploadData(LCommType.WRITECONFIG, listBusKwh);
            }

        }
        static List<String> listBusKwh = new List<string> { "D1_BUS_LSB_KWH", "D1_BUS_MSB_KWH"};

        /// <summary>
        /// Uploads the generator kvarh pair that its ValueChanged handler filled.
        /// </summary>
        private void CmdSave_GEN_LSB_KVARH_Click(object sender, EventArgs e)
        {
            LDeviceGensysCompact gen = this.DataContext as LDeviceGensysCompact;

            if (gen != null && !gen.bloc_device)
            {
                gen.UploadData(LCommType.WRITECONFIG, listKVarh);
            }

        }
        static List<String> listKVarh = new List<string> { "D1_GEN_LSB_KVARH", "D1_GEN_MSB_KVARH"};

        /// <summary>
        /// Uploads the generator kWh pair that its ValueChanged handler filled.
        /// </summary>
        private void CmdSave_GEN_LSB_KWH_Click(object sender, EventArgs e)
        {
            LDeviceGensysCompact gen = this.DataContext as LDeviceGensysCompact;

            if (gen != null && !gen.bloc_device)
            {
                gen.UploadData(LCommType.WRITECONFIG, listKwh);
            }

        }
        static List<String> listKwh = new List<string> { "D1_GEN_LSB_KWH", "D1_GEN_MSB_KWH"};

        /////RESET METER
        static List<String> modbusRead = new List<string> { "D1_MODBUS_READ_OR_WRITE" };

        /// <summary>
        /// Resets the demand counter by setting bit 10 of D1_RESET_MAINTENANCE_METER inside the
        /// flag-guarded sequence, then shows 0 in the control.
        /// </summary>
        private void CmdReset_NB_DEM_Click(object sender, EventArgs e)
        {
            LDeviceGensysCompact gen = this.DataContext as LDeviceGensysCompact;
            // Returns at once when there is no device or it is blocked, because every later step
            // uses gen directly.
            if (gen == null || gen.bloc_device) return;
            if (gen != null && !gen.bloc_device)
            {
                // Reads the reset register first, so the bit OR below keeps the other bits as they
                // were after this read.
                gen.DownloadData(LCommType.SCADA_ONE,ResetMaintenanceMeterVar);
            }
            // Each 100 ms pause blocks the calling thread and spaces the device transfers apart,
            // so one reset holds the handler for at least 300 ms.
            Thread.Sleep(100);

            // The sequence is: set the read/write flag to 1, write the reset bit, then set the
            // flag back to 0. Reordering or dropping the final step leaves the flag at 1.
            gen.Data["D1_MODBUS_READ_OR_WRITE"].Value = 1;
            gen.UploadData(LCommType.WRITECONFIG, modbusRead);

            Thread.Sleep(100);

            // Convert.ToUInt16 throws OverflowException if the stored value is outside 0..65535.
            // In that case the handler stops after the flag was already set to 1.
            int num = Convert.ToUInt16(gen.Data["D1_RESET_MAINTENANCE_METER"].Value);           //convert bit to int 
            // 1 << 10 is 1024. If the register read back as 4, the value written is 4 | 1024 =
            // 1028, so bits already set stay set.
            int bitToWrite = 1 << 10;   //choose bit to set
            int test = num | bitToWrite;
            gen.Data["D1_RESET_MAINTENANCE_METER"].Value = test;
            gen.UploadData(LCommType.WRITECONFIG, ResetMaintenanceMeterVar);

            Thread.Sleep(100);

            gen.Data["D1_MODBUS_READ_OR_WRITE"].Value = 0;
            gen.UploadData(LCommType.WRITECONFIG, modbusRead);

            // Only the displayed value is cleared here; gen.Data["D1_NB_DEM"] is not changed by
            // this handler.
            LNumericMeter_NB_DEM.Value = 0;
        }
        /// <summary>
        /// Same sequence as the demand reset, on bit 11 (value 2048) of the same register.
        /// </summary>
        private void CmdReset_GEN_LSB_HOUR_Click(object sender, EventArgs e)
        {
            LDeviceGensysCompact gen = this.DataContext as LDeviceGensysCompact;
            if (gen == null || gen.bloc_device) return;
            if (gen != null && !gen.bloc_device)
            {
                gen.DownloadData(LCommType.SCADA_ONE, ResetMaintenanceMeterVar);
            }

            Thread.Sleep(100);

            gen.Data["D1_MODBUS_READ_OR_WRITE"].Value = 1;
            gen.UploadData(LCommType.WRITECONFIG, modbusRead);

            Thread.Sleep(100);

            int num = Convert.ToUInt16(gen.Data["D1_RESET_MAINTENANCE_METER"].Value);           //convert bit to int 
            int bitToWrite = 1 << 11;   //choose bit to set
            int test = num | bitToWrite;
            gen.Data["D1_RESET_MAINTENANCE_METER"].Value = test;
            gen.UploadData(LCommType.WRITECONFIG, ResetMaintenanceMeterVar);

            Thread.Sleep(100);

            gen.Data["D1_MODBUS_READ_OR_WRITE"].Value = 0;
            gen.UploadData(LCommType.WRITECONFIG, modbusRead);

            // Zeroing the control fires LNumericMeter_GEN_LSB_HOUR_ValueChanged, which sets both
            // hour words in gen.Data to 0 without uploading them.
            LNumericMeter_GEN_LSB_HOUR.Value = 0;
        }
        /// <summary>
        /// Same sequence on bit 12 (value 4096). This button is wired only for a mains device.
        /// </summary>
        private void CmdReset_BUS_LSB_KVARH_Click(object sender, EventArgs e)
        {
            LDeviceGensysCompact gen = this.DataContext as LDeviceGensysCompact;
            if (gen == null || gen.bloc_device) return;
            if (gen != null && !gen.bloc_device)
            {
                gen.DownloadData(LCommType.SCADA_ONE, ResetMaintenanceMeterVar);
            }

            Thread.Sleep(100);

            gen.Data["D1_MODBUS_READ_OR_WRITE"].Value = 1;
            gen.UploadData(LCommType.WRITECONFIG, modbusRead);

            Thread.Sleep(100);

            int num = Convert.ToUInt16(gen.Data["D1_RESET_MAINTENANCE_METER"].Value);           //convert bit to int 
            int bitToWrite = 1 << 12;   //choose bit to set
            int test = num | bitToWrite;
            gen.Data["D1_RESET_MAINTENANCE_METER"].Value = test;
            gen.UploadData(LCommType.WRITECONFIG, ResetMaintenanceMeterVar);

            Thread.Sleep(100);

            gen.Data["D1_MODBUS_READ_OR_WRITE"].Value = 0;
            gen.UploadData(LCommType.WRITECONFIG, modbusRead);

            // Zeroing the control fires the bus kvarh ValueChanged handler, which clears both
            // words in gen.Data without uploading them.
            LNumericMeter_BUS_LSB_KVARH.Value = 0;
        }
        /// <summary>
        /// Same sequence on bit 13 (value 8192). This button is wired only for a mains device.
        /// </summary>
        private void CmdReset_BUS_LSB_KWH_Click(object sender, EventArgs e)
        {
            LDeviceGensysCompact gen = this.DataContext as LDeviceGensysCompact;
            if (gen == null || gen.bloc_device) return;
            if (gen != null && !gen.bloc_device)
            {
                gen.DownloadData(LCommType.SCADA_ONE, ResetMaintenanceMeterVar);
            }

            Thread.Sleep(100);

            gen.Data["D1_MODBUS_READ_OR_WRITE"].Value = 1;
            gen.UploadData(LCommType.WRITECONFIG, modbusRead);

            Thread.Sleep(100);

            int num = Convert.ToUInt16(gen.Data["D1_RESET_MAINTENANCE_METER"].Value);           //convert bit to int 
            int bitToWrite = 1 << 13;   //choose bit to set
            int test = num | bitToWrite;
            gen.Data["D1_RESET_MAINTENANCE_METER"].Value = test;
            gen.UploadData(LCommType.WRITECONFIG, ResetMaintenanceMeterVar);

            Thread.Sleep(100);

            gen.Data["D1_MODBUS_READ_OR_WRITE"].Value = 0;
            gen.UploadData(LCommType.WRITECONFIG, modbusRead);

            // Zeroing the control clears the bus kWh word pair in gen.Data through its
            // ValueChanged handler; the pair is not uploaded.
            LNumericMeter_BUS_LSB_KWH.Value = 0;
        }
        /// <summary>
        /// Same sequence on bit 14 (value 16384) of the first reset register.
        /// </summary>
        private void CmdReset_GEN_LSB_KVARH_Click(object sender, EventArgs e)
        {
            LDeviceGensysCompact gen = this.DataContext as LDeviceGensysCompact;
            if (gen == null || gen.bloc_device) return;
            if (gen != null && !gen.bloc_device)
            {
                gen.DownloadData(LCommType.SCADA_ONE, ResetMaintenanceMeterVar);
            }

            Thread.Sleep(100);

            gen.Data["D1_MODBUS_READ_OR_WRITE"].Value = 1;
            gen.UploadData(LCommType.WRITECONFIG, modbusRead);

            Thread.Sleep(100);

            int num = Convert.ToUInt16(gen.Data["D1_RESET_MAINTENANCE_METER"].Value);           //convert bit to int 
            int bitToWrite = 1 << 14;   //choose bit to set
            int test = num | bitToWrite;
            gen.Data["D1_RESET_MAINTENANCE_METER"].Value = test;
            gen.UploadData(LCommType.WRITECONFIG, ResetMaintenanceMeterVar);

            Thread.Sleep(100);

            gen.Data["D1_MODBUS_READ_OR_WRITE"].Value = 0;
            gen.UploadData(LCommType.WRITECONFIG, modbusRead);

            // Zeroing the control clears the generator kvarh word pair in gen.Data through its
            // ValueChanged handler.
            LNumericMeter_GEN_LSB_KVARH.Value = 0;
        }
        /// <summary>
        /// Same sequence on bit 15 (value 32768), the top bit of a 16-bit word. Because num is at
        /// most 65535, the OR result still fits in 16 bits.
        /// </summary>
        private void CmdReset_GEN_LSB_KWH_Click(object sender, EventArgs e)
        {
            LDeviceGensysCompact gen = this.DataContext as LDeviceGensysCompact;
            if (gen == null || gen.bloc_device) return;
            if (gen != null && !gen.bloc_device)
            {
                gen.DownloadData(LCommType.SCADA_ONE, ResetMaintenanceMeterVar);
            }
            
            Thread.Sleep(100);

            gen.Data["D1_MODBUS_READ_OR_WRITE"].Value = 1;
            gen.UploadData(LCommType.WRITECONFIG, modbusRead);

            Thread.Sleep(100);

            int num = Convert.ToUInt16(gen.Data["D1_RESET_MAINTENANCE_METER"].Value);           //convert bit to int 
            int bitToWrite = 1 << 15;   //choose bit to set
            int test = num | bitToWrite;
            gen.Data["D1_RESET_MAINTENANCE_METER"].Value = test;
            gen.UploadData(LCommType.WRITECONFIG, ResetMaintenanceMeterVar);

            Thread.Sleep(100);

            gen.Data["D1_MODBUS_READ_OR_WRITE"].Value = 0;
            gen.UploadData(LCommType.WRITECONFIG, modbusRead);

            // Zeroing the control clears the generator kWh word pair in gen.Data through its
            // ValueChanged handler.
            LNumericMeter_GEN_LSB_KWH.Value = 0;
        }
        /// <summary>
        /// Uses the second reset register and its bit 1 (value 2). The read, OR and write go
        /// through ResetMaintenanceMeterVar2 only, so the first register is not transferred. For
        /// example, a read of 8 gives 8 | 2 = 10.
        /// </summary>
        private void CmdReset_D1_GEN_LSB_H_DISASTER_MODE_Click(object sender, EventArgs e)
        {
            LDeviceGensysCompact gen = this.DataContext as LDeviceGensysCompact;
            if (gen == null || gen.bloc_device) return;
            if (gen != null && !gen.bloc_device)
            {
                gen.DownloadData(LCommType.SCADA_ONE, ResetMaintenanceMeterVar2);
            }

            Thread.Sleep(100);

            gen.Data["D1_MODBUS_READ_OR_WRITE"].Value = 1;
            gen.UploadData(LCommType.WRITECONFIG, modbusRead);

            Thread.Sleep(100);

            int num = Convert.ToUInt16(gen.Data["D1_RESET_MAINTENANCE_METER_2"].Value);           //convert bit to int 
            int bitToWrite = 1 << 1;   //choose bit to set
            int test = num | bitToWrite;
            gen.Data["D1_RESET_MAINTENANCE_METER_2"].Value = test;
            gen.UploadData(LCommType.WRITECONFIG, ResetMaintenanceMeterVar2);

            Thread.Sleep(100);

            gen.Data["D1_MODBUS_READ_OR_WRITE"].Value = 0;
            gen.UploadData(LCommType.WRITECONFIG, modbusRead);

            // Zeroing the control fires the disaster-mode ValueChanged handler, which sets both of
            // its words in gen.Data to 0.
            LNumericMeter_D1_GEN_LSB_H_DISASTER_MODE.Value = 0;
        }
    }
}
