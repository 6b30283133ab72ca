/*
 * Holds integer constants for SWT event types, style bits, key codes, dialog flags, colors,
 * cursors, and graphics and image options, so plugin code can test and build values exchanged with
 * SWT widgets. The class has no methods and keeps no state, and every member is a compile-time
 * constant. Constants written as shifts are bit flags, combined with | and tested with &, while
 * plain numbers are ordinals meant only for equality checks. Many names share one bit across
 * groups: SEPARATOR, TOGGLE, MULTI, INDETERMINATE and KEYPAD are all 1 << 1. A value therefore
 * only has meaning together with the widget or field it was read from.
 */
namespace Ranorex.Plugin
{
    /// <summary>
    /// This class contains the style constants of swt.
    /// </summary>
    /// <remarks>These constants are read from swt's org.eclipse.swt.SWT class.</remarks>
    /// <exclude/>
    /// <internal/>
    internal sealed class SwtStyle
    {
        /// <summary>
        /// The events.
        /// </summary>
        public const int None = 0, KeyDown = 1, KeyUp = 2, MouseDown = 3, MouseUp = 4, MouseMove = 5, MouseEnter = 6, MouseExit = 7, MouseDoubleClick = 8, Paint = 9, Move = 10, Resize = 11, Dispose = 12, Selection = 13, DefaultSelection = 14, FocusIn = 15, FocusOut = 16, Expand = 17, Collapse = 18, Iconify = 19, Deiconify = 20, Close = 21, Show = 22, Hide = 23, Modify = 24, Verify = 25, Activate = 26, Deactivate = 27, Help = 28, DragDetect = 29, Arm = 30, Traverse = 31, MouseHover = 32, HardKeyDown = 33, HardKeyUp = 34, MenuDetect = 35, SetData = 36, MouseVerticalWheel = 37, MouseHorizontalWheel = 38, MouseWheel = 37, Settings = 39, EraseItem = 40, MeasureItem = 41, PaintItem = 42, ImeComposition = 43, OrientationChange = 44, Skin = 45, OpenDocument = 46, Touch = 47, Gesture = 48, Segments = 49, PreEvent = 50, PostEvent = 51, Sleep = 52, Wakeup = 53;

        /// <summary>
        /// The event details.
        /// </summary>
        public const int COMPOSITION_CHANGED = 1, COMPOSITION_OFFSET = 2, COMPOSITION_SELECTION = 3;

        /// <summary>
        /// The widget information state.
        /// </summary>
        public const int DRAG = 1 << 0, SELECTED = 1 << 1, FOCUSED = 1 << 2, BACKGROUND = 1 << 3, FOREGROUND = 1 << 4, HOT = 1 << 5;

        /// <summary>
        /// The traverse constants.
        /// </summary>
        public const int TRAVERSE_NONE = 0, TRAVERSE_ESCAPE = 1 << 1, TRAVERSE_RETURN = 1 << 2, TRAVERSE_TAB_PREVIOUS = 1 << 3, TRAVERSE_TAB_NEXT = 1 << 4, TRAVERSE_ARROW_PREVIOUS = 1 << 5, TRAVERSE_ARROW_NEXT = 1 << 6, TRAVERSE_MNEMONIC = 1 << 7, TRAVERSE_PAGE_PREVIOUS = 1 << 8, TRAVERSE_PAGE_NEXT = 1 << 9;

        /// <summary>
        /// The gesture constants.
        /// </summary>
        public const int GESTURE_BEGIN = 1 << 1, GESTURE_END = 1 << 2, GESTURE_ROTATE = 1 << 3, GESTURE_SWIPE = 1 << 4, GESTURE_MAGNIFY = 1 << 5, GESTURE_PAN = 1 << 6;

        /// <summary>
        /// The touch state constants.
        /// </summary>
        public const int TOUCHSTATE_DOWN = 1 << 0, TOUCHSTATE_MOVE = 1 << 1, TOUCHSTATE_UP = 1 << 2;

