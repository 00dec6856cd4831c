/*
 * Shows a login screen: active users from ts_Usuarios appear as buttons in a 6 by 4 grid, beside a
 * help label and a password panel that uses the region keyboard layout. Clicking a button raises
 * OnLoginSelectUser with that user's Codigo; the handler is wired in ViewInitialized. The owner
 * then reads the selected row through the Get methods and the typed text through GetTypedPassword.
 * Every key press moves focus to the password panel, and GetUserByCard moves the selection to the
 * user whose CodigoTarjeta matches.
 */
using pellaVo;
using pellaVo.Abstract;
using pellaVo.Data;
using static pellaVo.gsEnum;
using pellaVo.Persistence;
using pellaVo.WPF;
using System;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Data.Common;
using System.Data.SqlClient;
using System.Media;
using System.Drawing.Printing;      /* A partir de la versión 1.5.5.064 */
using System.Linq.Expressions;


using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Media.TextFormatting;

using System.Windows.Input;
using System.Windows.Threading;

using System.Runtime.Remoting.Lifetime;

using System.Xml.Serialization;

using System.Windows.Resources;
using gsCore = pellaVo.gsCore;


namespace EVTEREL
{
    public class cLogin : gsGenericData
    {
        /// <summary>
        /// Receives the Codigo of the clicked user button.
        /// </summary>
        public delegate void LoginSelectUserHandler(String ButtonCodigo );
        public event LoginSelectUserHandler OnLoginSelectUser;

        protected pLoginPage pAP;

        /// <summary>
        /// Null until ManuallyCreateComponents and again after ManuallyDestroyComponents. The focus
        /// calls check for null, but GetTypedPassword and ClearTypedPassword do not, so the panel
        /// must exist when they are called.
        /// </summary>
        protected gsPanelPassword _ContentPassword;

        /// <summary>
        /// theParent must be a Canvas; its children are cleared so only this page shows, and Parent
        /// becomes the page's content canvas, where the grid, label and panel are placed.
        /// </summary>
        public cLogin(object theParent)
            : base(null)
        {
            pAP = new pLoginPage();
            pAP.BeginInit();
            pAP.Caption = gsLanguaje.GetLanguajeString("Identificación de Usuarios");
            pAP.FrameOwner = (Canvas)theParent;
            pAP.EndInit();

            Parent = pAP._ContentCanvas;

            ((Canvas)theParent).Children.Clear();
            ((Canvas)theParent).Children.Add(pAP);

            gsGenericDataKind = gsGenericDataKindEnum.Grid;
            
            
            HelpCaption = "Ayuda - Identificación de Usuarios";
            HelpMessage = "HELPLOGIN";            
            this.PreviewKeyDown += new KeyEventHandler(cLogin_PreviewKeyDown);
        }

        /// <summary>
        /// PreviewKeyDown tunnels down from the root, so this runs before the focused element sees
        /// the key and moves focus to the password panel; the key is not marked handled.
        /// </summary>
        void cLogin_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (_ContentPassword != null) _ContentPassword.GainFocus();

        }

