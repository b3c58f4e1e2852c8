namespace DravoVio.Device.GenericCANOpenV1
{
    /// <summary>
    /// Input function value (a variable number) of the mains return input.
    /// </summary>
    public enum DigitalInputParameters { RETOUR_SECTEUR = 4555 }

    /// <summary>
    /// Function value of an input that is not used.
    /// </summary>
    public enum DigitalLabelsParameters { DIJ_NOTUSED = 0 }

    /// <summary>
    /// Value of the "not used" item of the input function lists.
    /// </summary>
    public enum LItemVWGensysCompact { Not_used = 0 }
}