        /// <summary>
        /// The menu constants.
        /// </summary>
        public const int MENU_MOUSE = 0, MENU_KEYBOARD = 1;

        /// <summary>
        /// The args constants.
        /// </summary>
        public const int CHANGED = 1 << 1, DEFER = 1 << 2;

        /// <summary>
        /// The general constants.
        /// </summary>
        public const int NONE = 0, NULL = 0, DEFAULT = -1, OFF = 0, ON = 1, LOW = 1, HIGH = 2;

        /*
		 * Widget Styles
		 */
        /// <summary>
        /// The widget styles.
        /// </summary>
        public const int BAR = 1 << 1, DROP_DOWN = 1 << 2, POP_UP = 1 << 3, SEPARATOR = 1 << 1, SEPARATOR_FILL = -2, TOGGLE = 1 << 1, ARROW = 1 << 2, PUSH = 1 << 3, RADIO = 1 << 4, CHECK = 1 << 5, CASCADE = 1 << 6, MULTI = 1 << 1, SINGLE = 1 << 2, READ_ONLY = 1 << 3, WRAP = 1 << 6, SEARCH = 1 << 7, SIMPLE = 1 << 6, PASSWORD = 1 << 22, SHADOW_IN = 1 << 2, SHADOW_OUT = 1 << 3, SHADOW_ETCHED_IN = 1 << 4, SHADOW_ETCHED_OUT = 1 << 6, SHADOW_NONE = 1 << 5, INDETERMINATE = 1 << 1, TOOL = 1 << 2, NO_TRIM = 1 << 3, RESIZE = 1 << 4, TITLE = 1 << 5, CLOSE = 1 << 6, MENU = 1 << 6, MIN = 1 << 7, MAX = 1 << 10, H_SCROLL = 1 << 8, V_SCROLL = 1 << 9, NO_SCROLL = 1 << 4, BORDER = 1 << 11, CLIP_CHILDREN = 1 << 12, CLIP_SIBLINGS = 1 << 13, ON_TOP = 1 << 14, SHEET = 1 << 28, SHELL_TRIM = TITLE | CLOSE | MIN | MAX | RESIZE, DIALOG_TRIM = TITLE | CLOSE | BORDER, MODELESS = 0, PRIMARY_MODAL = 1 << 15, APPLICATION_MODAL = 1 << 16, SYSTEM_MODAL = 1 << 17, HIDE_SELECTION = 1 << 15, FULL_SELECTION = 1 << 16, FLAT = 1 << 23, SMOOTH = 1 << 16, NO_BACKGROUND = 1 << 18, NO_FOCUS = 1 << 19, NO_REDRAW_RESIZE = 1 << 20, NO_MERGE_PAINTS = 1 << 21, NO_RADIO_GROUP = 1 << 22, LEFT_TO_RIGHT = 1 << 25, RIGHT_TO_LEFT = 1 << 26, MIRRORED = 1 << 27, EMBEDDED = 1 << 24, VIRTUAL = 1 << 28, DOUBLE_BUFFERED = 1 << 29, TRANSPARENT = 1 << 30, FLIP_TEXT_DIRECTION = unchecked((int)1 << 31), UP = 1 << 7, UNDERLINE_SINGLE = 0, UNDERLINE_DOUBLE = 1, UNDERLINE_ERROR = 2, UNDERLINE_SQUIGGLE = 3, UNDERLINE_LINK = 4, BORDER_SOLID = 1 << 0, BORDER_DASH = 1 << 1, BORDER_DOT = 1 << 2, TOP = 1 << 7, DOWN = 1 << 10, BOTTOM = 1 << 10, LEAD = 1 << 14, LEFT = 1 << 14, TRAIL = 1 << 17, RIGHT = 1 << 17, CENTER = 1 << 24, HORIZONTAL = 1 << 8, VERTICAL = 1 << 9, DATE = 1 << 5, TIME = 1 << 7, CALENDAR = 1 << 10, SHORT = 1 << 15, MEDIUM = 1 << 16, LONG = 1 << 28;

