using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Threading;
using DeviceStandIn;
using DravoVio.Device;
using DravoVio.Device.GensysCompactV2;
using DravoVio.Device.GensysCompactV2.Define;
using DravoVio.Util;
using Xunit;

namespace DravoVio.Tests.GensysCompactV2
{
    /// <summary>
    /// The GENSYS COMPACT V2 device as the program finds, creates and drives it, against the
    /// stand-in. The login runs with the read-only password: with the right to edit, the device
    /// asks the user (a WPF message box) before it goes on. Each test closes the device, which
    /// frees its host in the program's list of connected hosts.
    /// </summary>
    public class DeviceTests : IDisposable
    {
        private const string Host = "localhost";
        private readonly CompactV2Device _standIn;
        private readonly StandIn _server;
        private LDeviceGensysCompact _device;

        public DeviceTests()
        {
            using (Stream stm = typeof(LDataGensysCompact).Assembly.GetManifestResourceStream(LDeviceGensysCompact.NAMESPACE + ".GensysCompact_Variable_en_MAINS.xml"))
            {
                _standIn = new CompactV2Device(stm, "A56Z1");
            }
            _server = new StandIn(_standIn);
            _device = Create(LDeviceGensysCompact.PRODUCT_MAINS, "GENSYS COMPACT MAINS 2.00 - A56-MAINS");
        }

        public void Dispose()
        {
            // A transfer thread still running would be aborted, which .NET 10 refuses.
            WaitFor(() => !_device.bloc_device);
            Thread.Sleep(500);
            _device.CloseDevice();
            _server.Dispose();
        }

