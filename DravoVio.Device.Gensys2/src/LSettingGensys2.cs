/*
 * Keeps a most-recent-first list of controller hosts and stores it as Host elements under a
 * Setting root in an XML file. Load replaces the list from the file, AddRecentHost reorders it in
 * memory only, and Save writes it back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using DravoVio.Device.Gensys2.Define;

namespace DravoVio.Device.Gensys2
{
    /// <summary>
    /// Keeps the ten most recent controller hosts in an XML file of the configuration folder.
    /// </summary>
    public class LSettingGensys2 : LSettingIF
    {
        private const string FILE_NAME = "Gensys2_Setting.xml";
        private const int MAX_HOSTS = 10;

        public List<string> RecentHosts { get; protected set; }

        /// <summary>
        /// Path of the setting file
        /// </summary>
        public string FilePath { get; set; }

        public LSettingGensys2()
        {
            RecentHosts = new List<string>();
            FilePath = Path.Combine(Strings.MyDocumentsCREConfigPath, FILE_NAME);
        }

        public void Load()
        {
            // Clearing first means a missing or unreadable file leaves an empty list, not the
            // earlier contents.
            RecentHosts.Clear();
            if (!File.Exists(FilePath))
                return;
            XmlDocument doc = new XmlDocument();
            try
            {
                doc.Load(FilePath);
            }
            catch (Exception)
            {
                // A malformed file is treated like a missing one.
                return;
            }
            foreach (XmlElement e in doc.GetElementsByTagName("Host"))
                RecentHosts.Add(e.InnerText);
        }

        public void Save()
        {
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("Setting");
            doc.AppendChild(root);
            foreach (string host in RecentHosts)
            {
                XmlElement e = doc.CreateElement("Host");
                e.InnerText = host;
                root.AppendChild(e);
            }
            try
            {
                // Creates the folder when absent; any write failure is swallowed, so the list then
                // lives only in memory.
                Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                doc.Save(FilePath);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Puts host first, once.
        /// </summary>
        public void AddRecentHost(string host)
        {
            RecentHosts.Remove(host);
            RecentHosts.Insert(0, host);
            // A new host with ten stored makes eleven, and index 10, the oldest, is dropped; a
            // host already listed was removed first, so nothing is trimmed.
            if (RecentHosts.Count > MAX_HOSTS)
                RecentHosts.RemoveAt(MAX_HOSTS);
        }
    }
}