        /// <summary>
        /// The browser formats.
        /// </summary>
        public const int MOZILLA = 1 << 15, WEBKIT = 1 << 16;

        /// <summary>
        /// The information window styles.
        /// </summary>
        public const int BALLOON = 1 << 12;

        /// <summary>
        /// The keyboard modifier styles.
        /// </summary>
        public const int BEGINNING = 1 << 0, FILL = 1 << 2, DBCS = 1 << 1;
        /// <summary>
        /// Flags on bits 2 to 5; ALPHA has the same value as FILL on the line above, so the number
        /// alone cannot tell the two groups apart.
        /// </summary>
        public const int ALPHA = 1 << 2, NATIVE = 1 << 3, PHONETIC = 1 << 4, ROMAN = 1 << 5;
        /// <summary>
        /// Modifier bits 16, 17, 18 and 22; CONTROL is an alias of CTRL, and COMMAND has the same
        /// value as PASSWORD and NO_RADIO_GROUP. KEY_MASK covers only bits 0 to 15 and bit 24, so
        /// ANDing a value with it removes all of these modifiers.
        /// </summary>
        public const int ALT = 1 << 16, SHIFT = 1 << 17, CTRL = 1 << 18, CONTROL = 1 << 18, COMMAND = 1 << 22;
        /// <summary>
        /// Button bits skip 22 and 24, which COMMAND and KEYCODE_BIT hold. ALT through BUTTON5
        /// therefore use nine distinct bits, and any of them can be ORed with a key code into one
        /// value without overlap.
        /// </summary>
        public const int BUTTON1 = 1 << 19, BUTTON2 = 1 << 20, BUTTON3 = 1 << 21, BUTTON4 = 1 << 23, BUTTON5 = 1 << 25;

        /*
		 * Mouse Wheel Scrolling Styles
		 */
        /// <summary>
        /// The SWT mouse wheel scrolling styles.
        /// </summary>
        public const int SCROLL_LINE = 1 << 0, SCROLL_PAGE = 1 << 1;

        /*
		 * Key Constants
		 */
        /// <summary>
        /// The SWT key constants.
        /// </summary>
        public const int KEYCODE_BIT = (1 << 24);
        /// <summary>
        /// Keeps the 16 low bits plus KEYCODE_BIT, giving 0x0100FFFF. Example: CTRL | 'a' is
        /// 0x40000 | 0x61 = 0x40061, and 0x40061 &amp; KEY_MASK gives 0x61, so the modifier is
        /// stripped while characters and special key codes survive.
        /// </summary>
        public const int KEY_MASK = KEYCODE_BIT + 0xFFFF;
        /// <summary>
        /// Each special key is KEYCODE_BIT plus a small offset, so ARROW_UP is 0x1000001. Testing
        /// (code &amp; KEYCODE_BIT) != 0 separates these keys from character codes, which stay
        /// below 0x10000.
        /// </summary>
        public const int ARROW_UP = KEYCODE_BIT + 1;
        public const int ARROW_DOWN = KEYCODE_BIT + 2;
        public const int ARROW_LEFT = KEYCODE_BIT + 3;
        public const int ARROW_RIGHT = KEYCODE_BIT + 4;
        public const int PAGE_UP = KEYCODE_BIT + 5;
        public const int PAGE_DOWN = KEYCODE_BIT + 6;
        public const int HOME = KEYCODE_BIT + 7;
        public const int END = KEYCODE_BIT + 8;
        public const int INSERT = KEYCODE_BIT + 9;
        /// <summary>
        /// F1 to F20 use consecutive offsets 10 to 29, so Fn equals F1 + (n - 1); for example, F5 =
        /// F1 + 4 = KEYCODE_BIT + 14.
        /// </summary>
        public const int F1 = KEYCODE_BIT + 10;
        public const int F2 = KEYCODE_BIT + 11;
        public const int F3 = KEYCODE_BIT + 12;
        public const int F4 = KEYCODE_BIT + 13;
        public const int F5 = KEYCODE_BIT + 14;
        public const int F6 = KEYCODE_BIT + 15;
        public const int F7 = KEYCODE_BIT + 16;
        public const int F8 = KEYCODE_BIT + 17;
        public const int F9 = KEYCODE_BIT + 18;
        public const int F10 = KEYCODE_BIT + 19;
        public const int F11 = KEYCODE_BIT + 20;
        public const int F12 = KEYCODE_BIT + 21;
        public const int F13 = KEYCODE_BIT + 22;
        public const int F14 = KEYCODE_BIT + 23;
        public const int F15 = KEYCODE_BIT + 24;
        public const int F16 = KEYCODE_BIT + 25;
        public const int F17 = KEYCODE_BIT + 26;
        public const int F18 = KEYCODE_BIT + 27;
        public const int F19 = KEYCODE_BIT + 28;
        public const int F20 = KEYCODE_BIT + 29;

