/*
 * Shows synchronization status numbers as text by putting 0 as "Not OK" and 1 as "OK" into the
 * inherited number-to-text table, and it sets the inherited NotFound text to "OK" too.
 */
using DravoVio.Util;

namespace DravoVio.Device.GensysCompactV1.View {
    public class SynchStatusConverter : LNumberStringConverter {

        /// <summary>
        /// Constructor
        /// </summary>
        public SynchStatusConverter() : base() {
            this.Add(0, "Not OK");
            this.Add(1, "OK");
            this.NotFound = "OK";
        }
    }
}
