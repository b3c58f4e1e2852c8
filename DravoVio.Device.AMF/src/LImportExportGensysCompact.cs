#region Using directives

using DravoVio.Util.File;

using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Reflection;

#endregion

#if GENSYSCOMPACTV2
namespace DravoVio.Device.GensysCompactV2
#elif MASTERCOMPACT
namespace DravoVio.Device.MasterCompact
#else
namespace DravoVio.Device.AMF
#endif
{
    /// <summary>
    /// Reads and writes parameter files for this device: a header block, the formatted parameters,
    /// then an end marker.
    /// </summary>
    public class LImportExportGensysCompact : LImportExportIF
    {
        #region Field Region

        private enum TitleParam
        {
            Parameter,
            Label,
            Units
        };

        /// <summary>
        /// Static, so every instance shares one file object and the last constructor to run
        /// replaces it for all of them.
        /// </summary>
        private static LFileIF _file;
        private LDeviceGensysCompact _device;

        #endregion
        #region Constructors Region
        public LImportExportGensysCompact(LDeviceGensysCompact d)
        {
            _file = new LFileTxt();
            _device = d;
        }

        #endregion

        #region Method Region
        /// <summary>
        /// Scans only the header; the first section marker stops the search, so a Version line
        /// placed after it is ignored. Returns null if none is found.
        /// </summary>
        public string GetSoftVersionFromFile(string path)
        {
            _file.Open(path);
            string sr = _file.ReadData();
            _file.Close();

            StringReader rd = new StringReader(sr);
            string str_read = "";
            string str_return = null;

            while ((str_read = rd.ReadLine()) != null)
            {
                if (str_read.Contains("{PARAMETERS}") || 
                    str_read.Contains("{TEXTS}") ||
                    str_read.Contains("{LABELS}") ||
                    str_read.Contains("{UNITS}"))
                    break;
                else if (str_read.Contains("Version"))
                {
                    // Takes the text after the last colon, so "Version:1.2.3" yields "1.2.3" with
                    // no trimming.
                    int colonIndex = str_read.LastIndexOf(':');
                    if (colonIndex != -1)
                    {
                        str_return = str_read.Substring(colonIndex + 1);
                        break;
                    }
                }
            }

            return str_return;
        }

        public List<LVariableIF> Import(string name, object datas)
        {
            List<LVariableIF> tmpVars = null;

            _file.Open(name);
            string sr = _file.ReadData();
            _file.Close();

            LProtocolGensysCompact pro = _device.Protocol as LProtocolGensysCompact;
            tmpVars = pro.DeformatFile(sr, (LDataGensysCompact)datas);

            return tmpVars;

        }

        /// <summary>
        /// Returns -1 when the file cannot be created and 0 on success. The header, body and footer
        /// are built before the file is touched.
        /// </summary>
        public short Export(LDataIF ldata, string name)
        {
            string data = this.GetHeaderData(((LDataGensysCompact)ldata).LastGensysVersion);

            data += LProtocolGensysCompact.FormatFileExport((LDataGensysCompact)ldata, _device.Lang);

            data += GetFooterData();

            if (_file.Create(name) != 0)
                return -1;

            _file.WriteData(data);
            _file.Close();
            return 0;
        }

        private string GetHeaderData(string dataVersion)
        {
            Assembly executingasm = Assembly.GetExecutingAssembly();
            Version ver = executingasm.GetName().Version;

            string Strs  = "S/N:" + _device.GetSerialNumber() + "\r\n";
            Strs +="Type:" + _device.TypeProduct + "\r\n";

            // A software version with more than one dot, such as "1.2.3", is replaced by the
            // version stored in the data.
            if (_device.SoftVersion.Count(f => f == '.') > 1)
                Strs += "Version:" + dataVersion + "\r\n";
            else
                Strs += "Version:" + _device.SoftVersion + "\r\n";

            // Stays on one line because GetSoftVersionFromFile takes the last colon, giving " 2.09
            // (r307:309)" here only if no earlier line matched.
            Strs += "MelroFen " + string.Format("Version: {0}.{1:00} (r{2})", ver.Major, ver.Minor, "307:309") + "\r\n";    
  
            Strs += "Date:" + string.Format("{0:dd/MM/yy}", DateTime.Now) +"\r\n";
            // Each DateTime.Now call reads the clock again, so fields can disagree across a second
            // boundary. Time is written as 14h05m09s.
            Strs += "Hour:" + string.Format("{0:HH}", DateTime.Now) + "h" +  string.Format("{0:mm}", DateTime.Now) + "m" +  
                string.Format("{0:ss}", DateTime.Now) + "s\r\n\r\n";
            
            return Strs;
        }

        private static string GetFooterData()
        {
            return "\r\n{END OF FILE}";
        }

        #endregion
    }
}
