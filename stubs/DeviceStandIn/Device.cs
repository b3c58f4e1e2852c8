// Stand-in for the controller devices: not a device, only what one keeps (registers, files,
// posted form fields) and what it answers. Device work derives from Device and overrides the
// virtual members with its own framing, pages, passwords and files made from the registers.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Text;

namespace DeviceStandIn
{
    /// <summary>
    /// An HTTP reply: status code, reason phrase and body (always sent with Content-Length).
    /// </summary>
    public class HttpReply
    {
        public int Status;
        public string Reason;
        public byte[] Body;

        public HttpReply(int status, string reason, byte[] body)
        {
            Status = status;
            Reason = reason;
            Body = body ?? new byte[0];
        }

        public static HttpReply Text(string text)
        {
            return new HttpReply(200, "OK", Encoding.UTF8.GetBytes(text));
        }

        public static HttpReply NotFound()
        {
            return new HttpReply(404, "Not Found", null);
        }
    }

    /// <summary>
    /// The state of one device and its answers. Each listener of StandIn turns a request into a
    /// call of one virtual member here; a device of its own overrides those members.
    /// </summary>
    public class Device
    {
        // LCommEthernet file frames: an 8-byte header then up to 1000 bytes; a frame shorter than
        // 1008 bytes ends the file.
        public const int FRAME_HEADER = 8;
        public const int FRAME_SIZE = 1008;
        public const byte FRAME_TYPE_TXT = 12;
        public const byte FRAME_TYPE_FILE = 15;

        // Holding registers, read and written by Modbus (and by device framing).
        public readonly ushort[] Registers = new ushort[65536];

        // Named files: served by HTTP GET and file frames, stored by uploads; Modbus file records
        // use the file number as the name ("97").
        public readonly ConcurrentDictionary<string, byte[]> Files = new ConcurrentDictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);

        // The last value posted for each form field.
        public readonly ConcurrentDictionary<string, string> Form = new ConcurrentDictionary<string, string>();

        /*** UDP / TCP frames ***/

        /// <summary>
        /// Replies to one request frame; each element is sent as one datagram (one write on TCP),
        /// none means no reply. Here: a file request, header [seq, 0, 15, x, ...] followed by the
        /// file name, or [seq, 0, 12, n, ...] for the file named n (80, 90, 91, 92), gets the file
        /// in frames that repeat the request's header. Anything else gets no reply.
        /// </summary>
        public virtual IEnumerable<byte[]> Reply(byte[] request)
        {
            string name = null;
            if (request.Length >= FRAME_HEADER && request[1] == 0 && request[2] == FRAME_TYPE_FILE)
            {
                name = Encoding.ASCII.GetString(request, FRAME_HEADER, request.Length - FRAME_HEADER);
            }
            else if (request.Length >= FRAME_HEADER && request[1] == 0 && request[2] == FRAME_TYPE_TXT)
            {
                name = request[3].ToString();
            }
            byte[] data;
            if (name == null || !Files.TryGetValue(name, out data))
            {
                yield break;
            }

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

        /*** HTTP ***/

        public virtual HttpReply Get(string path)
        {
            byte[] data;
            return Files.TryGetValue(path.TrimStart('/'), out data) ? new HttpReply(200, "OK", data) : HttpReply.NotFound();
        }

        // A form-urlencoded POST: keeps each field.
        public virtual HttpReply Post(string path, IDictionary<string, string> fields)
        {
            foreach (KeyValuePair<string, string> field in fields)
            {
                Form[field.Key] = field.Value;
            }
            return HttpReply.Text("");
        }

        // One file part of a multipart POST: stores it under its file name.
        public virtual HttpReply Upload(string path, string fileName, byte[] data)
        {
            Files[fileName] = data;
            return HttpReply.Text(fileName + ": " + data.Length + " bytes");
        }

        /*** Modbus (0 = done, else the exception code to answer) ***/

        public virtual byte ReadRegisters(int start, ushort[] values)
        {
            if (start + values.Length > Registers.Length)
            {
                return 2;
            }
            lock (Registers)
            {
                Array.Copy(Registers, start, values, 0, values.Length);
            }
            return 0;
        }

        public virtual byte WriteRegisters(int start, ushort[] values)
        {
            if (start + values.Length > Registers.Length)
            {
                return 2;
            }
            lock (Registers)
            {
                Array.Copy(values, 0, Registers, start, values.Length);
            }
            return 0;
        }

        // File records of 2 bytes (one register) each; past the end of the file reads zeros.
        // Null: no such file (exception 2).
        public virtual byte[] ReadRecord(ushort file, ushort record, ushort length)
        {
            byte[] data;
            if (!Files.TryGetValue(file.ToString(), out data))
            {
                return null;
            }
            byte[] bytes = new byte[2 * length];
            int offset = 2 * record;
            if (offset < data.Length)
            {
                Array.Copy(data, offset, bytes, 0, Math.Min(bytes.Length, data.Length - offset));
            }
            return bytes;
        }

        public virtual byte WriteRecord(ushort file, ushort record, byte[] bytes)
        {
            Files.AddOrUpdate(file.ToString(),
                key => Place(new byte[0], 2 * record, bytes),
                (key, old) => Place(old, 2 * record, bytes));
            return 0;
        }

        private static byte[] Place(byte[] old, int offset, byte[] bytes)
        {
            byte[] data = new byte[Math.Max(old.Length, offset + bytes.Length)];
            Array.Copy(old, data, old.Length);
            Array.Copy(bytes, 0, data, offset, bytes.Length);
            return data;
        }
    }
}
