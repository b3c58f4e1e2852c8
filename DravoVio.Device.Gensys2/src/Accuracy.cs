/*
 * Describes a decimal accuracy as a place count, with a label and code value that the place
 * constructor fills in; LConstantGensys2 stores these by Name and finds them by Value.
 */
namespace DravoVio.Device.Gensys2
{
	using System.Xml;
	using System.Xml.Serialization;
	
	/**
		* Class Accuracy
		*/
	public class LAccuracy : LItem
	{
		// Dix puissance -Place
        [System.Xml.Serialization.XmlAttribute]
		public int Place { get; set; }
		
		// Default constructor
		public LAccuracy() : base()
		{
            Place = 0;
			Label = "1";
		}
        public LAccuracy(int place) : base()
        {
            Place = place;
            // Value is place times 16384, so place 2 gives 32768; any place outside 0 to 3 keeps
            // the base label "__UNKNOWN__" and Value -1.
            switch (place)
            {
                case 0:
                    Label = "1";
                    Value = 0;
                    break;
                case 1:
                    Label = "0.1";
                    Value = 16384;
                    break;
                case 2:
                    Label = "0.01";
                    Value = 32768;
                    break;
                case 3:
                    Label = "0.001";
                    Value = 49152;
                    break;
                default:
                    break;
            }
        }
	} // end of Accuracy
}
