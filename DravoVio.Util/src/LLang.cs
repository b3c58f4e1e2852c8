using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace DravoVio.Util
{
    /// <summary>
    /// One translated text. Callers keep the item: a language change updates Value in place.
    /// </summary>
    public class LLangItem : LPropertyChanged
    {
        private string _value;

        public string Name { get; set; }

        public string Value
        {
            get { return _value; }
            set
            {
                if (_value != value)
                {
                    _value = value;
                    OnPropertyChanged("Value");
                }
            }
        }

        public override string ToString()
        {
            return _value;
        }
    }

    /// <summary>
    /// Language table. A text it does not hold reads as its own key.
    /// File format: &lt;Lang Name="fr"&gt;&lt;Item Name="key" Value="text"/&gt;...&lt;/Lang&gt;
    /// </summary>
    public class LLang
    {
        private readonly Dictionary<string, LLangItem> _items = new Dictionary<string, LLangItem>();

        /// <summary>
        /// Code of the loaded language, null before any load.
        /// </summary>
        public string Lang { get; set; }

        public LLangItem this[string key]
        {
            get
            {
                lock (_items)
                {
                    LLangItem item;
                    if (!_items.TryGetValue(key, out item))
                    {
                        item = new LLangItem() { Name = key, Value = key };
                        _items.Add(key, item);
                    }
                    return item;
                }
            }
        }

        /// <summary>
        /// Every text goes back to its key; items already handed out stay valid.
        /// </summary>
        public void Reset()
        {
            lock (_items)
            {
                foreach (LLangItem item in _items.Values)
                {
                    item.Value = item.Name;
                }
            }
            Lang = null;
        }

        public bool Load(string path)
        {
            try
            {
                using (Stream stm = System.IO.File.OpenRead(path))
                {
                    return Load(stm);
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns false on a null stream or a file that is not a language table.
        /// </summary>
        public bool Load(Stream stm)
        {
            if (stm == null)
                return false;

            XmlDocument doc = new XmlDocument();
            try
            {
                doc.Load(stm);
            }
            catch (XmlException)
            {
                return false;
            }

            if (doc.DocumentElement == null || doc.DocumentElement.Name != "Lang")
                return false;

            foreach (XmlElement e in doc.DocumentElement.GetElementsByTagName("Item"))
            {
                this[e.GetAttribute("Name")].Value = e.GetAttribute("Value");
            }
            Lang = doc.DocumentElement.GetAttribute("Name");
            return true;
        }
    }

    /// <summary>
    /// The application's own language table, loaded from DravoVio_&lt;lang&gt;.xml beside the exe.
    /// </summary>
    public class LLangMng
    {
        private readonly LLang _lang = new LLang();

        public LLang Lang
        {
            get { return _lang; }
        }

        public void ChangeLang(string lang)
        {
            _lang.Reset();
            _lang.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DravoVio_" + lang + ".xml"));
        }
    }
}