        /*
		 * Keypad Constants
		 */
        public const int KEYPAD = 1 << 1;
        /// <summary>
        /// Keypad offsets are not contiguous: 44 and 58 to 60 are unused, and KEYPAD_CR jumps to
        /// 80. Only the digit block below can be reached by arithmetic.
        /// </summary>
        public const int KEYPAD_MULTIPLY = KEYCODE_BIT + 42;
        public const int KEYPAD_ADD = KEYCODE_BIT + 43;
        public const int KEYPAD_SUBTRACT = KEYCODE_BIT + 45;
        public const int KEYPAD_DECIMAL = KEYCODE_BIT + 46;
        public const int KEYPAD_DIVIDE = KEYCODE_BIT + 47;
        /// <summary>
        /// KEYPAD_0 to KEYPAD_9 use offsets 48 to 57, so digit d maps to KEYPAD_0 + d; for example,
        /// KEYPAD_0 + 7 == KEYPAD_7.
        /// </summary>
        public const int KEYPAD_0 = KEYCODE_BIT + 48;
        public const int KEYPAD_1 = KEYCODE_BIT + 49;
        public const int KEYPAD_2 = KEYCODE_BIT + 50;
        public const int KEYPAD_3 = KEYCODE_BIT + 51;
        public const int KEYPAD_4 = KEYCODE_BIT + 52;
        public const int KEYPAD_5 = KEYCODE_BIT + 53;
        public const int KEYPAD_6 = KEYCODE_BIT + 54;
        public const int KEYPAD_7 = KEYCODE_BIT + 55;
        public const int KEYPAD_8 = KEYCODE_BIT + 56;
        public const int KEYPAD_9 = KEYCODE_BIT + 57;
        public const int KEYPAD_EQUAL = KEYCODE_BIT + 61;
        public const int KEYPAD_CR = KEYCODE_BIT + 80;

        /// <summary>
        /// HELP through PRINT_SCREEN continue right after KEYPAD_CR with offsets 81 to 87, and all
        /// of them still carry KEYCODE_BIT.
        /// </summary>
        public const int HELP = KEYCODE_BIT + 81;
        public const int CAPS_LOCK = KEYCODE_BIT + 82;
        public const int NUM_LOCK = KEYCODE_BIT + 83;
        public const int SCROLL_LOCK = KEYCODE_BIT + 84;
        public const int PAUSE = KEYCODE_BIT + 85;
        public const int BREAK = KEYCODE_BIT + 86;
        public const int PRINT_SCREEN = KEYCODE_BIT + 87;

