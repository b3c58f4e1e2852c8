/*
 * Four groups of checks on the LORROTEC plug-in. ConnectTests use the LorrotecTest fixture to
 * drive Connect through refused passwords, another or a zero hardware type, option reply codes, a
 * port with no listener and a bad reply. VariableTests and NavigationTests build their objects
 * directly and need no network: they check how LVarLorrotec converts register words, the
 * LConstantLorrotec index blocks, and the pages each hardware type lists. ParameterFileTests give
 * LoadTxtParam broken text files and expect -1 or the number of the line that failed.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection.Metadata;
using System.Reflection.PortableExecutable;
using System.Threading.Tasks;
using System.Xml;
using DeviceStandIn;
using DravoVio.Device;
using DravoVio.Device.Lorrotec;
using DravoVio.Device.Lorrotec.ViewModel;
using Xunit;

namespace DravoVio.Tests.Lorrotec
{
    /// <summary>
    /// Connect: the password reply codes, the hardware type check and the failures.
    /// </summary>
    public class ConnectTests : LorrotecTest
    {
        [Fact]
        public void RefusedPasswordDisconnects()
        {
            // "0000" is not in Remote.Passwords. The refusal gives -1, leaves PwLevel at 0 and
            // drops the link.
            Assert.Equal(-1, Dev.Connect(Host, "0000"));

            Assert.False(Dev.ConnStatus);
            Assert.Equal(0, Dev.PwLevel);
            Assert.Equal("Password does not match", Dev.Status);
        }

        // Another type is returned for the switch offer; 0 is no type and fails.
        [Theory]
        [InlineData(3, 3)]
        [InlineData(0, -1)]
        public void OtherHardwareTypeDisconnects(int remoteType, int result)
        {
            // Writing HW_TYPE before connecting makes the device report a type that differs from
            // the one its Config named.
            Remote.Registers[LorrotecDevice.HW_TYPE] = (ushort)remoteType;

            Assert.Equal(result, Dev.Connect(Host, Password));

            Assert.False(Dev.ConnStatus);
            Assert.Equal("Hardware type does not match", Dev.Status);
        }

        [Theory]
        [InlineData(205, "Option 5 enabled.")]
        [InlineData(103, "Option 3 disabled.")]
        public void OptionCodeConnectsWithoutALevel(byte code, string text)
        {
            // The reply code is not treated as a level here: the link stays up, PwLevel stays 0,
            // and Status asks for a reconnect.
            Remote.Passwords[Password] = code;

            Assert.Equal(0, Dev.Connect(Host, Password));

            Assert.True(Dev.ConnStatus);
            Assert.Equal(0, Dev.PwLevel);
            Assert.Equal(Host + " : " + text + " Please reconnect and download device data", Dev.Status);
        }

        [Fact]
        public void NoDeviceOnThePortFails()
        {
            // Binding to port 0 takes a free port; disposing the client right away leaves nothing
            // listening on it.
            UdpClient closed = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
            Dev.Config.Port = ((IPEndPoint)closed.Client.LocalEndPoint).Port.ToString();
            closed.Dispose();

            Assert.Equal(-1, Dev.Connect(Host, Password));
            Assert.EndsWith("Could not send password", Dev.Status);
        }

        [Fact]
        public void ReplyWithABadChecksumIsRefused()
        {
            using (UdpClient peer = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                Dev.Config.Port = ((IPEndPoint)peer.Client.LocalEndPoint).Port.ToString();
                // This peer answers the first datagram once with a fixed five-byte frame. The
                // frame is refused with the same status as getting no reply at all.
                Task.Run(() =>
                {
                    IPEndPoint from = null;
                    peer.Receive(ref from);
                    peer.Send(new byte[] { 0x0D, 0x0E, 2, 0x12, 0x34 }, 5, from);
                });

                Assert.Equal(-1, Dev.Connect(Host, Password));
                Assert.EndsWith("Could not send password", Dev.Status);
            }
        }

        [Fact]
        public void CommandsWaitForAConnection()
        {
            // SendCommand returns -1 at once when no Connect has happened, before any work is
            // queued.
            Assert.Equal(-1, Dev.SendCommand(LDeviceLorrotec.DeviceCommand.GET_VARS, new List<string> { "V11001" }));
            Assert.Equal("Device is not connected", Dev.Status);
        }
    }

    /// <summary>
    /// Variables: register words to values and back, names to indices, the index blocks.
    /// </summary>
    public class VariableTests
    {
        static LVarLorrotec Var(int place, double min, double max)
        {
            return new LVarLorrotec { Accuracy = new LAccuracy { Place = place }, MinMax = new LMinMax { Min = min, Max = max } };
        }

        [Fact]
        public void WordsAreScaledSignedAndClamped()
        {
            LVarLorrotec signed = Var(1, -1000, 1000);
            signed.SetValU16(65531);
            // Min is below 0, so 65531 reads as the signed word -5, and Place 1 divides it by 10
            // to give -0.5.
            Assert.Equal(-0.5, signed.Value);
            signed.SetValU16(2000);
            // 2000 at Place 1 would be 200, but the result is capped at 100, which is Max 1000
            // divided by 10.
            Assert.Equal(100d, signed.Value);

            LVarLorrotec unsigned = Var(2, 0, 50000);
            unsigned.SetValU16(60000);
            // With Min 0 the word stays unsigned. 60000 is capped at 50000, and Place 2 turns that
            // into 500.
            Assert.Equal(500d, unsigned.Value);

            LVarLorrotec raw = new LVarLorrotec();
            raw.SetValU16(60000);
            // A variable with no Accuracy and no MinMax keeps the word unchanged.
            Assert.Equal(60000d, raw.Value);
        }

        [Fact]
        public void ValuesGoOutAsRoundedWords()
        {
            LVarLorrotec v = Var(2, -1000, 1000);
            v.Value = 12.346;
            // 12.346 times 100 is 1234.6, which rounds to 1235.
            Assert.Equal(1235, v.GetValU16());
            v.Value = -0.05;
            // -0.05 times 100 is -5, which goes out as 65536 - 5 = 65531.
            Assert.Equal(65531, v.GetValU16());
            Assert.Equal("-0.05", v.ValueFormatted);
        }

        [Fact]
        public void NamesAndIndices()
        {
            Assert.Equal(1033, LVarLorrotec.GetVarIndex("V01033"));
            // A name that does not start with V gives index 0.
            Assert.Equal(0, LVarLorrotec.GetVarIndex("O00001"));
            // Names are V followed by the index padded to five digits.
            Assert.Equal("V00109", LVarLorrotec.GetVarName(109));
        }

        [Theory]
        [InlineData(117, true, false, false)]
        [InlineData(118, false, false, false)]
        [InlineData(1005, false, false, false)]
        [InlineData(1006, true, true, false)]
        [InlineData(1228, true, true, false)]
        [InlineData(2226, true, false, false)]
        [InlineData(11253, true, true, true)]
        [InlineData(11254, false, false, false)]
        [InlineData(21234, true, true, true)]
        [InlineData(22170, true, false, false)]
        [InlineData(22171, false, false, false)]
        public void IndexBlocks(int index, bool valid, bool modif, bool modbus)
        {
            // Most cases come in neighbouring pairs (117/118, 1005/1006, 11253/11254,
            // 22170/22171), so each pair pins the edge of a block.
            Assert.Equal(valid, LConstantLorrotec.IsVarValid(index));
            Assert.Equal(modif, LConstantLorrotec.IsVarModif(index));
            Assert.Equal(modbus, LConstantLorrotec.IsVarModbus(index));
        }

        [Fact]
        public void TableHoldsEveryValidIndex()
        {
            LDataLorrotec data = new LDataLorrotec();

            // The loop runs past 22171, the last invalid index in the cases above. For every
            // index, the table indexer returns an entry exactly when IsVarValid says the index
            // exists, and null otherwise.
            for (int i = 0; i < 23000; i++)
            {
                Assert.Equal(LConstantLorrotec.IsVarValid(i), data[LVarLorrotec.GetVarName(i)] != null);
            }
            // Every variable in the table shares the single unit key "NoUnit".
            Assert.Equal("NoUnit", data.Constant.Units.Keys.Single());
        }
    }

    /// <summary>
    /// Parameter text files that don't load.
    /// </summary>
    public class ParameterFileTests : LorrotecTest
    {
        [Theory]
        [InlineData(null, -1)]
        [InlineData("A51Z2\r\n1.00\r\n", -1)]
        [InlineData("A51Z2\r\n{PARAMETERS}\r\nV11001\t5\tL\t+0\t+9\r\n\r\nV11002\tfive\tL\t+0\t+9\r\n", 5)]
        [InlineData("A51Z2\r\n{PARAMETERS}\r\nV11001\t5\tL\r\n", 3)]
        public void BadFileGivesItsLine(string text, int result)
        {
            string path = Path.Combine(Dir, "params.txt");
            // With null text no file is written, so loading a missing file must give -1.
            if (text != null)
            {
                File.WriteAllText(path, text);
            }

            Assert.Equal(result, ImportExport.LoadTxtParam(path));
        }
    }

    /// <summary>
    /// The device tab's navigation: which pages each hardware type shows, and that each page is a
    /// view of the plug-in.
    /// </summary>
    public class NavigationTests
    {
        static List<string> Tags(LDeviceLorrotec dev, string tree)
        {
            LNavLorrotec nav = new LNavLorrotec();
            nav.Bind<LNavLorrotec>(dev.GetConfData().SelectSingleNode("/DravoVioDevice/Navigation[@Name='" + tree + "']") as XmlElement, dev);
            // Only the direct children of the tree are listed, in XML order.
            return nav.Children.Select(n => n.Tag).ToList();
        }

        [Theory]
        [InlineData("LORROTEC PLUS - A51Z1", "ElectricalMeters IOPotentiometerPlus Synchronization Oscillo", "ElectricalSettings ControlLoops SerialComm")]
        [InlineData("LORROTEC - A51Z2", "ElectricalMeters IOPotentiometer Synchronization Oscillo", "ElectricalSettings ControlLoops")]
        [InlineData("LORROTEC ILS - A51Z3", "ElectricalMetersILS IOPotentiometerIls Oscillo", "ElectricalSettingsILS ControlLoopsILS")]
        public void PagesFollowTheHardwareType(string product, string display, string config)
        {
            LDeviceLorrotec dev = LorrotecTest.NewDevice(product);

            Assert.Equal(display, string.Join(" ", Tags(dev, "Display")));
            Assert.Equal(config, string.Join(" ", Tags(dev, "Config")));
            // NewDevice's ChangeHwTypeFromName must fill _confPageList with the Config tree's tags
            // in the same order; NewDevice creates it as an empty list.
            Assert.Equal(dev._confPageList, Tags(dev, "Config"));
            // The System tree has four pages for every hardware type.
            Assert.Equal(4, Tags(dev, "System").Count);
        }

        [Fact]
        public void EveryPageIsAView()
        {
            LDeviceLorrotec dev = LorrotecTest.NewDevice("LORROTEC - A51Z2");
            List<string> views = new List<string>();
            // Type names are read from the assembly's metadata, so no view type is loaded or
            // constructed.
            using (PEReader pe = new PEReader(File.OpenRead(typeof(LDeviceLorrotec).Assembly.Location)))
            {
                MetadataReader md = pe.GetMetadataReader();
                foreach (TypeDefinitionHandle h in md.TypeDefinitions)
                {
                    TypeDefinition t = md.GetTypeDefinition(h);
                    views.Add(md.GetString(t.Namespace) + "." + md.GetString(t.Name));
                }
            }

            // Every child of every Navigation tree must name a type called View.<Tag>VW in the
            // plug-in.
            foreach (XmlElement page in dev.GetConfData().SelectNodes("//Navigation/*"))
            {
                Assert.Contains("DravoVio.Device.Lorrotec.View." + page.GetAttribute("Tag") + "VW", views);
            }
        }
    }
}
