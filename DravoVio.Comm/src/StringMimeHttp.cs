/*
 * A multipart part whose body is a string: setting StringData wraps its UTF-8 bytes in a new
 * MemoryStream, so Data has a known Length.
 */
using System.IO;
using System.Text;

namespace DravoVio.Comm
{
    public class StringMimeHttp : MimeHttp
    {
        private Stream _data;

        public string StringData
        {
            set
            {
                _data = new MemoryStream(Encoding.UTF8.GetBytes(value));
            }

        }


        public override Stream Data
        {
            get
            {
                return _data;
            }
        }
    }
}
