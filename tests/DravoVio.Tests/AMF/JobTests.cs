using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using DravoVio.Device;
using DravoVio.Device.AMF;
using DravoVio.Device.AMF.Define;
using Xunit;

namespace DravoVio.Tests.AMF
{
    /// <summary>
    /// The jobs of the AMF COMPACT plug-in, through its data and protocol against the stand-in.
    /// </summary>
    public class JobTests : AmfStandInTest
    {
        // Found: the DLL beside the program matches the scan pattern and names the family that New
        // device lists; created at index 5: the AMF variable set and function lists.
        [Fact]
        public void FoundAndCreated_AtIndex5WithTheAmfSet()
        {
            string[] found = Directory.GetFiles(AppContext.BaseDirectory, "DravoVio.Device.*.dll").Select(Path.GetFileName).ToArray();
            Assembly plugin = typeof(LDataGensysCompact).Assembly;

            Assert.Contains("DravoVio.Device.AMF.dll", found);
            Assert.Equal("AMF COMPACT", plugin.GetCustomAttribute<AssemblyTitleAttribute>().Title);
            Assert.Equal("AMF COMPACT - A56-AMF", plugin.GetCustomAttribute<AssemblyDescriptionAttribute>().Description);
            Assert.Equal("v1.05", Data.LastGensysVersion);
            Assert.Equal(Device.Nums.Count, Data.Count());
            Assert.Equal(Device.Nums["D1_FREQ_P"].ToString(), ((LVarParameter)Data["D1_FREQ_P"]).Num);
            Assert.Equal(2, ((LVarParameter)Data["D1_FREQ_P"]).Accuracy.Place);
            Assert.Equal(50, Data.EasyFlexLines.Count);
            Assert.Contains(4750, Data.Constant.getItemsValuesOption("AMFOutputFunctions"));
        }

        // Connect: Modbus link, HTTP password level (a refused one too), the access rights write,
        // the product information.
        [Fact]
        public void Connect_PasswordRightsProductInfo_AndARefusedPassword()
        {
            Device["D1_SERIAL_NUMBER1"] = 12;
            Connect();

            string level = Protocol.UploadToDevice(LCommType.PASSWORD, new object[] { "cre=1234" }) as string;
            string refused = Protocol.UploadToDevice(LCommType.PASSWORD, new object[] { "cre=nope" }) as string;
            Data["D1_MODBUS_ACCESS_RIGHTS"].Value = 0x8000;
            sbyte rights = Write("D1_MODBUS_ACCESS_RIGHTS");
            ReadIntoData("D1_SYSTEM_INFO_BITFIELD", "D1_SERIAL_NUMBER1", "D1_VERSION_1", "D1_VERSION_2", "D1_VERSION_3");

            Assert.True(Protocol.ConnectedStatus);
            Assert.Equal("OK_2", level);
            Assert.Equal("Invalid password", refused);
            Assert.Equal(0, rights);
            Assert.Equal(0x8000, Device["D1_MODBUS_ACCESS_RIGHTS"]);
            Assert.Equal(12, Data["D1_SERIAL_NUMBER1"].Value);
            Assert.Equal('v' << 8 | '1', Data["D1_VERSION_1"].Value);
        }

        // Live values of the speed regulation page (its DisplayVars), scaled by their decimals and
        // signed.
        [Fact]
        public void LiveValues_OfTheSpeedRegulationPage()
        {
            Device["D1_GEN_F_PCT"] = unchecked((ushort)-125);
            Device["D1_FREQ_PID"] = 250;
            Device["D1_MY_F_FCENTER"] = 5000;
            Connect();

            ReadIntoData("D1_GEN_F_PCT", "D1_FREQ_PID", "D1_MY_F_FCENTER");

            Assert.Equal(-12.5, Data["D1_GEN_F_PCT"].Value);
            Assert.Equal(25.0, Data["D1_FREQ_PID"].Value);
            Assert.Equal("50.00", ((LVarParameter)Data["D1_MY_F_FCENTER"]).ValueFormatted);
        }

        // Write a page: the parameters typed on the page (a text that is no number is not taken)
        // reach the device's registers.
        [Fact]
        public void WritePage_GeneratorParameters()
        {
            ((LVarParameter)Data["D1_GEN_KW_NOM"]).ValueFormatted = "320";
            ((LVarParameter)Data["D1_GEN_V_NOM"]).ValueFormatted = "400";
            ((LVarParameter)Data["D1_GEN_V_NOM"]).ValueFormatted = "4OO";
            ((LVarParameter)Data["D1_FREQ_P"]).ValueFormatted = "1.25";
            Connect();

            sbyte status = Write("D1_GEN_KW_NOM", "D1_GEN_V_NOM", "D1_FREQ_P");

            Assert.Equal(0, status);
            Assert.Equal(320, Device["D1_GEN_KW_NOM"]);
            Assert.Equal(400, Device["D1_GEN_V_NOM"]);
            Assert.Equal(125, Device["D1_FREQ_P"]);
        }

        // Alarms: the archive read in full (30 entries, in order); the fault reset and the erase
        // reach the device, and the archive is empty after the erase.
        [Fact]
        public void Alarms_ReadResetAndErase()
        {
            string[] entries = Enumerable.Range(0, 30).Select(i => string.Format("1412260815{0:00}3{1:00000}{2}0", i, Device.Nums["D1_GEN_V_NOM"], i % 2)).ToArray();
            Device.Alarms.AddRange(entries);
            Connect();

            string archive = Protocol.DownloadFromDevice(LCommType.ALARM, null) as string;
            Data["D1_FAULTS_RESET"].Value = 1;
            sbyte reset = Write("D1_FAULTS_RESET");
            Data["D1_ERASE_ARCHIVAGE"].Value = 1;
            sbyte erase = Write("D1_ERASE_ARCHIVAGE");
            string erased = Protocol.DownloadFromDevice(LCommType.ALARM, null) as string;

            Assert.Equal(string.Concat(entries), archive);
            Assert.Equal(0, reset);
            Assert.Equal(1, Device.FaultResets);
            Assert.Equal(0, erase);
            Assert.Empty(Device.Alarms);
            Assert.Equal(new string('0', 600), erased);
        }
    }
}