        // As LDeviceMng creates the device New device chose: by the plug-in's name and the model's
        // index; its settings point at the stand-in.
        private LDeviceGensysCompact Create(int index, string model)
        {
            LAddonMng addons = new LAddonMng("./", "DravoVio.Device.*.dll", "DravoVio.Device.LDeviceIF");
            addons.Find();
            LDeviceGensysCompact device = (LDeviceGensysCompact)addons.CreateInstance("GENSYS COMPACT V2", model, index);
            device.Config.Name = Host;
            device.Config.Port = _server.ServeModbus().ToString();
            device.Config.HTTPPort = _server.ServeHttp().ToString();
            return device;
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

        // Created at index 0 as the PRIME and at 1 as the MAINS, each with the V2 variable set and
        // its equation lines (found: Device/FindDevicesTests).
        [Theory]
        [InlineData(0, "A56Z0", true)]
        [InlineData(1, "A56Z1", false)]
        public void Created_ForEachModel(int index, string type, bool prime)
        {
            _device.CloseDevice();
            _device = Create(index, "GENSYS COMPACT V2");

            Assert.Equal(prime, _device.IsPrime);
            Assert.Equal(!prime, _device.IsMains);
            Assert.Equal(type, _device.TypeProduct);
            Assert.Equal("DravoVio.Device.GensysCompactV2", _device.Namespace);
            Assert.Equal(_standIn.Nums.Count, _device.Data.Count());
            Assert.Equal(_standIn.Nums["D1_GEN_V_NOM"].ToString(), ((LVarParameter)_device.GetVarByNum(_standIn.Nums["D1_GEN_V_NOM"].ToString())).Num);
            Assert.Equal(50, _device.EasyFlexLines.Count);
            Assert.Equal(_device.EasyFlexNbLine, _device.EasyFlexLines.Count);
        }

        // Connect: Modbus link, password level, access rights, product information of the V2
        // firmware; the second command disconnects.
        [Fact]
        public void Connect_ReadsTheProductAndDisconnects()
        {
            _standIn["D1_SERIAL_NUMBER1"] = 21;
            _standIn["D1_SERIAL_NUMBER2"] = 'B';
            _standIn["D1_SERIAL_NUMBER3"] = 42;

            Connect("");
            bool connected = _device.ConnState;
            int level = _device.Level;
            ushort rights = _standIn["D1_MODBUS_ACCESS_RIGHTS"];
            _device.HandleCommand("Connection");

            Assert.True(connected);
            Assert.Equal(0, level);
            Assert.Equal(0x8000, rights);
            Assert.Equal("21B0042", _device.SerialNumber);
            Assert.Equal("v2.00", _device.SoftVersion);
            Assert.False(_device.ConnState);
            Assert.False(LProtocolGensysCompact.isCurrentHostConnected(Host.ToUpper()));
        }

        // A V1 firmware is not this plug-in's: the login stops and the host is free again.
        [Fact]
        public void Connect_RefusesAnotherMajorVersion()
        {
            _standIn["D1_VERSION_1"] = 'v' << 8 | '1';

            Connect("");

            Assert.False(_device.ConnState);
            Assert.EndsWith("Version not supported!", _device.Status);
            Assert.False(LProtocolGensysCompact.isCurrentHostConnected(Host.ToUpper()));
        }

        // Live values of the engine meter page, read on the device's transfer thread into its
        // data, scaled by each variable's decimals.
        [Fact]
        public void LiveValues_OfTheEngineMeterPage()
        {
            _standIn["D1_ENGINE_RPM"] = 1500;
            _standIn["D1_NB_DEM"] = 12;
            _standIn["D1_VOLT_BATT"] = 245;
            Connect("");

            _device.DownloadData(LCommType.SCADA_ONE, new List<string> { "D1_ENGINE_RPM", "D1_NB_DEM", "D1_VOLT_BATT" });

            Assert.True(WaitFor(() => Equals(_device.Data["D1_NB_DEM"].Value, 12)));
            Assert.Equal(1500, _device.Data["D1_ENGINE_RPM"].Value);
            Assert.Equal(245, _device.Data["D1_VOLT_BATT"].Value);
        }

        // Values read now (the CANopen and engine meter pages): copies, in the order asked, the
        // data keeps its own values; nothing is read without a link.
        [Fact]
        public void ValuesReadNow_AreCopies()
        {
            _standIn["D1_OIL_PRESSURE_SELECT"] = 2;
            _standIn["D1_WATER_TEMP_SELECT"] = 3;
            List<LVariableIF> offline = _device.DownloadDataValues(new List<string> { "D1_OIL_PRESSURE_SELECT" });
            Connect("");

            List<LVariableIF> read = _device.DownloadDataValues(new List<string> { "D1_OIL_PRESSURE_SELECT", "D1_WATER_TEMP_SELECT" });

            Assert.Null(offline);
            Assert.Equal(new object[] { 2, 3 }, read.Select(v => v.Value));
            Assert.Equal(0.0, _device.Data["D1_OIL_PRESSURE_SELECT"].Value);
        }

        // The device's files need the right to edit: at the read-only level nothing is fetched.
        [Fact]
        public void FileDownload_RefusedAtTheReadOnlyLevel()
        {
            Connect("");

            _device.DownloadData(LCommType.HTTP, new List<string> { "LogFile" });

            Assert.True(WaitFor(() => _device.Status.EndsWith("Access denied")));
        }

        // Update firmware below its message box and progress windows: the archive's files,
        // extracted beside it, each reach the device by an update transfer, which the read-only
        // login may make (the update itself checks the level: see the refusal below).
        [Fact]
        public void UpdateFirmware_ArchiveFilesReachTheDevice()
        {
            string folder = Path.Combine(Path.GetTempPath(), "compactv2-" + Guid.NewGuid().ToString("N"));
            Dictionary<string, byte[]> files = Archive(folder);
            Connect("");
            try
            {
                bool extracted = _device.ExtractZipFile(Path.Combine(folder, "update.zip"), folder);
                foreach (string name in files.Keys)
                {
                    _device.UploadData(LCommType.UPDATE, Path.Combine(folder, name));
                    Assert.True(WaitFor(() => _standIn.Files.ContainsKey(name) && !_device.bloc_device));
                }

                Assert.True(extracted);
                Assert.False(_device.IsUploadFailed);
                foreach (KeyValuePair<string, byte[]> file in files)
                    Assert.Equal(file.Value, _standIn.Files[file.Key]);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        // Update firmware needs the right to edit: at the read-only level the archive is neither
        // extracted nor sent.
        [Fact]
        public void UpdateFirmware_RefusedAtTheReadOnlyLevel()
        {
            string folder = Path.Combine(Path.GetTempPath(), "compactv2-" + Guid.NewGuid().ToString("N"));
            Archive(folder);
            Connect("");
            try
            {
                _device.UpdateFile(Path.Combine(folder, "update.zip"));

                Assert.EndsWith("Update failed", _device.Status);
                Assert.False(File.Exists(Path.Combine(folder, "GENSYSCompact.nfo")));
                Assert.Empty(_standIn.Files);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        // A firmware archive (update.zip in folder) with the five files of an update.
        private static Dictionary<string, byte[]> Archive(string folder)
        {
            Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();
            Directory.CreateDirectory(folder);
            using (ZipArchive zip = ZipFile.Open(Path.Combine(folder, "update.zip"), ZipArchiveMode.Create))
            {
                foreach (string name in new[] { "GENSYSCompact.nfo", "GENSYSCompact.h86", "langueFrancais.bin", "langueEspagnol.bin", "langueItalien.bin" })
                {
                    files[name] = Encoding.ASCII.GetBytes(name + " " + files.Count);
                    using (Stream entry = zip.CreateEntry(name).Open())
                        entry.Write(files[name], 0, files[name].Length);
                }
            }
            return files;
        }

        // The oil pressure and water temperature take the unit and decimals of the measure the
        // control settings page chose for them.
        [Fact]
        public void EngineMeasures_FollowTheirInput()
        {
            LConstantGensysCompact constant = ((LDataGensysCompact)_device.Data).Constant;
            LVarParameter measure = (LVarParameter)_device.Data["D1_AN_MEASURE2"];
            measure.Unit = constant.GetUnit("bar");
            measure.ChangeAccuracy(constant.GetAccuracy("1"));
            ((LVarParameter)_device.Data["D1_J1939_WATER_TEMP"]).Unit = constant.GetUnit("°C");

            _device.SetOilPressureVarAffected("D1_AN_MEASURE2");
            _device.SetWaterTempVarAffected("D1_J1939_WATER_TEMP");

            foreach (string name in new[] { "D1_OIL_PRESS", "D1_LV_MIN_OIL_PRESS", "D1_LV2_MIN_OIL_PRESS", "D1_LV_OIL_PRESS_PRELUB" })
            {
                Assert.Equal("bar", ((LVarParameter)_device.Data[name]).Unit.Name);
                Assert.Equal(1, ((LVarParameter)_device.Data[name]).Accuracy.Place);
            }
            Assert.Equal("°C", ((LVarParameter)_device.Data["D1_LV_MAX_WATER_TEMP"]).Unit.Name);
        }
    }
}
