/*
 * Unit entry: an LItem under its own type, adding no members.
 */
namespace DravoVio.Device.Gensys2
{
	public class LUnit : LItem
    {
        public LUnit() :
            base()
        {
        }
    }
	
}
