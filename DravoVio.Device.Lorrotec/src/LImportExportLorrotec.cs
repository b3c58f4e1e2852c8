/*
 * Reads and writes the device parameters as a tab-separated text file. SaveTxtParam writes a
 * header, a {PARAMETERS} section with three fixed ranges of variable indices, the stored {INIT L1}
 * text and an end marker. LoadTxtParam reads the same layout back into the device's variables and
 * its equation_ string.
 */
using System;
using System.Windows;
using System.Collections.Generic;
using DravoVio;

namespace DravoVio.Device.Lorrotec
{
	using System.IO;
	using System.Globalization;

	class LImportExportLorrotec : LImportExportIF
	{
		LDeviceLorrotec _device;

		#region Properties

		public List<LVariableIF> Import(string name, object datas)
		{
			return null;
		}

		public short Export(LDataIF ldata, string name)
		{
			return 0;
		}

		#endregion
		public LImportExportLorrotec(LDeviceLorrotec dev)
		{
			_device = dev;
		}

		/// <summary>
		/// Returns -1 when the file cannot be opened or has no {PARAMETERS} line, the 1-based
		/// number of the first bad parameter line, or 0 on success.
		/// </summary>
		public int LoadTxtParam(string path)
		{
			TextReader txt;
			try	{
				txt = new StreamReader(path);
			} catch(Exception) {
				return -1;
			}
			
			string line = null;
			int lineno = 0;
			while ((line = txt.ReadLine()) != null) {
				lineno++;
				if (line.Trim() == "{PARAMETERS}") break;
			}
			if (line == null)
			{
				txt.Close();
				return -1;
			}

			while ((line = txt.ReadLine()) != null && line.Trim() != "{INIT L1}")
			{
				lineno++;
				line = line.Trim();
				if (line.Length == 0) continue;
				// Any other section marker ends the parameters, and then the {INIT L1} block is
				// not read. A line not starting with V counts as bad.
				if (line[0] == '{') break;
				if (line[0] != 'V' || ParseLine(line) != 0)
				{
					txt.Close();
					return lineno;
				}
			}
			if (line != null && line.Trim() == "{INIT L1}")
			{
				_device._data.equation_ = "{INIT L1}\r\n";
				// Lines up to {END OF FILE}, or up to the end of the file, are kept trimmed with
				// CRLF endings; the end marker itself is not stored.
				while ((line = txt.ReadLine()) != null && line.Trim() != "{END OF FILE}")
				{
					line = line.Trim();
					_device._data.equation_ += line;
					_device._data.equation_ += "\r\n";
				}
			}
			txt.Close();
			return 0;
		}

		public int SaveTxtParam(string path)
		{
			TextWriter txt;
			try {
				txt = new StreamWriter(path);
			} catch (Exception) {
				return -1;
			}

			AppendHeader(txt);
			txt.WriteLine("{PARAMETERS}");
			// Upper bounds are exclusive: indices 1006 to 1228, then 11000 to 11253, then 21000 to
			// 21234.
			AppendVar(txt, 1006, 1229);
			txt.WriteLine();
			AppendVar(txt, 11000, 11254);
			txt.WriteLine();
			AppendVar(txt, 21000, 21235);
			txt.WriteLine();
			// The {INIT L1} block read by LoadTxtParam, marker line included.
			txt.Write(_device._data.equation_);
			AppendFooter(txt);

			txt.Close();

			return 0;
		}

		void AppendHeader(TextWriter txt)
		{
			txt.WriteLine(_device.GDefaultName);
			txt.WriteLine(_device.SoftVer);
			txt.WriteLine("{0:MMM dd yyyy}", DateTime.Now);
			txt.WriteLine("{0:HH:mm:ss}", DateTime.Now);
		}

		void AppendVar(TextWriter txt, int lo, int hi)
		{
			for (; lo < hi; lo++)
			{
				string name = LVarLorrotec.GetVarName(lo);
				AppendVar(txt, name);
			}
		}

		void AppendVar(TextWriter txt, string name)
		{
			var v = _device.Data[name] as LVarLorrotec;
			if (v == null) return;
			string min;
			string max;
			try
			{
				// Builds a signed, zero-padded format. Place 2 gives "000.00", so -5 prints as
				// -005.00 and 12.5 as +012.50; Place 0 gives "00000", so 7 prints as +00007.
				string precision = v.Accuracy.Place > 0 ? ".".PadRight(v.Accuracy.Place + 1, '0').PadLeft(6, '0') : "00000";
				precision = string.Format("+{0};-{0};+{0}", precision);
				min = v.Min.ToString(precision, CultureInfo.InvariantCulture);
				max = v.Max.ToString(precision, CultureInfo.InvariantCulture);
			}
			catch (Exception)
			{
				return;
			}
			
			txt.WriteLine("{0}\t{1}\t{2}\t{3}\t{4}", v.Name, v.ValueFormatted, v.Label, min, max);
		}

		void AppendFooter(TextWriter w)
		{
			w.WriteLine("{END OF FILE}");
		}

		int ParseLine(string line)
		{
			string[] parts = line.Split(new[] { '\t' });
			// Needs at least five fields. Names not in the device data are skipped and count as
			// success, and the min and max fields are not read back.
			if (parts.Length < 5) return -1;
			var v = _device.Data[parts[0]] as LVarLorrotec;
			if (v != null)
			{
				try {
					var value = double.Parse(parts[1], CultureInfo.InvariantCulture);
					v.Value = value;
				} catch (Exception) {
					return -1;
				}
				v.Label = parts[2];
			}

			return 0;
		}
		public short Export2(string data, string name)
		{
			TextWriter txt;
			try
			{
				txt = new StreamWriter(name);
			}
			catch (Exception)
			{
				return -1;
			}
			txt.WriteLine(data);

			txt.Close();
			return 0;
		}
	}
}
