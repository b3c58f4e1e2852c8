/*
 * Tests that drive each LDeviceLorrotec job against Remote, the register-holding device model that
 * LorrotecTest serves on local UDP and HTTP ports. A test presets Remote's Registers, ModbusFlags,
 * Flash, serial or version, connects, runs the job, and then checks Dev.Data or Remote. Jobs sent
 * through SendCommand finish on another thread, so the test waits for the matching "succeed" or
 * "failed" text in Status before it asserts. Private job steps are reached by reflection through
 * Call, and the parameter-file tests write into the fixture's temporary Dir.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DravoVio.Comm;
using DravoVio.Device;
using DravoVio.Device.Lorrotec;
using DravoVio.Util;
using Xunit;

namespace DravoVio.Tests.Lorrotec
{
    /// <summary>
    /// The jobs of the LORROTEC plug-in, each as far as it runs below the views.
    /// </summary>
    public class JobTests : LorrotecTest
    {
        [Fact]
        public void Connect_GoodPasswordGivesItsLevel()
        {
            // The fixture maps "1234" to level 2 in Remote.Passwords, so the reply to this
            // password becomes PwLevel 2.
            Assert.Equal(0, Dev.Connect(Host, Password));

            Assert.True(Dev.ConnStatus);
            Assert.Equal(2, Dev.PwLevel);
            Assert.Equal(Host + " : Connected. Password level: 2", Dev.Status);

            Dev.Disconnect();
            Assert.False(Dev.ConnStatus);
        }

        [Fact]
        public void DownloadAllConfig_ReadsSerialVersionAndTheThreeBlocks()
        {
            Remote.SerialNumber = "A51Z2-0042";
            Remote.SoftVersion = "2.13";
            Remote.Registers[1006] = 5;
            Remote.Registers[11253] = 1500;
            // The register holds the word 65533, and V21234 must read back as -3, so the download
            // has to convert this block's words as signed values.
            Remote.Registers[21234] = unchecked((ushort)-3);
            Connect();

            Call(Dev, "DownloadAllConfig");

            WaitStatus("Download succeed", "Download failed");
            Assert.Equal("A51Z2-0042", Dev.SerialNum);
            Assert.Equal("2.13", Dev.SoftVer);
            Assert.Equal(5d, Dev.Data["V01006"].Value);
            Assert.Equal(1500d, Dev.Data["V11253"].Value);
            Assert.Equal(-3d, Dev.Data["V21234"].Value);
        }

        [Fact]
        public void UploadPage_WritesReachTheDevice()
        {
            Connect();
            Dev.Data["V11033"].Value = 20;
            Dev.Data["V21001"].Value = -4;

            // V99999 has no entry in the table, yet the status must still end in "Upload succeed",
            // so a name that isn't found does not fail the batch.
            Dev.SendCommand(LDeviceLorrotec.DeviceCommand.SET_VARS, new List<string> { "V11033", "V21001", "V99999" });

            WaitStatus("Upload succeed", "Upload failed");
            Assert.Equal(20, Remote.Registers[11033]);
            // -4 goes out as the two's-complement word 65532.
            Assert.Equal(unchecked((ushort)-4), Remote.Registers[21001]);
        }

        [Fact]
        public void StartScada_PollsThePageVariables()
        {
            Connect();
            Remote.Registers[10000] = 230;
            Remote.Registers[12010] = 1;

            Dev.StartScada(new List<string> { "V10000", "V12010" });

            // Polling runs off the test thread, so WaitFor retries every 10 ms for up to 10 s
            // until both values have arrived.
            Assert.True(WaitFor(() => 230d.Equals(Dev.Data["V10000"].Value) && 1d.Equals(Dev.Data["V12010"].Value)));
        }

        [Fact]
        public void ModifVar_WritesValueAndModbusFlag_ThenFlash()
        {
            Remote.ModbusFlags[11005] = 1;
            Connect();

            Dev.SendCommand(LDeviceLorrotec.DeviceCommand.GET_MODBUS, "V11005");
            WaitStatus("Download succeed", "Download failed");
            // GET_MODBUS copies Remote's flag for the register into the variable's
            // ChangedByModbus.
            Assert.Equal(1, Var("V11005").ChangedByModbus);

            Var("V11005").Value = 42;
            Var("V11005").ChangedByModbus = 0;
            // Both the new value and the cleared ChangedByModbus must reach Remote: the register
            // becomes 42 and its flag 0.
            Dev.SendCommand(LDeviceLorrotec.DeviceCommand.MODIF_VAR, "V11005", 1);
            WaitStatus("Upload succeed", "Upload failed");
            Assert.Equal(42, Remote.Registers[11005]);
            Assert.Equal(0, Remote.ModbusFlags[11005]);

            Dev.SendCommand(LDeviceLorrotec.DeviceCommand.SAVE_FLASH, null);
            WaitStatus("Save flash succeed", "Save flash failed");
            // Only SAVE_FLASH copies the register into Remote.Flash, so the earlier upload alone
            // would leave Flash unchanged.
            Assert.Equal(42, Remote.Flash[11005]);
        }

        [Fact]
        public void ParameterFile_SaveThenOpenRestoresValuesAndInitBlock()
        {
            string path = Path.Combine(Dir, "A51Z2.txt");
            Dev.Data["V11001"].Value = 400;
            Dev.Data["V21234"].Value = -7;
            // The equation text is saved and restored with the parameters, including its {INIT L1}
            // block.
            Dev._data.equation_ = "{INIT L1}\r\nL1 = V11001\r\n";
            Assert.Equal(0, ImportExport.SaveTxtParam(path));

            Dev.Data["V11001"].Value = 0;
            Dev.Data["V21234"].Value = 0;
            Dev._data.equation_ = "";
            Assert.Equal(0, ImportExport.LoadTxtParam(path));

            Assert.Equal(400d, Dev.Data["V11001"].Value);
            Assert.Equal(-7d, Dev.Data["V21234"].Value);
            Assert.Equal("{INIT L1}\r\nL1 = V11001\r\n", Dev._data.equation_);
            // Each parameter line holds five tab-separated fields: name, value, name again, min,
            // max. For V11001 the bounds are written as -32768 and +32767.
            Assert.Equal("V11001\t400\tV11001\t-32768\t+32767", File.ReadLines(path).Single(l => l.StartsWith("V11001\t")));
        }

        [Fact]
        public void ParameterFile_DeviceToPcAndPcToDeviceOverHttp()
        {
            string url = "http://" + Host + ":" + Dev.Config.HTTPPort + "/";
            string received = null;
            LCommWeb web = new LCommWeb();
            // The next lines read received right after Get and Post return, so Completed has
            // already fired by then.
            web.Completed += text => received = text;

            // Device -> PC: the file GET /A51_File.txt makes from the device's table opens here.
            Remote.Registers[11002] = 77;
            web.Get(url + "A51_File.txt");
            string path = Path.Combine(Dir, "A51_File.txt");
            File.WriteAllText(path, received);
            // The text fetched over HTTP goes through the same LoadTxtParam as a saved file, so
            // the 77 read from the register ends up in V11002.
            Assert.Equal(0, ImportExport.LoadTxtParam(path));
            Assert.Equal(77d, Dev.Data["V11002"].Value);

            // PC -> device: a saved file posted to /m360.htm as field "e" loads into the device.
            Dev.Data["V11002"].Value = 91;
            ImportExport.SaveTxtParam(path);
            web.Get(url + "m360.htm");
            web.Post(url + "m360.htm", path, "e");
            // ParseUploadResult is private and static, so Call gets the Type and invokes with a
            // null target.
            Assert.Equal("712 parameters loaded", Call(typeof(LFileLorrotec), "ParseUploadResult", received));
            Assert.Equal(91, Remote.Registers[11002]);
        }

        [Fact]
        public void SaveCurve_Export2WritesTheCsv()
        {
            string path = Path.Combine(Dir, "curves.csv");
            string csv = "V10000(V10000),V10001(V10001),V10002(V10002),V10003(V10003),\r\n230,231,,,\r\n";

            Assert.Equal(0, ImportExport.Export2(csv, path));

            Assert.StartsWith(csv, File.ReadAllText(path));
            // Giving a directory as the destination makes Export2 return -1 instead of 0.
            Assert.Equal(-1, ImportExport.Export2(csv, Dir));
        }
    }
}
