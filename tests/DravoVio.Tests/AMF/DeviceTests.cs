using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using DeviceStandIn;
using DravoVio.Device;
using DravoVio.Device.AMF;
using DravoVio.Device.AMF.Define;
using DravoVio.Util;
using Xunit;

namespace DravoVio.Tests.AMF
{
    /// <summary>
    /// The AMF COMPACT device as the program finds, creates and drives it, against the stand-in.
    /// Its host is "localhost": the program refuses a second connection to a host, and the other
    /// compact tests hold 127.0.0.1. The login runs with the read-only password: with the right to
    /// edit, the device asks the user (a WPF message box) before it goes on.
    /// </summary>
    public class DeviceTests : IDisposable
    {
        private const string Host = "localhost";
        private readonly AmfDevice _standIn;
        private readonly StandIn _server;
        private readonly LDeviceGensysCompact _device;

        public DeviceTests()
        {
            using (Stream stm = typeof(LDataGensysCompact).Assembly.GetManifestResourceStream(LDeviceGensysCompact.NAMESPACE + ".GensysCompact_Variable_en_AMF.xml"))
            {
                _standIn = new AmfDevice(stm);
            }
            _server = new StandIn(_standIn);

            // As LDeviceMng creates the device New device chose: by the plug-in's name, index 5.
            LAddonMng addons = new LAddonMng("./", "DravoVio.Device.*.dll", "DravoVio.Device.LDeviceIF");
            addons.Find();
            _device = (LDeviceGensysCompact)addons.CreateInstance("AMF COMPACT", "A56-AMF", 5);
            _device.Config.Name = Host;
            _device.Config.Port = _server.ServeModbus().ToString();
            _device.Config.HTTPPort = _server.ServeHttp().ToString();
        }

        public void Dispose()
        {
            // A transfer thread still running would be aborted, which .NET 10 refuses.
            WaitFor(() => !_device.bloc_device);
            Thread.Sleep(500);
            _device.CloseDevice();
            _server.Dispose();
        }

        private static bool WaitFor(Func<bool> done)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!done() && watch.ElapsedMilliseconds < 10000)
            {
                Thread.Sleep(10);
            }
            return done();
        }

        private void Connect(string password)
        {
            _device.Config.Password = password;
            _device.HandleCommand("Connection");
        }

        // Created at index 5 as the AMF with its own variable set (found: Device/FindDevicesTests).
        [Fact]
        public void Created_AtIndex5()
        {
            Assert.True(_device.IsAMF);
            Assert.Equal("A56-AMF", _device.TypeProduct);
            Assert.Equal("DravoVio.Device.AMF", _device.Namespace);
            Assert.Equal(_standIn.Nums.Count, _device.Data.Count());
            Assert.Equal(_standIn.Nums["D1_FREQ_P"].ToString(), ((LVarParameter)_device.Data["D1_FREQ_P"]).Num);
            Assert.Equal(new[] { "Alarm", "GMSetting", "ActivePowerRegulation", "FrequencyRegulation", "VoltageRegulation" },
                _device.GetSpecData().SelectNodes("//Nav/@Tag").Cast<System.Xml.XmlNode>().Select(n => n.Value));
        }

        // Connect: Modbus link, password level, access rights, product information; the second
        // command disconnects.
        [Fact]
        public void Connect_ReadsTheProductAndDisconnects()
        {
            _standIn["D1_SERIAL_NUMBER1"] = 12;
            _standIn["D1_SERIAL_NUMBER2"] = 'A';
            _standIn["D1_SERIAL_NUMBER3"] = 7;

            Connect("");
            bool connected = _device.ConnState;
            int level = _device.Level;
            ushort rights = _standIn["D1_MODBUS_ACCESS_RIGHTS"];
            _device.HandleCommand("Connection");

            Assert.True(connected);
            Assert.Equal(0, level);
            Assert.Equal(0x8000, rights);
            Assert.Equal("12A0007", _device.SerialNumber);
            Assert.Equal("v1.05", _device.SoftVersion);
            Assert.False(_device.ConnState);
            Assert.Equal(-1, _device.Level);
        }

        // A refused password: no login, the link is closed and the host free again.
        [Fact]
        public void Connect_RefusedPassword()
        {
            Connect("nope");
            string status = _device.Status;
            bool connected = _device.ConnState;
            Connect("");

            Assert.False(connected);
            Assert.EndsWith("Invalid password", status);
            Assert.True(_device.ConnState);
        }

        // Live values of the speed regulation page (its DisplayVars), read on the device's
        // transfer thread into its data.
        [Fact]
        public void LiveValues_OfTheSpeedRegulationPage()
        {
            _standIn["D1_GEN_F_PCT"] = unchecked((ushort)-125);
            _standIn["D1_FREQ_PID"] = 250;
            _standIn["D1_MY_F_FCENTER"] = 5000;
            Connect("");

            _device.DownloadData(LCommType.SCADA_ONE, new List<string> { "D1_GEN_F_PCT", "D1_FREQ_PID", "D1_MY_F_FCENTER" });

            Assert.True(WaitFor(() => Equals(_device.Data["D1_MY_F_FCENTER"].Value, 50.0)));
            Assert.Equal(-12.5, _device.Data["D1_GEN_F_PCT"].Value);
            Assert.Equal(25.0, _device.Data["D1_FREQ_PID"].Value);
        }

        // Writes need the right to edit: the read-only level is refused before anything is sent.
        [Fact]
        public void Write_RefusedAtTheReadOnlyLevel()
        {
            Connect("");
            _device.Data["D1_GEN_V_NOM"].Value = 400;

            bool started = _device.UploadData(LCommType.WRITECONFIG, new List<string> { "D1_GEN_V_NOM" });

            Assert.False(started);
            Assert.EndsWith("Access denied", _device.Status);
            Assert.Equal(0, _standIn["D1_GEN_V_NOM"]);
        }

        // The alarm archive's entries: date, time with tenths, the variable's number and label
        // (tagged when level 2), On or Off; a number of no variable is Unknown.
        [Fact]
        public void AlarmEntries_Deformatted()
        {
            LVarParameter var = (LVarParameter)_device.Data["D1_GEN_V_NOM"];
            string archive = "1412260815233" + var.Num.PadLeft(5, '0') + "11" + "010126000000000000000";

            List<LLog> logs = _device.DeformatFaultAlarmLog(archive.Substring(0, 40));

            Assert.Equal(2, logs.Count);
            Assert.Equal(new[] { "14/12/26", "08:15:23.300", var.Label + " (Level 2)", var.Num, "On" },
                new[] { logs[0].Date, logs[0].Time, logs[0].Label, logs[0].Variable, logs[0].State });
            Assert.Equal(new[] { "Unknown", "Unknown", "Off" }, new[] { logs[1].Label, logs[1].Variable, logs[1].State });
        }
    }
}
