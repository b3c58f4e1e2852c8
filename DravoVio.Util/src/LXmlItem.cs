using System.Collections.Generic;
using System.Xml.Serialization;

namespace DravoVio.Util
{
    /// <summary>
    /// Named entry of a device's constant file (unit, range, accuracy, option item).
    /// </summary>
    public class LXmlItem : LPropertyChanged
    {
        private string _label;

        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public string Label
        {
            get { return _label; }
            set
            {
                _label = value;
                OnPropertyChanged("Label");
            }
        }

        [XmlAttribute]
        public int Value { get; set; }
    }

    /// <summary>
    /// Named list of items, e.g. the choices of an option.
    /// </summary>
    public class LListXmlItem : LXmlItem
    {
        [XmlElement("Item")]
        public List<LXmlItem> Items { get; set; }

        public LListXmlItem()
        {
            Items = new List<LXmlItem>();
        }
    }
}
