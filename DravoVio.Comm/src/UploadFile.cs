/*
 * Holds one file to upload: its data stream, form field name, file name and content type. The path
 * constructors open the file for reading and keep only its name part as FileName. The one-argument
 * form leaves the field name null, which the uploader replaces with file0, file1 and so on, and
 * uses application/octet-stream.
 */
using System.IO;

namespace DravoVio.Comm
{
    /// <summary>
    /// Lưu tên file
    /// </summary>
    public class UploadFile
    {
		private Stream _data;
		private string _fieldName;
		private string _fileName;
		private string _contentType;

		public UploadFile(Stream data, string fieldName, string fileName, string contentType)
		{
			_data = data;
			_fieldName = fieldName;
			_fileName = fileName;
			_contentType = contentType;
		}

		public UploadFile(string fileName, string fieldName, string contentType)
			: this(File.OpenRead(fileName), fieldName, Path.GetFileName(fileName), contentType)
		{

		}

		public UploadFile(string fileName)
			: this(fileName, null, "application/octet-stream")
		{
			
		}

		public Stream Data
		{
			get { return _data; }
			set { _data = value; }
		}

		public string FieldName
		{
			get { return _fieldName; }
			set { _fieldName = value; }
		}

		public string FileName
		{
			get { return _fileName; }
			set { _fileName = value; }
		}

		public string ContentType
		{
			get { return _contentType; }
			set { _contentType = value; }
		}
    }
}
