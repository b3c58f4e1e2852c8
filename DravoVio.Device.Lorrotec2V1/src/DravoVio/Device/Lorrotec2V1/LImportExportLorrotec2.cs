using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

using DravoVio.Util.File;

namespace DravoVio.Device.Lorrotec2V1
{
    /// <summary>
    /// Reads and writes the configuration files of this device: a header block, the sections of
    /// LProtocolLorrotec2.FormatFileExport, then an end marker. The device's downloaded
    /// configuration has the same form.
    /// </summary>
    public class LImportExportLorrotec2 : LImportExportIF
    {
        private LFileIF _file;
        private LDeviceLorrotec2 _device;

        public LImportExportLorrotec2(LDeviceLorrotec2 d)
        {
            _file = new LFileTxt();
            _device = d;
        }

        /// <summary>
        /// The text after the colon of the header's "Version:" line, or null. The first section
        /// marker ends the header.
        /// </summary>
        public string GetSoftVersionFromFile(string path)
        {
            _file.Open(path);
            string sr = _file.ReadData();
            _file.Close();

            StringReader rd = new StringReader(sr);
            string str_read;
            while ((str_read = rd.ReadLine()) != null)
            {
                if (str_read.StartsWith("{"))
                    break;
                if (str_read.StartsWith("Version:"))
                    return str_read.Substring("Version:".Length);
            }
            return null;
        }

        /// <summary>
        /// Applies the file to datas (an LDataLorrotec2) and returns the variables it changed.
        /// </summary>
        public List<LVariableIF> Import(string name, object datas)
        {
            _file.Open(name);
            string sr = _file.ReadData();
            _file.Close();

            LProtocolLorrotec2 pro = _device.Protocol as LProtocolLorrotec2;
            return pro.DeformatFile(sr, (LDataLorrotec2)datas);
        }

        /// <summary>
        /// -1 when the file cannot be created, else 0.
        /// </summary>
        public short Export(LDataIF ldata, string name)
        {
            string data = GetHeaderData();
            data += LProtocolLorrotec2.FormatFileExport((LDataLorrotec2)ldata);
            data += "\r\n{END OF FILE}";

            if (_file.Create(name) != 0)
                return -1;

            _file.WriteData(data);
            _file.Close();
            return 0;
        }

        private string GetHeaderData()
        {
            Version ver = Assembly.GetExecutingAssembly().GetName().Version;
            string Strs = "S/N:" + _device.GetSerialNumber() + "\r\n";
            Strs += "Type:" + _device.TypeProduct + "\r\n";
            Strs += "Version:" + _device.GetSoftVersion() + "\r\n";
            Strs += "DravoVio " + ver.Major + "." + ver.Minor + "\r\n";
            Strs += "Date:" + DateTime.Now.ToString("dd/MM/yy HH:mm:ss") + "\r\n\r\n";
            return Strs;
        }
    }
}
