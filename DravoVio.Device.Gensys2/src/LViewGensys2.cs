namespace DravoVio.Device.Gensys2
{
    /// <summary>
    /// Base of the GENSYS 2.0 pages: a UserControl with a title and the device it shows.
    /// </summary>
    public class LViewGensys2 : LViewAS
    {
    }
}
