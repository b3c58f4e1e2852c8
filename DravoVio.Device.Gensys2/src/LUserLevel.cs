/*
 * User level entry: an LItem under its own type, adding nothing.
 */
namespace DravoVio.Device.Gensys2
{
	using System.Xml.Serialization;
	
	public class LUserLevel : LItem
    {
		public LUserLevel() : base()
		{
		}
	}
}
