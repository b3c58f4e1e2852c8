// Stand-in for a GENSYS COMPACT V2 controller (PRIME A56Z0 or MAINS A56Z1): the compact family's
// register table, passwords, files and history, and the alarm page's commands (AmfDevice), built from
// the V2 plug-in's variable file, with firmware v2.00. Its own commands: D1_ERASE_ARCHIVAGE = 1 also
// empties the data log; while D1_MODBUS_READ_OR_WRITE is 1, each bit set in D1_RESET_MAINTENANCE_METER
// (or _2) zeroes its meter (MeterBits) and the register reads 0 again.
using System.Collections.Generic;
using System.IO;

namespace DeviceStandIn
{
    public class CompactV2Device : AmfDevice
    {
        // The meters of each bit of D1_RESET_MAINTENANCE_METER: maintenance cycles in hours (bits
        // 0-4) and days (5-9), starts, running hours, mains kVARh and kWh, generator kVARh and kWh.
        public static readonly string[][] MeterBits =
        {
            new[] { "D1_HOUR_CYCLE1" }, new[] { "D1_HOUR_CYCLE2" }, new[] { "D1_HOUR_CYCLE3" }, new[] { "D1_HOUR_CYCLE4" }, new[] { "D1_HOUR_CYCLE5" },
            new[] { "D1_DAY_CYCLE1" }, new[] { "D1_DAY_CYCLE2" }, new[] { "D1_DAY_CYCLE3" }, new[] { "D1_DAY_CYCLE4" }, new[] { "D1_DAY_CYCLE5" },
            new[] { "D1_NB_DEM" },
            new[] { "D1_GEN_LSB_HOUR", "D1_GEN_MSB_HOUR", "D1_GEN_RUN_MINUTES" },
            new[] { "D1_BUS_LSB_KVARH", "D1_BUS_MSB_KVARH" },
            new[] { "D1_BUS_LSB_KWH", "D1_BUS_MSB_KWH" },
            new[] { "D1_GEN_LSB_KVARH", "D1_GEN_MSB_KVARH" },
            new[] { "D1_GEN_LSB_KWH", "D1_GEN_MSB_KWH" }
        };

        // The same for D1_RESET_MAINTENANCE_METER_2: auxiliary hours, hours in disaster mode.
        public static readonly string[][] MeterBits2 =
        {
            new[] { "D1_GEN_AUX_LSB_HOUR", "D1_GEN_AUX_MSB_HOUR", "D1_GEN_AUX_RUN_MINUTES" },
            new[] { "D1_GEN_LSB_H_DISASTER_MODE", "D1_GEN_MSB_H_DISASTER_MODE" }
        };

        public CompactV2Device(Stream variables, string type) : base(variables)
        {
            Type = type;
            Version = "v2.00";
            // Two characters a register, high byte first, as CompactDevice writes them.
            string text = Version.PadRight(6, '\0');
            for (int i = 0; i < 3; i++)
            {
                this["D1_VERSION_" + (i + 1)] = (ushort)(text[2 * i] << 8 | text[2 * i + 1]);
            }
        }

        public override byte WriteRegisters(int start, ushort[] values)
        {
            byte code = base.WriteRegisters(start, values);
            if (code != 0)
                return code;
            for (int i = 0; i < values.Length; i++)
            {
                int num = start + i;
                if (num == Nums["D1_ERASE_ARCHIVAGE"] && values[i] == 1)
                {
                    lock (Logs)
                        Logs.Clear();
                }
                else if (num == Nums["D1_RESET_MAINTENANCE_METER"])
                {
                    Reset(num, values[i], MeterBits);
                }
                else if (num == Nums["D1_RESET_MAINTENANCE_METER_2"])
                {
                    Reset(num, values[i], MeterBits2);
                }
            }
            return 0;
        }

        // Meters are reset only while the Modbus write of the meters is opened.
        private void Reset(int num, ushort bits, string[][] meters)
        {
            if (this["D1_MODBUS_READ_OR_WRITE"] != 1)
                return;
            List<string> names = new List<string>();
            for (int bit = 0; bit < meters.Length; bit++)
            {
                if ((bits & (1 << bit)) != 0)
                    names.AddRange(meters[bit]);
            }
            lock (Registers)
            {
                foreach (string name in names)
                {
                    Registers[Nums[name]] = 0;
                }
                Registers[num] = 0;
            }
        }
    }
}
