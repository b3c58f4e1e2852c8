/*
 * Sends HTTP POST bodies through a caller-built HttpWebRequest and returns the response, or null
 * when a step fails. UploadDataPost posts one url-encoded form string. Upload and FastUpload wrap
 * form fields and files in MimeHttp parts and call GenerateHeaderFooterData on every part, which
 * builds its header bytes and gives the size that goes into ContentLength. They then write each
 * part's header, data and CRLF, followed by the closing boundary. While writing they update
 * SendProgress as a 0–100 percentage, and another thread can set TransactionAbort to stop the
 * writes; only Upload polls that flag between writes and returns early.
 */
using System;
using System.IO;
using System.Text;
using System.Net;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Threading;
using System.Diagnostics;

namespace DravoVio.Comm
{
    /// <summary>
    /// UpLoad file
    /// </summary>
    public class HttpUploadFile
    {
        //---  Properties for Upload Feedback ---//
        public byte SendProgress;           // Default: 0, End Up: 100
        /// <summary>
        /// Set by another thread to stop an upload in progress; Upload and FastUpload clear it when
        /// they start, so it only has effect if set after the call begins.
        /// </summary>
        public bool TransactionAbort;       // Default: false

        /// <summary>
        /// Posts data as an application/x-www-form-urlencoded body and returns the response, or
        /// null if writing or getting the response throws one of the caught exception types.
        /// </summary>
        public HttpWebResponse UploadDataPost(HttpWebRequest req, string data)
        {
            req.Method = "POST";
            ASCIIEncoding encoding = new ASCIIEncoding();
            byte[] bytes;
            // When data contains the marker anywhere, the body is a fixed 12-byte form instead of
            // the ASCII text of data.
            if (data.Contains("filenumber="))
            {
                // The first 11 bytes are fixed constants; only the last byte varies.
                bytes = new Byte[12];
                bytes[0] = 102;
                bytes[1] = 105;
                bytes[2] = 108;
                bytes[3] = 101;
                bytes[4] = 110;
                bytes[5] = 117;
                bytes[6] = 109;
                bytes[7] = 98;
                bytes[8] = 101;
                bytes[9] = 114;
                bytes[10] = 61;

                // Everything from character index 11 on is parsed as an int, wherever the marker
                // stood; e.g. a 13-character data string ending in 42 puts 42 in bytes[11]. This
                // runs before the try, so a non-numeric suffix throws FormatException and a value
                // outside 0..255 makes Convert.ToByte throw OverflowException out of the method
                // instead of returning null.
                string filenumbercut = data.Substring(11);
                int filenumberint = int.Parse(filenumbercut);
                bytes[11] = Convert.ToByte(filenumberint);
            }
            else
            {
                // ASCIIEncoding replaces non-ASCII characters with '?'.
                bytes = encoding.GetBytes(data);
            }
            req.ContentType = "application/x-www-form-urlencoded;";
            // SendChunked is off, so the server reads exactly this many bytes as the body.
            req.ContentLength = bytes.Length;
            req.KeepAlive = true;
            req.SendChunked = false;
            req.AllowAutoRedirect = true;

            Stopwatch watch = Stopwatch.StartNew();

            try
            {
                using (Stream requestStream = req.GetRequestStream())
                {
                    // The body is written only after a fixed 100 ms pause, so every successful
                    // call takes at least that long.
                    Thread.Sleep(100);

                    requestStream.Write(bytes, 0, bytes.Length);

                    // GetResponse runs while the request stream is still inside the using block;
                    // the stream is disposed on the way out, after the response is obtained.
                    HttpWebResponse response1 = (HttpWebResponse)req.GetResponse();

                    watch.Stop();

                    long elapsedMs = watch.ElapsedMilliseconds;

                    return response1;
                }
            }

            catch (WebException)
            {
                watch.Stop();

                long elapsedMs = watch.ElapsedMilliseconds;
            }

            catch (ObjectDisposedException)
            {

            }

            catch (ProtocolViolationException)
            {

            }

            catch (InvalidOperationException)
            { }

            catch (NotSupportedException)
            { }

            // Reached only through the catch blocks; exception types not caught above propagate to
            // the caller.
            return null;
        }

