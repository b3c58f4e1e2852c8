/*
 * Checks the device tab's navigation trees. `Tree()` builds an `LNavGensys2` from one named
 * Navigation element of the spec XML, bound to a device of the given model. `All()` flattens it so
 * the entries can be searched. One test requires every non-empty `Tag` to name an existing View
 * type of the module. The other checks that entries appear or vanish with the hardware model.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection.Metadata;
using System.Reflection.PortableExecutable;
using System.Xml;
using DravoVio.Device.Gensys2;
using DravoVio.Device.Gensys2.ViewModel;
using DravoVio.Util;
using Xunit;

namespace DravoVio.Tests.Gensys2
{
    /// <summary>
    /// Navigation of the device tab: the trees of the spec XML as LNavGensys2 binds them per
    /// model, and the page each entry opens (View.&lt;Tag&gt;VW, read from the assembly's metadata:
    /// the pages are WPF types).
    /// </summary>
    public class Gensys2NavTests
    {
        private static LNavGensys2 Tree(string model, string name)
        {
            // The spec XML comes from the device itself, and `Bind` receives that device, so which
            // entries appear depends on the model passed in.
            LDeviceGensys2 dev = new LDeviceGensys2(0, model);
            LNavGensys2 nav = new LNavGensys2();
            nav.Bind<LNavGensys2>(dev.GetSpecData().SelectSingleNode("/DravoVioDevice/Navigation[@Name='" + name + "']") as XmlElement, dev);
            return nav;
        }

        private static IEnumerable<LNavigation> All(LNavigation nav)
        {
            // Flattens depth first: each child comes right before its own descendants, so
            // `First()` is the first top-level entry.
            return nav.Children.SelectMany(c => new[] { c }.Concat(All(c)));
        }

        [Fact]
        public void EveryEntryOpensAPageOfTheModule()
        {
            HashSet<string> types = new HashSet<string>();
            // `PEReader` lists type definitions from the assembly file's metadata without loading
            // the WPF types into the runtime.
            using (PEReader pe = new PEReader(File.OpenRead(typeof(LDeviceGensys2).Assembly.Location)))
            {
                MetadataReader md = pe.GetMetadataReader();
                foreach (TypeDefinitionHandle h in md.TypeDefinitions)
                {
                    TypeDefinition t = md.GetTypeDefinition(h);
                    types.Add(md.GetString(t.Namespace) + "." + md.GetString(t.Name));
                }
            }
            List<string> tags = new List<string>();
            foreach (string tree in new[] { "Scada", "Configuration", "System", "Equations" })
            {
                LNavGensys2 nav = Tree("GENSYS 2.0 - A53Z0", tree);
                Assert.NotEmpty(nav.Children);
                // Entries with an empty `Tag` open no page and are left out of the check.
                tags.AddRange(All(nav).Select(n => n.Tag).Where(t => t.Length > 0));
            }
            // Each tag must match a type named NAMESPACE + ".View." + tag + "VW", for example
            // "Alarm" must match ".View.AlarmVW".
            Assert.Empty(tags.Where(t => !types.Contains(LDeviceGensys2.NAMESPACE + ".View." + t + "VW")));
            Assert.Contains("Alarm", tags);
        }

        [Fact]
        public void EntriesFollowTheHardware()
        {
            List<LNavigation> std = All(Tree("GENSYS 2.0 - A53Z0", "Configuration")).ToList();
            Assert.Contains(std, n => n.Tag == "J1939MDEC");
            Assert.Contains(std, n => n.Name == "Generator");

            // The LT model drops the J1939MDEC entry that the standard model shows.
            Assert.DoesNotContain(All(Tree("GENSYS 2.0 LT - A53Z2", "Configuration")), n => n.Tag == "J1939MDEC");

            List<LNavigation> master = All(Tree("MASTER 2.0 - A54Zx / A53Cx", "Configuration")).ToList();
            Assert.DoesNotContain(master, n => n.Tag == "StartSetting");
            Assert.Contains(master, n => n.Name == "Power plant");
            Assert.Contains(master, n => n.Tag == "CANOpen");
            // On the MASTER model, "Power plant" is the first entry, and its `LangName` resolves
            // to that same text.
            Assert.Equal("Power plant", master.First().LangName.Value);
        }
    }
}
