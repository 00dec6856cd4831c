/*
 * Shows the cash-register shifts (partes) of one register, taken from td_CabecerasParte, next to a
 * preview grid with the details of the selected shift. The register code comes from configuration,
 * with "01" as the default. The first date range starts at the date from GetLastParte and ends at
 * the end of today, and the Filtrar button can re-query the grid with any range. When the row
 * changes, the Editar, Cerrar and Imprimir actions are enabled or disabled by the row's Estado,
 * and the preview is redrawn through cParte. Editar and Cerrar open further popups and are handed
 * the user fields, and the grid is reloaded when a popup reports success. cParte database
 * connections are opened in ManuallyCreateComponents and closed in ManuallyDestroyComponents.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using pellaVo;
using pellaVo.Abstract;
using pellaVo.Data;
using pellaVo.Persistence;
using pellaVo.WPF;
using gsCore = pellaVo.WPF.gsCore;

namespace EVTEREL
{
    /// <summary>
    /// The user properties below are only stored here and copied onto the Cerrar and Editar popups.
    /// </summary>
    internal class cPopup_Caja : gsGenericData
    {
        private string codigo_Usuario;
        public string Codigo_Usuario
        {
            get
            {
                return codigo_Usuario;
            }
            set
            {
                codigo_Usuario = value;
            }
        } 
        
        private byte[] foto_Usuario;
        public byte[] Foto_Usuario
        {
            get
            {
                return foto_Usuario;
            }
            set
            {
                foto_Usuario = value;
            }
        }
        private string nombre_Usuario;
        public string Nombre_Usuario
        {
            get
            {
                return nombre_Usuario;
            }
            set
            {
                nombre_Usuario = value;
            }
        }
        private bool training_Usuario;
        public bool Training_Usuario
        {
            get
            {
                return training_Usuario;
            }
            set
            {
                training_Usuario = value;
            }
        }
        /// <summary>
        /// Preview grid on the right of the shift list, filled by PreviewParte from the shift that
        /// is currently selected.
        /// </summary>
        public gsAbstractEditGridViewVariable gvParte;

        /// <summary>
        /// A fixed card size of 1020 by 730 holds the shift grid (left 10, width 560), the toolbar
        /// at left 580 and the preview at left 670 with width 310.
        /// </summary>
        public cPopup_Caja(Object theParent) : base(null)
        {
            this.WindowParent = theParent;
            this.gsGenericDataKind = gsEnum.gsGenericDataKindEnum.Grid;
            this.HelpCaption = "";
            this.HelpMessage = "";
            this.CardHeight = 730;
            this.CardWidth = 1020;
        }
        /// <summary>
        /// Register code used in every query here, with single quotes already doubled.
        /// </summary>
        string CAJA;
        protected override void ManuallyCreateComponents()
        {
            base.ManuallyCreateComponents();

            // Same top (135) and height (490) as the Gr_Partes grid, so the two panels line up
            // side by side.
            this.gvParte = new gsAbstractEditGridViewVariable(this.Parent);
            this.gvParte.AllowSorting = false;
            this.gvParte.AllowDeleting = false;
            this.gvParte.ElementClass = "LightBlueWhite";
            this.gvParte.ButtonsGridMode = gsEnum.ButtonsGridModeEnum.Normal;
            this.gvParte.GridOrderMode = gsEnum.gsGridOrderModeEnum.Order;
            this.gvParte.Top = 135;
            this.gvParte.Left = 670;
            this.gvParte.Width = 310;
            this.gvParte.Height = 490;
            this.gvParte.Parent = this.Parent;
            this.gvParte.ParentWindow = this.WindowParent;
            this.gvParte.GridScrollerBarMode = gsEnum.gsGridViewScrollerBarModeEnum.FullNormal;
            this.gvParte.CreateComponent();


            // Opened before the handler below is called, because that handler loads the selected
            // shift through cParte.
            cParte.CreateDatabaseConnections();
            this.GetDataSourceFindById("main").DatabaseTable.BindingSource.PositionChanged +=
                new System.EventHandler(this.BindingSource_PositionChanged);
            // Called by hand once, so the action states and the preview match the first row before
            // any position change happens.
            this.BindingSource_PositionChanged(this, null);

            // Gives the date editor the same range that CreateDataConnection used for the first
            // query, so the filter shows what is loaded. GetLastParte returns its cached value
            // here.
            DateRange dr = new DateRange();
            DateTime dts = this.GetLastParte();
            dr.FromDate = new DateTime(dts.Year, dts.Month, dts.Day, 0, 0, 0);
            dr.ToDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 23, 59, 59);

            gsAbstractEditDateRange er = this.GetDataViewFindById(this.ActualView.Id).
                EditorCollectionFindByName("Ed_RangoFechas").ComponentReference
                as gsAbstractEditDateRange;
            er.FromDate = dr.FromDate;
            er.ToDate = dr.ToDate;
            er.DateRangeMode = gsEnum.DateRangeModeEnum.Period;
        }
        /// <summary>
        /// Undoes ManuallyCreateComponents: closes the cParte connections and disposes the preview
        /// grid.
        /// </summary>
        protected override void ManuallyDestroyComponents()
        {
            base.ManuallyDestroyComponents();

            cParte.CloseDatabaseConnections();

            this.gvParte.Dispose();
            this.gvParte = null;
        }
        protected override void CreateFields()
        {
            base.CreateFields();
            this.FieldAdd("main", "Caja", "DM_CODIGO_20", true, false, true);
            this.FieldAdd("main", "Codigo", "DM_NUMERIC_0DEC", false, false);
            this.FieldAdd("main", "FechaApertura", "DM_DATETIME", false, false);
            this.FieldAdd("main", "FechaCierre", "DM_DATETIME", false, false);
            this.FieldAdd("main", "Unbound_Usuario_Cierre", "DM_NOMBREUSUARIOS", false, false, true, "UsuarioCierre");
            this.FieldAdd("main", "Estado", "DM_ESTADO_PARTES", false, false);

            // Date-range editor read by the Bt_ButtonFiltro action.
            this.EditorAdd("main", gsEnum.EditorKindEnum.DateRange, "Ed_RangoFechas", null, 10, 70, 300, "", null, "DM_NOMBRE_20");
            this.EditorAdd("main", gsEnum.EditorKindEnum.Button, "Bt_ButtonFiltro", null, 320, 91, 70, 30, gsLanguaje.GetLanguajeString("Filtrar"), this.GetDataSourceFindById("main"), true, "");
            this.EditorAdd("main", gsEnum.EditorKindEnum.Grid, "Gr_Partes", null, 10, 135, 560, 490, gsLanguaje.GetLanguajeString("Lista de Partes"), this.GetDataSourceFindById("main"), true, "");
            this.EditorAdd("main", gsEnum.EditorKindEnum.Text, "Ed_Caja", this.GetDataViewFindById("main").EditorCollectionFindByName("Gr_Partes"), 50, 170, 40, gsLanguaje.GetLanguajeString("Caja"), this.GetDataSourceFindById("main").FieldCollectionFindByName("Caja"), "DM_CODIGO_20");
            this.EditorAdd("main", gsEnum.EditorKindEnum.Text, "Ed_Codigo", this.GetDataViewFindById("main").EditorCollectionFindByName("Gr_Partes"), 50, 170, 70, gsLanguaje.GetLanguajeString("Código"), this.GetDataSourceFindById("main").FieldCollectionFindByName("Codigo"), "DM_NUMERIC_0DEC");
            this.EditorAdd("main", gsEnum.EditorKindEnum.Text, "Ed_FechaApertura", this.GetDataViewFindById("main").EditorCollectionFindByName("Gr_Partes"), 50, 210, 120, gsLanguaje.GetLanguajeString("Fecha Apertura"), this.GetDataSourceFindById("main").FieldCollectionFindByName("FechaApertura"), "DM_DATETIME");
            this.EditorAdd("main", gsEnum.EditorKindEnum.Text, "Ed_Fechacierre", this.GetDataViewFindById("main").EditorCollectionFindByName("Gr_Partes"), 50, 210, 120, gsLanguaje.GetLanguajeString("Fecha Cierre"), this.GetDataSourceFindById("main").FieldCollectionFindByName("FechaCierre"), "DM_DATETIME");
            this.EditorAdd("main", gsEnum.EditorKindEnum.Text, "Ed_Usuario", this.GetDataViewFindById("main").EditorCollectionFindByName("Gr_Partes"), 50, 210, 60, gsLanguaje.GetLanguajeString("Usr"), this.GetDataSourceFindById("main").FieldCollectionFindByName("Unbound_Usuario_Cierre"), "DM_NOMBRE_60");
            this.EditorAdd("main", gsEnum.EditorKindEnum.Text, "Ed_Estado", this.GetDataViewFindById("main").EditorCollectionFindByName("Gr_Partes"), 50, 210, 60, gsLanguaje.GetLanguajeString("ESTADO"), this.GetDataSourceFindById("main").FieldCollectionFindByName("Estado"), "DM_ESTADO_PARTES");
            // Clicking Filtrar runs the Bt_ButtonFiltro action, which gda_OnDataActionExecute
            // handles.
            this.GetDataViewFindById("main").EditorCollectionFindByName("Bt_ButtonFiltro").ActionOnClick = this.GetDataActionFindById("main").ActionCollectionFindByName("Bt_ButtonFiltro");
        }
        protected override void CreateDataConnection()
        {
            base.CreateDataConnection();

            // A null or empty setting falls back to register "01".
            this.CAJA = gsConfigData.GetConfig("CAJA", "CAJA");
            if (this.CAJA == null || CAJA == "")
            {
                this.CAJA = "01";
            }
            // Doubles any quote so the code can sit inside the quoted SQL literals built below.
            // For example, a'b becomes a''b.
            this.CAJA = this.CAJA.Replace("'", "''");

            // FromDate is midnight of the day GetLastParte returns, and ToDate is 23:59:59 today,
            // so shifts opened later today are still inside the range.
            DateRange dt = new DateRange();
            DateTime dts = this.GetLastParte();
            dt.FromDate = new DateTime(dts.Year, dts.Month,
                                dts.Day, 0, 0, 0);
            dt.ToDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month,
                                DateTime.Now.Day, 23, 59, 59);
            // Training users read the same table through the "training" connection instead of
            // "main".
            if (!cCore._TrainingUsuario)
            {
                this.QueryAdd("main", "SELECT * FROM td_CabecerasParte where Caja = '" + this.CAJA + "' and FechaApertura >= '" + dt.FromDate.ToString("yyyy-MM-dd HH:mm:ss") + "' and FechaApertura <= '" + dt.ToDate.ToString("yyyy-MM-dd HH:mm:ss") + "' order by FechaApertura desc", "main");
            }
            else
            {
                this.QueryAdd("main", "SELECT * FROM td_CabecerasParte where Caja = '" + this.CAJA + "' and FechaApertura >= '" + dt.FromDate.ToString("yyyy-MM-dd HH:mm:ss") + "' and FechaApertura <= '" + dt.ToDate.ToString("yyyy-MM-dd HH:mm:ss") + "' order by FechaApertura desc", "training");
            }
        }
        /// <summary>
        /// Cache for GetLastParte. The default DateTime has zero Ticks, which marks that it has not
        /// been computed yet.
        /// </summary>
        private DateTime PAST;
        /// <summary>
        /// Returns the earlier of the last shift opening for this register and 30 days ago, so the
        /// first range always covers at least 30 days. If the last shift opened 45 days ago, that
        /// day is returned. If it opened yesterday, 30 days ago is returned. The query runs once,
        /// and later calls reuse PAST.
        /// </summary>
        private DateTime GetLastParte()
        {
            DateTime result;
            DateTime last = DateTime.Now.AddDays(-30);
            if (PAST.Ticks == 0)
            {
                // Temporary data source, on the connection that matches the training mode, used
                // only for this single MAX query.
                gsGenericDataSource gds = new gsGenericDataSource(this.WindowParent);
                if (!cCore._TrainingUsuario)
                {
                    gds.ConnectionId = "main";
                }
                else
                {
                    gds.ConnectionId = "training";
                }
                gds.Query = "SELECT max(FechaApertura) FROM td_CabecerasParte where Caja = '" + this.CAJA + "'";
                gds.ActivateDataConnection(false);
                // MAX over no rows still returns one row holding DBNull, so the value is also
                // checked to cover a register that has never opened a shift.
                if (gds.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0 &&
                    !gds.DatabaseTable.BindingSource.TheDataTable.Rows[0].IsNull(0))
                {
                    result = gds.DatabaseTable.BindingSource.TheDataTable.Rows[0].Field<DateTime>(0);
                }
                else
                {
                    // No shift found: fall back to 30 days ago, which the clamp below reduces to
                    // last.
                    result = DateTime.Now.AddDays(-30);
                }
                // The temporary source is closed and destroyed once the value has been read.
                gds.CloseDataConnection();
                gds.Destroy();
                gds = null;

                if (result > last)
                {
                    result = last;
                }
                PAST = new DateTime(result.Ticks);
            }
            return PAST;
        }
        /// <summary>
        /// Estado "A" disables Editar and Cerrar. Any other state enables them, and Imprimir is
        /// enabled whenever a row is selected. With no current row all three are disabled, and the
        /// preview keeps its last contents.
        /// </summary>
        private void BindingSource_PositionChanged(object sender, System.EventArgs e)
        {
            if (this.GetDataSourceFindById("main").DatabaseTable.BindingSource.Current != null)
            {
                if (this.GetDataSourceFindById("main").DatabaseTable.BindingSource.Current.Field<string>("Estado") == "A")
                {
                    this.GetDataActionFindById("main").ActionCollectionFindByName("Editar").IsEnabled = false;
                    this.GetDataActionFindById("main").ActionCollectionFindByName("Cerrar").IsEnabled = false;

                    this.GetDataActionFindById("main").ActionCollectionFindByName("Imprimir").IsEnabled = true;
                }
                else
                {
                    this.GetDataActionFindById("main").ActionCollectionFindByName("Editar").IsEnabled = true;
                    this.GetDataActionFindById("main").ActionCollectionFindByName("Cerrar").IsEnabled = true;

                    this.GetDataActionFindById("main").ActionCollectionFindByName("Imprimir").IsEnabled = true;
                }
                // Loads the whole shift by register and number from the current row and redraws
                // the preview.
                gsParte gsp = cParte.GetParteByCodigo(this.GetDataSourceFindById("main").DatabaseTable.BindingSource.Current.Field<String>("Caja"),
                                                           this.GetDataSourceFindById("main").DatabaseTable.BindingSource.Current.Field<decimal>("Codigo"));
                this.PreviewParte(gsp);
            }
            else
            {
                this.GetDataActionFindById("main").ActionCollectionFindByName("Editar").IsEnabled = false;
                this.GetDataActionFindById("main").ActionCollectionFindByName("Cerrar").IsEnabled = false;

                this.GetDataActionFindById("main").ActionCollectionFindByName("Imprimir").IsEnabled = false;
            }
        }
        /// <summary>
        /// A null shift clears the preview. A shift in state "P" is shown only to users with
        /// UP_VERARQUEO and cleared for others. Shifts in any other state are shown without a
        /// permission check. When cParte.PreviewParte returns null, the grid keeps its previous
        /// items.
        /// </summary>
        public void PreviewParte(gsParte ParteActual)
        {
            if (ParteActual != null)
            {
                if (ParteActual.GetCabecera().Estado == "P")
                {
                    if (cUserPermissions.IsUserAllowed(UserPermissionsEnum.UP_VERARQUEO))
                    {
                        List<gsGridViewItem> aux_items1 = cParte.PreviewParte(ParteActual, 1);
                        if (aux_items1 != null)
                        {
                            gvParte.ReplaceItems(aux_items1);
                        }
                    }
                    else
                    {
                        gvParte.ClearItems();
                    }
                }
                else
                {
                    List<gsGridViewItem> aux_items2 = cParte.PreviewParte(ParteActual, 1);
                    if (aux_items2 != null)
                    {
                        gvParte.ReplaceItems(aux_items2);
                    }
                }
            }
            else
            {
                gvParte.ClearItems();
            }
        }
        protected override void CreateActions()
        {
            base.CreateActions();
            // The filter action is not added to the toolbar. It is reached only through the
            // Filtrar button bound in CreateFields.
            this.ActionAdd("main", 0, "Bt_ButtonFiltro", "Bt_ButtonFiltro", gsEnum.ToolBarAction.Custom, "main");
            this.ActionAdd("main", 0, "Editar", "Editar", gsEnum.ToolBarAction.Custom, "main", gsCore.ToolBar_Duplicar);
            this.ActionAdd("main", 1, "Cerrar", "Cerrar", gsEnum.ToolBarAction.Custom, "main", gsCore.Command_Cerrar);
            this.ActionAdd("main", 2, "Imprimir", "Imprimir", gsEnum.ToolBarAction.Custom, "main", gsCore.Command_Imprimir);
        }
        protected override void CreateToolBar()
        {
            base.CreateToolBar();
            // Puts the default toolbar at left 580, top 135, in the gap between the shift grid
            // (which ends at 570) and the preview grid (which starts at 670).
            this.CreateDefaultToolBar("main", "main", "main", 580, 135);
            this.GetDataToolBarFindById("mainarticulos").Height = 400;
            this.GetDataToolBarFindById("mainarticulos").Rows = 4;
            this.ToolBarActionAdd("main", this.GetDataActionFindById("main").ActionCollectionFindByName("Editar"));
            this.ToolBarActionAdd("main", this.GetDataActionFindById("main").ActionCollectionFindByName("Cerrar"));
            this.ToolBarActionAdd("main", this.GetDataActionFindById("main").ActionCollectionFindByName("Imprimir"));
        }
        /// <summary>
        /// Asks cQuestions whether the row's Codigo may be deleted. If not, it shows the returned
        /// error text and returns false, otherwise true.
        /// </summary>
        private bool cProveedores_OnBeforeDelete(object sender, System.Data.DataRow rowchanged)
        {
            String Error;
            bool ret = cQuestions.CanDeleteProveedor(rowchanged.Field<string>("Codigo"), base.WindowParent, out Error);
            if (!ret)
            {
                gsAbstractMessage am = new gsAbstractMessage(base.WindowParent);
                am.Kind = gsMessage.MensajeKind.Information;
                am.Message = Error;
                am.StackTrace = "";

                am.Run(base.WindowParent);

                return false;
            }

            return true;
        }

        /// <summary>
        /// Custom actions are handled here by their Codigo, and every other action kind goes to the
        /// base class.
        /// </summary>
        public override void gda_OnDataActionExecute(gsAction gsA)
        {
            switch (gsA.Action)
            {
                case gsEnum.ToolBarAction.Custom:
                    switch (gsA.Codigo)
                    {
                        case "Bt_ButtonFiltro":
                            // Reads the range picked in the date editor. AllDates drops the date
                            // condition and keeps only the register filter.
                            DateRange dr = (DateRange)this.GetDataViewFindById("main").
                                EditorCollectionFindByName("Ed_RangoFechas").
                                GetCurrentValue();

                            if (dr.AllDates)
                            {
                                gsGenericDataSource gds = this.GetDataSourceFindById("main");
                                // The connection is closed before Query changes, and the data
                                // source is reactivated after, so the grid reloads with the new
                                // statement.
                                gds.CloseDataConnection();
                                gds.Query = "SELECT * FROM td_CabecerasParte where Caja = '" + this.CAJA + "' order by FechaApertura desc";
                                gds.ActivateDataConnection(false);
                            }
                            else
                            {
                                gsGenericDataSource gds = this.GetDataSourceFindById("main");
                                gds.CloseDataConnection();
                                gds.Query = "SELECT * FROM td_CabecerasParte where Caja = '" + this.CAJA + "' and FechaApertura >= '" + dr.FromDate.ToString("yyyy-MM-dd HH:mm:ss") + "' and FechaApertura <= '" + dr.ToDate.ToString("yyyy-MM-dd HH:mm:ss") + "' order by FechaApertura desc";
                                gds.ActivateDataConnection(false);
                            }
                            break;
                        // Opens the closing popup for the selected shift. When CreateLayout
                        // returns true, the list is reloaded and the user is asked whether to
                        // print the closed shift. The popup is closed on both outcomes.
                        case "Cerrar":
                            if (this.GetDataSourceFindById("main").DatabaseTable.BindingSource.Current != null)
                            {
                                gsParte gsp = cParte.GetParteByCodigo(this.GetDataSourceFindById("main").DatabaseTable.BindingSource.Current.Field<String>("Caja"),
                                                                           this.GetDataSourceFindById("main").DatabaseTable.BindingSource.Current.Field<decimal>("Codigo"));

                                if (gsp != null)
                                {
                                    cPopup_Caja_Cierre popup = new cPopup_Caja_Cierre(this.WindowParent);
                                    popup.CardCaption = gsLanguaje.GetLanguajeString("Cerrar Parte de Caja");
                                    popup.CardKind = gsEnum.CardKind.Custom;
                                    popup.CardParent = this.WindowParent;

                                    // The popup receives the same user data this window was given.
                                    popup.Codigo_Usuario = Codigo_Usuario;
                                    popup.Nombre_Usuario = Nombre_Usuario;
                                    popup.Training_Usuario = Training_Usuario;
                                    popup.Foto_Usuario = Foto_Usuario;

                                    popup.ParteActual = gsp;
                                    if (popup.CreateLayout("main") == true)
                                    {
                                        this.GetDataSourceFindById("main").DatabaseTable.ReloadDatabaseTable();
                                        if (new gsAbstractMessage(base.WindowParent)
                                        {
                                            Kind = gsMessage.MensajeKind.Custom,
                                            Message = gsLanguaje.GetLanguajeString("¿Desea imprimir el parte de caja cerrado?"),
                                            StackTrace = ""
                                        }.Run(base.WindowParent) == true)
                                        {
                                            cParte.PrintParte(gsp, 1);
                                        }
                                    }
                                    popup.Close();
                                    popup = null;
                                }
                                else
                                {
                                    new gsAbstractMessage(base.WindowParent)
                                    {
                                        Kind = gsMessage.MensajeKind.Information,
                                        Message = gsLanguaje.GetLanguajeString("Error al recuperar el Parte de Caja seleccionado."),
                                        StackTrace = ""
                                    }.Run(base.WindowParent);
                                }

                            }
                            else
                            {
                                new gsAbstractMessage(base.WindowParent)
                                {
                                    Kind = gsMessage.MensajeKind.Information,
                                    Message = gsLanguaje.GetLanguajeString("No tiene seleccionado ningún Parte de Caja."),
                                    StackTrace = ""
                                }.Run(base.WindowParent);
                            }
                            break;
                        // Opens the movements popup for the selected shift, identified by its
                        // number and register. The list is reloaded only when the popup's
                        // CreateLayout returns true.
                        case "Editar":
                            if (this.GetDataSourceFindById("main").DatabaseTable.BindingSource.Current != null)
                            {
                                gsParte gsp = cParte.GetParteByCodigo(this.GetDataSourceFindById("main").DatabaseTable.BindingSource.Current.Field<String>("Caja"),
                                                                           this.GetDataSourceFindById("main").DatabaseTable.BindingSource.Current.Field<decimal>("Codigo"));

                                if (gsp != null)
                                {
                                    cPopup_Caja_Movimientos popup = new cPopup_Caja_Movimientos(this.WindowParent);
                                    popup.CardCaption = gsLanguaje.GetLanguajeString("Movimientos Parte de Caja");
                                    popup.CardKind = gsEnum.CardKind.Custom;
                                    popup.CardParent = this.WindowParent;

                                    popup.Codigo_Usuario = Codigo_Usuario;
                                    popup.Nombre_Usuario = Nombre_Usuario;
                                    popup.Training_Usuario = Training_Usuario;
                                    popup.Foto_Usuario = Foto_Usuario;

                                    popup.CodigoParte = gsp.GetCabecera().NumParte;
                                    popup.CajaParte = gsp.GetCabecera().Caja;

                                    if (popup.CreateLayout("main") == true)
                                    {
                                        this.GetDataSourceFindById("main").DatabaseTable.ReloadDatabaseTable();
                                    }
                                    popup.Close();
                                    popup = null;
                                }
                                else
                                {
                                    new gsAbstractMessage(base.WindowParent)
                                    {
                                        Kind = gsMessage.MensajeKind.Information,
                                        Message = gsLanguaje.GetLanguajeString("Error al recuperar el Parte de Caja seleccionado."),
                                        StackTrace = ""
                                    }.Run(base.WindowParent);
                                }
                            }
                            else
                            {
                                new gsAbstractMessage(base.WindowParent)
                                {
                                    Kind = gsMessage.MensajeKind.Information,
                                    Message = gsLanguaje.GetLanguajeString("No tiene seleccionado ningún Parte de Caja."),
                                    StackTrace = ""
                                }.Run(base.WindowParent);
                            }
                            break;
                        // Printing needs UP_VERARQUEO whatever the shift's Estado, and a selected
                        // row that cParte can load.
                        case "Imprimir":
                            if (cUserPermissions.IsUserAllowed(UserPermissionsEnum.UP_VERARQUEO))
                            {
                                if (this.GetDataSourceFindById("main").DatabaseTable.BindingSource.Current != null)
                                {
                                    gsParte gsp = cParte.GetParteByCodigo(this.GetDataSourceFindById("main").DatabaseTable.BindingSource.Current.Field<String>("Caja"),
                                                                               this.GetDataSourceFindById("main").DatabaseTable.BindingSource.Current.Field<decimal>("Codigo"));
                                    if (gsp != null)
                                    {
                                        cParte.PrintParte(gsp, 1);
                                    }
                                    else
                                    {
                                        new gsAbstractMessage(base.WindowParent)
                                        {
                                            Kind = gsMessage.MensajeKind.Information,
                                            Message = gsLanguaje.GetLanguajeString("Error al recuperar el Parte de Caja seleccionado."),
                                            StackTrace = ""
                                        }.Run(base.WindowParent);
                                    }
                                }
                                else
                                {
                                    new gsAbstractMessage(base.WindowParent)
                                    {
                                        Kind = gsMessage.MensajeKind.Information,
                                        Message = gsLanguaje.GetLanguajeString("No tiene seleccionado ningún Parte de Caja."),
                                        StackTrace = ""
                                    }.Run(base.WindowParent);
                                }
                            }
                            else
                            {
                                new gsAbstractMessage(base.WindowParent)
                                {
                                    Kind = gsMessage.MensajeKind.Information,
                                    Message = gsLanguaje.GetLanguajeString("No tiene permisos para imprimir un parte de caja abierto."),
                                    StackTrace = ""
                                }.Run(base.WindowParent);
                            }
                            break;
                    }
                    break;
                default:
                    base.gda_OnDataActionExecute(gsA);
                    break;
            }
        }

        /// <summary>
        /// Buttons 0 and 1 only return true. Button 2 shows or hides gsAbstractCommon.gsaVK,
        /// depending on whether it is visible. Any other id returns false.
        /// </summary>
        protected override bool TheCard_OnButtonClick(object sender, int ButtonId)
        {
            switch (ButtonId)
            {
                case 0: //Aceptar
                    return true;
                case 1: //Cancelar
                    return true;
                case 2:
                    if (gsAbstractCommon.gsaVK.Visible == true)
                    {
                        gsAbstractCommon.gsaVK.Hide();
                    }
                    else
                    {
                        gsAbstractCommon.gsaVK.Show();
                    }
                    return true;
                default:
                    return false;
            }
        }

    }
}
