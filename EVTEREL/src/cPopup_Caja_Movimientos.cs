/*
 * Shows the active lines of one cash report in a grid popup and lets the user insert or edit a
 * single line through a smaller card. The host sets CajaParte, CodigoParte and the user properties
 * on the grid class; its field defaults and its query both read these values. Toolbar Insert and
 * Edit check a user permission, then open the card with the grid's own DataSources, so the card
 * works on the grid's current row. When the card returns true, the grid may offer to print a
 * receipt. The card switches the customer editors on or off by line type, shows a computed
 * customer balance, numbers new lines, and refuses to post without an amount. Every query uses the
 * "main" or "training" connection depending on cCore._TrainingUsuario, except the payment-method
 * lookup, which always uses "main".
 */
using System;
using System.Data;

using pellaVo;
using pellaVo.Abstract;
using pellaVo.Data;
using pellaVo.Persistence;
using gsCore = pellaVo.gsCore;

namespace EVTEREL
{
    /// <summary>
    /// Grid popup for the lines of one cash report. CajaParte and CodigoParte are read by
    /// CreateFields and CreateDataConnection, so they need values before those methods run.
    /// </summary>
    class cPopup_Caja_Movimientos : gsGenericData
    {
        /// <summary>
        /// The base is constructed with null and the parent is kept in WindowParent instead.
        /// WindowParent is then the owner of every message and child card this popup opens.
        /// </summary>
        public cPopup_Caja_Movimientos(object theParent)
            : base(null)
        {
            this.WindowParent = theParent;
            this.gsGenericDataKind = pellaVo.gsEnum.gsGenericDataKindEnum.Grid;
            this.HelpCaption = "";
            this.HelpMessage = "";
            CardHeight = 730;
            CardWidth = 1020;
        }

        // Propiedades de configuración
        private String codigo_Usuario;
        private String nombre_Usuario;
        private Boolean training_Usuario;
        private Byte[] foto_Usuario;
        /// <summary>
        /// CajaParte is the default for the CodigoCaja column and is also the value matched in the
        /// grid query and in the card's line-number query.
        /// </summary>
        public String CajaParte;
        /// <summary>
        /// CodigoParte is written into SQL text through ToString, in both the grid query and the
        /// card's Linea query.
        /// </summary>
        public Decimal CodigoParte;

        /// <summary>
        /// These four user properties are only stored here and copied into each card this popup
        /// opens. Codigo_Usuario also becomes the default of UsuarioCreacion. The queries, however,
        /// pick their connection from cCore._TrainingUsuario, not from Training_Usuario.
        /// </summary>
        public String Codigo_Usuario
        {
            get { return codigo_Usuario; }
            set { codigo_Usuario = value; }
        }

        public Byte[] Foto_Usuario
        {
            get { return foto_Usuario; }
            set { foto_Usuario = value; }
        }

        public String Nombre_Usuario
        {
            get { return nombre_Usuario; }
            set { nombre_Usuario = value; }
        }

        public Boolean Training_Usuario
        {
            get { return training_Usuario; }
            set { training_Usuario = value; }
        }

