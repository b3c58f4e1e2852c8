using System;
using DravoVio.Util;

namespace DravoVio.Device.Gensys2.ViewModel
{
    /// <summary>
    /// LNavGensys2
    /// </summary>
    public class LNavGensys2 : LNavigation
    {
        /// <summary>
        /// Localize name on language context
        /// </summary>
        /// <param name="ctx"></param>
        protected override void BindCallback(object ctx)
        {
            // LangName is looked up from the device language table by the entry's Name.
            LangName = (ctx as LDeviceGensys2).Lang[Name];
        }

        /// <summary>
        /// A name holding %0819% carries two variants separated by a comma. GENSYS hardware uses
        /// the text from index 6 up to the comma, and other hardware uses the text after it.
        /// </summary>
        protected override string BindSelonTypeProduitCallback(object ctx, string Name)
        {
            // Si le nom de navigation
            // Contient %0819% alors nous devons le remplacer par le nom du type de produit que nous sommes en train de visualiser
            if (Name.IndexOf("%0819%") >= 0)
            {
                int lnc = Name.IndexOf(",");
                int namelength = Name.Length;
                

                string typename = (ctx as LDeviceGensys2).Config.HwTypeInRange;

                if (typename.IndexOf("GENSYS") >= 0)
                {
                    // This assumes the marker sits at the start and takes six characters. A name
                    // without a comma makes Substring throw.
                    Name = Name.Substring(6, lnc - 6);
                }
                else
                {
                    Name = Name.Substring(lnc + 1, namelength - (lnc + 1));
                }

            }

            return Name;
        }

        /// <summary>
        /// Decides visibility by hardware type. Any matching HideIf rule hides the entry first. If
        /// the Access string has HideIf rules but none match, the entry is shown.
        /// </summary>
        protected override bool IsValid(object access)
        {
            // En cas d'absence de restriction d'accès, ce navigateur est toujours visible
            if (Access == null || Access.Length == 0) return true;

            string probeName = (access as LDeviceGensys2).Config.HwTypeInRange;

            // Test if hide if is checked
            if (Access.IndexOf("HideIfCORE") >= 0 &&
                probeName.IndexOf("CORE") >= 0) return false;
            if (Access.IndexOf("HideIfLT") >= 0 &&
                probeName.IndexOf("LT") >= 0) return false;
            if (Access.IndexOf("HideIfMARINE") >= 0 &&
                probeName.IndexOf("MARINE") >= 0) return false;
            if (Access.IndexOf("HideIfGENSYS_20") >= 0 &&
                probeName.IndexOf("GENSYS 2.0") >= 0) return false;
            if (Access.IndexOf("HideIfMASTER_20") >= 0 &&
                probeName.IndexOf("MASTER 2.0") >= 0) return false;
            // When HideIf rules are present, the show rules below are never checked.
            if (Access.IndexOf("HideIf") >= 0) return true;


            // Test if display if is checked
            if (Access.IndexOf("CORE") >= 0 &&
                probeName.IndexOf("CORE") >= 0) return true;
            // These are substring tests, so "LT" in Access also matches inside other tokens such
            // as "HideIfLT".
            if (Access.IndexOf("LT") >= 0 &&
                probeName.IndexOf("LT") >= 0) return true;
            if (Access.IndexOf("MARINE") >= 0 &&
                probeName.IndexOf("MARINE") >= 0) return true;
            if (Access.IndexOf("GENSYS_20") >= 0 &&
                probeName.IndexOf("GENSYS 2.0") >= 0) return true;
            if (Access.IndexOf("MASTER_20") >= 0 &&
                probeName.IndexOf("MASTER 2.0") >= 0) return true;

            // Falls back to the last five characters of the hardware type as a series code, e.g.
            // "GENSYS 2.0 LT - A53Z2" gives "A53Z2". A type shorter than five characters throws.
            probeName = probeName.Substring(probeName.Length - 5, 5);

            // Generator serie test
            if (Access.IndexOf(probeName) >= 0) return true;

            return false;
        }
    }
}
