/*
 * Holds the controller's parameter table for one product variant, read from an embedded XML
 * resource (0 selects PRIME, 1 selects MAINS). Alongside it sit the UserModify records, a
 * constants object that owns the option lists, and fifty EasyFlex lines that read and write
 * through the name indexer. The constructor loads everything with FetchAll;
 * ChangeDataListToRightProduct later swaps variants while keeping shared values, UpdateVersioning
 * hides what an older controller lacks, and ChangeLang retranslates labels. SaveVarModif must run
 * before ChangeLang or RestoreVarModif, because both rely on the list of user-changed labels it
 * fills. The MAJ methods reread current values and set enabled states or flag option items in
 * Constant, so they need to run again after anything that resets those states.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.IO;
using DravoVio.Util;

namespace DravoVio.Device.GensysCompactV2
{
    /// <summary>
    /// Provide variables and device constant and logging data.
    /// </summary>
    /// <remarks>
    ///     <para>
    ///         Read .xml file into memory.
    ///     </para>
    /// </remarks>
    public class LDataGensysCompact : LDataIF, IEnumerable<LVariableIF>
    {
        #region CONST
        /// <summary>
        /// Number of EasyFlex lines created at construction.
        /// </summary>
        public const int EasyFlexNbLine = 50;
        public const int EasyFlexTimerMinVal = 0;
        /// <summary>
        /// Timer range bounds 0..1000, with a step of 1.
        /// </summary>
        public const int EasyFlexTimerMaxVal = 1000;
        public const int EasyFlexTimerAccuracy = 1;

        /// <summary>
        /// D1_SCHEDUL_EVENTn_TRIGGER_TYPE: a date (PARAM1 = month &lt;&lt; 8 + day, PARAM2 = year
        /// 00-99) or a period (PARAM1 = period &lt;&lt; 8 + day of the week or month).
        /// </summary>
        public enum TriggerTypes { Date = 0, Period = 1 }

        /// <summary>
        /// D1_SCHEDUL_EVENTn_FUNCTION: 0 is an event that does nothing (the end of the list).
        /// </summary>
        public enum ScheduledFunctions { Disabled = 0 }
        #endregion CONST

        #region Ctor
        /// <summary>
        /// Create and read data from file "GensysCompact_Variable_en_MAINS.xml" or "GensysCompact_Variable_en_PRIME.xml"
        /// </summary>
        public LDataGensysCompact(int productType)
        {
            // _vars maps each variable name to its entry with the default string comparer, so
            // every lookup in this class is by exact, case-sensitive name. This dictionary is the
            // single table all other methods read and write, and it can later be replaced as a
            // whole.
            _vars = new Dictionary<string, LVariableIF>();
            // _mods holds the UserModify section, keyed by variable name. It is filled once by
            // FetchAll and is not reloaded when ChangeDataListToRightProduct switches the product
            // variant, so its names must suit both variants.
            _mods = new Dictionary<string, LVarModif>();

            // Constant must exist before FetchAll, because each variable binds to it while being
            // read.
            Constant = new LConstantGensysCompact();
            Logging = new LLoggingGensysCompact();
            // _varModifModified starts empty, so until SaveVarModif first runs, ChangeVarLang
            // overwrites every translatable label and RestoreVarModif treats every flagged I/O
            // label as automatic.
            _varModifModified = new List<string>();
            PathFile = null;

            // Only 0 (PRIME) and 1 (MAINS) select a resource. NbProduct records the choice for
            // later language and version lookups.
            if (productType == 1)
            {
                // The resource names are namespace-qualified manifest names, so the XML file must
                // be compiled as an embedded resource of this assembly under exactly this name.
                SOURCE = "DravoVio.Device.GensysCompactV2.GensysCompact_Variable_en_MAINS.xml";
            }
            else if (productType == 0)
            {
                SOURCE = "DravoVio.Device.GensysCompactV2.GensysCompact_Variable_en_PRIME.xml";
            }
            NbProduct = productType;
            // SOURCE must be assigned before this call because FetchAll opens the resource it
            // names. FetchAll fills _vars and _mods and sets LastGensysVersion, all of which the
            // later methods depend on.
            FetchAll(productType);

            // The EasyFlex lines are created after the variables are loaded. They do not depend on
            // the product type.
            InitEasyFlexLines();
        }
        /// <summary>
        /// Switches the table to the other product variant. It reloads that variant's embedded
        /// resource into a fresh dictionary, copies over the values of the names both variants
        /// share, then swaps the new dictionary in. Unlike FetchAll, it reads neither the version
        /// element nor the UserModify section, and it leaves the EasyFlex lines alone; those keep
        /// working because they look their fields up through the indexer on every access.
        /// </summary>
        public void ChangeDataListToRightProduct(int productType)
        {
            // NbProduct changes even when productType is neither 0 nor 1. In that case SOURCE
            // keeps the previous variant's name, and the same resource is reloaded.
            NbProduct = productType;

            if (productType == 1)
            {
                SOURCE = "DravoVio.Device.GensysCompactV2.GensysCompact_Variable_en_MAINS.xml";
            }
            else if (productType == 0)
            {
                SOURCE = "DravoVio.Device.GensysCompactV2.GensysCompact_Variable_en_PRIME.xml";
            }
        

            // This follows the same loading sequence as FetchAll. If Load fails, the error is only
            // traced and the document stays empty, so buff ends up empty and the old table is
            // replaced by an empty one.
            XmlDocument doc = new XmlDocument();
            Assembly asm = Assembly.GetExecutingAssembly();
            // The stream comes from the assembly running this code, so the resource must be
            // embedded in this same assembly and not in the calling program.
            Stream strm = asm.GetManifestResourceStream(SOURCE);
            try
            {
                doc.Load(strm);
            }
            catch (Exception e)
            {
                Trace.WriteLine("error:" + e.Message);
            }
            // The stream is closed once Load has returned or failed. The XmlDocument keeps its own
            // parsed nodes, so the queries below do not need the stream.
            strm.Close();

            // Only Var elements directly under /DravoVioDevice/Variable are read. The XPath is
            // absolute and case-sensitive, so a differently cased element name in the resource is
            // not picked up.
            XmlNodeList vars = doc.SelectNodes("/DravoVioDevice/Variable/Var");
            Dictionary<string, LVariableIF> buff = new Dictionary<string, LVariableIF>();
            // Duplicate names in the resource make buff.Add throw ArgumentException before _vars
            // is replaced, so the old table stays in place.
            foreach (XmlElement item in vars)
            {
                // Each entry is built the same way as in FetchAll: Constant first, then Value from
                // the XML, then Bind. Keeping that order means both paths produce identical
                // entries from identical XML.
                LVarParameter itemVar = new LVarParameter();
                itemVar.Constant = Constant;
                itemVar.Value = item.GetAttribute("Value");
                itemVar.Bind(item);
                buff.Add(itemVar.Name, itemVar);
            }
            // Setting buff[key].Value inside this loop is allowed because it changes a property of
            // an entry, not the dictionary's set of keys, so the enumeration stays valid.
            foreach (KeyValuePair<string, LVariableIF> kVB in buff)
            {
                // A value is carried over only when the variable name exists in both variants.
                // Names new to this variant keep the default Value read from the resource.
                if (_vars.ContainsKey(kVB.Key))
                {
                    // For example, a variable set to 3 under the old variant keeps 3 under the new
                    // one if both resources define it. Its other attributes, such as label and
                    // limits, still come from the new resource through Bind.
                    buff[kVB.Key].Value = _vars[kVB.Key].Value;
                }
            }
            // Replace the whole table only after the new list is built, so the old values are
            // still readable during the copy. Names that exist only in the old variant are
            // dropped.
            _vars = buff;
        }

        /// <summary>
        /// Retrieve variable as property
        /// </summary>
        /// <remarks>by name</remarks>
        /// <param name="name">Variable name</param>
        /// <returns>Specified Variable</returns>
        public LVariableIF this[string name]
        {
            // The lookup is exact and case-sensitive. For example, this["d1_nb_group"] does not
            // find an entry named D1_NB_GROUP and returns null.
            get
            {
                LVariableIF var;
                // An unknown name returns null instead of throwing, so callers that dereference
                // the result need the name to exist.
                _vars.TryGetValue(name, out var);
                return var;
            }
            set
            {
                // The setter adds a new name or replaces an existing entry.
                _vars[name] = value;
            }
        }

        /// <summary>
        /// Retrieve variable as property
        /// </summary>
        /// <remarks>by Num</remarks>
        /// <param name="num">Variable num</param>
        /// <returns>Specified Variable</returns>
        public LVariableIF GetVarByNum(string num)
        {
            // This is a linear scan over every entry, comparing Num as text, so its cost grows
            // with the size of the table. If two entries shared a Num, which one is returned would
            // depend on the dictionary's enumeration order.
            LVarParameter item;
            foreach (KeyValuePair<string, LVariableIF> kVp in _vars)
            {
                // An entry that is not an LVarParameter gives null here. The access then throws,
                // and the catch ends the whole search with null.
                item = kVp.Value as LVarParameter;
                try
                {
                    if (item.Num == num)
                    {
                        return kVp.Value;
                    }
                }
                catch
                {
                    return null;
                }
            }
            // Returns null when no entry carries the Num. Callers in this class read that null as
            // "the selector value refers to no variable" and reset or skip accordingly.
            return null;
        }

        /// <summary>
        /// Retrieve integer value of variable
        /// </summary>
        /// <param name="name">Variable name</param>
        /// <returns>Integer Variable Value</returns>
        public int GetIntValue(string name)
        {
            // Throws NullReferenceException for an unknown name, since the indexer returns null.
            return Convert.ToInt32(this[name].Value);
        }

        /// <summary>
        /// The ushort result is widened back to int for callers, which compare it with plain int
        /// literals such as 0, 1 or 2.
        /// </summary>
        public int GetUInt16Value(string name)
        {
            // Values outside 0..65535 or non-numeric values throw from Convert.ToUInt16.
            return Convert.ToUInt16(this[name].Value);
        }

        public double GetDoubleValue(string name)
        {
            return Convert.ToDouble(this[name].Value);
        }

        /// <summary>
        /// This stores the double as given. The callers here pass whole numbers such as 0 and 1,
        /// which GetUInt16Value later reads back without loss.
        /// </summary>
        public void SetDoubleValue(string name,double value)
        {
            this[name].Value = value;
        }

        /// <summary>
        /// Sets the IsEnabled flag of one named LVarParameter. Every MAJ method below goes through
        /// it, so each name they pass must exist in the current variant's table.
        /// </summary>
        public void IsEnabledVarParameter(string name, Boolean IsEnabled)
        {
            // A name that is missing or not an LVarParameter makes varCtrl null, and the
            // assignment throws.
            LVarParameter varCtrl = this[name] as LVarParameter;
            varCtrl.IsEnabled = IsEnabled;
        }

        #region IEnumerable<VarIF> メンバ

        /// <summary>
        /// Yields the entries in dictionary order. Adding a new name through the indexer setter
        /// while a caller is enumerating makes the next MoveNext throw InvalidOperationException,
        /// but changing an entry's Value does not.
        /// </summary>
        public IEnumerator<LVariableIF> GetEnumerator()
        {
            foreach (KeyValuePair<string, LVariableIF> kvp in _vars)
            {
                yield return kvp.Value;
            }
        }

        #endregion

        #region IEnumerable メンバ

        /// <summary>
        /// This is the non-generic form required by IEnumerable, and it delegates to the generic
        /// iterator above.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        #endregion Ctor

        #region Method
        /// <summary>
        /// Read .xml file into memory.
        /// </summary>
        /// <remarks>
        /// - embedded
        /// </remarks>
        public void FetchAll(int productType)
        {
            // Loads the resource named by SOURCE and appends its variables and UserModify entries
            // to the existing dictionaries. It never clears them first, so a second call on the
            // same instance throws ArgumentException at the first name already present.
            XmlDocument doc = new XmlDocument();
            Assembly asm = Assembly.GetExecutingAssembly();
            Stream strm = asm.GetManifestResourceStream(SOURCE);
            try
            {
                doc.Load(strm);
            }
            catch (Exception e)
            {
                // A parse failure is only traced. The document then stays empty, the queries below
                // find nothing, and neither _vars nor _mods receives any entries.
                Trace.WriteLine("error:" + e.Message);
            }
            strm.Close();

            // If several Version elements exist, the last one wins.
            XmlNodeList gensysversion = doc.SelectNodes("/DravoVioDevice/CurrentGensysVersion/Version");
            foreach (XmlElement item in gensysversion)
            {
                // VersionName is stored as text and is not compared with anything here. It stays
                // null if the resource has no Version element.
                LastGensysVersion = item.GetAttribute("VersionName");
            }

            XmlNodeList vars = doc.SelectNodes("/DravoVioDevice/Variable/Var");

            foreach (XmlElement item in vars)
            {
                // Value is assigned from the XML before Bind, and Bind receives the whole element.
                // The dictionary key below is itemVar.Name as it stands after Bind.
                LVarParameter itemVar = new LVarParameter();
                itemVar.Constant = Constant;
                itemVar.Value = item.GetAttribute("Value");
                itemVar.Bind(item);
                // A duplicate variable name in the resource throws ArgumentException from Add.
                _vars.Add(itemVar.Name, itemVar);
            }

            // UserModify entries are plain name/label/unit records, not variables. SaveVarModif
            // and RestoreVarModif treat a Label attribute of "Y" as a flag, not as display text.
            XmlNodeList mods = doc.SelectNodes("/DravoVioDevice/UserModify/Var");
            LVarModif text;
            foreach (XmlElement item in mods)
            {
                text = new LVarModif();
                text.Name = item.GetAttribute("Name");
                text.Label = item.GetAttribute("Label");
                text.Unit = item.GetAttribute("Unit");
                // UserModify entries are keyed by Name. A duplicate name throws ArgumentException.
                _mods.Add(text.Name, text);
            }
        }

        /// <summary>
        /// Adjusts the loaded table to a controller version. It refreshes attributes from that
        /// version's resource and hides variables the version does not define. Call this after
        /// FetchAll, because only names already in _vars are touched.
        /// </summary>
        public void UpdateVersioning(string PreviousVersionToUpdate)
        {
            // Older-version resources sit under a PreviousVariableVersion namespace folder, while
            // the current one is SOURCE itself. The table is not rebuilt here; only the attributes
            // and send/enable flags of existing entries change.
            XmlDocument doc = new XmlDocument();
            Assembly asm = Assembly.GetExecutingAssembly();
            Stream strm;

            // An empty version string means the current embedded resource, not an older one.
            if (PreviousVersionToUpdate == "")
            {
               // Re-reading the current resource restores its accuracy, unit and limits, and
               // ResetAllDoNotSend then re-enables every variable it lists.
               strm = asm.GetManifestResourceStream(SOURCE);
            }
            else
            {
                // fileName stays empty when NbProduct is neither 0 nor 1, so only the folder
                // prefix is looked up as a resource name.
                string fileName = "";
                if (NbProduct == 1)
                {
                     // The resource name is built as "…PreviousVariableVersion." followed by the
                     // full file name, version suffix included. For example, "2" gives
                     // "…GensysCompact_Variable_en_MAINS2.xml".
                     fileName = "DravoVio.Device.GensysCompactV2.GensysCompact_Variable_en_MAINS" + PreviousVersionToUpdate + ".xml";
                }
                else if (NbProduct == 0)
                {
                     fileName = "DravoVio.Device.GensysCompactV2.GensysCompact_Variable_en_PRIME" + PreviousVersionToUpdate + ".xml";
                }
                 strm = asm.GetManifestResourceStream("DravoVio.Device.GensysCompactV2.PreviousVariableVersion." + fileName);
            }
            try
            {
                doc.Load(strm);
            }
            catch (Exception e)
            {
                Trace.WriteLine("error:" + e.Message);
            }
            // strm is null when no resource has the requested name, and the null-conditional close
            // allows for that; Load has then failed and doc is empty. With no Var nodes, the list
            // of names stays empty, so the final loop marks every variable DoNotSend and disabled.
            strm?.Close();

            // Collects every Var name of the selected version, including names that _vars lacks.
            // The DoNotSend loop later tests each table name for membership in this list.
            List<String> variablesCurrentVersionName = new List<string>();

            XmlNodeList vars = doc.SelectNodes("/DravoVioDevice/Variable/Var");
            LVarParameter itemVar;
            foreach (XmlElement item in vars)
            {
                // This fresh object is only a placeholder. It is replaced by the stored entry when
                // the name exists, and otherwise discarded without being stored.
                itemVar = new LVarParameter();
                String varName = item.GetAttribute("Name");
                itemVar.Name = varName;
                variablesCurrentVersionName.Add(varName);
                // Only variables already in _vars are refreshed. Entries that appear only in the
                // older resource are listed but never added.
                if (_vars.ContainsKey(varName))
                {
                    // itemVar now refers to the stored entry itself, so the assignments below
                    // change it in place. The write-back to _vars further down puts the same
                    // object back under the same key.
                    itemVar = _vars[varName] as LVarParameter;

                    // On ne met pas a jour si c'est une variable de Modif
                    if (!_mods.ContainsKey(varName) && (!varName.StartsWith("T", StringComparison.Ordinal)) && (!varName.StartsWith("O", StringComparison.Ordinal)))
                    {
                        // Names that start with T or O, and names in UserModify, keep their
                        // current accuracy, unit and limits. Inside this branch, an empty
                        // attribute leaves that field unchanged, and Constant is checked for null
                        // before each lookup.
                        string valueToParse;
                        valueToParse = item.GetAttribute("Accuracy");
                        if (valueToParse.Length > 0 && Constant != null)
                        {
                            // Accuracy is set before MinMax because the scaling below divides by
                            // 10 to the power of Accuracy.Place. If this version has no Accuracy
                            // attribute, the existing Accuracy is the one used for that scaling.
                            itemVar.Accuracy = Constant.GetAccuracy(valueToParse);
                        }

                        valueToParse = item.GetAttribute("Unit");
                        if (valueToParse.Length > 0 && Constant != null)
                        {
                            itemVar.Unit = Constant.GetUnit(valueToParse);
                        }

                        valueToParse = item.GetAttribute("MinMax"); // 一時的にA + 小数点なしの形で格納
                        if (valueToParse.Length > 0 && Constant != null)
                        {
                            itemVar.MinMax = Constant.GetMinMax(valueToParse);
                            // When the MinMax key is unknown, an empty range is stored and Min/Max
                            // keep their previous values.
                            if (itemVar.MinMax == null)
                            {
                                itemVar.MinMax = new LMinMax();
                            }
                            else
                            {
                                // MinMax holds raw integers scaled by the decimal place. For
                                // example, Place 1 gives a divisor of 10, so a raw 0..1000 becomes
                                // Min 0.0 and Max 100.0.
                                int accuracy = (int)Math.Pow(10, itemVar.Accuracy.Place);
                                // Place 0 gives a divisor of 1, and Place 2 gives 100, so a raw
                                // 50..2500 becomes Min 0.5 and Max 25.0. The casts to double keep
                                // the fractional part of each result.
                                itemVar.Min = (double)itemVar.MinMax.Min / accuracy;
                                itemVar.Max = (double)itemVar.MinMax.Max / accuracy;
                            }
                        }
                    }
                    // Assigning to an existing key leaves the set of keys unchanged, so the key
                    // list copied below holds exactly the names that were in the table before this
                    // method ran.
                    _vars[varName] = itemVar;
                }
            }

            // The flags are cleared first, so a variable hidden by an earlier call is visible
            // again when the newly selected version contains it. Only the loop below then marks
            // the missing ones.
            ResetAllDoNotSend();

            // The keys are copied into a list before the loop. Each name is then matched against
            // the version's names with an exact, case-sensitive Equals in a linear search, which
            // costs table size times version size comparisons.
            var allVariablesCurrentVersionName = new List<String>(_vars.Keys);
            LVarParameter itemVarDoNotSend;
            foreach (String defines in allVariablesCurrentVersionName)
            {
                // Variables absent from the selected version's resource are marked DoNotSend and
                // disabled. They stay in _vars so their values survive a later version change.
                if (!variablesCurrentVersionName.Exists(element => element.Equals(defines)))
                {
                    itemVarDoNotSend = new LVarParameter();
                    itemVarDoNotSend = _vars[defines] as LVarParameter;
                    // DoNotSend and IsEnabled are set together here and cleared together in
                    // ResetAllDoNotSend, so a hidden variable is both left out of transfers and
                    // greyed out.
                    itemVarDoNotSend.DoNotSend = true;
                    itemVarDoNotSend.IsEnabled = false;
                }
            }

        }

        /// <summary>
        /// Re-enables every variable and allows each one to be sent again. This also clears any
        /// IsEnabled = false set by the MAJ methods, so those methods must run again after
        /// UpdateVersioning if their enable rules are to hold.
        /// </summary>
        private void ResetAllDoNotSend()
        {
            var allVariablesCurrentVersionName = new List<String>(_vars.Keys);
            LVarParameter itemVarDoNotSend;
            foreach (String defines in allVariablesCurrentVersionName)
            {
                itemVarDoNotSend = new LVarParameter();
                itemVarDoNotSend=_vars[defines] as LVarParameter;
                itemVarDoNotSend.DoNotSend = false;
                itemVarDoNotSend.IsEnabled = true;
            }
        }
        /// <summary>
        /// Only product values 0 and 1 select a file name. For any other value the name stays empty
        /// and no variable file is loaded.
        /// </summary>
        public void ChangeLang(string lang)
        {
            // File names follow the pattern GensysCompact_Variable_<lang>_<variant>.xml. For
            // example, lang "fr" with product 1 gives GensysCompact_Variable_fr_MAINS.xml.
            string filename = "";
            XmlDocument doc = new XmlDocument();

            if (NbProduct == 1)
            {
                filename = "GensysCompact_Variable_" + lang +"_MAINS.xml";
            }
            else if (NbProduct == 0)
            {
                filename = "GensysCompact_Variable_" + lang +"_PRIME.xml";
            }            
            // The path is resolved against the application's base directory, not the working
            // directory. A file placed next to the executable is therefore found whatever folder
            // the program was started from.
            string filepath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, filename);
            // A language file next to the executable takes precedence over the embedded resource
            // of the same name.
            if (File.Exists(filepath))
            {
                // The reader is closed after Load. If Load throws here, the exception is not
                // caught in this method and reaches the caller.
                TextReader reader = new StreamReader(filepath);
                doc.Load(reader);
                reader.Close();
            }
            else
            {
                Assembly asm = Assembly.GetExecutingAssembly();
                Stream strm = asm.GetManifestResourceStream("DravoVio.Device.GensysCompactV2." + filename);
                // If neither source exists, doc stays empty and ChangeVarLang changes nothing. The
                // constants and custom options are still switched to the new language.
                if (strm != null)
                {
                    doc.Load(strm);
                    strm.Close();
                }
            }
            // Variable labels are translated before the custom options are refreshed, because
            // ChangeCustomOptionLang copies Var.Label into the options.
            ChangeVarLang(doc);
            Constant.ChangeLang(lang);
            ChangeCustomFunctionsLang();
        }

        /// <summary>
        /// Applies a language document to the table. For each named Var it always sets Display, and
        /// it sets Label unless the user changed it. Names that the document lists but the table
        /// lacks are skipped by the null check below.
        /// </summary>
        private void ChangeVarLang(XmlDocument doc)
        {
            // ChangeLang always passes a document, possibly an empty one. An empty document yields
            // no Var nodes, and the loop then does nothing.
            if (doc == null) return;

            XmlNodeList content = doc.SelectNodes("/DravoVioDevice/Variable/Var");
            foreach (XmlElement item in content)
            {
                string name = item.GetAttribute("Name");
                string label = item.GetAttribute("Label");
                // For example, Label "  Input 1 " with no Display attribute gives Display "Input
                // 1", while the stored Label keeps its spaces.
                string display = null;
                // Without a Display attribute, the display text falls back to the label with
                // surrounding whitespace removed.
                if (item.GetAttribute("Display").Length > 0)
                {
                    display = item.GetAttribute("Display");
                }
                else
                {
                    display = label.Trim();
                }

                // A Var with no Name attribute is skipped, since XmlElement.GetAttribute returns
                // an empty string for a missing attribute.
                if (name.Length > 0)
                {
                    {
                        // The as-cast yields null both for an unknown name and for an entry of
                        // another type, and in either case the name is skipped.
                        LVarParameter var = this[name] as LVarParameter;
                        // T0000 to T0006 never take a translated label or display, so their text
                        // stays as loaded or as set by the user.
                        if (var != null && !(name == "T0000") && !(name == "T0001") && !(name == "T0002") && !(name == "T0003") && !(name == "T0004") && !(name == "T0005") && !(name == "T0006"))
                        {
                            // Labels the user has changed (recorded by SaveVarModif) keep their
                            // text. Only Display is translated for them.
                            if (!_varModifModified.Contains(name))
                            {
                                var.Label = label;
                            }
                            // Display is overwritten even for labels the user changed, so the two
                            // texts can then differ in language.
                            var.Display = display;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Check if the selected var is Special : when special Accuracy 0.1 or Unit A is selected, 
        /// we have to change associated SI variables
        /// </summary>
        /// <param name="var"></param>
        /// <returns></returns>
        public static bool IsSpecVar(LVariableIF var)
        {
            // Only the three analog measure variables are special. Changing their accuracy or unit
            // changes their calibration points and levels.
            if (var.Name == "D1_AN_MEASURE1" || var.Name == "D1_AN_MEASURE2" || var.Name == "D1_AN_MEASURE3")
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Check if the selected var is Special : when special Accuracy 0.1 or Unit A is selected, 
        /// we have to change associated SI variables
        /// </summary>
        public void OnSpecVarAccuracyChanged(LVarParameter var)
        {
            // The list of dependents is fixed for each measure by GetSpecVarAffected and does not
            // depend on the product variant.
            List<string> tolookat = GetSpecVarAffected(var);

            for (int i = 0; i < tolookat.Count; i++)
            {
                // Each dependent is looked up by name in the current table. ChangeAccuracy
                // receives the measure's current Accuracy, so all fifteen dependents of a measure
                // end up with that same accuracy.
                LVarParameter cvar = this[tolookat[i]] as LVarParameter;
                if (cvar != null)
                {
                    // Variables missing from this product's table are skipped.
                    cvar.ChangeAccuracy(var.Accuracy);
                }
            }
        }

        /// <summary>
        /// Check if the selected var is Special : when special Accuracy 0.1 or Unit A is selected, 
        /// we have to change associated SI variables
        /// </summary>
        public void OnSpecVarUnitChanged(LVarParameter var)
        {
            List<string> tolookat = GetSpecVarAffected(var);

            for (int i = 0; i < tolookat.Count; i++)
            {
                LVarParameter cvar = this[tolookat[i]] as LVarParameter;
                if (cvar != null)
                {
                    // Each dependent variable takes the unit value of the measure, so all of them
                    // share one unit.
                    cvar.UnitValue = var.Unit.Value; // A/SI
                }
            }
        }

        /// <summary>
        /// Returns a new list on every call, so callers may change it freely. Each measure n maps
        /// to fifteen names: its eleven calibration points D1_ANn_CALIB01 to 11, the two level
        /// variables D1_LV_MEASn and D1_LV2_MEASn, and its low and high thresholds.
        /// </summary>
        protected List<string> GetSpecVarAffected(LVarParameter var)
        {
            List<string> ret = new List<string>();
            // Names other than the three analog measures return an empty list, so the callers
            // change nothing.
            switch (var.Name)
            {
                case "D1_AN_MEASURE1":
                    ret.AddRange(new List<string>() { 
                        "D1_AN1_CALIB01",
                        "D1_AN1_CALIB02",
                        "D1_AN1_CALIB03",
                        "D1_AN1_CALIB04",
                        "D1_AN1_CALIB05",
                        "D1_AN1_CALIB06",
                        "D1_AN1_CALIB07",
                        "D1_AN1_CALIB08",
                        "D1_AN1_CALIB09",
                        "D1_AN1_CALIB10",
                        "D1_AN1_CALIB11",
                        "D1_LV_MEAS1",
                        "D1_LV2_MEAS1",
                        "D1_ANALOG1_LO_LVL",
                        "D1_ANALOG1_HI_LVL"});
                    break;
                case "D1_AN_MEASURE2":
                    ret.AddRange(new List<string>(){
                        "D1_AN2_CALIB01",
                        "D1_AN2_CALIB02",
                        "D1_AN2_CALIB03",
                        "D1_AN2_CALIB04",
                        "D1_AN2_CALIB05",
                        "D1_AN2_CALIB06",
                        "D1_AN2_CALIB07",
                        "D1_AN2_CALIB08",
                        "D1_AN2_CALIB09",
                        "D1_AN2_CALIB10",
                        "D1_AN2_CALIB11",
                        "D1_LV_MEAS2",
                        "D1_LV2_MEAS2",
                        "D1_ANALOG2_LO_LVL",
                        "D1_ANALOG2_HI_LVL"});
                    break;
                case "D1_AN_MEASURE3":
                    ret.AddRange(new List<string>() {
                        "D1_AN3_CALIB01",
                        "D1_AN3_CALIB02",
                        "D1_AN3_CALIB03",
                        "D1_AN3_CALIB04",
                        "D1_AN3_CALIB05",
                        "D1_AN3_CALIB06",
                        "D1_AN3_CALIB07",
                        "D1_AN3_CALIB08",
                        "D1_AN3_CALIB09",
                        "D1_AN3_CALIB10",
                        "D1_AN3_CALIB11",
                        "D1_LV_MEAS3",
                        "D1_LV2_MEAS3",
                        "D1_ANALOG3_LO_LVL",
                        "D1_ANALOG3_HI_LVL"});
                    break;
            }
            return ret;
        }

        /// <summary>
        /// Withdraws one function from every digital and CANopen input. DisableFunctDefine names
        /// the variable whose Num identifies that function, and it must exist in the table. The
        /// merged table holds nine digital and thirty-two CANopen selectors, forty-one in all.
        /// </summary>
        public void SetInputFunctionsToUnused(string DisableFunctDefine)
        {
            // Starting from an empty dictionary and concatenating builds a new merged copy on each
            // call, so the class's own tables are left unchanged.
            Dictionary<string, DefineDefaultLabel> InputDictionary = new Dictionary<string, DefineDefaultLabel>();
            // Concat followed by ToDictionary throws if two source dictionaries share a key. The
            // I/O tables therefore must stay disjoint.
            InputDictionary = InputDictionary.Concat(DictDInFunctDefinesDefaultLabels).ToDictionary(x => x.Key, x => x.Value);
            InputDictionary = InputDictionary.Concat(DictCANopenInFunctDefinesDefaultLabels).ToDictionary(x => x.Key, x => x.Value);

            LVarParameter var = this[DisableFunctDefine] as LVarParameter;
            // The function is identified by the variable's Num, which is the value the input
            // function variables store.
            int FunctionToDisableNum = Convert.ToInt32(var.Num);
            // For example, if the withdrawn variable has Num "42" and D1_DIJ3_FUNCTION holds 42,
            // that selector becomes 0 and D1_INPUT3 gets "Input 3". That text is the English
            // DefaultLabel as stored in the table; it is not passed through
            // ChangeLangDefaultLabel.
            foreach (KeyValuePair<string, DefineDefaultLabel> item in InputDictionary)
            {
                // Every digital or CANopen input assigned the disabled function is set to "not
                // used" (0), and its input label goes back to the default text. Analog inputs and
                // outputs are not checked.
                if (Convert.ToInt32(this[item.Key].Value) == FunctionToDisableNum)
                {
                    this[item.Key].Value = 0;
                    LVarParameter InputOutputVar = this[item.Value.Define] as LVarParameter;
                    InputOutputVar.Label = item.Value.DefaultLabel;
                }
            }
        }
        /// <summary>
        /// define is compared with the selector keys of all five I/O tables: 9 digital inputs, 32
        /// CANopen inputs, 3 analog inputs, 8 outputs and 32 CANopen outputs, 84 keys in all. When
        /// AddCustomFunction is true, a match runs CheckIfIOFunctionsExist, which refreshes every
        /// I/O selector and not just define.
        /// </summary>
        public bool IsFunctionIOParameter(string define, bool AddCustomFunction, Dictionary<string, string> functionsList)
        {
            // The five tables are merged afresh on every call. The result is local and is
            // discarded when the method returns.
            Dictionary<string, DefineDefaultLabel> FunctionIODictionary = new Dictionary<string, DefineDefaultLabel>();
            FunctionIODictionary = FunctionIODictionary.Concat(DictDInFunctDefinesDefaultLabels).ToDictionary(x => x.Key, x => x.Value);
            FunctionIODictionary = FunctionIODictionary.Concat(DictCANopenInFunctDefinesDefaultLabels).ToDictionary(x => x.Key, x => x.Value);
            FunctionIODictionary = FunctionIODictionary.Concat(DictAnalogInFunctDefinesDefaultLabels).ToDictionary(x => x.Key, x => x.Value);
            FunctionIODictionary = FunctionIODictionary.Concat(DictDOutFunctDefinesDefaultLabels).ToDictionary(x => x.Key, x => x.Value);
            FunctionIODictionary = FunctionIODictionary.Concat(DictCANopenOutFunctDefinesDefaultLabels).ToDictionary(x => x.Key, x => x.Value);

            // Returns true only for the function-selector variables (the keys), not for the input
            // or output variables they label. The option check runs only in that case.
            foreach (KeyValuePair<string, DefineDefaultLabel> item in FunctionIODictionary)
            {
                if (item.Key == define)
                {
                    if (AddCustomFunction)
                    {
                        CheckIfIOFunctionsExist(functionsList);
                    }
                    return true;
                }
            }
            return false;

        }

         /// <summary>
         /// functionsList must contain the keys "LogicInput", "AnalogInput" and "Output", otherwise
         /// KeyNotFoundException is thrown. Digital and CANopen inputs share one option list, and
         /// so do digital and CANopen outputs.
         /// </summary>
         public void CheckIfIOFunctionsExist(Dictionary<string, string> functionsList)
        {
            /* Récuperation des liste d'options concernant les fonctions des entrés et sorties
            Exemple de List
            <Option Name="PRIMEInputFunctions">
            <List Name="Not Used" Value="0" />
            <List Name="Alarm Reset" Value="1" />
            <List Name="Start Eng Remote" Value="2" />
            <List Name="Start Eng Control" Value="3" />
            <List Name="Start Eng LS" Value="4" /> */
            List<int> listItemsValuesOptionDigitalInput = Constant.getItemsValuesOption(functionsList["LogicInput"]);
            // Each list holds the item values of one option as integers. A selector value found in
            // the list is a built-in function, and any other value is treated as the Num of a
            // variable.
            List<int> listItemsValuesOptionAnalogInput = Constant.getItemsValuesOption(functionsList["AnalogInput"]);
            List<int> listItemsValuesOptionOutput = Constant.getItemsValuesOption(functionsList["Output"]);

            // Digital inputs and then CANopen inputs are checked against the same LogicInput
            // option. isExistItemOption keeps a Num used by both from being added to that option
            // twice.
            isFunctionsExistandAddCustomItem(listItemsValuesOptionDigitalInput, functionsList["LogicInput"], DictDInFunctDefinesDefaultLabels);
            isFunctionsExistandAddCustomItem(listItemsValuesOptionDigitalInput, functionsList["LogicInput"], DictCANopenInFunctDefinesDefaultLabels);
            isFunctionsExistandAddCustomItem(listItemsValuesOptionAnalogInput, functionsList["AnalogInput"], DictAnalogInFunctDefinesDefaultLabels);
            isFunctionsExistandAddCustomItem(listItemsValuesOptionOutput, functionsList["Output"], DictDOutFunctDefinesDefaultLabels);
            isFunctionsExistandAddCustomItem(listItemsValuesOptionOutput, functionsList["Output"], DictCANopenOutFunctDefinesDefaultLabels);
        }

          /// <summary>
          /// For each I/O function variable, makes sure its current value appears in the named
          /// option list. The I/O variable's label is set to the label of the variable it points
          /// to.
          /// </summary>
          private void isFunctionsExistandAddCustomItem(List<int> listItemsValuesOption, string listOptionName , Dictionary<string, DefineDefaultLabel> InputOutputData)
        {
            
            // Each selector key in InputOutputData must exist in the current table, because Func
            // is dereferenced directly.
            foreach (KeyValuePair<string, DefineDefaultLabel> item in InputOutputData)
            {
                LVarParameter Func = new LVarParameter();
                Func = this[item.Key] as LVarParameter;
                // Acts only when the function value is not one of the option's listed values, that
                // is, when it refers to another variable by its Num.
                if (!listItemsValuesOption.Contains(Convert.ToInt32(Func.Value)))
                {
                    LVarParameter Var = new LVarParameter();
                    // For example, a selector holding 1234 that is not in the option list is
                    // looked up as Num "1234". If a variable with that Num is labelled "Fuel
                    // level", an item 1234 / "Fuel level" is added to the option, and the I/O
                    // variable is relabelled "Fuel level".
                    Var = GetVarByNum(Convert.ToString(Func.Value)) as LVarParameter;
                    // The value is reset to "not used" (0) in two cases: when no variable carries
                    // that Num, or when it equals the highest variable number.
                    if (Var == null || Convert.ToInt32(Func.Value) == Constant.GetMaxVarNum())
                    {
                        // The selector value is cleared, but the label of the I/O variable is left
                        // as it was.
                        Func.Value = 0;
                    }
                    else
                    {
                        // The custom option is added only once, so repeated calls do not duplicate
                        // it in the list.
                        if (!Constant.isExistItemOption(listOptionName, Convert.ToInt32(Func.Value)))
                        {
                            // Func.Value becomes the item's value and Var.Label its text.
                            // ChangeCustomOptionLang later maps each item back to its variable
                            // through this value.
                            Constant.AddCustomItemOption(listOptionName, Func.Value, Var.Label);
                        }

                        //faire cela pour relancé l'affichage de la valeur dans les options
                        Func.Value = Func.Value;
                        // The Define of the same table entry names the I/O variable whose label
                        // shows the function, and that variable must exist in the table.
                        LVarParameter InputOutputVar = this[item.Value.Define] as LVarParameter;
                        InputOutputVar.Label = Var.Label;

                        // Each analog measure function also has a D1_INPUT10 to D1_INPUT12
                        // variable whose label must follow the same function label.
                        switch (item.Key)
                        {
                            case "D1_FCT_MEAS1":
                                this["D1_INPUT10"].Label = Var.Label;
                                break;
                            case "D1_FCT_MEAS2":
                                this["D1_INPUT11"].Label = Var.Label;
                                break;
                            case "D1_FCT_MEAS3":
                                this["D1_INPUT12"].Label = Var.Label;
                                break;
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Relabels the custom items in all six I/O option lists, for both variants, whichever
        /// product is loaded. An option with no custom items returns early.
        /// </summary>
        public void ChangeCustomFunctionsLang()
        {
            foreach (string OptionName in LOptionsIOFunctions)
            {
                ChangeCustomOptionLang(OptionName);
            }
        }

        private void ChangeCustomOptionLang(string OptionName)
        {
            List<LItem> CustomItemOption = Constant.GetCustomItemOption(OptionName);   // on récupère les éléments customisé en cas ou une variable n'éxisterai plus
            // A null list means the option has no custom items, so there is nothing to relabel.
            if (CustomItemOption == null) return;

            foreach (var item in CustomItemOption)
            {
                // item.Value is turned back into text to find the variable by Num, the reverse of
                // the conversion done when the item was added.
                LVarParameter Var = GetVarByNum(Convert.ToString(item.Value)) as LVarParameter;

                // The loop stops at the first custom item whose Num no longer matches a variable.
                // Items after it keep their previous label.
                if (Var == null)
                {
                    return;
                }

                Constant.ChangeLangCustomItemOption(OptionName, item.Value, Var.Label);
            }
        }

        /// <summary>
        /// Returns a new list over the UserModify entries. Adding to or removing from it does not
        /// change _mods, although the LVarModif objects themselves are shared with the dictionary.
        /// </summary>
        public List<LVarModif> GetVarModif()
        {
            return new List<LVarModif>(_mods.Values);
        }

        /// <summary>
        /// Call this before ChangeLang or RestoreVarModif. Both consult _varModifModified to decide
        /// which labels to keep.
        /// </summary>
        public void SaveVarModif()
        {
            // The list is rebuilt from scratch. A name is added and then removed again unless its
            // label differs from the automatic function label.
            _varModifModified.Clear();
            foreach (var item in _mods)
            {
                // Only entries flagged "Y" in the UserModify section, or whose name starts with
                // "T", are user-editable labels.
                if (item.Value.Label == "Y" || item.Key.StartsWith("T"))
                {
                    // Flagged names missing from the current variant's table are ignored and never
                    // enter the list.
                    LVarParameter var = this[item.Key] as LVarParameter;
                    if (var != null)
                    {
                        // For example, D1_INPUT3 flagged "Y", whose selector points to a variable
                        // labelled "Fuel level", and which is itself labelled "Fuel level", makes
                        // IsIOVarModifModifiedByUser return false. The name is then removed again,
                        // so its label will follow its function.
                        _varModifModified.Add(item.Key);
                        if (!IsIOVarModifModifiedByUser(item.Key))
                        {
                            _varModifModified.Remove(item.Key);
                        }
                    }
                }
            }
            // The D1_INPUT10 to D1_INPUT12 labels mirror the analog measures, so they count as
            // user-modified only when their measure does.
            if (!_varModifModified.Contains("D1_AN_MEASURE1"))
            {
                _varModifModified.Remove("D1_INPUT10");
            }
            if (!_varModifModified.Contains("D1_AN_MEASURE2"))
            {
                _varModifModified.Remove("D1_INPUT11");
            }
            if (!_varModifModified.Contains("D1_AN_MEASURE3"))
            {
                _varModifModified.Remove("D1_INPUT12");
            }
        }

        /// <summary>
        /// Returns false only when the I/O variable's label still matches the function assigned to
        /// it. It returns true when the variable is not an I/O target or every match was skipped.
        /// </summary>
        private bool IsIOVarModifModifiedByUser(string varModifName)
        {
            // This is the same merged table as in IsFunctionIOParameter, but here the search is by
            // Define (the labelled variable) rather than by selector key.
            Dictionary<string, DefineDefaultLabel> FunctionIODictionary = new Dictionary<string, DefineDefaultLabel>();
            FunctionIODictionary = FunctionIODictionary.Concat(DictDInFunctDefinesDefaultLabels).ToDictionary(x => x.Key, x => x.Value);
            FunctionIODictionary = FunctionIODictionary.Concat(DictCANopenInFunctDefinesDefaultLabels).ToDictionary(x => x.Key, x => x.Value);
            FunctionIODictionary = FunctionIODictionary.Concat(DictAnalogInFunctDefinesDefaultLabels).ToDictionary(x => x.Key, x => x.Value);
            FunctionIODictionary = FunctionIODictionary.Concat(DictDOutFunctDefinesDefaultLabels).ToDictionary(x => x.Key, x => x.Value);
            FunctionIODictionary = FunctionIODictionary.Concat(DictCANopenOutFunctDefinesDefaultLabels).ToDictionary(x => x.Key, x => x.Value);

            foreach (KeyValuePair<string, DefineDefaultLabel> item in FunctionIODictionary)
            {
                // Each Define appears once across the five tables, so a name matches at most one
                // entry.
                if (varModifName == item.Value.Define)
                {
                    LVarParameter func = new LVarParameter();
                    // The Num lookup runs before the checks for 0 and 1 below. Those branches are
                    // therefore reached only if some variable carries Num "0" or "1"; otherwise
                    // the entry is skipped.
                    func = GetVarByNum(Convert.ToString(this[item.Key].Value)) as LVarParameter;
                    if (func == null)
                    {
                        Trace.WriteLine("ERROR: IsIOVarModifModifiedByUser=" + item.Key);
                        continue;
                    }

                    // A function value of 0 ("not used") or 1 never counts as a user label. Only
                    // the D1_INPUT10 to D1_INPUT12 mirrors are resynchronised here.
                    if (Convert.ToInt32(this[item.Key].Value) == 0)
                    {
                        //faire cela pour relancé l'affichage de la valeur dans les options
                        switch (item.Key)
                        {
                            case "D1_FCT_MEAS1":
                                // The mirror copies the measure's own current label, whether that
                                // is a default text or one the user typed.
                                this["D1_INPUT10"].Label = this[item.Value.Define].Label;
                                break;
                            case "D1_FCT_MEAS2":
                                this["D1_INPUT11"].Label = this[item.Value.Define].Label;
                                break;
                            case "D1_FCT_MEAS3":
                                this["D1_INPUT12"].Label = this[item.Value.Define].Label;
                                break;
                        }
                        continue;
                    }
                    if (Convert.ToInt32(this[item.Key].Value) == 1)
                    {
                        // Function value 1 forces the fixed label "20mATrans" on the I/O variable
                        // and its mirror.
                        this[item.Value.Define].Label = "20mATrans";
                        switch (item.Key)
                        {
                            case "D1_FCT_MEAS1":
                                this["D1_INPUT10"].Label = this[item.Value.Define].Label;
                                break;
                            case "D1_FCT_MEAS2":
                                this["D1_INPUT11"].Label = this[item.Value.Define].Label;
                                break;
                            case "D1_FCT_MEAS3":
                                this["D1_INPUT12"].Label = this[item.Value.Define].Label;
                                break;
                        }
                        continue;
                    }
                    // For analog measures, the label counts as automatic only when the measure and
                    // its D1_INPUTxx mirror both still equal the function label. Otherwise the
                    // next entry is checked.
                    switch (item.Key)
                    {
                        case "D1_FCT_MEAS1":
                            // Both equalities are required. If the user edited only the D1_INPUT10
                            // mirror, the measure still counts as modified.
                            if (func.Label == this[varModifName].Label && func.Label == this["D1_INPUT10"].Label)
                            {
                                return false;
                            }
                            else
                            {
                                // continue moves on to the next table entry. Because Defines are
                                // unique, no later entry matches, so this path ends in the return
                                // true below.
                                continue;
                            }
                        case "D1_FCT_MEAS2":
                            if (func.Label == this[varModifName].Label && func.Label == this["D1_INPUT11"].Label)
                            {
                                return false;
                            }
                            else
                            {
                                continue;
                            }
                        case "D1_FCT_MEAS3":
                            if (func.Label == this[varModifName].Label && func.Label == this["D1_INPUT12"].Label)
                            {
                                return false;
                            }
                            else
                            {
                                continue;
                            }
                    }

                    // This point is reached only for digital, CANopen and output Defines. Any
                    // exception from the lookups in the try block is caught, and the loop moves to
                    // the next entry.
                    try
                    {
                        // A label equal to the referenced function's label was set automatically,
                        // so it is not reported as a user change.
                        if (func.Label == this[varModifName].Label)
                        {
                            return false;
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            // Also reached for names that are not the Define of any I/O entry, such as T-prefixed
            // names, so SaveVarModif always keeps those as user-modified.
            return true;
        }

        /// <summary>
        /// Translates the English words of a default I/O label for fr, es and it. For example, with
        /// language "es", "Input 3" gives "Entrada 3" and "Relay 1" gives "Rele 1".
        /// </summary>
        private string ChangeLangDefaultLabel(string DefaultLabel)
        {
            // The language is read from LDeviceGensysCompact._lang, not passed in.
            string VersionLang = LDeviceGensysCompact._lang.Lang;
            string languageChange = null;

            switch (VersionLang)
            {
                case "fr":
                    // Only the first matching word is replaced, checked in the order Input,
                    // Output, Relay. Languages other than fr, es and it return the text unchanged.
                    if (DefaultLabel.Contains("Input"))
                    {
                        // Contains and Replace are ordinal and case-sensitive, so a lower-case
                        // "input 3" is left unchanged.
                        languageChange = DefaultLabel.Replace("Input", "Entree");
                        break;
                    }
                    if (DefaultLabel.Contains("Output"))
                    {
                        // For example, "Output 2" gives "Sortie 2", while "CANopen Out 05" is left
                        // alone because it contains none of the three words.
                        languageChange = DefaultLabel.Replace("Output", "Sortie");
                        break;
                    }
                    if (DefaultLabel.Contains("Relay"))
                    {
                        languageChange = DefaultLabel.Replace("Relay", "Relais");
                        break;
                    }
                    break;
                case "es":
                    if (DefaultLabel.Contains("Input"))
                    {
                        languageChange = DefaultLabel.Replace("Input", "Entrada");
                        break;
                    }
                    // For es and it the match requires "Output " with a trailing space, so "Output
                    // 1" matches but a label ending in "Output" does not.
                    if (DefaultLabel.Contains("Output "))
                    {
                        // For example, "Output 4" gives "Salida 4".
                        languageChange = DefaultLabel.Replace("Output", "Salida");
                        break;
                    }
                    if (DefaultLabel.Contains("Relay"))
                    {
                        languageChange = DefaultLabel.Replace("Relay", "Rele");
                        break;
                    }
                    break;
                case "it":
                    if (DefaultLabel.Contains("Input"))
                    {
                        languageChange = DefaultLabel.Replace("Input", "Ingresso");
                        break;
                    }
                    if (DefaultLabel.Contains("Output "))
                    {
                        // The Italian branch maps Output to "Rele", the same word used for Relay.
                        languageChange = DefaultLabel.Replace("Output", "Rele");
                        break;
                    }
                    if (DefaultLabel.Contains("Relay"))
                    {
                        languageChange = DefaultLabel.Replace("Relay", "Rele");
                        break;
                    }
                    break;
                default:
                    break;
            }

            if(languageChange == null)
            {
                return DefaultLabel;
            }
            return languageChange;
        }

        /// <summary>
        /// Resets every automatic I/O label (and its analog mirror) to the label of the function it
        /// currently points to.
        /// </summary>
        public void RestoreVarModif()
        {
            // Built once per call. For each flagged name, the whole merged table is walked to find
            // the entry whose Define matches.
            Dictionary<string, DefineDefaultLabel> FunctionIODictionary = new Dictionary<string, DefineDefaultLabel>();
            FunctionIODictionary = FunctionIODictionary.Concat(DictDInFunctDefinesDefaultLabels).ToDictionary(x => x.Key, x => x.Value);
            FunctionIODictionary = FunctionIODictionary.Concat(DictCANopenInFunctDefinesDefaultLabels).ToDictionary(x => x.Key, x => x.Value);
            FunctionIODictionary = FunctionIODictionary.Concat(DictAnalogInFunctDefinesDefaultLabels).ToDictionary(x => x.Key, x => x.Value);
            FunctionIODictionary = FunctionIODictionary.Concat(DictDOutFunctDefinesDefaultLabels).ToDictionary(x => x.Key, x => x.Value);
            FunctionIODictionary = FunctionIODictionary.Concat(DictCANopenOutFunctDefinesDefaultLabels).ToDictionary(x => x.Key, x => x.Value);

            foreach (var item in _mods)
            {
                // This uses the same selection as SaveVarModif, so both methods agree on which
                // names are candidates.
                if (item.Value.Label == "Y" || item.Key.StartsWith("T"))
                {
                    // Only labels the user did not change are restored from their current
                    // function.
                    if (!_varModifModified.Contains(item.Key))
                    {

                        LVarParameter var = this[item.Key] as LVarParameter;     
                        if (var != null)
                        {
                            foreach (KeyValuePair<string, DefineDefaultLabel> functIOVar in FunctionIODictionary)
                            {
                                // A flagged name that is not an I/O Define, such as a T-prefixed
                                // name, matches no entry and keeps its label.
                                if(var.Name == functIOVar.Value.Define )
                                {
                                    // Values 0 and 1 have fixed labels handled elsewhere. Only
                                    // values that reference another variable by Num are restored
                                    // from that variable's label.
                                    if (Convert.ToInt32(this[functIOVar.Key].Value) !=0 && Convert.ToInt32(this[functIOVar.Key].Value) != 1)
                                    {                           
                                    LVarParameter FunctionCurrentValue = new LVarParameter();
                                    // For example, D1_OUTPUT2_FUNCTION holding 2345 and a variable
                                    // with Num "2345" labelled "Oil temp" give D1_OUTPUT2 the
                                    // label "Oil temp".
                                    FunctionCurrentValue = GetVarByNum(Convert.ToString(this[functIOVar.Key].Value)) as LVarParameter;
                                    if (FunctionCurrentValue == null)
                                    {
                                            // cela peut arriver lorsqu'une fonction bloquante est actuellement actif et que l'on charge un fichier. 
                                        continue;
                                    }   
                                    // Only labels change here. The selector value and the option
                                    // lists stay as they are.
                                    var.Label = FunctionCurrentValue.Label;

                                    switch (functIOVar.Key)
                                    {
                                        case "D1_FCT_MEAS1":
                                            this["D1_INPUT10"].Label = FunctionCurrentValue.Label;
                                            break;
                                        case "D1_FCT_MEAS2":
                                            this["D1_INPUT11"].Label = FunctionCurrentValue.Label;
                                            break;
                                        case "D1_FCT_MEAS3":
                                            this["D1_INPUT12"].Label = FunctionCurrentValue.Label;
                                            break;
                                    }
                                }
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Rebuilds the labels of the digital inputs and of the outputs and relays from their
        /// current selector values. A value of 0 gives the stored English default, and any other
        /// value gives the label of the variable with that Num. CANopen and analog entries are not
        /// covered.
        /// </summary>
        private void InitInputOutputsLabels()
        {
            foreach (string item in DictDInFunctDefinesDefaultLabels.Keys)
            {
                // Int16 conversion throws for values outside -32768..32767. Value 0 means "not
                // used" and gets the default label.
                if (Convert.ToInt16(_vars[item].Value) == 0 /*not used*/)
                {
                    // _vars is indexed directly here, so every selector and Define must exist, or
                    // KeyNotFoundException is thrown.
                    _vars[DictDInFunctDefinesDefaultLabels[item].Define].Label = DictDInFunctDefinesDefaultLabels[item].DefaultLabel;
                }
                else
                {
                    LVarParameter Function = GetVarByNum(_vars[item].Value.ToString()) as LVarParameter;
                    // A function value that matches no variable Num leaves the current label
                    // unchanged.
                    if (Function != null)
                    {
                        _vars[DictDInFunctDefinesDefaultLabels[item].Define].Label = Function.Label;
                    }
                }
            }
            // Outputs here are the six digital outputs and the two relays. CANopen outputs have
            // their own table and are not relabelled.
            foreach (string item in DictDOutFunctDefinesDefaultLabels.Keys)
            {
                if (Convert.ToInt16(_vars[item].Value) == 0 /*not used*/)
                {
                    _vars[DictDOutFunctDefinesDefaultLabels[item].Define].Label = DictDOutFunctDefinesDefaultLabels[item].DefaultLabel;
                }
                else
                {
                    LVarParameter Function = GetVarByNum(_vars[item].Value.ToString()) as LVarParameter;
                    if (Function != null)
                    {
                        _vars[DictDOutFunctDefinesDefaultLabels[item].Define].Label = Function.Label;
                    }
                }
            }
        }

        private void InitEasyFlexLines()
        {
            // Appends EasyFlexNbLine (50) lines, each kept in its line's variables. A second call
            // would append another 50.
            for (int i = 0; i < EasyFlexNbLine; i++)
            {
                EasyFlexLine EasyFlexCurrent = new EasyFlexLine(this, i + 1);
                // Lines are only created here. Each line reads and writes its fields through this
                // object's indexer on every access, so after ChangeDataListToRightProduct it works
                // on the new table.
                EasyFlexLines.Add(EasyFlexCurrent);
            }
        }

        /// <summary>
        /// Enables the load/unload timing, priority and balancing settings according to
        /// D1_LOAD_UNLOAD_MODE, then overrides the mode itself from D1_GPID_MODE. For example, mode
        /// 3 enables the four load/unload timers and levels plus D1_PRIORITY_NUMBER.
        /// </summary>
        public void MAJLoadUnloadMode()
        {
            // Mode values outside 0..5 leave the enable states unchanged.
            switch(GetUInt16Value("D1_LOAD_UNLOAD_MODE"))
            {
                // Mode 0 disables all seven dependent settings.
                case 0:
                    IsEnabledVarParameter("D1_TPS_AVANT_LOAD", false);
                    IsEnabledVarParameter("D1_LV_LOAD", false);
                    IsEnabledVarParameter("D1_TPS_AVANT_UNLOAD", false);
                    IsEnabledVarParameter("D1_LV_UNLOAD", false);
                    IsEnabledVarParameter("D1_PRIORITY_NUMBER", false);
                    IsEnabledVarParameter("D1_BALANCE_DELTA_HOURS", false);
                    IsEnabledVarParameter("D1_GEN_AUX_LSB_HOUR", false);
                    break;
                // Modes 1 and 2 give the same states: the four load/unload settings on and the
                // other three off.
                case 1:
                case 2:
                    IsEnabledVarParameter("D1_TPS_AVANT_LOAD", true);
                    IsEnabledVarParameter("D1_LV_LOAD", true);
                    IsEnabledVarParameter("D1_TPS_AVANT_UNLOAD", true);
                    IsEnabledVarParameter("D1_LV_UNLOAD", true);
                    IsEnabledVarParameter("D1_PRIORITY_NUMBER", false);
                    IsEnabledVarParameter("D1_BALANCE_DELTA_HOURS", false);
                    IsEnabledVarParameter("D1_GEN_AUX_LSB_HOUR", false);
                    break;
                // Mode 3 adds the priority number to the four load/unload settings.
                case 3:
                    IsEnabledVarParameter("D1_TPS_AVANT_LOAD", true);
                    IsEnabledVarParameter("D1_LV_LOAD", true);
                    IsEnabledVarParameter("D1_TPS_AVANT_UNLOAD", true);
                    IsEnabledVarParameter("D1_LV_UNLOAD", true);
                    IsEnabledVarParameter("D1_PRIORITY_NUMBER", true);
                    IsEnabledVarParameter("D1_BALANCE_DELTA_HOURS", false);
                    IsEnabledVarParameter("D1_GEN_AUX_LSB_HOUR", false);
                    break;
                // Mode 4 enables the hour delta in place of the priority number.
                case 4:
                    IsEnabledVarParameter("D1_TPS_AVANT_LOAD", true);
                    IsEnabledVarParameter("D1_LV_LOAD", true);
                    IsEnabledVarParameter("D1_TPS_AVANT_UNLOAD", true);
                    IsEnabledVarParameter("D1_LV_UNLOAD", true);
                    IsEnabledVarParameter("D1_PRIORITY_NUMBER", false);
                    IsEnabledVarParameter("D1_BALANCE_DELTA_HOURS", true);
                    IsEnabledVarParameter("D1_GEN_AUX_LSB_HOUR", false);
                    break;
                // Mode 5 adds D1_GEN_AUX_LSB_HOUR on top of mode 4.
                case 5:
                    IsEnabledVarParameter("D1_TPS_AVANT_LOAD", true);
                    IsEnabledVarParameter("D1_LV_LOAD", true);
                    IsEnabledVarParameter("D1_TPS_AVANT_UNLOAD", true);
                    IsEnabledVarParameter("D1_LV_UNLOAD", true);
                    IsEnabledVarParameter("D1_PRIORITY_NUMBER", false);
                    IsEnabledVarParameter("D1_BALANCE_DELTA_HOURS", true);
                    IsEnabledVarParameter("D1_GEN_AUX_LSB_HOUR", true);
                    break;
            }

            // The switch above has already applied the enable states for the previous load/unload
            // mode. In GPID mode the mode is then forced to 0 and locked, and the kW, PF and
            // high-limit setpoints are enabled instead.
            if (GetUInt16Value("D1_GPID_MODE") == 1) //if GPID mode
            {
                // The mode is forced to 0 after the switch has run. The dependents therefore keep
                // the previous mode's states until the next call, when mode 0 disables them.
                LVarParameter VarLoadUnload = this["D1_LOAD_UNLOAD_MODE"] as LVarParameter; 
                VarLoadUnload.Value = 0;
                IsEnabledVarParameter("D1_LOAD_UNLOAD_MODE", false);
                IsEnabledVarParameter("D1_GEN_KW_SETPOINT1", true);
                IsEnabledVarParameter("D1_PF_SETPOINT", true);
                IsEnabledVarParameter("D1_GEN_HIGH_LIM", true);
            }
            else
            {
                // Outside GPID mode (any value but 1), the load/unload mode stays editable and the
                // three GPID setpoints are locked.
                IsEnabledVarParameter("D1_LOAD_UNLOAD_MODE", true);
                IsEnabledVarParameter("D1_GEN_KW_SETPOINT1", false);
                IsEnabledVarParameter("D1_PF_SETPOINT", false);
                IsEnabledVarParameter("D1_GEN_HIGH_LIM", false);
            }
        }

        /// <summary>
        /// A group count of 1 disables every parallel-operation setting. Any other value, 0
        /// included, enables them.
        /// </summary>
        public void MAJNbGroup( bool MAJOnCurrentPageOnly)
        {
            // For example, D1_NB_GROUP 1 sets dead-bus mode to 1 and locks it. With
            // MAJOnCurrentPageOnly false, it also sets the load/unload mode to 0 and disables
            // every listed parallel setting. D1_NB_GROUP 4 enables all of them and leaves dead-bus
            // mode at its current value.
            Boolean isMAJEnabled = true;
            int intNbGroup =  GetUInt16Value("D1_NB_GROUP");
            switch (intNbGroup)
            {
                case 1:
                    isMAJEnabled = false;
                    break;
                default:
                    isMAJEnabled = true;
                    break;
            }

            if ( !isMAJEnabled)
            {
                // With a single group, dead-bus mode is forced to 1 and locked.
                SetDoubleValue("D1_DEADBUS_MODE",1);
            }

            // Dead-bus mode is updated on every call, including a refresh of the current page
            // only.
            IsEnabledVarParameter("D1_DEADBUS_MODE", isMAJEnabled);
            // When only the current page is refreshed, dependent settings and option lists on
            // other pages are left as they are.
            if ( ! MAJOnCurrentPageOnly)
            {
               if ( !isMAJEnabled)
               {
                    // The mode is set to 0 before MAJLoadUnloadMode runs, so the switch there
                    // applies the mode-0 states.
                    SetDoubleValue("D1_LOAD_UNLOAD_MODE",0);
               }
                // The mode's enable state is set before MAJLoadUnloadMode, which sets it again
                // from D1_GPID_MODE. The final state is the one that call leaves.
                IsEnabledVarParameter("D1_LOAD_UNLOAD_MODE",isMAJEnabled);
                MAJLoadUnloadMode();
                IsEnabledVarParameter("D1_LOAD_RAMP",isMAJEnabled);
                IsEnabledVarParameter("D1_UNLOAD_RAMP",isMAJEnabled);
                IsEnabledVarParameter("D1_VOLTAGE_MATCH_WIN", isMAJEnabled);
                IsEnabledVarParameter("D1_FREQ_MATCH_WIN", isMAJEnabled);
                IsEnabledVarParameter("D1_PHASE_MATCH_WIN", isMAJEnabled);
                IsEnabledVarParameter("D1_TPS_ECHEC_SYNC", isMAJEnabled);
                IsEnabledVarParameter("D1_CT_NON_MAINS_PARALLEL", isMAJEnabled);

                IsEnabledVarParameter("D1_SPEED_DROOP_G", isMAJEnabled);
                IsEnabledVarParameter("D1_VOLT_DROOP_G", isMAJEnabled);
                IsEnabledVarParameter("D1_UNEVEN_KW_THRESHOLD", isMAJEnabled);
                IsEnabledVarParameter("D1_UNEVEN_KW_DELAY", isMAJEnabled);
                IsEnabledVarParameter("D1_UNEVEN_KW_CTRL", isMAJEnabled);
                IsEnabledVarParameter("D1_UNEVEN_KVAR_THRESHOLD", isMAJEnabled);
                IsEnabledVarParameter("D1_UNEVEN_KVAR_DELAY", isMAJEnabled);
                IsEnabledVarParameter("D1_UNEVEN_KVAR_CTRL", isMAJEnabled);


                // The third argument is the same flag used for the settings above: true when more
                // than one group is configured.
                Constant.DisableItemOption("EngineProtect", "6", isMAJEnabled);
                Constant.DisableItemOption("EngineProtect", "7", isMAJEnabled);
                Constant.DisableItemOption("CTJ1939", "6", isMAJEnabled);
                Constant.DisableItemOption("CTJ1939", "7", isMAJEnabled);
                Constant.DisableItemOption("IsolProdCAN1", "6", isMAJEnabled);
                Constant.DisableItemOption("IsolProdCAN1", "7", isMAJEnabled);
                // Items are identified by option name and by item value as text. The same two
                // values are also flagged in the analog input option just below.
                Constant.DisableItemOption("PRIMEInputFunctions", "4528", isMAJEnabled);
                Constant.DisableItemOption("PRIMEInputFunctions", "4529", isMAJEnabled);

                /////////////Option Set - inputs
                Constant.DisableItemOption("PRIMEAnalogInputFunctions", "4528", isMAJEnabled);
                Constant.DisableItemOption("PRIMEAnalogInputFunctions", "4529", isMAJEnabled);


                ////////////////Option set - outputs
                Constant.DisableItemOption("PRIMEOutputFunctions", "4661", isMAJEnabled);
                Constant.DisableItemOption("PRIMEOutputFunctions", "4662", isMAJEnabled);
                Constant.DisableItemOption("PRIMEOutputFunctions", "600", isMAJEnabled);
            }
        }

        public void MAJEngineType()
        {
            bool isEnabled = true;

            // Values other than 0 and 1 leave the ignition and gas timers enabled.
            switch (GetUInt16Value("D1_ENGINE_TYPE"))
            {
                case 0:
                    isEnabled = false;
                    break;
                case 1:
                    isEnabled = true;
                    break;
            }
            // The three ignition and gas timers always share one state.
            IsEnabledVarParameter("D1_TPS_IGNITION_ON", isEnabled);
            IsEnabledVarParameter("D1_TPS_GAS_ON", isEnabled);
            IsEnabledVarParameter("D1_TPS_IGNITION_OFF", isEnabled);
        }

        /// <summary>
        /// Enables the remote start timer when any digital, analog or CANopen input is assigned the
        /// remote-start-with-timer function, or when test mode is 2.
        /// </summary>
        public void MAJRemoteStartTimer()
        {
            // Scans the 9 digital, 3 analog and 32 CANopen selectors. Each loop stops at its first
            // match, but the later loops still run. Only the Num of D1_REMOTE_START_WITH_TIMER is
            // used, and that variable must exist.
            bool isActive = false;
            var varRemoteStartTimerNum = this["D1_REMOTE_START_WITH_TIMER"] as LVarParameter;

            foreach (string inputFunctionVar in ListDigitalInputsFunctions)
            {
                // Input function values are compared as decimal text with the Num of
                // D1_REMOTE_START_WITH_TIMER. For example, a value of 42 matches Num "42" but not
                // "042".
                if (GetUInt16Value(inputFunctionVar).ToString().Equals(varRemoteStartTimerNum.Num))
                {
                    isActive = true;
                    break;
                }
            }
            foreach (string inputFunctionVar in ListAnalogInputsFunctions)
            {
                if (GetUInt16Value(inputFunctionVar).ToString().Equals(varRemoteStartTimerNum.Num))
                {
                    isActive = true;
                    break;
                }
            }

            foreach (string inputFunctionVar in ListCANOpenInputsFunctions)
            {
                if (GetUInt16Value(inputFunctionVar).ToString().Equals(varRemoteStartTimerNum.Num))
                {
                    isActive = true;
                    break;
                }
            }
            // Test mode 2 also needs the remote start timer, whatever the inputs are set to.
            if (GetUInt16Value("D1_TEST_MODE") == 2)
            {
                isActive = true;
            }

            // The timer is disabled only when no selector matches and the test mode is not 2.
            IsEnabledVarParameter("D1_TMR_REMOTE_START", isActive);
        }

        /// <summary>
        /// Any nonzero D1_ENABLE_TIMER_TEST, for example 1 or 2, enables the test configuration; 0
        /// disables it.
        /// </summary>
        public void MAJTestModeTimer()
        {
            bool isMAJEnabled = true;
            if (GetUInt16Value("D1_ENABLE_TIMER_TEST") == 0)
            {
                isMAJEnabled = false;
            }
            IsEnabledVarParameter("D1_TIMER_TEST_CONFIG", isMAJEnabled);
        }


        public void MAJAnalogInputMode()
        {
            // Channel n's five threshold, delay and mode settings follow D1_ENABLE_DO_ANALOGn: 0
            // disables them and any other value enables them.
            Boolean isMAJEnabled = true;
            if (GetUInt16Value("D1_ENABLE_DO_ANALOG1") == 0)
            {
                isMAJEnabled = false;
            }
            IsEnabledVarParameter("D1_ANALOG1_LO_LVL", isMAJEnabled);
            IsEnabledVarParameter("D1_ANALOG1_TM_LO_LVL", isMAJEnabled);
            IsEnabledVarParameter("D1_ANALOG1_HI_LVL", isMAJEnabled);
            IsEnabledVarParameter("D1_ANALOG1_TM_HI_LVL", isMAJEnabled);
            IsEnabledVarParameter("D1_ANALOG1_MODE", isMAJEnabled);

            // The flag is recomputed for each analog channel, so channel 2 and 3 do not inherit
            // channel 1's state.
            if (GetUInt16Value("D1_ENABLE_DO_ANALOG2") == 0)
            {
                isMAJEnabled = false;
            }
            else
            {
                isMAJEnabled = true;
            }
            IsEnabledVarParameter("D1_ANALOG2_LO_LVL", isMAJEnabled);
            IsEnabledVarParameter("D1_ANALOG2_TM_LO_LVL", isMAJEnabled);
            IsEnabledVarParameter("D1_ANALOG2_HI_LVL", isMAJEnabled);
            IsEnabledVarParameter("D1_ANALOG2_TM_HI_LVL", isMAJEnabled);
            IsEnabledVarParameter("D1_ANALOG2_MODE", isMAJEnabled);


            if (GetUInt16Value("D1_ENABLE_DO_ANALOG3") == 0)
            {
                isMAJEnabled = false;
            }
            else
            {
                isMAJEnabled = true;
            }
            IsEnabledVarParameter("D1_ANALOG3_LO_LVL", isMAJEnabled);
            IsEnabledVarParameter("D1_ANALOG3_TM_LO_LVL", isMAJEnabled);
            IsEnabledVarParameter("D1_ANALOG3_HI_LVL", isMAJEnabled);
            IsEnabledVarParameter("D1_ANALOG3_TM_HI_LVL", isMAJEnabled);
            IsEnabledVarParameter("D1_ANALOG3_MODE", isMAJEnabled);


        }
        /// <summary>
        /// For example, D1_ENABLE_DO_ON_DI3 = 0 disables D1_TIMER_DO_ON_DI3 and D1_MODE_DO_ON_DI3.
        /// The names are built with the index unpadded, from 1 to 8.
        /// </summary>
        public void MAJDigiInToDigiOut()
        {
            // Covers digital inputs 1 to 8. The timer and mode of each are enabled only while its
            // enable flag is nonzero.
            for (int i = 1; i <= 8; i++)
            {
                Boolean isMAJEnabled = true;
                if (GetUInt16Value("D1_ENABLE_DO_ON_DI" + Convert.ToString(i)) == 0)
                {
                    isMAJEnabled = false;
                }
                else
                {
                    isMAJEnabled = true;
                }
                IsEnabledVarParameter("D1_TIMER_DO_ON_DI" + Convert.ToString(i), isMAJEnabled);
                IsEnabledVarParameter("D1_MODE_DO_ON_DI" + Convert.ToString(i), isMAJEnabled);
            }
        }

        /// <summary>
        /// index is appended as text, for example "3" gives D1_ALTERNATIVE_SELECTION_VAR_NUM_3. A
        /// value of 0 disables the matching VAL1, VAL2 and DI settings.
        /// </summary>
        public void MAJALternativeSelection(string index)
        {
            Boolean isMAJEnabled = true;
            // index is used exactly as given, so "03" would look up
            // D1_ALTERNATIVE_SELECTION_VAR_NUM_03 and not the _3 name.
            string EnableVar = "D1_ALTERNATIVE_SELECTION_VAR_NUM_" + index;
            if (GetUInt16Value(EnableVar) == 0)
            {
                isMAJEnabled = false;
            }
            else
            {
                isMAJEnabled = true;
            }
            IsEnabledVarParameter("D1_ALTERNATIVE_SELECTION_VAL1_" + index, isMAJEnabled);
            IsEnabledVarParameter("D1_ALTERNATIVE_SELECTION_VAL2_" + index, isMAJEnabled);
            IsEnabledVarParameter("D1_ALTERNATIVE_SELECTION_NUM_DI_" + index, isMAJEnabled);
            IsEnabledVarParameter("D1_ALTERNATIVE_SELECTION_NUM_DI_" + index, isMAJEnabled);
        }

        public void MAJAllALternativeSelection()
        {
            // Covers selections 1 to 16. Every numbered variable must exist, or
            // IsEnabledVarParameter throws.
            for (int i = 1; i <= 16; i++)
            {
                Boolean isMAJEnabled = true;
                // Applies the same rule as MAJALternativeSelection to each index, with i appended
                // unpadded.
                string EnableVar = "D1_ALTERNATIVE_SELECTION_VAR_NUM_" + i;
                if (GetUInt16Value(EnableVar) == 0)
                {
                    isMAJEnabled = false;
                }
                else
                {
                    isMAJEnabled = true;
                }
                IsEnabledVarParameter("D1_ALTERNATIVE_SELECTION_VAL1_" + i, isMAJEnabled);
                IsEnabledVarParameter("D1_ALTERNATIVE_SELECTION_VAL2_" + i, isMAJEnabled);
                IsEnabledVarParameter("D1_ALTERNATIVE_SELECTION_NUM_DI_" + i, isMAJEnabled);
                IsEnabledVarParameter("D1_ALTERNATIVE_SELECTION_NUM_DI_" + i, isMAJEnabled);
            }
        }

        /// <summary>
        /// Any nonzero D1_SYNCHRO_DYN_STATIC enables both excitation settings, and 0 disables them.
        /// </summary>
        public void MAJCheckBeforeStart()
        {
            Boolean isMAJEnabled = true;
            if (GetUInt16Value("D1_SYNCHRO_DYN_STATIC") == 0)
            {
                isMAJEnabled = false;
            }
            IsEnabledVarParameter("D1_EXCIT_SPEED", isMAJEnabled);
            IsEnabledVarParameter("D1_EXCIT_VOLT", isMAJEnabled);
        }
        public void MAJTimerFailToStart()
        {
            Boolean isMAJEnabled = false;
            // Only external start value 1 enables the fail-to-start timer.
            if (GetUInt16Value("D1_EXTERNAL_START") == 1)
            {
                isMAJEnabled = true;
            }
            IsEnabledVarParameter("D1_TM_FAIL_TO_START", isMAJEnabled);
            IsEnabledVarParameter("D1_TM_FAIL_TO_START", isMAJEnabled);
        }
        /// <summary>
        /// Each call passes the option name, the item value as text and a flag computed from
        /// current values. How that flag is applied to the item is up to DisableItemOption.
        /// </summary>
        public void MAJComFaultOutputList()
        {
            // DataCAN2 is reused for the second setting, and both names must exist in the table.
            LVarParameter DataCAN2 = this["D1_MOD_ID_01"] as LVarParameter;
            // The third argument is true when the related setting is nonzero. The same item is
            // updated in both the PRIME and MAINS output lists.
            Constant.DisableItemOption("PRIMEOutputFunctions", "4750", Convert.ToInt32(DataCAN2.Value) != 0);
            Constant.DisableItemOption("MAINSOutputFunctions", "4750", Convert.ToInt32(DataCAN2.Value) != 0);

            DataCAN2 = this["D1_J1939_ENGINE_MODEL"] as LVarParameter;
            Constant.DisableItemOption("PRIMEOutputFunctions", "650", Convert.ToInt32(DataCAN2.Value) != 0);
            Constant.DisableItemOption("MAINSOutputFunctions", "650", Convert.ToInt32(DataCAN2.Value) != 0);
        }
        /// <summary>
        /// For example, D1_CT_OVERSPEED_ENGINE 0 and D1_CT2_OVERSPEED_ENGINE 2 give true for item
        /// 4200, while both at 0 give false. The same flag goes to the PRIME and MAINS output
        /// options.
        /// </summary>
        public void MAJEngineSpeedProtOutputList()
        {
            LVarParameter DataMissing = this["D1_CT_OVERSPEED_ENGINE"] as LVarParameter;
            LVarParameter DataMissing2 = this["D1_CT2_OVERSPEED_ENGINE"] as LVarParameter;
            // The item follows either of the two control settings: it is flagged when at least one
            // of them is nonzero.
            Constant.DisableItemOption("PRIMEOutputFunctions", "4200", (Convert.ToInt32(DataMissing.Value) != 0 || Convert.ToInt32(DataMissing2.Value) != 0));
            Constant.DisableItemOption("MAINSOutputFunctions", "4200", (Convert.ToInt32(DataMissing.Value) != 0 || Convert.ToInt32(DataMissing2.Value) != 0));


            DataMissing = this["D1_CT_UNDERSPEED_ENGINE"] as LVarParameter;
            DataMissing2 = this["D1_CT2_UNDERSPEED_ENGINE"] as LVarParameter;
            Constant.DisableItemOption("PRIMEOutputFunctions", "4201", (Convert.ToInt32(DataMissing.Value) != 0 || Convert.ToInt32(DataMissing2.Value) != 0));
            Constant.DisableItemOption("MAINSOutputFunctions", "4201", (Convert.ToInt32(DataMissing.Value) != 0 || Convert.ToInt32(DataMissing2.Value) != 0));
        }

        /// <summary>
        /// Same pair rule: the water-temperature pair sets item 4205 and the oil-pressure pair sets
        /// item 4204, in both output options.
        /// </summary>
        public void MAJEngineWaterOilProtOutputList()
        {
            LVarParameter MissingData = this["D1_CT_MAX_WATER_TEMP"] as LVarParameter;
            LVarParameter MissingData2 = this["D1_CT2_MAX_WATER_TEMP"] as LVarParameter;
            Constant.DisableItemOption("PRIMEOutputFunctions", "4205", (Convert.ToInt32(MissingData.Value) != 0 || Convert.ToInt32(MissingData2.Value) != 0));
            Constant.DisableItemOption("MAINSOutputFunctions", "4205", (Convert.ToInt32(MissingData.Value) != 0 || Convert.ToInt32(MissingData2.Value) != 0));

            MissingData = this["D1_CT_MIN_OIL_PRESS"] as LVarParameter;
            MissingData2 = this["D1_CT2_MIN_OIL_PRESS"] as LVarParameter;
            Constant.DisableItemOption("PRIMEOutputFunctions", "4204", (Convert.ToInt32(MissingData.Value) != 0 || Convert.ToInt32(MissingData2.Value) != 0));
            Constant.DisableItemOption("MAINSOutputFunctions", "4204", (Convert.ToInt32(MissingData.Value) != 0 || Convert.ToInt32(MissingData2.Value) != 0));
        }

        /// <summary>
        /// The maximum battery pair drives item 4203 and the minimum pair drives item 4202, in both
        /// output options.
        /// </summary>
        public void MAJEngineBatteryProtOutputList()
        {
            LVarParameter MissingData = this["D1_CT_MAX_VBATT"] as LVarParameter;
            LVarParameter MissingData2 = this["D1_CT2_MAX_VBATT"] as LVarParameter;
            Constant.DisableItemOption("PRIMEOutputFunctions", "4203", (Convert.ToInt32(MissingData.Value) != 0 || Convert.ToInt32(MissingData2.Value) != 0));
            Constant.DisableItemOption("MAINSOutputFunctions", "4203", (Convert.ToInt32(MissingData.Value) != 0 || Convert.ToInt32(MissingData2.Value) != 0));

            MissingData = this["D1_CT_MIN_VBATT"] as LVarParameter;
            MissingData2 = this["D1_CT2_MIN_VBATT"] as LVarParameter;
            Constant.DisableItemOption("PRIMEOutputFunctions", "4202", (Convert.ToInt32(MissingData.Value) != 0 || Convert.ToInt32(MissingData2.Value) != 0));
            Constant.DisableItemOption("MAINSOutputFunctions", "4202", (Convert.ToInt32(MissingData.Value) != 0 || Convert.ToInt32(MissingData2.Value) != 0));
        }

        /// <summary>
        /// Each analog measure n has its own pair, D1_CT_MEASn and D1_CT2_MEASn. Measures 1 to 3
        /// drive items 4206 to 4208 in order.
        /// </summary>
        public void MAJEngineAnaInProtOutputList()
        {
            LVarParameter MissingData = this["D1_CT_MEAS1"] as LVarParameter;
            LVarParameter MissingData2 = this["D1_CT2_MEAS1"] as LVarParameter;
            Constant.DisableItemOption("PRIMEOutputFunctions", "4206", (Convert.ToInt32(MissingData.Value) != 0 || Convert.ToInt32(MissingData2.Value) != 0));
            Constant.DisableItemOption("MAINSOutputFunctions", "4206", (Convert.ToInt32(MissingData.Value) != 0 || Convert.ToInt32(MissingData2.Value) != 0));

            MissingData = this["D1_CT_MEAS2"] as LVarParameter;
            MissingData2 = this["D1_CT2_MEAS2"] as LVarParameter;
            Constant.DisableItemOption("PRIMEOutputFunctions", "4207", (Convert.ToInt32(MissingData.Value) != 0 || Convert.ToInt32(MissingData2.Value) != 0));
            Constant.DisableItemOption("MAINSOutputFunctions", "4207", (Convert.ToInt32(MissingData.Value) != 0 || Convert.ToInt32(MissingData2.Value) != 0));

            MissingData = this["D1_CT_MEAS3"] as LVarParameter;
            MissingData2 = this["D1_CT2_MEAS3"] as LVarParameter;
            Constant.DisableItemOption("PRIMEOutputFunctions", "4208", (Convert.ToInt32(MissingData.Value) != 0 || Convert.ToInt32(MissingData2.Value) != 0));
            Constant.DisableItemOption("MAINSOutputFunctions", "4208", (Convert.ToInt32(MissingData.Value) != 0 || Convert.ToInt32(MissingData2.Value) != 0));
        }

        /// <summary>
        /// The overspeed pair drives item 4250 and the underspeed pair drives item 4251.
        /// </summary>
        public void MAJGeneratorFrequencyProtOutputList()
        {
            LVarParameter MissingData = this["D1_GEN_CT_OVERSPEED"] as LVarParameter;
            LVarParameter MissingData2 = this["D1_GEN_CT2_OVERSPEED"] as LVarParameter;

            Constant.DisableItemOption("PRIMEOutputFunctions", "4250", (Convert.ToInt32(MissingData.Value) != 0 || Convert.ToInt32(MissingData2.Value) != 0));
            Constant.DisableItemOption("MAINSOutputFunctions", "4250", (Convert.ToInt32(MissingData.Value) != 0 || Convert.ToInt32(MissingData2.Value) != 0));

            MissingData = this["D1_GEN_CT_UNDERSPEED"] as LVarParameter;
            MissingData2 = this["D1_GEN_CT2_UNDERSPEED"] as LVarParameter;
            Constant.DisableItemOption("PRIMEOutputFunctions", "4251", (Convert.ToInt32(MissingData.Value) != 0 || Convert.ToInt32(MissingData2.Value) != 0));
            Constant.DisableItemOption("MAINSOutputFunctions", "4251", (Convert.ToInt32(MissingData.Value) != 0 || Convert.ToInt32(MissingData2.Value) != 0));
        }

        /// <summary>
        /// The overvoltage pair drives item 4252 and the undervoltage pair drives item 4253.
        /// </summary>
        public void MAJGeneratorVoltageProtOutputList()
        {
            LVarParameter MissingData = this["D1_GEN_CT_OVERVOLT"] as LVarParameter;
            LVarParameter MissingData2 = this["D1_GEN_CT2_OVERVOLT"] as LVarParameter;
            Constant.DisableItemOption("PRIMEOutputFunctions", "4252", (Convert.ToInt32(MissingData.Value) != 0 || Convert.ToInt32(MissingData2.Value) != 0));
            Constant.DisableItemOption("MAINSOutputFunctions", "4252", (Convert.ToInt32(MissingData.Value) != 0 || Convert.ToInt32(MissingData2.Value) != 0));

            MissingData = this["D1_GEN_CT_UNDERVOLT"] as LVarParameter;
            MissingData2 = this["D1_GEN_CT2_UNDERVOLT"] as LVarParameter;
            Constant.DisableItemOption("PRIMEOutputFunctions", "4253", (Convert.ToInt32(MissingData.Value) != 0 || Convert.ToInt32(MissingData2.Value) != 0));
            Constant.DisableItemOption("MAINSOutputFunctions", "4253", (Convert.ToInt32(MissingData.Value) != 0 || Convert.ToInt32(MissingData2.Value) != 0));
        }

        /// <summary>
        /// The maximum current pair drives item 4260 and the maximum neutral current pair drives
        /// item 4261.
        /// </summary>
        public void MAJGeneratorCurrentProtOutputList()
        {
            LVarParameter MissingData = this["D1_GEN_CT_MAX_I"] as LVarParameter;
            LVarParameter MissingData2 = this["D1_GEN_CT2_MAX_I"] as LVarParameter;
            Constant.DisableItemOption("PRIMEOutputFunctions", "4260", (Convert.ToInt32(MissingData.Value) != 0 || Convert.ToInt32(MissingData2.Value) != 0));
            Constant.DisableItemOption("MAINSOutputFunctions", "4260", (Convert.ToInt32(MissingData.Value) != 0 || Convert.ToInt32(MissingData2.Value) != 0));

            MissingData = this["D1_GEN_CT_MAX_IN"] as LVarParameter;
            MissingData2 = this["D1_GEN_CT2_MAX_IN"] as LVarParameter;
            Constant.DisableItemOption("PRIMEOutputFunctions", "4261", (Convert.ToInt32(MissingData.Value) != 0 || Convert.ToInt32(MissingData2.Value) != 0));
            Constant.DisableItemOption("MAINSOutputFunctions", "4261", (Convert.ToInt32(MissingData.Value) != 0 || Convert.ToInt32(MissingData2.Value) != 0));
        }

        /// <summary>
        /// The reverse kW pair drives item 4256 and the reverse kvar pair drives item 4259.
        /// </summary>
        public void MAJGeneratorReversePowerProtOutputList()
        {
            LVarParameter MissingData = this["D1_GEN_CT_REVKW"] as LVarParameter;
            LVarParameter MissingData2 = this["D1_GEN_CT2_REVKW"] as LVarParameter;
            Constant.DisableItemOption("PRIMEOutputFunctions", "4256", (Convert.ToInt32(MissingData.Value) != 0 || Convert.ToInt32(MissingData2.Value) != 0));
            Constant.DisableItemOption("MAINSOutputFunctions", "4256", (Convert.ToInt32(MissingData.Value) != 0 || Convert.ToInt32(MissingData2.Value) != 0));

            MissingData = this["D1_GEN_CT_REVKVAR"] as LVarParameter;
            MissingData2 = this["D1_GEN_CT2_REVKVAR"] as LVarParameter;
            Constant.DisableItemOption("PRIMEOutputFunctions", "4259", (Convert.ToInt32(MissingData.Value) != 0 || Convert.ToInt32(MissingData2.Value) != 0));
            Constant.DisableItemOption("MAINSOutputFunctions", "4259", (Convert.ToInt32(MissingData.Value) != 0 || Convert.ToInt32(MissingData2.Value) != 0));
        }

        /// <summary>
        /// The maximum kW pair drives item 4255 and the minimum kW pair drives item 4254.
        /// </summary>
        public void MAJGeneratorKwProtOutputList()
        {
            LVarParameter MissingData = this["D1_GEN_CT_MAX_KW"] as LVarParameter;
            LVarParameter MissingData2 = this["D1_GEN_CT2_MAX_KW"] as LVarParameter;
            Constant.DisableItemOption("PRIMEOutputFunctions", "4255", (Convert.ToInt32(MissingData.Value) != 0 || Convert.ToInt32(MissingData2.Value) != 0));
            Constant.DisableItemOption("MAINSOutputFunctions", "4255", (Convert.ToInt32(MissingData.Value) != 0 || Convert.ToInt32(MissingData2.Value) != 0));

            MissingData = this["D1_GEN_CT_MIN_KW"] as LVarParameter;
            MissingData2 = this["D1_GEN_CT2_MIN_KW"] as LVarParameter;
            Constant.DisableItemOption("PRIMEOutputFunctions", "4254", (Convert.ToInt32(MissingData.Value) != 0 || Convert.ToInt32(MissingData2.Value) != 0));
            Constant.DisableItemOption("MAINSOutputFunctions", "4254", (Convert.ToInt32(MissingData.Value) != 0 || Convert.ToInt32(MissingData2.Value) != 0));
        }

        /// <summary>
        /// The maximum kvar pair drives item 4258 and the minimum kvar pair drives item 4257.
        /// </summary>
        public void MAJGeneratorKvarProtOutputList()
        {
            LVarParameter MissingData = this["D1_GEN_CT_MAX_KVAR"] as LVarParameter;
            LVarParameter MissingData2 = this["D1_GEN_CT2_MAX_KVAR"] as LVarParameter;
            Constant.DisableItemOption("PRIMEOutputFunctions", "4258", (Convert.ToInt32(MissingData.Value) != 0 || Convert.ToInt32(MissingData2.Value) != 0));
            Constant.DisableItemOption("MAINSOutputFunctions", "4258", (Convert.ToInt32(MissingData.Value) != 0 || Convert.ToInt32(MissingData2.Value) != 0));

            MissingData = this["D1_GEN_CT_MIN_KVAR"] as LVarParameter;
            MissingData2 = this["D1_GEN_CT2_MIN_KVAR"] as LVarParameter;
            Constant.DisableItemOption("PRIMEOutputFunctions", "4257", (Convert.ToInt32(MissingData.Value) != 0 || Convert.ToInt32(MissingData2.Value) != 0));
            Constant.DisableItemOption("MAINSOutputFunctions", "4257", (Convert.ToInt32(MissingData.Value) != 0 || Convert.ToInt32(MissingData2.Value) != 0));
        }

        /// <summary>
        /// Updates only the PRIME output option. Item 4267 in the MAINS option is set by
        /// MAJEarthFaultProtMainsOutputList, which adds a condition.
        /// </summary>
        public void MAJEarthFaultProtOutputList()
        {
            LVarParameter MissingData = this["D1_GEN_CT_EARTH_FAULT"] as LVarParameter;
            LVarParameter MissingData2 = this["D1_GEN_CT2_EARTH_FAULT"] as LVarParameter;
            Constant.DisableItemOption("PRIMEOutputFunctions", "4267", (Convert.ToInt32(MissingData.Value) != 0 || Convert.ToInt32(MissingData2.Value) != 0));
        }
        public void MAJEarthFaultProtMainsOutputList()
        {
            // For example, an earth-fault pair of 1 and 0 with D1_MAINS_KW_MEAS 0 gives false. The
            // same pair with a nonzero mains measurement gives true.
            LVarParameter MissingData = this["D1_GEN_CT_EARTH_FAULT"] as LVarParameter;
            LVarParameter MissingData2 = this["D1_GEN_CT2_EARTH_FAULT"] as LVarParameter;
            LVarParameter MissingData3 = this["D1_MAINS_KW_MEAS"] as LVarParameter;
            // On the MAINS list, the earth-fault item also requires a nonzero mains kW
            // measurement.
            Constant.DisableItemOption("MAINSOutputFunctions", "4267", ( (Convert.ToInt32(MissingData.Value) != 0  || Convert.ToInt32(MissingData2.Value) != 0)  && Convert.ToInt32(MissingData3.Value) != 0 ) );
        }
         /// <summary>
         /// This uses a single control setting, with no second-level pair, and updates the same
         /// item in both output options.
         /// </summary>
         public void MAJShortCircuitProtOutputList()
        {
            LVarParameter MissingData = this["D1_GEN_CT_SHORT_CIRCUIT"] as LVarParameter;
            Constant.DisableItemOption("PRIMEOutputFunctions", "4262", Convert.ToInt32(MissingData.Value) != 0);
            Constant.DisableItemOption("MAINSOutputFunctions", "4262", Convert.ToInt32(MissingData.Value) != 0);
        }

        public void MAJUnevenLoadSharingProtOutputList()
        {
            // Uneven load-sharing items exist only in the PRIME output list.
            LVarParameter MissingData = this["D1_UNEVEN_KW_CTRL"] as LVarParameter;
            Constant.DisableItemOption("PRIMEOutputFunctions", "4263", Convert.ToInt32(MissingData.Value) != 0);

            MissingData = this["D1_UNEVEN_KVAR_CTRL"] as LVarParameter;
            Constant.DisableItemOption("PRIMEOutputFunctions", "4264", Convert.ToInt32(MissingData.Value) != 0);
        }

        /// <summary>
        /// Seven PRIME output items share one flag, which is true when either the underfrequency or
        /// the maximum kW setting is nonzero. The MAINS option is not touched.
        /// </summary>
        public void MAJLoadSheddingProtOutputList()
        {
            LVarParameter MissingData = this["D1_CT_UNDERFREQ_MAR"] as LVarParameter;
            LVarParameter MissingData2 = this["D1_CT_MAX_KW_MAR"] as LVarParameter;
            Constant.DisableItemOption("PRIMEOutputFunctions", "4108", (Convert.ToInt32(MissingData.Value) != 0 || Convert.ToInt32(MissingData2.Value) != 0));
            Constant.DisableItemOption("PRIMEOutputFunctions", "4689", (Convert.ToInt32(MissingData.Value) != 0 || Convert.ToInt32(MissingData2.Value) != 0));
            Constant.DisableItemOption("PRIMEOutputFunctions", "4690", (Convert.ToInt32(MissingData.Value) != 0 || Convert.ToInt32(MissingData2.Value) != 0));
            Constant.DisableItemOption("PRIMEOutputFunctions", "4691", (Convert.ToInt32(MissingData.Value) != 0 || Convert.ToInt32(MissingData2.Value) != 0));
            Constant.DisableItemOption("PRIMEOutputFunctions", "4692", (Convert.ToInt32(MissingData.Value) != 0 || Convert.ToInt32(MissingData2.Value) != 0));
            Constant.DisableItemOption("PRIMEOutputFunctions", "4693", (Convert.ToInt32(MissingData.Value) != 0 || Convert.ToInt32(MissingData2.Value) != 0));
            Constant.DisableItemOption("PRIMEOutputFunctions", "4694", (Convert.ToInt32(MissingData.Value) != 0 || Convert.ToInt32(MissingData2.Value) != 0));
        }
        /// <summary>
        /// Mains protection items exist only in the MAINS output list.
        /// </summary>
        public void MAJMainsFrequencyProtOutputList()
        {
            // The bus overspeed pair drives item 4300 and the bus underspeed pair drives item
            // 4301.
            LVarParameter MissingData = this["D1_BUS_CT_OVERSPEED"] as LVarParameter;
            LVarParameter MissingData2 = this["D1_BUS_CT2_OVERSPEED"] as LVarParameter;
            Constant.DisableItemOption("MAINSOutputFunctions", "4300", (Convert.ToInt32(MissingData.Value) != 0 || Convert.ToInt32(MissingData2.Value) != 0));

            MissingData = this["D1_BUS_CT_UNDERSPEED"] as LVarParameter;
            MissingData2 = this["D1_BUS_CT2_UNDERSPEED"] as LVarParameter;
            Constant.DisableItemOption("MAINSOutputFunctions", "4301", (Convert.ToInt32(MissingData.Value) != 0 || Convert.ToInt32(MissingData2.Value) != 0));
        }
        /// <summary>
        /// The bus overvoltage pair drives item 4302 and the bus undervoltage pair drives item
        /// 4303.
        /// </summary>
        public void MAJMainsVoltageProtOutputList()
        {
            LVarParameter MissingData = this["D1_BUS_CT_OVERVOLT"] as LVarParameter;
            LVarParameter MissingData2 = this["D1_BUS_CT2_OVERVOLT"] as LVarParameter;
            Constant.DisableItemOption("MAINSOutputFunctions", "4302", (Convert.ToInt32(MissingData.Value) != 0 || Convert.ToInt32(MissingData2.Value) != 0));

            MissingData = this["D1_BUS_CT_UNDERVOLT"] as LVarParameter;
            MissingData2 = this["D1_BUS_CT2_UNDERVOLT"] as LVarParameter;
            Constant.DisableItemOption("MAINSOutputFunctions", "4303", (Convert.ToInt32(MissingData.Value) != 0 || Convert.ToInt32(MissingData2.Value) != 0));
        }
        /// <summary>
        /// The bus reverse kW pair drives item 4306 and the reverse kvar pair drives item 4309.
        /// </summary>
        public void MAJMainsReversePowerProtOutputList()
        {
            LVarParameter MissingData = this["D1_BUS_CT_REVKW"] as LVarParameter;
            LVarParameter MissingData2 = this["D1_BUS_CT2_REVKW"] as LVarParameter;
            Constant.DisableItemOption("MAINSOutputFunctions", "4306", (Convert.ToInt32(MissingData.Value) != 0 || Convert.ToInt32(MissingData2.Value) != 0));

            MissingData = this["D1_BUS_CT_REVKVAR"] as LVarParameter;
            MissingData2 = this["D1_BUS_CT2_REVKVAR"] as LVarParameter;
            Constant.DisableItemOption("MAINSOutputFunctions", "4309", (Convert.ToInt32(MissingData.Value) != 0 || Convert.ToInt32(MissingData2.Value) != 0));
        }
         /// <summary>
         /// The bus maximum kW pair drives item 4305 and the minimum kW pair drives item 4304.
         /// </summary>
         public void MAJMainsKwProtOutputList()
        {
            LVarParameter MissingData = this["D1_BUS_CT_MAX_KW"] as LVarParameter;
            LVarParameter MissingData2 = this["D1_BUS_CT2_MAX_KW"] as LVarParameter;
            Constant.DisableItemOption("MAINSOutputFunctions", "4305", (Convert.ToInt32(MissingData.Value) != 0 || Convert.ToInt32(MissingData2.Value) != 0));

            MissingData = this["D1_BUS_CT_MIN_KW"] as LVarParameter;
            MissingData2 = this["D1_BUS_CT2_MIN_KW"] as LVarParameter;
            Constant.DisableItemOption("MAINSOutputFunctions", "4304", (Convert.ToInt32(MissingData.Value) != 0 || Convert.ToInt32(MissingData2.Value) != 0));
        }

        /// <summary>
        /// The bus maximum kvar pair drives item 4308 and the minimum kvar pair drives item 4307.
        /// </summary>
        public void MAJMainsKvarProtOutputList()
        {
            LVarParameter MissingData = this["D1_BUS_CT_MAX_KVAR"] as LVarParameter;
            LVarParameter MissingData2 = this["D1_BUS_CT2_MAX_KVAR"] as LVarParameter;
            Constant.DisableItemOption("MAINSOutputFunctions", "4308", (Convert.ToInt32(MissingData.Value) != 0 || Convert.ToInt32(MissingData2.Value) != 0));

            MissingData = this["D1_BUS_CT_MIN_KVAR"] as LVarParameter;
            MissingData2 = this["D1_BUS_CT2_MIN_KVAR"] as LVarParameter;
            Constant.DisableItemOption("MAINSOutputFunctions", "4307", (Convert.ToInt32(MissingData.Value) != 0 || Convert.ToInt32(MissingData2.Value) != 0));
        }

        /// <summary>
        /// Two single settings: vector jump drives item 4310 and df/dt drives item 4311.
        /// </summary>
        public void MAJMainsVectorJumpProtOutputList()
        {
            LVarParameter MissingData = this["D1_CT_SAUT_VECT"] as LVarParameter;
            Constant.DisableItemOption("MAINSOutputFunctions", "4310", Convert.ToInt32(MissingData.Value) != 0);

            MissingData = this["D1_CT_DF_DT"] as LVarParameter;
            Constant.DisableItemOption("MAINSOutputFunctions", "4311", Convert.ToInt32(MissingData.Value) != 0);
        }

        /// <summary>
        /// D1_J1939_ENGINE_MODEL is read once and reused, and each of the ten items 652 to 661
        /// pairs it with its own control setting. An engine model of 0 gives false for all ten,
        /// whatever the settings.
        /// </summary>
        public void MAJJ1939ProtOutputList()
        {
            LVarParameter DataMissing = this["D1_J1939_ENGINE_MODEL"] as LVarParameter;
            LVarParameter DataMissing2 = this["D1_J1939_CT_ALARM_HIGH_TEMP"] as LVarParameter;
            // J1939 items need both a nonzero engine model and a nonzero control setting.
            Constant.DisableItemOption("PRIMEOutputFunctions", "652", (Convert.ToInt32(DataMissing.Value) != 0 && Convert.ToInt32(DataMissing2.Value) != 0));
            Constant.DisableItemOption("MAINSOutputFunctions", "652", (Convert.ToInt32(DataMissing.Value) != 0 && Convert.ToInt32(DataMissing2.Value) != 0));

            DataMissing2 = this["D1_J1939_CT_FAULT_HIGH_TEMP"] as LVarParameter;
            Constant.DisableItemOption("PRIMEOutputFunctions", "653", (Convert.ToInt32(DataMissing.Value) != 0 && Convert.ToInt32(DataMissing2.Value) != 0));
            Constant.DisableItemOption("MAINSOutputFunctions", "653", (Convert.ToInt32(DataMissing.Value) != 0 && Convert.ToInt32(DataMissing2.Value) != 0));

            DataMissing2 = this["D1_J1939_CT_ALARM_LOW_OIL_PRESS"] as LVarParameter;
            Constant.DisableItemOption("PRIMEOutputFunctions", "654", (Convert.ToInt32(DataMissing.Value) != 0 && Convert.ToInt32(DataMissing2.Value) != 0));
            Constant.DisableItemOption("MAINSOutputFunctions", "654", (Convert.ToInt32(DataMissing.Value) != 0 && Convert.ToInt32(DataMissing2.Value) != 0));

            DataMissing2 = this["D1_J1939_CT_FAULT_LOW_OIL_PRESS"] as LVarParameter;
            Constant.DisableItemOption("PRIMEOutputFunctions", "655", (Convert.ToInt32(DataMissing.Value) != 0 && Convert.ToInt32(DataMissing2.Value) != 0));
            Constant.DisableItemOption("MAINSOutputFunctions", "655", (Convert.ToInt32(DataMissing.Value) != 0 && Convert.ToInt32(DataMissing2.Value) != 0));

            DataMissing2 = this["D1_J1939_CT_ALARM_OVERSPEED"] as LVarParameter;
            Constant.DisableItemOption("PRIMEOutputFunctions", "656", (Convert.ToInt32(DataMissing.Value) != 0 && Convert.ToInt32(DataMissing2.Value) != 0));
            Constant.DisableItemOption("MAINSOutputFunctions", "656", (Convert.ToInt32(DataMissing.Value) != 0 && Convert.ToInt32(DataMissing2.Value) != 0));

            DataMissing2 = this["D1_J1939_CT_FAULT_OVERSPEED"] as LVarParameter;
            Constant.DisableItemOption("PRIMEOutputFunctions", "657", (Convert.ToInt32(DataMissing.Value) != 0 && Convert.ToInt32(DataMissing2.Value) != 0));
            Constant.DisableItemOption("MAINSOutputFunctions", "657", (Convert.ToInt32(DataMissing.Value) != 0 && Convert.ToInt32(DataMissing2.Value) != 0));

            DataMissing2 = this["D1_J1939_CT_PROTECT"] as LVarParameter;
            Constant.DisableItemOption("PRIMEOutputFunctions", "658", (Convert.ToInt32(DataMissing.Value) != 0 && Convert.ToInt32(DataMissing2.Value) != 0));
            Constant.DisableItemOption("MAINSOutputFunctions", "658", (Convert.ToInt32(DataMissing.Value) != 0 && Convert.ToInt32(DataMissing2.Value) != 0));

            DataMissing2 = this["D1_J1939_CT_AMBER"] as LVarParameter;
            Constant.DisableItemOption("PRIMEOutputFunctions", "659", (Convert.ToInt32(DataMissing.Value) != 0 && Convert.ToInt32(DataMissing2.Value) != 0));
            Constant.DisableItemOption("MAINSOutputFunctions", "659", (Convert.ToInt32(DataMissing.Value) != 0 && Convert.ToInt32(DataMissing2.Value) != 0));

            DataMissing2 = this["D1_J1939_CT_RED"] as LVarParameter;
            Constant.DisableItemOption("PRIMEOutputFunctions", "660", (Convert.ToInt32(DataMissing.Value) != 0 && Convert.ToInt32(DataMissing2.Value) != 0));
            Constant.DisableItemOption("MAINSOutputFunctions", "660", (Convert.ToInt32(DataMissing.Value) != 0 && Convert.ToInt32(DataMissing2.Value) != 0));

            DataMissing2 = this["D1_J1939_CT_MALFUNCTION"] as LVarParameter;
            Constant.DisableItemOption("PRIMEOutputFunctions", "661", (Convert.ToInt32(DataMissing.Value) != 0 && Convert.ToInt32(DataMissing2.Value) != 0));
            Constant.DisableItemOption("MAINSOutputFunctions", "661", (Convert.ToInt32(DataMissing.Value) != 0 && Convert.ToInt32(DataMissing2.Value) != 0));
        }

        /// <summary>
        /// For example, external start 0 with engine type 1 gives true, while external start 1
        /// gives false for any engine type.
        /// </summary>
        public void MAJEngineGasOutputList()
        {
            LVarParameter DataMissing = this["D1_EXTERNAL_START"] as LVarParameter;
            LVarParameter DataMissing2 = this["D1_ENGINE_TYPE"] as LVarParameter;
            // The flag is true only when external start is 0 and engine type is 1.
            Constant.DisableItemOption("PRIMEOutputFunctions", "4707", (Convert.ToInt32(DataMissing.Value) == 0) && (Convert.ToInt32(DataMissing2.Value) == 1) );
            Constant.DisableItemOption("MAINSOutputFunctions", "4707", (Convert.ToInt32(DataMissing.Value) == 0) && (Convert.ToInt32(DataMissing2.Value) == 1));
        }

        public void MAJExternalMainsMeasureInputList()
        {
            // The flag is true only for threshold value 1. Both the digital and the analog input
            // lists are updated.
            Constant.DisableItemOption("MAINSInputFunctions", "4613", GetUInt16Value("D1_MAINS_EXT_LOW_TRESH") == 1);
            /////////////Option Set - inputs
            Constant.DisableItemOption("MAINSAnalogInputFunctions", "4613", GetUInt16Value("D1_MAINS_EXT_LOW_TRESH") == 1);
        }
        /// <summary>
        /// Analog channel n (1 to 3) drives output item 4709 + n, true only when its enable value
        /// is exactly 1. A value of 2 therefore gives false here, while MAJAnalogInputMode treats 2
        /// as enabled.
        /// </summary>
        public void MAJAnalogToDigitalInOutputList()
        {
            //////////////Option Set - outputs
            Constant.DisableItemOption("PRIMEOutputFunctions", "4710", (GetUInt16Value("D1_ENABLE_DO_ANALOG1") == 1));
            Constant.DisableItemOption("MAINSOutputFunctions", "4710", (GetUInt16Value("D1_ENABLE_DO_ANALOG1") == 1));
            Constant.DisableItemOption("PRIMEOutputFunctions", "4711", (GetUInt16Value("D1_ENABLE_DO_ANALOG2") == 1));
            Constant.DisableItemOption("MAINSOutputFunctions", "4711", (GetUInt16Value("D1_ENABLE_DO_ANALOG2") == 1));
            Constant.DisableItemOption("PRIMEOutputFunctions", "4712", (GetUInt16Value("D1_ENABLE_DO_ANALOG3") == 1));
            Constant.DisableItemOption("MAINSOutputFunctions", "4712", (GetUInt16Value("D1_ENABLE_DO_ANALOG3") == 1));
        }

        /// <summary>
        /// Digital input n (1 to 8) drives two items, 4613 + n and 4621 + n, in all four input
        /// options, so DI1 gives 4614 and 4622. Each flag is true only for the value 1, and the
        /// value is reread for every call.
        /// </summary>
        public void MAJDigiInToDigiOutInputList()
        {
            /////////////Option Sets - inputs
            Constant.DisableItemOption("PRIMEInputFunctions", "4614", (GetUInt16Value("D1_ENABLE_DO_ON_DI1") == 1));
            Constant.DisableItemOption("MAINSInputFunctions", "4614", (GetUInt16Value("D1_ENABLE_DO_ON_DI1") == 1));
            Constant.DisableItemOption("PRIMEAnalogInputFunctions", "4614", (GetUInt16Value("D1_ENABLE_DO_ON_DI1") == 1));
            Constant.DisableItemOption("MAINSAnalogInputFunctions", "4614", (GetUInt16Value("D1_ENABLE_DO_ON_DI1") == 1));
            Constant.DisableItemOption("PRIMEInputFunctions", "4622", (GetUInt16Value("D1_ENABLE_DO_ON_DI1") == 1));
            Constant.DisableItemOption("MAINSInputFunctions", "4622", (GetUInt16Value("D1_ENABLE_DO_ON_DI1") == 1));
            Constant.DisableItemOption("PRIMEAnalogInputFunctions", "4622", (GetUInt16Value("D1_ENABLE_DO_ON_DI1") == 1));
            Constant.DisableItemOption("MAINSAnalogInputFunctions", "4622", (GetUInt16Value("D1_ENABLE_DO_ON_DI1") == 1));


            Constant.DisableItemOption("PRIMEInputFunctions", "4615", (GetUInt16Value("D1_ENABLE_DO_ON_DI2") == 1));
            Constant.DisableItemOption("MAINSInputFunctions", "4615", (GetUInt16Value("D1_ENABLE_DO_ON_DI2") == 1));
            Constant.DisableItemOption("PRIMEAnalogInputFunctions", "4615", (GetUInt16Value("D1_ENABLE_DO_ON_DI2") == 1));
            Constant.DisableItemOption("MAINSAnalogInputFunctions", "4615", (GetUInt16Value("D1_ENABLE_DO_ON_DI2") == 1));
            Constant.DisableItemOption("PRIMEInputFunctions", "4623", (GetUInt16Value("D1_ENABLE_DO_ON_DI2") == 1));
            Constant.DisableItemOption("MAINSInputFunctions", "4623", (GetUInt16Value("D1_ENABLE_DO_ON_DI2") == 1));
            Constant.DisableItemOption("PRIMEAnalogInputFunctions", "4623", (GetUInt16Value("D1_ENABLE_DO_ON_DI2") == 1));
            Constant.DisableItemOption("MAINSAnalogInputFunctions", "4623", (GetUInt16Value("D1_ENABLE_DO_ON_DI2") == 1));

            Constant.DisableItemOption("PRIMEInputFunctions", "4616", (GetUInt16Value("D1_ENABLE_DO_ON_DI3") == 1));
            Constant.DisableItemOption("MAINSInputFunctions", "4616", (GetUInt16Value("D1_ENABLE_DO_ON_DI3") == 1));
            Constant.DisableItemOption("PRIMEAnalogInputFunctions", "4616", (GetUInt16Value("D1_ENABLE_DO_ON_DI3") == 1));
            Constant.DisableItemOption("MAINSAnalogInputFunctions", "4616", (GetUInt16Value("D1_ENABLE_DO_ON_DI3") == 1));
            Constant.DisableItemOption("PRIMEInputFunctions", "4624", (GetUInt16Value("D1_ENABLE_DO_ON_DI3") == 1));
            Constant.DisableItemOption("MAINSInputFunctions", "4624", (GetUInt16Value("D1_ENABLE_DO_ON_DI3") == 1));
            Constant.DisableItemOption("PRIMEAnalogInputFunctions", "4624", (GetUInt16Value("D1_ENABLE_DO_ON_DI3") == 1));
            Constant.DisableItemOption("MAINSAnalogInputFunctions", "4624", (GetUInt16Value("D1_ENABLE_DO_ON_DI3") == 1));

            Constant.DisableItemOption("PRIMEInputFunctions", "4617", (GetUInt16Value("D1_ENABLE_DO_ON_DI4") == 1));
            Constant.DisableItemOption("MAINSInputFunctions", "4617", (GetUInt16Value("D1_ENABLE_DO_ON_DI4") == 1));
            Constant.DisableItemOption("PRIMEAnalogInputFunctions", "4617", (GetUInt16Value("D1_ENABLE_DO_ON_DI4") == 1));
            Constant.DisableItemOption("MAINSAnalogInputFunctions", "4617", (GetUInt16Value("D1_ENABLE_DO_ON_DI4") == 1));
            Constant.DisableItemOption("PRIMEInputFunctions", "4625", (GetUInt16Value("D1_ENABLE_DO_ON_DI4") == 1));
            Constant.DisableItemOption("MAINSInputFunctions", "4625", (GetUInt16Value("D1_ENABLE_DO_ON_DI4") == 1));
            Constant.DisableItemOption("PRIMEAnalogInputFunctions", "4625", (GetUInt16Value("D1_ENABLE_DO_ON_DI4") == 1));
            Constant.DisableItemOption("MAINSAnalogInputFunctions", "4625", (GetUInt16Value("D1_ENABLE_DO_ON_DI4") == 1));

            Constant.DisableItemOption("PRIMEInputFunctions", "4618", (GetUInt16Value("D1_ENABLE_DO_ON_DI5") == 1));
            Constant.DisableItemOption("MAINSInputFunctions", "4618", (GetUInt16Value("D1_ENABLE_DO_ON_DI5") == 1));
            Constant.DisableItemOption("PRIMEAnalogInputFunctions", "4618", (GetUInt16Value("D1_ENABLE_DO_ON_DI5") == 1));
            Constant.DisableItemOption("MAINSAnalogInputFunctions", "4618", (GetUInt16Value("D1_ENABLE_DO_ON_DI5") == 1));
            Constant.DisableItemOption("PRIMEInputFunctions", "4626", (GetUInt16Value("D1_ENABLE_DO_ON_DI5") == 1));
            Constant.DisableItemOption("MAINSInputFunctions", "4626", (GetUInt16Value("D1_ENABLE_DO_ON_DI5") == 1));
            Constant.DisableItemOption("PRIMEAnalogInputFunctions", "4626", (GetUInt16Value("D1_ENABLE_DO_ON_DI5") == 1));
            Constant.DisableItemOption("MAINSAnalogInputFunctions", "4626", (GetUInt16Value("D1_ENABLE_DO_ON_DI5") == 1));

            Constant.DisableItemOption("PRIMEInputFunctions", "4619", (GetUInt16Value("D1_ENABLE_DO_ON_DI6") == 1));
            Constant.DisableItemOption("MAINSInputFunctions", "4619", (GetUInt16Value("D1_ENABLE_DO_ON_DI6") == 1));
            Constant.DisableItemOption("PRIMEAnalogInputFunctions", "4619", (GetUInt16Value("D1_ENABLE_DO_ON_DI6") == 1));
            Constant.DisableItemOption("MAINSAnalogInputFunctions", "4619", (GetUInt16Value("D1_ENABLE_DO_ON_DI6") == 1));
            Constant.DisableItemOption("PRIMEInputFunctions", "4627", (GetUInt16Value("D1_ENABLE_DO_ON_DI6") == 1));
            Constant.DisableItemOption("MAINSInputFunctions", "4627", (GetUInt16Value("D1_ENABLE_DO_ON_DI6") == 1));
            Constant.DisableItemOption("PRIMEAnalogInputFunctions", "4627", (GetUInt16Value("D1_ENABLE_DO_ON_DI6") == 1));
            Constant.DisableItemOption("MAINSAnalogInputFunctions", "4627", (GetUInt16Value("D1_ENABLE_DO_ON_DI6") == 1));
            
            Constant.DisableItemOption("PRIMEInputFunctions", "4620", (GetUInt16Value("D1_ENABLE_DO_ON_DI7") == 1));
            Constant.DisableItemOption("MAINSInputFunctions", "4620", (GetUInt16Value("D1_ENABLE_DO_ON_DI7") == 1));
            Constant.DisableItemOption("PRIMEAnalogInputFunctions", "4620", (GetUInt16Value("D1_ENABLE_DO_ON_DI7") == 1));
            Constant.DisableItemOption("MAINSAnalogInputFunctions", "4620", (GetUInt16Value("D1_ENABLE_DO_ON_DI7") == 1));
            Constant.DisableItemOption("PRIMEInputFunctions", "4628", (GetUInt16Value("D1_ENABLE_DO_ON_DI7") == 1));
            Constant.DisableItemOption("MAINSInputFunctions", "4628", (GetUInt16Value("D1_ENABLE_DO_ON_DI7") == 1));
            Constant.DisableItemOption("PRIMEAnalogInputFunctions", "4628", (GetUInt16Value("D1_ENABLE_DO_ON_DI7") == 1));
            Constant.DisableItemOption("MAINSAnalogInputFunctions", "4628", (GetUInt16Value("D1_ENABLE_DO_ON_DI7") == 1));
            
            Constant.DisableItemOption("PRIMEInputFunctions", "4621", (GetUInt16Value("D1_ENABLE_DO_ON_DI8") == 1));
            Constant.DisableItemOption("MAINSInputFunctions", "4621", (GetUInt16Value("D1_ENABLE_DO_ON_DI8") == 1));
            Constant.DisableItemOption("PRIMEAnalogInputFunctions", "4621", (GetUInt16Value("D1_ENABLE_DO_ON_DI8") == 1));
            Constant.DisableItemOption("MAINSAnalogInputFunctions", "4621", (GetUInt16Value("D1_ENABLE_DO_ON_DI8") == 1));
            Constant.DisableItemOption("PRIMEInputFunctions", "4629", (GetUInt16Value("D1_ENABLE_DO_ON_DI8") == 1));
            Constant.DisableItemOption("MAINSInputFunctions", "4629", (GetUInt16Value("D1_ENABLE_DO_ON_DI8") == 1));
            Constant.DisableItemOption("PRIMEAnalogInputFunctions", "4629", (GetUInt16Value("D1_ENABLE_DO_ON_DI8") == 1));
            Constant.DisableItemOption("MAINSAnalogInputFunctions", "4629", (GetUInt16Value("D1_ENABLE_DO_ON_DI8") == 1));
        }
        /// <summary>
        /// Input n drives output item 4712 + n in both output options: DI1 gives 4713 and DI8 gives
        /// 4720.
        /// </summary>
        public void MAJDigiInToDigiOutOutputList()
        {
            //////////////Option Set - outputs
            Constant.DisableItemOption("PRIMEOutputFunctions", "4713", (GetUInt16Value("D1_ENABLE_DO_ON_DI1") == 1));
            Constant.DisableItemOption("MAINSOutputFunctions", "4713", (GetUInt16Value("D1_ENABLE_DO_ON_DI1") == 1));
            Constant.DisableItemOption("PRIMEOutputFunctions", "4714", (GetUInt16Value("D1_ENABLE_DO_ON_DI2") == 1));
            Constant.DisableItemOption("MAINSOutputFunctions", "4714", (GetUInt16Value("D1_ENABLE_DO_ON_DI2") == 1));
            Constant.DisableItemOption("PRIMEOutputFunctions", "4715", (GetUInt16Value("D1_ENABLE_DO_ON_DI3") == 1));
            Constant.DisableItemOption("MAINSOutputFunctions", "4715", (GetUInt16Value("D1_ENABLE_DO_ON_DI3") == 1));
            Constant.DisableItemOption("PRIMEOutputFunctions", "4716", (GetUInt16Value("D1_ENABLE_DO_ON_DI4") == 1));
            Constant.DisableItemOption("MAINSOutputFunctions", "4716", (GetUInt16Value("D1_ENABLE_DO_ON_DI4") == 1));
            Constant.DisableItemOption("PRIMEOutputFunctions", "4717", (GetUInt16Value("D1_ENABLE_DO_ON_DI5") == 1));
            Constant.DisableItemOption("MAINSOutputFunctions", "4717", (GetUInt16Value("D1_ENABLE_DO_ON_DI5") == 1));
            Constant.DisableItemOption("PRIMEOutputFunctions", "4718", (GetUInt16Value("D1_ENABLE_DO_ON_DI6") == 1));
            Constant.DisableItemOption("MAINSOutputFunctions", "4718", (GetUInt16Value("D1_ENABLE_DO_ON_DI6") == 1));
            Constant.DisableItemOption("PRIMEOutputFunctions", "4719", (GetUInt16Value("D1_ENABLE_DO_ON_DI7") == 1));
            Constant.DisableItemOption("MAINSOutputFunctions", "4719", (GetUInt16Value("D1_ENABLE_DO_ON_DI7") == 1));
            Constant.DisableItemOption("PRIMEOutputFunctions", "4720", (GetUInt16Value("D1_ENABLE_DO_ON_DI8") == 1));
            Constant.DisableItemOption("MAINSOutputFunctions", "4720", (GetUInt16Value("D1_ENABLE_DO_ON_DI8") == 1));
        }
        /// <summary>
        /// Delegates to UpdateDisplayActivePowerRegulation with the same lang.
        /// </summary>
        public void UpdateDisplayForProduct(string lang)
        {
            UpdateDisplayActivePowerRegulation(lang);
        }

     

        /// <summary>
        /// For example, with lang "fr" a Display of "Bus kW" becomes "Réseau kW". Once "Bus" is
        /// gone, a later call with another language leaves the text as it is until ChangeVarLang
        /// resets Display.
        /// </summary>
        public void UpdateDisplayActivePowerRegulation(string lang)
        {
            string[] VarNames = { "D1_BUS_KW", "D1_BUS_KVAR" };
            Dictionary<string, string> lang_name = new Dictionary<string, string>
            {
                { "en", "Mains" },
                { "fr", "Réseau" },
                { "es", "Red" },
                { "it", "Rete" }
            };
            foreach (string VarName in VarNames)
            {
                // Both names must exist in _vars, because the dictionary indexer throws for a
                // missing key.
                LVarParameter var = _vars[VarName] as LVarParameter;

                // The as-cast gives null only when the entry is not an LVarParameter, and such an
                // entry is skipped.
                if (var != null)
                {
                    string sVar = var.Display;
                    // lang must be one of the four keys, otherwise KeyNotFoundException is thrown.
                    // "Bus" in the display text is replaced by the local word for mains.
                    var.Display = sVar.Replace("Bus", lang_name[lang]);
                }
            }
        }


        /// <summary>
        /// The eight output and relay selectors, the same names as the keys of
        /// DictDOutFunctDefinesDefaultLabels.
        /// </summary>
        public static readonly List<string> ListOutputsFunctions = new List<string> {
        "D1_OUTPUT1_FUNCTION",
        "D1_OUTPUT2_FUNCTION",
        "D1_OUTPUT3_FUNCTION",
        "D1_OUTPUT4_FUNCTION",
        "D1_OUTPUT5_FUNCTION",
        "D1_OUTPUT6_FUNCTION",
        "D1_RELAY1_FUNCTION",
        "D1_RELAY2_FUNCTION" };


        /// <summary>
        /// The 32 CANopen output selectors, matching the keys of
        /// DictCANopenOutFunctDefinesDefaultLabels.
        /// </summary>
        public static readonly List<string> ListCANOpenOutputsFunctions = new List<string> {
        "D1_FCT_CANOPEN_OUTPUT01",
        "D1_FCT_CANOPEN_OUTPUT02",
        "D1_FCT_CANOPEN_OUTPUT03",
        "D1_FCT_CANOPEN_OUTPUT04",
        "D1_FCT_CANOPEN_OUTPUT05",
        "D1_FCT_CANOPEN_OUTPUT06",
        "D1_FCT_CANOPEN_OUTPUT07",
        "D1_FCT_CANOPEN_OUTPUT08",
        "D1_FCT_CANOPEN_OUTPUT09",
        "D1_FCT_CANOPEN_OUTPUT10",
        "D1_FCT_CANOPEN_OUTPUT11",
        "D1_FCT_CANOPEN_OUTPUT12",
        "D1_FCT_CANOPEN_OUTPUT13",
        "D1_FCT_CANOPEN_OUTPUT14",
        "D1_FCT_CANOPEN_OUTPUT15",
        "D1_FCT_CANOPEN_OUTPUT16",
        "D1_FCT_CANOPEN_OUTPUT17",
        "D1_FCT_CANOPEN_OUTPUT18",
        "D1_FCT_CANOPEN_OUTPUT19",
        "D1_FCT_CANOPEN_OUTPUT20",
        "D1_FCT_CANOPEN_OUTPUT21",
        "D1_FCT_CANOPEN_OUTPUT22",
        "D1_FCT_CANOPEN_OUTPUT23",
        "D1_FCT_CANOPEN_OUTPUT24",
        "D1_FCT_CANOPEN_OUTPUT25",
        "D1_FCT_CANOPEN_OUTPUT26",
        "D1_FCT_CANOPEN_OUTPUT27",
        "D1_FCT_CANOPEN_OUTPUT28",
        "D1_FCT_CANOPEN_OUTPUT29",
        "D1_FCT_CANOPEN_OUTPUT30",
        "D1_FCT_CANOPEN_OUTPUT31",
        "D1_FCT_CANOPEN_OUTPUT32"
         };
        /// <summary>
        /// The nine digital input selectors, which MAJRemoteStartTimer scans in this order.
        /// </summary>
        public static readonly List<string> ListDigitalInputsFunctions = new List<string> {
        "D1_DIJ1_FUNCTION",
        "D1_DIJ2_FUNCTION",
        "D1_DIJ3_FUNCTION",
        "D1_DIJ4_FUNCTION",
        "D1_DIJ5_FUNCTION",
        "D1_DIJ6_FUNCTION",
        "D1_DIJ7_FUNCTION",
        "D1_DIJ8_FUNCTION",
        "D1_DIJ9_FUNCTION"};
        /// <summary>
        /// The three analog measure selectors. Each one also has a D1_INPUT10 to D1_INPUT12 label
        /// mirror.
        /// </summary>
        public static readonly List<string> ListAnalogInputsFunctions = new List<string> {
        "D1_FCT_MEAS1",
        "D1_FCT_MEAS2",
        "D1_FCT_MEAS3"};
                    /// <summary>
                    /// The 32 CANopen input selectors, which MAJRemoteStartTimer scans after the
                    /// digital and analog ones.
                    /// </summary>
                    public static readonly List<string> ListCANOpenInputsFunctions = new List<string> {
        "D1_FCT_CANOPEN_INPUT01",
        "D1_FCT_CANOPEN_INPUT02",
        "D1_FCT_CANOPEN_INPUT03",
        "D1_FCT_CANOPEN_INPUT04",
        "D1_FCT_CANOPEN_INPUT05",
        "D1_FCT_CANOPEN_INPUT06",
        "D1_FCT_CANOPEN_INPUT07",
        "D1_FCT_CANOPEN_INPUT08",
        "D1_FCT_CANOPEN_INPUT09",
        "D1_FCT_CANOPEN_INPUT10",
        "D1_FCT_CANOPEN_INPUT11",
        "D1_FCT_CANOPEN_INPUT12",
        "D1_FCT_CANOPEN_INPUT13",
        "D1_FCT_CANOPEN_INPUT14",
        "D1_FCT_CANOPEN_INPUT15",
        "D1_FCT_CANOPEN_INPUT16",
        "D1_FCT_CANOPEN_INPUT17",
        "D1_FCT_CANOPEN_INPUT18",
        "D1_FCT_CANOPEN_INPUT19",
        "D1_FCT_CANOPEN_INPUT20",
        "D1_FCT_CANOPEN_INPUT21",
        "D1_FCT_CANOPEN_INPUT22",
        "D1_FCT_CANOPEN_INPUT23",
        "D1_FCT_CANOPEN_INPUT24",
        "D1_FCT_CANOPEN_INPUT25",
        "D1_FCT_CANOPEN_INPUT26",
        "D1_FCT_CANOPEN_INPUT27",
        "D1_FCT_CANOPEN_INPUT28",
        "D1_FCT_CANOPEN_INPUT29",
        "D1_FCT_CANOPEN_INPUT30",
        "D1_FCT_CANOPEN_INPUT31",
        "D1_FCT_CANOPEN_INPUT32"
         };
        #endregion Method

        /// <summary>
        /// Not readonly, because ChangeDataListToRightProduct replaces the whole dictionary.
        /// </summary>
        private Dictionary<string, LVariableIF> _vars;
        private readonly Dictionary<string, LVarModif> _mods;
        /// <summary>
        /// Names of labels the user changed, rebuilt by SaveVarModif and read by ChangeVarLang and
        /// RestoreVarModif.
        /// </summary>
        private readonly List<string> _varModifModified;

        /// <summary>
        /// Set by the constructor and by ChangeDataListToRightProduct. FetchAll and the
        /// empty-version path of UpdateVersioning load from it.
        /// </summary>
        private string SOURCE = "";

        /// <summary>
        /// Each key is an input function selector. Define is the variable whose label shows the
        /// selected function, and DefaultLabel is its text when unused.
        /// </summary>
        private readonly Dictionary<string, DefineDefaultLabel> DictDInFunctDefinesDefaultLabels = new Dictionary<string, DefineDefaultLabel>
            {
                 {"D1_DIJ1_FUNCTION", new DefineDefaultLabel(){Define= "D1_INPUT1", DefaultLabel = "Input 1" }},
                 {"D1_DIJ2_FUNCTION", new DefineDefaultLabel(){Define= "D1_INPUT2", DefaultLabel = "Input 2" }},
                 {"D1_DIJ3_FUNCTION", new DefineDefaultLabel(){Define= "D1_INPUT3", DefaultLabel = "Input 3" }},
                 {"D1_DIJ4_FUNCTION", new DefineDefaultLabel(){Define= "D1_INPUT4", DefaultLabel = "Input 4" }},
                 {"D1_DIJ5_FUNCTION", new DefineDefaultLabel(){Define= "D1_INPUT5", DefaultLabel = "Input 5" }},
                 {"D1_DIJ6_FUNCTION", new DefineDefaultLabel(){Define= "D1_INPUT6", DefaultLabel = "Input 6" }},
                 {"D1_DIJ7_FUNCTION", new DefineDefaultLabel(){Define= "D1_INPUT7", DefaultLabel = "Input 7" }},
                 {"D1_DIJ8_FUNCTION", new DefineDefaultLabel(){Define= "D1_INPUT8", DefaultLabel = "Input 8" }},
                 {"D1_DIJ9_FUNCTION", new DefineDefaultLabel(){Define= "D1_INPUT9", DefaultLabel = "Input 9" }}
               };
         /// <summary>
         /// The Defines here are unpadded, D1_CANOPEN_DI1 to DI32, while the keys are padded,
         /// D1_FCT_CANOPEN_INPUT01 to 32.
         /// </summary>
         private readonly Dictionary<string, DefineDefaultLabel> DictCANopenInFunctDefinesDefaultLabels = new Dictionary<string, DefineDefaultLabel>
            {
                 {"D1_FCT_CANOPEN_INPUT01", new DefineDefaultLabel(){Define= "D1_CANOPEN_DI1", DefaultLabel = "CANopenInput01" }},
                 {"D1_FCT_CANOPEN_INPUT02", new DefineDefaultLabel(){Define= "D1_CANOPEN_DI2", DefaultLabel = "CANopenInput02" }},
                 {"D1_FCT_CANOPEN_INPUT03", new DefineDefaultLabel(){Define= "D1_CANOPEN_DI3", DefaultLabel = "CANopenInput03" }},
                 {"D1_FCT_CANOPEN_INPUT04", new DefineDefaultLabel(){Define= "D1_CANOPEN_DI4", DefaultLabel = "CANopenInput04" }},
                 {"D1_FCT_CANOPEN_INPUT05", new DefineDefaultLabel(){Define= "D1_CANOPEN_DI5", DefaultLabel = "CANopenInput05" }},
                 {"D1_FCT_CANOPEN_INPUT06", new DefineDefaultLabel(){Define= "D1_CANOPEN_DI6", DefaultLabel = "CANopenInput06" }},
                 {"D1_FCT_CANOPEN_INPUT07", new DefineDefaultLabel(){Define= "D1_CANOPEN_DI7", DefaultLabel = "CANopenInput07" }},
                 {"D1_FCT_CANOPEN_INPUT08", new DefineDefaultLabel(){Define= "D1_CANOPEN_DI8", DefaultLabel = "CANopenInput08" }},
                 {"D1_FCT_CANOPEN_INPUT09", new DefineDefaultLabel(){Define= "D1_CANOPEN_DI9", DefaultLabel = "CANopenInput09" }},
                 {"D1_FCT_CANOPEN_INPUT10", new DefineDefaultLabel(){Define= "D1_CANOPEN_DI10", DefaultLabel = "CANopenInput10" }},
                 {"D1_FCT_CANOPEN_INPUT11", new DefineDefaultLabel(){Define= "D1_CANOPEN_DI11", DefaultLabel = "CANopenInput11" }},
                 {"D1_FCT_CANOPEN_INPUT12", new DefineDefaultLabel(){Define= "D1_CANOPEN_DI12", DefaultLabel = "CANopenInput12" }},
                 {"D1_FCT_CANOPEN_INPUT13", new DefineDefaultLabel(){Define= "D1_CANOPEN_DI13", DefaultLabel = "CANopenInput13" }},
                 {"D1_FCT_CANOPEN_INPUT14", new DefineDefaultLabel(){Define= "D1_CANOPEN_DI14", DefaultLabel = "CANopenInput14" }},
                 {"D1_FCT_CANOPEN_INPUT15", new DefineDefaultLabel(){Define= "D1_CANOPEN_DI15", DefaultLabel = "CANopenInput15" }},
                 {"D1_FCT_CANOPEN_INPUT16", new DefineDefaultLabel(){Define= "D1_CANOPEN_DI16", DefaultLabel = "CANopenInput16" }},
                 {"D1_FCT_CANOPEN_INPUT17", new DefineDefaultLabel(){Define= "D1_CANOPEN_DI17", DefaultLabel = "CANopenInput17" }},
                 {"D1_FCT_CANOPEN_INPUT18", new DefineDefaultLabel(){Define= "D1_CANOPEN_DI18", DefaultLabel = "CANopenInput18" }},
                 {"D1_FCT_CANOPEN_INPUT19", new DefineDefaultLabel(){Define= "D1_CANOPEN_DI19", DefaultLabel = "CANopenInput19" }},
                 {"D1_FCT_CANOPEN_INPUT20", new DefineDefaultLabel(){Define= "D1_CANOPEN_DI20", DefaultLabel = "CANopenInput20" }},
                 {"D1_FCT_CANOPEN_INPUT21", new DefineDefaultLabel(){Define= "D1_CANOPEN_DI21", DefaultLabel = "CANopenInput21" }},
                 {"D1_FCT_CANOPEN_INPUT22", new DefineDefaultLabel(){Define= "D1_CANOPEN_DI22", DefaultLabel = "CANopenInput22" }},
                 {"D1_FCT_CANOPEN_INPUT23", new DefineDefaultLabel(){Define= "D1_CANOPEN_DI23", DefaultLabel = "CANopenInput23" }},
                 {"D1_FCT_CANOPEN_INPUT24", new DefineDefaultLabel(){Define= "D1_CANOPEN_DI24", DefaultLabel = "CANopenInput24" }},
                 {"D1_FCT_CANOPEN_INPUT25", new DefineDefaultLabel(){Define= "D1_CANOPEN_DI25", DefaultLabel = "CANopenInput25" }},
                 {"D1_FCT_CANOPEN_INPUT26", new DefineDefaultLabel(){Define= "D1_CANOPEN_DI26", DefaultLabel = "CANopenInput26" }},
                 {"D1_FCT_CANOPEN_INPUT27", new DefineDefaultLabel(){Define= "D1_CANOPEN_DI27", DefaultLabel = "CANopenInput27" }},
                 {"D1_FCT_CANOPEN_INPUT28", new DefineDefaultLabel(){Define= "D1_CANOPEN_DI28", DefaultLabel = "CANopenInput28" }},
                 {"D1_FCT_CANOPEN_INPUT29", new DefineDefaultLabel(){Define= "D1_CANOPEN_DI29", DefaultLabel = "CANopenInput29" }},
                 {"D1_FCT_CANOPEN_INPUT30", new DefineDefaultLabel(){Define= "D1_CANOPEN_DI30", DefaultLabel = "CANopenInput30" }},
                 {"D1_FCT_CANOPEN_INPUT31", new DefineDefaultLabel(){Define= "D1_CANOPEN_DI31", DefaultLabel = "CANopenInput31" }},
                 {"D1_FCT_CANOPEN_INPUT32", new DefineDefaultLabel(){Define= "D1_CANOPEN_DI32", DefaultLabel = "CANopenInput32" }}
               };

        /// <summary>
        /// The analog measures also have D1_INPUT10 to D1_INPUT12 mirrors, handled in the methods
        /// above rather than here.
        /// </summary>
        private readonly Dictionary<string, DefineDefaultLabel> DictAnalogInFunctDefinesDefaultLabels = new Dictionary<string, DefineDefaultLabel>
            {
                 {"D1_FCT_MEAS1", new DefineDefaultLabel(){Define= "D1_AN_MEASURE1", DefaultLabel = "Analog 1" }},
                 {"D1_FCT_MEAS2", new DefineDefaultLabel(){Define= "D1_AN_MEASURE2", DefaultLabel = "Analog 2" }},
                 {"D1_FCT_MEAS3", new DefineDefaultLabel(){Define= "D1_AN_MEASURE3", DefaultLabel = "Analog 3" }}
               };

        /// <summary>
        /// The six digital outputs and two relays. Define names the variable whose label shows the
        /// selected function.
        /// </summary>
        private readonly Dictionary<string, DefineDefaultLabel> DictDOutFunctDefinesDefaultLabels = new Dictionary<string, DefineDefaultLabel>
            {
                 {"D1_OUTPUT1_FUNCTION", new DefineDefaultLabel(){Define= "D1_OUTPUT1", DefaultLabel = "Output 1" }},
                 {"D1_OUTPUT2_FUNCTION", new DefineDefaultLabel(){Define= "D1_OUTPUT2", DefaultLabel = "Output 2" }},
                 {"D1_OUTPUT3_FUNCTION", new DefineDefaultLabel(){Define= "D1_OUTPUT3", DefaultLabel = "Output 3" }},
                 {"D1_OUTPUT4_FUNCTION", new DefineDefaultLabel(){Define= "D1_OUTPUT4", DefaultLabel = "Output 4" }},
                 {"D1_OUTPUT5_FUNCTION", new DefineDefaultLabel(){Define= "D1_OUTPUT5", DefaultLabel = "Output 5" }},
                 {"D1_OUTPUT6_FUNCTION", new DefineDefaultLabel(){Define= "D1_OUTPUT6", DefaultLabel = "Output 6" }},
                 {"D1_RELAY1_FUNCTION", new DefineDefaultLabel(){Define= "D1_RELAY1", DefaultLabel = "Relay 1" }},
                 {"D1_RELAY2_FUNCTION", new DefineDefaultLabel(){Define= "D1_RELAY2", DefaultLabel = "Relay 2" }}
               };
         /// <summary>
         /// The Defines here are padded, D1_DO01 to D1_DO32, matching the padded keys.
         /// </summary>
         private readonly Dictionary<string, DefineDefaultLabel> DictCANopenOutFunctDefinesDefaultLabels = new Dictionary<string, DefineDefaultLabel>
            {
                {"D1_FCT_CANOPEN_OUTPUT01", new DefineDefaultLabel(){Define= "D1_DO01", DefaultLabel = "CANopen Out 01" }},
                {"D1_FCT_CANOPEN_OUTPUT02", new DefineDefaultLabel(){Define= "D1_DO02", DefaultLabel = "CANopen Out 02" }},
                {"D1_FCT_CANOPEN_OUTPUT03", new DefineDefaultLabel(){Define= "D1_DO03", DefaultLabel = "CANopen Out 03" }},
                {"D1_FCT_CANOPEN_OUTPUT04", new DefineDefaultLabel(){Define= "D1_DO04", DefaultLabel = "CANopen Out 04" }},
                {"D1_FCT_CANOPEN_OUTPUT05", new DefineDefaultLabel(){Define= "D1_DO05", DefaultLabel = "CANopen Out 05" }},
                {"D1_FCT_CANOPEN_OUTPUT06", new DefineDefaultLabel(){Define= "D1_DO06", DefaultLabel = "CANopen Out 06" }},
                {"D1_FCT_CANOPEN_OUTPUT07", new DefineDefaultLabel(){Define= "D1_DO07", DefaultLabel = "CANopen Out 07" }},
                {"D1_FCT_CANOPEN_OUTPUT08", new DefineDefaultLabel(){Define= "D1_DO08", DefaultLabel = "CANopen Out 08" }},
                {"D1_FCT_CANOPEN_OUTPUT09", new DefineDefaultLabel(){Define= "D1_DO09", DefaultLabel = "CANopen Out 09" }},
                {"D1_FCT_CANOPEN_OUTPUT10", new DefineDefaultLabel(){Define= "D1_DO10", DefaultLabel = "CANopen Out 10" }},
                {"D1_FCT_CANOPEN_OUTPUT11", new DefineDefaultLabel(){Define= "D1_DO11", DefaultLabel = "CANopen Out 11" }},
                {"D1_FCT_CANOPEN_OUTPUT12", new DefineDefaultLabel(){Define= "D1_DO12", DefaultLabel = "CANopen Out 12" }},
                {"D1_FCT_CANOPEN_OUTPUT13", new DefineDefaultLabel(){Define= "D1_DO13", DefaultLabel = "CANopen Out 13" }},
                {"D1_FCT_CANOPEN_OUTPUT14", new DefineDefaultLabel(){Define= "D1_DO14", DefaultLabel = "CANopen Out 14" }},
                {"D1_FCT_CANOPEN_OUTPUT15", new DefineDefaultLabel(){Define= "D1_DO15", DefaultLabel = "CANopen Out 15" }},
                {"D1_FCT_CANOPEN_OUTPUT16", new DefineDefaultLabel(){Define= "D1_DO16", DefaultLabel = "CANopen Out 16" }},
                {"D1_FCT_CANOPEN_OUTPUT17", new DefineDefaultLabel(){Define= "D1_DO17", DefaultLabel = "CANopen Out 17" }},
                {"D1_FCT_CANOPEN_OUTPUT18", new DefineDefaultLabel(){Define= "D1_DO18", DefaultLabel = "CANopen Out 18" }},
                {"D1_FCT_CANOPEN_OUTPUT19", new DefineDefaultLabel(){Define= "D1_DO19", DefaultLabel = "CANopen Out 19" }},
                {"D1_FCT_CANOPEN_OUTPUT20", new DefineDefaultLabel(){Define= "D1_DO20", DefaultLabel = "CANopen Out 20" }},
                {"D1_FCT_CANOPEN_OUTPUT21", new DefineDefaultLabel(){Define= "D1_DO21", DefaultLabel = "CANopen Out 21" }},
                {"D1_FCT_CANOPEN_OUTPUT22", new DefineDefaultLabel(){Define= "D1_DO22", DefaultLabel = "CANopen Out 22" }},
                {"D1_FCT_CANOPEN_OUTPUT23", new DefineDefaultLabel(){Define= "D1_DO23", DefaultLabel = "CANopen Out 23" }},
                {"D1_FCT_CANOPEN_OUTPUT24", new DefineDefaultLabel(){Define= "D1_DO24", DefaultLabel = "CANopen Out 24" }},
                {"D1_FCT_CANOPEN_OUTPUT25", new DefineDefaultLabel(){Define= "D1_DO25", DefaultLabel = "CANopen Out 25" }},
                {"D1_FCT_CANOPEN_OUTPUT26", new DefineDefaultLabel(){Define= "D1_DO26", DefaultLabel = "CANopen Out 26" }},
                {"D1_FCT_CANOPEN_OUTPUT27", new DefineDefaultLabel(){Define= "D1_DO27", DefaultLabel = "CANopen Out 27" }},
                {"D1_FCT_CANOPEN_OUTPUT28", new DefineDefaultLabel(){Define= "D1_DO28", DefaultLabel = "CANopen Out 28" }},
                {"D1_FCT_CANOPEN_OUTPUT29", new DefineDefaultLabel(){Define= "D1_DO29", DefaultLabel = "CANopen Out 29" }},
                {"D1_FCT_CANOPEN_OUTPUT30", new DefineDefaultLabel(){Define= "D1_DO30", DefaultLabel = "CANopen Out 30" }},
                {"D1_FCT_CANOPEN_OUTPUT31", new DefineDefaultLabel(){Define= "D1_DO31", DefaultLabel = "CANopen Out 31" }},
                {"D1_FCT_CANOPEN_OUTPUT32", new DefineDefaultLabel(){Define= "D1_DO32", DefaultLabel = "CANopen Out 32" }}
               };

        /// <summary>
        /// These are the option lists that may hold custom items added by
        /// isFunctionsExistandAddCustomItem. They are relabelled on a language change.
        /// </summary>
        private readonly List<string> LOptionsIOFunctions = new List<string>
        {
            "PRIMEInputFunctions",
            "PRIMEAnalogInputFunctions",
            "PRIMEOutputFunctions",
            "MAINSInputFunctions",
            "MAINSAnalogInputFunctions",
            "MAINSOutputFunctions"
         };
        /// <summary>
        /// -1 until the constructor sets 0 or 1. Until then no product-specific file name is
        /// chosen.
        /// </summary>
        private int NbProduct = -1;
        #region Property
        /// <summary>
        /// Contain constant data
        /// </summary>
        public LConstantGensysCompact Constant { get; set; }
        /// <summary>
        /// Contain logging result
        /// </summary>
        public LLoggingGensysCompact Logging { get; set; }
        /// <summary>
        /// Set by FetchAll from the resource's last Version element.
        /// </summary>
        public string LastGensysVersion { get; set; }
        public string PathFile { get; set; }
        /// <summary>
        /// The field initializer runs before the constructor body, so the list already exists when
        /// InitEasyFlexLines appends to it. The field and EasyFlexLines expose the same list, so
        /// replacing either one replaces the lines built there.
        /// </summary>
        public List<EasyFlexLine> _easyFlexLines = new List<EasyFlexLine>();
        public List<EasyFlexLine> EasyFlexLines
        {
            get { return _easyFlexLines; }
            set { _easyFlexLines = value; }
        }
        #endregion Property

    }
}