        /// <summary>
        /// The fields mirror ts_Usuarios columns. The query selects *, so CodigoTarjeta, used by
        /// GetUserByCard, is in the table without being declared here.
        /// </summary>
        protected override void CreateFields()
        {
            base.CreateFields();

            base.FieldAdd("main", "Codigo", "DM_CODIGO_20", true, false, true);
            base.FieldAdd("main", "Nombre", "DM_NOMBRE_60", true, false);
            base.FieldAdd("main", "Direccion", "DM_NOMBRE_60", false, false);
            base.FieldAdd("main", "Poblacion", "DM_NOMBRE_60", false, false);
            base.FieldAdd("main", "CPostal", "DM_NOMBRE_5", false, false);
            base.FieldAdd("main", "Provincia", "DM_NOMBRE_30", false, false);
            base.FieldAdd("main", "Telefono", "DM_NOMBRE_20", false, false);
            base.FieldAdd("main", "Password", "DM_PASSWORD_100", false, false);            
            // GetUserTraining reads TipoAcceso and treats only "N" as a non-training user.
            base.FieldAdd("main", "Estado", "DM_ESTADO", true, false, "A");
            base.FieldAdd("main", "TipoAcceso", "DM_TIPO_ACCESO", true, false, "N");
            base.FieldAdd("main", "Imagen", "DM_IMAGEN", false, false, "icono-usuarios.png");
            
            // The label is built directly rather than through EditorAdd, so it is bound to no data
            // source; it shows the INFOLOGIN help text with a transparent background and border.
            gsAbstractEditLabel thelabel = new gsAbstractEditLabel(Parent);
            thelabel.ElementBackground = new SolidColorBrush(Colors.Transparent);
            thelabel.ElementBorderBrush = new SolidColorBrush(Colors.Transparent);
            thelabel.Top = 100;
            thelabel.Left = 740;
            thelabel.Width = 260;
            thelabel.Height = 200;
            thelabel.Parent = Parent;            
            thelabel.Caption = gsLanguaje.GetHelpString("INFOLOGIN");            
            thelabel.CreateComponent();


            
            base.EditorAdd("main", EditorKindEnum.ButtonsGrid, "Grv_Usuarios", null, 20, 100, 700, 500, 
                           gsLanguaje.GetLanguajeString("Lista de Usuarios"), 
                           base.GetDataSourceFindById("main"), true, "");



            gsEditor theEditorButtonsGrid = base.GetDataViewFindById("main").EditorCollectionFindByName("Grv_Usuarios");
            theEditorButtonsGrid.GridOrderMode = gsGridOrderModeEnum.Order;
            theEditorButtonsGrid.GridItemsType = "Button";
            theEditorButtonsGrid.GridCellsCanDecreaseSize = true;
            theEditorButtonsGrid.GridCellsCanIncreaseSize = true;
            // 6 columns by 4 rows of 105-pixel buttons need 630 by 420 pixels, which fits inside
            // the 700 by 500 editor; cells may still grow or shrink.
            theEditorButtonsGrid.GridCols = 6;
            theEditorButtonsGrid.GridRows = 4;
            theEditorButtonsGrid.GridItemsWidth = 105;
            theEditorButtonsGrid.GridItemsHeight = 105;
            theEditorButtonsGrid.ButtonsGridMode = ButtonsGridModeEnum.Normal;
            // Each button takes Codigo as its code, Imagen as its picture and Nombre as its text.
            // No order or selection field is used, and values cannot be changed from the grid.
            theEditorButtonsGrid.FieldCodigo = base.GetDataSourceFindById("main").FieldCollectionFindByName("Codigo");
            theEditorButtonsGrid.FieldImage = base.GetDataSourceFindById("main").FieldCollectionFindByName("Imagen");
            theEditorButtonsGrid.FieldOrder = null;
            theEditorButtonsGrid.FieldSelected = null;
            theEditorButtonsGrid.FieldTexto = base.GetDataSourceFindById("main").FieldCollectionFindByName("Nombre");
            theEditorButtonsGrid.GridCanChangeValues = false;
        }

        protected override void ManuallyCreateComponents()
        {
            base.ManuallyCreateComponents();

            // The panel sits at left 770 and top 327, below the help label, which spans top 100 to
            // 300.
            _ContentPassword = new gsPanelPassword();
            _ContentPassword.KeyboardLayout = cCore.GetRegionLayout();
            _ContentPassword.BeginInit();
            // No asignamos la Propiedad Parent.

            _ContentPassword.FrameOwner = (Canvas)Parent;
            _ContentPassword.EndInit();
            // No llamamos a CreateComponent para no crear el Agregado si ya ha sido creado un UserControl que lo envuelva en Xaml.

            ((Canvas)Parent).Children.Add(_ContentPassword);

            // Por si el Panel es cacheable.
            PosicionaLeftTop(_ContentPassword, 770, 327);                        
        }

        protected override void ManuallyDestroyComponents()
        {
            base.ManuallyDestroyComponents();

            _ContentPassword = null;
        }

        /// <summary>
        /// Only users with Estado 'A' are loaded, ordered by Nombre.
        /// </summary>
        protected override void CreateDataConnection()
        {
            base.CreateDataConnection();
            
            base.QueryAdd("main", "SELECT * FROM ts_Usuarios where Estado = 'A' order by Nombre", "main");
        }
        
