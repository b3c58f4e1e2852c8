using System.Linq;
using DravoVio.Device;
using Xunit;

namespace DravoVio.Tests.Device
{
    /// <summary>
    /// The New device screen lists what LDeviceMng finds beside the executable: each plug-in with
    /// the Name the program compares and the Description (family) NewDeviceVM switches on.
    /// </summary>
    public class FindDevicesTests
    {
        [Theory]
        [InlineData("LORROTEC", "LORROTEC - A51ZX")]
        [InlineData("LORROTEC 2.0 V1", "LORROTEC 2.0 V1.XX - A51VX")]
        [InlineData("LORROTEC 2.0 V2", "COMPACT - A56-SYNCHRO-ILS-PMS")]
        [InlineData("GENSYS COMPACT V1", "GENSYS COMPACT V1.XX - A56ZX")]
        [InlineData("GENSYS 2.0", "GENSYS 2.0 - A53ZX")]
        [InlineData("AMF COMPACT", "AMF COMPACT - A56-AMF")]
        [InlineData("MASTER COMPACT", "MASTER COMPACT - A56ZX")]
        [InlineData("GENSYS COMPACT V2", "GENSYS COMPACT V2.XX - A56ZX")]
        public void EachPluginIsFoundWithItsNameAndFamily(string name, string description)
        {
            LDeviceMng mng = new LDeviceMng();
            Assert.True(mng.FindDevices() > 0);

            Assert.Contains(mng.AvailableDevices, a => a.Name == name && a.Description == description);
            Assert.Equal(mng.AvailableDevices.Count, mng.AvailableDevices.Select(a => a.Type).Distinct().Count());
        }
    }
}
