/*
 * Item with integer Min and Max bounds, both read from XML attributes and starting at zero.
 */
namespace DravoVio.Device.Gensys2
{
	using System.Xml;
	using System.Xml.Serialization;
	
	public class LMinMax : LItem
    {
		[System.Xml.Serialization.XmlAttribute]
		public int Min { get; set; }
		[System.Xml.Serialization.XmlAttribute]
		public int Max;
		
		public LMinMax() : base()
		{
			Min = 0;
			Max = 0;
		}
	}
}
