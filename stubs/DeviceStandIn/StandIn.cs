// Stand-in for the controller devices: the listeners on 127.0.0.1 (UDP and TCP frames, HTTP,
// Modbus TCP). Each one parses its protocol and hands the request to a Device.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace DeviceStandIn
{
    /// <summary>
    /// Serves one Device. Each Serve... call opens one listener on 127.0.0.1 and returns its port
    /// (port 0: a free one). Dispose stops the listeners and drops open connections.
    /// </summary>
    public sealed class StandIn : IDisposable
    {
        public readonly Device Device;

        private readonly CancellationTokenSource _stop = new CancellationTokenSource();
        private readonly List<IDisposable> _open = new List<IDisposable>();

        public StandIn(Device device = null)
        {
            Device = device ?? new Device();
        }

        public void Dispose()
        {
            _stop.Cancel();
            lock (_open)
            {
                foreach (IDisposable item in _open)
                {
                    item.Dispose();
                }
                _open.Clear();
            }
        }

        /*** UDP frames: one request datagram, each reply frame one datagram ***/

        public int ServeUdp(int port = 0)
        {
            UdpClient udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, port));
            Keep(udp);
            Run(async () =>
            {
                while (true)
                {
                    UdpReceiveResult rx = await udp.ReceiveAsync(_stop.Token);
                    foreach (byte[] frame in Device.Reply(rx.Buffer))
                    {
                        await udp.SendAsync(frame, frame.Length, rx.RemoteEndPoint);
                    }
                }
            });
            return ((IPEndPoint)udp.Client.LocalEndPoint).Port;
        }

        /*** TCP frames: one request per read, each reply frame one write ***/

        public int ServeTcp(int port = 0)
        {
            return Listen(port, async stream =>
            {
                byte[] buf = new byte[2048];
                int n;
                while ((n = await stream.ReadAsync(buf, 0, buf.Length, _stop.Token)) > 0)
                {
                    byte[] request = new byte[n];
                    Array.Copy(buf, request, n);
                    foreach (byte[] frame in Device.Reply(request))
                    {
                        await stream.WriteAsync(frame, 0, frame.Length, _stop.Token);
                    }
                }
            });
        }

        /*** HTTP/1.1, one request per connection, bodies by Content-Length ***/

        public int ServeHttp(int port = 0)
        {
            // Each connection serves one request: after the reply the handler returns and the
            // connection is closed, even though HTTP/1.1 would normally keep it open for further
            // requests.
            return Listen(port, async stream =>
            {
                MemoryStream input = new MemoryStream();
                byte[] buf = new byte[4096];
                int end;
                while ((end = Find(input, "\r\n\r\n")) < 0)
                {
                    int n = await stream.ReadAsync(buf, 0, buf.Length, _stop.Token);
                    if (n == 0)
                    {
                        return;
                    }
                    input.Write(buf, 0, n);
                }
                string[] head = Encoding.ASCII.GetString(input.GetBuffer(), 0, end).Split("\r\n");
                Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                for (int i = 1; i < head.Length; i++)
                {
                    int colon = head[i].IndexOf(':');
                    headers[head[i].Substring(0, colon).Trim()] = head[i].Substring(colon + 1).Trim();
                }
                string value;
                if (headers.TryGetValue("Expect", out value) && value.Equals("100-continue", StringComparison.OrdinalIgnoreCase))
                {
                    byte[] go = Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n");
                    await stream.WriteAsync(go, 0, go.Length, _stop.Token);
                }
                // Only Content-Length frames a body. A chunked request (Transfer-Encoding:
                // chunked) is not decoded here and reaches the device with an empty body, where an
                // HTTP/1.1 server would read the chunks.
                long length = headers.TryGetValue("Content-Length", out value) ? long.Parse(value) : 0;
                while (input.Length - end - 4 < length)
                {
                    int n = await stream.ReadAsync(buf, 0, buf.Length, _stop.Token);
                    if (n == 0)
                    {
                        return;
                    }
                    input.Write(buf, 0, n);
                }
                byte[] body = new byte[length];
                Array.Copy(input.GetBuffer(), end + 4, body, 0, length);

                string[] line = head[0].Split(' ');
                HttpReply reply = Http(line[0], WebUtility.UrlDecode(line[1].Split('?')[0]), headers, body);
                byte[] top = Encoding.ASCII.GetBytes("HTTP/1.1 " + reply.Status + " " + reply.Reason +
                    "\r\nContent-Type: text/plain\r\nContent-Length: " + reply.Body.Length + "\r\nConnection: close\r\n\r\n");
                await stream.WriteAsync(top, 0, top.Length, _stop.Token);
                await stream.WriteAsync(reply.Body, 0, reply.Body.Length, _stop.Token);
            });
        }

        private HttpReply Http(string method, string path, Dictionary<string, string> headers, byte[] body)
        {
            string type;
            headers.TryGetValue("Content-Type", out type);
            if (method == "GET")
            {
                return Device.Get(path);
            }
            // Methods other than GET and POST, HEAD included, get 400 here, where an HTTP server
            // answers an unsupported method with 501 or 405.
            if (method != "POST" || type == null)
            {
                return new HttpReply(400, "Bad Request", null);
            }
            string text = Encoding.Latin1.GetString(body);
            if (type.StartsWith("application/x-www-form-urlencoded", StringComparison.OrdinalIgnoreCase))
            {
                Dictionary<string, string> fields = new Dictionary<string, string>();
                foreach (string pair in text.Split('&', StringSplitOptions.RemoveEmptyEntries))
                {
                    string[] kv = pair.Split('=', 2);
                    fields[WebUtility.UrlDecode(kv[0])] = kv.Length > 1 ? WebUtility.UrlDecode(kv[1]) : "";
                }
                return Device.Post(path, fields);
            }
            Match boundary = Regex.Match(type, "boundary=\"?([^\";]+)");
            if (!type.StartsWith("multipart/form-data", StringComparison.OrdinalIgnoreCase) || !boundary.Success)
            {
                return new HttpReply(400, "Bad Request", null);
            }

            // Parts: "--B", header lines (CRLF or LF), an empty line, the data, then "\r\n--B...";
            // as for a server's parser, a body without the closing "\r\n--B--" is refused.
            string delimiter = "--" + boundary.Groups[1].Value;
            HttpReply reply = new HttpReply(400, "Bad Request", null);
            int at = text.IndexOf(delimiter, StringComparison.Ordinal);
            while (at >= 0 && string.CompareOrdinal(text, at + delimiter.Length, "--", 0, 2) != 0)
            {
                Match blank = new Regex("\r?\n\r?\n").Match(text, at);
                if (!blank.Success)
                {
                    break;
                }
                int start = blank.Index + blank.Length;
                int next = text.IndexOf("\r\n" + delimiter, start, StringComparison.Ordinal);
                if (next < 0)
                {
                    return new HttpReply(400, "Bad Request", null);
                }
                Match name = Regex.Match(text.Substring(at, start - at), "filename=\"([^\"]*)\"");
                if (name.Success)
                {
                    reply = Device.Upload(path, name.Groups[1].Value, body.AsSpan(start, next - start).ToArray());
                }
                at = next + 2;
            }
            return reply;
        }

        /*** Modbus TCP: FC03, FC16, FC20, FC21 (reference type 6), exception replies ***/

        public int ServeModbus(int port = 0)
        {
            return Listen(port, async stream =>
            {
                byte[] header = new byte[7];
                while (await ReadFully(stream, header))
                {
                    byte[] pdu = new byte[Math.Max(header[4] * 256 + header[5] - 1, 0)];
                    if (!await ReadFully(stream, pdu))
                    {
                        return;
                    }
                    byte[] reply;
                    try
                    {
                        reply = Modbus(pdu);
                    }
                    catch (Exception)
                    {
                        reply = new byte[] { (byte)(pdu[0] | 0x80), 3 };
                    }
                    byte[] adu = new byte[7 + reply.Length];
                    Array.Copy(header, adu, 4);
                    adu[4] = (byte)((reply.Length + 1) >> 8);
                    adu[5] = (byte)(reply.Length + 1);
                    adu[6] = header[6];
                    Array.Copy(reply, 0, adu, 7, reply.Length);
                    await stream.WriteAsync(adu, 0, adu.Length, _stop.Token);
                }
            });
        }

        private byte[] Modbus(byte[] pdu)
        {
            byte function = pdu[0];
            byte code = 1;
            List<byte> reply = new List<byte>();
            reply.Add(function);
            if (function == 3 || function == 16)
            {
                int start = Word(pdu, 1);
                ushort[] values = new ushort[Word(pdu, 3)];
                if (values.Length < 1 || values.Length > (function == 3 ? 125 : 123) || (function == 16 && pdu[5] != 2 * values.Length))
                {
                    code = 3;
                }
                else if (function == 3)
                {
                    code = Device.ReadRegisters(start, values);
                    reply.Add((byte)(2 * values.Length));
                    foreach (ushort value in values)
                    {
                        reply.Add((byte)(value >> 8));
                        reply.Add((byte)value);
                    }
                }
                else
                {
                    for (int i = 0; i < values.Length; i++)
                    {
                        values[i] = (ushort)Word(pdu, 6 + 2 * i);
                    }
                    code = Device.WriteRegisters(start, values);
                    reply.AddRange(new ArraySegment<byte>(pdu, 1, 4));
                }
            }
            else if (function == 20 || function == 21)
            {
                // Sub-requests: reference type 6, file, record, length (+ 2 * length bytes for FC21).
                code = 0;
                reply.Add(0);
                for (int i = 2; code == 0 && i < 2 + pdu[1]; i += 7)
                {
                    ushort file = (ushort)Word(pdu, i + 1), record = (ushort)Word(pdu, i + 3), length = (ushort)Word(pdu, i + 5);
                    if (pdu[i] != 6)
                    {
                        code = 2;
                    }
                    else if (function == 21)
                    {
                        code = Device.WriteRecord(file, record, new ArraySegment<byte>(pdu, i + 7, 2 * length).ToArray());
                        i += 2 * length;
                    }
                    else
                    {
                        byte[] data = Device.ReadRecord(file, record, length);
                        code = (byte)(data == null ? 2 : 0);
                        reply.Add((byte)(1 + (data == null ? 0 : data.Length)));
                        reply.Add(6);
                        reply.AddRange(data ?? new byte[0]);
                    }
                }
                if (function == 21 && code == 0)
                {
                    return pdu;
                }
                reply[1] = (byte)(reply.Count - 2);
            }
            return code == 0 ? reply.ToArray() : new byte[] { (byte)(function | 0x80), code };
        }

        private static int Word(byte[] data, int at)
        {
            return data[at] * 256 + data[at + 1];
        }

        /*** shared ***/

        private int Listen(int port, Func<NetworkStream, Task> serve)
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Keep(listener.Server);
            Run(async () =>
            {
                while (true)
                {
                    TcpClient client = await listener.AcceptTcpClientAsync(_stop.Token);
                    Keep(client);
                    Run(async () =>
                    {
                        using (client)
                        {
                            await serve(client.GetStream());
                        }
                    });
                }
            });
            return ((IPEndPoint)listener.LocalEndpoint).Port;
        }

        private void Keep(IDisposable item)
        {
            lock (_open)
            {
                _open.Add(item);
            }
        }

        // Runs a listener loop; it ends, without a word, when the stand-in stops or the peer goes.
        private static void Run(Func<Task> loop)
        {
            Task.Run(async () =>
            {
                try
                {
                    await loop();
                }
                catch (Exception)
                {
                }
            });
        }

        private async Task<bool> ReadFully(NetworkStream stream, byte[] buf)
        {
            int read = 0;
            while (read < buf.Length)
            {
                int n = await stream.ReadAsync(buf, read, buf.Length - read, _stop.Token);
                if (n == 0)
                {
                    return false;
                }
                read += n;
            }
            return true;
        }

        private static int Find(MemoryStream input, string text)
        {
            return Encoding.Latin1.GetString(input.GetBuffer(), 0, (int)input.Length).IndexOf(text, StringComparison.Ordinal);
        }
    }
}
