using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DravoVio.Device;
using DravoVio.Device.GensysCompactV2;
using DravoVio.Device.GensysCompactV2.Define;
using DravoVio.Util;
using Xunit;

namespace DravoVio.Tests.GensysCompactV2
{
    /// <summary>
    /// The jobs that need the right to edit (the device asks the user before it logs in at that
    /// level), through the plug-in's data and protocol against the stand-in.
    /// </summary>
    public class JobTests : V2StandInTest
    {
        private string Num(string name)
        {
            return ((LVarParameter)Data[name]).Num;
        }

        // Write a page: the unbalance protection as typed on the page (a text that is no number
        // is not taken) reaches the device's registers.
        [Fact]
        public void WritePage_UnbalanceProtection()
        {
            ((LVarParameter)Data["D1_GEN_LV_VOLT_UNBALANCE"]).ValueFormatted = "12";
            ((LVarParameter)Data["D1_GEN_TM_VOLT_UNBALANCE"]).ValueFormatted = "5";
            ((LVarParameter)Data["D1_GEN_TM_VOLT_UNBALANCE"]).ValueFormatted = "5s";
            Data["D1_GEN_CT_VOLT_UNBALANCE"].Value = 3;
            Connect();

            sbyte status = Write("D1_GEN_LV_VOLT_UNBALANCE", "D1_GEN_TM_VOLT_UNBALANCE", "D1_GEN_CT_VOLT_UNBALANCE");

            Assert.Equal(0, status);
            Assert.Equal(new[] { 12, 5, 3 }, new[] { "D1_GEN_LV_VOLT_UNBALANCE", "D1_GEN_TM_VOLT_UNBALANCE", "D1_GEN_CT_VOLT_UNBALANCE" }.Select(n => (int)Device[n]));
        }

        // Scheduler and equations: an event every Wednesday at 06:30 for 1 h 30 (encoded as the
        // scheduler page encodes it) and an equation line (engine speed above the constant -5
        // sets relay 1 while input 1 is on) reach the device's registers.
        [Fact]
        public void SchedulerAndEquations_WrittenToTheDevice()
        {
            Data["D1_SCHEDUL_EVENT1_FUNCTION"].Value = 3;
            Data["D1_SCHEDUL_EVENT1_TRIGGER_TYPE"].Value = (int)LDataGensysCompact.TriggerTypes.Period;
            Data["D1_SCHEDUL_EVENT1_PARAM1"].Value = (1 << 8) + 2;
            Data["D1_SCHEDUL_EVENT1_PARAM2"].Value = 1;
            Data["D1_SCHEDUL_EVENT1_TRIGGER_TIME"].Value = (6 << 8) + 30;
            Data["D1_SCHEDUL_EVENT1_DURATION_LSB"].Value = 30;
            Data["D1_SCHEDUL_EVENT1_DURATION_MSB"].Value = 1;
            EasyFlexLine line = Data.EasyFlexLines[0];
            line.Variable1 = int.Parse(Num("D1_ENGINE_RPM"));
            line.Variable2 = -5;
            line.Bitfield = 0x04 | 0x02 | 0x01;
            line.Operator = 3;
            line.Result = int.Parse(Num("D1_RELAY1"));
            line.Condition = int.Parse(Num("D1_INPUT1"));
            Connect();

            List<string> names = new List<string>();
            foreach (string field in new[] { "FUNCTION", "TRIGGER_TYPE", "PARAM1", "PARAM2", "TRIGGER_TIME", "DURATION_LSB", "DURATION_MSB" })
                names.Add("D1_SCHEDUL_EVENT1_" + field);
            foreach (string field in new[] { "BITFIELD", "VAR1", "VAR2", "OPERATOR", "CONDITION", "RESULT" })
                names.Add("D1_EASYFLEX01_" + field);
            sbyte status = Write(names.ToArray());

            Assert.Equal(0, status);
            Assert.Equal(new ushort[] { 3, 1, 0x0102, 1, 0x061E, 30, 1 }, names.Take(7).Select(n => Device[n]));
            Assert.Equal(new ushort[] { 7, Device.Nums["D1_ENGINE_RPM"], 0xFFFB, 3, Device.Nums["D1_INPUT1"], Device.Nums["D1_RELAY1"] }, names.Skip(7).Select(n => Device[n]));
        }

