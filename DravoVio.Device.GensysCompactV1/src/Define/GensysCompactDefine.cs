/*
 * Holds shared definitions that callers read directly: a plain record of protocol header fields,
 * two string constants, and two lookup tables. Both tables map the same three I/O category keys to
 * different function-list names.
 */
using System;
using System.Collections.Generic;

namespace DravoVio.Device.GensysCompactV1.Define
{
    public class LHeaderProtocol
    {
        public LCommand LCmd;
        public LIdentify LId;
        public LType LType;
        public LName LName;
        public int LNum;
    }

    public static class Strings
    {
        /// <summary>
        /// Negated character class: each match is one character that is not an ASCII letter, digit,
        /// space (\x20) or one of the listed punctuation marks.
        /// </summary>
        public const string LabelTextModifPatternRegex = @"[^a-zA-Z0-9.!?#$()*+\-/:;=\[\]\^_\x20]";
        /// <summary>
        /// Built once at type initialization from the current user's Personal folder plus a fixed
        /// backslash-separated subpath.
        /// </summary>
        public static string MyDocumentsELNETIAConfigPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "\\ELNETIA Technology\\ELNETIA Config Software";
    }

    public static class GensysCompactConstantFile
    {
        public static readonly Dictionary<string, string> PRIMEFUNCTIONSLIST = new Dictionary<string, string>()
        {
            {"LogicInput", "PRIMEInputFunctions"},
            {"AnalogInput", "PRIMEAnalogInputFunctions"},
            {"Output", "PRIMEOutputFunctions"}
        };

        public static readonly Dictionary<string, string> MAINSFUNCTIONSLIST = new Dictionary<string, string>()
        {
            {"LogicInput", "MAINSInputFunctions"},
            {"AnalogInput", "MAINSAnalogInputFunctions"},
            {"Output", "MAINSOutputFunctions"}
        };
    }
}
