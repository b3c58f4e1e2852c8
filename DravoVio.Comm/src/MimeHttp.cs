/*
 * Base for one part of a multipart/form-data body: callers fill Headers, subclasses supply Data,
 * and GenerateHeaderFooterData turns the boundary and headers into the bytes Header returns.
 */
using System.IO;
using System.Text;
using System.Collections.Specialized;

namespace DravoVio.Comm
{
    public abstract class MimeHttp
    {
        private NameValueCollection _headers = new NameValueCollection();
        private byte[] _header;

        public abstract Stream Data
        {
            get;
        }

        public NameValueCollection Headers
        {
            get { return _headers; }
        }

        public byte[] Header
        {
            get { return _header; }
        }

        public long GenerateHeaderFooterData(string boundary)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("--");
            sb.Append(boundary);
            sb.AppendLine();
            foreach (string key in _headers.AllKeys)
            {
                sb.Append(key);
                sb.Append(": ");
                sb.AppendLine(_headers[key]);
            }
            sb.AppendLine();
            _header = Encoding.UTF8.GetBytes(sb.ToString());
            // Header bytes plus the whole Data length plus 2 for the CRLF the uploader writes
            // after the data, e.g. 80 + 1000 + 2 = 1082; Data must report Length.
            return _header.Length + Data.Length + 2;
        }
    }
}
