using System;
using System.Collections.Generic;

namespace DravoVio.Device.MasterCompact.Define
{
    public static class Strings
    {
        /// <summary>
        /// Folder of the program's own files in the user's Documents (settings, last upload, print
        /// preview).
        /// </summary>
        public static readonly string MyDocumentsELNETIAConfigPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "ELNETIA Technology", "ELNETIA Config Software");
    }

    public static class GensysCompactConstantFile
    {
        /// <summary>
        /// Maps an I/O kind to the option list of its functions, one map per model.
        /// </summary>
        public static readonly Dictionary<string, string> MASTERFUNCTIONSLIST = new Dictionary<string, string>()
        {
            {"LogicInput", "MASTERInputFunctions"},
            {"AnalogInput", "MASTERAnalogInputFunctions"},
            {"Output", "MASTEROutputFunctions"}
        };

        public static readonly Dictionary<string, string> MASTER_1DFUNCTIONSLIST = new Dictionary<string, string>()
        {
            {"LogicInput", "MASTER_1DInputFunctions"},
            {"AnalogInput", "MASTER_1DAnalogInputFunctions"},
            {"Output", "MASTER_1DOutputFunctions"}
        };

        public static readonly Dictionary<string, string> BTBFUNCTIONSLIST = new Dictionary<string, string>()
        {
            {"LogicInput", "BTBInputFunctions"},
            {"AnalogInput", "BTBAnalogInputFunctions"},
            {"Output", "BTBOutputFunctions"}
        };
    }
}
