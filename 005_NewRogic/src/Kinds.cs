/*
 * Kind constants and enums of the editor: the chip-kind ranges that RePosition and the snapshot
 * parser test, the kinds the snapshot writer dispatches on, the kinds of parsed lists, and the
 * indices and flags of the calculate, while and matrix dialogs. The values are those the literal
 * twins of each use in MainFrame.3, MainFrame.10 and SnapShot carry.
 */
namespace NewRogic
{
    /// <summary>
    /// Chip-kind bounds of the client area: CLIENT_USER_FUNCTION is the function chip,
    /// kinds above CLIENT_KONST and below CLIENT_THEN are containers, CLIENT_IF_ELSE is the If
    /// chip, and kinds above CLIENT_SLICE_EXP are end chips
    /// </summary>
    public static class Defines
    {
        public const int CLIENT_USER_FUNCTION = 10;
        public const int CLIENT_KONST = 110;
        public const int CLIENT_IF_ELSE = 140;
        public const int CLIENT_SLICE_EXP = 180;
        public const int CLIENT_THEN = 190;
    }

    /// <summary>
    /// THIN_NPDU is the servo kind, the second kind that has chip information to draw
    /// </summary>
    public static class MData
    {
        public const int THIN_NPDU = 30;
    }

    /// <summary>
    /// Chip kinds of the snapshot writer. NONE (the start chip) and ELSE (the function end chip)
    /// write nothing.
    /// </summary>
    public enum SubChips
    {
        NONE = 0,
        FUNCTION = 10,
        DCMOTOR = 20,
        SERVO = 30,
        VOICE = 40,
        MATRIX = 50,
        ON = 60,
        OFF = 70,
        VARIABLE = 80,
        CALCULATE = 90,
        DELAY = 100,
        BREAK = 110,
        WHILE = 120,
        LOOP = 130,
        IF = 140,
        REMOCON = 150,
        REMOCON8 = 151,
        BTREMOCON = 152,
        BTREMOCON10 = 153,
        IRSENSOR = 160,
        MagneticSENSOR = 161,
        PIRSENSOR = 162,
        TiltSENSOR = 163,
        COLORSENSOR = 164,
        CONTACT = 170,
        RAND = 180,
        IF_END = 210,
        ELSE = 260
    }

    /// <summary>
    /// Kind of a list being parsed: the main chain, an unlinked chain, a function body, the body
    /// of a condition chip, and the else branch of an If chip
    /// </summary>
    public enum ParsedKind
    {
        MAINTOP = 1,
        UNLINKED = 2,
        FUNCTION = 3,
        CONDITION = 4,
        ELSE = 5
    }

    /// <summary>
    /// Error of the snapshot parser; 0 is no error
    /// </summary>
    public enum ERROR_CODE
    {
        WRONG_OUTPORT = 1
    }

    /// <summary>
    /// Error of the file parser; 0 is no error
    /// </summary>
    public enum ENUM_ERRORCODE
    {
        OUTPORT = 1
    }

    /// <summary>
    /// Index of the variable combo boxes and text boxes of the calculate and while dialogs
    /// </summary>
    public enum ENUM_VAR
    {
        FIRST = 0,
        SECOND = 1,
        THIRD = 2
    }

    /// <summary>
    /// Operator of the calculate dialog's Flag
    /// </summary>
    public enum ENUM_CAL
    {
        PLUS = 0,
        MINUS = 1,
        MULTIPLICATION = 2,
        DIVISION = 3
    }

    /// <summary>
    /// Comparison of the while dialog's Flag: EQUAL_ZERO loops for ever
    /// </summary>
    public enum ENUM_FLAG
    {
        EQUAL_ZERO = 0,
        EQUAL = 1,
        NOT_EQUAL = 2,
        LESS_THAN = 3,
        LESS_EQUA_THAN = 4,
        BIGGER_THAN = 5,
        BIGGER_EQUAL_THAN = 6
    }

    /// <summary>
    /// Index of the while dialog's images
    /// </summary>
    public enum ENUM_WHILE
    {
        EQUAL_ZERO = 0
    }

    /// <summary>
    /// Rotation of the dot-matrix dialog's FlagRotate (Matrix_1.png to Matrix_4.png)
    /// </summary>
    public enum ENUM_ROTATE
    {
        ROTATE_90 = 0,
        ROTATE_270 = 1,
        ROTATE_0 = 2,
        ROTATE_180 = 3
    }

    /// <summary>
    /// Colour of one dot of the dot-matrix dialog
    /// </summary>
    public enum ENUM_MATRIX
    {
        NONE = 0,
        GREEN = 1,
        RED = 2,
        BOTH = 3
    }
}
