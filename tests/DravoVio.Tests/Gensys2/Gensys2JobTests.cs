using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using DravoVio.Device;
using DravoVio.Device.Gensys2;
using DravoVio.Device.Gensys2.Define;
using DravoVio.Util;
using Xunit;

namespace DravoVio.Tests.Gensys2
{
    /// <summary>
    /// One test per job of the GENSYS 2.0 module, through the classes the device wires, against
    /// the stand-in.
    /// </summary>
    public class Gensys2JobTests : Gensys2Test
    {
        [Fact]
        public void PlugInNamedAndEachModelHoldsItsHardwareVariables()
        {
            LAddon addon = new LAddon(typeof(LDataGensys2));
            Assert.Equal("GENSYS 2.0", addon.Name);
            Assert.Equal("GENSYS 2.0 - A53ZX", addon.Description);

            foreach (string model in new[] { "GENSYS 2.0 - A53Z0", "GENSYS 2.0 LT - A53Z2", "MASTER 2.0 - A54Zx / A53Cx" })
            {
                Assert.Equal(model, new LConfigGensys2(model).HwTypeInRange);
            }
            // LDeviceMng writes both right after creating the device
            Data["V0819"].Value = 1;
            Data["V0919"].Value = 2;
            Assert.Equal(2, Data["V0919"].Value);
        }

        [Fact]
        public void ConnectsWithThePasswordLevel()
        {
            Assert.Equal(2, Connect("2"));

            Assert.Equal(new[] { "v5.02", "A53Z1-0001", "GENSYS" }, Protocol.ReadVersion());
            Assert.Equal(1610, Protocol.ReadBlocs()[8]);
        }

        [Fact]
        public void LiveValuesOfAPageWithUnitAndAccuracy()
        {
            Controller.Registers[2048] = 2305;
            Controller.Units[2048] = 0x4000 | 1;
            Connect("0");

            Assert.True(Data.Download(Protocol, LCommType.SCADA_UNIT, new List<string> { "V2048" }));
            Assert.True(Data.Download(Protocol, LCommType.SCADA_ONE, new List<string> { "V2048", "A0031" }));

            Assert.Equal(230.5, Var("V2048").Value);
            Assert.Equal("V", Var("V2048").Unit.Label);
            Assert.Equal("230.5", Var("V2048").ValueFormatted);
        }

        [Fact]
        public void WritesAVariableWithItsEquationRight()
        {
            Connect("2");
            Var("V1006").Value = 1500.0;
            Var("V1006").EquaModif = "Y";

            Assert.True(Data.Upload(Protocol, new List<string> { "V1006", "W1006" }));

            Assert.Equal(1500, Controller.Registers[1006]);
            Assert.Equal(1, Controller.Rights[1006]);
        }

        [Fact]
        public void ChangesALevelPassword()
        {
            Connect("2");
            string label = string.Format("L{0:D4}", Protocol.ReadBlocs()[8] + 1);

            Assert.True(Protocol.WritePassword(new List<string> { label, "new1" }));

            Assert.Equal(1, Protocol.SendPassword("new1"));
        }

        [Fact]
        public void AlarmsAndFaultsParsedAndAlarmsReset()
        {
            Controller.Raise("Alarm", "OIL PRESSURE", 2345, 1);
            Controller.Raise("Fault", "OVERSPEED", 2400, 1);
            Connect("1");

            LLog alarm = Assert.Single(LLoggingGensys2.Deformat(Protocol.ReadLogText(LName.ALARM)));
            Assert.Equal("OIL PRESSURE", alarm.Label);
            Assert.Equal("V2345", alarm.Variable);
            Assert.Equal("1", alarm.Value);
            Assert.Equal("OVERSPEED", Assert.Single(LLoggingGensys2.Deformat(Protocol.ReadLogText(LName.FAULT))).Label);

            Assert.NotNull(Protocol.HttpDownload("m911.html", Config.Password));
            Assert.Empty(LLoggingGensys2.Deformat(Protocol.ReadLogText(LName.ALARM)));
            Assert.Single(LLoggingGensys2.Deformat(Protocol.ReadLogText(LName.FAULT)));
        }

        [Fact]
        public void DownloadsTheFilesAndUploadsAConfiguration()
        {
            Controller.Raise("Log", "PARAMETER CHANGED", 1006, 1200);
            Connect("1");

            string config = Protocol.HttpDownload("GensysFile", Config.Password);
            LVariableIF v = Assert.Single(new LImportExportGensys2().Import("GensysFile", config));
            Assert.Equal("V1006", v.Name);
            Assert.Equal(1200.0, v.Value);
            Assert.Contains("PARAMETER CHANGED V1006=1200", Protocol.HttpDownload("LogFile", Config.Password));

            string path = Path.GetTempFileName();
            try
            {
                File.WriteAllText(path, "V1007 42\r\n");
                Assert.Contains("<div class=\"MsgOK\">1 parameters written</div>", Protocol.UploadFile(false, path, Config.Password));
                Assert.Equal(42, Controller.Registers[1007]);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void ListsTheSDCardAndUpdatesFromAFile()
        {
            Controller.Files["SD/A53Z1_v5.10.bin"] = Encoding.ASCII.GetBytes("v5.10");
            Controller.Files["SD/A53Z1_v5.11.bin"] = Encoding.ASCII.GetBytes("v5.11");
            Connect("1");

            Assert.Equal("A53Z1_v5.10.bin\r\nA53Z1_v5.11.bin", Protocol.HttpDownload("ListSDFiles", Config.Password));
            Assert.True(Protocol.UpdateFromSD(2, Config.Password));

            Assert.Equal("v5.11", Controller.Version);
        }
    }
}
