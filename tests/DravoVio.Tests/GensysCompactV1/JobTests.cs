using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using DravoVio.Device;
using DravoVio.Device.GensysCompactV1;
using DravoVio.Device.GensysCompactV1.Define;
using Xunit;

namespace DravoVio.Tests.GensysCompactV1
{
    /// <summary>
    /// The jobs of the GENSYS COMPACT V1 plug-in, through its protocol against the stand-in.
    /// </summary>
    public class JobTests : CompactStandInTest
    {
        // Connect: Modbus link, HTTP password level, access rights write, product information.
        [Fact]
        public void Connect_PasswordLevelRightsAndProductInfo()
        {
            Device["D1_GAMME_PRODUIT"] = 1;
            Device["D1_SERIAL_NUMBER1"] = 12;

            Connect();
            string good = Protocol.UploadToDevice(LCommType.PASSWORD, new object[] { "cre=1234" }) as string;
            string bad = Protocol.UploadToDevice(LCommType.PASSWORD, new object[] { "cre=nope" }) as string;
            bool rights = Protocol.WriteModbus(Device.Nums["D1_MODBUS_ACCESS_RIGHTS"], new byte[] { 0x80, 0x00 });
            List<LVariableIF> info = Protocol.DownloadFromDevice(LCommType.SCADA_ONE,
                Copies("D1_GAMME_PRODUIT", "D1_SERIAL_NUMBER1", "D1_VERSION_1", "D1_VERSION_2", "D1_VERSION_3")) as List<LVariableIF>;

            Assert.True(Protocol.ConnectedStatus);
            Assert.Equal("OK_2", good);
            Assert.Equal("Invalid password", bad);
            Assert.True(rights);
            Assert.Equal(0x8000, Device["D1_MODBUS_ACCESS_RIGHTS"]);
            // Each version register packs two characters, high byte first, so the five registers
            // read as "v1.05" with a zero low byte at the end.
            Assert.Equal(new object[] { 1, 12, 'v' << 8 | '1', '.' << 8 | '0', '5' << 8 }, info.Select(v => v.Value));
        }

        // Live values of a page: one read per run of consecutive registers, values in the page's
        // variables, scaled by each variable's decimals.
        [Fact]
        public void LiveValues_OfAPageList()
        {
            string[] page = { "D1_GEN_V_NOM", "D1_GEN_KW_NOM", "D1_NB_GROUP", "D1_SYSTEM_INFO_BITFIELD" };
            // Each page variable gets a distinct value, 400 to 403 in page order, so a value
            // landing in the wrong variable or out of order fails the check.
            ushort value = 400;
            foreach (string name in page)
                Device[name] = value++;
            Connect();

            List<LVariableIF> read = Protocol.DownloadFromDevice(LCommType.SCADA_ONE, Copies(page)) as List<LVariableIF>;

            Assert.Equal(new object[] { 400, 401, 402, 403 }, read.Select(v => v.Value));
            // With two decimals ChangeValue scales the register down by 100: 400 becomes 4.0.
            LVarParameter freq = new LVarParameter() { Accuracy = new LAccuracy() { Place = 2 } };
            freq.ChangeValue(read[0].Value);
            Assert.Equal(4.0, freq.Value);
        }

        // Write a page: parameters (FC16), then a label, a unit and a password (FC21).
        [Fact]
        public void WritePage_ParametersLabelUnitPassword()
        {
            Connect();
            ushort num = Device.Nums["D1_GEN_V_NOM"];

            // 0x01, 0x90 is 0x0190, which is 400, the value checked in the register below.
            bool value = Protocol.WriteModbus(num, new byte[] { 0x01, 0x90 });
            bool label = Protocol.WriteFileRecordModbus(LCommType.LABEL, Device.Nums["D1_INPUT1"], "Fuel level");
            bool unit = Protocol.WriteFileRecordModbus(LCommType.UNIT, Device.Nums["D1_AN_MEASURE1"], "16393");
            bool password = (bool)Protocol.UploadToDevice(LCommType.WRITEPASSWORD, new object[] { new List<string> { "Level1", "abcd" } });
            // Logging in with the password just written for Level1 must give level 1, which shows
            // the write took effect.
            string level = Protocol.UploadToDevice(LCommType.PASSWORD, new object[] { "cre=abcd" }) as string;

            Assert.True(value && label && unit && password);
            Assert.Equal(400, Device.Registers[num]);
            Assert.Equal("Fuel level", Device.Labels[Device.Nums["D1_INPUT1"]]);
            Assert.Equal(16393, Device.Units[Device.Nums["D1_AN_MEASURE1"]]);
            Assert.Equal("OK_1", level);
        }

