using System;
using System.Collections.Generic;
using System.IO;
using DravoVio.Device;
using DravoVio.Device.Lorrotec2V1;
using DravoVio.Device.Lorrotec2V1.Define;
using Xunit;

namespace DravoVio.Tests.Lorrotec2V1
{
    /// <summary>
    /// One test per job of the LORROTEC 2.0 V1 plug-in, through its own classes against the
    /// stand-in.
    /// </summary>
    public class JobTests : Lorrotec2Test
    {
        [Fact]
        public void EachProductGetsItsVariables()
        {
            // ILS data is expected to have the activation-config variable and two groups, while
            // the base's SYNCHRO Data has no such variable and one group.
            LDataLorrotec2 ils = new LDataLorrotec2(DravoVio.Device.Lorrotec2V1.Define.Lorrotec2.ILS);
            Assert.NotNull(ils["D1_LORROTEC_ACTIVATION_CONFIG"]);
            Assert.Equal(2, ils.GetIntValue("D1_NB_GROUP"));
            Assert.Null(Data["D1_LORROTEC_ACTIVATION_CONFIG"]);
            Assert.Equal(1, Data.GetIntValue("D1_NB_GROUP"));

            // A product switch brings the new product's variables and keeps the values held.
            LDataLorrotec2 pms = new LDataLorrotec2(DravoVio.Device.Lorrotec2V1.Define.Lorrotec2.PMS);
            Assert.Null(pms["D1_LORROTEC_ACTIVATION_CONFIG"]);
            // The value 3 differs from the two groups ILS data starts with, so reading 3 after the
            // switch shows that the held value was kept rather than replaced by a default.
            pms["D1_NB_GROUP"].Value = 3;
            pms.ChangeDataListToRightProduct(DravoVio.Device.Lorrotec2V1.Define.Lorrotec2.ILS);
            Assert.NotNull(pms["D1_LORROTEC_ACTIVATION_CONFIG"]);
            Assert.Equal(3, pms.GetIntValue("D1_NB_GROUP"));
        }

        [Fact]
        public void ConnectsWithAPasswordAndRefusesAWrongOne()
        {
            Open();
            Assert.True(Protocol.ConnectedStatus);
            // A wrong password is answered "KO" and Passwords[1] is answered "OK_1".
            Assert.Equal("KO", Login("wrong"));
            Assert.Equal("OK_1", Login(Device.Passwords[1]));

            Protocol.CloseConnectToDevice();
            Assert.False(Protocol.ConnectedStatus);
            // Login casts the reply with as string, so once the link is closed the test only
            // requires that no string comes back.
            Assert.Null(Login(Device.Passwords[1]));
        }

        [Fact]
        public void ReadsPageValuesWritesParametersAndALevelPassword()
        {
            Open();
            Device.Registers[Num("D1_NB_GROUP")] = 4;
            Device.Registers[Num("D1_MY_GEN_NUMBER")] = 2;
            // Registers are addressed by each variable's register number from Num, and SCADA_ONE
            // reads just the listed variables into Data.
            Protocol.DownloadFromDevice(LCommType.SCADA_ONE, Vars("D1_NB_GROUP", "D1_MY_GEN_NUMBER"));
            Assert.Equal(4, Data.GetIntValue("D1_NB_GROUP"));
            Assert.Equal(2, Data.GetIntValue("D1_MY_GEN_NUMBER"));

            Data["D1_MY_GEN_NUMBER"].Value = 3;
            // The reply is compared as a boxed sbyte 0, and a boxed int 0 would not equal it,
            // hence the cast.
            Assert.Equal((sbyte)0, Protocol.UploadToDevice(LCommType.WRITECONFIG, new object[] { Vars("D1_MY_GEN_NUMBER") }));
            Assert.Equal(3, Device.Registers[Num("D1_MY_GEN_NUMBER")]);

            // The level name and the new password travel as one list inside the argument array,
            // and the login that follows checks that the new password now gives level 1.
            Assert.Equal(true, Protocol.UploadToDevice(LCommType.WRITEPASSWORD, new object[] { new List<string> { "Level1", "abc123" } }));
            Assert.Equal("OK_1", Login("abc123"));
        }

