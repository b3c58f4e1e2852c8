/*
 * Base of this module's page views; it adds nothing to LViewAS.
 */
namespace DravoVio.Device.Lorrotec2V1
{
    public class LViewLorrotec2 : LViewAS
    {
        public LViewLorrotec2() : base()
        {

        }
    }
}
