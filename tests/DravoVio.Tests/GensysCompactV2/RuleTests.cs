using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection.Metadata;
using System.Reflection.PortableExecutable;
using System.Xml;
using DravoVio.Device;
using DravoVio.Device.GensysCompactV2;
using DravoVio.Device.GensysCompactV2.Define;
using DravoVio.Device.GensysCompactV2.ViewModel;
using DravoVio.Util;
using Xunit;

namespace DravoVio.Tests.GensysCompactV2
{
    /// <summary>
    /// The V2 data rules the pages and the device call: the protections that offer their output
    /// functions, the parallel settings of a single generator, the load dependent start/stop
    /// modes, the alternative selections, the equation lines, functions chosen on the device.
    /// </summary>
    public class DataRuleTests
    {
        private readonly LDataGensysCompact _data = new LDataGensysCompact(LDeviceGensysCompact.PRODUCT_PRIME);

        private bool Enabled(string name)
        {
            return ((LVarParameter)_data[name]).IsEnabled;
        }

        private bool Offered(string option, int value)
        {
            return _data.Constant.Options[option].Items.Single(i => i.Value == value).IsEnabled;
        }

        // Earth fault, uneven load sharing and load shedding offer their output functions while
        // the protection acts; on the MAINS the earth fault also needs the mains power measured.
        [Fact]
        public void ProtectionOutputs_FollowTheirProtection()
        {
            _data["D1_GEN_CT2_EARTH_FAULT"].Value = 3;
            _data["D1_UNEVEN_KW_CTRL"].Value = 1;
            _data["D1_CT_MAX_KW_MAR"].Value = 2;
            _data.MAJEarthFaultProtOutputList();
            _data.MAJEarthFaultProtMainsOutputList();
            _data.MAJUnevenLoadSharingProtOutputList();
            _data.MAJLoadSheddingProtOutputList();
            bool[] on = { Offered("PRIMEOutputFunctions", 4267), Offered("MAINSOutputFunctions", 4267), Offered("PRIMEOutputFunctions", 4263),
                Offered("PRIMEOutputFunctions", 4264), Offered("PRIMEOutputFunctions", 4108), Offered("PRIMEOutputFunctions", 4692) };

            _data["D1_MAINS_KW_MEAS"].Value = 1;
            _data.MAJEarthFaultProtMainsOutputList();
            bool mains = Offered("MAINSOutputFunctions", 4267);
            _data["D1_GEN_CT2_EARTH_FAULT"].Value = 0;
            _data["D1_CT_MAX_KW_MAR"].Value = 0;
            _data.MAJEarthFaultProtOutputList();
            _data.MAJLoadSheddingProtOutputList();

            Assert.Equal(new[] { true, false, true, false, true, true }, on);
            Assert.True(mains);
            Assert.False(Offered("PRIMEOutputFunctions", 4267));
            Assert.False(Offered("PRIMEOutputFunctions", 4108) || Offered("PRIMEOutputFunctions", 4689));
        }

        // A single generator has no parallel settings: dead bus mode forced to 1, load/unload
        // mode 0, droops and sharing locked, their protection choices withdrawn; with more
        // generators each load/unload mode opens its own settings, and the GPID mode locks it.
        [Fact]
        public void ParallelSettings_FollowTheGeneratorCountAndMode()
        {
            _data["D1_NB_GROUP"].Value = 1;
            _data["D1_LOAD_UNLOAD_MODE"].Value = 3;
            _data.MAJNbGroup(false);
            bool[] single = { Enabled("D1_DEADBUS_MODE"), Enabled("D1_VOLT_DROOP_G"), Enabled("D1_UNEVEN_KW_CTRL"), Enabled("D1_TPS_AVANT_LOAD"), Offered("EngineProtect", 6) };
            object deadbus = _data["D1_DEADBUS_MODE"].Value;
            object mode = _data["D1_LOAD_UNLOAD_MODE"].Value;

            _data["D1_NB_GROUP"].Value = 4;
            _data["D1_LOAD_UNLOAD_MODE"].Value = 5;
            _data.MAJNbGroup(false);
            bool[] mode5 = { Enabled("D1_TPS_AVANT_LOAD"), Enabled("D1_BALANCE_DELTA_HOURS"), Enabled("D1_GEN_AUX_LSB_HOUR"), Offered("EngineProtect", 6), !Enabled("D1_PRIORITY_NUMBER") };
            _data["D1_LOAD_UNLOAD_MODE"].Value = 3;
            _data.MAJLoadUnloadMode();
            bool[] mode3 = { Enabled("D1_PRIORITY_NUMBER"), Enabled("D1_BALANCE_DELTA_HOURS") };
            _data["D1_GPID_MODE"].Value = 1;
            _data.MAJLoadUnloadMode();

            Assert.All(single, Assert.False);
            Assert.Equal(1.0, deadbus);
            Assert.Equal(0.0, mode);
            Assert.All(mode5, Assert.True);
            Assert.Equal(new[] { true, false }, mode3);
            Assert.Equal(0, _data["D1_LOAD_UNLOAD_MODE"].Value);
            Assert.False(Enabled("D1_LOAD_UNLOAD_MODE"));
            Assert.True(Enabled("D1_GEN_KW_SETPOINT1") && Enabled("D1_PF_SETPOINT"));
        }

        // An alternative selection without variable locks its two values and its input.
        [Fact]
        public void AlternativeSelection_NeedsItsVariable()
        {
            _data["D1_ALTERNATIVE_SELECTION_VAR_NUM_7"].Value = int.Parse(((LVarParameter)_data["D1_GEN_KW_SETPOINT1"]).Num);
            _data.MAJAllALternativeSelection();

            Assert.True(Enabled("D1_ALTERNATIVE_SELECTION_VAL1_7") && Enabled("D1_ALTERNATIVE_SELECTION_VAL2_7") && Enabled("D1_ALTERNATIVE_SELECTION_NUM_DI_7"));
            Assert.False(Enabled("D1_ALTERNATIVE_SELECTION_VAL1_8") || Enabled("D1_ALTERNATIVE_SELECTION_NUM_DI_16"));
        }

