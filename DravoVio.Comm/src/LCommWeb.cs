/*
 * Runs an HTTP GET or a single-file multipart POST and blocks the calling thread until it ends.
 * Get and Post reset the state, start the asynchronous request, arm a thread-pool timer that
 * aborts it after Timeout ms, and wait on _allDone. The static callbacks get the instance as async
 * state, move the body, raise Updated with byte counts, Completed with the response text or Failed
 * with a numeric code, and set _allDone so the caller returns. All request state sits in instance
 * fields that each call resets, so overlapping calls on one instance share them.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Cache;
using System.Text;
using System.Threading;

namespace DravoVio.Comm
{
    public class LCommWeb
    {
        /// <summary>
        /// Timeout property
        /// </summary>
        protected int _timeout = 300000; // 5 minutes time out

        /// <summary>
        /// thời gian chờ (ms)
        /// </summary>
        public int Timeout
        {
            get { return _timeout; }
            // Read when Get or Post arms the timer, so a change affects the next request, not one
            // already waiting.
            set { _timeout = value; }
        }

        /// <summary>
        /// Buffer Size
        /// </summary>
        public const int BUFFER_SIZE = 1024;

        /// <summary>
        /// Xử lí khi nhận được
        /// </summary>
        private CompletedDelegate _completed;

        /// <summary>
        /// xử lí khi không thành công
        /// </summary>
        private FailedDelegate _failed;

        /// <summary>
        /// xử lí progress
        /// </summary>
        private UpdatedDelegate _updated;

        /// <summary>
        /// Returns request as string body
        /// </summary>
        protected StringBuilder _requestData;
        /// <summary>
        /// decoder for response text, keeps partial characters between chunks
        /// </summary>
        protected Decoder _decoder;
        /// <summary>
        /// buffer read
        /// </summary>
        protected byte[] _bufferRead;
        /// <summary>
        /// web request
        /// </summary>
        protected HttpWebRequest _webRequest;
        /// <summary>
        /// web response
        /// </summary>
        protected HttpWebResponse _webResponse;
        /// <summary>
        /// write stream
        /// </summary>
        protected Stream _streamRequest;
        /// <summary>
        /// read stream
        /// </summary>
        protected Stream _streamResponse;
        /// <summary>
        /// is request 
        /// </summary>
        protected bool _isRunning;
        /// <summary>
        /// total bytes
        /// </summary>
        protected long _totalBytes;
        /// <summary>
        /// read bytes
        /// </summary>
        protected long _readBytes;
        /// <summary>
        /// post data object
        /// </summary>
        protected PostData _postData;
        /// <summary>
        /// wait mutex
        /// </summary>
        protected ManualResetEvent _allDone;

        /// <summary>
        /// Xử lí khi nhận được dữ liệu
        /// </summary>
        public event CompletedDelegate Completed
        {
            add { _completed += value; }
            remove { _completed -= value; }
        }

        /// <summary>
        /// Xử lí khi không nhận được dữ liệu
        /// </summary>
        public event FailedDelegate Failed
        {
            add { _failed += value; }
            remove { _failed -= value; }
        }

        /// <summary>
        /// xử lí progress bar
        /// </summary>
        public event UpdatedDelegate Updated
        {
            add { _updated += value; }
            remove { _updated -= value; }
        }

        /// <summary>
        /// Constructor initializes the buffer
        /// </summary>
        public LCommWeb()
        {
            // The read buffer is reused for every response chunk and for every file chunk of a
            // POST.
            _bufferRead = new byte[BUFFER_SIZE];
            _requestData = new StringBuilder(String.Empty);
            // Created unsignaled; Reset clears it before each request and the callbacks set it to
            // release the waiting caller.
            _allDone = new ManualResetEvent(false);
            _isRunning = false;
        }

        /// <summary>
        /// kiểm tra trạng thái
        /// </summary>
        public bool IsRunning
        {
            get { return _isRunning; }
        }



        /// <summary>
        /// Fetches url with caching disabled and blocks until the body has been read or the request
        /// failed; the body is delivered through Completed, not returned. If creating or starting
        /// the request throws, Failed(1) is raised and no wait happens.
        /// </summary>
        public void Get(string url)
        {
            Reset();
            _isRunning = true;
            try
            {
                _webRequest = (HttpWebRequest)WebRequest.Create(url);
                _webRequest.CachePolicy = new HttpRequestCachePolicy(HttpRequestCacheLevel.NoCacheNoStore);
                IAsyncResult result = _webRequest.BeginGetResponse(new AsyncCallback(RespCallback), this);
                // The timer fires once: when BeginGetResponse completes (timedOut is false and
                // nothing happens) or after Timeout ms, when TimeoutCallback aborts the request
                // and the pending callback fails. It covers only getting the response, not reading
                // the body.
                ThreadPool.RegisterWaitForSingleObject(result.AsyncWaitHandle, new WaitOrTimerCallback(TimeoutCallback), _webRequest, Timeout, true);
                // Released by ReadCallback at the end of the body or on a read error, or by
                // RespCallback on error.
                _allDone.WaitOne();
                if (_webResponse != null)
                {
                    // ReadCallback closes only the response stream, so the response itself is
                    // closed here.
                    _webResponse.Close();
                    _webResponse = null;
                }
                _webRequest = null;
            }
            catch (Exception)
            {
                if (_failed != null) { _failed(1); }
                _isRunning = false;
            }
        }

        /// <summary>
        /// Uploads one file as the single part of a multipart body and blocks until RequestCallback
        /// finishes; the server's reply text is delivered through Completed, and a null fieldName
        /// becomes file in PostData.
        /// </summary>
        public void Post(string url, string filePath, string fieldName)
        {
            Reset();
            _isRunning = true;
            string boundary = "---------------------------" + DateTime.Now.Ticks.ToString("x");
            _postData = new PostData();
            IAsyncResult result;
            try
            {
                _postData.SetData(filePath, fieldName, boundary);
                _webRequest = (HttpWebRequest)WebRequest.Create(url);
                _webRequest.ContentType = "multipart/form-data; boundary=" + boundary;
                _webRequest.Method = "POST";
                _webRequest.CachePolicy = new HttpRequestCachePolicy(HttpRequestCacheLevel.NoCacheNoStore);
                // With write buffering off the body is sent as it is written, so ContentLength
                // must equal what RequestCallback writes: header, whole file and footer, e.g. 150
                // + 10,000 + 40 = 10,190 bytes.
                _webRequest.AllowWriteStreamBuffering = false;
                _totalBytes = _postData.Header.Length + _postData.FileStream.Length + _postData.Footer.Length;
                _webRequest.ContentLength = _totalBytes;
                result = _webRequest.BeginGetRequestStream(new AsyncCallback(RequestCallback), this);

                // The timer covers only BeginGetRequestStream; the upload and the synchronous
                // GetResponse inside RequestCallback run outside it.
                ThreadPool.RegisterWaitForSingleObject(result.AsyncWaitHandle, new WaitOrTimerCallback(TimeoutCallback), _webRequest, Timeout, true);
                // RequestCallback's finally sets the event on success and on failure.
                _allDone.WaitOne();
                if (_webResponse != null)
                {
                    _webResponse.Close();
                    _webResponse = null;
                }
                _webRequest = null;
            }
            catch (Exception)
            {
                if (_failed != null) { _failed(1); }
                _isRunning = false;
            }
        }

        /// <summary>
        /// abort connecting
        /// </summary>
        public void Abort()
        {
            // Errors while closing are ignored. Abort does not set _allDone; a waiting Get or Post
            // returns only when a callback sets it.
            try
            {
                if (_streamResponse != null)
                {
                    _streamResponse.Close();
                    _streamResponse = null;
                }
                if (_webResponse != null)
                {
                    _webResponse.Close();
                    _webResponse = null;
                }
                if (_webRequest != null)
                {
                    _webRequest.Abort();
                    _webRequest = null;
                }
            }
            catch (Exception)
            {
            }
            _isRunning = false;
        }

        /// <summary>
        /// reset giá trị ban đầu
        /// </summary>
        protected void Reset()
        {
            _totalBytes = 0;
            _readBytes = 0;
            // Setting Length to 0 clears the collected text but keeps the builder.
            _requestData.Length = 0;
            // A fresh decoder drops any partial character left from the previous response.
            _decoder = Encoding.UTF8.GetDecoder();
            // Unsignals the event so the next WaitOne blocks until a callback sets it again.
            _allDone.Reset();
        }

        /// <summary>
        /// xử lí khi hết thời gian chờ
        /// </summary>
        /// <param name="state"></param>
        /// <param name="timedOut"></param>
        public static void TimeoutCallback(Object state, bool timedOut)
        {
            // timedOut is false when the watched handle was signaled in time; only a real timeout
            // aborts the request passed in as state.
            if (timedOut)
            {
                HttpWebRequest request = state as HttpWebRequest;
                if (request != null)
                    request.Abort();
            }
        }

        /// <summary>
        /// xử lí khi kết nối thành công
        /// </summary>
        /// <param name="asyncResult"></param>
        protected static void RespCallback(IAsyncResult asyncResult)
        {
            LCommWeb request = (LCommWeb)asyncResult.AsyncState;
            try
            {
                request._webResponse = (HttpWebResponse)request._webRequest.EndGetResponse(asyncResult);
                // ContentLength is -1 when the server sends no Content-Length header, and that -1
                // is then passed to Updated as the total.
                request._totalBytes = request._webResponse.ContentLength;
                request._streamResponse = request._webResponse.GetResponseStream();
                // Starts the read chain; each ReadCallback issues the next read until the stream
                // ends.
                request._streamResponse.BeginRead(request._bufferRead, 0, BUFFER_SIZE, new AsyncCallback(ReadCallback), request);
            }
            catch (Exception)
            {
                // Failed(2) covers a failed or aborted response, the timeout and Abort included,
                // and a failure to start the first read.
                if (request._failed != null) { request._failed(2); }
                request._isRunning = false;
                request._allDone.Set();
            }
        }

        /// <summary>
        /// xử lí khi nhận được phản hồi
        /// </summary>
        /// <param name="asyncResult">Async result</param>
        protected static void ReadCallback(IAsyncResult asyncResult)
        {
            LCommWeb request = asyncResult.AsyncState as LCommWeb;
            int bytesRead;
            try
            {
                bytesRead = request._streamResponse.EndRead(asyncResult);
            }
            catch (Exception)
            {
                // Failed(3): a started read could not finish, e.g. after the stream was closed by
                // Abort.
                if (request._failed != null) { request._failed(3); }
                if (request._streamResponse != null)
                {
                    request._streamResponse.Close();
                    request._streamResponse = null;
                }
                request._isRunning = false;
                request._allDone.Set();
                return;
            }

            // Zero bytes marks the end of the body; only then does Completed fire with all the
            // collected text.
            if (bytesRead > 0)
            {
                // Each chunk is decoded as UTF-8 by one decoder, so characters split across chunks
                // come through whole.
                char[] chars = new char[request._decoder.GetCharCount(request._bufferRead, 0, bytesRead)];
                // E.g. if a chunk ends with the first byte of a two-byte character, GetCharCount
                // counts it as no character and the decoder emits it with the next chunk.
                request._decoder.GetChars(request._bufferRead, 0, bytesRead, chars, 0);
                request._requestData.Append(chars);
                request._readBytes += bytesRead;
                // Raised on the thread-pool thread running this callback, once per chunk of up to
                // 1024 bytes.
                if (request._updated != null) { request._updated(request._readBytes, request._totalBytes); }
                try
                {
                    request._streamResponse.BeginRead(request._bufferRead, 0, BUFFER_SIZE, new AsyncCallback(ReadCallback), request);
                }
                catch (Exception)
                {
                    if (request._failed != null) { request._failed(4); }
                    if (request._streamResponse != null)
                    {
                        request._streamResponse.Close();
                        request._streamResponse = null;
                    }
                    request._isRunning = false;
                    request._allDone.Set();
                }
                // Returning here keeps the stream open for the pending read; cleanup and _allDone
                // happen only at the end of the body or on error.
                return;
            }
            else
            {
                // Completed runs before the stream is closed and before _allDone is set, so the
                // waiting Get returns only after the handler finishes.
                if (request._completed != null) { request._completed(request._requestData.ToString()); }
            }

            if (request._streamResponse != null)
            {
                request._streamResponse.Close();
                request._streamResponse = null;
            }
            request._isRunning = false;
            request._allDone.Set();
        }

        /// <summary>
        /// xử lí khi kết nối thành công
        /// </summary>
        /// <param name="asyncResult">Async result</param>
        protected static void RequestCallback(IAsyncResult asyncResult)
        {
            LCommWeb request = (LCommWeb)asyncResult.AsyncState;
            try
            {
                request._streamRequest = request._webRequest.EndGetRequestStream(asyncResult);
                request._streamRequest.Write(request._postData.Header, 0, request._postData.Header.Length);
                // _readBytes counts bytes sent here, so Updated reports upload progress against
                // the body length set in Post.
                request._readBytes += request._postData.Header.Length;
                if (request._updated != null) { request._updated(request._readBytes, request._totalBytes); }

                int size;
                // The file is copied in chunks of the 1024-byte read buffer, raising Updated after
                // each.
                while ((size = request._postData.FileStream.Read(request._bufferRead, 0, request._bufferRead.Length)) > 0)
                {
                    request._streamRequest.Write(request._bufferRead, 0, size);
                    request._readBytes += size;
                    if (request._updated != null) { request._updated(request._readBytes, request._totalBytes); }
                }

                request._streamRequest.Write(request._postData.Footer, 0, request._postData.Footer.Length);
                request._readBytes += request._postData.Footer.Length;
                // Closing the request stream completes the body before GetResponse asks for the
                // reply.
                request._streamRequest.Close();
                request._streamRequest = null;
                if (request._updated != null) { request._updated(request._readBytes, request._totalBytes); }

                // GetResponse blocks this callback's thread until the server answers; the reply is
                // read whole by StreamReader's default UTF-8 decoding, not through _decoder.
                request._webResponse = (HttpWebResponse)request._webRequest.GetResponse();
                request._streamResponse = request._webResponse.GetResponseStream();

                string respondstring = string.Empty;
                using (StreamReader resstream = new StreamReader(request._streamResponse))
                {
                    respondstring = resstream.ReadToEnd();
                }

                if (request._completed != null) { request._completed(respondstring); }
            }
            catch (Exception)
            {
                // Any failure while writing or reading raises Failed(4), the same code
                // ReadCallback uses when a follow-up read cannot start.
                if (request._failed != null) { request._failed(4); }
                request._isRunning = false;
                request._allDone.Set();
            }
            finally
            {
                // The finally block runs on success and failure alike: it closes the file, the
                // streams and the response and sets _allDone, so Post returns once this callback
                // ends.
                request._postData.FlushData();
                if (request._streamRequest != null)
                {
                    request._streamRequest.Close();
                    request._streamRequest = null;
                }
                if (request._streamResponse != null)
                {
                    request._streamResponse.Close();
                    request._streamResponse = null;
                }
                if (request._webResponse != null)
                {
                    request._webResponse.Close();
                    request._webResponse = null;
                }

                request._isRunning = false;
                request._allDone.Set();
            }
        }

        /// <summary>
        /// Class đóng gói dữ liệu
        /// </summary>
        public class PostData
        {
            public FileStream FileStream;
            public byte[] Header;
            public byte[] Footer;

            /// <summary>
            /// Opens filePath for reading and builds the part header and closing footer around it;
            /// the file stays open until FlushData.
            /// </summary>
            public void SetData(string filePath, string fieldName, string boundary)
            {
                if (fieldName == null)
                    fieldName = "file";

                FileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read);

                // The header starts with a CRLF before the boundary line and ends with the blank
                // line that separates headers from file bytes; only the file-name part of the path
                // is sent.
                var headerString = String.Format(
                      "\r\n--{0}\r\nContent-Disposition: form-data; name=\"{1}\"; filename=\"{2}\"\r\nContent-Type: application/octet-stream\r\n\r\n",
                      boundary, fieldName, Path.GetFileName(filePath));

                // ASCII encoding turns any non-ASCII character in the field or file name into '?'.
                Header = Encoding.ASCII.GetBytes(headerString);
                Footer = Encoding.ASCII.GetBytes("\r\n--" + boundary + "--\r\n");
            }

            /// <summary>
            /// Closes the file and drops the byte arrays; RequestCallback calls it from its finally
            /// block.
            /// </summary>
            public void FlushData()
            {
                if (FileStream != null)
                {
                    FileStream.Close();
                    FileStream = null;
                }
                Header = null;
                Footer = null;
            }
        }


        public delegate void CompletedDelegate(String content);
        /// <summary>
        /// errno is 1 when Get or Post could not start, 2 when RespCallback fails, 3 when a read
        /// cannot finish, and 4 when a follow-up read cannot start or the POST callback fails.
        /// </summary>
        public delegate void FailedDelegate(int errno);
        /// <summary>
        /// total is the response ContentLength for a GET, possibly -1, or the full body length for
        /// a POST.
        /// </summary>
        public delegate void UpdatedDelegate(long read, long total);
    }
}