        /// <summary>
        /// Declares the columns of the "main" data source, with the default values that new rows
        /// receive. It then builds the grid and its columns on top of that source.
        /// </summary>
        protected override void CreateFields()
        {
            base.CreateFields();

            FieldAdd("main", "CodigoCaja", "DM_CODIGO_20", true, false, CajaParte);
            FieldAdd("main", "CodigoParte", "DM_NUMERIC_0DEC", true, false, CodigoParte);
            // -1 is only a placeholder. The card's OnAfterInsert handler overwrites Linea with the
            // next free number for this cash box and report.
            FieldAdd("main", "Linea", "DM_NUMERIC_0DEC", true, false, -1M);
            // The DateTime.Now argument is evaluated once, at the moment this method runs.
            FieldAdd("main", "FechaCreacion", "DM_DATETIME", true, false, DateTime.Now);
            FieldAdd("main", "UsuarioCreacion", "DM_CODIGO_20", true, false, this.Codigo_Usuario);
            // Unbound_ fields take an extra flag and the name of a stored column (UsuarioCreacion,
            // or Analitica below). The grid binds its Usuario and Cliente columns to them, so
            // those columns show them instead of the raw codes.
            FieldAdd("main", "Unbound_Usuario_Creacion", "DM_NOMBREUSUARIOS", false, false, true, "UsuarioCreacion");

            // The default type "P" makes the card disable the customer editors. ImprimirRecibo
            // only acts on lines of type "I".
            FieldAdd("main", "Tipo", "DM_TIPO_LINEA_PARTE", true, false, "P");
            FieldAdd("main", "Nombre", "DM_NOMBRE_60", true, false);
            FieldAdd("main", "ImporteTotal", "DM_MONEY", true, false, 0M);
            // New rows get Estado "A", which is the same value the grid query filters on, so a
            // saved line still matches that filter.
            FieldAdd("main", "Estado", "DM_ESTADO", true, false, "A");
            // Analitica holds the customer code. The card's Ed_Cliente combo binds to it, and
            // Comp_Any_ToTable subtracts line totals matched on it.
            FieldAdd("main", "Analitica", "DM_CODIGO_20", false, false);
            FieldAdd("main", "MedioPago", "DM_MEDIOSPAGO", false, false);
            FieldAdd("main", "Unbound_Nombre_Cliente", "DM_NOMBRECLIENTES", false ,false, true, "Analitica");

            // The grid is placed at x=10, y=95 and is 860 wide; the toolbar is created at x=890,
            // just to its right.
            EditorAdd("main", pellaVo.gsEnum.EditorKindEnum.Grid, "Gr_Lineas", null, 10, 95, 860, 490, 
                gsLanguaje.GetLanguajeString("Lineas del Parte"), GetDataSourceFindById("main"), true, "");

            // Each column editor takes the grid editor as its parent and is added in display
            // order, bound to one field of the "main" source.
            EditorAdd("main", pellaVo.gsEnum.EditorKindEnum.Text, "Ed_Caja", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Lineas"), 50, 170, 40,
				gsLanguaje.GetLanguajeString("Caja"), GetDataSourceFindById("main").FieldCollectionFindByName("CodigoCaja"), "DM_CODIGO_20");
            EditorAdd("main", pellaVo.gsEnum.EditorKindEnum.Text, "Ed_Codigo", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Lineas"), 50, 170, 70,
				gsLanguaje.GetLanguajeString("Parte"), GetDataSourceFindById("main").FieldCollectionFindByName("CodigoParte"), "DM_NUMERIC_0DEC");
            EditorAdd("main", pellaVo.gsEnum.EditorKindEnum.Text, "Ed_FechaCreacion", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Lineas"), 50, 210, 120,
				gsLanguaje.GetLanguajeString("Fecha"), GetDataSourceFindById("main").FieldCollectionFindByName("FechaCreacion"), "DM_DATETIME");
            EditorAdd("main", pellaVo.gsEnum.EditorKindEnum.Text, "Ed_Usuario", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Lineas"), 50, 210, 60,
				gsLanguaje.GetLanguajeString("Usuario"), GetDataSourceFindById("main").FieldCollectionFindByName("Unbound_Usuario_Creacion"), "DM_NOMBRE_60");             
            EditorAdd("main", pellaVo.gsEnum.EditorKindEnum.Text, "Ed_Tipo", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Lineas"), 50, 210, 60,
				gsLanguaje.GetLanguajeString("Tipo"), GetDataSourceFindById("main").FieldCollectionFindByName("Tipo"), "DM_TIPO_LINEA_PARTE");
            EditorAdd("main", pellaVo.gsEnum.EditorKindEnum.Text, "Ed_Cliente", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Lineas"), 50, 210, 120,
				gsLanguaje.GetLanguajeString("Cliente"), GetDataSourceFindById("main").FieldCollectionFindByName("Unbound_Nombre_Cliente"), "DM_NOMBRE_60");
            EditorAdd("main", pellaVo.gsEnum.EditorKindEnum.Text, "Ed_Nombre", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Lineas"), 50, 210, 200,
				gsLanguaje.GetLanguajeString("Descripción"), GetDataSourceFindById("main").FieldCollectionFindByName("Nombre"), "DM_NOMBRE_60");
            EditorAdd("main", pellaVo.gsEnum.EditorKindEnum.Text, "Ed_Importe", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Lineas"), 50, 210, 100,
				gsLanguaje.GetLanguajeString("Importe"), GetDataSourceFindById("main").FieldCollectionFindByName("ImporteTotal"), "DM_MONEY");
        }

