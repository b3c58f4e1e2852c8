/*
 * Holds firmware-related constants: CAN protocol and ECU codes, variable numbers, variable-number
 * ranges, short text fragments in four languages and warning templates built from those fragments.
 * A template names fragments with placeholders such as %%t0697, whose digits match a field name
 * shared by every Text_ class, so the same template reads in any language once the placeholders
 * are replaced. Variable numbers in the templates appear as V followed by the number held in
 * Variable.
 */
namespace DravoVio.Device.Gensys2.Define_Firmware
{
    /// <summary>
    /// Numeric codes compared against firmware settings; the three CAN protocol values run 0 to 2.
    /// </summary>
    public static class Constante
    {
     //firmware constants
        public const int CAN_PROTOCOL_CANOPEN = 0;
        public const int CAN_PROTOCOL_MTU_MDEC = 1;
        public const int CAN_PROTOCOL_J1939 = 2;

        public const int NB_CANOPEN_IN = 13;

        public const int ECU_MTU_MDEC = 3;

        public const int J1939_NONE = 0;
        public const int J1939_MTU = 11;
        /// <summary>
        /// The J1939 values are not in order, since GENERIC is 5 while MTU is 11, so their size
        /// carries no ranking and code should compare them by name.
        /// </summary>
        public const int J1939_GENERIC = 5;

    }
    /// <summary>
    /// Firmware variable numbers; several match numbers quoted in Messages, e.g.
    /// D1_RELAY_A1_FUNCTION 1989 is the V1989 of TEXT_WARNING_RELAIS_A1 and D1_J1939_ENGINE_MODEL
    /// 4034 is the V4034 of TEXT_WARNING_J1939_GENERIC.
    /// </summary>
    public static class Variable
    {
        public const int D1_TM_CRANK = 4079;
        public const int D1_OPT4_PROTOCOL = 1855;
        public const int D1_J1939_ENGINE_MODEL = 4034;
        public const int D1_J1939_ECU_MODEL = 4068;
        public const int D1_TSC1_SELECTED = 4069;
        public const int D1_C2S_STABIL_TIME = 4108;
        public const int D1_ACT_500_HZ = 1639;
        public const int D1_SPEED_AMP = 1076;
        public const int D1_SPEED_OFFSET = 1077;
        public const int D1_RELAY_A1_FUNCTION = 1989;
        public const int D1_CRANK_ACTIF = 2018;
        public const int D1_RELAY_A2_FUNCTION = 1916;
        public const int D1_FUEL_ACTIF = 2019;
        public const int D1_MODE_DEMO_ALARM = 4135;
        public const int D1_INHIBIT_VAR09 = 1616;
        public const int D1_INHIBIT_VAR04 = 1611;
        public const int D1_MOD_ID_IN01 = 1518;
        public const int D1_VI01_FUNCTION = 1328;
        public const int D1_VI11_FUNCTION= 1368;
        public const int D1_VI21_FUNCTION = 1680;
        public const int D1_VI31_FUNCTION = 1690;
        public const int D1_EXIST_LOGIC_PULSE_FREQUENCY = 2906;
        public const int D1_EXIST_LOGIC_PULSE_VOLTAGE = 2907;
        public const int D1_DIV_G_SPEED = 1481;
        public const int D1_DIV_P_SPEED = 1482;
        public const int D1_DIV_I_SPEED = 1483;
        public const int D1_DIV_D_SPEED = 1484;
        public const int D1_INT_SPEED_GOV_G = 1087;
        public const int D1_INT_SPEED_GOV_P = 1088;
        public const int D1_INT_SPEED_GOV_I = 1089;
        public const int D1_INT_SPEED_GOV_D = 1090;
        public const int D1_J1939_ERROR_DELAY = 1017;
        public const int D1_CANOPEN_ERROR_DELAY = 1925;
        public const int D1_TM_FAULT_RESET = 1517;
        public const int D1_TM_PULSE_PLUS_MINUS_F = 1600;
        /// <summary>
        /// Derived from the F entry, so it is 1601 and moves with it if 1600 changes.
        /// </summary>
        public const int D1_TM_PULSE_PLUS_MINUS_U = D1_TM_PULSE_PLUS_MINUS_F + 1;
        public const int D1_EXCIT_SPEED = 1896;
        public const int D1_TM_REMOTE_START_STOP = 1990;
        public const int D1_J1939_SCAN_DELAY = 4067;
    }

    /// <summary>
    /// Boundaries of variable-number ranges: block 1 (1006 to 2000) contains the two old CANopen
    /// sections 1518 to 1596 and 1875 to 1893, and block 4 (4000 to 5000) contains the two version
    /// starts 4135 and 4224.
    /// </summary>
    public static class VariableVersionChange
    {
     //exceptions on delta/vmax/vmin/dyn_users var (Cat,S19,S21, for example).
        public const int START_BLOCK1 = 1006;
        /// <summary>
        /// Equals D1_MOD_ID_IN01 (1518), so that variable is the first of old CANopen section 1.
        /// </summary>
        public const int START_SECTION1_OLDCANopenConfig = 1518;
        public const int END_SECTION1_OLDCANopenConfig = 1596;
        public const int START_SECTION2_OLDCANopenConfig = 1875;
        public const int END_SECTION2_OLDCANopenConfig = 1893;
        public const int END_BLOCK1 = 2000;
        
