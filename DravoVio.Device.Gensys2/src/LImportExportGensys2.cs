using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using DravoVio.Util.File;

namespace DravoVio.Device.Gensys2
{
    /// <summary>
    /// Configuration text files: one "Vnnnn value" a line, as the device serves GensysFile.txt and
    /// takes it back; other lines (sections, notifications) are skipped.
    /// </summary>
    public class LImportExportGensys2 : LImportExportIF
    {
        private const string LINE_PATTERN = @"^V(\d{4})\s+(-?\d+(?:\.\d+)?)\s*$";

        /// <summary>
        /// Variables (name, value) read from the text datas; name is the file's name.
        /// </summary>
        public List<LVariableIF> Import(string name, object datas)
        {
            List<LVariableIF> list = new List<LVariableIF>();
            string text = datas as string;
            if (text == null)
                return list;
            foreach (Match m in Regex.Matches(text, LINE_PATTERN, RegexOptions.Multiline))
            {
                LVarParameter v = new LVarParameter();
                v.Name = "V" + m.Groups[1].Value;
                v.Value = double.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture);
                list.Add(v);
            }
            return list;
        }

        /// <summary>
        /// Writes the values of ldata to the file name; 0 when written, else -1.
        /// </summary>
        public short Export(LDataIF ldata, string name)
        {
            StringBuilder sb = new StringBuilder();
            foreach (LVariableIF v in ldata)
            {
                LVarParameter p = v as LVarParameter;
                sb.AppendLine(v.Name + " " + (p != null ? p.ValueFormatted : Convert.ToString(v.Value, CultureInfo.InvariantCulture)));
            }
            LFileIF file = new LFileTxt();
            if (file.Create(name) != 0)
                return -1;
            file.WriteData(sb.ToString());
            file.Close();
            return 0;
        }
    }
}
