// Stand-in for a MASTER COMPACT controller (MASTER COMPACT, MASTER COMPACT 1B or BTB): the compact
// family's register table, passwords, parameter file and history (CompactDevice), built from the
// MASTER COMPACT plug-in's variable file; its parameter file names the model.
using System.IO;

namespace DeviceStandIn
{
    public class MasterCompactDevice : CompactDevice
    {
        /// <summary>
        /// model: the product index the program creates the device with (6 MASTER COMPACT, 7 MASTER
        /// COMPACT 1B, 8 BTB).
        /// </summary>
        public MasterCompactDevice(Stream variables, int model) : base(variables)
        {
            Type = model == 8 ? "A56-BTB" : model == 7 ? "A56-MAST1B" : "A56-MAST";
        }
    }
}
