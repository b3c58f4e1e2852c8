// Stand-in for the GENSYS 2.0 controller (not the device): the 7024 frames and HTTP pages that
// DravoVio.Device.Gensys2 speaks, answered from a variable table, label texts, password levels and
// alarm/fault/event lists kept here. Frames: 8-byte header [cmd, id, type, name, count (Int32 LE)],
// 2-byte variable numbers and cells, 14-byte texts (see LProtocolGensys2).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace DeviceStandIn
{
    public class Gensys2Device : Device
    {
        // Header values (Define.LCommand, LType, LName of the device module)
        public const byte GET = 10, SET = 11, STATE = 12;
        public const byte TYPEDEF = 10, PARAM = 11, TEXT = 12;
        public const byte VERSION = 1, PASSWORD = 3, REG1_BLOCK0 = 60, REG2_BLOCK0 = 70, ALARM = 90, FAULT = 91, LOG = 92;
        public const int TEXT_LEN = 14;

        // Unit code (accuracy in the top two bits) and equation right of each variable
        public readonly ushort[] Units = new ushort[65536];
        public readonly ushort[] Rights = new ushort[65536];
        // Label texts by number; the passwords of levels 0-3 are the labels PasswordBase + level
        public readonly Dictionary<int, string> Texts = new Dictionary<int, string>();
        public int PasswordBase = 1610;
        // Variables that the configuration file lists
        public readonly SortedSet<int> Known = new SortedSet<int>();

        public string Version = "v5.02";
        public string SerialNumber = "A53Z1-0001";
        public string HostName = "GENSYS";

        public readonly List<string> Alarms = new List<string>();
        public readonly List<string> Faults = new List<string>();
        public readonly List<string> Log = new List<string>();

        // Level of the last frame login and of the last HTTP password post (-1: none)
        public int Level = -1;
        public int HttpLevel = -1;

        public Gensys2Device()
        {
            Texts[PasswordBase] = "0";
            Texts[PasswordBase + 1] = "1";
            Texts[PasswordBase + 2] = "2";
            Texts[PasswordBase + 3] = "3";
        }

        // Sets a variable as the controller would, and logs it in list ("Alarm", "Fault", "Log").
        public void Raise(string list, string label, int num, ushort value)
        {
            lock (Registers)
            {
                Registers[num] = value;
                Known.Add(num);
            }
            string line = DateTime.Now.ToString("dd/MM/yy HH:mm:ss", CultureInfo.InvariantCulture) + " " + label + " " + string.Format("V{0:D4}={1}", num, value);
            List<string> target = list == "Alarm" ? Alarms : list == "Fault" ? Faults : Log;
            lock (target)
            {
                target.Add(line);
            }
        }

        public int PasswordLevel(string password)
        {
            lock (Texts)
            {
                for (int level = 3; level >= 0; level--)
                {
                    string text;
                    if (Texts.TryGetValue(PasswordBase + level, out text) && text == password)
                    {
                        return level;
                    }
                }
            }
            return -1;
        }

        /*** 7024 frames ***/

        public override IEnumerable<byte[]> Reply(byte[] request)
        {
            if (request.Length < FRAME_HEADER || request[1] != 0)
            {
                yield break;
            }
            byte cmd = request[0], type = request[2], name = request[3];
            int count = BitConverter.ToInt32(request, 4);

            if (cmd == SET && type == TEXT && name == PASSWORD)
            {
                Level = PasswordLevel(Encoding.ASCII.GetString(request, FRAME_HEADER, request.Length - FRAME_HEADER).TrimEnd('\0'));
                yield return Header(request, Level, 0);
            }
            else if (cmd == GET && type == TEXT && name == VERSION)
            {
                byte[] frame = Header(request, 3, 3 * TEXT_LEN);
                PutText(frame, FRAME_HEADER, Version);
                PutText(frame, FRAME_HEADER + TEXT_LEN, SerialNumber);
                PutText(frame, FRAME_HEADER + 2 * TEXT_LEN, HostName);
                yield return frame;
            }
            else if (Level < 0)
            {
                yield return Header(request, -1, 0);
            }
            else if (cmd == STATE && type == TYPEDEF)
            {
                byte[] frame = Header(request, 16, 32);
                for (int i = 0; i < 8; i++)
                {
                    PutU16(frame, FRAME_HEADER + 2 * i, i * 1000);
                }
                PutU16(frame, FRAME_HEADER + 16, PasswordBase);
                yield return frame;
            }
            else if (cmd == GET && (type == PARAM || type == TYPEDEF))
            {
                byte[] frame = Header(request, count, 4 * count);
                for (int i = 0; i < count; i++)
                {
                    int num = BitConverter.ToUInt16(request, FRAME_HEADER + 2 * i);
                    PutU16(frame, FRAME_HEADER + 4 * i, num);
                    PutU16(frame, FRAME_HEADER + 4 * i + 2, type == PARAM ? Registers[num] : Units[num]);
                }
                yield return frame;
            }
            else if (cmd == SET && type == PARAM && (name == REG1_BLOCK0 || name == REG2_BLOCK0))
            {
                // Values need level 1, equation rights level 2
                if (Level < (name == REG1_BLOCK0 ? 1 : 2) || request.Length < FRAME_HEADER + 4 * count)
                {
                    yield return Header(request, -1, 0);
                    yield break;
                }
                for (int i = 0; i < count; i++)
                {
                    int num = BitConverter.ToUInt16(request, FRAME_HEADER + 4 * i);
                    ushort value = BitConverter.ToUInt16(request, FRAME_HEADER + 4 * i + 2);
                    if (name == REG1_BLOCK0)
                    {
                        Raise("Log", "PARAMETER CHANGED", num, value);
                    }
                    else
                    {
                        Rights[num] = value;
                    }
                }
                yield return Header(request, count, 0);
            }
            else if (cmd == SET && type == TEXT && name == REG1_BLOCK0)
            {
                int cell = 2 + TEXT_LEN;
                bool passwords = false;
                for (int i = 0; i < count && FRAME_HEADER + cell * (i + 1) <= request.Length; i++)
                {
                    int num = BitConverter.ToUInt16(request, FRAME_HEADER + cell * i);
                    passwords |= num >= PasswordBase && num <= PasswordBase + 5;
                }
                // Password labels need level 2, the factory level 3 password level 3
                if (Level < 1 || (passwords && Level < 2) || request.Length < FRAME_HEADER + cell * count)
                {
                    yield return Header(request, -1, 0);
                    yield break;
                }
                lock (Texts)
                {
                    for (int i = 0; i < count; i++)
                    {
                        int num = BitConverter.ToUInt16(request, FRAME_HEADER + cell * i);
                        if (num == PasswordBase + 3 && Level < 3)
                        {
                            continue;
                        }
                        Texts[num] = Encoding.ASCII.GetString(request, FRAME_HEADER + cell * i + 2, TEXT_LEN).TrimEnd('\0');
                    }
                }
                yield return Header(request, count, 0);
            }
            else if (cmd == GET && type == TEXT && (name == ALARM || name == FAULT || name == LOG))
            {
                List<string> list = name == ALARM ? Alarms : name == FAULT ? Faults : Log;
                byte[] data;
                lock (list)
                {
                    data = Encoding.ASCII.GetBytes(string.Join("\r\n", list));
                }
                foreach (byte[] frame in Frames(request, data))
                {
                    yield return frame;
                }
            }
        }

        // The text in 1008-byte frames that repeat the request header; a shorter one ends it.
        private static IEnumerable<byte[]> Frames(byte[] request, byte[] data)
        {
            int at = 0;
            while (true)
            {
                int n = Math.Min(FRAME_SIZE - FRAME_HEADER, data.Length - at);
                byte[] frame = new byte[FRAME_HEADER + n];
                Array.Copy(request, frame, FRAME_HEADER);
                Array.Copy(data, at, frame, FRAME_HEADER, n);
                yield return frame;
                at += n;
                if (frame.Length < FRAME_SIZE)
                {
                    yield break;
                }
            }
        }

        private static byte[] Header(byte[] request, int count, int payload)
        {
            byte[] frame = new byte[FRAME_HEADER + payload];
            Array.Copy(request, frame, 4);
            Array.Copy(BitConverter.GetBytes(count), 0, frame, 4, 4);
            return frame;
        }

        private static void PutU16(byte[] frame, int at, int value)
        {
            Array.Copy(BitConverter.GetBytes((ushort)value), 0, frame, at, 2);
        }

        private static void PutText(byte[] frame, int at, string text)
        {
            byte[] t = Encoding.ASCII.GetBytes(text ?? "");
            Array.Copy(t, 0, frame, at, Math.Min(t.Length, TEXT_LEN));
        }

        /*** HTTP ***/

        private const string LOGIN_PAGE = "<html><body><form action=\"p001.htm\" method=\"post\"><input type=password name=cre></form></body></html>";

        public override HttpReply Get(string path)
        {
            if (HttpLevel < 1)
            {
                return HttpReply.Text(LOGIN_PAGE);
            }
            switch (path)
            {
                case "/GensysFile.txt":
                    return HttpReply.Text(ConfigFile());
                case "/GENSYS_data.log":
                    lock (Log)
                    {
                        return HttpReply.Text(string.Join("\r\n", Log));
                    }
                case "/List_AlarmsFaults.txt":
                    lock (Alarms)
                    {
                        lock (Faults)
                        {
                            return HttpReply.Text(string.Join("\r\n", Alarms.Concat(Faults)));
                        }
                    }
                case "/List_SDFiles.txt":
                    return HttpReply.Text(string.Join("\r\n", SdFiles()));
                case "/Reset.htm":
                    lock (Registers)
                    {
                        Array.Clear(Registers, 0, Registers.Length);
                        Array.Clear(Units, 0, Units.Length);
                        Array.Clear(Rights, 0, Rights.Length);
                        Known.Clear();
                    }
                    return HttpReply.Text("OK");
                case "/m910.html":
                    lock (Faults) { Faults.Clear(); }
                    return HttpReply.Text("OK");
                case "/m911.html":
                    lock (Alarms) { Alarms.Clear(); }
                    return HttpReply.Text("OK");
                case "/m3008.html":
                    lock (Log) { Log.Clear(); }
                    return HttpReply.Text("OK");
                default:
                    return base.Get(path);
            }
        }

        // Password post (cre=...): the reason phrase is OK_<level>; SD update (filenumber=<byte>):
        // the chosen SD file holds the new version.
        public override HttpReply Post(string path, IDictionary<string, string> fields)
        {
            base.Post(path, fields);
            string value;
            if (path == "/p001.htm" && fields.TryGetValue("cre", out value))
            {
                HttpLevel = PasswordLevel(value);
                return HttpLevel < 0 ? new HttpReply(200, "ERROR", null) : new HttpReply(200, "OK_" + HttpLevel, null);
            }
            if (path == "/sd.htm" && fields.TryGetValue("filenumber", out value) && value.Length == 1)
            {
                List<string> files = SdFiles();
                int index = value[0];
                if (HttpLevel < 1 || index < 1 || index > files.Count)
                {
                    return new HttpReply(403, "Forbidden", null);
                }
                Version = Encoding.ASCII.GetString(Files["SD/" + files[index - 1]]).Trim();
                return HttpReply.Text("OK");
            }
            return HttpReply.Text("");
        }

        // Configuration file (s300.htm): each "Vnnnn value" line sets the variable; logo (s301.htm)
        // is kept as LogoMenu.bmp. The answer is the compile result.
        public override HttpReply Upload(string path, string fileName, byte[] data)
        {
            if (HttpLevel < 1)
            {
                return HttpReply.Text(LOGIN_PAGE);
            }
            if (path == "/s301.htm")
            {
                Files["LogoMenu.bmp"] = data;
                return HttpReply.Text(CompRes("<div class=\"MsgOK\">Logo " + data.Length + " bytes</div>"));
            }
            if (path != "/s300.htm")
            {
                return base.Upload(path, fileName, data);
            }
            StringBuilder msgs = new StringBuilder();
            int written = 0;
            string[] lines = Encoding.ASCII.GetString(data).Split('\n');
            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i].Trim();
                if (line.Length == 0 || line.StartsWith("{"))
                {
                    continue;
                }
                Match m = Regex.Match(line, @"^V(\d{4})\s+(-?\d+(?:\.\d+)?)$");
                if (!m.Success)
                {
                    msgs.Append("<div class=\"MsgErr\">Line " + (i + 1) + ": syntax error</div>");
                    continue;
                }
                int num = int.Parse(m.Groups[1].Value);
                double scaled = double.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture) * Math.Pow(10, Units[num] >> 14);
                Raise("Log", "PARAMETER CHANGED", num, (ushort)(int)Math.Round(scaled));
                written++;
            }
            msgs.Append("<div class=\"MsgOK\">" + written + " parameters written</div>");
            return HttpReply.Text(CompRes(msgs.ToString()));
        }

        private static string CompRes(string msgs)
        {
            return "<div class=\"CompRes\">" + msgs + "</div><div class=\"EndCompRes\" style=\"display:none\"></div>";
        }

        // "Vnnnn value" for each known variable, the value scaled by its accuracy.
        private string ConfigFile()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("{! PARAMETERS !}\r\n");
            lock (Registers)
            {
                foreach (int num in Known)
                {
                    double value = Registers[num] / Math.Pow(10, Units[num] >> 14);
                    sb.Append(string.Format(CultureInfo.InvariantCulture, "V{0:D4} {1}\r\n", num, value));
                }
            }
            sb.Append("{! NOTIFICATIONS !}\r\n((___________)\r\n0 error\r\n{! END !}\r\n");
            return sb.ToString();
        }

        private List<string> SdFiles()
        {
            return Files.Keys.Where(k => k.StartsWith("SD/")).Select(k => k.Substring(3)).OrderBy(k => k, StringComparer.Ordinal).ToList();
        }
    }
}
