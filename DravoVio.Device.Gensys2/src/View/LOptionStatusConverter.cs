/*
 * Maps the number 0 to the label "Off" and sets the NotFound text to "On".
 */
using DravoVio.Util;

namespace DravoVio.Device.Gensys2.View
{
    class LOptionStatusConverter : LNumberStringConverter
    {
        public LOptionStatusConverter()
        {
            Add(0, "Off");
            NotFound = "On";
        }
    }    
}
