/*
 * Converts 0 to "Not OK" and 1 to "OK"; any other number also shows "OK" through NotFound.
 */
using DravoVio.Util;

namespace DravoVio.Device.Lorrotec2V1.View
{
    public class SynchStatusConverter : LNumberStringConverter
    {
        public SynchStatusConverter() :
            base()
        {
            this.Add(0, "Not OK");
            this.Add(1, "OK");
            this.NotFound = "OK";
        }
    }
}