        /*
		 * Dialog Class Style
		 */
        /// <summary>
        /// The dialog class SWT styles.
        /// </summary>
        public const int ICON_ERROR = 1 << 0;
        /// <summary>
        /// Icon flags use bits 0 to 4 and the buttons OK to SAVE use bits 5 to 13, so one value can
        /// carry both kinds. For example, ICON_QUESTION | YES | NO is 4 | 64 | 128 = 196.
        /// </summary>
        public const int ICON_INFORMATION = 1 << 1;
        public const int ICON_QUESTION = 1 << 2;
        public const int ICON_WARNING = 1 << 3;
        public const int ICON_WORKING = 1 << 4;
        /// <summary>
        /// ICON_SEARCH and ICON_CANCEL fall outside the icon bit range: they equal ABORT (1
        /// &lt;&lt; 9) and CANCEL (1 &lt;&lt; 8). A style holding bit 8 or 9 therefore reads as
        /// both an icon and a button.
        /// </summary>
        public const int ICON_SEARCH = 1 << 9;
        public const int ICON_CANCEL = 1 << 8;
        public const int OK = 1 << 5;
        public const int YES = 1 << 6;
        public const int NO = 1 << 7;
        public const int CANCEL = 1 << 8;
        public const int ABORT = 1 << 9;
        public const int RETRY = 1 << 10;
        public const int IGNORE = 1 << 11;
        public const int OPEN = 1 << 12;
        public const int SAVE = 1 << 13;

        /*
		 * Background Image Constants
		 */
        /// <summary>
        /// The background image constants.
        /// </summary>
        public const int INHERIT_NONE = 0;
        /// <summary>
        /// INHERIT_NONE, INHERIT_DEFAULT and INHERIT_FORCE are ordinals 0, 1 and 2, compared for
        /// equality rather than combined.
        /// </summary>
        public const int INHERIT_DEFAULT = 1;
        public const int INHERIT_FORCE = 2;

        /*
		 * System Color Constants
		 */
        /// <summary>
        /// The system color constants.
        /// </summary>
        public const int COLOR_WHITE = 1;
        /// <summary>
        /// Color ids run without gaps from 1 to 36, so none of them is 0, and a table of 37 entries
        /// can be indexed directly by the id.
        /// </summary>
        public const int COLOR_BLACK = 2;
        public const int COLOR_RED = 3;
        public const int COLOR_DARK_RED = 4;
        public const int COLOR_GREEN = 5;
        public const int COLOR_DARK_GREEN = 6;
        public const int COLOR_YELLOW = 7;
        public const int COLOR_DARK_YELLOW = 8;
        public const int COLOR_BLUE = 9;
        public const int COLOR_DARK_BLUE = 10;
        public const int COLOR_MAGENTA = 11;
        public const int COLOR_DARK_MAGENTA = 12;
        public const int COLOR_CYAN = 13;
        public const int COLOR_DARK_CYAN = 14;
        public const int COLOR_GRAY = 15;
        public const int COLOR_DARK_GRAY = 16;
        public const int COLOR_WIDGET_DARK_SHADOW = 17;
        public const int COLOR_WIDGET_NORMAL_SHADOW = 18;
        public const int COLOR_WIDGET_LIGHT_SHADOW = 19;
        public const int COLOR_WIDGET_HIGHLIGHT_SHADOW = 20;
        public const int COLOR_WIDGET_FOREGROUND = 21;
        public const int COLOR_WIDGET_BACKGROUND = 22;
        public const int COLOR_WIDGET_BORDER = 23;
        public const int COLOR_LIST_FOREGROUND = 24;
        public const int COLOR_LIST_BACKGROUND = 25;
        public const int COLOR_LIST_SELECTION = 26;
        public const int COLOR_LIST_SELECTION_TEXT = 27;
        public const int COLOR_INFO_FOREGROUND = 28;
        public const int COLOR_INFO_BACKGROUND = 29;
        public const int COLOR_TITLE_FOREGROUND = 30;
        public const int COLOR_TITLE_BACKGROUND = 31;
        public const int COLOR_TITLE_BACKGROUND_GRADIENT = 32;
        public const int COLOR_TITLE_INACTIVE_FOREGROUND = 33;
        public const int COLOR_TITLE_INACTIVE_BACKGROUND = 34;
        public const int COLOR_TITLE_INACTIVE_BACKGROUND_GRADIENT = 35;
        public const int COLOR_LINK_FOREGROUND = 36;

