/*
 * Builds the Spanish key sets for five on-screen keyboard variants: a full QWERTY board, a numeric
 * pad, a password pad, a ticket pad and a document pad. Each override adds its keys in reading
 * order through the matching Add*KeyboardKey helper of gsVirtualKeyboard_Layout. After each group
 * of keys, it stores that group's size in a row counter (BLOQ, NUME, PASS, TICK or DOCU 1–5). The
 * helpers and counters are inherited state. The decimal-separator key takes its label from the
 * current culture when the layout is built, not from this class.
 */
namespace pellaVo.WPF
{
    /// <summary>
    /// The subclass supplies only key data through the five CreateLayout_ overrides; it adds no
    /// fields or behaviour of its own.
    /// </summary>
    public class gsVirtualKeyboard_Spanish : gsVirtualKeyboard_Layout
    {


        /// <summary>
        /// Adds no keys itself; every key this class contributes comes from the CreateLayout_
        /// overrides below.
        /// </summary>
        public gsVirtualKeyboard_Spanish()
        {
        }


        /// <summary>
        /// Five rows of keys, each closed by a BLOQ count. The three strings of every call hold the
        /// plain, Shift and AltGr faces of the standard Spanish layout: for example "2" gives "\""
        /// with Shift and "@" with AltGr. Keys with nothing on AltGr pass "" as the third string.
        /// </summary>
        protected override void CreateLayout_QWERTY()
        {

            // The digit-row keys pass false as the last argument, as the punctuation keys further
            // down do. Letter and control keys leave it at the helper's default.
            AddQwertyKeyboardKey("º", "ª", "\\", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60, false);
            AddQwertyKeyboardKey("1", "!", "|", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60, false);
            AddQwertyKeyboardKey("2", "\"", "@", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60, false);
            AddQwertyKeyboardKey("3", "·", "#", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60, false);
            AddQwertyKeyboardKey("4", "$", "", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60, false);
            AddQwertyKeyboardKey("5", "%", "", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60, false);
            AddQwertyKeyboardKey("6", "&", "¬", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60, false);
            AddQwertyKeyboardKey("7", "/", "", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60, false);
            AddQwertyKeyboardKey("8", "(", "", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60, false);
            AddQwertyKeyboardKey("9", ")", "", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60, false);
            AddQwertyKeyboardKey("0", "=", "", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60, false);
            AddQwertyKeyboardKey("'", "?", "", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60, false);
            AddQwertyKeyboardKey("¡", "¿", "", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60, false);
            // The only key in the first row with a code other than Caracter. Its label is "Back
            // Sp" on the plain face and "Del" on the other two, and it takes the larger size value
            // 100 against 60 for the keys before it.
            AddQwertyKeyboardKey("Back Sp", "Del", "", gsVirtualKey.KeyCodeEnum.Del, gsVirtualKey.KeyStateEnum.Normal, 100, false);
            // Counts the keys just added: º, the ten digits, ', ¡ and Back Sp make 14. Adding or
            // removing a key in this row needs this number changed with it.
            BLOQ1 = 14;

            // Tab opens the second row with the same label on all three faces and a size value of
            // 80.
            AddQwertyKeyboardKey("Tab", "Tab", "Tab", gsVirtualKey.KeyCodeEnum.Tab, gsVirtualKey.KeyStateEnum.Normal, 80);
            AddQwertyKeyboardKey("q", "Q", "", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            AddQwertyKeyboardKey("w", "W", "", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            // e is the only letter in this row that carries a third face, the euro sign.
            AddQwertyKeyboardKey("e", "E", "€", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            AddQwertyKeyboardKey("r", "R", "", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            AddQwertyKeyboardKey("t", "T", "", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            AddQwertyKeyboardKey("y", "Y", "", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            AddQwertyKeyboardKey("u", "U", "", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            AddQwertyKeyboardKey("i", "I", "", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            AddQwertyKeyboardKey("o", "O", "", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            AddQwertyKeyboardKey("p", "P", "", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            // These two keys sit after p and pass false like the digit row. The + key also takes
            // size 80 where its neighbours take 60.
            AddQwertyKeyboardKey("`", "^", "[", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60, false);
            AddQwertyKeyboardKey("+", "*", "]", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 80, false);
            // Enter closes the second row rather than the third, so the third row has one key
            // fewer.
            AddQwertyKeyboardKey("Enter", "Enter", "Enter", gsVirtualKey.KeyCodeEnum.Enter, gsVirtualKey.KeyStateEnum.Normal, 60);
            // Tab, the ten letters q to p, `, + and Enter make 14.
            BLOQ2 = 14;

            // Bloq.M starts in LockOffPermanent, while May, Ctrl, Alt and AltGr below start in
            // LockOff, so the caps key is set up with a different state from the other modifiers.
            AddQwertyKeyboardKey("Bloq.M", "Bloq.M", "Bloq.M", gsVirtualKey.KeyCodeEnum.BloqMay, gsVirtualKey.KeyStateEnum.LockOffPermanent, 100);
            AddQwertyKeyboardKey("a", "A", "", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            AddQwertyKeyboardKey("s", "S", "", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            AddQwertyKeyboardKey("d", "D", "", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            AddQwertyKeyboardKey("f", "F", "", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            AddQwertyKeyboardKey("g", "G", "", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            AddQwertyKeyboardKey("h", "H", "", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            AddQwertyKeyboardKey("j", "J", "", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            AddQwertyKeyboardKey("k", "K", "", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            AddQwertyKeyboardKey("l", "L", "", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            // ñ is a key of its own, with Ñ on the Shift face.
            AddQwertyKeyboardKey("ñ", "Ñ", "", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            // Passes false like the other punctuation keys and carries an opening brace on its
            // third face.
            AddQwertyKeyboardKey("´", "¨", "{", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60, false);
            AddQwertyKeyboardKey("ç", "Ç", "}", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            // Bloq.M plus the twelve keys from a to ç make 13.
            BLOQ3 = 13;

            // The row holds two May keys with the same Shift code and LockOff state. This left one
            // has size 60; the right one has 160.
            AddQwertyKeyboardKey("May", "May", "May", gsVirtualKey.KeyCodeEnum.Shift, gsVirtualKey.KeyStateEnum.LockOff, 60);
            AddQwertyKeyboardKey("<", ">", "", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            AddQwertyKeyboardKey("z", "Z", "", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            AddQwertyKeyboardKey("x", "X", "", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            AddQwertyKeyboardKey("c", "C", "", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            AddQwertyKeyboardKey("v", "V", "", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            AddQwertyKeyboardKey("b", "B", "", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            AddQwertyKeyboardKey("n", "N", "", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            AddQwertyKeyboardKey("m", "M", "", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            // Comma, period and hyphen pass false as the other punctuation keys do.
            AddQwertyKeyboardKey(",", ";", "", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60, false);
            AddQwertyKeyboardKey(".", ":", "", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60, false);
            AddQwertyKeyboardKey("-", "_", "", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60, false);
            AddQwertyKeyboardKey("May", "May", "May", gsVirtualKey.KeyCodeEnum.Shift, gsVirtualKey.KeyStateEnum.LockOff, 160);
            // The arrow keys have empty labels on every face, so only their key codes tell them
            // apart. Up and Down end this row, and Left and Right end the next one.
            AddQwertyKeyboardKey("", "", "", gsVirtualKey.KeyCodeEnum.KeyUp, gsVirtualKey.KeyStateEnum.Normal, 60);
            AddQwertyKeyboardKey("", "", "", gsVirtualKey.KeyCodeEnum.KeyDown, gsVirtualKey.KeyStateEnum.Normal, 60);
            // May, <, the seven letters z to m, the three punctuation keys, the second May, Up and
            // Down make 15.
            BLOQ4 = 15;

            // The bottom row holds the modifiers around the space bar. Ctrl appears twice, once at
            // each end of the modifier group.
            AddQwertyKeyboardKey("Ctrl", "Ctrl", "Ctrl", gsVirtualKey.KeyCodeEnum.Control, gsVirtualKey.KeyStateEnum.LockOff, 80);
            AddQwertyKeyboardKey("Alt", "Alt", "Alt", gsVirtualKey.KeyCodeEnum.Alt, gsVirtualKey.KeyStateEnum.LockOff, 80);
            // The space bar carries a single space on all three faces and the largest size value
            // in the layout, 560.
            AddQwertyKeyboardKey(" ", " ", " ", gsVirtualKey.KeyCodeEnum.Space, gsVirtualKey.KeyStateEnum.Normal, 560);
            AddQwertyKeyboardKey("AltGr", "AltGr", "AltGr", gsVirtualKey.KeyCodeEnum.AltGr, gsVirtualKey.KeyStateEnum.LockOff, 80);
            AddQwertyKeyboardKey("Ctrl", "Ctrl", "Ctrl", gsVirtualKey.KeyCodeEnum.Control, gsVirtualKey.KeyStateEnum.LockOff, 80);
            AddQwertyKeyboardKey("", "", "", gsVirtualKey.KeyCodeEnum.KeyLeft, gsVirtualKey.KeyStateEnum.Normal, 60);
            AddQwertyKeyboardKey("", "", "", gsVirtualKey.KeyCodeEnum.KeyRight, gsVirtualKey.KeyStateEnum.Normal, 60);
            // Closes the bottom row at 7 keys. The five counts together account for 14 + 14 + 13 +
            // 15 + 7 = 63 keys, the number of calls in this method.
            BLOQ5 = 7;
        }


        /// <summary>
        /// A digit grid with 7-8-9 on top, as on a hardware number pad. Every key repeats one label
        /// on all three faces because this board has no Shift or AltGr key.
        /// </summary>
        protected override void CreateLayout_NUMERIC()
        {

            AddNumericKeyboardKey("7", "7", "7", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            AddNumericKeyboardKey("8", "8", "8", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            AddNumericKeyboardKey("9", "9", "9", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            // Each of the first two rows holds three digits.
            NUME1 = 3;

            AddNumericKeyboardKey("4", "4", "4", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            AddNumericKeyboardKey("5", "5", "5", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            AddNumericKeyboardKey("6", "6", "6", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            NUME2 = 3;

            AddNumericKeyboardKey("1", "1", "1", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            AddNumericKeyboardKey("2", "2", "2", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            AddNumericKeyboardKey("3", "3", "3", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            // The third row extends past the digits with Enter and the Up/Down arrows, making it
            // twice as long as the rows above.
            AddNumericKeyboardKey("Enter", "Enter", "Enter", gsVirtualKey.KeyCodeEnum.Enter, gsVirtualKey.KeyStateEnum.Normal, 60);
            AddNumericKeyboardKey("", "", "", gsVirtualKey.KeyCodeEnum.KeyUp, gsVirtualKey.KeyStateEnum.Normal, 60);
            AddNumericKeyboardKey("", "", "", gsVirtualKey.KeyCodeEnum.KeyDown, gsVirtualKey.KeyStateEnum.Normal, 60);
            // 1, 2, 3, Enter, Up and Down make 6.
            NUME3 = 6;

            AddNumericKeyboardKey("0", "0", "0", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            // The label is read from CurrentCulture each time this method runs, so it shows ","
            // under es-ES and "." under en-US. It follows the running thread's culture, not the
            // Spanish class name.
            AddNumericKeyboardKey(System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            AddNumericKeyboardKey("Del", "Del", "Del", gsVirtualKey.KeyCodeEnum.Del, gsVirtualKey.KeyStateEnum.Normal, 60);
            // Has no label and KeyCodeEnum.None, yet it is still added and counted toward NUME4,
            // so it takes a position in the row before the arrows.
            AddNumericKeyboardKey("", "", "", gsVirtualKey.KeyCodeEnum.None, gsVirtualKey.KeyStateEnum.LockOff, 60);
            AddNumericKeyboardKey("", "", "", gsVirtualKey.KeyCodeEnum.KeyLeft, gsVirtualKey.KeyStateEnum.Normal, 60);
            AddNumericKeyboardKey("", "", "", gsVirtualKey.KeyCodeEnum.KeyRight, gsVirtualKey.KeyStateEnum.Normal, 60);
            // 0, the separator, Del, the unlabelled key, Left and Right make 6.
            NUME4 = 6;
            // Zero keys follow, so this layout has no fifth row.
            NUME5 = 0;
        }


        /// <summary>
        /// The same digit grid as the numeric pad, without Enter, arrows or the unlabelled key:
        /// twelve keys in four rows of three.
        /// </summary>
        protected override void CreateLayout_PASSWORD()
        {

            AddPasswordKeyboardKey("7", "7", "7", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            AddPasswordKeyboardKey("8", "8", "8", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            AddPasswordKeyboardKey("9", "9", "9", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            // Each row here holds exactly three keys, so all four counts are 3.
            PASS1 = 3;

            AddPasswordKeyboardKey("4", "4", "4", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            AddPasswordKeyboardKey("5", "5", "5", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            AddPasswordKeyboardKey("6", "6", "6", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            PASS2 = 3;

            AddPasswordKeyboardKey("1", "1", "1", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            AddPasswordKeyboardKey("2", "2", "2", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            AddPasswordKeyboardKey("3", "3", "3", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            PASS3 = 3;

            AddPasswordKeyboardKey("0", "0", "0", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            // Reads the current culture's decimal separator at build time, as the numeric pad
            // does.
            AddPasswordKeyboardKey(System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            AddPasswordKeyboardKey("Del", "Del", "Del", gsVirtualKey.KeyCodeEnum.Del, gsVirtualKey.KeyStateEnum.Normal, 60);
            // 0, the separator and Del make 3. PASS5 is set to zero for the absent fifth row.
            PASS4 = 3;
            PASS5 = 0;
        }

        /// <summary>
        /// Four rows of five: four character keys followed by one Special key that carries a
        /// bitmap.
        /// </summary>
        protected override void CreateLayout_TICKET()
        {

            // Digits and symbols here pass false as the last argument; the Special keys at each
            // row's end leave it at the default.
            AddTicketKeyboardKey("7", "7", "7", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60, false);
            AddTicketKeyboardKey("8", "8", "8", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60, false);
            AddTicketKeyboardKey("9", "9", "9", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60, false);
            AddTicketKeyboardKey("*", "*", "*", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60, false);
            // AddTicketKeyboardKey returns the key it just created, so the chained assignment sets
            // that key's KeyBitmapResource right after it is added. The text label is passed as
            // well.
            AddTicketKeyboardKey("PARK TICKET", "PARK TICKET", "PARK TICKET", gsVirtualKey.KeyCodeEnum.Special, gsVirtualKey.KeyStateEnum.Normal, 60).KeyBitmapResource= "aparcar.png";
            // 7, 8, 9, * and the Special key make 5.
            TICK1 = 5;

            AddTicketKeyboardKey("4", "4", "4", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60, false);
            AddTicketKeyboardKey("5", "5", "5", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60, false);
            AddTicketKeyboardKey("6", "6", "6", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60, false);
            // The second row puts % in the symbol column where the first row has *.
            AddTicketKeyboardKey("%", "%", "%", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60, false);
            AddTicketKeyboardKey("DEL TICKET", "DEL TICKET", "DEL TICKET", gsVirtualKey.KeyCodeEnum.Special, gsVirtualKey.KeyStateEnum.Normal, 60).KeyBitmapResource = "descartar.png";
            TICK2 = 5;

            AddTicketKeyboardKey("1", "1", "1", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60, false);
            AddTicketKeyboardKey("2", "2", "2", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60, false);
            AddTicketKeyboardKey("3", "3", "3", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60, false);
            // The third row puts - in the symbol column.
            AddTicketKeyboardKey("-", "-", "-", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60, false);
            AddTicketKeyboardKey("COBRAR FAST", "COBRAR FAST", "COBRAR FAST", gsVirtualKey.KeyCodeEnum.Special, gsVirtualKey.KeyStateEnum.Normal, 60).KeyBitmapResource = "cobrar2.png";
            TICK3 = 5;

            AddTicketKeyboardKey("0", "0", "0", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60, false);
            AddTicketKeyboardKey(System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60, false);
            AddTicketKeyboardKey("Del", "Del", "Del", gsVirtualKey.KeyCodeEnum.Del, gsVirtualKey.KeyStateEnum.Normal, 60, false);
            // Uses KeyCodeEnum.EnterL, not the Enter code of the QWERTY and numeric boards.
            AddTicketKeyboardKey("Enter", "Enter", "Enter", gsVirtualKey.KeyCodeEnum.EnterL, gsVirtualKey.KeyStateEnum.Normal, 60, false);
            AddTicketKeyboardKey("COBRAR", "COBRAR", "COBRAR", gsVirtualKey.KeyCodeEnum.Special, gsVirtualKey.KeyStateEnum.Normal, 60).KeyBitmapResource = "cobrar.png";
            // 0, the separator, Del, Enter and the last Special key make 5. TICK5 is zero because
            // there is no fifth row.
            TICK4 = 5;
            TICK5 = 0;
        }
        /// <summary>
        /// The ticket grid without its Special column: the same digits, *, %, - and the bottom row
        /// with EnterL, four keys per row. Here every key leaves the last argument at the helper's
        /// default.
        /// </summary>
        protected override void CreateLayout_DOCUMENTO()
        {

            AddDocumentoKeyboardKey("7", "7", "7", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            AddDocumentoKeyboardKey("8", "8", "8", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            AddDocumentoKeyboardKey("9", "9", "9", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            AddDocumentoKeyboardKey("*", "*", "*", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            // 7, 8, 9 and * make 4.
            DOCU1 = 4;

            AddDocumentoKeyboardKey("4", "4", "4", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            AddDocumentoKeyboardKey("5", "5", "5", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            AddDocumentoKeyboardKey("6", "6", "6", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            AddDocumentoKeyboardKey("%", "%", "%", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            DOCU2 = 4;

            AddDocumentoKeyboardKey("1", "1", "1", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            AddDocumentoKeyboardKey("2", "2", "2", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            AddDocumentoKeyboardKey("3", "3", "3", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            AddDocumentoKeyboardKey("-", "-", "-", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            DOCU3 = 4;

            AddDocumentoKeyboardKey("0", "0", "0", gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            // The separator again comes from CurrentCulture when this method runs.
            AddDocumentoKeyboardKey(System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, gsVirtualKey.KeyCodeEnum.Caracter, gsVirtualKey.KeyStateEnum.Normal, 60);
            AddDocumentoKeyboardKey("Del", "Del", "Del", gsVirtualKey.KeyCodeEnum.Del, gsVirtualKey.KeyStateEnum.Normal, 60);
            // EnterL is used here as on the ticket pad.
            AddDocumentoKeyboardKey("Enter", "Enter", "Enter", gsVirtualKey.KeyCodeEnum.EnterL, gsVirtualKey.KeyStateEnum.Normal, 60);
            // 0, the separator, Del and Enter make 4. DOCU5 is zero for the absent fifth row.
            DOCU4 = 4;
            DOCU5 = 0;
        }
    }
}
