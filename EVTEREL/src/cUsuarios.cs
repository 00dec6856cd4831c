/*
 * Runs the user maintenance screen: it loads the users, the full permission list and each user's
 * permission rows, and shows them in two switchable views. The "main" view is a buttons grid and
 * the "grid" view is a classic grid, each beside its own permissions panel. A subscriptor ties the
 * permission rows to the current user through Codigo → Codigo_Usuario. Adding a user fills in one
 * permission row per known permission, and deleting a user deletes that user's permission rows.
 * Insert and Edit open a cUsuarios_Card on the same data sources, and CanClose refuses to close
 * while no user row is loaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using pellaVo;
using pellaVo.Persistence;
using static pellaVo.gsEnum;
using pellaVo.Data;
using System.Windows.Controls;
using System.Windows;
using System.Data;
using pellaVo.Abstract;
using pellaVo.WebServer.Client;

namespace EVTEREL
{
    public class cUsuarios : gsGenericData
    {
        /// <summary>
        /// The assistant page that frames this screen; its content canvas becomes this control's
        /// parent, so every editor is drawn inside it.
        /// </summary>
        protected pAsistentePage pAP;

        public cUsuarios(Object theParent) :
            base(null)
        {
            // The page's properties are set between BeginInit and EndInit so they are applied as
            // one batch.
            pAP = new pAsistentePage();
            pAP.BeginInit();
            pAP.Caption = gsLanguaje.GetLanguajeString("Gestión de Usuarios");
            pAP.FrameOwner = (Canvas)theParent;
            pAP.EndInit();
            // theParent must be a Canvas or these casts throw InvalidCastException; anything
            // already in that canvas is cleared and replaced by the page.
            this.Parent = pAP._ContentCanvas;
            ((Canvas)theParent).Children.Clear();
            ((Canvas)theParent).Children.Add(pAP);

            this.gsGenericDataKind = pellaVo.gsEnum.gsGenericDataKindEnum.Grid;
            this.HelpCaption = "Ayuda - Gestión de Usuarios";
            this.HelpMessage = "HELPUSUARIOS";


        }

        protected override void CreateFields()
        {
            base.CreateFields();

            gsField gsF;

            // Campos principales
            gsF = FieldAdd("main", "Codigo", "DM_CODIGO_20", true, false, true);
            // Codigo is the one key field here that is given a next-value domain, NEXT_USUARIO.
            gsF.FieldDomainNext = "NEXT_USUARIO";
            FieldAdd("main", "Nombre", "DM_NOMBRE_60", true, false);
            FieldAdd("main", "Direccion", "DM_NOMBRE_60", false, false);
            FieldAdd("main", "Poblacion", "DM_NOMBRE_60", false, false);
            FieldAdd("main", "CPostal", "DM_NOMBRE_5", false, false);
            FieldAdd("main", "Provincia", "DM_NOMBRE_30", false, false);
            FieldAdd("main", "Telefono", "DM_NOMBRE_20", false, false);
            FieldAdd("main", "Password", "DM_PASSWORD_100", false, false);
            // The defaults fill new rows: Estado "A", TipoAcceso "N", the user icon image, and a
            // null card code.
            FieldAdd("main", "Estado", "DM_ESTADO", true, false, "A");
            FieldAdd("main", "TipoAcceso", "DM_TIPO_ACCESO", true, false, "N");
            FieldAdd("main", "Imagen", "DM_IMAGEN", false, false, "icono-usuarios.png");
            FieldAdd("main", "CodigoTarjeta", "DM_CODIGO_50", false, false, null);

            gsEditor gsEd;

            // Editores
            EditorAdd("main", EditorKindEnum.ButtonsGrid, "Grv_Usuarios", null, 50, 130, 550, 470, gsLanguaje.GetLanguajeString("Lista de Usuarios"), this.GetDataSourceFindById("main"), true, "");
            // The editor is fetched back by name so it can be tuned. It is a 5 x 4 grid of 100 x
            // 100 buttons that may shrink or grow. Each button shows Nombre and Imagen, is
            // identified by Codigo, and takes its selection from Estado.
            gsEd = this.GetDataViewFindById("main").EditorCollectionFindByName("Grv_Usuarios");
            gsEd.GridOrderMode = pellaVo.gsEnum.gsGridOrderModeEnum.Order;
            gsEd.GridItemsType = "Button";
            gsEd.GridCellsCanDecreaseSize = true;
            gsEd.GridCellsCanIncreaseSize = true;
            gsEd.GridCols = 5;
            gsEd.GridRows = 4;
            gsEd.GridItemsWidth = 100;
            gsEd.GridItemsHeight = 100;
            gsEd.ButtonsGridMode = pellaVo.gsEnum.ButtonsGridModeEnum.SelectionONEPLUS;
            gsEd.FieldCodigo = this.GetDataSourceFindById("main").FieldCollectionFindByName("Codigo");
            gsEd.FieldImage = this.GetDataSourceFindById("main").FieldCollectionFindByName("Imagen");
            gsEd.FieldOrder = null;
            gsEd.FieldSelected = this.GetDataSourceFindById("main").FieldCollectionFindByName("Estado");
            gsEd.FieldTexto = this.GetDataSourceFindById("main").FieldCollectionFindByName("Nombre");

            // Campos de la subtabla permisos del usuario
            FieldAdd("permisosusuario", "Codigo_Usuario", "DM_CODIGO_20", true, false);
            FieldAdd("permisosusuario", "Codigo_Permiso", "DM_CODIGO_20", true, false);
            FieldAdd("permisosusuario", "Estado", "DM_ESTADO", true, false, "A");
            // Unbound_Nombre_Permiso is tied to Codigo_Permiso through the DM_PERMISOS domain. It
            // supplies the text shown on each permission button.
            FieldAdd("permisosusuario", "Unbound_Nombre_Permiso", "DM_PERMISOS", false, false, true, "Codigo_Permiso");

            EditorAdd("main", EditorKindEnum.ButtonsGrid, "Grv_PermisosUsuario", null, 700, 130, 274, 470, gsLanguaje.GetLanguajeString("Permisos del Usuario"), this.GetDataSourceFindById("permisosusuario"), true, "");
            // Holds the permissions panel of the "main" view. It is one fixed column of 8 rows,
            // each 220 x 46, bound to the permisosusuario source. GridCanChangeValues is set only
            // on these permission grids, so their Estado can be changed from the panel.
            gsEd = this.GetDataViewFindById("main").EditorCollectionFindByName("Grv_PermisosUsuario");
            gsEd.GridOrderMode = pellaVo.gsEnum.gsGridOrderModeEnum.Order;
            gsEd.GridItemsType = "Permission";
            gsEd.GridCellsCanDecreaseSize = false;
            gsEd.GridCellsCanIncreaseSize = false;
            gsEd.GridCols = 1;
            gsEd.GridRows = 8;
            gsEd.GridItemsWidth = 220;
            gsEd.GridItemsHeight = 46;
            gsEd.ButtonsGridMode = pellaVo.gsEnum.ButtonsGridModeEnum.SelectionONEPLUS;
            gsEd.FieldCodigo = this.GetDataSourceFindById("permisosusuario").FieldCollectionFindByName("Codigo_Permiso");
            gsEd.FieldImage = null;
            gsEd.FieldOrder = null;
            gsEd.FieldSelected = this.GetDataSourceFindById("permisosusuario").FieldCollectionFindByName("Estado");
            gsEd.FieldTexto = this.GetDataSourceFindById("permisosusuario").FieldCollectionFindByName("Unbound_Nombre_Permiso");
            gsEd.GridCanChangeValues = true;
            gsEd.MustBeTranslated = true;

            // Botones para acceder a vistas rejilla
            EditorAdd("main", EditorKindEnum.Button, "Bt_ButtonGrid", null, 50, 90, 100, 30, gsLanguaje.GetLanguajeString("Vista Rejilla"), this.GetDataSourceFindById("main"), true, "");
            // The button runs the ButtonGrid action, so that action must already exist in the
            // "main" action collection when this lookup runs.
            this.GetDataViewFindById("main").EditorCollectionFindByName("Bt_ButtonGrid").ActionOnClick = this.GetDataActionFindById("main").ActionCollectionFindByName("ButtonGrid");

            // Segunda vista en rejilla
            EditorAdd("grid", EditorKindEnum.Grid, "Gr_Usuarios", null, 50, 130, 550, 470, gsLanguaje.GetLanguajeString("Lista de Usuarios"), this.GetDataSourceFindById("main"), true, "");
            // Codigo, Nombre and Estado columns of the classic grid, all bound to the same "main"
            // source as the buttons grid.
            EditorAdd("grid", EditorKindEnum.Text, "Ed_Codigo", this.GetDataViewFindById("grid").EditorCollectionFindByName("Gr_Usuarios"), 50, 170, 70, gsLanguaje.GetLanguajeString("Código"), this.GetDataSourceFindById("main").FieldCollectionFindByName("Codigo"), "DM_CODIGO_20");
            EditorAdd("grid", EditorKindEnum.Text, "Ed_Nombre", this.GetDataViewFindById("grid").EditorCollectionFindByName("Gr_Usuarios"), 50, 210, 325, gsLanguaje.GetLanguajeString("Nombre"), this.GetDataSourceFindById("main").FieldCollectionFindByName("Nombre"), "DM_NOMBRE_60");
            EditorAdd("grid", EditorKindEnum.Text, "Ed_Estado", this.GetDataViewFindById("grid").EditorCollectionFindByName("Gr_Usuarios"), 50, 210, 100, gsLanguaje.GetLanguajeString("Estado"), this.GetDataSourceFindById("main").FieldCollectionFindByName("Estado"), "DM_ESTADO");

            EditorAdd("grid", EditorKindEnum.ButtonsGrid, "Grv_PermisosUsuario", null, 700, 130, 274, 470, gsLanguaje.GetLanguajeString("Permisos del Usuario"), this.GetDataSourceFindById("permisosusuario"), true, "");
            // Each view owns its own editors, so this permissions panel repeats the "main" view
            // setup line for line. A change to one must be copied to the other.
            gsEd = this.GetDataViewFindById("grid").EditorCollectionFindByName("Grv_PermisosUsuario");
            gsEd.GridOrderMode = pellaVo.gsEnum.gsGridOrderModeEnum.Order;
            gsEd.GridItemsType = "Permission";
            gsEd.GridCellsCanDecreaseSize = false;
            gsEd.GridCellsCanIncreaseSize = false;
            gsEd.GridCols = 1;
            gsEd.GridRows = 8;
            gsEd.GridItemsWidth = 220;
            gsEd.GridItemsHeight = 46;
            gsEd.ButtonsGridMode = pellaVo.gsEnum.ButtonsGridModeEnum.SelectionONEPLUS;
            gsEd.FieldCodigo = this.GetDataSourceFindById("permisosusuario").FieldCollectionFindByName("Codigo_Permiso");
            gsEd.FieldImage = null;
            gsEd.FieldOrder = null;
            gsEd.FieldSelected = this.GetDataSourceFindById("permisosusuario").FieldCollectionFindByName("Estado");
            gsEd.FieldTexto = this.GetDataSourceFindById("permisosusuario").FieldCollectionFindByName("Unbound_Nombre_Permiso");
            gsEd.GridCanChangeValues = true;
            gsEd.MustBeTranslated = true;

            EditorAdd("grid", EditorKindEnum.Button, "Bt_ButtonGridView", null, 50, 90, 100, 30, gsLanguaje.GetLanguajeString("Vista Botones"), this.GetDataSourceFindById("main"), true, "");
            // Wires the button back to the ButtonGridView action, which returns to the "main"
            // view.
            this.GetDataViewFindById("grid").EditorCollectionFindByName("Bt_ButtonGridView").ActionOnClick = this.GetDataActionFindById("grid").ActionCollectionFindByName("ButtonGridView");

        }

        protected override void CreateDataConnection()
        {
            base.CreateDataConnection();

            // All three queries use connection "main". "permisos" is the complete permission list
            // used to seed new users.
            QueryAdd("permisos", "SELECT * FROM ts_Permisos", "main");
            // The ADMIN user is filtered out here, so it is never listed, edited or counted by
            // CanClose.
            QueryAdd("main", "SELECT * FROM ts_Usuarios where Codigo <> 'ADMIN' order by Nombre", "main");
            QueryAdd("permisosusuario", "SELECT * FROM ts_PermisosUsuario", "main", true);

            // The subscriptor makes the permisosusuario source follow the current user row by
            // mapping main.Codigo to Codigo_Usuario.
            gsSubscriptor gsSub = new gsSubscriptor();
            gsSub.SubscriptorName = "name";
            gsSub.SubscriptorDestination = GetDataSourceFindById("permisosusuario");
            gsSubscriptorSource gsSource;

            gsSource = gsSub.AddSource("usuario", GetDataSourceFindById("main"));
            gsSource.AddFieldMap("Codigo", "Codigo_Usuario");
            gsSource.AttachBinding();
            // Row-added events seed permissions and before-delete events clear them; both are
            // handled on the user source.
            this.GetDataSourceFindById("main").OnRowChanged += new gsGenericDataSource.RowChangedHandler(cUsuarios_OnRowChanged);
            this.GetDataSourceFindById("main").OnBeforeDelete += new gsGenericDataSource.DataTableActionBeforeHandler(cUsuarios_OnBeforeDelete);
        }

        protected override void CreateActions()
        {
            base.CreateActions();
            CreateDefaultActions("main", "main");


            // Each view's action switches to the other view by name, which gives the toggle: main
            // → grid → main.
            ActionAdd("main", 0, "ButtonGrid", "ButtonGrid", ToolBarAction.ChangeView, "grid");
            ActionAdd("grid", 0, "ButtonGridView", "ButtonGridView", ToolBarAction.ChangeView, "main");
        }

        protected override void CreateToolBar()
        {
            base.CreateToolBar();
            // Both views put their toolbar at x = 610, in the gap between the users grid (50 + 550
            // = 600) and the permissions panel at 700.
            CreateDefaultToolBar("main", "main", "main", 610, 130);
            CreateDefaultToolBar("grid", "main", "main", 610, 130);
        }

        /// <summary>
        /// Insert and Edit differ only in caption and CardKind. Each card gets this screen's
        /// DataSources, so it edits the very rows the lists show. Every other action goes to the
        /// base handler.
        /// </summary>
        public override void gda_OnDataActionExecute(gsAction gsA)
        {
            switch (gsA.Action)
            {
                case ToolBarAction.Insert:
                    cUsuarios_Card cCard = new cUsuarios_Card(this.WindowParent);

                    cCard.CardCaption = gsLanguaje.GetLanguajeString("Crear nuevo Usuario");
                    cCard.CardKind = pellaVo.gsEnum.CardKind.Insert;
                    cCard.CardParent = this.WindowParent;
                    cCard.DataSources = DataSources;

                    cCard.CreateLayout("main");
                    break;
                case ToolBarAction.Edit:
                    cUsuarios_Card cCard2 = new cUsuarios_Card(this.WindowParent);
                    cCard2.CardCaption = gsLanguaje.GetLanguajeString("Modificar Usuario existente");
                    cCard2.CardKind = pellaVo.gsEnum.CardKind.Edit;
                    cCard2.CardParent = this.WindowParent;
                    cCard2.DataSources = DataSources;

                    cCard2.CreateLayout("main");
                    break;
                default:
                    base.gda_OnDataActionExecute(gsA);
                    break;
            }
        }

        /// <summary>
        /// Before a user is deleted, every permission row visible for that user is marked deleted.
        /// The rows are deleted from the last back, since a loaded row stays in Rows once deleted
        /// and only an added one leaves it; it returns true so the user delete continues.
        /// </summary>
        private bool cUsuarios_OnBeforeDelete(object sender, DataRow rowchanged)
        {
            gsGenericDataSource gPermisos = this.GetDataSourceFindById("permisosusuario");

            // The rows are reached through the CollectionViewSource's Source DataTable, not
            // through the binding source's table.
            for (int i = ((DataTable)((System.Windows.Data.CollectionViewSource)gPermisos.DatabaseTable.DataSource).Source).Rows.Count - 1; i >= 0; i--)
            {
                ((DataTable)((System.Windows.Data.CollectionViewSource)gPermisos.DatabaseTable.DataSource).Source).Rows[i].Delete();
            }
            // The refresh lets the panel reflect the rows just marked deleted.
            gPermisos.DatabaseTable.BindingSource.MustRefreshData();
            return true;

        }

        private void cUsuarios_OnRowChanged(Object sender, DataRow rowchanged, DataRowState rowchangedstate)
        {
            // Only newly added users are handled; edits and deletions of user rows pass through
            // untouched.
            if (rowchangedstate == DataRowState.Added)
            {

                gsGenericDataSource gPermisos = this.GetDataSourceFindById("permisosusuario");
                gsGenericDataSource gGrupos = this.GetDataSourceFindById("permisos");
                // dt is the full permission list from the "permisos" query, one row per permission
                // code.
                DataTable dt = ((DataTable)((System.Windows.Data.CollectionViewSource)gGrupos.DatabaseTable.DataSource).Source);
                // Whatever rows the permission table holds are first removed outright, not marked
                // deleted, so the new user starts from an empty list.
                while (gPermisos.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
                {
                    gPermisos.DatabaseTable.BindingSource.TheDataTable.Rows.Remove(gPermisos.DatabaseTable.BindingSource.TheDataTable.Rows[0]);
                    gPermisos.DatabaseTable.BindingSource.MustRefreshData();
                }
                // Adds one row per permission. For example, with 6 permissions and new code U1,
                // this adds 6 rows (U1, code, "I").
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    gPermisos.DatabaseTable.BindingSource.AddNew();
                    DataRow dRow = gPermisos.DatabaseTable.BindingSource.Current;
                    dRow.SetField<string>("Codigo_Usuario", rowchanged.Field<String>("Codigo"));
                    dRow.SetField<string>("Codigo_Permiso", dt.Rows[i].Field<String>("Codigo"));
                    // The seeded rows use Estado "I" instead of the field default "A".
                    dRow.SetField<string>("Estado", "I");
                    try
                    {
                        // An exception from EndEdit is discarded, and the loop still goes on to
                        // the next permission.
                        gPermisos.DatabaseTable.BindingSource.EndEdit();
                    }
                    catch { }
                }
                // A single refresh after seeding, skipped when there are no permissions to add.
                if (dt.Rows.Count > 0)
                {
                    gPermisos.DatabaseTable.BindingSource.MustRefreshData();
                }


            }
        }

        public override bool CanClose()
        {
            // Since ADMIN is excluded from the query, closing needs at least one other user in the
            // table. The alert is shown and false returned when none is there.
            if (this.GetDataSourceFindById("main").DatabaseTable.BindingSource.TheDataTable.Rows.Count < 1)
            {
                gsAbstractMessage gsMessage = new gsAbstractMessage(this.WindowParent);
                gsMessage.Kind = pellaVo.gsMessage.MensajeKind.Alert;
                gsMessage.Message = gsLanguaje.GetLanguajeString("Debe crear como mínimo un usuario.");
                gsMessage.StackTrace = "";
                gsMessage.Run(this.WindowParent);
                return false;
            }
            return true;
        }


    }
}