        // Date/time, meters and the data logger: the page's values (the kWh meter split in two
        // words as the page splits it) reach the device, measures included where the page writes
        // them (date, time, meters).
        [Fact]
        public void DateTimeMetersAndDataLogger_Written()
        {
            string[] clock = { "D1_RTC_DAY_OF_WEEK", "D1_RTC_DAY", "D1_RTC_MONTH", "D1_RTC_YEAR", "D1_RTC_HOUR", "D1_RTC_MINUTE" };
            int[] now = { 2, 14, 12, 26, 8, 15 };
            for (int i = 0; i < clock.Length; i++)
                Data[clock[i]].Value = now[i];
            byte[] kwh = BitConverter.GetBytes(70000);
            Data["D1_GEN_LSB_KWH"].Value = (ushort)(kwh[1] * 256 + kwh[0]);
            Data["D1_GEN_MSB_KWH"].Value = (short)(kwh[3] * 256 + kwh[2]);
            Data["D1_LOG1"].Value = int.Parse(Num("D1_ENGINE_RPM"));
            Data["D1_LOG1_INTERVAL"].Value = 10;
            Data["D1_LOGONOFF"].Value = 1;
            Connect();

            sbyte status = Write(clock.Concat(new[] { "D1_GEN_LSB_KWH", "D1_GEN_MSB_KWH", "D1_LOG1", "D1_LOG1_INTERVAL", "D1_LOGONOFF" }).ToArray());

            Assert.Equal(0, status);
            Assert.Equal(now, clock.Select(n => (int)Device[n]));
            Assert.Equal(70000, Device["D1_GEN_MSB_KWH"] << 16 | Device["D1_GEN_LSB_KWH"]);
            Assert.Equal(new[] { Device.Nums["D1_ENGINE_RPM"], 10, 1 }, new[] { Device["D1_LOG1"], Device["D1_LOG1_INTERVAL"], Device["D1_LOGONOFF"] }.Select(v => (int)v));
        }

        // Maintenance: a reset as the maintenance page sends it (meter write opened, the cycle's
        // bit, closed again) zeroes that cycle only.
        [Fact]
        public void MaintenanceReset_ZeroesTheCycle()
        {
            Device["D1_HOUR_CYCLE1"] = 50;
            Device["D1_HOUR_CYCLE2"] = 120;
            Device["D1_DAY_CYCLE1"] = 30;
            Connect();

            sbyte open = Write("D1_MODBUS_READ_OR_WRITE", 1);
            sbyte reset = Write("D1_RESET_MAINTENANCE_METER", 2 | 32);
            sbyte close = Write("D1_MODBUS_READ_OR_WRITE", 0);

            Assert.Equal(new sbyte[] { 0, 0, 0 }, new[] { open, reset, close });
            Assert.Equal(new ushort[] { 50, 0, 0, 0 }, new[] { Device["D1_HOUR_CYCLE1"], Device["D1_HOUR_CYCLE2"], Device["D1_DAY_CYCLE1"], Device["D1_RESET_MAINTENANCE_METER"] });
        }