        // Download the parameter file, change one value, upload it: the device takes it.
        [Fact]
        public void DownloadAndUploadAll_ParameterFile()
        {
            Device["D1_NB_GROUP"] = 3;
            // A parameter line starts with V, the register number padded to five digits and a tab;
            // register 123 would give "V00123\t".
            string line = "V" + Device.Nums["D1_NB_GROUP"].ToString("00000") + "\t";
            Connect();

            string file = Protocol.DownloadFromDevice(LCommType.FILE, "GensysFile") as string;
            string path = Path.Combine(Path.GetTempPath(), "compact-" + Guid.NewGuid().ToString("N") + ".txt");
            try
            {
                // Matching the value together with its tab changes only the exact value 3, not a
                // value that merely starts with 3.
                File.WriteAllText(path, file.Replace(line + "3\t", line + "7\t"));
                string result = Protocol.UploadToDevice(LCommType.FILE, new object[] { path }) as string;

                Assert.Contains("{PARAMETERS}", file);
                Assert.Contains(line + "3\t", file);
                Assert.StartsWith("Compilation result", result);
                Assert.Equal(7, Device["D1_NB_GROUP"]);
            }
            finally
            {
                // Runs even when an assertion fails, so no temp file is left behind.
                File.Delete(path);
            }
        }

        // Logo upload, as the device's upload thread sends it: after the password that renews the
        // login, the logo is posted (on the page the login set) and the device keeps it.
        [Fact]
        public void UploadLogo_ReachesTheDevice()
        {
            byte[] logo = { (byte)'B', (byte)'M', 6, 0, 0, 0, 255, 0 };
            string path = Path.Combine(Path.GetTempPath(), "logo-" + Guid.NewGuid().ToString("N") + ".bmp");
            File.WriteAllBytes(path, logo);
            Connect();
            try
            {
                string login = Protocol.UploadToDevice(LCommType.PASSWORD, new object[] { "cre=1234" }) as string;
                string reply = Protocol.UploadToDevice(LCommType.LOGO, new object[] { path }) as string;

                Assert.Equal("OK_2", login);
                Assert.NotNull(reply);
                Assert.Equal(logo, Device.Files[Path.GetFileName(path)]);
            }
            finally
            {
                File.Delete(path);
            }
        }

        // Alarm, fault and log history: every one of the 30 records of each file, in order.
        [Fact]
        public void History_AllRecordsOfEachFile()
        {
            // Each entry is 20 characters and differs by its two-digit index and a trailing 0 or
            // 1, so a missing, repeated or reordered record changes the joined text.
            List<string> entries = Enumerable.Range(0, 30).Select(i => string.Format("1012250830{0:00}5{1:00000}1{2}", i, Device.Nums["D1_GEN_V_NOM"], i % 2)).ToList();
            Device.Alarms.AddRange(entries);
            // Only 20 faults are set, yet the download still gives 30 records: the last 10 each
            // come as twenty '0' characters, 10 × 20 = 200.
            Device.Faults.AddRange(entries.Take(20));
            Device.Logs.AddRange(entries);
            Connect();

            string alarms = Protocol.DownloadFromDevice(LCommType.ALARM, null) as string;
            string faults = Protocol.DownloadFromDevice(LCommType.FAULT, null) as string;
            string logs = Protocol.DownloadFromDevice(LCommType.LOG, null) as string;

            Assert.Equal(string.Concat(entries), alarms);
            Assert.Equal(string.Concat(entries.Take(20)) + new string('0', 200), faults);
            Assert.Equal(string.Concat(entries), logs);
        }
    }
}
