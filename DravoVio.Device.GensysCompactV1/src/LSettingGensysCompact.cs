/*
 * Keeps a most-recent-first list of host addresses and persists it as XML in a config folder under
 * My Documents. The constructor fixes the file path and seeds a default address when no file
 * exists yet. Load parses the file and Read appends each stored host, while Save and Write put the
 * list back. AddRecentHost goes through the WPF dispatcher, so list changes happen on the UI
 * thread that bound views observe.
 */
#region Using directives

using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using System.Xml;
using System.IO;

using DravoVio.Comm;
using DravoVio.Device;
using DravoVio.Device.GensysCompactV1.Define;
using System.Windows.Controls;
using DravoVio;

using DravoVio.Util.File;

#endregion

namespace DravoVio.Device.GensysCompactV1
{
    public class LSettingGensysCompact : LSettingIF
    {
        #region Field Region

        const string FILE_NAME = "MelroFen_Setting.xml";
        const string Default_IP_Address = "192.168.11.1";
        string _filePath;
        #endregion

        #region Properties

        /// <summary>
        /// Index 0 is the most recently used host, and AddRecentHostCallback keeps at most 10
        /// entries.
        /// </summary>
        public ObservableCollection<string> RecentHosts { get; protected set; }

        #endregion

        #region Constructors Region

        public LSettingGensysCompact()
        {
            RecentHosts = new ObservableCollection<string>();
            MyDocumentsPath();         
        }

        /// <summary>
        /// Must run before Load or Save, because both rely on _filePath.
        /// </summary>
        private void MyDocumentsPath()
        {
            if (!Directory.Exists(Strings.MyDocumentsELNETIAConfigPath))
                Directory.CreateDirectory(Strings.MyDocumentsELNETIAConfigPath);
            _filePath = System.IO.Path.Combine(Strings.MyDocumentsELNETIAConfigPath, FILE_NAME);
            if(!File.Exists(_filePath))
            {              
                RecentHosts.Add(Default_IP_Address);                
            }
        }
        #endregion

        #region Method Region
        /// <summary>
        /// A missing file counts as not empty, so true means an existing zero-length file.
        /// </summary>
        public bool IsSettingFileEmpty()
        {
            if (!File.Exists(_filePath))
                return false;
            if (new FileInfo(_filePath).Length == 0)
                return true;
            else
                return false;           
        }

        public void Load()
        {
            if (!File.Exists(_filePath))
                return;

            // An existing empty file leaves the list empty, because the constructor only seeds the
            // default when no file exists; Write adds the default on the next save.
            if (IsSettingFileEmpty())
                return;

            #region Check Structure Count

            XmlDocument doc = new XmlDocument();
            XmlTextReader reader = new XmlTextReader(_filePath);
            // With no resolver, external DTDs and entities referenced by the file are not fetched.
            reader.XmlResolver = null;
            try
            {
                doc.Load(reader);
            }
            catch(Exception e)
            {
                // When the XML cannot be read, the list falls back to the default address, and the
                // finally block still closes the reader.
                RecentHosts.Add(Default_IP_Address);
                return;
            }
            finally
            {
                reader.Close();
            }

            #endregion

            Read(doc);
        }
        public void Save()
        {
            XmlWriter writer;
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.IndentChars = " ";
            // If the file cannot be opened for writing, nothing is saved and no error reaches the
            // caller.
            try
            {
                writer = XmlWriter.Create(_filePath, settings);
            }
            catch (System.Exception e)
            {               
                return;
                
            }
            Write(writer);
            writer.Close();
        }

        public void AddRecentHost(string host)
        {
            // Without a running WPF application, the host is not recorded.
            Application ap = Application.Current;
            if (ap != null)
            {
                DispatcherOperationCallback callback = new DispatcherOperationCallback(AddRecentHostCallback);
                // Background priority queues the change behind pending UI work, so this returns
                // before the list is updated.
                ap.Dispatcher.BeginInvoke(DispatcherPriority.Background, callback, host);
            }
        }

        /// <summary>
        /// For example, adding B to [A, B, C] moves B to the front, giving [B, A, C]. A new D goes
        /// to index 0, and once the count passes 10 the last, oldest entry is dropped.
        /// </summary>
        private object AddRecentHostCallback(object host)
        {
            if (!RecentHosts.Contains((string)host))
            {
                this.RecentHosts.Insert(0, (string)host);
            }
            else if (RecentHosts.Contains((string)host) && (RecentHosts.IndexOf((string)host) != 0))
            {
                RecentHosts.Move(this.RecentHosts.IndexOf((string)host), 0);
            }
            if (this.RecentHosts.Count > 10)
                this.RecentHosts.RemoveAt(this.RecentHosts.Count - 1);

            return null;
        }

        void Read(XmlDocument doc)
        {
            // Hosts are appended after any entries already in the list, and duplicates in the file
            // are kept.
            XmlNodeList hosts = doc.SelectNodes("/DravoVioDevice/Settings/RecentHosts/Host");

            foreach (XmlElement host in hosts)
            {
                string tmp = host.GetAttribute("Name").Trim();
                if (tmp.Length > 0)
                    this.RecentHosts.Add(tmp);
            }
            if(RecentHosts.Count==0)
                RecentHosts.Add(Default_IP_Address);
        }

        void Write(XmlWriter writer)
        {
            // An empty list is never written; the default address is saved instead.
            if(RecentHosts.Count == 0)
                RecentHosts.Add(Default_IP_Address);
            writer.WriteStartDocument();
            writer.WriteStartElement("DravoVioDevice");
            writer.WriteStartElement("Settings");
            writer.WriteStartElement("RecentHosts");
            foreach (string h in this.RecentHosts)
            {
                writer.WriteStartElement("Host");

                writer.WriteAttributeString("Name", h);

                writer.WriteEndElement();
            }
            writer.WriteEndElement();

            // This closes Settings, and WriteEndDocument then closes the still-open root element.
            writer.WriteEndElement();
            writer.WriteEndDocument();
        }
        #endregion
    }
}
