// Stand-in for the LORROTEC controller (A51Z1/Z2/Z3): not the device, only its UDP frames and web
// pages over a variable table. Variable Vnnnnn is Registers[nnnnn]; V00109 holds the hardware type.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace DeviceStandIn
{
    /// <summary>
    /// UDP frames: byte 0 command (0x0C get, 0x0D set), byte 1 type, the data, and a two-byte
    /// checksum; one reply datagram repeats bytes 0-1 and carries its result from byte 2 on. HTTP:
    /// GET /A51_File.txt is the parameter file made from the table, a multipart POST /m360.htm
    /// (field "e") loads one into it.
    /// </summary>
    public class LorrotecDevice : Device
    {
        public const byte GET = 0x0C, SET = 0x0D;
        public const byte VAR = 0x0A, FLASH = 0x0B, SERIAL = 0x0C, VERSION = 0x0D, PASSWORD = 0x0E, MODBUS = 0x10;
        public const int HW_TYPE = 109;

        // Password -> reply code: 1..100 password level, 101..200 option (code % 100) disabled,
        // 201..255 option (code % 200) enabled. Any other password gets 0 (refused).
        public readonly Dictionary<string, byte> Passwords = new Dictionary<string, byte>();

        public string SerialNumber = "A51-0001";
        public string SoftVersion = "1.00";

        // The table as last saved by a "save flash" frame.
        public readonly ushort[] Flash = new ushort[65536];

        // Per variable: changed by Modbus (1) or not (0).
        public readonly byte[] ModbusFlags = new byte[65536];

        // The blocks of the parameter file: common, source 1 and source 2 parameters.
        static readonly int[][] FileBlocks = { new[] { 1006, 1229 }, new[] { 11000, 11254 }, new[] { 21000, 21235 } };

        public LorrotecDevice(int hwType)
        {
            Registers[HW_TYPE] = (ushort)hwType;
        }

        public static ushort Checksum(byte[] data, int length)
        {
            uint sum = 0;
            int i = 0;
            for (; i + 1 < length; i += 2)
            {
                sum += (uint)(data[i] << 8 | data[i + 1]);
            }
            if (i < length)
            {
                sum += data[i];
            }
            while ((sum >> 16) != 0)
            {
                sum = (sum & 0xFFFF) + (sum >> 16);
            }
            return (ushort)~sum;
        }

        public override IEnumerable<byte[]> Reply(byte[] request)
        {
            int n = request.Length - 2;
            if (n < 2 || Checksum(request, n) != (request[n] << 8 | request[n + 1]))
            {
                yield break;
            }
            List<byte> reply = new List<byte> { request[0], request[1] };
            switch (request[0] << 8 | request[1])
            {
                case SET << 8 | PASSWORD:
                    byte code;
                    string password = Encoding.ASCII.GetString(request, 3, Math.Min(request[2], n - 3));
                    reply.Add(Passwords.TryGetValue(password, out code) ? code : (byte)0);
                    break;
                case GET << 8 | SERIAL:
                case GET << 8 | VERSION:
                    reply.Add(0);
                    reply.AddRange(Encoding.ASCII.GetBytes(request[1] == SERIAL ? SerialNumber : SoftVersion));
                    reply.Add(0);
                    break;
                case GET << 8 | VAR:
                case SET << 8 | VAR:
                    // Get: n indices; set: n (index, value) pairs. Both answer (index, value) pairs.
                    int step = request[0] == SET ? 4 : 2;
                    reply.Add(request[2]);
                    lock (Registers)
                    {
                        for (int at = 3; at + step <= n && (at - 3) / step < request[2]; at += step)
                        {
                            int index = request[at] << 8 | request[at + 1];
                            if (step == 4)
                            {
                                Registers[index] = (ushort)(request[at + 2] << 8 | request[at + 3]);
                            }
                            reply.AddRange(new[] { request[at], request[at + 1], (byte)(Registers[index] >> 8), (byte)Registers[index] });
                        }
                    }
                    break;
                case SET << 8 | FLASH:
                    lock (Registers)
                    {
                        Array.Copy(Registers, Flash, Registers.Length);
                    }
                    reply.Add(1);
                    break;
                case GET << 8 | MODBUS:
                case SET << 8 | MODBUS:
                    int flagIndex = request[2] << 8 | request[3];
                    if (request[0] == SET)
                    {
                        ModbusFlags[flagIndex] = request[4];
                    }
                    reply.Add(ModbusFlags[flagIndex]);
                    break;
                default:
                    yield break;
            }
            reply.AddRange(new byte[2]);
            byte[] frame = reply.ToArray();
            ushort cs = Checksum(frame, frame.Length - 2);
            frame[frame.Length - 2] = (byte)(cs >> 8);
            frame[frame.Length - 1] = (byte)cs;
            yield return frame;
        }

        /*** HTTP ***/

        public override HttpReply Get(string path)
        {
            if (path.Equals("/A51_File.txt", StringComparison.OrdinalIgnoreCase))
            {
                return HttpReply.Text(ParameterFile());
            }
            if (path.Equals("/m360.htm", StringComparison.OrdinalIgnoreCase))
            {
                return HttpReply.Text("<html><body><form method=\"post\" enctype=\"multipart/form-data\"><input type=\"file\" name=\"e\"/></form></body></html>");
            }
            return base.Get(path);
        }

        public override HttpReply Upload(string path, string fileName, byte[] data)
        {
            if (!path.Equals("/m360.htm", StringComparison.OrdinalIgnoreCase))
            {
                return base.Upload(path, fileName, data);
            }
            string result = LoadParameterFile(Encoding.ASCII.GetString(data));
            return HttpReply.Text(result);
        }

        // Header (product, version, date, time), {PARAMETERS}, one row per variable of the three
        // blocks: name, value (signed 16 bits), label, min, max; a blank line after each block.
        string ParameterFile()
        {
            StringBuilder file = new StringBuilder();
            file.Append("A51Z" + Registers[HW_TYPE] + "\r\n" + SoftVersion + "\r\n");
            file.Append(DateTime.Now.ToString("MMM dd yyyy\r\nHH:mm:ss\r\n", CultureInfo.InvariantCulture));
            file.Append("{PARAMETERS}\r\n");
            lock (Registers)
            {
                foreach (int[] block in FileBlocks)
                {
                    for (int i = block[0]; i < block[1]; i++)
                    {
                        file.AppendFormat("V{0:D5}\t{1}\tV{0:D5}\t-32768\t+32767\r\n", i, (short)Registers[i]);
                    }
                    file.Append("\r\n");
                }
            }
            file.Append("{END OF FILE}\r\n");
            return file.ToString();
        }

        // Applies the rows after {PARAMETERS} up to the next "{" line; a row that isn't
        // "Vnnnnn<TAB>value..." rejects the file and leaves the table as it was.
        string LoadParameterFile(string text)
        {
            Dictionary<int, ushort> rows = new Dictionary<int, ushort>();
            bool inBlock = false;
            int lineNo = 0;
            string line;
            StringReader reader = new StringReader(text);
            while ((line = reader.ReadLine()) != null)
            {
                lineNo++;
                line = line.Trim();
                if (!inBlock)
                {
                    inBlock = line == "{PARAMETERS}";
                    continue;
                }
                if (line.Length == 0)
                {
                    continue;
                }
                if (line[0] == '{')
                {
                    break;
                }
                string[] parts = line.Split('\t');
                int index;
                double value;
                if (parts.Length < 2 || parts[0].Length != 6 || parts[0][0] != 'V'
                    || !int.TryParse(parts[0].Substring(1), NumberStyles.None, CultureInfo.InvariantCulture, out index)
                    || !double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                {
                    return "<html><body><h1>Error</h1>Line " + lineNo + " rejected<br></body></html>";
                }
                rows[index] = (ushort)(short)Math.Round(value);
            }
            if (!inBlock)
            {
                return "<html><body><h1>Error</h1>No {PARAMETERS} block<br></body></html>";
            }
            lock (Registers)
            {
                foreach (KeyValuePair<int, ushort> row in rows)
                {
                    Registers[row.Key] = row.Value;
                }
            }
            return "<html><body><h1>OK</h1>" + rows.Count + " parameters loaded<br></body></html>";
        }
    }
}
