// Stand-in for an AMF COMPACT controller: the compact family's register table, passwords, files and
// history (CompactDevice), built from the AMF plug-in's variable file, and the two commands of the
// AMF alarm page: D1_ERASE_ARCHIVAGE = 1 empties the alarm archive, D1_FAULTS_RESET = 1 acknowledges
// the faults (counted) and the register reads 0 again.
using System.IO;

namespace DeviceStandIn
{
    public class AmfDevice : CompactDevice
    {
        // Fault acknowledgements received.
        public int FaultResets;

        public AmfDevice(Stream variables) : base(variables)
        {
            Type = "A56-AMF";
        }

        public override byte WriteRegisters(int start, ushort[] values)
        {
            byte code = base.WriteRegisters(start, values);
            if (code != 0)
                return code;
            for (int i = 0; i < values.Length; i++)
            {
                if (start + i == Nums["D1_ERASE_ARCHIVAGE"] && values[i] == 1)
                {
                    lock (Alarms)
                        Alarms.Clear();
                }
                else if (start + i == Nums["D1_FAULTS_RESET"] && values[i] == 1)
                {
                    FaultResets++;
                    lock (Registers)
                        Registers[start + i] = 0;
                }
            }
            return 0;
        }
    }
}
