/*
 * Builds an on-screen keyboard as a WPF Canvas and turns taps on its keys into text or
 * brace-delimited key tokens that it raises through events. After the constructor, CreateComponent
 * must run; it calls CreateKeyPad, which creates the key lists and calls LoadLocalizedLayout.
 * LoadLocalizedLayout picks a language layout object, then builds one of three key sets (password,
 * ticket or document) according to VirtualKeyboardKind. Each build creates gsVirtualKey controls
 * from the layout's key collection and places them in five rows. A single shared modifier state,
 * VirtualKeyboardKeyStat, is changed by Shift, Control, Alt and AltGr clicks and decides what
 * later key clicks send.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Runtime.InteropServices;
using System.Collections.Generic;

namespace pellaVo.WPF
{
	/// <summary>
	/// Summary description for gsVirtualKeyPad.
	/// </summary>
	public class gsVirtualKeyPad : Canvas
	{
    /// <summary>
    /// Value 0x14 is the Windows virtual-key code for Caps Lock, the kind of code that the user32
    /// GetKeyState import takes.
    /// </summary>
    internal const byte VK_CAPITAL = 0x14;

    /// <summary>
    /// Number of password keys in each of the five rows, copied from the layout by
    /// CreateKeypadPassword. PaintPassword consumes PasswordKeys in order, PASS1 keys for the first
    /// row, then PASS2 for the second, and so on.
    /// </summary>
    private int PASS1 = 0;
    private int PASS2 = 0;
    private int PASS3 = 0;
    private int PASS4 = 0;
    private int PASS5 = 0;

    /// <summary>
    /// Per-row key counts for the ticket keypad, copied from the layout by CreateKeypadTicket and
    /// read by PaintTicket in the same way as the password counts.
    /// </summary>
    private int TICK1 = 0;
    private int TICK2 = 0;
    private int TICK3 = 0;
    private int TICK4 = 0;
    private int TICK5 = 0;

    /// <summary>
    /// Per-row key counts for the document keypad, copied from the layout by CreateKeypadDocumento
    /// and read by PaintDocumento.
    /// </summary>
    private int DOCU1 = 0;
    private int DOCU2 = 0;
    private int DOCU3 = 0;
    private int DOCU4 = 0;
    private int DOCU5 = 0;


    /// <summary>
    /// Last key clicked, stored by the click handler before it acts on the key.
    /// </summary>
    private gsVirtualKey elementoPulsado;
    /// <summary>
    /// The key lists hold keys in creation order, which is the layout collection's order. The Paint
    /// methods rely on this order to split keys into rows. LoadLocalizedLayout clears all three
    /// lists but refills only the one for the current kind.
    /// </summary>
    private List<gsVirtualKey> DocumentoKeys;
    private List<gsVirtualKey> TicketKeys;
    private List<gsVirtualKey> PasswordKeys;
    /// <summary>
    /// Current modifier state. It starts as Min (lower-case text) and stays latched after a
    /// character is sent, until the same modifier key is pressed again.
    /// </summary>
    private VirtualKeyboardKeyStatEnum virtualKeyboardKeyStat = VirtualKeyboardKeyStatEnum.Min;
    private gsEnum.VirtualKeyPadKindEnum virtualKeyPadKind = gsEnum.VirtualKeyPadKindEnum.Password;
    private gsEnum.VirtualLanguageLayout keyboardLayout = gsEnum.VirtualLanguageLayout.Spanish;
    /// <summary>
    /// Setting this property from outside changes what Caracter, Del, Enter and Tab keys send. It
    /// does not re-render the keys' labels.
    /// </summary>
    public VirtualKeyboardKeyStatEnum VirtualKeyboardKeyStat
    {
      get { return this.virtualKeyboardKeyStat; }
      set { this.virtualKeyboardKeyStat = value; }
    }

    /// <summary>
    /// Types of Virtual Keyboard
    /// </summary>
    public gsEnum.VirtualKeyPadKindEnum VirtualKeyboardKind
    {
      get
      {
        return virtualKeyPadKind;
      }
      // Only stores the new kind. The visible keys change to the new set only the next time
      // LoadLocalizedLayout runs, for example through a KeyboardLayout change.
      set
      {
        if (virtualKeyPadKind != value)
        {
          virtualKeyPadKind = value;
        }
      }
    }

    /// <summary>
    /// Languages of Virtual Keyboard
    /// </summary>
    public gsEnum.VirtualLanguageLayout KeyboardLayout
    {
      get
      {
        return keyboardLayout;
      }
      // A changed value rebuilds the keys at once. Before CreateKeyPad has run,
      // LoadLocalizedLayout returns immediately, so only the value is stored and used later.
      set
      {
        if (keyboardLayout != value)
        {
          keyboardLayout = value;
          LoadLocalizedLayout();
        }
      }
    }




    /// <summary>
    /// Inner canvas that holds every key control. The outer canvas holds only this one. Its
    /// children are cleared at the start of each keypad build, so only the current key set is
    /// shown.
    /// </summary>
    protected Canvas _ContentCanvas;
    public delegate void VirtualKeyboardHandler(object sender, string Key);
    /// <summary>
    /// Raised with the text to type, or with a token such as {ENTER}, {BACKSPACE} or {KEYUP}.
    /// Modifier states add prefixes such as {+}, {^} or [%]. The event is skipped when nobody is
    /// subscribed.
    /// </summary>
    public event VirtualKeyboardHandler OnVirtualKeyPress;
    public delegate void SpecialCharacterHandler(object sender, string Key);
    /// <summary>
    /// Raised only for keys whose KeyCode is Special, and it passes the key's TextMin.
    /// </summary>
    public event SpecialCharacterHandler OnSpecialCharacterPress;

    private Action EmptyDelegate = delegate() { };

		/// <summary>
		/// Only the inner canvas is created here. Sizing and keys wait for CreateComponent, which
		/// reads Width and Height, so those must be set before it is called.
		/// </summary>
		public gsVirtualKeyPad()
		{
			_ContentCanvas = new Canvas();
		}
    /// <summary>
    /// Copies the outer size onto the inner canvas, makes the inner canvas transparent and pins it
    /// at 0,0. It then builds the keys. Calling it twice would add a second child canvas.
    /// </summary>
    public void CreateComponent()
    {
      _ContentCanvas.Width = this.Width;
      _ContentCanvas.Height = this.Height;
      _ContentCanvas.Background = (Brush)new SolidColorBrush(Colors.Transparent);
      this.Children.Add(_ContentCanvas);
      PosicionaLeftTop(_ContentCanvas, 0, 0);
      

      this.CreateKeyPad();

      return;
    }
    
    
    /// <summary>
    /// Returns without doing anything. The modifier branches of the click handler call it after
    /// re-rendering keys.
    /// </summary>
    public void Refresh()
    {
      return;
    }

    public delegate void VirtualKeyboardKindChangedHandler();
    public event VirtualKeyboardKindChangedHandler OnVirtualKeyboardKindChanged;

    /// <summary>
    /// Raises OnVirtualKeyboardKindChanged when there are subscribers; nothing else in this class
    /// calls it.
    /// </summary>
    protected void VirtualKeyboardKindChanged()
    {
      if (OnVirtualKeyboardKindChanged != null)
        OnVirtualKeyboardKindChanged();
    }

    /// <summary>
    /// Creates empty key lists and sets KeyboardCreated before loading the layout. The order
    /// matters, because LoadLocalizedLayout does nothing while KeyboardCreated is false and uses
    /// the lists it clears.
    /// </summary>
    public void CreateKeyPad()
    {
      PasswordKeys = new List<gsVirtualKey>();
      TicketKeys = new List<gsVirtualKey>();
      DocumentoKeys = new List<gsVirtualKey>();

      this.KeyboardCreated = true;

      LoadLocalizedLayout();

      return;
    }

    /// <summary>
    /// A new layout object is created on every call, so the rebuilt keys always come from freshly
    /// built collections.
    /// </summary>
    public void LoadLocalizedLayout()
    {
      // Guard for KeyboardLayout changes made before CreateKeyPad, when the lists do not exist
      // yet.
      if (!this.KeyboardCreated)
        return;

      PasswordKeys.Clear();
      TicketKeys.Clear();
      DocumentoKeys.Clear();

      // Only Spanish and French build a layout object. Any other value leaves Localized_Layout as
      // it was before.
      switch (KeyboardLayout)
      {
        case gsEnum.VirtualLanguageLayout.Spanish:
          {
            this.Localized_Layout = new gsVirtualKeyboard_Spanish();
            this.Localized_Layout.CreateLayout();
            break;
          }
        case gsEnum.VirtualLanguageLayout.French:
          {
            this.Localized_Layout = new gsVirtualKeyboard_French();
            this.Localized_Layout.CreateLayout();
            break;
          }
      }

      // Exactly one key set is built, according to the kind; the other two lists stay empty.
      switch (VirtualKeyboardKind)
      {
        case gsEnum.VirtualKeyPadKindEnum.Password:
          {
            this.CreateKeypadPassword();
            break;
          }
        case gsEnum.VirtualKeyPadKindEnum.Venta:
          {
            this.CreateKeypadTicket();
            break;
          }
        case gsEnum.VirtualKeyPadKindEnum.Documento:
          {
            this.CreateKeypadDocumento();
            break;
          }
      }
      return;
    }
    #region CreateKeypadPassword

    /// <summary>
    /// Language-specific source of key definitions and row counts. It is replaced on each
    /// LoadLocalizedLayout call.
    /// </summary>
    private gsVirtualKeyboard_Layout Localized_Layout;
    /// <summary>
    /// Copies the row counts, removes the previous keys from the canvas, creates one key per layout
    /// entry, then places them. The counts must be in place before PaintPassword runs, since it
    /// reads them.
    /// </summary>
    private void CreateKeypadPassword()
    {
      this.PASS1 = Localized_Layout.PASS1;
      this.PASS2 = Localized_Layout.PASS2;
      this.PASS3 = Localized_Layout.PASS3;
      this.PASS4 = Localized_Layout.PASS4;
      this.PASS5 = Localized_Layout.PASS5;

      this._ContentCanvas.Children.Clear();


      // Keys are added in collection order, which becomes the row order used by PaintPassword.
      foreach (gsVirtualKeyboardKey vk_key in Localized_Layout.PasswordKeyCollection)
      {
        AddPasswordKeypadKey(vk_key.KeyTextMin, vk_key.KeyTextMay, vk_key.KeyTextAltGr, vk_key.KeyCode, vk_key.KeyState, vk_key.KeyWidth, vk_key.KeyBitmapResource);
      }

      PaintPassword();

      return;
    }
      #endregion
    #region CreateKeypadTicket

    /// <summary>
    /// Works like CreateKeypadPassword, but with the layout's ticket counts and
    /// TicketKeyCollection, and it places the keys with PaintTicket.
    /// </summary>
    private void CreateKeypadTicket()
    {
      this.TICK1 = Localized_Layout.TICK1;
      this.TICK2 = Localized_Layout.TICK2;
      this.TICK3 = Localized_Layout.TICK3;
      this.TICK4 = Localized_Layout.TICK4;
      this.TICK5 = Localized_Layout.TICK5;

      this._ContentCanvas.Children.Clear();


      foreach (gsVirtualKeyboardKey vk_key in Localized_Layout.TicketKeyCollection)
      {
        AddTicketKeypadKey(vk_key.KeyTextMin, vk_key.KeyTextMay, vk_key.KeyTextAltGr, vk_key.KeyCode, vk_key.KeyState, vk_key.KeyWidth, vk_key.KeyBitmapResource);
      }

      PaintTicket();

      return;
    }

    #endregion
    #region CreateKeypadDocumento

    /// <summary>
    /// Works like CreateKeypadPassword, but with the document counts and DocumentoKeyCollection,
    /// and it places the keys with PaintDocumento.
    /// </summary>
    private void CreateKeypadDocumento()
    {
      this.DOCU1 = Localized_Layout.DOCU1;
      this.DOCU2 = Localized_Layout.DOCU2;
      this.DOCU3 = Localized_Layout.DOCU3;
      this.DOCU4 = Localized_Layout.DOCU4;
      this.DOCU5 = Localized_Layout.DOCU5;

      this._ContentCanvas.Children.Clear();


      foreach (gsVirtualKeyboardKey vk_key in Localized_Layout.DocumentoKeyCollection)
      {
        AddDocumentoKeypadKey(vk_key.KeyTextMin, vk_key.KeyTextMay, vk_key.KeyTextAltGr, vk_key.KeyCode, vk_key.KeyState, vk_key.KeyWidth, vk_key.KeyBitmapResource);
      }

      PaintDocumento();

      return;
    }
    #endregion
    #region AddKeypadKey

    /// <summary>
    /// Set to true only by CreateKeyPad. Until then, LoadLocalizedLayout returns without building
    /// anything.
    /// </summary>
    private bool KeyboardCreated = false;

    /// <summary>
    /// Builds one key control, adds it to PasswordKeys and to the inner canvas, and wires its click
    /// to the shared handler. It does not set a position; PaintPassword does that afterwards.
    /// </summary>
    private void AddPasswordKeypadKey(String KeyTextMin, String KeyTextMay, String KeyTextAltGr, gsVirtualKey.KeyCodeEnum KeyCode, gsVirtualKey.KeyStateEnum KeyState, int KeyWidth, String KeyBitmapResource)
    {
      gsVirtualKey gsvk = new gsVirtualKey();
      gsvk.BeginInit();
      // Rows are 50 units apart, so a key with KeyCode Enter, at 100 high, covers its own row and
      // the row below. EnterL keys keep the normal height of 50.
      if (KeyCode != gsVirtualKey.KeyCodeEnum.Enter)
        gsvk.Height = 50;
      else
        gsvk.Height = 100;

      gsvk.Width = KeyWidth;

      gsvk.TextMin = KeyTextMin;
      gsvk.TextMay = KeyTextMay;
      gsvk.TextAltGr = KeyTextAltGr;

      gsvk.KeyCode = KeyCode;
      gsvk.KeyState = KeyState;

      // A bitmap is looked up only when a resource name is given; null or empty names leave the
      // key with no image.
      if (KeyBitmapResource != null && KeyBitmapResource != "")
        gsvk.ItemImage = gsResourceManager.getResourceBitmapSourceByName(KeyBitmapResource);
      
      // Properties are set between BeginInit and EndInit, and Render is called only after EndInit,
      // so the key draws with all values in place.
      gsvk.EndInit();
      gsvk.Render();

      // Every key of every set shares one handler, which tells keys apart by their KeyCode.
      gsvk.OnButtonsGridItemsClick += new gsVirtualKey.ButtonsGridItemsClick(gsvk_OnButtonsGridItemsClick);
      PasswordKeys.Add(gsvk);
      _ContentCanvas.Children.Add(gsvk);
    }

    /// <summary>
    /// Same construction as AddPasswordKeypadKey, but the key goes into TicketKeys.
    /// </summary>
    private void AddTicketKeypadKey(String KeyTextMin, String KeyTextMay, String KeyTextAltGr, gsVirtualKey.KeyCodeEnum KeyCode, gsVirtualKey.KeyStateEnum KeyState, int KeyWidth, String KeyBitmapResource)
    {
      gsVirtualKey gsvk = new gsVirtualKey();
      gsvk.BeginInit();
      if (KeyCode != gsVirtualKey.KeyCodeEnum.Enter)
        gsvk.Height = 50;
      else
        gsvk.Height = 100;

      gsvk.Width = KeyWidth;

      gsvk.TextMin = KeyTextMin;
      gsvk.TextMay = KeyTextMay;
      gsvk.TextAltGr = KeyTextAltGr;

      gsvk.KeyCode = KeyCode;
      gsvk.KeyState = KeyState;

      if (KeyBitmapResource != null && KeyBitmapResource != "")
        gsvk.ItemImage = gsResourceManager.getResourceBitmapSourceByName(KeyBitmapResource);
      
      gsvk.EndInit();
      gsvk.Render();

      gsvk.OnButtonsGridItemsClick += new gsVirtualKey.ButtonsGridItemsClick(gsvk_OnButtonsGridItemsClick);
      TicketKeys.Add(gsvk);
      this._ContentCanvas.Children.Add(gsvk);
    }

    /// <summary>
    /// Same construction as AddPasswordKeypadKey, but the key goes into DocumentoKeys.
    /// </summary>
    private void AddDocumentoKeypadKey(String KeyTextMin, String KeyTextMay, String KeyTextAltGr, gsVirtualKey.KeyCodeEnum KeyCode, gsVirtualKey.KeyStateEnum KeyState, int KeyWidth, String KeyBitmapResource)
    {
      gsVirtualKey gsvk = new gsVirtualKey();
      gsvk.BeginInit();
      if (KeyCode != gsVirtualKey.KeyCodeEnum.Enter)
        gsvk.Height = 50;
      else
        gsvk.Height = 100;

      gsvk.Width = KeyWidth;

      gsvk.TextMin = KeyTextMin;
      gsvk.TextMay = KeyTextMay;
      gsvk.TextAltGr = KeyTextAltGr;

      gsvk.KeyCode = KeyCode;
      gsvk.KeyState = KeyState;

      if (KeyBitmapResource != null && KeyBitmapResource != "")
        gsvk.ItemImage = gsResourceManager.getResourceBitmapSourceByName(KeyBitmapResource);

      gsvk.EndInit();
      gsvk.Render();

      gsvk.OnButtonsGridItemsClick += new gsVirtualKey.ButtonsGridItemsClick(gsvk_OnButtonsGridItemsClick);
      DocumentoKeys.Add(gsvk);
      this._ContentCanvas.Children.Add(gsvk);
    }

    #endregion
    #region PaintPassword

    /// <summary>
    /// Places PasswordKeys in five rows at tops 10, 60, 110, 160 and 210. Each row starts at left 5
    /// and moves right by each key's width. One index j runs across all rows. Example: with PASS1=3
    /// and widths 50, 50 and 100, the lefts are 5, 55 and 105, and row two starts at the fourth
    /// key.
    /// </summary>
    private void PaintPassword()
    {
      double actual = 5;
      int j = 0;
      // If the counts add up to more keys than the list holds, each extra step throws at the list
      // index. The empty catch drops the exception, j stays put and nothing more is placed.
      for (int i = 0; i<PASS1;i++)
      {
        try
        {
          // A key with KeyCode None is hidden, yet its width is still added, so it leaves a gap in
          // the row.
          if (this.PasswordKeys[j].KeyCode != gsVirtualKey.KeyCodeEnum.None)
            PosicionaLeftTop(PasswordKeys[j], actual, 10);
          else
            PasswordKeys[j].Visibility = System.Windows.Visibility.Hidden;

          actual = actual + PasswordKeys[j].Width;
          j++;
        }
        catch 
        {
        
        }

      }

      // Each row resets the left offset to 5 but keeps j, so the next row continues with the
      // following key.
      actual = 5;
      for (int i = 0; i < PASS2; i++)
      {
        try
        {
          if (this.PasswordKeys[j].KeyCode != gsVirtualKey.KeyCodeEnum.None)
            PosicionaLeftTop(PasswordKeys[j], actual, 60);
          else
            PasswordKeys[j].Visibility = System.Windows.Visibility.Hidden;

          actual = actual + PasswordKeys[j].Width;
          j++;
        }
        catch 
        {

        }
      }

      actual = 5;
      for (int i = 0; i < PASS3; i++)
      {

        try
        {
          if (this.PasswordKeys[j].KeyCode != gsVirtualKey.KeyCodeEnum.None)
            PosicionaLeftTop(PasswordKeys[j], actual, 110);
          else
            PasswordKeys[j].Visibility = System.Windows.Visibility.Hidden;

          actual = actual + PasswordKeys[j].Width;
          j++;
        }
        catch 
        {
        }

      }

      actual = 5;
      for (int i = 0; i < PASS4; i++)
      {
        try
        {
          if (this.PasswordKeys[j].KeyCode != gsVirtualKey.KeyCodeEnum.None)
            PosicionaLeftTop(PasswordKeys[j], actual, 160);
          else
            PasswordKeys[j].Visibility = System.Windows.Visibility.Hidden;

          actual = actual + PasswordKeys[j].Width;
          j++;
        }
        catch 
        {
        }
      }

      actual = 5;
      for (int i = 0; i < PASS5; i++)
      {
        try
        {
          if (this.PasswordKeys[j].KeyCode != gsVirtualKey.KeyCodeEnum.None)
            PosicionaLeftTop(PasswordKeys[j], actual, 210);
          else
            PasswordKeys[j].Visibility = System.Windows.Visibility.Hidden;

          actual = actual + PasswordKeys[j].Width;
          j++;
        }
        catch 
        {
        }
      }
      return;
    }

    #endregion
    #region PaintTicket

    /// <summary>
    /// Same five-row placement as PaintPassword, using TicketKeys and the TICK counts.
    /// </summary>
    private void PaintTicket()
    {
      double actual = 5;
      int j = 0;
      for (int i = 0; i < TICK1; i++)
      {
        try
        {
          if (this.TicketKeys[j].KeyCode != gsVirtualKey.KeyCodeEnum.None)
            PosicionaLeftTop(TicketKeys[j], actual, 10);
          else
            TicketKeys[j].Visibility = System.Windows.Visibility.Hidden;

          actual = actual + TicketKeys[j].Width;
          j++;
        }
        catch {}
      }

      actual = 5;
      for (int i = 0; i < TICK2; i++)
      {
        try
        {
          if (this.TicketKeys[j].KeyCode != gsVirtualKey.KeyCodeEnum.None)
            PosicionaLeftTop(TicketKeys[j], actual, 60);
          else
            TicketKeys[j].Visibility = System.Windows.Visibility.Hidden;

          actual = actual + TicketKeys[j].Width;
          j++;
        }
        catch { }
      }

      actual = 5;
      for (int i = 0; i < TICK3; i++)
      {
        try
        {
          if (this.TicketKeys[j].KeyCode != gsVirtualKey.KeyCodeEnum.None)
            PosicionaLeftTop(TicketKeys[j], actual, 110);
          else
            TicketKeys[j].Visibility = System.Windows.Visibility.Hidden;

          actual = actual + TicketKeys[j].Width;
          j++;
        }
        catch { }
      }

      actual = 5;
      for (int i = 0; i < TICK4; i++)
      {
        try
        {
          if (this.TicketKeys[j].KeyCode != gsVirtualKey.KeyCodeEnum.None)
            PosicionaLeftTop(TicketKeys[j], actual, 160);
          else
            TicketKeys[j].Visibility = System.Windows.Visibility.Hidden;

          actual = actual + TicketKeys[j].Width;
          j++;
        }
        catch { }
      }

      actual = 5;
      for (int i = 0; i < TICK5; i++)
      {
        try
        {
          if (this.TicketKeys[j].KeyCode != gsVirtualKey.KeyCodeEnum.None)
            PosicionaLeftTop(TicketKeys[j], actual, 210);
          else
            TicketKeys[j].Visibility = System.Windows.Visibility.Hidden;

          actual = actual + TicketKeys[j].Width;
          j++;
        }
        catch { }
      }
      return;
    }

    #endregion
    #region PaintDocumento

    /// <summary>
    /// Same five-row placement as PaintPassword, using DocumentoKeys and the DOCU counts.
    /// </summary>
    private void PaintDocumento()
    {
      double actual = 5;
      int j = 0;
      for (int i = 0; i < DOCU1; i++)
      {
        try
        {
          if (this.DocumentoKeys[j].KeyCode != gsVirtualKey.KeyCodeEnum.None)
            PosicionaLeftTop(DocumentoKeys[j], actual, 10);
          else
            DocumentoKeys[j].Visibility = System.Windows.Visibility.Hidden;

          actual = actual + DocumentoKeys[j].Width;
          j++;
        }
        catch { }
      }

      actual = 5;
      for (int i = 0; i < DOCU2; i++)
      {
        try
        {
          if (this.DocumentoKeys[j].KeyCode != gsVirtualKey.KeyCodeEnum.None)
            PosicionaLeftTop(DocumentoKeys[j], actual, 60);
          else
            DocumentoKeys[j].Visibility = System.Windows.Visibility.Hidden;

          actual = actual + DocumentoKeys[j].Width;
          j++;
        }
        catch { }
      }

      actual = 5;
      for (int i = 0; i < DOCU3; i++)
      {

        try
        {
          if (this.DocumentoKeys[j].KeyCode != gsVirtualKey.KeyCodeEnum.None)
            PosicionaLeftTop(DocumentoKeys[j], actual, 110);
          else
            DocumentoKeys[j].Visibility = System.Windows.Visibility.Hidden;

          actual = actual + DocumentoKeys[j].Width;
          j++;
        }
        catch { }
      }

      actual = 5;
      for (int i = 0; i < DOCU4; i++)
      {
        try
        {
          if (this.DocumentoKeys[j].KeyCode != gsVirtualKey.KeyCodeEnum.None)
            PosicionaLeftTop(DocumentoKeys[j], actual, 160);
          else
            DocumentoKeys[j].Visibility = System.Windows.Visibility.Hidden;

          actual = actual + DocumentoKeys[j].Width;
          j++;
        }
        catch { }
      }

      actual = 5;
      for (int i = 0; i < DOCU5; i++)
      {
        try
        {
          if (this.DocumentoKeys[j].KeyCode != gsVirtualKey.KeyCodeEnum.None)
            PosicionaLeftTop(DocumentoKeys[j], actual, 210);
          else
            DocumentoKeys[j].Visibility = System.Windows.Visibility.Hidden;

          actual = actual + DocumentoKeys[j].Width;
          j++;
        }
        catch { }
      }
      return;
    }
    #endregion

    #region Posicionamiento de objetos
    /// <summary>
    /// Sets the Canvas.Left and Canvas.Top attached properties, which take effect when the
    /// element's parent is a Canvas.
    /// </summary>
    protected void PosicionaLeftTop(Visual Elemento, double X, double Y)
    {
      Elemento.SetValue(Canvas.LeftProperty, X);
      Elemento.SetValue(Canvas.TopProperty, Y);
      return;
    }

    /// <summary>
    /// Anchors the element by its right edge: X is the distance from the parent Canvas's right
    /// side.
    /// </summary>
    protected void PosicionaRightTop(Visual Elemento, double X, double Y)
    {
      Elemento.SetValue(Canvas.RightProperty, X);
      Elemento.SetValue(Canvas.TopProperty, Y);
      return;
    }

    #endregion

    public delegate void SetPlus();

    #region gsvk_OnButtonsGridItemsClick
    /// <summary>
    /// Marks the key as pressed and redraws it, then tests its KeyCode against each kind in turn.
    /// Only one test matches a given key. Modifier keys return early after toggling the shared
    /// state. Other keys send output that depends on VirtualKeyboardKeyStat and leave that state
    /// unchanged.
    /// </summary>
    private void gsvk_OnButtonsGridItemsClick(object sender)
    {
      this.elementoPulsado = (gsVirtualKey)sender;
      gsVirtualKey _sender = (gsVirtualKey)sender;
      
      _sender.Pulsado = true;
      _sender.Render();

      // Arrow keys send a fixed token whatever the modifier state.
      if (_sender.KeyCode == gsVirtualKey.KeyCodeEnum.KeyDown && this.OnVirtualKeyPress != null)
        this.OnVirtualKeyPress(this, "{KEYDOWN}");
      if (_sender.KeyCode == gsVirtualKey.KeyCodeEnum.KeyUp && this.OnVirtualKeyPress != null)
        this.OnVirtualKeyPress(this, "{KEYUP}");
      if (_sender.KeyCode == gsVirtualKey.KeyCodeEnum.KeyLeft && this.OnVirtualKeyPress != null)
        this.OnVirtualKeyPress(this, "{KEYLEFT}");
      if (_sender.KeyCode == gsVirtualKey.KeyCodeEnum.KeyRight && this.OnVirtualKeyPress != null)
        this.OnVirtualKeyPress(this, "{KEYRIGHT}");

      // Special keys bypass OnVirtualKeyPress and always send their lower-case text through the
      // separate event.
      if (_sender.KeyCode == gsVirtualKey.KeyCodeEnum.Special && this.OnSpecialCharacterPress != null)
        this.OnSpecialCharacterPress(this, _sender.TextMin);
      
      // Toggles Shift using the key's own LockOff/LockOn state. Turning it on sets May and
      // relabels every password key to its upper-case text. Turning it off restores Min.
      if (_sender.KeyCode == gsVirtualKey.KeyCodeEnum.Shift)
      {
        // While the state is MayPermanent, modifier keys are ignored: the key is released visually
        // and the state stays unchanged.
        if (VirtualKeyboardKeyStat == VirtualKeyboardKeyStatEnum.MayPermanent)
        {
          _sender.Pulsado = false;
          _sender.Render();
          Refresh();
          return;
        }

        if (_sender.KeyState == gsVirtualKey.KeyStateEnum.LockOff)
        {
          VirtualKeyboardKeyStat = VirtualKeyboardKeyStatEnum.May;
          _sender.KeyState = gsVirtualKey.KeyStateEnum.LockOn;

          foreach (gsVirtualKey _x in PasswordKeys)
          {
            _x.KeyKeybState = gsVirtualKey.KeyKeybStateEnum.May;
            _x.Render();
          }
        }
        else
        {
          VirtualKeyboardKeyStat = VirtualKeyboardKeyStatEnum.Min;
          _sender.KeyState = gsVirtualKey.KeyStateEnum.LockOff;

          foreach (gsVirtualKey _x in PasswordKeys)
          {
            _x.KeyKeybState = gsVirtualKey.KeyKeybStateEnum.Min;
            _x.Render();
          }
        }

        _sender.Render();
        Refresh();
        return;
      }

      // Ctrl toggles between Ctrl and Min. The password keys keep their lower-case labels, because
      // the Ctrl prefix is added only when a character is sent.
      if (_sender.KeyCode == gsVirtualKey.KeyCodeEnum.Control)
      {
        if (VirtualKeyboardKeyStat == VirtualKeyboardKeyStatEnum.MayPermanent)
        {
          _sender.Pulsado = false;
          _sender.Render();
          Refresh();
          return;
        }

        if (_sender.KeyState == gsVirtualKey.KeyStateEnum.LockOff)
        {
          VirtualKeyboardKeyStat = VirtualKeyboardKeyStatEnum.Ctrl;
          _sender.KeyState = gsVirtualKey.KeyStateEnum.LockOn;

          foreach (gsVirtualKey _x in PasswordKeys)
          {
            _x.KeyKeybState = gsVirtualKey.KeyKeybStateEnum.Min;
            _x.Render();
          }
        }
        else
        {
          VirtualKeyboardKeyStat = VirtualKeyboardKeyStatEnum.Min;
          _sender.KeyState = gsVirtualKey.KeyStateEnum.LockOff;

          foreach (gsVirtualKey _x in PasswordKeys)
          {
            _x.KeyKeybState = gsVirtualKey.KeyKeybStateEnum.Min;
            _x.Render();
          }
        }
        _sender.Render();
        Refresh();
        return;
      }

      // Alt works the same way as Ctrl, but it sets the Alt state, which later adds the [%] prefix
      // to characters.
      if (_sender.KeyCode == gsVirtualKey.KeyCodeEnum.Alt)
      {
        if (VirtualKeyboardKeyStat == VirtualKeyboardKeyStatEnum.MayPermanent)
        {
          _sender.Pulsado = false;
          _sender.Render();
          Refresh();
          return;
        }

        if (_sender.KeyState == gsVirtualKey.KeyStateEnum.LockOff)
        {
          VirtualKeyboardKeyStat = VirtualKeyboardKeyStatEnum.Alt;
          _sender.KeyState = gsVirtualKey.KeyStateEnum.LockOn;

          foreach (gsVirtualKey _x in PasswordKeys)
          {
            _x.KeyKeybState = gsVirtualKey.KeyKeybStateEnum.Min;
            _x.Render();
          }
        }
        else
        {
          VirtualKeyboardKeyStat = VirtualKeyboardKeyStatEnum.Min;
          _sender.KeyState = gsVirtualKey.KeyStateEnum.LockOff;

          foreach (gsVirtualKey _x in PasswordKeys)
          {
            _x.KeyKeybState = gsVirtualKey.KeyKeybStateEnum.Min;
            _x.Render();
          }
        }
        _sender.Render();
        Refresh();
        return;
      }

      // AltGr toggles between AltGr and Min, relabelling the password keys to their AltGr text
      // while it is on.
      if (_sender.KeyCode == gsVirtualKey.KeyCodeEnum.AltGr)
      {
        if (VirtualKeyboardKeyStat == VirtualKeyboardKeyStatEnum.MayPermanent)
        {
          _sender.Pulsado = false;
          _sender.Render();
          Refresh();
          return;
        }

        if (_sender.KeyState == gsVirtualKey.KeyStateEnum.LockOff)
        {
          VirtualKeyboardKeyStat = VirtualKeyboardKeyStatEnum.AltGr;
          _sender.KeyState = gsVirtualKey.KeyStateEnum.LockOn;

          foreach (gsVirtualKey _x in PasswordKeys)
          {
            _x.KeyKeybState = gsVirtualKey.KeyKeybStateEnum.AltGr;
            _x.Render();
          }
        }
        else
        {
          VirtualKeyboardKeyStat = VirtualKeyboardKeyStatEnum.Min;
          _sender.KeyState = gsVirtualKey.KeyStateEnum.LockOff;

          foreach (gsVirtualKey _x in PasswordKeys)
          {
            _x.KeyKeybState = gsVirtualKey.KeyKeybStateEnum.Min;
            _x.Render();
          }
        }
        _sender.Render();
        Refresh();
        return;
      }

      // Example: with the state at Ctrl, a key whose TextMin is "c" sends "[^]c". With the state
      // at May, the same key sends its TextMay.
      if (_sender.KeyCode == gsVirtualKey.KeyCodeEnum.Caracter || _sender.KeyCode == gsVirtualKey.KeyCodeEnum.Space)
      {
        if (this.OnVirtualKeyPress != null)
        {
          switch (VirtualKeyboardKeyStat)
          {
            case VirtualKeyboardKeyStatEnum.Min:
              this.OnVirtualKeyPress(this, _sender.TextMin);
              break;
            case VirtualKeyboardKeyStatEnum.May:
              this.OnVirtualKeyPress(this, _sender.TextMay);
              break;
            // In MayPermanent, only keys whose CanCapitalize is true send upper case; the rest
            // send TextMin.
            case VirtualKeyboardKeyStatEnum.MayPermanent:
              if (_sender.CanCapitalize)
                this.OnVirtualKeyPress(this, _sender.TextMay);
              else
                this.OnVirtualKeyPress(this, _sender.TextMin);
              break;
            case VirtualKeyboardKeyStatEnum.AltGr:
              this.OnVirtualKeyPress(this, _sender.TextAltGr);
              break;
            case VirtualKeyboardKeyStatEnum.Ctrl:
              this.OnVirtualKeyPress(this, "[^]" + _sender.TextMin);
              break;
            case VirtualKeyboardKeyStatEnum.Alt:
              this.OnVirtualKeyPress(this, "[%]" + _sender.TextMin);
              break;
          }
        }
      }

      // Plain Del sends {BACKSPACE}, while either capital state sends {DEL}. The other states put
      // a modifier token in front of {DEL}.
      if (_sender.KeyCode == gsVirtualKey.KeyCodeEnum.Del)
      {
        if (this.OnVirtualKeyPress != null)
        {
          switch (VirtualKeyboardKeyStat)
          {
            case VirtualKeyboardKeyStatEnum.Min:
              this.OnVirtualKeyPress(this, "{BACKSPACE}");
              break;
            case VirtualKeyboardKeyStatEnum.May:
            case VirtualKeyboardKeyStatEnum.MayPermanent:
              this.OnVirtualKeyPress(this, "{DEL}");
              break;
            case VirtualKeyboardKeyStatEnum.AltGr:
              this.OnVirtualKeyPress(this, "{^%}" + "{DEL}");
              break;
            case VirtualKeyboardKeyStatEnum.Ctrl:
              this.OnVirtualKeyPress(this, "{^}" + "{DEL}");
              break;
            case VirtualKeyboardKeyStatEnum.Alt:
              this.OnVirtualKeyPress(this, "{%}" + "{DEL}");
              break;
          }
        }
      }

      // Enter and EnterL send the same tokens. Both Min and MayPermanent send a bare {ENTER},
      // while May adds the {+} prefix.
      if (_sender.KeyCode == gsVirtualKey.KeyCodeEnum.Enter || _sender.KeyCode == gsVirtualKey.KeyCodeEnum.EnterL)
      {
        if (this.OnVirtualKeyPress != null)
        {
          switch (VirtualKeyboardKeyStat)
          {
            case VirtualKeyboardKeyStatEnum.Min:
              this.OnVirtualKeyPress(this, "{ENTER}");
              break;
            case VirtualKeyboardKeyStatEnum.May:
              this.OnVirtualKeyPress(this, "{+}" + "{ENTER}");
              break;
            case VirtualKeyboardKeyStatEnum.MayPermanent:
              this.OnVirtualKeyPress(this, "{ENTER}");
              break;
            case VirtualKeyboardKeyStatEnum.AltGr:
              this.OnVirtualKeyPress(this, "{^%}" + "{ENTER}");
              break;
            case VirtualKeyboardKeyStatEnum.Ctrl:
              this.OnVirtualKeyPress(this, "{^}" + "{ENTER}");
              break;
            case VirtualKeyboardKeyStatEnum.Alt:
              this.OnVirtualKeyPress(this, "{%}" + "{ENTER}");
              break;
          }
        }
      }

      // Tab follows the same state-to-prefix mapping as Enter.
      if (_sender.KeyCode == gsVirtualKey.KeyCodeEnum.Tab)
      {
        if (this.OnVirtualKeyPress != null)
        {
          switch (VirtualKeyboardKeyStat)
          {
            case VirtualKeyboardKeyStatEnum.Min:
              this.OnVirtualKeyPress(this, "{TAB}");
              break;
            case VirtualKeyboardKeyStatEnum.May:
              this.OnVirtualKeyPress(this, "{+}" + "{TAB}");
              break;
            case VirtualKeyboardKeyStatEnum.MayPermanent:
              this.OnVirtualKeyPress(this, "{TAB}");
              break;
            case VirtualKeyboardKeyStatEnum.AltGr:
              this.OnVirtualKeyPress(this, "{^%}" + "{TAB}");
              break;
            case VirtualKeyboardKeyStatEnum.Ctrl:
              this.OnVirtualKeyPress(this, "{^}" + "{TAB}");
              break;
            case VirtualKeyboardKeyStatEnum.Alt:
              this.OnVirtualKeyPress(this, "{%}" + "{TAB}");
              break;
          }
        }
      }

      return;
    }
    #endregion

    /// <summary>
    /// Win32 GetKeyState from user32, which reports the toggle and pressed state of a virtual key
    /// such as VK_CAPITAL.
    /// </summary>
    [DllImport("user32.dll")]
    internal static extern ushort GetKeyState(uint nVirtKey);

    /// <summary>
    /// Win32 keybd_event from user32, which synthesizes a key press or release for the given
    /// virtual-key code.
    /// </summary>
    [DllImport("user32")]
    private static extern void keybd_event(byte bVk, byte bScan, uint dwFlags, int dwExtraInfo);
    /// <summary>
    /// Modifier states used by the click handler. Min and May choose lower- or upper-case text.
    /// MayPermanent blocks the modifier keys and capitalizes only keys that allow it. AltGr picks
    /// the AltGr text, and Alt and Ctrl add prefixes to what is sent.
    /// </summary>
    public enum VirtualKeyboardKeyStatEnum
    {
      Min,
      May,
      MayPermanent,
      AltGr,
      Alt,
      Ctrl
    };
  }
}