        /// <summary>
        /// Loads only the rows of this cash box and report whose Estado is 'A', ordered oldest
        /// first by FechaCreacion. The two branches build the same SQL and differ only in the
        /// connection id. CajaParte goes through gsCore.Normalize before it is put between quotes.
        /// </summary>
        protected override void CreateDataConnection()
        {
            base.CreateDataConnection();

            if (!cCore._TrainingUsuario)
                QueryAdd("main", "SELECT * FROM td_LineasParte where CodigoCaja = '" + gsCore.Normalize(CajaParte) + "' and CodigoParte = " + CodigoParte.ToString() + " and Estado = 'A' order by FechaCreacion asc", "main");
            else
                QueryAdd("main", "SELECT * FROM td_LineasParte where CodigoCaja = '" + gsCore.Normalize(CajaParte) + "' and CodigoParte = " + CodigoParte.ToString() + " and Estado = 'A' order by FechaCreacion asc", "training");
        }

        protected override void CreateActions()
        {
            base.CreateActions();

            // The default actions are attached to the "main" data source and view, and this
            // override of gda_OnDataActionExecute intercepts them.
            CreateDefaultActions("main", "main");
        }

        protected override void CreateToolBar()
        {
            base.CreateToolBar();

            this.CreateDefaultToolBar("main", "main", "main", 890, 95);
        }

        /// <summary>
        /// Insert, Edit and Delete are each gated by a user permission. A denied action only shows
        /// an alert and never reaches the base handler. Every other action goes straight to the
        /// base.
        /// </summary>
        public override void gda_OnDataActionExecute(gsAction gsA)
        {
            switch (gsA.Action)
            {
                case pellaVo.gsEnum.ToolBarAction.Insert:
                    if(cUserPermissions.IsUserAllowed(UserPermissionsEnum.UP_NUEVOMOVIMIENTO))
                    {
                        // The card receives this popup's DataSources, so the row it inserts or
                        // edits is the grid's current row. CreateLayout returns a nullable
                        // Boolean, and only true leads on to the receipt prompt.
                        Boolean? resultado = new cPopup_Caja_Movimientos_Ficha(WindowParent)
                        {
                            CardCaption = gsLanguaje.GetLanguajeString("Nueva Línea del Parte de Caja"),
                            CardKind = pellaVo.gsEnum.CardKind.Insert,
                            CardParent = WindowParent,
                            DataSources = DataSources,

                            Codigo_Usuario = this.Codigo_Usuario,
                            Nombre_Usuario = this.Nombre_Usuario,
                            Foto_Usuario = this.Foto_Usuario,
                            Training_Usuario = this.Training_Usuario,
                            CajaParte = this.CajaParte,
                            CodigoParte = this.CodigoParte

                        }.CreateLayout("main");

                        // Both null and false skip the receipt prompt.
                        if(resultado != null && resultado == true)
                            ImprimirRecibo();
                    }
                    else
                    {
                        // In the denial branch the base is never called, so nothing is inserted.
                        new gsAbstractMessage(WindowParent)
                        {
                            Kind = pellaVo.gsMessage.MensajeKind.Alert,
                            Message = gsLanguaje.GetLanguajeString("No tiene permisos para crear nuevos movimientos."),
                            StackTrace = ""

                        }.Run(WindowParent);
                    }
                    break;

                case pellaVo.gsEnum.ToolBarAction.Edit:
                    if (cUserPermissions.IsUserAllowed(UserPermissionsEnum.UP_EDITARMOVIMIENTO))
                    {
                        // Same as Insert, but with CardKind.Edit, so the card opens on the row
                        // that is already current in the shared source.
                        Boolean? resultado = new cPopup_Caja_Movimientos_Ficha(WindowParent)
                        {
                            CardCaption = gsLanguaje.GetLanguajeString("Modificar Línea del Parte de Caja"),
                            CardKind = pellaVo.gsEnum.CardKind.Edit,
                            CardParent = WindowParent,
                            DataSources = DataSources,

                            Codigo_Usuario = this.Codigo_Usuario,
                            Nombre_Usuario = this.Nombre_Usuario,
                            Foto_Usuario = this.Foto_Usuario,
                            Training_Usuario = this.Training_Usuario,
                            CajaParte = this.CajaParte,
                            CodigoParte = this.CodigoParte

                        }.CreateLayout("main");

                        if(resultado != null && resultado == true)
                            ImprimirRecibo();
                    }
                    else
                    {
                        new gsAbstractMessage(WindowParent)
                        {
                            Kind = pellaVo.gsMessage.MensajeKind.Alert,
                            Message = gsLanguaje.GetLanguajeString("No tiene permisos para modificar movimientos."),
                            StackTrace = ""

                        }.Run(WindowParent);
                    }
                    break;

                case pellaVo.gsEnum.ToolBarAction.Delete:
                    // Deleting is checked against UP_EDITARMOVIMIENTO, the same permission used
                    // for Edit; when it is granted, the base handler performs the delete.
                    if (cUserPermissions.IsUserAllowed(UserPermissionsEnum.UP_EDITARMOVIMIENTO))
                        base.gda_OnDataActionExecute(gsA);
                    else
                    {
                        new gsAbstractMessage(WindowParent)
                        {
                            Kind = pellaVo.gsMessage.MensajeKind.Alert,
                            Message = gsLanguaje.GetLanguajeString("No tiene permisos para eliminar movimientos."),
                            StackTrace = ""

                        }.Run(WindowParent);
                    }
                    break;

                default: base.gda_OnDataActionExecute(gsA); break;
            }
        }

