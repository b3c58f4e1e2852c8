namespace DravoVio.Device.Lorrotec2V2
{
    /// <summary>
    /// View for the pages of this module; all behaviour comes from Lorrotec2V1's.
    /// </summary>
    public class LViewLorrotec2 : Lorrotec2V1.LViewLorrotec2
    {
        public LViewLorrotec2() : base()
        {

        }
    }
}
