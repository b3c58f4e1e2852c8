/*
 * Pairs a define string with its default label in two public fields.
 */
namespace DravoVio.Device.Lorrotec2V1
{
    public class DefineDefaultLabel
    {
        public string Define;
        public string DefaultLabel;
        /// <summary>
        /// Both fields start null here, so anyone reading them must allow for null.
        /// </summary>
        public DefineDefaultLabel()
        {
            this.Define = null;
            this.DefaultLabel = null;
        }
        public DefineDefaultLabel(string Define, string DefaultLabel)
        {
            this.Define = Define;
            this.DefaultLabel = DefaultLabel;
        }
    }
}