        /// <summary>
        /// Runs after the card has closed with true. It reads the current row of the shared source,
        /// which holds the line just saved, and offers a receipt only when Tipo is "I" and
        /// Analitica differs from "". With no current row it does nothing.
        /// </summary>
        protected void ImprimirRecibo()
        {
           if (GetDataSourceFindById("main").DatabaseTable.BindingSource.Current != null)
           {
               DataRow CurrentRegLine = GetDataSourceFindById("main").DatabaseTable.BindingSource.Current;

               if (CurrentRegLine.Field<String>("Tipo") == "I" && CurrentRegLine.Field<String>("Analitica") != "")
               {// entonces emitimos el correspondiente recibo
                    // A Custom-kind message returns a nullable Boolean; only true passes the row
                    // to cParte.PrintRecibo.
                    Boolean? resultado = new gsAbstractMessage(WindowParent)
                    {
                        Kind = pellaVo.gsMessage.MensajeKind.Custom,
                        Message = gsLanguaje.GetLanguajeString("¿Desea imprimir un recibo del cobro?"),
                        StackTrace = ""

                    }.Run(WindowParent);

                    if (resultado != null && resultado == true)
                       cParte.PrintRecibo(CurrentRegLine);
               }
           }
        }

        /// <summary>
        /// Buttons 0 and 1 both call CleanUpResources and report the click as handled. Button 2
        /// toggles gsAbstractCommon.gsaVK between shown and hidden. Any other id returns false.
        /// </summary>
        protected override Boolean TheCard_OnButtonClick(object sender, int ButtonId)
        {
            switch (ButtonId)
                {
                    case 0: CleanUpResources();
                        return true;
                    case 1: CleanUpResources();
                        return true;
                    case 2: if (gsAbstractCommon.gsaVK.Visible)
                                gsAbstractCommon.gsaVK.Hide();
                            else
                                gsAbstractCommon.gsaVK.Show();
                        return true;
                }

            return false;
        } 

        protected override void ViewInitialized()
        {
            base.ViewInitialized();

            // Si la vista actual es Nuevo movimiento, lanzamos el popup de creación.
            if (ActualView == GetDataViewFindById("fastmov"))
            {
                // Unlike toolbar Insert, this call does not read the card's result, so no receipt
                // prompt follows a save made from here.
                new cPopup_Caja_Movimientos_Ficha(WindowParent)
                {
                    CardCaption = gsLanguaje.GetLanguajeString("Nueva Línea del Parte de Caja"),
                    CardKind = pellaVo.gsEnum.CardKind.Insert,
                    CardParent = WindowParent,
                    DataSources = DataSources,

                    Codigo_Usuario = this.Codigo_Usuario,
                    Nombre_Usuario = this.Nombre_Usuario,
                    Foto_Usuario = this.Foto_Usuario,
                    Training_Usuario = this.Training_Usuario,
                    CajaParte = this.CajaParte,
                    CodigoParte = this.CodigoParte

                }.CreateLayout("main");
            }
        }
    }

