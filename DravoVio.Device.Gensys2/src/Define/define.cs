/*
 * Declares the enumerations shared by the device code, most with explicit numbers: command,
 * element type, identifier and name codes, cell lengths, page and file-dialog kinds, configuration
 * error kinds and filling-input selectors.
 */
namespace DravoVio.Device.Gensys2.Define
{
    public enum LCommand
    {
        GET = 10,
        SET = 11,
        STATE = 12,
    }

    public enum LType
    {
        TYPEDEF = 10,
        /// <summary>
        /// PARAM and TEXT count on from TYPEDEF as 11 and 12, while FILE jumps to 15, leaving 13
        /// and 14 unused.
        /// </summary>
        PARAM,
        TEXT,
		FILE = 15,
    }

    public enum LIdentify
    {
        GEN = 0,
        LCD = 1,
        COM = 2,
        SOF = 3,
    }

    public enum LName
    {
        VERSION = 1,
        PASSWORD = 3,
        REG1_BLOCK0 = 60,
        REG2_BLOCK0 = 70,
        FILE_CONFIG = 80,
		FILE_PARAM = 81,
		FILE_LABEL = 82,
        FILE_UNIT = 83,
        ALARM = 90,
        FAULT = 91,
        LOG = 92
    }

    public enum LCommType
    {
        SCADA = 0,
        /// <summary>
        /// Members after SCADA count up by one, so BLOCS ends at 16; inserting a member shifts
        /// every later value.
        /// </summary>
        CONFIG,
        LOGO,
        FAULTALARM,
        LOGGING,
        PASSWORD,
        TEST,
        SCADA_ONE,
        VERSION,
        SCADA_UNIT,
        EQUATION,
        ALL,
        HTTP,
        FILE,
        PAGE,
        UPDATE,
		BLOCS
    }

    public enum LCellLen
    {
        PARAM = 2,
        TEXT = 14
    }

    public enum PageType
    {
        SCADA = 1,
        CONFIG = 2,
        SYSTEM = 3,
    }

    public enum LFileDialogType
    {
        OPEN_CONFIG_FILE = 0,
        OPEN_UPLOAD_FILE = 1,
        OPEN_UPLOAD_LOGO = 2,
        SAVE_AS = 3,
        SAVE_DOWNLOADED_FILE = 4,
        SAVE_CURVE = 5
    }

    public enum ConfigErs
    {
        VarNumber = 0,
        VarValue,
        OutOfRange,
        AccessRestricted,
        EquTextTooBig,
        AccessDenied
    }


    public enum FillingInputsType
    {
        FUEL_FILLING_INPUT = 0,
        OIL_FILLING_INPUT,
        COOLANT_FILLING_INPUT,
        ALL_FILLING_INPUTS,
    }
}
