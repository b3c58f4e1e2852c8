// Stand-in for a GENSYS COMPACT controller (also the base of the other Modbus TCP devices): not a
// device, only its register table and what it answers over Modbus TCP and HTTP. The table is built
// from the device's own variable file (register numbers, default values, decimals); the parameter
// file, labels, texts, units and history records are made from it.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;

namespace DeviceStandIn
{
    public class CompactDevice : Device
    {
        // Modbus file records
        public const ushort FILE_LOG = 76;
        public const ushort FILE_ALARM = 97;
        public const ushort FILE_FAULT = 100;
        public const ushort FILE_LABEL = 108;
        public const ushort FILE_PASSWORD = 112;
        public const ushort FILE_TEXT = 116;
        public const ushort FILE_UNIT = 117;
        // A history record (one entry) is 20 characters: 10 registers.
        public const int ENTRY = 20;

        // Variable number by name, decimals by number, as the variable file gives them.
        public readonly Dictionary<string, ushort> Nums = new Dictionary<string, ushort>();
        public readonly Dictionary<ushort, int> Places = new Dictionary<ushort, int>();
        public readonly Dictionary<ushort, string> Labels = new Dictionary<ushort, string>();
        public readonly ConcurrentDictionary<ushort, ushort> Units = new ConcurrentDictionary<ushort, ushort>();
        public readonly string[] Texts = { "", "", "", "" };

        // Password of each level (0 read only, 1, 2, 3 R&D); the reason phrase of /p001.htm is
        // OK_<level>, OK_99 while a firmware update is suspended.
        public readonly string[] Passwords = { "", "1", "1234", "rd" };
        public bool UpdateSuspended;
        public string Type = "A56Z0";
        public string Version = "v1.05";

        // History entries, newest first: DDMMYY hhmmss t NNNNN s l.
        public readonly List<string> Alarms = new List<string>();
        public readonly List<string> Faults = new List<string>();
        public readonly List<string> Logs = new List<string>();

        private readonly ushort[] _defaults = new ushort[65536];

        public CompactDevice(Stream variables)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(variables);
            foreach (XmlElement v in doc.SelectNodes("/DravoVioDevice/Variable/Var"))
            {
                ushort num = ushort.Parse(v.GetAttribute("Num"));
                int place = v.GetAttribute("Accuracy").Length > 0 ? int.Parse(v.GetAttribute("Accuracy")) : 0;
                Nums[v.GetAttribute("Name")] = num;
                Places[num] = place;
                Labels[num] = v.GetAttribute("Label");
                _defaults[num] = Raw(double.Parse(v.GetAttribute("Value"), CultureInfo.InvariantCulture), place);
            }
            Array.Copy(_defaults, Registers, Registers.Length);
            this["D1_VERSION_1"] = Word(Version, 0);
            this["D1_VERSION_2"] = Word(Version, 2);
            this["D1_VERSION_3"] = Word(Version, 4);
            this["D1_VERSION_4"] = 0;
        }

        /// <summary>
        /// Register of the variable named name.
        /// </summary>
        public ushort this[string name]
        {
            get { lock (Registers) return Registers[Nums[name]]; }
            set { lock (Registers) Registers[Nums[name]] = value; }
        }

        public static ushort Raw(double value, int place)
        {
            return (ushort)(short)Math.Round(value * Math.Pow(10, place));
        }

        private static ushort Word(string text, int at)
        {
            int hi = at < text.Length ? text[at] : 0;
            int lo = at + 1 < text.Length ? text[at + 1] : 0;
            return (ushort)(hi << 8 | lo);
        }

        private static bool IsParameter(int num)
        {
            return (num >= 2000 && num < 4000) || num >= 10000;
        }

        /*** Modbus ***/

        // A register outside the table is an illegal address; writing 1 to D1_RESET_FACTORY puts
        // the defaults back and reads 0.
        public override byte ReadRegisters(int start, ushort[] values)
        {
            for (int i = 0; i < values.Length; i++)
            {
                if (!Places.ContainsKey((ushort)(start + i)))
                    return 2;
            }
            return base.ReadRegisters(start, values);
        }

        public override byte WriteRegisters(int start, ushort[] values)
        {
            for (int i = 0; i < values.Length; i++)
            {
                if (!Places.ContainsKey((ushort)(start + i)))
                    return 2;
            }
            byte code = base.WriteRegisters(start, values);
            if (Nums.ContainsKey("D1_RESET_FACTORY") && start == Nums["D1_RESET_FACTORY"] && values[0] == 1)
            {
                lock (Registers)
                {
                    for (int i = 0; i < Registers.Length; i++)
                    {
                        if (IsParameter(i))
                            Registers[i] = _defaults[i];
                    }
                }
            }
            return code;
        }

        // History files: record r is entry r, 20 characters; entries past the list read as '0'.
        public override byte[] ReadRecord(ushort file, ushort record, ushort length)
        {
            List<string> list = file == FILE_ALARM ? Alarms : file == FILE_FAULT ? Faults : file == FILE_LOG ? Logs : null;
            if (list == null)
                return null;
            StringBuilder text = new StringBuilder();
            lock (list)
            {
                for (int i = record; i < record + length; i++)
                {
                    text.Append(i < list.Count ? list[i] : new string('0', ENTRY));
                }
            }
            return Encoding.ASCII.GetBytes(text.ToString());
        }

