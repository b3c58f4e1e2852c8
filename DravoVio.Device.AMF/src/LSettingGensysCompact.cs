using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Xml;


#if GENSYSCOMPACTV2
namespace DravoVio.Device.GensysCompactV2
#elif MASTERCOMPACT
namespace DravoVio.Device.MasterCompact
#else
namespace DravoVio.Device.AMF
#endif
{
    using Define;

    /// <summary>
    /// Keeps the ten most recent controller addresses in an XML file under the user's documents
    /// folder.
    /// </summary>
    public class LSettingGensysCompact : LSettingIF
    {
        const string FILE_NAME = "MelroFen_Setting.xml";
        const string Default_IP_Address = "192.168.11.1";
        string _filePath;

        public ObservableCollection<string> RecentHosts { get; protected set; }

        public LSettingGensysCompact()
        {
            RecentHosts = new ObservableCollection<string>();
            MyDocumentsPath();
        }

        private void MyDocumentsPath()
        {
            if (!Directory.Exists(Strings.MyDocumentsELNETIAConfigPath))
                Directory.CreateDirectory(Strings.MyDocumentsELNETIAConfigPath);
            _filePath = Path.Combine(Strings.MyDocumentsELNETIAConfigPath, FILE_NAME);
            if (!File.Exists(_filePath))
            {
                // With no settings file yet, the list starts with the default address so the user
                // always has one entry.
                RecentHosts.Add(Default_IP_Address);
            }
        }

        /// <summary>
        /// A missing file counts as not empty; Load checks existence on its own.
        /// </summary>
        public bool IsSettingFileEmpty()
        {
            if (!File.Exists(_filePath))
                return false;
            return new FileInfo(_filePath).Length == 0;
        }

        public void Load()
        {
            if (!File.Exists(_filePath) || IsSettingFileEmpty())
                return;

            XmlDocument doc = new XmlDocument();
            XmlTextReader reader = new XmlTextReader(_filePath);
            reader.XmlResolver = null;
            try
            {
                doc.Load(reader);
            }
            catch (Exception)
            {
                RecentHosts.Add(Default_IP_Address);
                return;
            }
            finally
            {
                reader.Close();
            }

            Read(doc);
        }

        /// <summary>
        /// If the file cannot be written, nothing is saved and no error is reported.
        /// </summary>
        public void Save()
        {
            XmlWriter writer;
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.IndentChars = " ";
            try
            {
                writer = XmlWriter.Create(_filePath, settings);
            }
            catch (Exception)
            {
                return;
            }
            Write(writer);
            writer.Close();
        }

        /// <summary>
        /// Called on the UI thread after a successful login: the host goes (or moves) to the front
        /// of the list, which keeps ten.
        /// </summary>
        public void AddRecentHost(string host)
        {
            if (!RecentHosts.Contains(host))
            {
                RecentHosts.Insert(0, host);
            }
            else if (RecentHosts.IndexOf(host) != 0)
            {
                RecentHosts.Move(RecentHosts.IndexOf(host), 0);
            }
            if (RecentHosts.Count > 10)
                RecentHosts.RemoveAt(RecentHosts.Count - 1);
        }

        void Read(XmlDocument doc)
        {
            XmlNodeList hosts = doc.SelectNodes("/DravoVioDevice/Settings/RecentHosts/Host");

            // Blank names are skipped; entries are appended after any already in the list.
            foreach (XmlElement host in hosts)
            {
                string tmp = host.GetAttribute("Name").Trim();
                if (tmp.Length > 0)
                    RecentHosts.Add(tmp);
            }
            if (RecentHosts.Count == 0)
                RecentHosts.Add(Default_IP_Address);
        }

        void Write(XmlWriter writer)
        {
            if (RecentHosts.Count == 0)
                RecentHosts.Add(Default_IP_Address);
            writer.WriteStartDocument();
            writer.WriteStartElement("DravoVioDevice");
            writer.WriteStartElement("Settings");
            writer.WriteStartElement("RecentHosts");
            foreach (string h in RecentHosts)
            {
                writer.WriteStartElement("Host");
                writer.WriteAttributeString("Name", h);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndDocument();
        }
    }
}