        /// <summary>
        /// Left empty without calling base, so no actions are registered; CreateToolBar below does
        /// the same for the toolbar.
        /// </summary>
        protected override void CreateActions()
        {
        }

        protected override void CreateToolBar()
        {
         
        }

        /// <summary>
        /// These readers use BindingSource.Current without a null check, so callers should check
        /// IsUserSelected first; a DBNull value comes back as null.
        /// </summary>
        public String GetUserCode()
        {
            return base.GetDataSourceFindById("main").DatabaseTable.BindingSource.Current.Field<String>("Codigo");
        }

        public String GetUserName()
        {
            return base.GetDataSourceFindById("main").DatabaseTable.BindingSource.Current.Field<String>("Nombre");
        }

        public String GetUserPassword()
        {
            return base.GetDataSourceFindById("main").DatabaseTable.BindingSource.Current.Field<String>("Password");
        }

        public String GetTypedPassword()
        {
            // Devolver lo que el usuario haya escrito en la caja de texto sobre el teclado
            return _ContentPassword.GetPassword();
        }

        public void ClearTypedPassword()
        {
            _ContentPassword.ClearPassword();
        }

        /// <summary>
        /// Any TipoAcceso other than "N", including null, counts as training: "N" gives false and
        /// "S" gives true.
        /// </summary>
        public Boolean GetUserTraining()
        {
            String theValue = base.GetDataSourceFindById("main").DatabaseTable.BindingSource.Current.Field<String>("TipoAcceso");

            if (theValue == "N") return false;
            else return true;
        }

        public Byte[] GetUserPhoto()
        {
            return base.GetDataSourceFindById("main").DatabaseTable.BindingSource.Current.Field<Byte[]>("Imagen");
        }

        /// <summary>
        /// True when the binding source has a current row.
        /// </summary>
        public Boolean IsUserSelected()
        {
            if (base.GetDataSourceFindById("main").DatabaseTable.BindingSource.Current == null) return false;
            else return true;
        }

        /// <summary>
        /// Filters the loaded table, not the database, for CodigoTarjeta equal to the normalized
        /// code. With no match it returns false and leaves the selection unchanged. With several
        /// matches it takes the first row from Select and uses its index in Rows as the binding
        /// position, which assumes the binding source lists rows in table order.
        /// </summary>
        public Boolean GetUserByCard(String codigo)
        {
            DataRow[] foundRows;

            foundRows = base.GetDataSourceFindById("main").DatabaseTable.BindingSource.TheDataTable.Select("CodigoTarjeta = '" + gsCore.Normalize(codigo) + "'");

            if (foundRows.Count() < 1) return false;

            base.GetDataSourceFindById("main").DatabaseTable.BindingSource.Position = base.GetDataSourceFindById("main").DatabaseTable.BindingSource.TheDataTable.Rows.IndexOf(foundRows[0]);

            return true;       
        }

        /// <summary>
        /// Subscribes to the button grid's click once its component exists; ComponentReference must
        /// be a gsAbstractEditGridView, or the cast throws.
        /// </summary>
        protected override void ViewInitialized()
        {
            gsEditor theEditorButtonsGrid = base.GetDataViewFindById("main").EditorCollectionFindByName("Grv_Usuarios");
            ((gsAbstractEditGridView)theEditorButtonsGrid.ComponentReference).OnButtonsGridItemClick += new gsAbstractEditGridView.ButtonsGridItemClick(cLogin_OnButtonsGridItemClick);
        }

        /// <summary>
        /// Forwards the button code only when there is a subscriber.
        /// </summary>
        void cLogin_OnButtonsGridItemClick(object sender, string ButtonCodigo)
        {
            if (OnLoginSelectUser != null) OnLoginSelectUser(ButtonCodigo);
        }

        /// <summary>
        /// Lets the owner put focus on the password panel; does nothing if the panel has not been
        /// created.
        /// </summary>
        public void GainFocus()
        {
            if (_ContentPassword != null) _ContentPassword.GainFocus(); 
        }

    }
}
