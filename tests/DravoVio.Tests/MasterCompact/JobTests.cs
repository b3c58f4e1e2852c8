using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection.Metadata;
using System.Reflection.PortableExecutable;
using System.Xml;
using DravoVio.Device;
using DravoVio.Device.MasterCompact;
using DravoVio.Device.MasterCompact.Define;
using DravoVio.Device.MasterCompact.ViewModel;
using DravoVio.Util;
using Xunit;

namespace DravoVio.Tests.MasterCompact
{
    /// <summary>
    /// Job 1: the plug-in (found: Device/FindDevicesTests) creates each of its models with its
    /// own variable set and navigation.
    /// </summary>
    public class CreateTests
    {
        private static LDeviceGensysCompact Create(int model)
        {
            LAddonMng addons = new LAddonMng("./", "DravoVio.Device.*.dll", "DravoVio.Device.LDeviceIF");
            addons.Find();
            return (LDeviceGensysCompact)addons.CreateInstance("MASTER COMPACT", "MASTER COMPACT", model);
        }

        // The tree of a workspace as the device tab binds it (DeviceNavBaseVM.CreateNav).
        private static List<LNavigation> Tree(LDeviceGensysCompact dev, string name)
        {
            DeviceNavGensysCompact nav = new DeviceNavGensysCompact();
            nav.Bind<DeviceNavGensysCompact>(dev.GetSpecData().SelectSingleNode("/DravoVioDevice/Navigation[@Name='" + name + "']") as XmlElement, dev);
            return All(nav).ToList();
        }

        private static IEnumerable<LNavigation> All(LNavigation nav)
        {
            return nav.Children.SelectMany(c => new[] { c }.Concat(All(c)));
        }

        [Theory]
        [InlineData(6, "A56-MAST", true, false)]
        [InlineData(7, "A56-MAST1B", true, false)]
        [InlineData(8, "A56-BTB", false, true)]
        public void Created_WithTheModelsVariableSet(int model, string type, bool master, bool btb)
        {
            XmlDocument table = new XmlDocument();
            using (Stream stm = MasterCompactTest.VariableTableOf(model))
            {
                table.Load(stm);
            }
            LDeviceGensysCompact dev = Create(model);

            Assert.Equal(type, dev.TypeProduct);
            Assert.Equal(master, dev.IsMaster);
            Assert.Equal(btb, dev.IsBTB);
            Assert.Equal("DravoVio.Device.MasterCompact", dev.Namespace);
            Assert.Equal(table.SelectNodes("/DravoVioDevice/Variable/Var").Count, dev.Data.Count());
            Assert.Equal("v1.05", ((LDataGensysCompact)dev.Data).LastGensysVersion);
        }

        // The master models show the power plant and mains pages, the BTB its two sources and the
        // busbar thresholds, and no power page.
        [Fact]
        public void Navigation_FollowsTheModel()
        {
            List<string> master = Tree(Create(LDeviceGensysCompact.PRODUCT_MASTER), "Configuration").Select(n => n.Tag).ToList();
            List<string> master1b = Tree(Create(LDeviceGensysCompact.PRODUCT_MASTER_1B), "Configuration").Select(n => n.Tag).ToList();
            LDeviceGensysCompact btbDev = Create(LDeviceGensysCompact.PRODUCT_BTB);
            List<string> btb = Tree(btbDev, "Configuration").Select(n => n.Tag).ToList();
            List<string> btbScada = Tree(btbDev, "Scada").Select(n => n.Tag).ToList();

            Assert.Equal(master, master1b);
            Assert.Contains("PowerPlantOverview", master);
            Assert.Contains("MainVectorProtect", master);
            Assert.Contains("MainKWProtect", master);
            Assert.DoesNotContain("SourceA", master);
            Assert.Contains("SourceA", btb);
            Assert.Contains("SourceB", btb);
            Assert.Contains("seuil_jdb", btb);
            Assert.Contains("FreqProtect", btb);
            Assert.DoesNotContain("PowerPlantOverview", btb);
            Assert.DoesNotContain("MainKWProtect", btb);
            Assert.DoesNotContain("GenPMeter", btbScada);
            Assert.Contains("GenGlobalView", btbScada);
        }