        [Fact]
        public void DownloadsAndUploadsAllConfigurationAndOpensASavedFile()
        {
            Open();
            Device.Registers[Num("D1_NBR_OF_BREAKER")] = 1;
            // ALL with a null list reads the configuration, and the breaker count seeded as 1 must
            // reach Data.
            List<LVariableIF> read = Protocol.DownloadFromDevice(LCommType.ALL, null) as List<LVariableIF>;
            Assert.NotEmpty(read);
            Assert.Equal(1, Data.GetIntValue("D1_NBR_OF_BREAKER"));

            // Upload all: the data saved as a file, the file posted to the device.
            string path = Path.Combine(Path.GetTempPath(), "lorrotec2-" + Guid.NewGuid().ToString("N") + ".txt");
            try
            {
                Data["D1_NBR_OF_BREAKER"].Value = 2;
                // The export is written between the header and end markers, each on its own
                // CRLF-separated line.
                File.WriteAllText(path, "{HEADER}\r\n" + LProtocolLorrotec2.FormatFileExport(Data) + "\r\n{END OF FILE}");
                // The reply must start with the compilation notice, and the value 2 from the file
                // must land in the register.
                Assert.StartsWith("<pre>Compilation OK", Protocol.UploadToDevice(LCommType.FILE, new object[] { path }) as string);
                Assert.Equal(2, Device.Registers[Num("D1_NBR_OF_BREAKER")]);

                // Open: the file's values back into the data.
                Data["D1_NBR_OF_BREAKER"].Value = 5;
                // Data was set to 5 just before, so reading 2 back shows that DeformatFile took
                // the value from the file.
                Assert.NotEmpty(Protocol.DeformatFile(File.ReadAllText(path), Data));
                Assert.Equal(2, Data.GetIntValue("D1_NBR_OF_BREAKER"));
            }
            finally
            {
                // Deleting in finally removes the temp file even when an assertion fails.
                File.Delete(path);
            }
        }

        // TranRecVW's reset button (LDeviceLorrotec2.ResetFactorySettings) on a connected device:
        // the device's settings go back to their factory values and the reset is reported done.
        [Fact]
        public void FactoryResetPutsTheSettingsBack()
        {
            LDeviceLorrotec2 dev = new LDeviceLorrotec2((int)DravoVio.Device.Lorrotec2V1.Define.Lorrotec2.SYNCHRO, "LORROTEC 2.0 - A51V0");
            dev.Config.Name = Host;
            dev.Config.Port = StandIn.ServeModbus().ToString();
            dev.Config.HTTPPort = StandIn.ServeHttp().ToString();
            dev.Config.Password = Device.Passwords[0];
            // The same command connects here and disconnects again in finally.
            dev.HandleCommand("Connection");
            try
            {
                Assert.True(dev.ConnState);
                Device.Registers[Num("D1_NB_GROUP")] = 4;
                dev.ResetFactorySettings();
                Assert.Equal("Reset factory settings succeeded", dev.Status);
                // The register seeded as 4 must read 1 after the reset, the same group count that
                // fresh SYNCHRO Data starts with.
                Assert.Equal(1, Device.Registers[Num("D1_NB_GROUP")]);
            }
            finally
            {
                dev.HandleCommand("Connection");
            }
        }

        [Fact]
        public void ReadsTheFaultAndEventLists()
        {
            Open();
            // The record is 20 characters: a 12-character prefix, one character, the register
            // number padded to five digits by D5 (42 becomes 00042), then two single characters.
            string fault = "140325103000" + "5" + Num("D1_NB_GROUP").ToString("D5") + "1" + "1";
            Device.Faults.Add(fault);
            Device.Logs.Add("150325080000" + "0" + Num("D1_MY_GEN_NUMBER").ToString("D5") + "0" + "0");

            string faults = Protocol.DownloadFromDevice(LCommType.FAULT, null) as string;
            // The fault list comes back as 30 records of 20 characters, 600 in all, with the added
            // record first.
            Assert.Equal(30 * 20, faults.Length);
            Assert.StartsWith(fault, faults);
            Assert.StartsWith("150325080000", Protocol.DownloadFromDevice(LCommType.LOG, null) as string);
        }

        [Fact]
        public void KeepsCustomIOLabelsAcrossALanguageChange()
        {
            Data["D1_INPUT1"].Label = "Pump";
            // SaveVarModif runs before ChangeLang and RestoreVarModif after it, and the label
            // typed before the switch must be the one left afterwards.
            Data.SaveVarModif();
            Data.ChangeLang("en");
            Data.RestoreVarModif();
            Assert.Equal("Pump", Data["D1_INPUT1"].Label);
        }
    }
}
