using System;
using System.Collections.Generic;

namespace DravoVio.Device.AMF.Define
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
        /// Maps an I/O kind to the option list of its functions.
        /// </summary>
        public static readonly Dictionary<string, string> AMFFUNCTIONSLIST = new Dictionary<string, string>()
        {
            {"LogicInput", "AMFInputFunctions"},
            {"AnalogInput", "AMFAnalogInputFunctions"},
            {"Output", "AMFOutputFunctions"}
        };
    }
}
