/*
 * Builds the French on-screen keyboard by overriding five layout-building methods of
 * gsVirtualKeyboard_Layout: a full AZERTY keyboard, a numeric pad with arrow keys, a password
 * digit pad, a ticket pad with image keys, and a documento pad. Each method adds keys one at a
 * time through a base-class Add…KeyboardKey call. Each call gives three labels (normal, shifted,
 * upper), a key code, a starting state, a width and, on some calls, a final flag. After each row,
 * the method stores how many keys that row added in a row-count field. The fifth count is zero
 * where a layout has only four rows, so the key calls and the counts must be changed together.
 */
using System.Windows.Controls;
using System.Resources;
using System.Globalization;


namespace pellaVo.WPF
{
    /// <summary>
    /// FRENCH IMPLEMENTATION
    /// Implementation example
    /// </summary>
    public class gsVirtualKeyboard_French : gsVirtualKeyboard_Layout
    {
        /// <summary>
        /// .ctor
        /// </summary>
        public gsVirtualKeyboard_French() : base() {}

        /// <summary>
        /// Creates the QWERTY QWERTY layout
        /// </summary>
        protected override void CreateLayout_QWERTY()
        {
            //----------------------------------------------
            // KEYBOARD LINE #1
            //----------------------------------------------
            AddQwertyKeyboardKey("º", "ª", @"\", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60, false);
            // The top row follows the French AZERTY layout: unshifted keys give punctuation and
            // accented letters, shifted keys give the digits, and the third string holds the
            // symbols AZERTY puts on AltGr. Symbol keys pass false as the last argument, while
            // plain letter keys leave it out and take the method's default.
            AddQwertyKeyboardKey("&", "1", "", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60, false);
            AddQwertyKeyboardKey("é", "2", "", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60, false);
            // The escaped quote makes the normal label a single double-quote character.
            AddQwertyKeyboardKey("\"", "3", "#", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60, false);
            AddQwertyKeyboardKey("'", "4", "{", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60, false);
            AddQwertyKeyboardKey("(", "5", "[", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60, false);
            AddQwertyKeyboardKey("-", "6", "|", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60, false);
            AddQwertyKeyboardKey("è", "7", "`", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60, false);
            // The verbatim string @"\" is one backslash, the same as the third label of the first
            // key in this row; without the @ it would be read as an escape.
            AddQwertyKeyboardKey("_", "8", @"\", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60, false);
            AddQwertyKeyboardKey("ç", "9", "^", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60, false);
            AddQwertyKeyboardKey("à", "0", "@", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60, false);
            // The empty shifted label means this key shows no shifted character.
            AddQwertyKeyboardKey(")", "", "]", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60, false);
            AddQwertyKeyboardKey("=", "+", "}", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60, false);
            // The backspace key uses key code Del and is 100 wide, so this row totals 13 × 60 +
            // 100 = 880.
            AddQwertyKeyboardKey("Back Sp", "Del", "", gsVirtualKey.KeyCodeEnum.Del, gsVirtualKey.KeyStateEnum.Normal, 100);
            // 14 counts the first-column key, the twelve character keys and Back Sp; adding or
            // removing a key in this row requires changing this number too.
            BLOQ1 = 14;

            //----------------------------------------------
            // KEYBOARD LINE #2
            //----------------------------------------------
            AddQwertyKeyboardKey("Tab", "Tab", "Tab", gsVirtualKey.KeyCodeEnum.Tab, gsVirtualKey.KeyStateEnum.Normal, 80);
            // Letter keys carry lowercase as normal and uppercase as shifted, with no third label
            // and the default final argument.
            AddQwertyKeyboardKey("a", "A", "", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            AddQwertyKeyboardKey("z", "Z", "", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            // "e" is the only letter in this row with a third label, the euro sign.
            AddQwertyKeyboardKey("e", "E", "€", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            AddQwertyKeyboardKey("r", "R", "", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            AddQwertyKeyboardKey("t", "T", "", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            AddQwertyKeyboardKey("y", "Y", "", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            AddQwertyKeyboardKey("u", "U", "", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            AddQwertyKeyboardKey("i", "I", "", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            AddQwertyKeyboardKey("o", "O", "", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            AddQwertyKeyboardKey("p", "P", "", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            // Unlike the letters around it, this accent key passes false, like the symbol keys of
            // the top row.
            AddQwertyKeyboardKey("^", "¨", "", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60, false);
            // "$" is 80 wide, so the row totals 80 + 10 × 60 + 60 + 80 + 60 = 880, matching the
            // top row.
            AddQwertyKeyboardKey("$", "", "", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 80);
            AddQwertyKeyboardKey("Enter", "Enter", "Enter", gsVirtualKey.KeyCodeEnum.Enter, gsVirtualKey.KeyStateEnum.Normal, 60);
            // 14 counts Tab, the ten letters, "^", "$" and Enter.
            BLOQ2 = 14;

            //----------------------------------------------
            // KEYBOARD LINE MAYUS (SHIFTED)
            //----------------------------------------------
            AddQwertyKeyboardKey("Bloq.M", "Bloq.M", "Bloq.M", gsVirtualKey.KeyCodeEnum.BloqMay, gsVirtualKey.KeyStateEnum.LockOffPermanent, 100);
            // The caps key that opens this row is the only key in the file started as
            // LockOffPermanent; Shift, Ctrl, Alt, AltGr and the numeric pad's None key start as
            // LockOff.
            AddQwertyKeyboardKey("q", "Q", "", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            AddQwertyKeyboardKey("s", "S", "", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            AddQwertyKeyboardKey("d", "D", "", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            AddQwertyKeyboardKey("f", "F", "", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            AddQwertyKeyboardKey("g", "G", "", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            AddQwertyKeyboardKey("h", "H", "", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            AddQwertyKeyboardKey("j", "J", "", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            AddQwertyKeyboardKey("k", "K", "", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            AddQwertyKeyboardKey("l", "L", "", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            AddQwertyKeyboardKey("m", "M", "", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            // "ù" passes false like the other symbol keys, and its shifted label is "%".
            AddQwertyKeyboardKey("ù", "%", "", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60, false);
            // "*" has no shifted or third label.
            AddQwertyKeyboardKey("*", "", "", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            // 13 counts Bloq.M, ten letters, "ù" and "*"; widths total 100 + 12 × 60 = 820,
            // narrower than the 880 of the two rows above.
            BLOQ3 = 13;

            //----------------------------------------------
            // KEYBOARD MAYUS
            //----------------------------------------------
            // 0== 1== 2== 3== 4== 5== 6== 7== 8== 9== 10==
            // -- NormalKey ShiftedKey UpperKey KeyCodeEnum KeyState KeyWidth --
            AddQwertyKeyboardKey("May", "May", "May", gsVirtualKey.KeyCodeEnum.Shift,gsVirtualKey.KeyStateEnum.LockOff, 60);
            // The "<" / ">" key sits just after the left shift key, where AZERTY puts it.
            AddQwertyKeyboardKey("<", ">", "", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            AddQwertyKeyboardKey("w", "W", "", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            AddQwertyKeyboardKey("x", "X", "", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            AddQwertyKeyboardKey("c", "C", "", gsVirtualKey.KeyCodeEnum.Caracter,gsVirtualKey.KeyStateEnum.Normal, 60);
            AddQwertyKeyboardKey("v", "V", "", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            AddQwertyKeyboardKey("b", "B", "", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            AddQwertyKeyboardKey("n", "N", "", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            // On this row the shifted label of the comma key is "?". The next three punctuation
            // keys pass false and the letters before them do not.
            AddQwertyKeyboardKey(",", "?", "", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            AddQwertyKeyboardKey(";", ".", "", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60, false);
            AddQwertyKeyboardKey(":", "/", "", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60, false);
            AddQwertyKeyboardKey("!", "", "", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60, false);
            // The right shift key shares key code Shift and state LockOff with the left one but is
            // 160 wide.
            AddQwertyKeyboardKey("May", "May", "May", gsVirtualKey.KeyCodeEnum.Shift, gsVirtualKey.KeyStateEnum.LockOff, 160);
            // The Up and Down arrows carry no text labels and are told apart only by key code.
            // They end this row, while Left and Right end the next one.
            AddQwertyKeyboardKey("", "", "", gsVirtualKey.KeyCodeEnum.KeyUp, gsVirtualKey.KeyStateEnum.Normal, 60);
            AddQwertyKeyboardKey("", "", "", gsVirtualKey.KeyCodeEnum.KeyDown, gsVirtualKey.KeyStateEnum.Normal, 60);
            // 15 counts two shift keys, "<", six letters, four punctuation keys and two arrows;
            // widths total 60 + 60 + 360 + 240 + 160 + 120 = 1000.
            BLOQ4 = 15;

            //----------------------------------------------
            // KEYBOARD LINE #5
            //----------------------------------------------
            AddQwertyKeyboardKey("Ctrl", "Ctrl", "Ctrl", gsVirtualKey.KeyCodeEnum.Control, gsVirtualKey.KeyStateEnum.LockOff, 80);
            // Alt starts as LockOff, like both Ctrl keys and AltGr in this row.
            AddQwertyKeyboardKey("Alt", "Alt", "Alt", gsVirtualKey.KeyCodeEnum.Alt, gsVirtualKey.KeyStateEnum.LockOff, 80);
            // The space bar uses a single space for all three labels and takes 560 of the row's
            // width.
            AddQwertyKeyboardKey(" ", " ", " ", gsVirtualKey.KeyCodeEnum.Space, gsVirtualKey.KeyStateEnum.Normal, 560);
            AddQwertyKeyboardKey("AltGr", "AltGr", "AltGr", gsVirtualKey.KeyCodeEnum.AltGr, gsVirtualKey.KeyStateEnum.LockOff, 80);
            // The second Ctrl repeats the first one's key code and state, so both report Control.
            AddQwertyKeyboardKey("Ctrl", "Ctrl", "Ctrl", gsVirtualKey.KeyCodeEnum.Control, gsVirtualKey.KeyStateEnum.LockOff, 80);
            AddQwertyKeyboardKey("", "", "", gsVirtualKey.KeyCodeEnum.KeyLeft, gsVirtualKey.KeyStateEnum.Normal, 60);
            AddQwertyKeyboardKey("", "", "", gsVirtualKey.KeyCodeEnum.KeyRight, gsVirtualKey.KeyStateEnum.Normal, 60);
            // 7 keys whose widths total 80 + 80 + 560 + 80 + 80 + 60 + 60 = 1000, equal to the row
            // above.
            BLOQ5 = 7;

        }

        /// <summary>
        /// Creates the NUMERIC layout
        /// </summary>
        protected override void CreateLayout_NUMERIC()
        {
            //----------------------------------------------
            // KEYBOARD LINE #1
            //----------------------------------------------
            // 0== 1== 2== 3== 4== 5== 6== 7== 8== 9== 10==
            // -- NormalKey ShiftedKey UpperKey KeyCodeEnum KeyState KeyWidth --
            AddNumericKeyboardKey("7", "7", "7", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            // Numeric keys repeat the same digit in all three labels, so the normal, shifted and
            // upper labels are identical.
            AddNumericKeyboardKey("8", "8", "8", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            AddNumericKeyboardKey("9", "9", "9", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            // The numeric pad's first row holds three digit keys.
            NUME1 = 3;

            //----------------------------------------------
            // KEYBOARD LINE #2
            //----------------------------------------------
            AddNumericKeyboardKey("4", "4", "4", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            AddNumericKeyboardKey("5", "5", "5", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            AddNumericKeyboardKey("6", "6", "6", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            NUME2 = 3;

            //----------------------------------------------
            // KEYBOARD LINE #3
            //----------------------------------------------
            AddNumericKeyboardKey("1", "1", "1", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            AddNumericKeyboardKey("2", "2", "2", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            AddNumericKeyboardKey("3", "3", "3", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            // This Enter uses key code Enter, as on the full keyboard, not the EnterL code used by
            // the ticket and documento pads.
            AddNumericKeyboardKey("Enter", "Enter", "Enter", gsVirtualKey.KeyCodeEnum.Enter, gsVirtualKey.KeyStateEnum.Normal, 60);
            // Up and Down close this row so that, with all keys 60 wide, they sit in columns five
            // and six above Left and Right in the next row.
            AddNumericKeyboardKey("", "", "", gsVirtualKey.KeyCodeEnum.KeyUp, gsVirtualKey.KeyStateEnum.Normal, 60);
            AddNumericKeyboardKey("", "", "", gsVirtualKey.KeyCodeEnum.KeyDown, gsVirtualKey.KeyStateEnum.Normal, 60);
            // 6 counts 1, 2, 3, Enter, Up and Down.
            NUME3 = 6;

            //----------------------------------------------
            // KEYBOARD LINE #4
            //----------------------------------------------
            AddNumericKeyboardKey("0", "0", "0", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            // The separator label is whatever the current culture reports when this method runs;
            // for example "," under fr-FR and "." under en-US. The same string is used for all
            // three labels.
            AddNumericKeyboardKey(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            AddNumericKeyboardKey("Del", "Del", "Del", gsVirtualKey.KeyCodeEnum.Del, gsVirtualKey.KeyStateEnum.Normal, 60);
            // This unlabeled key with code None fills column four under Enter, so Left and Right
            // land in columns five and six under Up and Down.
            AddNumericKeyboardKey("", "", "", gsVirtualKey.KeyCodeEnum.None, gsVirtualKey.KeyStateEnum.LockOff, 60);
            AddNumericKeyboardKey("", "", "", gsVirtualKey.KeyCodeEnum.KeyLeft, gsVirtualKey.KeyStateEnum.Normal, 60);
            AddNumericKeyboardKey("", "", "", gsVirtualKey.KeyCodeEnum.KeyRight, gsVirtualKey.KeyStateEnum.Normal, 60);
            // 6 counts 0, the separator, Del, the None filler and the two arrows.
            NUME4 = 6;

            // A count of zero means the numeric pad adds no keys after its fourth row.
            NUME5 = 0;

        }

        /// <summary>
        /// Create the PASSWORD layout
        /// </summary>
        protected override void CreateLayout_PASSWORD()
        {
            //----------------------------------------------
            // KEYBOARD LINE #1
            //----------------------------------------------
            // 0== 1== 2== 3== 4== 5== 6== 7== 8== 9== 10==
            // -- NormalKey ShiftedKey UpperKey KeyCodeEnum KeyState KeyWidth --
            AddPasswordKeyboardKey("7", "7", "7", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            // The password pad uses the same 3 × 3 digit grid as the numeric pad, without Enter or
            // arrow keys.
            AddPasswordKeyboardKey("8", "8", "8", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            AddPasswordKeyboardKey("9", "9", "9", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            PASS1 = 3;

            //----------------------------------------------
            // KEYBOARD LINE #2
            //----------------------------------------------
            AddPasswordKeyboardKey("4", "4", "4", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            AddPasswordKeyboardKey("5", "5", "5", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            AddPasswordKeyboardKey("6", "6", "6", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            PASS2 = 3;

            //----------------------------------------------
            // KEYBOARD LINE #3
            //----------------------------------------------
            AddPasswordKeyboardKey("1", "1", "1", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            AddPasswordKeyboardKey("2", "2", "2", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            AddPasswordKeyboardKey("3", "3", "3", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            // Unlike the numeric pad, this row stops after the three digits, so its count stays at
            // 3.
            PASS3 = 3;

            //----------------------------------------------
            // KEYBOARD LINE #4
            //----------------------------------------------
            AddPasswordKeyboardKey("0", "0", "0", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            // The separator is read from the current culture here as well, so it matches the
            // numeric pad's key.
            AddPasswordKeyboardKey(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            // Del is the only non-character key in the password pad.
            AddPasswordKeyboardKey("Del", "Del", "Del", gsVirtualKey.KeyCodeEnum.Del, gsVirtualKey.KeyStateEnum.Normal, 60);
            // 3 counts 0, the separator and Del.
            PASS4 = 3;

            // Zero keys for a fifth row, as in the other small pads.
            PASS5 = 0;

        }

        /// <summary>
        /// Create the TICKET layour
        /// </summary>
        protected override void CreateLayout_TICKET()
        {
            //----------------------------------------------
            // KEYBOARD LINE #1
            //----------------------------------------------
            // 0== 1== 2== 3== 4== 5== 6== 7== 8== 9== 10==
            // -- NormalKey ShiftedKey UpperKey KeyCodeEnum KeyState KeyWidth --
            AddTicketKeyboardKey("7", "7", "7", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60, false);
            // Character keys on the ticket pad pass false, while the Special image key that ends
            // each row takes the default.
            AddTicketKeyboardKey("8", "8", "8", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60, false);
            AddTicketKeyboardKey("9", "9", "9", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60, false);
            AddTicketKeyboardKey("*", "*", "*", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60, false);
            // The add call returns the created key, so its KeyBitmapResource is set to an image
            // name in the same statement. The space before the dot has no effect.
            AddTicketKeyboardKey("PARK TICKET", "PARK TICKET", "PARK TICKET", gsVirtualKey.KeyCodeEnum.Special, gsVirtualKey.KeyStateEnum.Normal, 60) .KeyBitmapResource="aparcar.png";
            // 5 counts four character keys plus the Special key; every ticket row follows this
            // four-plus-one pattern.
            TICK1 = 5;

            //----------------------------------------------
            // KEYBOARD LINE #2
            //----------------------------------------------
            AddTicketKeyboardKey("4", "4", "4", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60, false);
            AddTicketKeyboardKey("5", "5", "5", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60, false);
            AddTicketKeyboardKey("6", "6", "6", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60, false);
            AddTicketKeyboardKey("%", "%", "%", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60, false);
            // Another Special key, again given its image name straight from the returned key.
            AddTicketKeyboardKey("DEL TICKET", "DEL TICKET", "DEL TICKET", gsVirtualKey.KeyCodeEnum.Special, gsVirtualKey.KeyStateEnum.Normal, 60).KeyBitmapResource = "descartar.png";
            TICK2 = 5;

            //----------------------------------------------
            // KEYBOARD LINE #3
            //----------------------------------------------
            AddTicketKeyboardKey("1", "1", "1", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60, false);
            AddTicketKeyboardKey("2", "2", "2", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60, false);
            AddTicketKeyboardKey("3", "3", "3", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60, false);
            AddTicketKeyboardKey("-", "-", "-", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60, false);
            // The Special key on this row gets a different image name from the fourth row's key,
            // even though both labels start with the same word.
            AddTicketKeyboardKey("COBRAR FAST", "COBRAR FAST", "COBRAR FAST", gsVirtualKey.KeyCodeEnum.Special, gsVirtualKey.KeyStateEnum.Normal, 60).KeyBitmapResource = "cobrar2.png";
            // Four characters plus one Special key, as in the rows above.
            TICK3 = 5;

            //----------------------------------------------
            // KEYBOARD LINE #4
            //----------------------------------------------
            AddTicketKeyboardKey("0", "0", "0", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60, false);
            // The culture's decimal separator, passing false like the other character keys on this
            // pad.
            AddTicketKeyboardKey(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60, false);
            AddTicketKeyboardKey("Del", "Del", "Del", gsVirtualKey.KeyCodeEnum.Del, gsVirtualKey.KeyStateEnum.Normal, 60, false);
            // This Enter uses key code EnterL, not the Enter code used by the full keyboard and
            // numeric pad.
            AddTicketKeyboardKey("Enter", "Enter", "Enter", gsVirtualKey.KeyCodeEnum.EnterL, gsVirtualKey.KeyStateEnum.Normal, 60, false);
            // The last Special key closes the fourth row, keeping the four-plus-one pattern.
            AddTicketKeyboardKey("COBRAR", "COBRAR", "COBRAR", gsVirtualKey.KeyCodeEnum.Special, gsVirtualKey.KeyStateEnum.Normal, 60).KeyBitmapResource = "cobrar.png";
            // 5 counts 0, the separator, Del, Enter and the Special key.
            TICK4 = 5;

            // No fifth row for the ticket pad.
            TICK5 = 0;

        }

        /// <summary>
        /// Creates the DÓCUMENTO layout
        /// </summary>
        protected override void CreateLayout_DOCUMENTO()
        {
            //----------------------------------------------
            // KEYBOARD LINE #1
            //----------------------------------------------
            // 0== 1== 2== 3== 4== 5== 6== 7== 8== 9== 10==
            // -- NormalKey ShiftedKey UpperKey KeyCodeEnum KeyState KeyWidth --
            AddDocumentoKeyboardKey("7", "7", "7", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            // The documento pad has the same four-column grid as the ticket pad without the
            // Special keys, and its calls leave out the final argument.
            AddDocumentoKeyboardKey("8", "8", "8", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            AddDocumentoKeyboardKey("9", "9", "9", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            AddDocumentoKeyboardKey("*", "*", "*", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            // Each documento row adds four keys.
            DOCU1 = 4;

            //----------------------------------------------
            // KEYBOARD LINE #2
            //----------------------------------------------
            AddDocumentoKeyboardKey("4", "4", "4", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            AddDocumentoKeyboardKey("5", "5", "5", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            AddDocumentoKeyboardKey("6", "6", "6", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            // "%" fills the fourth column here, matching the ticket pad's second row.
            AddDocumentoKeyboardKey("%", "%", "%", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            DOCU2 = 4;

            //----------------------------------------------
            // KEYBOARD LINE #3
            //----------------------------------------------
            AddDocumentoKeyboardKey("1", "1", "1", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            AddDocumentoKeyboardKey("2", "2", "2", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            AddDocumentoKeyboardKey("3", "3", "3", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            AddDocumentoKeyboardKey("-", "-", "-", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            DOCU3 = 4;
            
            //----------------------------------------------
            // KEYBOARD LINE #4
            //----------------------------------------------
            AddDocumentoKeyboardKey("0", "0", "0", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            // The decimal separator comes from the current culture, as in the other pads.
            AddDocumentoKeyboardKey(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            AddDocumentoKeyboardKey("Del", "Del", "Del", gsVirtualKey.KeyCodeEnum.Del, gsVirtualKey.KeyStateEnum.Normal, 60);
            // Enter uses key code EnterL, as on the ticket pad.
            AddDocumentoKeyboardKey("Enter", "Enter", "Enter", gsVirtualKey.KeyCodeEnum.EnterL, gsVirtualKey.KeyStateEnum.Normal, 60);
            // 4 counts 0, the separator, Del and Enter.
            DOCU4 = 4;
            
            // No keys are added for a fifth documento row.
            DOCU5 = 0;

        }
    }


}