        /*
		 * String Format Flags
		 */
        /// <summary>
        /// The string format flags.
        /// </summary>
        public const int DRAW_TRANSPARENT = 1 << 0;
        /// <summary>
        /// Drawing flags on bits 0 to 3 combine freely; for example, DRAW_DELIMITER | DRAW_TAB is 2
        /// | 4 = 6.
        /// </summary>
        public const int DRAW_DELIMITER = 1 << 1;
        public const int DRAW_TAB = 1 << 2;
        public const int DRAW_MNEMONIC = 1 << 3;

        /*
		 * Delimiter
		 */
        /// <summary>
        /// Delimiter constants.
        /// </summary>
        public const int DELIMITER_SELECTION = 1 << 17;
        /// <summary>
        /// Both selection flags share bits with widget styles: DELIMITER_SELECTION equals RIGHT and
        /// TRAIL (1 &lt;&lt; 17), and LAST_LINE_SELECTION equals NO_REDRAW_RESIZE (1 &lt;&lt; 20).
        /// </summary>
        public const int LAST_LINE_SELECTION = 1 << 20;
        /// <summary>
        /// Error codes are ordinals from 1 to 51 with gaps at 17 to 19, 23, 25, 26, 34, 35 and 41,
        /// so an array indexed by them has unused slots.
        /// </summary>
        public const int ERROR_UNSPECIFIED = 1;
        public const int ERROR_NO_HANDLES = 2;
        public const int ERROR_NO_MORE_CALLBACKS = 3;
        public const int ERROR_NULL_ARGUMENT = 4;
        public const int ERROR_INVALID_ARGUMENT = 5;
        public const int ERROR_INVALID_RANGE = 6;
        public const int ERROR_CANNOT_BE_ZERO = 7;
        public const int ERROR_CANNOT_GET_ITEM = 8;
        public const int ERROR_CANNOT_GET_SELECTION = 9;
        public const int ERROR_CANNOT_INVERT_MATRIX = 10;
        public const int ERROR_CANNOT_GET_ITEM_HEIGHT = 11;
        public const int ERROR_CANNOT_GET_TEXT = 12;
        public const int ERROR_CANNOT_SET_TEXT = 13;
        public const int ERROR_ITEM_NOT_ADDED = 14;
        public const int ERROR_ITEM_NOT_REMOVED = 15;
        public const int ERROR_NO_GRAPHICS_LIBRARY = 16;
        public const int ERROR_NOT_IMPLEMENTED = 20;
        public const int ERROR_MENU_NOT_DROP_DOWN = 21;
        public const int ERROR_THREAD_INVALID_ACCESS = 22;
        public const int ERROR_WIDGET_DISPOSED = 24;
        public const int ERROR_MENUITEM_NOT_CASCADE = 27;
        public const int ERROR_CANNOT_SET_SELECTION = 28;
        public const int ERROR_CANNOT_SET_MENU = 29;
        public const int ERROR_CANNOT_SET_ENABLED = 30;
        public const int ERROR_CANNOT_GET_ENABLED = 31;
        public const int ERROR_INVALID_PARENT = 32;
        public const int ERROR_MENU_NOT_BAR = 33;
        public const int ERROR_CANNOT_GET_COUNT = 36;
        public const int ERROR_MENU_NOT_POP_UP = 37;
        public const int ERROR_UNSUPPORTED_DEPTH = 38;
        public const int ERROR_IO = 39;
        public const int ERROR_INVALID_IMAGE = 40;
        public const int ERROR_UNSUPPORTED_FORMAT = 42;
        public const int ERROR_INVALID_SUBCLASS = 43;
        public const int ERROR_GRAPHIC_DISPOSED = 44;
        public const int ERROR_DEVICE_DISPOSED = 45;
        public const int ERROR_FAILED_EXEC = 46;
        public const int ERROR_FAILED_LOAD_LIBRARY = 47;
        public const int ERROR_INVALID_FONT = 48;
        public const int ERROR_FUNCTION_DISPOSED = 49;
        public const int ERROR_FAILED_EVALUATE = 50;
        public const int ERROR_INVALID_RETURN_VALUE = 51;

