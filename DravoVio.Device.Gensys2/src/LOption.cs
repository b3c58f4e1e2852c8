/*
 * Named group of LItem entries read from an Items wrapper; LConstantGensys2 stores options by Name
 * and edits their items in place.
 */
namespace DravoVio.Device.Gensys2
{
	using System.Xml;
	using System.Xml.Serialization;
	using System.Collections.Generic;
	
	public class LOption
    {
        [System.Xml.Serialization.XmlArray("Items")]
        [System.Xml.Serialization.XmlArrayItem("Item", typeof(LItem))]
        public List<LItem> Items { get; set; }
        [System.Xml.Serialization.XmlAttribute]
        public string Name { get; set; }
	}
}