    /// <summary>
    /// Edit card for one cash report line. It declares no fields of its own and binds its editors
    /// to fields of the "main" source in the DataSources it is given, so DataSources must be
    /// assigned before CreateLayout runs, as the object initializers in the grid do.
    /// </summary>
    public class cPopup_Caja_Movimientos_Ficha : gsGenericData
    {
        public cPopup_Caja_Movimientos_Ficha(object theParent)
            : base(null)
        {
            this.WindowParent = theParent;
            this.gsGenericDataKind = pellaVo.gsEnum.gsGenericDataKindEnum.Grid;
            this.HelpCaption = "";
            this.HelpMessage = "";
            // The card is a fixed 510 by 510 box, and its editors sit at x=20 and x=340 inside it.
            CardHeight = 510;
            CardWidth = 510;
        }

        // Propiedades de configuración
        private String codigo_Usuario;
        private String nombre_Usuario;
        private Boolean training_Usuario;
        private Byte[] foto_Usuario;
        /// <summary>
        /// CajaParte and CodigoParte are used only by OnAfterInsert, to scope the search for the
        /// highest line number.
        /// </summary>
        public String CajaParte;
        public Decimal CodigoParte;
        /// <summary>
        /// The user properties are copied in from the grid popup when the card is created.
        /// </summary>
        public String Codigo_Usuario
        {
            get { return codigo_Usuario; }
            set { codigo_Usuario = value; }
        }

        public Byte[] Foto_Usuario
        {
            get { return foto_Usuario; }
            set { foto_Usuario = value; }
        }

        public String Nombre_Usuario
        {
            get { return nombre_Usuario; }
            set { nombre_Usuario = value; }
        }

        public Boolean Training_Usuario
        {
            get { return training_Usuario; }
            set { training_Usuario = value; }
        }

        /// <summary>
        /// Lays out the editors against the shared "main" fields. Ed_Cliente_Deuda has no bound
        /// field: it is display-only and is filled by the handlers and ViewInitialized. The editor
        /// events are wired at the end.
        /// </summary>
        protected override void CreateFields()
        {
            base.CreateFields();

            EditorAdd("main", pellaVo.gsEnum.EditorKindEnum.ComboBox, "Ed_Cliente", null, 20, 80, 300, 50, 
				gsLanguaje.GetLanguajeString("Cliente"), GetDataSourceFindById("main").FieldCollectionFindByName("Analitica"), "DM_NOMBRECLIENTES");
            EditorAdd("main", pellaVo.gsEnum.EditorKindEnum.Edit, "Ed_Cliente_Deuda", null, 340, 80, 130, 50,
                gsLanguaje.GetLanguajeString("Deuda"), null, "DM_MONEY", true);

            // The description list uses a different domain in training mode; the editor name and
            // the bound field stay the same.
            if (!cCore._TrainingUsuario)
                EditorAdd("main", pellaVo.gsEnum.EditorKindEnum.ComboBox, "Ed_Nombre", null, 20, 140, 300, 50, 
				gsLanguaje.GetLanguajeString("Descripción"), GetDataSourceFindById("main").FieldCollectionFindByName("Nombre"), "DM_NOMBRESPARTES");
            else
                EditorAdd("main", pellaVo.gsEnum.EditorKindEnum.ComboBox, "Ed_Nombre", null, 20, 140, 300, 50,
                gsLanguaje.GetLanguajeString("Descripción"), GetDataSourceFindById("main").FieldCollectionFindByName("Nombre"), "DM_NOMBRESPARTES_TRAINING");

            EditorAdd("main", pellaVo.gsEnum.EditorKindEnum.ComboBox, "Ed_Tipo", null, 20, 200, 160, 50, 
				gsLanguaje.GetLanguajeString("Tipo"), GetDataSourceFindById("main").FieldCollectionFindByName("Tipo"), "DM_TIPO_LINEA_PARTE");
            EditorAdd("main", pellaVo.gsEnum.EditorKindEnum.ComboBox, "Ed_Medio", null, 20, 260, 160, 50, 
				gsLanguaje.GetLanguajeString("Medio de Pago"), GetDataSourceFindById("main").FieldCollectionFindByName("MedioPago"), "DM_MEDIOSPAGO");
            EditorAdd("main", pellaVo.gsEnum.EditorKindEnum.Edit, "Ed_Importe", null, 20, 320, 160,
				gsLanguaje.GetLanguajeString("Importe"), GetDataSourceFindById("main").FieldCollectionFindByName("ImporteTotal"), "DM_MONEY");

            // Ed_Nombre is the only combo in the card that is set IsEditable.
            GetDataViewFindById("main").EditorCollectionFindByName("Ed_Nombre").IsEditable = true;
            // Changing Ed_Tipo re-applies the enable rules for the customer editors. Changing
            // Ed_Cliente recomputes the balance shown in Ed_Cliente_Deuda.
            GetDataViewFindById("main").EditorCollectionFindByName("Ed_Tipo").OnCurrentValueChanged += 
                new gsEditor.CurrentValueChangedHandler(cPopup_Caja_Movimientos_Ficha_OnCurrentValueChanged);
            GetDataViewFindById("main").EditorCollectionFindByName("Ed_Cliente").OnCurrentValueChanged += 
                new gsEditor.CurrentValueChangedHandler(cPopup_Caja_Movimientos_Ficha_OnCurrentValueChanged1);
        }

