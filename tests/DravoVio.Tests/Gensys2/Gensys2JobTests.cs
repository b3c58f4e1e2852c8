/*
 * Drives the GENSYS 2.0 device object through each of its jobs: creation per model, connecting
 * with a password level, reading and writing variables, changing passwords, alarm, fault and log
 * downloads, configuration files, and firmware updates from the SD card. Most tests set up the
 * Controller (registers, units, rights, raised events or files), call one `Dev` method, and then
 * check either `Dev`'s own state or the Controller's. `Var` and `Dev.Data` give the device's
 * variable table. Connecting always comes first, since the password chosen there sets the level
 * that later calls run under.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using DravoVio.Device;
using DravoVio.Device.Gensys2;
using DravoVio.Device.Gensys2.Define;
using DravoVio.Util;
using Xunit;

namespace DravoVio.Tests.Gensys2
{
    /// <summary>
    /// One test per job of the GENSYS 2.0 module, through the device's own classes against the
    /// stand-in. (Found by FindDevices: Device/FindDevicesTests.)
    /// </summary>
    public class Gensys2JobTests : Gensys2Test
    {
        [Fact]
        public void CreatedForEachModelWithItsHardwareVariables()
        {
            // `LAddonMng` searches "./" for the GENSYS 2.0 plug-in assembly and builds instances
            // of its `LDeviceIF` implementation.
            LAddonMng addons = new LAddonMng("./", "DravoVio.Device.Gensys2.dll", "DravoVio.Device.LDeviceIF");
            addons.Find();
            string[] models = { "GENSYS 2.0 - A53Z0", "GENSYS 2.0 CORE - A53Z1", "GENSYS 2.0 LT - A53Z2", "GENSYS 2.0 MARINE - A53Z3", "GENSYS 2.0 CORE MARINE - A53Z4", "MASTER 2.0 - A54Zx / A53Cx" };
            for (int k = 0; k < models.Length; k++)
            {
                // As LDeviceMng.CreateDevice, which then writes V0819/V0919 for the model and merges
                // the WPF resources (not run here): the table must hold both.
                LDeviceIF dev = (LDeviceIF)addons.CreateInstance("GENSYS 2.0", models[k], k);
                // The model string passed in must come back unchanged as `HwTypeInRange`.
                Assert.Equal(models[k], dev.Config.HwTypeInRange);
                Assert.NotNull(dev.Data["V0819"]);
                Assert.NotNull(dev.Data["V0919"]);
            }
        }

        [Fact]
        public void ConnectsWithThePasswordLevel()
        {
            // Password "2" must give level 2, which the asserts below show also enables advanced
            // mode and file transfer.
            Dev.ConnectDevice(Host, "2");

            Assert.True(Dev.ConnState);
            Assert.Equal(2, Dev.Level);
            Assert.True(Dev.LevelAdvanced);
            Assert.True(Dev.FileTransferEnable);
            Assert.Equal("v5.02", Dev.GSoftVersion);
            Assert.True(Dev.IsGSoftv5);
            // `BlocDevice[8]` holds 1610. The password test builds the level label from this
            // value.
            Assert.Equal(1610, Dev.BlocDevice[8]);
        }

        [Fact]
        public void ConnectionMenuReconnectsAfterADisconnect()
        {
            // The reconnect below passes `Config.Password`, so the first `ConnectDevice` must
            // leave "2" there for level 2 to come back.
            Dev.Config.Name = Host;
            Dev.ConnectDevice(Dev.Config.Name, "2");
            Dev.DisconnectDevice(Dev.Config.Name);

            // Device > Connection's call (HandleCommand names WPF types, so it cannot run here)
            Dev.ConnectDevice(Dev.Config.Name, Dev.Config.Password);

            Assert.True(Dev.ConnState);
            Assert.Equal(2, Dev.Level);
        }

        [Fact]
        public void RefusedPasswordLeavesItDisconnected()
        {
            Dev.ConnectDevice(Host, "wrong");

            Assert.False(Dev.ConnState);
            // A refused password leaves `Level` at -1 and the status text "Invalid password".
            Assert.Equal(-1, Dev.Level);
            Assert.Equal("Invalid password", Dev.Status);
        }

        [Fact]
        public void LiveValuesOfAPageWithUnitAndAccuracy()
        {
            Controller.Registers[2048] = 2305;
            // The raw value is 2305 with unit code 0x4000 | 1. Per the asserts, it must read as
            // 230.5 in V and format as "230.5".
            Controller.Units[2048] = 0x4000 | 1;
            Dev.ConnectDevice(Host, "0");

            // The unit download comes first, then the values of V2048 and A0031.
            Assert.True(Dev.DownloadData(LCommType.SCADA_UNIT, new List<string> { "V2048" }));
            Assert.True(Dev.DownloadData(LCommType.SCADA_ONE, new List<string> { "V2048", "A0031" }));

            Assert.Equal(230.5, Var("V2048").Value);
            Assert.Equal("V", Var("V2048").Unit.Label);
            Assert.Equal("230.5", Var("V2048").ValueFormatted);
        }

        [Fact]
        public void WritesASearchedVariableWithItsEquationRight()
        {
            Dev.ConnectDevice(Host, "2");
            Var("V1006").Value = 1500.0;
            // With `EquaModif` set to "Y", listing W1006 beside V1006 writes the equation right,
            // which appears as 1 in `Controller.Rights[1006]`.
            Var("V1006").EquaModif = "Y";

            Assert.True(Dev.UploadData(LCommType.CONFIG, new List<string> { "V1006", "W1006" }, null));

            Assert.Equal(1500, Controller.Registers[1006]);
            Assert.Equal(1, Controller.Rights[1006]);
        }

        [Fact]
        public void ChangesALevelPassword()
        {
            Dev.ConnectDevice(Host, "2");
            // 1610 + 1 formats as "L1611". The reconnect with "new1" giving level 1 shows that
            // this label holds level 1's password.
            string label = string.Format("L{0:D4}", Dev.BlocDevice[8] + 1);

            Assert.True(Dev.UploadData(LCommType.PASSWORD, new List<string> { label, "new1" }, null));

            Dev.DisconnectDevice(Host);
            Dev.ConnectDevice(Host, "new1");
            Assert.Equal(1, Dev.Level);
        }

        [Fact]
        public void AlarmsAndFaultsParsedAndAlarmsReset()
        {
            // `Raise` takes the kind, label, variable number and value. The variable number comes
            // back in the log as "V2345".
            Controller.Raise("Alarm", "OIL PRESSURE", 2345, 1);
            Controller.Raise("Fault", "OVERSPEED", 2400, 1);
            Dev.ConnectDevice(Host, "1");

            LLog alarm = Assert.Single(Dev.DownloadLog("Alarm"));
            Assert.Equal("OIL PRESSURE", alarm.Label);
            Assert.Equal("V2345", alarm.Variable);
            Assert.Equal("1", alarm.Value);
            Assert.Equal("OVERSPEED", Assert.Single(Dev.DownloadLog("Fault")).Label);

            // Requesting page m911.html clears the alarms but not the faults.
            Assert.True(Dev.DeviceHTTPPage("m911.html"));
            Assert.Empty(Dev.DownloadLog("Alarm"));
            Assert.Single(Dev.DownloadLog("Fault"));
        }

        [Fact]
        public void DownloadsTheFilesAndUploadsAConfiguration()
        {
            Controller.Raise("Log", "PARAMETER CHANGED", 1006, 1200);
            Dev.ConnectDevice(Host, "1");

            // The raised log entry also leaves 1200 in register 1006. The parameter file lists it
            // as "V1006 1200", and `DownloadAllConfig` reads it back into V1006.
            Assert.Contains("V1006 1200", Dev.DownloadHTTPFile("GensysFile"));
            Assert.Contains("PARAMETER CHANGED V1006=1200", Dev.DownloadHTTPFile("LogFile"));
            Assert.True(Dev.DownloadAllConfig());
            Assert.Equal(1200.0, Var("V1006").Value);

            string path = Path.GetTempFileName();
            try
            {
                File.WriteAllText(path, "V1007 42\r\n");
                // `UploadFile` returns the device's HTML reply, which counts the variable lines
                // written.
                Assert.Contains("<div class=\"MsgOK\">1 parameters written</div>", Dev.UploadFile(LCommType.FILE, path));
                Assert.Equal(42, Controller.Registers[1007]);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void DownloadAllThenUploadAllKeepsTheDecimals()
        {
            Controller.Raise("Log", "PARAMETER CHANGED", 1006, 1234);
            // Register 1006 carries unit code 0x4000 (1234 reads as 123.4) and register 1007
            // carries 0x8000 (2305 reads as 23.05). The round trip must undo that scaling to
            // restore the same raw registers.
            Controller.Units[1006] = 0x4000;
            Controller.Raise("Log", "PARAMETER CHANGED", 1007, 2305);
            Controller.Units[1007] = 0x8000;
            Dev.ConnectDevice(Host, "1");

            Assert.True(Dev.DownloadAllConfig());
            Assert.True(Dev.UploadAllConfig());

            Assert.Equal(1234, Controller.Registers[1006]);
            Assert.Equal(2305, Controller.Registers[1007]);
        }

        [Fact]
        public void ListsTheSDCardAndUpdatesFromAFile()
        {
            Controller.Files["SD/A53Z1_v5.10.bin"] = Encoding.ASCII.GetBytes("v5.10");
            Controller.Files["SD/A53Z1_v5.11.bin"] = Encoding.ASCII.GetBytes("v5.11");
            Dev.ConnectDevice(Host, "1");

            Assert.True(Dev.ListSDFiles());
            Assert.Equal(new[] { "A53Z1_v5.10.bin", "A53Z1_v5.11.bin" }, Dev.ListFilesSDCard.Select(i => i.Label));

            // The second listed entry's `Value` plus one selects A53Z1_v5.11.bin, so the
            // Controller ends up reporting that file's content, "v5.11".
            Assert.True(Dev.UpdateFirmwareFromSDCard(Dev.ListFilesSDCard[1].Value + 1));
            Assert.Equal("v5.11", Controller.Version);
        }
    }
}