        // Every entry opens a page of the module (View.<Tag>VW, read from the assembly's metadata:
        // the pages are WPF types) or, a group, has no Tag, and every page is reached by some model.
        [Fact]
        public void EveryPageIsReachedFromTheDeviceTab()
        {
            HashSet<string> pages = new HashSet<string>();
            using (PEReader pe = new PEReader(File.OpenRead(typeof(LDeviceGensysCompact).Assembly.Location)))
            {
                MetadataReader md = pe.GetMetadataReader();
                foreach (TypeDefinitionHandle h in md.TypeDefinitions)
                {
                    TypeDefinition t = md.GetTypeDefinition(h);
                    string name = md.GetString(t.Name);
                    if (md.GetString(t.Namespace) == LDeviceGensysCompact.NAMESPACE + ".View" && name.EndsWith("VW"))
                        pages.Add(name.Substring(0, name.Length - 2));
                }
            }
            List<LNavigation> nodes = new List<LNavigation>();
            foreach (int model in new[] { 6, 7, 8 })
            {
                LDeviceGensysCompact dev = Create(model);
                foreach (string tree in new[] { "Scada", "Configuration", "System" })
                    nodes.AddRange(Tree(dev, tree));
            }

            Assert.Empty(nodes.Where(n => n.Children.Count == 0 ? !pages.Contains(n.Tag) : n.Tag.Length > 0).Select(n => n.Tag));
            // The workspace, its tree, the progress window and the page of a node without one are
            // not navigation pages.
            pages.ExceptWith(new[] { "Device", "DeviceNav", "ProgressBar", "Blank" });
            Assert.Empty(pages.Except(nodes.Select(n => n.Tag)));
        }
    }

    /// <summary>
    /// Job 2: connect to the stand-in, product information, live values, values a page lays
    /// itself out by, writes of a page.
    /// </summary>
    public class JobTests : MasterCompactTest
    {
        // Connect (menu command): link, read-only level, Modbus rights, serial number and software
        // version as the About page shows them; the second command disconnects.
        [Fact]
        public void Connect_SerialNumberAndVersion_Disconnect()
        {
            StandInDevice["D1_SERIAL_NUMBER1"] = 12;
            StandInDevice["D1_SERIAL_NUMBER2"] = 'B';
            StandInDevice["D1_SERIAL_NUMBER3"] = 34;

            Connect();
            int level = Dev.Level;
            ushort rights = StandInDevice["D1_MODBUS_ACCESS_RIGHTS"];
            string serial = Dev.GetSerialNumber();
            string version = Dev.GetSoftVersion();
            Dev.HandleCommand("Connection");

            Assert.Equal(0, level);
            Assert.Equal(0x8000, rights);
            Assert.Equal("12B0034", serial);
            Assert.Equal("v1.05", version);
            Assert.False(Dev.ConnState);
            Assert.Equal(-1, Dev.Level);
        }

        // Live values of a meter page (its PageVars), read on the device's transfer thread into
        // its data: scaled by the accuracy, signed where the range goes below 0.
        [Fact]
        public void LiveValues_OfTheMainsMeters()
        {
            StandInDevice["D1_BUS_V1"] = 231;
            StandInDevice["D1_BUS_FREQ"] = 5002;
            StandInDevice["D1_BUS_P1"] = unchecked((ushort)-40);
            StandInDevice["D1_BUS_COSPHI"] = 95;
            Connect();

            Dev.DownloadData(LCommType.SCADA_ONE, new List<string> { "D1_BUS_V1", "D1_BUS_FREQ", "D1_BUS_P1", "D1_BUS_COSPHI" });

            Assert.True(WaitFor(() => Equals(Var("D1_BUS_COSPHI").Value, 0.95)));
            Assert.Equal(231, Dev.Data["D1_BUS_V1"].Value);
            Assert.Equal(50.02, Dev.Data["D1_BUS_FREQ"].Value);
            Assert.Equal(-40, Dev.Data["D1_BUS_P1"].Value);
        }

