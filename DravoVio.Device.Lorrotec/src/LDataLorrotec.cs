/*
 * Holds the device's variables in a name-keyed dictionary built from an XML variable list, English
 * by default, taken from an embedded resource. The constructor loads the constants table before
 * the variables because BindVar resolves each Var's Unit, Accuracy and MinMax keys through it.
 * ChangeLang later overlays labels from another language's list without rebuilding the variables.
 * That list comes from a file beside the executable when one exists, and otherwise from an
 * embedded resource.
 */
using System;
using System.Reflection;
using System.IO;
using System.Globalization;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using DravoVio;

namespace DravoVio.Device.Lorrotec
{
	using Util;

	class LDataLorrotec : LDataIF
	{
		Dictionary<string, LVariableIF> _vars;
		LConstantLorrotec _constant;
		string _langCode;

		public LVariableIF this[string name]
		{
			get
			{
				// Unknown names yield null rather than throwing; the setter adds or replaces.
				LVariableIF val;
				_vars.TryGetValue(name, out val);
				return val;
			}
			set { _vars[name] = value; }
		}

		public IEnumerator<LVariableIF> GetEnumerator()
		{
			foreach (var x in _vars)
			{
				var myEnum = x;
				yield return myEnum.Value;
			}
		}

		System.Collections.IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public LConstantLorrotec Constant
		{
			get { return _constant; }
		}

		public string LangCode
		{
			get { return _langCode; }
			set { _langCode = value; }
		}

		public string equation_ = "";

		public LDataLorrotec()
		{
			_vars = new Dictionary<string, LVariableIF>();
			_constant = new LConstantLorrotec();
			_langCode = "en";

			_constant.LoadDefault();
			LoadDefault();
		}

		/// <summary>
		/// Returns -1 and leaves the current variables untouched if the resource cannot be read or
		/// parsed; otherwise Load replaces them all and 0 is returned.
		/// </summary>
		public int LoadDefault()
		{
			Assembly asm = Assembly.GetExecutingAssembly();
			var doc = new XmlDocument();
			doc.XmlResolver = null;
			try
			{
				Stream s = asm.GetManifestResourceStream("DravoVio.Device.Lorrotec.Lorrotec_Variable_en.xml");
				doc.Load(s);
				s.Close();
			}
			catch (Exception) { return -1; }

			Load(doc);
			return 0;
		}

		public void ChangeLang(string lang)
		{
			if (_langCode == lang)
				return;

			string fileName = "Lorrotec_Variable_" + lang + ".xml";
			// GetDataStore swallows read errors and may return an empty document. In that case no
			// labels change, yet the constants still switch and the new code is recorded.
			var doc = GetDataStore(fileName);
			ChangeLang(doc);

			_constant.ChangeLang(lang);
			_langCode = lang;
		}

		XmlDocument GetDataStore(string fileName)
		{
			var doc = new XmlDocument();
			doc.XmlResolver = null;
			string filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileName);
			//如果檔案存在
			if (File.Exists(filePath))
			{
				TextReader tr = null;
				try
				{
					tr = new StreamReader(filePath);
					doc.Load(tr);
				}
				catch (Exception) { }
				finally { if (tr != null) tr.Close(); }
			}
			else
			{
				//如果是Resource
				var asm = Assembly.GetExecutingAssembly();
				Stream s = null;
				try
				{
					s = asm.GetManifestResourceStream("DravoVio.Device.Lorrotec." + fileName);
					doc.Load(s);
					s.Close();
				}
				catch (Exception) { }
				finally
				{
					if (s != null)
						s.Close();
				}
			}

			return doc;
		}

		void Load(XmlDocument doc)
		{
			// Every load starts from an empty set. A Var without a Name is dropped, and a repeated
			// Name makes Dictionary.Add throw.
			_vars.Clear();
			var nodes = doc.SelectNodes("/DravoVioDevice/Vars/Var");

			foreach (XmlElement node in nodes)
			{
				var v = new LVarLorrotec();
				BindVar(v, node);

				// 如果沒定義名稱就不能使用
				if (v.Name.Length > 0)
					_vars.Add(v.Name, v);
			}
		}

		void BindVar(LVarLorrotec v, XmlElement e)
		{
			v.Name = e.GetAttribute("Name");
			v.Label = e.GetAttribute("Label");
			v.Display = e.GetAttribute("Display");
			// Display falls back to the trimmed Label, and missing Unit, Accuracy and MinMax
			// attributes use the NoUnit, 0 and Int keys.
			if (v.Display.Length == 0) v.Display = v.Label.Trim();

			// Unit
			var val = e.GetAttribute("Unit");
			v.Unit = _constant.GetUnit(val.Length > 0 ? val : "NoUnit");

			// Accuracy
			val = e.GetAttribute("Accuracy");
			v.Accuracy = _constant.GetAccuracy(val.Length > 0 ? val : "0");

			// 限制範圍
			val = e.GetAttribute("MinMax");
			v.MinMax = _constant.GetMinMax(val.Length > 0 ? val : "Int");

			// 數值
			val = e.GetAttribute("Value");
			if (val.Length > 0)
			{
				try
				{
					// NumberStyles.Number with the invariant culture accepts group separators, so
					// "1,234.5" gives 1234.5. Text that fails to parse gives 0, and a missing
					// attribute leaves the variable's own default.
					v.Value = double.Parse(val, NumberStyles.Number, CultureInfo.InvariantCulture);
				}
				catch (Exception)
				{
					v.Value = 0d;
				}
			}
		}

		void ChangeLang(XmlDocument doc)
		{
			var nodes = doc.SelectNodes("/DravoVioDevice/Vars/Var");

			foreach (XmlElement node in nodes)
			{
				var name = node.GetAttribute("Name");
				if (name.Length == 0) continue;

				// Only Label and Display change, and only for names already loaded and for
				// non-empty attributes; values, units and ranges stay as they are.
				var var = this[name] as LVarLorrotec;
				if (var == null) continue;

				name = node.GetAttribute("Label");
				if (name.Length > 0)
					var.Label = name;

				name = node.GetAttribute("Display");
				if (name.Length > 0)
					var.Display = name;
			}
		}
	}
}