        /*
		 * Image Format Constants
		 */
        /// <summary>
        /// The image format constants.
        /// </summary>
        public const int BITMAP = 0;
        public const int ICON = 1;

        /*
		 * Draw Constants
		 */
        /// <summary>
        /// The draw format constants.
        /// </summary>
        public const int IMAGE_COPY = 0;
        /// <summary>
        /// IMAGE_COPY, IMAGE_DISABLE and IMAGE_GRAY form one ordinal run of 0, 1 and 2, even though
        /// the section comments split them.
        /// </summary>
        public const int IMAGE_DISABLE = 1;

        /*
		 * Image Gray Constants
		 */
        /// <summary>
        /// The gray image constants.
        /// </summary>
        public const int IMAGE_GRAY = 2;
        public const int ERROR = 1;
        public const int PAUSED = 1 << 2;
        /// <summary>
        /// NORMAL sets no bit, while BOLD and ITALIC are separate bits, so BOLD | ITALIC is 3 and
        /// NORMAL tests false against both.
        /// </summary>
        public const int NORMAL = 0;
        public const int BOLD = 1 << 0;
        public const int ITALIC = 1 << 1;
        /// <summary>
        /// Cursor ids run from 0 to 21 without gaps and are ordinals, not flags.
        /// </summary>
        public const int CURSOR_ARROW = 0;
        public const int CURSOR_WAIT = 1;
        public const int CURSOR_CROSS = 2;
        public const int CURSOR_APPSTARTING = 3;
        public const int CURSOR_HELP = 4;
        public const int CURSOR_SIZEALL = 5;
        public const int CURSOR_SIZENESW = 6;
        public const int CURSOR_SIZENS = 7;
        public const int CURSOR_SIZENWSE = 8;
        public const int CURSOR_SIZEWE = 9;
        public const int CURSOR_SIZEN = 10;
        public const int CURSOR_SIZES = 11;
        public const int CURSOR_SIZEE = 12;
        public const int CURSOR_SIZEW = 13;
        public const int CURSOR_SIZENE = 14;
        public const int CURSOR_SIZESE = 15;
        public const int CURSOR_SIZESW = 16;
        public const int CURSOR_SIZENW = 17;
        public const int CURSOR_UPARROW = 18;
        public const int CURSOR_IBEAM = 19;
        public const int CURSOR_NO = 20;
        public const int CURSOR_HAND = 21;
        /// <summary>
        /// The CAP_, JOIN_ and LINE_ values are ordinals starting at 1, not flags. ORing them
        /// yields another member: LINE_DASH | LINE_DOT is 2 | 3 = 3, which is LINE_DOT again.
        /// </summary>
        public const int CAP_FLAT = 1;
        public const int CAP_ROUND = 2;
        public const int CAP_SQUARE = 3;
        public const int JOIN_MITER = 1;
        public const int JOIN_ROUND = 2;
        public const int JOIN_BEVEL = 3;
        public const int LINE_SOLID = 1;
        public const int LINE_DASH = 2;
        public const int LINE_DOT = 3;
        public const int LINE_DASHDOT = 4;
        public const int LINE_DASHDOTDOT = 5;
        public const int LINE_CUSTOM = 6;