        // Label (record = variable number, 14 characters), text (record 0-3, 21 characters),
        // password (record = level), unit (record = variable number, accuracy * 16384 + unit).
        public override byte WriteRecord(ushort file, ushort record, byte[] bytes)
        {
            switch (file)
            {
                case FILE_LABEL:
                    if (!Labels.ContainsKey(record))
                        return 2;
                    Labels[record] = Encoding.ASCII.GetString(bytes, 0, 14).TrimEnd(' ', '\0');
                    return 0;
                case FILE_TEXT:
                    if (record > 3)
                        return 2;
                    Texts[record] = Encoding.ASCII.GetString(bytes, 0, 21).TrimEnd('\0');
                    return 0;
                case FILE_PASSWORD:
                    if (record > 2)
                        return 2;
                    Passwords[record] = Encoding.ASCII.GetString(bytes).TrimEnd('\0');
                    return 0;
                case FILE_UNIT:
                    if (!Places.ContainsKey(record))
                        return 2;
                    Units[record] = (ushort)(bytes[2] << 8 | bytes[3]);
                    return 0;
            }
            return 2;
        }

        /*** HTTP ***/

        // The password form gives the access level as the reason phrase.
        public override HttpReply Post(string path, IDictionary<string, string> fields)
        {
            if (path != "/p001.htm")
                return HttpReply.NotFound();
            string password;
            fields.TryGetValue("cre", out password);
            string reason = "Invalid password";
            if (UpdateSuspended)
            {
                reason = "OK_99";
            }
            else
            {
                for (int level = Passwords.Length - 1; level >= 0; level--)
                {
                    if (Passwords[level] == (password ?? ""))
                    {
                        reason = "OK_" + level;
                        break;
                    }
                }
            }
            return new HttpReply(200, reason, null);
        }

        public override HttpReply Get(string path)
        {
            if (path == "/GensysFile.txt")
                return HttpReply.Text(ParameterFile());
            if (path == "/List_AlarmsFaults.txt")
                return HttpReply.Text("Alarms\r\n" + string.Join("\r\n", Alarms) + "\r\nFaults\r\n" + string.Join("\r\n", Faults) + "\r\n");
            if (path == "/GENSYSCompact_data.log")
                return HttpReply.Text(string.Join("\r\n", Logs) + "\r\n");
            return base.Get(path);
        }

        // A parameter file (s300.htm) is applied: V lines set parameters, L labels, T texts; the
        // reply lists what was applied or refused. Other files are kept as they are.
        public override HttpReply Upload(string path, string fileName, byte[] data)
        {
            Files[fileName] = data;
            if (!fileName.EndsWith(".txt", StringComparison.OrdinalIgnoreCase))
                return HttpReply.Text(fileName + ": " + data.Length + " bytes");

            int applied = 0;
            List<string> refused = new List<string>();
            foreach (string line in Encoding.Default.GetString(data).Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] col = line.Split(new[] { '\t' }, StringSplitOptions.RemoveEmptyEntries);
                ushort num;
                if (col.Length < 2 || col[0].Length < 2 || !ushort.TryParse(col[0].Substring(1), out num))
                {
                    if (col.Length == 2 && col[0].StartsWith("T000") && col[0].Length == 5 && char.IsDigit(col[0][4]) && col[0][4] < '4')
                    {
                        Texts[col[0][4] - '0'] = col[1].Trim('"');
                        applied++;
                    }
                    continue;
                }
                double value;
                if (col[0][0] == 'V' && IsParameter(num) && Places.ContainsKey(num) && double.TryParse(col[1], NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                {
                    lock (Registers) Registers[num] = Raw(value, Places[num]);
                    applied++;
                }
                else if (col[0][0] == 'L' && Labels.ContainsKey(num))
                {
                    Labels[num] = col[1].Trim('"').TrimEnd();
                    applied++;
                }
                else if (col[0][0] == 'V')
                {
                    refused.Add(col[0]);
                }
            }
            return HttpReply.Text("Compilation result: " + applied + " applied" + (refused.Count > 0 ? ", refused " + string.Join(" ", refused) : "") + "\r\n");
        }

        // The device's parameter file: its parameters with their values, then labels, texts and
        // the units that were changed.
        public string ParameterFile()
        {
            StringBuilder s = new StringBuilder();
            s.Append("S/N:" + this["D1_SERIAL_NUMBER1"] + "\r\nType:" + Type + "\r\nVersion:" + Version + "\r\n\r\n");
            s.Append("{PARAMETERS}\r\n\r\n");
            List<ushort> nums = new List<ushort>(Places.Keys);
            nums.Sort();
            foreach (ushort num in nums)
            {
                if (!IsParameter(num))
                    continue;
                int place = Places[num];
                double value;
                lock (Registers) value = Registers[num] / Math.Pow(10, place);
                s.Append("V" + num.ToString("00000") + "\t" + value.ToString("F" + place, CultureInfo.InvariantCulture) + "\t\t" + Labels[num].PadRight(14) + "\r\n");
            }
            s.Append("\r\n{LABELS}\r\n\r\n");
            foreach (ushort num in nums)
            {
                if (Labels[num].Length > 0)
                    s.Append("L" + num.ToString("00000") + "\t\"" + Labels[num].PadRight(14) + "\"\r\n");
            }
            s.Append("\r\n{TEXTS}\r\n\r\n");
            for (int i = 0; i < Texts.Length; i++)
            {
                s.Append("T000" + i + "\t\"" + Texts[i] + "\"\r\n");
            }
            s.Append("\r\n{UNITS}\r\n\r\n");
            foreach (KeyValuePair<ushort, ushort> u in Units)
            {
                s.Append("U" + u.Key.ToString("00000") + "\t" + (u.Value & 0x3FFF).ToString("00") + "\r\n");
                s.Append("A" + u.Key.ToString("00000") + "\t" + (u.Value >> 14) + "\r\n");
            }
            s.Append("\r\n{END OF FILE}");
            return s.ToString();
        }
    }
}
