/// <summary>
/// Holds the names and codes shared with the updater: the executable and temporary backup file
/// names, command-line switches, folder names for the software and each product's firmware, and
/// integer result codes where 0 means success and negative values name a failure.
/// </summary>
public static class UpdaterSharedConst
{

    public const string UPDATER_NAME = "Updater.exe";
    public const string TEMP_CONF_NAME = "BackupConf.txt";//nom de l'aute configuration lors d'une mise à jour

    /******************************************************* COMMANDES */
    /// <summary>
    /// sera utilisé pour lancer une demande de téléchargement + installation sur log user
    public const string INSTALL_CMD = "-install";
    /// <summary>
    /// Short switches passed on the updater command line; each is a distinct literal, so a new
    /// switch must not reuse one of these strings.
    /// </summary>
    public const string SOFT_UPDATE_CMD = "-s";
    public const string FIRMWARE_UPDATE_CMD = "-f";
    public const string MISSING_KEY_CMD = "-ck"; //missing generator key
    public const string MISSING_DIR_CMD = "-cd"; //missing directory
    public const string DISPLAY_TEST = "-test"; //for test purpose only, allow to display users updates test messages

    /******************************************* ARBORECENCE UTILISATEUR */
    public const string SOFT_BASE_DIR = "Example Vendor\\Example Config Software";
    /// <summary>
    /// The regular string uses doubled backslashes, so this is SOFT_BASE_DIR with one more
    /// Firmwares level; changing one base path without the other breaks that nesting.
    /// </summary>
    public const string FIRMWARE_BASE_DIR = "Example Vendor\\Example Config Software\\Firmwares";
    public const string GENSYS2_FIRMWARE_DIR = "GENSYS2.0";
    public const string COMPACT_AMF_FIRMWARE_DIR = "GENSYS Compact AMF";   
    public const string COMPACT_PRIME_FIRMWARE_DIR = "GENSYS Compact PRIME";
    public const string COMPACT_MAINS_FIRMWARE_DIR = "GENSYS Compact MAINS";
    public const string COMPACT_SYNCHRO_FIRMWARE_DIR = "GENSYS Compact SYNCHRO";
    public const string COMPACT_MASTER_FIRMWARE_DIR = "MASTER Compact";
    public const string COMPACT_MASTER1B_FIRMWARE_DIR = "MASTER 1B Compact";
    public const string COMPACT_BTB_FIRMWARE_DIR = "BTB Compact";
    public const string COMPACT_FIRMWARE_DIR = "GENSYS Compact v1.2";
    public const string LORROTEC2_FIRMWARE_DIR = "LORROTEC2.0";



    /*************************************************** RETOUR PROCÉDURE */

    public const int DO_UPDATE = 1;

    /// <summary>
    /// Zero is success and the errors run -1 to -16 without gaps; DO_UPDATE above is the only
    /// positive value, so it cannot collide with these.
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
