/*
 * Defines the key sets of an on-screen keyboard: five lists, one per layout kind, and protected
 * helpers that each build one key definition and append it to one list. CreateLayout calls five
 * virtual hooks in a fixed order. In this class every hook is empty, so the lists stay empty
 * unless a derived class overrides the hooks and calls the helpers. Each helper returns the key it
 * appended, so the caller can set further properties on the same object after it is already in the
 * list. The numbered int fields are neither read nor written by any method here.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace pellaVo.WPF
{
    /// <summary>
    /// Clase para los layouts de teclados virtuales
    /// </summary>
    public class gsVirtualKeyboard_Layout
    {
        /// <summary>
        /// Each list is filled only by its matching Add helper, and keys keep the order in which
        /// they were added.
        /// </summary>
        public List<gsVirtualKeyboardKey> QwertyKeyCollection;
        public List<gsVirtualKeyboardKey> NumericKeyCollection;
        public List<gsVirtualKeyboardKey> PasswordKeyCollection;
        public List<gsVirtualKeyboardKey> TicketKeyCollection;
        public List<gsVirtualKeyboardKey> DocumentoKeyCollection;

        /// <summary>
        /// These fields and the NUME, PASS, TICK and DOCU groups below start at 0, because no
        /// method in this class assigns them.
        /// </summary>
        public int BLOQ1;
        public int BLOQ2;
        public int BLOQ3;
        public int BLOQ4;
        public int BLOQ5;

        public int NUME1;
        public int NUME2;
        public int NUME3;
        public int NUME4;
        public int NUME5;

        public int PASS1;
        public int PASS2;
        public int PASS3;
        public int PASS4;
        public int PASS5;

        public int TICK1;
        public int TICK2;
        public int TICK3;
        public int TICK4;
        public int TICK5;

        public int DOCU1;
        public int DOCU2;
        public int DOCU3;
        public int DOCU4;
        public int DOCU5;

        /// <summary>
        /// The lists are created here so the Add helpers never meet a null list. Nothing clears
        /// them, so calling CreateLayout a second time appends every key the overrides add once
        /// more.
        /// </summary>
        public gsVirtualKeyboard_Layout()
        {
            QwertyKeyCollection = new List<gsVirtualKeyboardKey>();
            NumericKeyCollection = new List<gsVirtualKeyboardKey>();
            PasswordKeyCollection = new List<gsVirtualKeyboardKey>();
            TicketKeyCollection = new List<gsVirtualKeyboardKey>();
            DocumentoKeyCollection = new List<gsVirtualKeyboardKey>();
        }

        /// <summary>
        /// Copies the six values into a new key and appends it to the QWERTY list. CanCapitalize is
        /// not touched, so it keeps the key type's own initial value. The object returned is the
        /// one stored in the list.
        /// </summary>
        protected gsVirtualKeyboardKey AddQwertyKeyboardKey(string KeyTextMin, string KeyTextMay, string KeyTextAltGr, gsVirtualKey.KeyCodeEnum KeyCode, gsVirtualKey.KeyStateEnum KeyState, int KeyWidth)
        {
            gsVirtualKeyboardKey CurrentKeyDefinition = new gsVirtualKeyboardKey();
            CurrentKeyDefinition.KeyCode = KeyCode;
            CurrentKeyDefinition.KeyState = KeyState;
            CurrentKeyDefinition.KeyTextAltGr = KeyTextAltGr;
            CurrentKeyDefinition.KeyTextMay = KeyTextMay;
            CurrentKeyDefinition.KeyTextMin = KeyTextMin;
            CurrentKeyDefinition.KeyWidth = KeyWidth;
            QwertyKeyCollection.Add(CurrentKeyDefinition);

            return CurrentKeyDefinition;
        }

        /// <summary>
        /// Same as the six-argument overload, but also sets CanCapitalize, so a key can be marked
        /// for whether a capitalizing state applies to it.
        /// </summary>
        protected gsVirtualKeyboardKey AddQwertyKeyboardKey(string KeyTextMin, string KeyTextMay, string KeyTextAltGr, gsVirtualKey.KeyCodeEnum KeyCode, gsVirtualKey.KeyStateEnum KeyState, int KeyWidth, bool CanCapitalize)
        {
            gsVirtualKeyboardKey CurrentKeyDefinition = new gsVirtualKeyboardKey();
            CurrentKeyDefinition.KeyCode = KeyCode;
            CurrentKeyDefinition.KeyState = KeyState;
            CurrentKeyDefinition.KeyTextAltGr = KeyTextAltGr;
            CurrentKeyDefinition.KeyTextMay = KeyTextMay;
            CurrentKeyDefinition.KeyTextMin = KeyTextMin;
            CurrentKeyDefinition.KeyWidth = KeyWidth;
            CurrentKeyDefinition.CanCapitalize = CanCapitalize;
            QwertyKeyCollection.Add(CurrentKeyDefinition);

            return CurrentKeyDefinition;
        }

        /// <summary>
        /// Numeric-list counterpart of AddQwertyKeyboardKey. It has no CanCapitalize overload.
        /// </summary>
        protected gsVirtualKeyboardKey AddNumericKeyboardKey(string KeyTextMin, string KeyTextMay, string KeyTextAltGr, gsVirtualKey.KeyCodeEnum KeyCode, gsVirtualKey.KeyStateEnum KeyState, int KeyWidth)
        {
            gsVirtualKeyboardKey CurrentKeyDefinition = new gsVirtualKeyboardKey();
            CurrentKeyDefinition.KeyCode = KeyCode;
            CurrentKeyDefinition.KeyState = KeyState;
            CurrentKeyDefinition.KeyTextAltGr = KeyTextAltGr;
            CurrentKeyDefinition.KeyTextMay = KeyTextMay;
            CurrentKeyDefinition.KeyTextMin = KeyTextMin;
            CurrentKeyDefinition.KeyWidth = KeyWidth;
            NumericKeyCollection.Add(CurrentKeyDefinition);

            return CurrentKeyDefinition;
        }

        /// <summary>
        /// Appends to the password list. All three texts are stored as given, so a layout chooses
        /// what each shift state shows.
        /// </summary>
        protected gsVirtualKeyboardKey AddPasswordKeyboardKey(string KeyTextMin, string KeyTextMay, string KeyTextAltGr, gsVirtualKey.KeyCodeEnum KeyCode, gsVirtualKey.KeyStateEnum KeyState, int KeyWidth)
        {
            gsVirtualKeyboardKey CurrentKeyDefinition = new gsVirtualKeyboardKey();
            CurrentKeyDefinition.KeyCode = KeyCode;
            CurrentKeyDefinition.KeyState = KeyState;
            CurrentKeyDefinition.KeyTextAltGr = KeyTextAltGr;
            CurrentKeyDefinition.KeyTextMay = KeyTextMay;
            CurrentKeyDefinition.KeyTextMin = KeyTextMin;
            CurrentKeyDefinition.KeyWidth = KeyWidth;
            PasswordKeyCollection.Add(CurrentKeyDefinition);

            return CurrentKeyDefinition;
        }

        /// <summary>
        /// Appends to the ticket list and leaves CanCapitalize at its initial value.
        /// </summary>
        protected gsVirtualKeyboardKey AddTicketKeyboardKey(string KeyTextMin, string KeyTextMay, string KeyTextAltGr, gsVirtualKey.KeyCodeEnum KeyCode, gsVirtualKey.KeyStateEnum KeyState, int KeyWidth)
        {
            gsVirtualKeyboardKey CurrentKeyDefinition = new gsVirtualKeyboardKey();
            CurrentKeyDefinition.KeyCode = KeyCode;
            CurrentKeyDefinition.KeyState = KeyState;
            CurrentKeyDefinition.KeyTextAltGr = KeyTextAltGr;
            CurrentKeyDefinition.KeyTextMay = KeyTextMay;
            CurrentKeyDefinition.KeyTextMin = KeyTextMin;
            CurrentKeyDefinition.KeyWidth = KeyWidth;
            TicketKeyCollection.Add(CurrentKeyDefinition);

            return CurrentKeyDefinition;
        }

        /// <summary>
        /// Ticket-list overload that also sets CanCapitalize, mirroring the QWERTY pair.
        /// </summary>
        protected gsVirtualKeyboardKey AddTicketKeyboardKey(string KeyTextMin, string KeyTextMay, string KeyTextAltGr, gsVirtualKey.KeyCodeEnum KeyCode, gsVirtualKey.KeyStateEnum KeyState, int KeyWidth, bool CanCapitalize)
        {
            gsVirtualKeyboardKey CurrentKeyDefinition = new gsVirtualKeyboardKey();
            CurrentKeyDefinition.KeyCode = KeyCode;
            CurrentKeyDefinition.KeyState = KeyState;
            CurrentKeyDefinition.KeyTextAltGr = KeyTextAltGr;
            CurrentKeyDefinition.KeyTextMay = KeyTextMay;
            CurrentKeyDefinition.KeyTextMin = KeyTextMin;
            CurrentKeyDefinition.KeyWidth = KeyWidth;
            CurrentKeyDefinition.CanCapitalize = CanCapitalize;
            TicketKeyCollection.Add(CurrentKeyDefinition);

            return CurrentKeyDefinition;
        }

        /// <summary>
        /// Appends to the documento list. Like the numeric and password helpers, it has no
        /// CanCapitalize variant.
        /// </summary>
        protected gsVirtualKeyboardKey AddDocumentoKeyboardKey(string KeyTextMin, string KeyTextMay, string KeyTextAltGr, gsVirtualKey.KeyCodeEnum KeyCode, gsVirtualKey.KeyStateEnum KeyState, int KeyWidth)
        {
            gsVirtualKeyboardKey CurrentKeyDefinition = new gsVirtualKeyboardKey();
            CurrentKeyDefinition.KeyCode = KeyCode;
            CurrentKeyDefinition.KeyState = KeyState;
            CurrentKeyDefinition.KeyTextAltGr = KeyTextAltGr;
            CurrentKeyDefinition.KeyTextMay = KeyTextMay;
            CurrentKeyDefinition.KeyTextMin = KeyTextMin;
            CurrentKeyDefinition.KeyWidth = KeyWidth;
            DocumentoKeyCollection.Add(CurrentKeyDefinition);

            return CurrentKeyDefinition;
        }

        /// <summary>
        /// Builds all five layouts in a fixed order: QWERTY, numeric, password, ticket, documento.
        /// An override may rely on the lists filled by the hooks that run before it.
        /// </summary>
        public void CreateLayout()
        {
            CreateLayout_QWERTY();
            CreateLayout_NUMERIC();
            CreateLayout_PASSWORD();
            CreateLayout_TICKET();
            CreateLayout_DOCUMENTO();
        }

        /// <summary>
        /// Empty hook. An override fills QwertyKeyCollection through AddQwertyKeyboardKey.
        /// </summary>
        protected virtual void CreateLayout_QWERTY()
        {
        }

        protected virtual void CreateLayout_NUMERIC()
        {
        }

        protected virtual void CreateLayout_PASSWORD()
        {
        }

        protected virtual void CreateLayout_TICKET()
        {
        }

        protected virtual void CreateLayout_DOCUMENTO()
        {
        }
    }
}
