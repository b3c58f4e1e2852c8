/*
 * Keeps the host names used most recently, newest first, and stores them as Host elements with a
 * Name attribute in an XML file under the configuration folder. Load appends the file's entries,
 * trimmed and without blanks or repeats, to whatever the list already holds. AddRecentHost
 * reorders and trims the list, and Save rewrites the whole file from it. Errors while reading or
 * writing the file are swallowed.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Xml;

using DravoVio.Device.Lorrotec2V1.Define;

namespace DravoVio.Device.Lorrotec2V1
{
    /// <summary>
    /// Lasting settings of the device: the hosts connected last, newest first, in
    /// Lorrotec2_Setting.xml of the configuration folder.
    /// </summary>
    public class LSettingLorrotec2 : LSettingIF
    {
        const string FILE_NAME = "Lorrotec2_Setting.xml";
        const int MAX_HOSTS = 10;
        string _filePath;

        public ObservableCollection<string> RecentHosts { get; protected set; }

        public LSettingLorrotec2()
        {
            RecentHosts = new ObservableCollection<string>();
            _filePath = Path.Combine(Strings.MyDocumentsELNETIAConfigPath, FILE_NAME);
        }

        public bool IsSettingFileEmpty()
        {
            // A zero-byte file counts as empty, so Load returns before the parser would fail on
            // it.
            return !File.Exists(_filePath) || new FileInfo(_filePath).Length == 0;
        }

        /// <summary>
        /// A missing or unreadable file leaves the list as it is.
        /// </summary>
        public void Load()
        {
            if (IsSettingFileEmpty())
                return;

            XmlDocument doc = new XmlDocument();
            try
            {
                doc.Load(_filePath);
            }
            catch (Exception)
            {
                return;
            }

            // File order is kept, so newest-first entries stay newest first, placed after any
            // hosts already in the list.
            foreach (XmlElement host in doc.SelectNodes("/DravoVioDevice/Settings/RecentHosts/Host"))
            {
                string tmp = host.GetAttribute("Name").Trim();
                if (tmp.Length > 0 && !RecentHosts.Contains(tmp))
                    RecentHosts.Add(tmp);
            }
        }

        public void Save()
        {
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(_filePath));
                XmlWriterSettings settings = new XmlWriterSettings() { Indent = true, IndentChars = " " };
                using (XmlWriter writer = XmlWriter.Create(_filePath, settings))
                {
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
                    // WriteEndDocument closes the still open RecentHosts, Settings and
                    // DravoVioDevice elements.
                    writer.WriteEndDocument();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The host goes first in the list; the list keeps the last ten hosts.
        /// </summary>
        public void AddRecentHost(string host)
        {
            lock (RecentHosts)
            {
                // Example: with [a, b, c], adding c moves it from index 2 to give [c, a, b].
                // Adding a, at index 0, changes nothing. A new host is inserted at 0, and the loop
                // then drops the oldest entries beyond ten.
                int i = RecentHosts.IndexOf(host);
                if (i < 0)
                    RecentHosts.Insert(0, host);
                else if (i > 0)
                    RecentHosts.Move(i, 0);
                while (RecentHosts.Count > MAX_HOSTS)
                    RecentHosts.RemoveAt(RecentHosts.Count - 1);
            }
        }
    }
}