        /// <summary>
        /// Acts only when a current row exists and its RowState is not Unchanged, so loading a
        /// saved row does not clear its customer. "P" disables both customer editors and clears
        /// them. "I" enables them. Any other type leaves them as they are.
        /// </summary>
        private void cPopup_Caja_Movimientos_Ficha_OnCurrentValueChanged(Object sender, object value)
        {
            if (GetDataSourceFindById("main").DatabaseTable.BindingSource.Current != null &&
                GetDataSourceFindById("main").DatabaseTable.BindingSource.Current.RowState != DataRowState.Unchanged)
            {
                String Tipo = (String)GetDataViewFindById("main").EditorCollectionFindByName("Ed_Tipo").GetCurrentValue();

                switch (Tipo)
                {
                    case "P" :
                        ((gsAbstractEditComboBox)GetDataViewFindById("main").EditorCollectionFindByName("Ed_Cliente").ComponentReference).Enabled = false;
                        GetDataViewFindById("main").EditorCollectionFindByName("Ed_Cliente").SetCurrentValue(null);
                        ((gsAbstractEditText)GetDataViewFindById("main").EditorCollectionFindByName("Ed_Cliente_Deuda").ComponentReference).Enabled = false;
                        GetDataViewFindById("main").EditorCollectionFindByName("Ed_Cliente_Deuda").SetCurrentValue(null);
                        break;

                    case "I" :
                        ((gsAbstractEditComboBox)GetDataViewFindById("main").EditorCollectionFindByName("Ed_Cliente").ComponentReference).Enabled = true;
                        ((gsAbstractEditText)GetDataViewFindById("main").EditorCollectionFindByName("Ed_Cliente_Deuda").ComponentReference).Enabled = true;
                        break;
                }
            }
        }

        /// <summary>
        /// A non-empty customer code gets its balance from Comp_Any_ToTable, formatted with "C" in
        /// the current culture. For example, under en-US 125.5 is shown as $125.50. A null or empty
        /// code clears the field. Unlike the type handler, this one does not check RowState.
        /// </summary>
        private void cPopup_Caja_Movimientos_Ficha_OnCurrentValueChanged1(Object sender, object value)
        {
            String Cliente = (String)GetDataViewFindById("main").EditorCollectionFindByName("Ed_Cliente").GetCurrentValue();

            if (Cliente != null && Cliente != "")
                GetDataViewFindById("main").EditorCollectionFindByName("Ed_Cliente_Deuda").SetCurrentValue(Comp_Any_ToTable(Cliente).ToString("C"));
            else
                GetDataViewFindById("main").EditorCollectionFindByName("Ed_Cliente_Deuda").SetCurrentValue(null);
        }