        /*
		 * Path Constants
		 */
        /// <summary>
        /// The path constants.
        /// </summary>
        public const int PATH_MOVE_TO = 1;
        /// <summary>
        /// Path segment kinds 1 to 5 and the two FILL_ rules are ordinals compared for equality.
        /// </summary>
        public const int PATH_LINE_TO = 2;
        public const int PATH_QUAD_TO = 3;
        public const int PATH_CUBIC_TO = 4;
        public const int PATH_CLOSE = 5;
        public const int FILL_EVEN_ODD = 1;
        public const int FILL_WINDING = 2;

        /*
		 * ImageLoader Constants
		 */
        /// <summary>
        /// The image loader constants.
        /// </summary>
        public const int IMAGE_UNDEFINED = -1;
        /// <summary>
        /// Image format ids run from 0 to 7, and IMAGE_UNDEFINED is -1, outside that range, so it
        /// never equals a defined format id.
        /// </summary>
        public const int IMAGE_BMP = 0;
        public const int IMAGE_BMP_RLE = 1;
        public const int IMAGE_GIF = 2;
        public const int IMAGE_ICO = 3;
        public const int IMAGE_JPEG = 4;
        public const int IMAGE_PNG = 5;
        public const int IMAGE_TIFF = 6;
        public const int IMAGE_OS2_BMP = 7;
        public const int DM_UNSPECIFIED = 0;
        public const int DM_FILL_NONE = 1;
        public const int DM_FILL_BACKGROUND = 2;
        public const int DM_FILL_PREVIOUS = 3;
        /// <summary>
        /// TRANSPARENCY_ values are 0, 1, 2 and 4, and each non-zero one is a single bit that can
        /// be tested with &amp;. TRANSPARENCY_NONE is 0, so it has to be tested with ==.
        /// </summary>
        public const int TRANSPARENCY_NONE = 0;
        public const int TRANSPARENCY_ALPHA = 1;
        public const int TRANSPARENCY_MASK = 2;
        public const int TRANSPARENCY_PIXEL = 4;

        /*
		 * TextLayout Constants
		 */
        /// <summary>
        /// The text layout constants.
        /// </summary>
        public const int MOVEMENT_CHAR = 1 << 0;
        /// <summary>
        /// Movement flags on bits 0 to 4 combine; for example, MOVEMENT_WORD_START |
        /// MOVEMENT_WORD_END = 16 | 8 = 24.
        /// </summary>
        public const int MOVEMENT_CLUSTER = 1 << 1;
        public const int MOVEMENT_WORD = 1 << 2;
        public const int MOVEMENT_WORD_END = 1 << 3;
        public const int MOVEMENT_WORD_START = 1 << 4;
        /// <summary>
        /// ALL has the same value as MOVEMENT_CHAR, so the two cannot be told apart once stored.
        /// </summary>
        public const int ALL = 1 << 0;

        /*
		 * Tray Constants
		 */
        /// <summary>
        /// The tray constants.
        /// </summary>
        public const int ID_ABOUT = -1;
        /// <summary>
        /// The ID_ values form one negative run, -1 through -6, across the tray and application
        /// menu groups.
        /// </summary>
        public const int ID_PREFERENCES = -2;

        /*
		 * Application Menu Constants
		 */

        /// <summary>
        /// The application menu constants.
        /// </summary>
        public const int ID_HIDE = -3;
        public const int ID_HIDE_OTHERS = -4;
        public const int ID_SHOW_ALL = -5;
        public const int ID_QUIT = -6;
        /// <summary>
        /// HSEPARATOR is SEPARATOR | HORIZONTAL = 2 | 256 = 258, and VSEPARATOR is 2 | 512 = 514.
        /// Both keep the SEPARATOR bit, so value &amp; SEPARATOR is non-zero for either.
        /// </summary>
        public const int HSEPARATOR = SEPARATOR | HORIZONTAL;
        public const int VSEPARATOR = SEPARATOR | VERTICAL;
    }
}
