using System;
using System.Linq;
using DravoVio.Device;
using DravoVio.Device.AMF;
using DravoVio.Device.AMF.Define;
using Xunit;

namespace DravoVio.Tests.AMF
{
    /// <summary>
    /// The jobs that need the right to edit (the device asks the user before it logs in at that
    /// level, see DeviceTests), through the plug-in's data and protocol against the stand-in.
    /// </summary>
    public class JobTests : AmfStandInTest
    {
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
