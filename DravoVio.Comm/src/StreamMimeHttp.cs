/*
 * A multipart part whose body is the stream given to SetStream; the stream object itself is held,
 * and the uploader disposes it after writing.
 */
using System.IO;

namespace DravoVio.Comm
{
    public class StreamMimeHttp : MimeHttp
    {
        private Stream _data;

        public void SetStream(Stream stream)
        {
            _data = stream;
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