        // A meter page lays itself out by the voltage schema read at once: the device keeps it as
        // local_D1_VOLTAGE_SCHEMA, the data keeps its own value; without a link the data's value
        // is taken.
        [Fact]
        public void PageLayout_VoltageSchemaReadAtOnce()
        {
            StandInDevice["D1_VOLTAGE_SCHEMA"] = 1;
            StandInDevice["D1_BUS_KW_NOM"] = 800;
            Dev.Data["D1_VOLTAGE_SCHEMA"].Value = 2;
            Connect();
            Dev.ArretTimerGroupeMarche();

            Dev.DownloadDataCurrentValues("D1_VOLTAGE_SCHEMA");
            int connected = Dev.local_D1_VOLTAGE_SCHEMA;
            List<LVariableIF> read = Dev.DownloadDataValues(new List<string> { "D1_VOLTAGE_SCHEMA", "D1_BUS_KW_NOM" });
            Dev.HandleCommand("Connection");
            Dev.DownloadDataCurrentValues("D1_VOLTAGE_SCHEMA");

            Assert.Equal(1, connected);
            Assert.Equal(new object[] { 1, 800 }, read.Select(v => v.Value));
            Assert.Equal(2, Dev.Data["D1_VOLTAGE_SCHEMA"].Value);
            Assert.Equal(2, Dev.local_D1_VOLTAGE_SCHEMA);
            Assert.Null(Dev.DownloadDataValues(new List<string> { "D1_VOLTAGE_SCHEMA" }));
        }

        // Write a page: at the read-only level the device refuses before anything is sent; the
        // write it makes with the right to edit (WriteDataConfig: the protocol's WRITECONFIG with
        // the data's variables) sets the registers of the values typed on the page, scaled by
        // their accuracy.
        [Fact]
        public void WritePage_PowerPlantSettings()
        {
            Connect();
            Dev.ArretTimerGroupeMarche();
            Var("D1_GEN_V_NOM").ValueFormatted = "400";
            Var("D1_LOAD_RAMP").ValueFormatted = "12";
            Var("D1_TM_RE_SYNC").ValueFormatted = "7";

            bool started = Dev.UploadData(LCommType.WRITECONFIG, new List<string> { "D1_GEN_V_NOM" });
            ushort before = StandInDevice["D1_GEN_V_NOM"];
            List<LVariableIF> page = new[] { "D1_GEN_V_NOM", "D1_LOAD_RAMP", "D1_TM_RE_SYNC" }.Select(n => Dev.Data[n]).ToList();
            object[] reply = (object[])((LProtocolGensysCompact)Dev.Protocol).UploadToDevice(LCommType.WRITECONFIG, new object[] { page });

            Assert.False(started);
            Assert.EndsWith("Access denied", Dev.Status);
            Assert.Equal(0, before);
            Assert.Equal((sbyte)0, reply[0]);
            Assert.Equal(400, StandInDevice["D1_GEN_V_NOM"]);
            Assert.Equal(12, StandInDevice["D1_LOAD_RAMP"]);
            Assert.Equal(70, StandInDevice["D1_TM_RE_SYNC"]);
        }
    }

    /// <summary>
    /// The connection rules the jobs rest on: a refused password leaves no link and frees the
    /// host; the program holds one link per host, so a second device to the same host is refused
    /// until the first disconnects.
    /// </summary>
    public class ConnectRuleTests : MasterCompactTest
    {
        [Fact]
        public void RefusedPassword_AndOneLinkPerHost()
        {
            LAddonMng addons = new LAddonMng("./", "DravoVio.Device.*.dll", "DravoVio.Device.LDeviceIF");
            addons.Find();
            LDeviceGensysCompact second = (LDeviceGensysCompact)addons.CreateInstance("MASTER COMPACT", "BTB - A56-BTB", LDeviceGensysCompact.PRODUCT_BTB);
            second.Config.Name = Host;
            second.Config.Port = Dev.Config.Port;
            second.Config.HTTPPort = Dev.Config.HTTPPort;
            try
            {
                Dev.Config.Password = "nope";
                Dev.HandleCommand("Connection");
                string refused = Dev.Status;
                bool refusedLink = Dev.ConnState;
                Connect();
                second.Config.Password = "";
                second.HandleCommand("Connection");
                string twice = second.Status;
                bool secondLink = second.ConnState;

                Assert.EndsWith("Invalid password", refused);
                Assert.False(refusedLink);
                Assert.False(secondLink);
                Assert.Equal("This device is already connected to the software", twice);
            }
            finally
            {
                second.CloseDevice();
            }
        }
    }
}
