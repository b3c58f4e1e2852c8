/*
 * Tests three utilities: LLang language tables, LNavigation trees bound from XML, and LFileTxt
 * text files. The LLang tests expect items to stay the same objects across Load and Reset, so
 * anything holding one sees new text through PropertyChanged. The navigation test expects Bind to
 * build nodes from nested Item elements, drop those the subclass rejects, and let Enable disable
 * nodes by Tag or Name.
 */
using System.IO;
using System.Text;
using System.Xml;
using DravoVio.Util;
using DravoVio.Util.File;
using Xunit;

namespace DravoVio.Tests.Util
{
    public class LangTests
    {
        [Fact]
        public void UnknownKeyReadsAsItselfAndLoadUpdatesHeldItemsInPlace()
        {
            LLang lang = new LLang();
            // An unknown key yields an item whose Value is the key itself; this reference is kept
            // to check that Load changes it rather than replacing it.
            LLangItem held = lang["Connect"];
            Assert.Equal("Connect", held.Value);

            string changed = null;
            held.PropertyChanged += (s, e) => changed = e.PropertyName;
            byte[] file = Encoding.UTF8.GetBytes("<Lang Name=\"fr\"><Item Name=\"Connect\" Value=\"Connexion\"/></Lang>");
            Assert.True(lang.Load(new MemoryStream(file)));

            Assert.Equal("Connexion", held.Value);
            // The event names "Value", which is what lets a binding to the item refresh.
            Assert.Equal("Value", changed);
            Assert.Equal("fr", lang.Lang);

            // Reset puts held items back to their key text.
            lang.Reset();
            Assert.Equal("Connect", held.Value);
        }

        [Fact]
        public void MissingOrForeignFileIsRefused()
        {
            LLang lang = new LLang();
            Assert.False(lang.Load((Stream)null));
            // A path in the temp folder that is not expected to exist.
            Assert.False(lang.Load(Path.Combine(Path.GetTempPath(), "no_such_lang.xml")));
            Assert.False(lang.Load(new MemoryStream(Encoding.UTF8.GetBytes("<Other/>"))));
            Assert.False(lang.Load(new MemoryStream(Encoding.UTF8.GetBytes("not xml"))));
        }
    }

    public class NavigationTests
    {
        // A device's navigation node: named from the context, shown only where Access allows.
        private class Nav : LNavigation
        {
            /// <summary>
            /// Bind passes its context here; the node's label is the LLang item for its Name.
            /// </summary>
            protected override void BindCallback(object ctx)
            {
                LangName = ((LLang)ctx)[Name];
            }

            /// <summary>
            /// Bind drops nodes for which this returns false, so "Secret" never appears.
            /// </summary>
            protected override bool IsValid(object ctx)
            {
                return Access != "hidden";
            }
        }

        [Fact]
        public void BindBuildsTheTreeKeepsValidNodesAndEnableFindsThemByNameOrTag()
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<DravoVioDevice><Navigation Name='Config'>" +
                        "<Item Name='General' Tag=''><Item Name='Synchro' Tag='Synch'/><Item Name='Secret' Tag='S' Access='hidden'/></Item>" +
                        "<Item Name='Serial' Tag='SerialComm'/></Navigation></DravoVioDevice>");
            Nav root = new Nav();
            root.Bind<Nav>(doc.SelectSingleNode("/DravoVioDevice/Navigation[@Name='Config']") as XmlElement, new LLang());

            Assert.Equal(2, root.Children.Count);
            LNavigation general = root.Children[0];
            Assert.Equal("General", general.LangName.Value);
            Assert.Single(general.Children);
            Assert.Equal("Synch", general.Children[0].Tag);

            // "Synch" matches a Tag one level down; "Serial" matches by Name, since its Tag is
            // "SerialComm".
            root.Enable("Synch", false, root.Children);
            Assert.False(general.Children[0].IsEnabled);
            root.Enable("Serial", false, root.Children);
            Assert.False(root.Children[1].IsEnabled);
            // Disabling a child leaves its parent enabled.
            Assert.True(general.IsEnabled);
        }
    }

    public class FileTxtTests
    {
        [Fact]
        public void CreateWriteThenReadBack()
        {
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            LFileTxt file = new LFileTxt();
            // Create returns 0 on success.
            Assert.Equal(0, file.Create(path));
            file.WriteData("{PARAMETERS}\r\nV1000 12\r\n");
            file.Close();

            file.Open(path);
            Assert.Equal("{PARAMETERS}\r\nV1000 12\r\n", file.ReadData());
            File.Delete(path);

            // The file at path was deleted, so a directory under it does not exist and Create
            // returns -1.
            Assert.Equal(-1, file.Create(Path.Combine(path, "no", "dir.txt")));
        }
    }
}
