/*
 * Builds a settings page of eight on/off switches, each under an explanatory label, backed by
 * entries of the "CLNT" configuration section. The constructor places an assistant page in the
 * given canvas. CreateLayout then builds the controls and loads the stored values, in that order,
 * because loading sets values on switches that must already exist. LoadSelection keeps a snapshot
 * of what it read in the Opc fields. The article and ticket-language switches open popups whose
 * callbacks fill the New fields. CanClose compares the switches and New fields against the
 * snapshot and, after confirmation, writes them back through SaveSelection; Close disposes every
 * control.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Media;

using pellaVo;
using pellaVo.Data;
using pellaVo.Abstract;
using pellaVo.Persistence;

namespace EVTEREL {
	#region CLASS: cParametros: Parametros generales
	/// <summary>
	/// Display-only settings page: the base gets no callbacks, and all editing happens on the
	/// switches created in CreateComponents.
	/// </summary>
	public class cParametros : gsGenericData {
		/// <summary>
		/// Host page whose _ContentCanvas becomes Parent, so every label and switch below is drawn
		/// inside it.
		/// </summary>
		protected pAsistentePage pAP;

		/// <summary>
		/// Wide header label above the two rows of option columns.
		/// </summary>
		protected gsAbstractEditLabel _LabelMain;
		//_ButtonConsolidar
		protected gsAbstractEditLabel _LabelConsolidar;
		protected gsAbstractEditSwitch _ButtonConsolidar;
		//_ButtonComensales
		protected gsAbstractEditLabel _LabelComensales;
		protected gsAbstractEditSwitch _ButtonComensales;
		//_ButtonUsuario
		protected gsAbstractEditLabel _LabelUsuario;
		protected gsAbstractEditSwitch _ButtonUsuario;
		//_ButtonForzarMesa
		protected gsAbstractEditLabel _LabelForzarMesa;
		protected gsAbstractEditSwitch _ButtonForzarMesa;
		//_ButtonArticuloComensales
		protected gsAbstractEditLabel _LabelArticuloComensales;
		protected gsAbstractEditSwitch _ButtonArticuloComensales;
		//_ButtonStockEnVenta
		protected gsAbstractEditLabel _LabelStockEnVenta;
		protected gsAbstractEditSwitch _ButtonStockEnVenta;
		//_ButtonCocinaSinMesa
		protected gsAbstractEditLabel _LabelCocinaSinMesa;
		protected gsAbstractEditSwitch _ButtonCocinaSinMesa;
		//_ButtonIdiomaTicket
		protected gsAbstractEditLabel _LabelIdiomaTicket;
		protected gsAbstractEditSwitch _ButtonIdiomaTicket;

		/// <summary>
		/// Snapshot of the stored flags taken in LoadSelection; CanClose compares each switch
		/// against it to decide whether anything changed.
		/// </summary>
		private bool OpcConsolidar;
		private bool OpcPedirComensales;
		private bool OpcPedirUsuario;
		private bool OpcForzarMesa;
		private bool OpcArticuloComensales;
		/// <summary>
		/// Article code as read from configuration, kept so CanClose can tell whether the popup
		/// changed it.
		/// </summary>
		private string OpcArticuloComensalesCodigo;
		/// <summary>
		/// Article code currently chosen; set from the stored code on load, then replaced or
		/// emptied by the search popup callback.
		/// </summary>
		private string NewArticuloComensalesCodigo;
		private bool OpcStockEnVenta;
		private bool OpcCocinaSinMesa;
		/// <summary>
		/// Ticket language code as read from configuration, compared with NewIdiomaTicket in
		/// CanClose.
		/// </summary>
		private string OpcIdiomaTicket;
		/// <summary>
		/// Backing field of NewIdiomaTicket; assign through the property so the switch text is
		/// refreshed.
		/// </summary>
		private String newIdiomaTicket;
		protected string ValorAnterior = "";

		//------------------------------------------------------------------------------------------
		public cParametros(Object theParent)
			: base(null) { // Este objeto es de solo display, por lo tanto no nos interesa pasarle sus CallBacks
			// Caption and frame owner are set between BeginInit and EndInit so the page takes them
			// as one initialization.
			pAP = new pAsistentePage();
			pAP.BeginInit();
			pAP.Caption = gsLanguaje.GetLanguajeString("Parámetros adicionales");
			pAP.FrameOwner = (System.Windows.Controls.Canvas)theParent;
			pAP.EndInit();

			// All controls created later use this Parent, which is the host page's content area
			// rather than the canvas passed in.
			Parent = pAP._ContentCanvas;

			((System.Windows.Controls.Canvas)theParent).Children.Clear();
			((System.Windows.Controls.Canvas)theParent).Children.Add(pAP);
			// Marks the page as the Grid kind of generic data.
			gsGenericDataKind = pellaVo.gsEnum.gsGenericDataKindEnum.Grid;

			// Help caption plus the key used to look up the help text.
			base.HelpCaption = "Ayuda - Parámetros adicionales";
			base.HelpMessage = "HELPPARAMETROS";
		}
		//------------------------------------------------------------------------------------------
		public override Boolean? CreateLayout(string id) {
			// Components must exist before LoadSelection calls SetValue and changes captions on
			// them; the method returns true on every path.
			CreateComponents();
			LoadSelection();
			return true;
		}

		protected void CreateComponents() {
			// Layout is two rows of four columns. Rows: labels at Top 150 with switches at 310,
			// then labels at 390 with switches at 550. Columns: Left 35.5, 261, 512 and 763.
			int Top = 60;
			int Left = 0;

			// Header sits at Top 60 and spans 90 pixels, which is why the first row of labels
			// starts at 60 + 90.
			_LabelMain = new gsAbstractEditLabel(Parent);
			_LabelMain.ElementBackground = new SolidColorBrush(Colors.Transparent);
			_LabelMain.ElementBorderBrush = new SolidColorBrush(Colors.Transparent);
			_LabelMain.Top = Top;
			_LabelMain.Left = 212;
			_LabelMain.Width = 600;
			_LabelMain.Height = 90;
			_LabelMain.Parent = Parent;
			_LabelMain.Caption = gsLanguaje.GetHelpString("INFOPARAMETROS");
			_LabelMain.CreateComponent();

			// Each label is 150 high and its switch is placed 160 below the label's top, leaving a
			// 10 pixel gap.
			Left = 35;
			Top += 90;
			_LabelConsolidar = new gsAbstractEditLabel(Parent);
			_LabelConsolidar.ElementBackground = new SolidColorBrush(Colors.Transparent);
			_LabelConsolidar.ElementBorderBrush = new SolidColorBrush(Colors.Transparent);
			_LabelConsolidar.Top = Top;
			_LabelConsolidar.Left = Left + 0.5;
			_LabelConsolidar.Width = 200;
			_LabelConsolidar.Height = 150;
			_LabelConsolidar.Parent = Parent;
			_LabelConsolidar.Caption = gsLanguaje.GetHelpString("INFOCONSOLIDAR");
			_LabelConsolidar.CreateComponent();
			Top += 160;
			_ButtonConsolidar = new gsAbstractEditSwitch();
			_ButtonConsolidar.Top = Top;
			_ButtonConsolidar.Left = Left + 0.5;
			_ButtonConsolidar.Width = 200;
			_ButtonConsolidar.Height = 44;
			_ButtonConsolidar.Parent = Parent;
			// "S" and "N" are the values every other method tests through GetValue and SetValue.
			_ButtonConsolidar.ValueYes = "S";
			_ButtonConsolidar.ValueNo = "N";
			_ButtonConsolidar.TextYes = "Consolidar";
			_ButtonConsolidar.TextNo = "No Consolidar";
			_ButtonConsolidar.CreateComponent();

			// Second column: 35 + 226 = 261. The third and fourth columns add 251 each.
			Left += 226;
			Top = 60 + 90;
			_LabelComensales = new gsAbstractEditLabel(Parent);
			_LabelComensales.ElementBackground = new SolidColorBrush(Colors.Transparent);
			_LabelComensales.ElementBorderBrush = new SolidColorBrush(Colors.Transparent);
			_LabelComensales.Top = Top;
			_LabelComensales.Left = Left;
			_LabelComensales.Width = 200;
			_LabelComensales.Height = 150;
			_LabelComensales.Parent = Parent;
			_LabelComensales.Caption = gsLanguaje.GetHelpString("INFOCOMENSALES");
			_LabelComensales.CreateComponent();
			Top += 160;
			_ButtonComensales = new gsAbstractEditSwitch();
			_ButtonComensales.Top = Top;
			_ButtonComensales.Left = Left;
			_ButtonComensales.Width = 200;
			_ButtonComensales.Height = 44;
			_ButtonComensales.Parent = Parent;
			_ButtonComensales.ValueYes = "S";
			_ButtonComensales.ValueNo = "N";
			_ButtonComensales.TextYes = "Pedir Comensales";
			_ButtonComensales.TextNo = "No pedir Comensales";
			_ButtonComensales.CreateComponent();

			Left += 251;
			Top = 60 + 90;
			_LabelUsuario = new gsAbstractEditLabel(Parent);
			_LabelUsuario.ElementBackground = new SolidColorBrush(Colors.Transparent);
			_LabelUsuario.ElementBorderBrush = new SolidColorBrush(Colors.Transparent);
			_LabelUsuario.Top = Top;
			_LabelUsuario.Left = Left;
			_LabelUsuario.Width = 200;
			_LabelUsuario.Height = 150;
			_LabelUsuario.Parent = Parent;
			_LabelUsuario.Caption = gsLanguaje.GetHelpString("INFOUSUARIO");
			_LabelUsuario.CreateComponent();
			Top += 160;
			_ButtonUsuario = new gsAbstractEditSwitch();
			_ButtonUsuario.Top = Top;
			_ButtonUsuario.Left = Left;
			_ButtonUsuario.Width = 200;
			_ButtonUsuario.Height = 44;
			_ButtonUsuario.Parent = Parent;
			_ButtonUsuario.ValueYes = "S";
			_ButtonUsuario.ValueNo = "N";
			_ButtonUsuario.TextYes = "Pedir Usuario";
			_ButtonUsuario.TextNo = "No pedir Usuario";
			_ButtonUsuario.CreateComponent();

			Left += 251;
			Top = 60 + 90;
			_LabelForzarMesa = new gsAbstractEditLabel(Parent);
			_LabelForzarMesa.ElementBackground = new SolidColorBrush(Colors.Transparent);
			_LabelForzarMesa.ElementBorderBrush = new SolidColorBrush(Colors.Transparent);
			_LabelForzarMesa.Top = Top;
			_LabelForzarMesa.Left = Left;
			_LabelForzarMesa.Width = 200;
			_LabelForzarMesa.Height = 150;
			_LabelForzarMesa.Parent = Parent;
			_LabelForzarMesa.Caption = gsLanguaje.GetHelpString("INFOFORZARMESA");
			_LabelForzarMesa.CreateComponent();
			Top += 160;
			_ButtonForzarMesa = new gsAbstractEditSwitch();
			_ButtonForzarMesa.Top = Top;
			_ButtonForzarMesa.Left = Left;
			_ButtonForzarMesa.Width = 200;
			_ButtonForzarMesa.Height = 44;
			_ButtonForzarMesa.Parent = Parent;
			_ButtonForzarMesa.ValueYes = "S";
			_ButtonForzarMesa.ValueNo = "N";
			_ButtonForzarMesa.TextYes = "Forzar Mesa";
			_ButtonForzarMesa.TextNo = "No Forzar Mesa";
			_ButtonForzarMesa.CreateComponent();

			#region Control de detección de Mesa por consumo de artículo
			// Second row starts back at the first column, 80 below the top row's switches (310 +
			// 80 = 390).
			Left = 35;
			Top += 80;
			_LabelArticuloComensales = new gsAbstractEditLabel(Parent);
			_LabelArticuloComensales.ElementBackground = new SolidColorBrush(Colors.Transparent);
			_LabelArticuloComensales.ElementBorderBrush = new SolidColorBrush(Colors.Transparent);
			_LabelArticuloComensales.Top = Top;
			_LabelArticuloComensales.Left = Left + 0.5;
			_LabelArticuloComensales.Width = 200;
			_LabelArticuloComensales.Height = 150;
			_LabelArticuloComensales.Parent = Parent;
			_LabelArticuloComensales.Caption = gsLanguaje.GetHelpString("INFOARTICULOCOMENSALES");
			_LabelArticuloComensales.CreateComponent();
			Top += 160;
			_ButtonArticuloComensales = new gsAbstractEditSwitch();
			_ButtonArticuloComensales.Top = Top;
			_ButtonArticuloComensales.Left = Left + 0.5;
			_ButtonArticuloComensales.Width = 200;
			_ButtonArticuloComensales.Height = 44;
			_ButtonArticuloComensales.Parent = Parent;
			_ButtonArticuloComensales.ValueYes = "S";
			_ButtonArticuloComensales.ValueNo = "N";
			_ButtonArticuloComensales.TextYes = "Activado";
			_ButtonArticuloComensales.TextNo = "Desactivado";
			_ButtonArticuloComensales.CreateComponent();
			// Turning this switch on opens the article search; turning it off resets the label
			// caption.
			_ButtonArticuloComensales.OnAbstractSwitchClick += new gsAbstractEditSwitch.AbstractEditSwitchClickHandler(_ButtonArticuloComensales_OnAbstractSwitchClick);

			Left += 226;
			// Resets to the second-row label top, 390, after the previous column moved Top down to
			// the switch line.
			Top = 60 + 90 + 160 + 80;
			_LabelStockEnVenta = new gsAbstractEditLabel(Parent);
			_LabelStockEnVenta.ElementBackground = new SolidColorBrush(Colors.Transparent);
			_LabelStockEnVenta.ElementBorderBrush = new SolidColorBrush(Colors.Transparent);
			_LabelStockEnVenta.Top = Top;
			_LabelStockEnVenta.Left = Left;
			_LabelStockEnVenta.Width = 200;
			_LabelStockEnVenta.Height = 150;
			_LabelStockEnVenta.Parent = Parent;
			_LabelStockEnVenta.Caption = gsLanguaje.GetHelpString("INFOSTOCKENVENTA");
			_LabelStockEnVenta.CreateComponent();
			Top += 160;
			_ButtonStockEnVenta = new gsAbstractEditSwitch();
			_ButtonStockEnVenta.Top = Top;
			_ButtonStockEnVenta.Left = Left;
			_ButtonStockEnVenta.Width = 200;
			_ButtonStockEnVenta.Height = 44;
			_ButtonStockEnVenta.Parent = Parent;
			_ButtonStockEnVenta.ValueYes = "S";
			_ButtonStockEnVenta.ValueNo = "N";
			_ButtonStockEnVenta.TextYes = "Mostrar";
			_ButtonStockEnVenta.TextNo = "No Mostrar";
			_ButtonStockEnVenta.CreateComponent();
			#endregion

			Left += 251;
			Top = 60 + 90 + 160 + 80;
			_LabelCocinaSinMesa = new gsAbstractEditLabel(Parent);
			_LabelCocinaSinMesa.ElementBackground = new SolidColorBrush(Colors.Transparent);
			_LabelCocinaSinMesa.ElementBorderBrush = new SolidColorBrush(Colors.Transparent);
			_LabelCocinaSinMesa.Top = Top;
			_LabelCocinaSinMesa.Left = Left;
			_LabelCocinaSinMesa.Width = 200;
			_LabelCocinaSinMesa.Height = 150;
			_LabelCocinaSinMesa.Parent = Parent;
			_LabelCocinaSinMesa.Caption = gsLanguaje.GetHelpString("INFOCOCINASINMESA");
			_LabelCocinaSinMesa.CreateComponent();
			Top += 160;
			_ButtonCocinaSinMesa = new gsAbstractEditSwitch();
			_ButtonCocinaSinMesa.Top = Top;
			_ButtonCocinaSinMesa.Left = Left;
			_ButtonCocinaSinMesa.Width = 200;
			_ButtonCocinaSinMesa.Height = 44;
			_ButtonCocinaSinMesa.Parent = Parent;
			_ButtonCocinaSinMesa.ValueYes = "S";
			_ButtonCocinaSinMesa.ValueNo = "N";
			_ButtonCocinaSinMesa.TextYes = "Activado";
			_ButtonCocinaSinMesa.TextNo = "Desactivado";
			_ButtonCocinaSinMesa.CreateComponent();

			Left += 251;
			Top = 60 + 90 + 160 + 80;
			_LabelIdiomaTicket = new gsAbstractEditLabel(Parent);
			_LabelIdiomaTicket.ElementBackground = new SolidColorBrush(Colors.Transparent);
			_LabelIdiomaTicket.ElementBorderBrush = new SolidColorBrush(Colors.Transparent);
			_LabelIdiomaTicket.Top = Top;
			_LabelIdiomaTicket.Left = Left;
			_LabelIdiomaTicket.Width = 200;
			_LabelIdiomaTicket.Height = 150;
			_LabelIdiomaTicket.Parent = Parent;
			_LabelIdiomaTicket.Caption = gsLanguaje.GetHelpString("INFOIDIOMATICKET");
			_LabelIdiomaTicket.CreateComponent();
			Top += 160;
			_ButtonIdiomaTicket = new gsAbstractEditSwitch();
			_ButtonIdiomaTicket.Top = Top;
			_ButtonIdiomaTicket.Left = Left;
			_ButtonIdiomaTicket.Width = 200;
			_ButtonIdiomaTicket.Height = 44;
			_ButtonIdiomaTicket.Parent = Parent;
			_ButtonIdiomaTicket.ValueYes = "S";
			_ButtonIdiomaTicket.ValueNo = "N";
			// Texts stay empty here; DisplayIdioma fills both with the name of the selected
			// language.
			_ButtonIdiomaTicket.TextYes = "";
			_ButtonIdiomaTicket.TextNo = "";
			_ButtonIdiomaTicket.CreateComponent();
			// This switch works as a button: each click opens the language picker.
			_ButtonIdiomaTicket.OnAbstractSwitchClick += new gsAbstractEditSwitch.AbstractEditSwitchClickHandler(_ButtonIdiomaTicket_OnAbstractSwitchClick);
		}

		/// <summary>
		/// The switch is pushed back to "S" first, so its state never shows "N"; the visible text
		/// is only the language name.
		/// </summary>
		private void _ButtonIdiomaTicket_OnAbstractSwitchClick(object sender) {
			_ButtonIdiomaTicket.SetValue("S");
			cParametros_IdiomaTicket nc = new cParametros_IdiomaTicket(cCore._WindowMain);
			nc.CardCaption = gsLanguaje.GetLanguajeString("Seleccione Idioma del Ticket");
			nc.CardKind = gsEnum.CardKind.Custom;
			nc.CardParent = cCore._WindowMain;
			// The picker starts from the language currently pending, not necessarily the stored
			// one.
			nc.InitialValue = NewIdiomaTicket;
			nc.CambioIdiomaButtonClick += new cParametros_IdiomaTicket.CambioIdiomaButtonClickHandler(cIF_Sc_CambioIdiomaButtonClick);

			// The popup is closed as soon as CreateLayout returns, so the choice only reaches this
			// page through the callback.
			Boolean? pp = nc.CreateLayout("main");

			nc.Close();
			nc = null;
		}

		/// <summary>
		/// Language picker callback: only button 0 replaces NewIdiomaTicket, which also redraws the
		/// switch text; any other button leaves the pending language as it was. It returns true in
		/// both cases.
		/// </summary>
		private Boolean cIF_Sc_CambioIdiomaButtonClick(Object sender, int ButtonId, String newvalue) {
			if (ButtonId == 0) {
				NewIdiomaTicket = newvalue;
			}
			return true;
		}

		/// <summary>
		/// Runs after the switch has changed. For "S" it opens an article-only search so a code can
		/// be picked. For "N" it only restores the plain caption; NewArticuloComensalesCodigo stays
		/// as it was, and SaveSelection then deletes the stored code anyway.
		/// </summary>
		private void _ButtonArticuloComensales_OnAbstractSwitchClick(object sender) {
			if (_ButtonArticuloComensales.GetValue() == "S") {
				cPopup_Busquedas nc = new cPopup_Busquedas(cCore._WindowMain);

				nc.CardCaption = gsLanguaje.GetLanguajeString("Búsquedas ...");
				nc.CardKind = gsEnum.CardKind.Custom;
				nc.CardParent = cCore._WindowMain;
				nc.OnlyArticulos = true;
				nc.OnArticuloButtonClick += new cPopup_Busquedas.ArticuloButtonClickHandler(cIF_Sc_OnArticuloButtonClick);

				// As with the language picker, the selected article arrives through
				// cIF_Sc_OnArticuloButtonClick before Close is called.
				Boolean? pp = nc.CreateLayout("main");

				nc.Close();
				nc = null;
			}
			else {
				_LabelArticuloComensales.Caption = gsLanguaje.GetHelpString("INFOARTICULOCOMENSALES");
			}
		}

		/// <summary>
		/// Search popup callback: button 0 stores the picked code and appends "Código:
		/// &lt;code&gt;" under the help text. Any other button empties the code and shows "no
		/// definido". Either way the code now differs from the snapshot if it was different before,
		/// which CanClose detects.
		/// </summary>
		private bool cIF_Sc_OnArticuloButtonClick(object sender, int ButtonId, string articulo, DataRow row) {
			if (ButtonId == 0) {
				NewArticuloComensalesCodigo = articulo;
				_LabelArticuloComensales.Caption = gsLanguaje.GetHelpString("INFOARTICULOCOMENSALES") + "\n" + gsLanguaje.GetLanguajeString("Código:") + " " + NewArticuloComensalesCodigo;
			}
			else {
				NewArticuloComensalesCodigo = "";
				_LabelArticuloComensales.Caption = gsLanguaje.GetHelpString("INFOARTICULOCOMENSALES") + "\n" + gsLanguaje.GetLanguajeString("Código:") + " " + gsLanguaje.GetLanguajeString("no definido");
			}

			return true;
		}

		/// <summary>
		/// Turns each switch into a bool, "S" being true and anything else false, so it can be
		/// compared with the snapshot taken in LoadSelection.
		/// </summary>
		public override bool CanClose() {
			bool vConsolidar = false;
			bool vComensales = false;
			bool vUsuario = false;
			bool vForzarMesa = false;
			bool vArticuloComensales = false;
			bool vStockEnVenta = false;
			bool vCocinaSinMesa = false;

			#region  verificar si fue cambiada la selección
			if (_ButtonConsolidar.GetValue() == "S") {
				vConsolidar = true;
			}
			else {
				vConsolidar = false;
			}

			if (_ButtonComensales.GetValue() == "S") {
				vComensales = true;
			}
			else {
				vComensales = false;
			}

			if (_ButtonUsuario.GetValue() == "S") {
				vUsuario = true;
			}
			else {
				vUsuario = false;
			}

			if (_ButtonForzarMesa.GetValue() == "S") {
				vForzarMesa = true;
			}
			else {
				vForzarMesa = false;
			}

			if (_ButtonArticuloComensales.GetValue() == "S") {
				vArticuloComensales = true;
			}
			else {
				vArticuloComensales = false;
			}

			if (_ButtonStockEnVenta.GetValue() == "S") {
				vStockEnVenta = true;
			}
			else {
				vStockEnVenta = false;
			}

			if (_ButtonCocinaSinMesa.GetValue() == "S") {
				vCocinaSinMesa = true;
			}
			else {
				vCocinaSinMesa = false;
			}

			// Compared as a string against the stored code, so choosing a different article, or
			// cancelling the search to empty the code, counts as a change.
			string vCodArticuloComensales = NewArticuloComensalesCodigo;
			#endregion

			// Any single difference, including the pending ticket language, triggers the save
			// prompt; with no difference the page may close without writing anything.
			if (vConsolidar != OpcConsolidar
					|| vComensales != OpcPedirComensales
					|| vUsuario != OpcPedirUsuario
					|| vForzarMesa != OpcForzarMesa
					|| vStockEnVenta != OpcStockEnVenta
					|| vCocinaSinMesa != OpcCocinaSinMesa
					|| vArticuloComensales != OpcArticuloComensales
					|| vCodArticuloComensales != OpcArticuloComensalesCodigo
					|| OpcIdiomaTicket != NewIdiomaTicket) {
				bool? pp = new gsAbstractMessage(WindowParent) { Kind = pellaVo.gsMessage.MensajeKind.Custom, Message = gsLanguaje.GetLanguajeString("Ha cambiado la selección. ¿Desea guardar los cambios?"), StackTrace = "" }.Run(WindowParent);
				// Only an explicit yes saves; any other answer returns false, so the page is not
				// allowed to close.
				if ((pp == true) && pp.HasValue) {
					// SaveSelection returns true at its only exit, so a confirmed save lets the
					// page close.
					if (SaveSelection()) {
						return true;
					}
					else {
						return false;
					}
				}
				else {
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Pending ticket language code. Every assignment calls DisplayIdioma, so it needs
		/// _ButtonIdiomaTicket to have been created already.
		/// </summary>
		public String NewIdiomaTicket {
			get {
				return newIdiomaTicket;
			}
			set {
				newIdiomaTicket = value;
				DisplayIdioma();
			}
		}

		/// <summary>
		/// Turns off translation on the switch so the resolved language name is shown as it is
		/// rather than translated again.
		/// </summary>
		private void DisplayIdioma() {
			_ButtonIdiomaTicket.TranslationEnabled(false);
			// Resolves the pending code through the "DM_IDIOMAS" data domain. The domain is
			// destroyed at the end of this method.
			gsDataDomain wd = gsDataDomainWrapper.InstanciaDomain("DM_IDIOMAS");
			Object wv = wd.ResolveValue(newIdiomaTicket);
			// Both texts get the same name, so the caption reads the same whatever state the
			// switch is in.
			_ButtonIdiomaTicket.TextYes = (String)wv;
			_ButtonIdiomaTicket.TextNo = (String)wv;
			_ButtonIdiomaTicket.TextValueChanged();
			// Setting "N" and then "S" leaves the switch in "S" after passing through a change of
			// its current value.
			_ButtonIdiomaTicket.SetCurrentValue("N");
			_ButtonIdiomaTicket.SetCurrentValue("S");
			wd.Destroy();
			wd = null;
		}

		/// <summary>
		/// Reads the nine "CLNT" keys used by this page and loads them into the switches.
		/// </summary>
		private void LoadSelection() {
			string cConsolidar = gsConfigData.GetConfig("CLNT", "CONSOLIDARSINO");
			string cComensales = gsConfigData.GetConfig("CLNT", "COMENSALESSINO");
			string cUsuario = gsConfigData.GetConfig("CLNT", "USUARIOSINO");
			string cForzarMesa = gsConfigData.GetConfig("CLNT", "FORZARMESASINO");
			string cArticuloComensales = gsConfigData.GetConfig("CLNT", "ARTICULOCOMENSALES");
			string cArticuloComensalesCodigo = gsConfigData.GetConfig("CLNT", "ARTICULOCOMENSALESC");
			string cStockEnVenta = gsConfigData.GetConfig("CLNT", "STOCKENVENTA");
			string cCocinaSinMesa = gsConfigData.GetConfig("CLNT", "COCINASINMESA");
			string cIdiomaTicket = gsConfigData.GetConfig("CLNT", "TICKETLANG");

			// Only an exact "S" turns a flag on; any other stored value, missing or different in
			// case, becomes "N". The normalized value is written straight back, so after a load
			// the stored flag is always "S" or "N".
			if (cConsolidar == "S") {
				_ButtonConsolidar.SetValue("S");
				gsConfigData.SetConfig("CLNT", "CONSOLIDARSINO", "S");
				OpcConsolidar = true;
			}
			else {
				_ButtonConsolidar.SetValue("N");
				gsConfigData.SetConfig("CLNT", "CONSOLIDARSINO", "N");
				OpcConsolidar = false;
			}

			if (cComensales == "S") {
				_ButtonComensales.SetValue("S");
				gsConfigData.SetConfig("CLNT", "COMENSALESSINO", "S");
				OpcPedirComensales = true;
			}
			else {
				_ButtonComensales.SetValue("N");
				gsConfigData.SetConfig("CLNT", "COMENSALESSINO", "N");
				OpcPedirComensales = false;
			}

			if (cUsuario == "S") {
				_ButtonUsuario.SetValue("S");
				gsConfigData.SetConfig("CLNT", "USUARIOSINO", "S");
				OpcPedirUsuario = true;
			}
			else {
				_ButtonUsuario.SetValue("N");
				gsConfigData.SetConfig("CLNT", "USUARIOSINO", "N");
				OpcPedirUsuario = false;
			}

			if (cForzarMesa == "S") {
				_ButtonForzarMesa.SetValue("S");
				gsConfigData.SetConfig("CLNT", "FORZARMESASINO", "S");
				OpcForzarMesa = true;
			}
			else {
				_ButtonForzarMesa.SetValue("N");
				gsConfigData.SetConfig("CLNT", "FORZARMESASINO", "N");
				OpcForzarMesa = false;
			}

			#region  Control de detección de Mesa por consumo de artículo
			if (cArticuloComensales == "S") {
				_ButtonArticuloComensales.SetValue("S");
				gsConfigData.SetConfig("CLNT", "ARTICULOCOMENSALES", "S");
				OpcArticuloComensales = true;
			}
			else {
				_ButtonArticuloComensales.SetValue("N");
				gsConfigData.SetConfig("CLNT", "ARTICULOCOMENSALES", "N");
				OpcArticuloComensales = false;
			}

			// Snapshot and pending code start equal, so an untouched article choice does not count
			// as a change in CanClose.
			OpcArticuloComensalesCodigo = cArticuloComensalesCodigo;
			NewArticuloComensalesCodigo = cArticuloComensalesCodigo;
			// The code line is appended only when the flag is on: the stored code is shown if it
			// is not empty, and "no definido" otherwise.
			if (OpcArticuloComensales == true) {
				if (NewArticuloComensalesCodigo != "") {
					_LabelArticuloComensales.Caption = gsLanguaje.GetHelpString("INFOARTICULOCOMENSALES") + "\n" + gsLanguaje.GetLanguajeString("Código:") + " " + OpcArticuloComensalesCodigo;
				}
				else {
					_LabelArticuloComensales.Caption = gsLanguaje.GetHelpString("INFOARTICULOCOMENSALES") + "\n" + gsLanguaje.GetLanguajeString("Código:") + " " + gsLanguaje.GetLanguajeString("no definido");
				}
			}
			else {
				_LabelArticuloComensales.Caption = gsLanguaje.GetHelpString("INFOARTICULOCOMENSALES");
			}

			if (cStockEnVenta == "S") {
				_ButtonStockEnVenta.SetValue("S");
				gsConfigData.SetConfig("CLNT", "STOCKENVENTA", "S");
				OpcStockEnVenta = true;
			}
			else {
				_ButtonStockEnVenta.SetValue("N");
				gsConfigData.SetConfig("CLNT", "STOCKENVENTA", "N");
				OpcStockEnVenta = false;
			}
			#endregion

			if (cCocinaSinMesa == "S") {
				_ButtonCocinaSinMesa.SetValue("S");
				gsConfigData.SetConfig("CLNT", "COCINASINMESA", "S");
				OpcCocinaSinMesa = true;
			}
			else {
				_ButtonCocinaSinMesa.SetValue("N");
				gsConfigData.SetConfig("CLNT", "COCINASINMESA", "N");
				OpcCocinaSinMesa = false;
			}

			// Texts are cleared before NewIdiomaTicket is assigned, because that assignment runs
			// DisplayIdioma and fills them again.
			_ButtonIdiomaTicket.TextYes = "";
			_ButtonIdiomaTicket.TextNo = "";
			// Snapshot and pending language both start at the stored value, which may be empty.
			OpcIdiomaTicket = cIdiomaTicket;
			NewIdiomaTicket = cIdiomaTicket;

			#region Gestionar la SS como SETS
			// When cCore._Version is 0, five switches are disabled. Consolidar, Usuario and the
			// ticket language switch stay enabled.
			if (cCore._Version == 0) {
				_ButtonArticuloComensales.Enabled = false;
				_ButtonComensales.Enabled = false;
				_ButtonForzarMesa.Enabled = false;
				_ButtonStockEnVenta.Enabled = false;
				_ButtonCocinaSinMesa.Enabled = false;
			}
			else {
				_ButtonArticuloComensales.Enabled = true;
				_ButtonComensales.Enabled = true;
				_ButtonForzarMesa.Enabled = true;
				_ButtonStockEnVenta.Enabled = true;
				_ButtonCocinaSinMesa.Enabled = true;
			}
			#endregion
		}

		/// <summary>
		/// Writes every flag as "S" or "N" from its switch and the ticket language from
		/// NewIdiomaTicket. It then calls cCore.InitializeRegion after all keys are written. The
		/// Opc snapshot is not refreshed here, since CanClose lets the page close right after.
		/// </summary>
		private bool SaveSelection() {
			if (_ButtonConsolidar.GetValue() == "S") {
				gsConfigData.SetConfig("CLNT", "CONSOLIDARSINO", "S");
			}
			else {
				gsConfigData.SetConfig("CLNT", "CONSOLIDARSINO", "N");
			}
			if (_ButtonComensales.GetValue() == "S") {
				gsConfigData.SetConfig("CLNT", "COMENSALESSINO", "S");
			}
			else {
				gsConfigData.SetConfig("CLNT", "COMENSALESSINO", "N");
			}
			if (_ButtonUsuario.GetValue() == "S") {
				gsConfigData.SetConfig("CLNT", "USUARIOSINO", "S");
			}
			else {
				gsConfigData.SetConfig("CLNT", "USUARIOSINO", "N");
			}
			if (_ButtonForzarMesa.GetValue() == "S") {
				gsConfigData.SetConfig("CLNT", "FORZARMESASINO", "S");
			}
			else {
				gsConfigData.SetConfig("CLNT", "FORZARMESASINO", "N");
			}
			if (_ButtonStockEnVenta.GetValue() == "S") {
				gsConfigData.SetConfig("CLNT", "STOCKENVENTA", "S");
			}
			else {
				gsConfigData.SetConfig("CLNT", "STOCKENVENTA", "N");
			}

			#region  Control de detección de mesa por consumo de artículo
			// The article code is kept only while the flag is on and a code is chosen. In every
			// other case the key is deleted, so a stored code never outlives its flag.
			if (_ButtonArticuloComensales.GetValue() == "S") {
				gsConfigData.SetConfig("CLNT", "ARTICULOCOMENSALES", "S");
				if (NewArticuloComensalesCodigo != "") {
					gsConfigData.SetConfig("CLNT", "ARTICULOCOMENSALESC", NewArticuloComensalesCodigo);
				}
				else {
					gsConfigData.DelConfig("CLNT", "ARTICULOCOMENSALESC");
				}
			}
			else {
				gsConfigData.SetConfig("CLNT", "ARTICULOCOMENSALES", "N");
				gsConfigData.DelConfig("CLNT", "ARTICULOCOMENSALESC");
			}
			#endregion

			if (_ButtonCocinaSinMesa.GetValue() == "S") {
				gsConfigData.SetConfig("CLNT", "COCINASINMESA", "S");
			}
			else {
				gsConfigData.SetConfig("CLNT", "COCINASINMESA", "N");
			}
			// The language is written as it stands, with no check for an empty code.
			gsConfigData.SetConfig("CLNT", "TICKETLANG", NewIdiomaTicket);
			cCore.InitializeRegion();

			return true;
		}

		//------------------------------------------------------------------------------------------
		public override void Close() {
			// Disposes each label and switch and clears its reference before base.Close. This
			// needs CreateComponents to have run, because every field is dereferenced.
			_LabelMain.Dispose();
			_LabelMain = null;
			_ButtonConsolidar.Dispose();
			_ButtonConsolidar = null;
			_LabelConsolidar.Dispose();
			_LabelConsolidar = null;
			_ButtonComensales.Dispose();
			_ButtonComensales = null;
			_LabelComensales.Dispose();
			_LabelComensales = null;
			_ButtonUsuario.Dispose();
			_ButtonUsuario = null;
			_LabelUsuario.Dispose();
			_LabelUsuario = null;

			_ButtonArticuloComensales.Dispose();
			_ButtonArticuloComensales = null;
			_LabelArticuloComensales.Dispose();
			_LabelArticuloComensales = null;

			_ButtonForzarMesa.Dispose();
			_ButtonForzarMesa = null;
			_LabelForzarMesa.Dispose();
			_LabelForzarMesa = null;

			_ButtonStockEnVenta.Dispose();
			_ButtonStockEnVenta = null;
			_LabelStockEnVenta.Dispose();
			_LabelStockEnVenta = null;

			_ButtonCocinaSinMesa.Dispose();
			_ButtonCocinaSinMesa = null;
			_LabelCocinaSinMesa.Dispose();
			_LabelCocinaSinMesa = null;

			_ButtonIdiomaTicket.Dispose();
			_ButtonIdiomaTicket = null;
			_LabelIdiomaTicket.Dispose();
			_LabelIdiomaTicket = null;

			base.Close();
		}
	}
	#endregion
}
