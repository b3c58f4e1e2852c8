// Stand-in for a LORROTEC 2.0 V1 controller (SYNCHRO, ILS, PMS): not the device, only what it
// keeps and answers over Modbus TCP and HTTP. Its variables are the register numbers (Num),
// decimals (Accuracy) and factory values (Value) of the device module's variable table, given to
// the constructor.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml;

namespace DeviceStandIn
{
    public class Lorrotec2Device : Device
    {
        // Modbus file records: fault list, event log (entries of 20 characters), passwords.
        public const ushort FILE_FAULTS = 100;
        public const ushort FILE_LOG = 76;
        public const ushort FILE_PASSWORD = 112;
        public const int ENTRY = 20;

        // Password of each level (0, 1, 2); a level whose password is posted gets "OK_<level>".
        public readonly string[] Passwords = new string[] { "0000", "1111", "2222" };
        // Product code (SYNCHRO A51V0, ILS A51V1, PMS A51V2), for the parameter file's header.
        public string Type = "A51V0";

        // Entries "DDMMYYhhmmsstNNNNNsl", newest first.
        public readonly List<string> Faults = new List<string>();
        public readonly List<string> Logs = new List<string>();

        // Register number -> decimals of the value, for the configuration file.
        private readonly SortedDictionary<int, int> _places = new SortedDictionary<int, int>();
        // Register number by name; the factory value of each register but the serial number and
        // version, which a factory reset keeps.
        private readonly Dictionary<string, int> _nums = new Dictionary<string, int>();
        private readonly Dictionary<int, ushort> _factory = new Dictionary<int, ushort>();

        public Lorrotec2Device(XmlDocument variables)
        {
            foreach (XmlElement v in variables.SelectNodes("/DravoVioDevice/Variable/Var"))
            {
                int num;
                if (int.TryParse(v.GetAttribute("Num"), out num))
                {
                    int place;
                    int.TryParse(v.GetAttribute("Accuracy"), out place);
                    _places[num] = place;
                    _nums[v.GetAttribute("Name")] = num;
                    double value;
                    double.TryParse(v.GetAttribute("Value"), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
                    Registers[num] = (ushort)(short)Math.Round(value * Math.Pow(10, place));
                    if (!v.GetAttribute("Name").StartsWith("D1_SERIAL_NUMBER") && !v.GetAttribute("Name").StartsWith("D1_VERSION_"))
                    {
                        _factory[num] = Registers[num];
                    }
                }
            }
        }

        public string Value(int num)
        {
            int place;
            _places.TryGetValue(num, out place);
            return (Registers[num] / Math.Pow(10, place)).ToString("F" + place, CultureInfo.InvariantCulture);
        }

        private ushort Register(string name)
        {
            return Registers[_nums[name]];
        }

        // The header as the plug-in writes its own files: serial number (N1, the character N2, N3
        // on four digits), type, and version (D1_VERSION_1..4, two characters each, high byte
        // first); NUL characters are dropped.
        private string Header()
        {
            StringBuilder sb = new StringBuilder("S/N:" + Register("D1_SERIAL_NUMBER1") + (char)Register("D1_SERIAL_NUMBER2")
                + Register("D1_SERIAL_NUMBER3").ToString("D4") + "\r\nType:" + Type + "\r\nVersion:");
            for (int i = 1; i <= 4; i++)
            {
                sb.Append((char)(Register("D1_VERSION_" + i) >> 8)).Append((char)(Register("D1_VERSION_" + i) & 0xFF));
            }
            return sb.Replace("\0", "").Append("\r\n\r\n").ToString();
        }

        // Writing 1 to D1_RESET_FACTORY puts the factory values back (the register reads 0 again).
        public override byte WriteRegisters(int start, ushort[] values)
        {
            byte code = base.WriteRegisters(start, values);
            if (code == 0 && start == _nums["D1_RESET_FACTORY"] && values[0] == 1)
            {
                lock (Registers)
                {
                    foreach (KeyValuePair<int, ushort> f in _factory)
                    {
                        Registers[f.Key] = f.Value;
                    }
                }
            }
            return code;
        }

        // The password post (cre=...): the reason phrase gives the level.
        public override HttpReply Post(string path, IDictionary<string, string> fields)
        {
            base.Post(path, fields);
            string pwd;
            if (path.TrimStart('/') != "p001.htm" || !fields.TryGetValue("cre", out pwd))
            {
                return HttpReply.NotFound();
            }
            for (int level = Passwords.Length - 1; level >= 0; level--)
            {
                if (Passwords[level] == pwd)
                {
                    return new HttpReply(200, "OK_" + level, null);
                }
            }
            return new HttpReply(200, "KO", null);
        }

        // Lorrotec2File.txt: the configuration made from the registers; Lorrotec2_data.log and
        // List_AlarmsFaults.txt: the event log and the fault list.
        public override HttpReply Get(string path)
        {
            switch (path.TrimStart('/'))
            {
                case "Lorrotec2File.txt":
                    StringBuilder sb = new StringBuilder(Header() + "{PARAMETERS}\r\n");
                    foreach (int num in _places.Keys)
                    {
                        sb.Append("V" + num.ToString("D5") + "\t" + Value(num) + "\r\n");
                    }
                    sb.Append("\r\n{TEXTS}\r\n\r\n{LABELS}\r\n\r\n{UNITS}\r\n\r\n{END OF FILE}");
                    return HttpReply.Text(sb.ToString());
                case "Lorrotec2_data.log":
                    return HttpReply.Text(string.Join("\r\n", Logs));
                case "List_AlarmsFaults.txt":
                    return HttpReply.Text(string.Join("\r\n", Faults));
                default:
                    return base.Get(path);
            }
        }

        // An uploaded configuration (s300.htm) is compiled: its V lines go to the registers.
        public override HttpReply Upload(string path, string fileName, byte[] data)
        {
            base.Upload(path, fileName, data);
            int count = 0;
            foreach (string line in Encoding.UTF8.GetString(data).Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] col = line.Split(new[] { '\t' }, StringSplitOptions.RemoveEmptyEntries);
                int num;
                double value;
                if (col.Length > 1 && col[0].StartsWith("V") && int.TryParse(col[0].Substring(1), out num) && _places.ContainsKey(num)
                    && double.TryParse(col[1], NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                {
                    Registers[num] = (ushort)(short)Math.Round(value * Math.Pow(10, _places[num]));
                    count++;
                }
            }
            return HttpReply.Text("<pre>Compilation OK: " + count + " parameters");
        }

        // Fault and log files: record = first entry, length = number of entries; unused entries
        // read as zeros.
        public override byte[] ReadRecord(ushort file, ushort record, ushort length)
        {
            List<string> list = file == FILE_FAULTS ? Faults : file == FILE_LOG ? Logs : null;
            if (list == null)
            {
                return base.ReadRecord(file, record, length);
            }
            StringBuilder sb = new StringBuilder();
            for (int i = record; i < record + length; i++)
            {
                sb.Append(i < list.Count ? list[i].PadRight(ENTRY, '0').Substring(0, ENTRY) : new string('0', ENTRY));
            }
            return Encoding.ASCII.GetBytes(sb.ToString());
        }

        // A password record (record = level) changes that level's password.
        public override byte WriteRecord(ushort file, ushort record, byte[] bytes)
        {
            if (file == FILE_PASSWORD)
            {
                if (record >= Passwords.Length)
                {
                    return 2;
                }
                Passwords[record] = Encoding.ASCII.GetString(bytes).TrimEnd('\0');
                return 0;
            }
            return base.WriteRecord(file, record, bytes);
        }
    }
}
