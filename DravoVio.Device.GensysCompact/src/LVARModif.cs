namespace DravoVio.Device.GensysCompact
{
    /// <summary>
    /// Lexique des variables modifiables
    /// Contient les différents noms, label et unité modifiables pour les variables de temps
    /// motor starts, motor starts OK, nominal voltage, peak power, etc
    /// </summary>
    public class LVarModif
    {
        /// <summary>
        /// Variable Modifiable DSE name : Ex :  tab10(%d).b16_heures_fonct 
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Variable Modifiable DSE Label : Ex : g_Rname[16]
        /// </summary>
        public string Label { get; set; }
        /// <summary>
        /// Variable Modifiable DSE Unit : ex : g_Gname[2]
        /// </summary>
        public string Unit { get; set; }
        /// <summary>
        /// Variable Modifiable DSE Accumulating Option
        /// </summary>
        public string Accu { get; set; }

        /// <summary>Basic Constructor</summary>
        public LVarModif()
        {
            // Every field starts as the "__UNKNOWN__" marker rather than null, so a value never
            // set from the configuration can be told apart from an empty string and can be used
            // without a null check.
            Name = "__UNKNOWN__";
            Label = "__UNKNOWN__";
            Unit = "__UNKNOWN__";
            Accu = "__UNKNOWN__";
        }
    }

    /// <summary>
    /// Permet de lire un fichier de Configuration et d'en extraire si il y a des changements
    /// de label, unité, dans les variables tabN
    /// </summary>
    public class DefineDefaultLabel
    {
        /// <summary>
        /// defnie la variable Modifiable
        /// </summary>
        public string Define;
        /// <summary>
        /// valeur par defaut
        /// </summary>
        public string DefaultLabel;

        /// <summary>
        /// Constructeur master
        /// </summary>
        public DefineDefaultLabel()
        {
            // Unlike LVarModif, both fields start as null here, so code reading an instance built
            // this way must check for null before using Define or DefaultLabel.
            Define = null;
            DefaultLabel = null;
        }

        /// <summary>
        /// Constructeur
        /// </summary>
        /// <param name="Define"></param>
        /// <param name="DefaultLabel"></param>
        public DefineDefaultLabel(string Define, string DefaultLabel)
        {
            // The parameters share the field names, so "this." is needed to assign the fields
            // instead of the parameters to themselves.
            this.Define = Define;
            this.DefaultLabel = DefaultLabel;
        }

    }
}
