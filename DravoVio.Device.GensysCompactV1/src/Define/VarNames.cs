namespace DravoVio.Device.GensysCompactV1.Define
{
    /// <summary>
    /// Names of the generator meter variables, read as text (ToString gives the variable name).
    /// </summary>
    public enum GEN_VAR_NAMES { D1_GEN_RUN_MINUTES, D1_GEN_LSB_HOUR, D1_GEN_MSB_HOUR, D1_GEN_LSB_KWH, D1_GEN_MSB_KWH, D1_GEN_LSB_KVARH, D1_GEN_MSB_KVARH }

    /// <summary>
    /// Names of the bus meter variables, read as text (ToString gives the variable name).
    /// </summary>
    public enum MAINS_VAR_NAMES { D1_BUS_LSB_KWH, D1_BUS_MSB_KWH, D1_BUS_LSB_KVARH, D1_BUS_MSB_KVARH, D1_MAINS_KW_MEAS }
}