        /// <summary>
        /// Applies the same type rule and balance refresh when the card opens, without the RowState
        /// check. This sets the initial state of the customer editors for whichever row is current,
        /// whether it is new or being edited.
        /// </summary>
        protected override void ViewInitialized()
        {
            base.ViewInitialized();

            String Tipo = (String)GetDataViewFindById("main").EditorCollectionFindByName("Ed_Tipo").GetCurrentValue();

            switch (Tipo)
            {
                case "P":
                    ((gsAbstractEditComboBox)GetDataViewFindById("main").EditorCollectionFindByName("Ed_Cliente").ComponentReference).Enabled = false;
                    GetDataViewFindById("main").EditorCollectionFindByName("Ed_Cliente").SetCurrentValue(null);
                    ((gsAbstractEditText)GetDataViewFindById("main").EditorCollectionFindByName("Ed_Cliente_Deuda").ComponentReference).Enabled = false;
                    GetDataViewFindById("main").EditorCollectionFindByName("Ed_Cliente_Deuda").SetCurrentValue(null);
                    break;

                case "I":
                    ((gsAbstractEditComboBox)GetDataViewFindById("main").EditorCollectionFindByName("Ed_Cliente").ComponentReference).Enabled = true;
                    ((gsAbstractEditText)GetDataViewFindById("main").EditorCollectionFindByName("Ed_Cliente_Deuda").ComponentReference).Enabled = true;
                    break;
            }

            String Cliente = (String)GetDataViewFindById("main").EditorCollectionFindByName("Ed_Cliente").GetCurrentValue();

            if (Cliente != null && Cliente != "")
                GetDataViewFindById("main").EditorCollectionFindByName("Ed_Cliente_Deuda").SetCurrentValue(Comp_Any_ToTable(Cliente).ToString("C"));
            else
                GetDataViewFindById("main").EditorCollectionFindByName("Ed_Cliente_Deuda").SetCurrentValue(null);
        }

        /// <summary>
        /// Hooks the insert and post events of the "main" source. That source comes from the
        /// parent's DataSources, so the handlers attach to the object the grid also uses.
        /// </summary>
        protected override void ManuallyCreateComponents()
        {
            base.ManuallyCreateComponents();

            GetDataSourceFindById("main").OnAfterInsert += new gsGenericDataSource.DataTableActionAfterHandler(cPopup_Caja_Movimientos_Ficha_OnAfterInsert);
            GetDataSourceFindById("main").OnBeforePost += new gsGenericDataSource.DataTableActionBeforeHandler(cPopup_Caja_Movimientos_Ficha_OnBeforePost);
        }

        /// <summary>
        /// Rejects a post when Ed_Importe holds an empty string: it shows an alert and returns
        /// false. Only "" is caught here; a null value returns true.
        /// </summary>
        Boolean cPopup_Caja_Movimientos_Ficha_OnBeforePost(Object sender, DataRow rowchanged)
        {
            String Importe = (String)GetDataViewFindById("main").EditorCollectionFindByName("Ed_Importe").GetCurrentValue();

            if (Importe == "")
            {
                new gsAbstractMessage(WindowParent)
                {
                    Kind = pellaVo.gsMessage.MensajeKind.Alert,
                    Message = gsLanguaje.GetLanguajeString("No ha introducido ningún valor."),
                    StackTrace = ""

                }.Run(WindowParent);

                return false;
            }

            return true;
        }

