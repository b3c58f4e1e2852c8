/// <summary>
/// Gathers the constants the updater work relies on: the updater executable and backup file names,
/// command-line switch strings, relative software and firmware directory names, one firmware folder
/// name per product family, and integer result codes. Every member is a compile-time constant, so
/// any other assembly that reads one embeds its value when that assembly is built.
/// </summary>
public static class UpdaterSharedConst
{
    public const string UPDATER_NAME = "Updater.exe";
    public const string TEMP_CONF_NAME = "BackupConf.txt";

    public const string INSTALL_CMD = "-install";
    public const string SOFT_UPDATE_CMD = "-s";
    public const string FIRMWARE_UPDATE_CMD = "-f";
    /// <summary>
    /// MISSING_KEY_CMD and MISSING_DIR_CMD differ only in their last letter, and every switch value
    /// here is distinct.
    /// </summary>
    public const string MISSING_KEY_CMD = "-ck";
    public const string MISSING_DIR_CMD = "-cd";
    public const string DISPLAY_TEST = "-test";

    public const string SOFT_BASE_DIR= @"TorvoZa\MelroFen Software";
    /// <summary>
    /// The firmware base path is the software base path plus a Firmwares folder; both are relative
    /// and backslash-separated, with no drive or root.
    /// </summary>
    public const string FIRMWARE_BASE_DIR = @"TorvoZa\MelroFen Software\Firmwares";

    /// <summary>
    /// Single folder names with no separator, one per product family.
    /// </summary>
    public const string GENSYS2_FIRMWARE_DIR = "GENSYS2.0";
    public const string COMPACT_AMF_FIRMWARE_DIR = "GENSYS Compact AMF";
    public const string COMPACT_PRIME_FIRMWARE_DIR = "GENSYS Compact PRIME";
    public const string COMPACT_MAINS_FIRMWARE_DIR = "GENSYS Compact MAINS";
    public const string COMPACT_SYNCHRO_FIRMWARE_DIR = "GENSYS Compact SYNCHRO";
    public const string COMPACT_MASTER_FIRMWARE_DIR = "MASTER Compact";
    public const string COMPACT_MASTER1B_FIRMWARE_DIR = "MASTER 1B Compact";
    public const string COMPACT_BTB_FIRMWARE_DIR = "BTB Compact";

    //Firmware dir for all extensions except .cre 
    public const string COMPACT_FIRMWARE_DIR = "GENSYS Compact v1.2";
    public const string LORROTEC2_FIRMWARE_DIR = "LORROTEC2.0";



    // static result codes
    public const int DO_UPDATE = 1;
    /// <summary>
    /// Zero is success, DO_UPDATE is the only positive code, and each failure is a distinct
    /// negative number from -1 down to -16.
    /// </summary>
    public const int PROCESS_OK = 0;
    public const int INSTALL_PROCESS_ADMIN_RIGHTS_DECLINED = -1;
    public const int INSTALL_PROCESS_TIMEOUT = -2;
    public const int XML_BAD_FORMAT = -3;
    public const int PROCESS_UNKNOWN_ERROR = -4;
    public const int URL_MALFORMED_ERROR = -5;
    public const int LINK_NOT_FOUND = -6;
    public const int UNSUPORTED_SOFT_EXTENSION = -7;
    public const int DLLINK_SUBSTRING_ERROR = -8;
    public const int VERSION_SUBSTRING_ERROR = -9;
    public const int DEFLATE_ZIP_ERROR_ON_READING = -10;
    public const int DEFLATE_ZIP_ERROR_ON_CREATE = -11;
    public const int XML_SAVE_ERROR = -12;
    public const int XML_LOAD_ERROR = -13;
    public const int USER_CANT_WRITE_TO_PATH = -14;
    public const int PRODUCT_NOT_MANAGED = -15;


    public const int WRONG_SCRIPT_PARAMETERS = -16;


}
