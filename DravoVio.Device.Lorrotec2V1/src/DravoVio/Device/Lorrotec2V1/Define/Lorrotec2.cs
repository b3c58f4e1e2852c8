namespace DravoVio.Device.Lorrotec2V1.Define
{
    /// <summary>
    /// Product of the range. The values are the product indices that New device hands to the
    /// device constructor, so (Lorrotec2)productType gives the product.
    /// </summary>
    public enum Lorrotec2 : int { SYNCHRO = 10, ILS = 11, PMS = 12 }
}