        void cPopup_Caja_Movimientos_Ficha_OnAfterInsert(Object sender)
        {
            if (this.GetDataSourceFindById("main").DatabaseTable.BindingSource.Current != null)
            {
                gsGenericDataSource gds = new gsGenericDataSource(WindowParent);
                if (!cCore._TrainingUsuario)
                    gds.ConnectionId = "main";
                else
                    gds.ConnectionId = "training";

                gds.Query = "SELECT max(Linea) \"Linea\" FROM td_LineasParte where CodigoCaja = '" + gsCore.Normalize(this.CajaParte) + "' and CodigoParte = " + this.CodigoParte.ToString();
                gds.ActivateDataConnection(false);

                Decimal? Linea = 0;

                // The Rows.Count check covers an empty result. A null value in the returned row
                // falls into the Linea == null branch below.
                if (gds.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
                    Linea = gds.DatabaseTable.BindingSource.TheDataTable.Rows[0].Field<Decimal?>("Linea");

                if (Linea == null)
                    Linea = 0;
                else
                    Linea = Linea + 1;

                // This replaces the -1 default set in the grid's CreateFields.
                this.GetDataSourceFindById("main").DatabaseTable.BindingSource.Current.SetField<Decimal>("Linea", (Decimal)Linea);
                
                gds.CloseDataConnection();
                gds.Destroy();
                gds = null;
                
            }
        }


        /// <summary>
        /// Returns the customer's balance. It first adds up the active ticket payments made with
        /// payment methods whose tm_MediosPago row has Tipo "A", then subtracts the total
        /// ImporteTotal of active lines whose Analitica is this customer. For example, with 80 paid
        /// through a method of Tipo "A", 20 through another method, and lines totalling 30, the
        /// result is 80 - 30 = 50. On any exception it shows an error message and returns the
        /// amount reached so far.
        /// </summary>
        protected Decimal Comp_Any_ToTable(String cliente)
        {
            Decimal saldo = 0;

            try
            {
                String Origen;

                if (!cCore._TrainingUsuario)
                    Origen = "main";
                else
                    Origen = "training";

                gsGenericDataSource gds, gds1;

                // Only payments whose ticket header and payment row both have Estado 'A' are
                // counted. They are grouped by customer and payment method, so each row gives one
                // method's total, rounded to numeric(18,2).
                String Query = "select CA.Cliente \"CLIENTE\", CO.MedioPago \"MEDIOPAGO\", convert(numeric(18,2), sum(CO.Importe)) \"IMPORTE\" " +
                            "from td_CobrosTicket CO, td_CabecerasTicket CA " +
                            "where CA.Caja = CO.CodigoCaja and CA.Codigo = CO.CodigoTicket and CA.Estado = 'A' and CO.Estado = 'A' " +
                            "and CA.Cliente = '" + gsCore.Normalize(cliente) + "' " +
                            "group by CA.Cliente, CO.MedioPago";

                gds = new gsGenericDataSource(WindowParent);
                gds.ConnectionId = Origen;
                gds.Query = Query;
                gds.ActivateDataConnection(false);

                // The payment-method table always comes from "main", even when the ticket data
                // comes from "training".
                gds1 = new gsGenericDataSource(WindowParent);
                gds1.ConnectionId = "main";
                gds1.Query = "SELECT * FROM tm_MediosPago";
                gds1.ActivateDataConnection(false);

                foreach (DataRow dr in gds.DatabaseTable.BindingSource.TheDataTable.Rows)
                {
                    // DataRowCollection.Find matches on the table's primary key and throws if the
                    // loaded table has none. A method that is not found gives null and its amount
                    // is skipped.
                    DataRow drTipo = gds1.DatabaseTable.BindingSource.TheDataTable.Rows.Find(dr.Field<String>("MEDIOPAGO"));

                    if (drTipo != null && drTipo.Field<String>("Tipo") == "A")
                        saldo = saldo + dr.Field<Decimal>("IMPORTE");
                }

                gds1.CloseDataConnection();
                gds1.Destroy();
                gds1 = null;
                gds.CloseDataConnection();
                gds.Destroy();
                gds = null;

                // This sums active lines across all cash reports for the customer, not only
                // lines of the current report.
                String Query1 = "select Analitica \"ANALITICA\", convert(numeric(18,2), sum(ImporteTotal)) \"IMPORTE\" " +
                            "from td_LineasParte " +
                            "where Analitica = '" + gsCore.Normalize(cliente) + "' and Estado = 'A' " +
                            "group by Analitica";

                gds = new gsGenericDataSource(WindowParent);
                gds.ConnectionId = Origen;
                gds.Query = Query1;
                gds.ActivateDataConnection(false);

                foreach (DataRow dr in gds.DatabaseTable.BindingSource.TheDataTable.Rows)
                {
                    // Rows with a null customer or a null total add nothing, which leaves the
                    // balance from the first query unchanged.
                    if ((!dr.IsNull("ANALITICA")) && (!dr.IsNull("IMPORTE")))
                        saldo = saldo - dr.Field<Decimal>("IMPORTE");
                }

                gds.CloseDataConnection();
                gds.Destroy();
                gds = null;
            }
            catch (Exception ee)
            {
                new gsAbstractMessage(WindowParent)
                {
                    Kind = pellaVo.gsMessage.MensajeKind.Error,
                    Message = ee.Message,
                    StackTrace = ee.StackTrace,

                }.Run(WindowParent);
            }

            // saldo starts at 0, so a customer with no payments and no lines gets 0.
            return saldo;
        }
    }

    /// <summary>
    /// Plain holder of an article code and a unit count, with two public fields and no behaviour.
    /// </summary>
    public class cStocksResult
    {
        public string Articulo;
        public decimal Unidades;
    }
}