        /// <summary>
        /// Sends form fields and files as one multipart/form-data body and returns the server's
        /// response, or null on failure or abort. Each part's stream is disposed once its data has
        /// been written, and on abort or a failed request stream DisposeData disposes the streams
        /// of all parts.
        /// </summary>
        public HttpWebResponse Upload(HttpWebRequest req, UploadFile[] files, NameValueCollection form)
        {
            List<MimeHttp> parameters = new List<MimeHttp>();

            //-- Variables for Feedback --//
            Int64 NumByteUp = 0;
            Int64 TotalByte = 0;
            SendProgress = 0;
            TransactionAbort = false;
            //----------------------------//

            //  Þóng gãi dữ liệu nội dung
            foreach (string key in form.AllKeys)
            {
                // Form fields come first in the body, in AllKeys order, each as a text part with
                // no Content-Type header.
                StringMimeHttp param = new StringMimeHttp();
                param.Headers["Content-Disposition"] = "form-data; name=\"" + key + "\"";
                param.StringData = form[key];

                parameters.Add(param);
            }

            //  Đóng gói yêu cầu
            int i = 0;
            foreach (UploadFile file in files)
            {
                StreamMimeHttp param = new StreamMimeHttp();

                // Only files without a field name use up a number: with three files where the
                // second is named, the others become file0 and file1. The name is written back
                // into the caller's UploadFile.
                if (string.IsNullOrEmpty(file.FieldName))
                {
                    file.FieldName = "file" + (i++);
                }

                param.Headers["Content-Disposition"] = "form-data; name=\"" + file.FieldName + "\"; filename=\"" + file.FileName + "\"";
                param.Headers["Content-Type"] = file.ContentType;
                // The part holds the caller's stream itself, so it is read from its current
                // position and later disposed here.
                param.SetStream(file.Data);

                parameters.Add(param);
            }

            // get a random boundary
            string boundary = "----------" + DateTime.Now.Ticks.ToString("x");
            // The same boundary string goes into this header, into every part's header and into
            // endData, so all three must agree.
            req.ContentType = "multipart/form-data; boundary=" + boundary;
            req.Method = "POST";

            //Calcular Peso de todos los bytes a escribir
            Int64 sizeTotal = 0;
            // Closing delimiter: two dashes, the boundary, two dashes and CRLF, so boundary length
            // plus 6 bytes.
            byte[] endData = Encoding.UTF8.GetBytes("--" + boundary + "--\r\n");
            foreach (MimeHttp param in parameters)
            {
                // This call also builds each part's Header bytes, so it must run before the
                // writing loop reads param.Header. Each part adds header length + data length + 2
                // for the CRLF written after its data; e.g. a 60-byte header with 5 bytes of text
                // gives 67.
                sizeTotal += param.GenerateHeaderFooterData(boundary);
            }

            try
            {
                // The ContentLength setter throws for a request that has already been started;
                // then null is returned before anything is sent.
                req.ContentLength = sizeTotal + endData.Length;
            }
            catch
            {
                return null;
            }

            // TotalByte is the divisor of every progress update and is positive because endData is
            // never empty.
            TotalByte = req.ContentLength;

            ///  Guarda los datos en el stream
            byte[] buffer = new byte[512];
            byte[] crlf = Encoding.UTF8.GetBytes("\r\n");
            int bytesRead = 0;

            try
            {
                Stream requestStream = req.GetRequestStream();

                //---Wrinting Data---//
                foreach (MimeHttp param in parameters)
                {
                    // Writing Headers
                    if (TransactionAbort == false)
                    {
                        // A failed write is not reported here; the bytes still count toward
                        // progress and the loop goes on.
                        try
                        {
                            requestStream.Write(param.Header, 0, param.Header.Length);
                        }
                        catch (Exception) { }

                        NumByteUp = NumByteUp + param.Header.Length;
                        // Percentage of the declared body handled so far, e.g. 551 of 1102 bytes
                        // gives 50; it reaches 100 only once the closing boundary is counted.
                        SendProgress = (byte)((NumByteUp * 100) / TotalByte);

                        // Break Satement
                        if (WaitAborted())
                        {
                            // WaitAborted has paused up to 200 ms; on abort every part's stream is
                            // disposed and no response is requested.
                            DisposeData(parameters);
                            return null;
                        }
                    }

                    // Writing Data
                    while ((bytesRead = param.Data.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        // If TransactionAbort is set after the last poll, the loop still reads the
                        // stream to its end but writes and counts nothing.
                        if (TransactionAbort == false)
                        {
                            try
                            {
                                requestStream.Write(buffer, 0, bytesRead);
                            }
                            catch (Exception) { }

                            NumByteUp = NumByteUp + bytesRead;
                            SendProgress = (byte)((NumByteUp * 100) / TotalByte);

                            // Break Satement
                            if (WaitAborted())
                            {
                                // Each 512-byte chunk is followed by a 200 ms WaitAborted pause
                                // when not aborted, which caps this path near 512 / 0.2 s = 2560
                                // bytes per second.
                                DisposeData(parameters);
                                return null;
                            }
                        }
                    }
                    // The part's stream is disposed as soon as its data has been read, before the
                    // separator is written.
                    param.Data.Dispose();

                    // Writing Separator
                    if (TransactionAbort == false)
                    {
                        try
                        {
                            // This CRLF ends the part's data and is the +2 counted by
                            // GenerateHeaderFooterData.
                            requestStream.Write(crlf, 0, crlf.Length);
                        }
                        catch (Exception) { }

                        NumByteUp = NumByteUp + crlf.Length;
                        SendProgress = (byte)((NumByteUp * 100) / TotalByte);

                        // Break Satement
                        if (WaitAborted())
                        {
                            DisposeData(parameters);
                            return null;
                        }
                    }
                }

                // Writing Footers
                if (TransactionAbort == false)
                {
                    try
                    {
                        requestStream.Write(endData, 0, endData.Length);
                    }
                    catch (Exception) { }

                    NumByteUp = NumByteUp + endData.Length;
                    SendProgress = (byte)((NumByteUp * 100) / TotalByte);

                    // Break Satement
                    if (WaitAborted())
                    {
                        DisposeData(parameters);
                        return null;
                    }
                }

                HttpWebResponse response;
                try
                {
                    // Any exception from GetResponse, an HTTP error status included, yields null;
                    // the part streams have all been disposed by then.
                    response = (HttpWebResponse)req.GetResponse();
                    return response;
                }
                catch (Exception)
                {
                    response = null;
                    return response;
                }
            }
            catch (Exception)
            {
            }

            // Reached when GetRequestStream or another step outside the inner try blocks throws.
            DisposeData(parameters);
            return null;
        }

        /// <summary>
        /// chờ 10 lần 20ms, trả về true nếu giao dịch bị hủy
        /// </summary>
        /// <returns></returns>
        private bool WaitAborted()
        {
            // Checks the flag ten times, 20 ms apart, and returns true at the first check that
            // finds it set; with no abort a call takes at least 200 ms.
            for (int t = 0; t < 10; t++)
            {
                Thread.Sleep(20);
                if (TransactionAbort == true)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// giải phóng dữ liệu các tham số
        /// </summary>
        /// <param name="parameters"></param>
        private static void DisposeData(List<MimeHttp> parameters)
        {
            // Disposes every part stream that is not null, including ones already disposed after
            // being written.
            foreach (MimeHttp param in parameters)
            {
                if (param.Data != null)
                {
                    param.Data.Dispose();
                }
            }
        }

        /// <summary>
        /// UpLoad thủ công dùng khi cần upload thủ những file có dung lượng quá lớn (xấp xỉ 2GB),
        /// bởi tốc độ upload chậm, Thread Sleep lâu khiến Packet giữa đường bị đóng do lâu, vì vậy
        /// để bỏ các thread.sleep làm chậm đi
        /// </summary>
        /// <param name="req"></param>
        /// <param name="files"></param>
        /// <param name="form"></param>
        /// <returns></returns>
        public HttpWebResponse FastUpload(HttpWebRequest req, UploadFile[] files, NameValueCollection form)
        {
            // Builds one file part per UploadFile, with the same field naming, size calculation
            // and part layout as Upload, then writes them with fixed pauses and no early return.
            List<MimeHttp> parameters = new List<MimeHttp>();

            //-- Variables for Feedback --//
            Int64 NumByteUp = 0;
            Int64 TotalByte = 0;
            int i = 0;
            SendProgress = 0;
            TransactionAbort = false;
            //----------------------------//

            foreach (UploadFile file in files)
            {
                StreamMimeHttp param = new StreamMimeHttp();

                if (string.IsNullOrEmpty(file.FieldName))
                {
                    file.FieldName = "file" + (i++);
                }

                param.Headers["Content-Disposition"] = "form-data; name=\"" + file.FieldName + "\"; filename=\"" + file.FileName + "\"";
                param.Headers["Content-Type"] = file.ContentType;
                param.SetStream(file.Data);

                parameters.Add(param);
            }

            // get a random boundary
            string boundary = "----------" + DateTime.Now.Ticks.ToString("x");
            req.ContentType = "multipart/form-data; boundary=" + boundary;
            req.Method = "POST";
            req.AllowAutoRedirect = true;

            byte[] crlf = Encoding.UTF8.GetBytes("\r\n");
            byte[] endData = Encoding.UTF8.GetBytes("--" + boundary + "--\r\n");

            //Calcular Peso de todos los bytes a escribir
            Int64 sizeTotal = 0;
            foreach (MimeHttp param in parameters)
            {
                sizeTotal += param.GenerateHeaderFooterData(boundary);
            }

            try
            {
                // The closing boundary is counted here and written after the parts.
                req.ContentLength = sizeTotal + endData.Length;
            }
            catch
            {
                return null;
            }

            TotalByte = req.ContentLength;

            ///  Guarda los datos en el stream
            byte[] buffer = new byte[1460];
            int bytesRead;

            try
            {
                Stream requestStream = req.GetRequestStream();

                // Fixed 100 ms pause after the stream opens; each part then adds 400 ms of fixed
                // pauses around its header, data and separator when not aborted.
                Thread.Sleep(100);

                //---Wrinting Data---//
                foreach (MimeHttp param in parameters)
                {
                    //  Wrinting Headers
                    if (TransactionAbort == false)
                    {
                        try
                        {
                            requestStream.Write(param.Header, 0, param.Header.Length);
                        }
                        catch (Exception) { }

                        NumByteUp = NumByteUp + param.Header.Length;
                        SendProgress = (byte)((NumByteUp * 100) / TotalByte);
                        Thread.Sleep(100);
                    }

                    Thread.Sleep(100);

                    //  Wrinting Data
                    while ((bytesRead = param.Data.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        // TransactionAbort only suppresses writes here: the streams are still read
                        // to the end and disposed, and the response is still requested.
                        if (TransactionAbort == false)
                        {
                            try
                            {
                                requestStream.Write(buffer, 0, bytesRead);
                            }
                            catch (Exception) { }

                            NumByteUp = NumByteUp + bytesRead;
                            SendProgress = (byte)((NumByteUp * 100) / TotalByte);
                            // A 20 ms pause per 1460-byte chunk caps throughput near 1460 / 0.02 s
                            // = 73,000 bytes per second.
                            Thread.Sleep(20);
                        }

                        // Zeroes the buffer after each chunk; only the first bytesRead bytes of a
                        // read are ever written.
                        Array.Clear(buffer, 0, buffer.Length);
                    }
                    Thread.Sleep(100);

                    //  Wrinting Footers : --- != \r\n
                    if (TransactionAbort == false)
                    {
                        try
                        {
                            requestStream.Write(crlf, 0, crlf.Length);
                        }
                        catch (Exception) { }

                        NumByteUp = NumByteUp + crlf.Length;
                        SendProgress = (byte)((NumByteUp * 100) / TotalByte);
                        Thread.Sleep(100);
                    }
                }

                if (TransactionAbort == false)
                {
                    try
                    {
                        requestStream.Write(endData, 0, endData.Length);
                    }
                    catch (Exception) { }

                    NumByteUp = NumByteUp + endData.Length;
                    SendProgress = (byte)((NumByteUp * 100) / TotalByte);
                }

                // The streams are disposed only after every part and the closing boundary have
                // been written.
                foreach (MimeHttp param in parameters)
                {
                    param.Data.Dispose();
                }

                HttpWebResponse response;

                try
                {
                    response = (HttpWebResponse)req.GetResponse();
                    return response;
                }
                catch (WebException ex)
                {
                    // An HTTP error status arrives as a WebException; its Response is returned so
                    // the caller can read the status, and it is null when the failure produced no
                    // response.
                    response = ex.Response as HttpWebResponse;
                    return response;
                }
                catch (Exception)
                {
                    response = null;
                    return response;
                }
            }
            catch (Exception)
            {
            }
            return null;
        }
    }
}