        public const int START_BLOCK4 = 4000;
        /// <summary>
        /// Equals D1_MODE_DEMO_ALARM (4135), so that variable opens the range counted from this
        /// version.
        /// </summary>
        public const int v5_00_First_Var = 4135;
        public const int v5_01_First_Var = 4224;
        public const int END_BLOCK4 = 5000;

        public const int START_BLOCK_Bitfields = 6525;
        public const int END_BLOCK_Bitfields = 6530;
    }
    /// <summary>
    /// Message fragments of at most 28 characters; longer phrases are cut, even mid-word, and
    /// continued in the next field, e.g. t0697 plus t0698 gives "adjusted to match new firmware
    /// usage".
    /// </summary>
    public static class Text_EN
    {
        public const string t0694 = "PWM 500Hz settings updated (";
        public const string t0695 = "E1076, E1077)";
        public const string t0696 = "See technical documentation";
        public const string t0697 = "adjusted to match new firmwa";
        public const string t0698 = "re usage";
        public const string t0699 = "Check J1939 pameters";
        public const string t0700 = "CAN bus switching is not sup";
        public const string t0701 = "ported anymore using";
        public const string t0702 = "Check virtual and CANopen in";
        public const string t0703 = "puts";
        public const string t0704 = "according to new firmware us";
        public const string t0705 = "age";
        public const string t0706 = "Check pulse centering";
    }
    /// <summary>
    /// French fragments are cut by the same width, so the pieces differ from English: t0694 here
    /// ends at "E" and t0695 supplies "1077)".
    /// </summary>
    public static class Text_FR
    {
        public const string t0694 = "PWM 500Hz ajuste (E1076 et E";
        public const string t0695 = "1077)";
        public const string t0696 = "Voir documentation technique";
        public const string t0697 = "adapte a ce logiciel plus re";
        public const string t0698 = "cent";
        public const string t0699 = "Verifier les param. J1939";
        public const string t0700 = "L'aiguillage CAN n'est plus ";
        public const string t0701 = "controle via";
        public const string t0702 = "Verif. les entrees virtuelle";
        public const string t0703 = "s et CANopen";
        public const string t0704 = "sur ce logiciel plus recent";
        public const string t0705 = "";
        public const string t0706 = "Verif. le centrage par pulse";
    }
    /// <summary>
    /// Every field holds the same English text as Text_EN.
    /// </summary>
    public static class Text_ES
    {
        public const string t0694 = "PWM 500Hz settings updated (";
        public const string t0695 = "E1076, E1077)";
        public const string t0696 = "See technical documentation";
        public const string t0697 = "adjusted to match new firmwa";
        public const string t0698 = "re usage";
        public const string t0699 = "Check J1939 pameters";
        public const string t0700 = "CAN bus switching is not sup";
        public const string t0701 = "ported anymore using";
        public const string t0702 = "Check virtual and CANopen in";
        public const string t0703 = "puts";
        public const string t0704 = "according to new firmware us";
        public const string t0705 = "age";
        public const string t0706 = "Check pulse centering";
    }
    /// <summary>
    /// Same English text as Text_EN, field for field.
    /// </summary>
    public static class Text_IT
    {
        public const string t0694 = "PWM 500Hz settings updated (";
        public const string t0695 = "E1076, E1077)";
        public const string t0696 = "See technical documentation";
        public const string t0697 = "adjusted to match new firmwa";
        public const string t0698 = "re usage";
        public const string t0699 = "Check J1939 pameters";
        public const string t0700 = "CAN bus switching is not sup";
        public const string t0701 = "ported anymore using";
        public const string t0702 = "Check virtual and CANopen in";
        public const string t0703 = "puts";
        public const string t0704 = "according to new firmware us";
        public const string t0705 = "age";
        public const string t0706 = "Check pulse centering";
    }

    /// <summary>
    /// Templates start with a numbered WARNING tag, then placeholders and literal text, and end
    /// with "\n\r"; placeholders placed side by side, like %%t0697%%t0698, join the two halves of
    /// one cut phrase.
    /// </summary>
    public static class Messages
    {
     //WARNING messages definition in XY language
        public const string TEXT_WARNING_J1939_GENERIC = "WARNING 004: V4034 %%t0697%%t0698.\n\r";
        /// <summary>
        /// The extra \n splits this warning over two lines, the second holding the t0699 text.
        /// </summary>
        public const string TEXT_WARNING_J1939_V301 = "WARNING 005: J1939 %%t0697%%t0698.\n %%t0699.\n\r";
        public const string TEXT_WARNING_PWM_CAT = "WARNING 001: %%t0694%%t0695.\n\r";
        public const string TEXT_WARNING_RELAIS_A1 = "WARNING 002: V1989 %%t0697%%t0698.\n\r";
        public const string TEXT_WARNING_RELAIS_A2 = "WARNING 003: V1916 %%t0697%%t0698.\n\r";
        public const string TEXT_WARNING_BUSCAN_INVERSE = "WARNING 006: %%t0700%%t0701\nV1611,V1611.\n\r";
        public const string TEXT_WARNING_CANOPEN_VIRTUAL = "WARNING 007: %%t0702%%t0703\n%%t0704%%t0705.\n\r";
        public const string TEXT_WARNING_PULSE = "WARNING 008: %%t0706 %%t0704%%t0705.\n\r";
        /// <summary>
        /// Carries no number and only points to the documentation text t0696.
        /// </summary>
        public const string TEXT_WARNING_VOIR_DOCUMENTATION = "WARNING(s): %%t0696.\n\r";
    }
}
