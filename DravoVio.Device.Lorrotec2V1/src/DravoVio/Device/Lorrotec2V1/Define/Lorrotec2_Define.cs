/*
 * Holds shared definitions for the device module. It has a header record of protocol fields and
 * strings for label text and the config folder. It also has three lookup tables that map an input
 * or output kind to the name of the option that holds that product's function list. The constant
 * catalogue reads these tables when it enables or disables function items for all products at
 * once.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace DravoVio.Device.Lorrotec2V1.Define
{
    public class LHeaderProtocol
    {
        public LCommand LCmd;
        public LIdentify LId;
        public LType LType;
        public LName LName;
        public int LNum;

        public LHeaderProtocol()
        {

        }
    }

    public static class Strings
    {
        // Label
        public const string LabelTextModifPatternRegex = @"[^a-zA-Z0-9.!?#$()*+\-/:;=\[\]\^_\x20]";

        /// <summary>
        /// Built once, when the type is first used, from the current user's personal documents
        /// folder plus a fixed two-level subfolder. It is a mutable static field, so any assignment
        /// changes it for every reader.
        /// </summary>
        public static string MyDocumentsELNETIAConfigPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\ELNETIA Technology\\ELNETIA Config Software";
    }

    public static class Lorrotec2ConstantFile
    {
        /// <summary>
        /// All three tables share the keys "LogicInput", "AnalogInput" and "Output". Any other key
        /// throws KeyNotFoundException.
        /// </summary>
        public static readonly Dictionary<string, string> SYNCHROFUNCTIONSLIST = new Dictionary<string, string>()
        {
            {"LogicInput", "SYNCHROInputFunctions"},
            {"AnalogInput", "SYNCHROAnalogInputFunctions"},
            {"Output", "SYNCHROOutputFunctions"}
        };
        public static readonly Dictionary<string, string> ILSFUNCTIONSLIST = new Dictionary<string, string>()
        {
            {"LogicInput", "ILSInputFunctions"},
            {"AnalogInput", "ILSAnalogInputFunctions"},
            {"Output", "ILSOutputFunctions"}
        };
        public static readonly Dictionary<string, string> PMSFUNCTIONSLIST = new Dictionary<string, string>()
        {
            {"LogicInput", "PMSInputFunctions"},
            {"AnalogInput", "PMSAnalogInputFunctions"},
            {"Output", "PMSOutputFunctions"}
        };
    }
}