        // The equation lines are the data's variables: what the page sets is in them, what the
        // device sends lands in the lines, and a change of product keeps them.
        [Fact]
        public void EquationLines_AreTheDataVariables()
        {
            _data.EasyFlexLines[2].Operator = 51;
            _data.EasyFlexLines[2].Variable1 = -7;
            ((LVarParameter)_data["D1_EASYFLEX03_RESULT"]).ChangeValue(2539);
            ((LVarParameter)_data["D1_EASYFLEX03_VAR2"]).ChangeValue(0xFFFE);

            _data.ChangeDataListToRightProduct(LDeviceGensysCompact.PRODUCT_MAINS);

            Assert.Equal(new[] { 51, -7, -2, 2539 }, new[] { _data.EasyFlexLines[2].Operator, _data.EasyFlexLines[2].Variable1, _data.EasyFlexLines[2].Variable2, _data.EasyFlexLines[2].Result });
            Assert.Equal(51, System.Convert.ToInt32(_data["D1_EASYFLEX03_OPERATOR"].Value));
            Assert.Equal(0, _data.EasyFlexLines[3].Operator);
        }

        // A function chosen on the device that the product's list lacks becomes a custom item
        // with its variable's label, also given to the input; a number of no variable resets it.
        [Fact]
        public void DeviceFunctions_CustomItemOrReset()
        {
            LVarParameter function = (LVarParameter)_data["D1_GEN_V_NOM"];
            _data["D1_DIJ5_FUNCTION"].Value = int.Parse(function.Num);
            _data["D1_RELAY2_FUNCTION"].Value = 3999;

            _data.CheckIfIOFunctionsExist(GensysCompactConstantFile.PRIMEFUNCTIONSLIST);
            _data.CheckIfIOFunctionsExist(GensysCompactConstantFile.PRIMEFUNCTIONSLIST);

            LItem custom = _data.Constant.GetCustomItemOption("PRIMEInputFunctions").Single();
            Assert.Equal(int.Parse(function.Num), custom.Value);
            Assert.Equal("Custom: " + function.Label, custom.Label);
            Assert.Equal(function.Label, _data["D1_INPUT5"].Label);
            Assert.Equal(0, _data["D1_RELAY2_FUNCTION"].Value);
            Assert.Null(_data.Constant.GetCustomItemOption("MAINSInputFunctions"));
        }
    }

    /// <summary>
    /// Navigation of the device tab: the trees of the navigation XML as LNavGensysCompact binds
    /// them per model, and the page each entry opens (View.&lt;Tag&gt;VW, read from the
    /// assembly's metadata: the pages are WPF types).
    /// </summary>
    public class NavTests
    {
        private static List<LNavigation> Entries(int product, string name)
        {
            LDeviceGensysCompact dev = new LDeviceGensysCompact(product, "GENSYS COMPACT V2");
            LNavGensysCompact nav = new LNavGensysCompact();
            nav.Bind<LNavGensysCompact>(dev.GetSpecData().SelectSingleNode("/DravoVioDevice/Navigation[@Name='" + name + "']") as XmlElement, dev);
            dev.CloseDevice();
            return All(nav).ToList();
        }

        private static IEnumerable<LNavigation> All(LNavigation nav)
        {
            return nav.Children.SelectMany(c => new[] { c }.Concat(All(c)));
        }

        [Fact]
        public void EveryEntryOpensAPageOfTheModule()
        {
            HashSet<string> types = new HashSet<string>();
            using (PEReader pe = new PEReader(File.OpenRead(typeof(LDeviceGensysCompact).Assembly.Location)))
            {
                MetadataReader md = pe.GetMetadataReader();
                foreach (TypeDefinitionHandle h in md.TypeDefinitions)
                {
                    TypeDefinition t = md.GetTypeDefinition(h);
                    types.Add(md.GetString(t.Namespace) + "." + md.GetString(t.Name));
                }
            }
            List<string> tags = new List<string>();
            foreach (string tree in new[] { "Scada", "Configuration", "System" })
            {
                foreach (int product in new[] { LDeviceGensysCompact.PRODUCT_PRIME, LDeviceGensysCompact.PRODUCT_MAINS })
                {
                    List<LNavigation> entries = Entries(product, tree);
                    Assert.NotEmpty(entries);
                    tags.AddRange(entries.Select(n => n.Tag).Where(t => t.Length > 0));
                }
            }

            Assert.Empty(tags.Where(t => !types.Contains(LDeviceGensysCompact.NAMESPACE + ".View." + t + "VW")));
            Assert.Equal(30, tags.Distinct().Count());
        }

        [Fact]
        public void EntriesFollowTheProduct()
        {
            List<string> prime = Entries(LDeviceGensysCompact.PRODUCT_PRIME, "Configuration").Select(n => n.Tag).ToList();
            List<string> mains = Entries(LDeviceGensysCompact.PRODUCT_MAINS, "Configuration").Select(n => n.Tag).ToList();

            Assert.Contains("AutoLoadUnload", prime);
            Assert.DoesNotContain("AutoLoadUnload", mains);
            foreach (string page in new[] { "MainsBreakerConfigPage", "MainVectorProtect", "VoltageUnbalanceMAINS" })
            {
                Assert.Contains(page, mains);
                Assert.DoesNotContain(page, prime);
            }
            Assert.Contains("Equations", prime);
            Assert.Contains("Equations", mains);
        }
    }
}