        // File transfer: the device's parameter file, data log and alarm/fault list read over
        // HTTP; a parameter file posted (the one read, with a value changed) is applied; the
        // factory reset puts the defaults back and reads 0 again, as the device checks.
        [Fact]
        public void FileTransfer_DownloadsUploadAndFactoryReset()
        {
            string entry = "1412260815233" + Device.Nums["D1_GEN_V_NOM"].ToString("00000") + "11";
            Device.Logs.Add(entry);
            Device.Alarms.Add(entry);
            Device["D1_GEN_KW_NOM"] = 250;
            Connect();

            string gensys = Protocol.DownloadFromDevice(LCommType.FILE, "GensysFile") as string;
            string log = Protocol.DownloadFromDevice(LCommType.FILE, "LogFile") as string;
            string alarms = Protocol.DownloadFromDevice(LCommType.FILE, "AlarmsFaults") as string;

            string line = "V" + Device.Nums["D1_GEN_V_NOM"].ToString("00000") + "\t";
            string path = Path.Combine(Path.GetTempPath(), "compactv2-" + Guid.NewGuid().ToString("N") + ".txt");
            string result;
            try
            {
                File.WriteAllText(path, gensys.Replace(line + "0\t", line + "400\t"));
                result = Protocol.UploadToDevice(LCommType.FILE, new object[] { path }) as string;
            }
            finally
            {
                File.Delete(path);
            }
            ushort uploaded = Device["D1_GEN_V_NOM"];

            sbyte reset = Write("D1_RESET_FACTORY", 1);
            List<LVariableIF> after = Protocol.DownloadFromDevice(LCommType.SCADA_ONE,
                new List<LVariableIF> { new LVarParameter() { Name = "D1_RESET_FACTORY", Num = Num("D1_RESET_FACTORY") } }) as List<LVariableIF>;

            Assert.Contains("Type:A56Z0\r\nVersion:v2.00", gensys);
            Assert.Contains("V" + Device.Nums["D1_GEN_KW_NOM"].ToString("00000") + "\t250", gensys);
            Assert.Contains(entry, log);
            Assert.Contains("Alarms\r\n" + entry, alarms);
            Assert.StartsWith("Compilation result", result);
            Assert.Equal(400, uploaded);
            Assert.Equal(0, reset);
            Assert.Equal(0, Device["D1_GEN_V_NOM"]);
            Assert.Equal(0, Device["D1_GEN_KW_NOM"]);
            Assert.Equal(0, Convert.ToInt32(after[0].Value));
        }

        // Upload all then download all: the equations travel with the other parameters in the
        // parameter file and come back into the equation lines of another data set.
        [Fact]
        public void ParameterFile_CarriesTheEquations()
        {
            EasyFlexLine line = Data.EasyFlexLines[49];
            line.Variable1 = int.Parse(Num("D1_VOLT_BATT"));
            line.Variable2 = 240;
            line.Bitfield = 0x04;
            line.Operator = 2;
            line.Result = int.Parse(Num("D1_RELAY2"));
            Connect();

            string path = Path.Combine(Path.GetTempPath(), "compactv2-" + Guid.NewGuid().ToString("N") + ".txt");
            try
            {
                // The parameter part of the file the device posts (FormatFileExport; its label
                // part may ask the user about a label, a WPF message box).
                List<string> parameters = Data.Where(v => int.Parse(((LVarParameter)v).Num) >= 10000).Select(v => v.Name).ToList();
                File.WriteAllText(path, LProtocolGensysCompact.FormatParamExport(Data, parameters) + "\r\n{END OF FILE}");
                Protocol.UploadToDevice(LCommType.FILE, new object[] { path });
            }
            finally
            {
                File.Delete(path);
            }
            LDataGensysCompact other = new LDataGensysCompact(LDeviceGensysCompact.PRODUCT_PRIME);
            LProtocolGensysCompact reader = new LProtocolGensysCompact(other);
            // As the device downloads all: the file is read into the data's own variables.
            reader.DeformatFile(Protocol.DownloadFromDevice(LCommType.FILE, "GensysFile") as string, other);

            EasyFlexLine back = other.EasyFlexLines[49];
            Assert.Equal(240, Device["D1_EASYFLEX50_VAR2"]);
            Assert.Equal(new[] { line.Bitfield, line.Variable1, line.Variable2, line.Operator, line.Condition, line.Result },
                new[] { back.Bitfield, back.Variable1, back.Variable2, back.Operator, back.Condition, back.Result });
        }
    }
}
