using System;
using System.IO;
using System.Text;

namespace DravoVio.Util.File
{
    /// <summary>
    /// A file read or written as a whole text.
    /// </summary>
    public interface LFileIF
    {
        void Open(string path);
        string ReadData();
        void Close();

        /// <summary>
        /// 0 when the file is created, else -1.
        /// </summary>
        int Create(string path);
        void WriteData(string data);
    }

    /// <summary>
    /// Text file in the system's ANSI code page, as the devices' export files are written.
    /// </summary>
    public class LFileTxt : LFileIF
    {
        private string _path;
        private StreamWriter _writer;

        public void Open(string path)
        {
            _path = path;
        }

        /// <summary>
        /// The whole text of the opened file, or an empty text when it can't be read.
        /// </summary>
        public string ReadData()
        {
            try
            {
                return System.IO.File.ReadAllText(_path, Encoding.Default);
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        public int Create(string path)
        {
            Close();
            try
            {
                _writer = new StreamWriter(path, false, Encoding.Default);
            }
            catch (Exception)
            {
                return -1;
            }
            _path = path;
            return 0;
        }

        /// <summary>
        /// Written at once, so a file created and written without Close is complete.
        /// </summary>
        public void WriteData(string data)
        {
            if (_writer == null)
                return;
            _writer.Write(data);
            _writer.Flush();
        }

        public void Close()
        {
            if (_writer != null)
            {
                _writer.Close();
                _writer = null;
            }
        }
    }
}
