/*
 * Shared string constants: a regex matching any one character outside the allowed label set, and a
 * documents-folder path.
 */
using System;

namespace DravoVio.Device.Gensys2.Define
{
    public static class Strings
    {
        public const string LabelTextModifPatternRegex = @"[^a-zA-Z0-9.!?#$()*+\-/:;=\[\]\^_\x20]";
        public static string MyDocumentsCREConfigPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\CRE Technology\CRE Config Software";
    }
}
