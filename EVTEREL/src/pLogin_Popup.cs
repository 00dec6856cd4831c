/*
 * Shows a login popup that lists active users from ts_Usuarios as a grid of image buttons. A user
 * signs in either by picking a button and typing a password, or by presenting a card to an
 * optional WAN device. CreateDataConnection picks the rows by access type, CreateFields and
 * ManuallyCreateComponents build the grid, password panel, help label and device listener, and
 * ViewInitialized wires the grid and key events. The password and card paths copy code, name and
 * photo from the current row of the main binding source into public properties before the card
 * closes, so callers read them afterwards.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using pellaVo.Abstract;
using pellaVo.Persistence;
using pellaVo.Data;
using static pellaVo.gsEnum;
using pellaVo.WPF;
using pellaVo;
using pellaVo.Devices;
using gsCore = pellaVo.gsCore;

namespace EVTEREL
{
    public class pLogin_Popup : gsGenericData
    {
        /// <summary>
        /// Results of a successful login, copied from the current row. Training_Usuario is an input
        /// instead: CreateDataConnection reads it to choose which users are loaded.
        /// </summary>
        string codigo_Usuario;
        string nombre_Usuario;
        bool training_Usuario;
        byte[] foto_Usuario;
        public string Codigo_Usuario { get => codigo_Usuario; set => codigo_Usuario = value; }
        public byte[] Foto_Usuario { get => foto_Usuario; set => foto_Usuario = value; }
        public string Nombre_Usuario { get => nombre_Usuario; set => nombre_Usuario = value; }
        public bool Training_Usuario { get => training_Usuario; set => training_Usuario = value; }
        /// <summary>
        /// Password entry panel, created in ManuallyCreateComponents and set to null in
        /// ManuallyDestroyComponents; GetTypedPassword and ClearTypedPassword go through it.
        /// </summary>
        protected gsPanelPassword _ContentPassword;
        /// <summary>
        /// The base receives null; the caller's parent is kept in WindowParent, which also owns
        /// every message box shown here.
        /// </summary>
        public pLogin_Popup(Object theParent) : base(null)
        {
            WindowParent = theParent;
            gsGenericDataKind = gsGenericDataKindEnum.Grid;
            HelpCaption = "";
            HelpMessage = "";
            CardHeight = 700;
            CardWidth = 1020;
        }
        protected override void CreateFields()
        {
            base.CreateFields();
            // Codigo, Nombre and Imagen feed the grid buttons; Estado defaults to "A" and
            // TipoAcceso to "N", the same values the queries filter on.
            FieldAdd("main", "Codigo", "DM_CODIGO_20", true, false, true);
            FieldAdd("main", "Nombre", "DM_NOMBRE_60", true, false);
            FieldAdd("main", "Direccion", "DM_NOMBRE_60", false, false);
            FieldAdd("main", "Poblacion", "DM_NOMBRE_60", false, false);
            FieldAdd("main", "CPostal", "DM_NOMBRE_5", false, false);
            FieldAdd("main", "Provincia", "DM_NOMBRE_30", false, false);
            FieldAdd("main", "Telefono", "DM_NOMBRE_20", false, false);
            FieldAdd("main", "Password", "DM_PASSWORD_100", false, false);
            FieldAdd("main", "Estado", "DM_ESTADO", true, false, "A");
            FieldAdd("main", "TipoAcceso", "DM_TIPO_ACCESO", true, false, "N");
            FieldAdd("main", "Imagen", "DM_IMAGEN", false, false, "icono-usuarios.png");
            // The grid sits at 20,100 with a 700 by 500 area, bound to the main data source.
            EditorAdd("main", EditorKindEnum.ButtonsGrid, "Grv_Usuarios", null, 20, 100, 700, 500, gsLanguaje.GetLanguajeString("Lista de Usuarios"), GetDataSourceFindById("main"), true, "");
            gsEditor theEditor = GetDataViewFindById("main").EditorCollectionFindByName("Grv_Usuarios");
            theEditor.GridOrderMode = gsGridOrderModeEnum.Order;
            theEditor.GridItemsType = "Button";
            theEditor.GridCellsCanDecreaseSize = true;
            theEditor.GridCellsCanIncreaseSize = true;
            // Six columns by four rows of 105-pixel buttons show 24 users at once; 6×105 = 630
            // fits the 700 width and 4×105 = 420 fits the 500 height, and cells may shrink or
            // grow.
            theEditor.GridCols = 6;
            theEditor.GridRows = 4;
            theEditor.GridItemsWidth = 105;
            theEditor.GridItemsHeight = 105;
            theEditor.ButtonsGridMode = ButtonsGridModeEnum.Normal;
            // Each button takes its key from Codigo, picture from Imagen and caption from Nombre;
            // with no order or selection field and GridCanChangeValues false, clicks select rows
            // without editing values.
            theEditor.FieldCodigo = GetDataSourceFindById("main").FieldCollectionFindByName("Codigo");
            theEditor.FieldImage = GetDataSourceFindById("main").FieldCollectionFindByName("Imagen");
            theEditor.FieldOrder = null;
            theEditor.FieldSelected = null;
            theEditor.FieldTexto = GetDataSourceFindById("main").FieldCollectionFindByName("Nombre");
            theEditor.GridCanChangeValues = false;
        }
        protected override void ManuallyCreateComponents()
        {
            base.ManuallyCreateComponents();
            {
                // The casts require Parent to be a Canvas. The panel is placed at 750,327, right
                // of the grid, which ends at x 720.
                _ContentPassword = new gsPanelPassword();
                _ContentPassword.KeyboardLayout = cCore.GetRegionLayout();
                _ContentPassword.BeginInit();
                _ContentPassword.FrameOwner = (Canvas)Parent;
                _ContentPassword.EndInit();
                ((Canvas)Parent).Children.Add(_ContentPassword);
                PosicionaLeftTop(_ContentPassword, 750, 327);
            }
            {
                // Transparent help label at 730,100, 240 by 200, so it ends at y 300, just above
                // the password panel.
                aEL = new gsAbstractEditLabel(Parent);
                aEL.ElementBackground = new SolidColorBrush(Colors.Transparent);
                aEL.ElementBorderBrush = new SolidColorBrush(Colors.Transparent);
                aEL.Top = 100;
                aEL.Left = 730;
                aEL.Width = 240;
                aEL.Height = 200;
                aEL.Parent = Parent;
                aEL.Caption = gsLanguaje.GetHelpString("INFOLOGINPOPUP");
                aEL.CreateComponent();
            }
            {
                // The card reader is optional: when LoadDeviceWAN returns null no handler is
                // attached and login works only by password. The handler is attached before
                // InitAsync so it is in place when the reader starts.
                DeviceWAN = dDevices.LoadDeviceWAN();
                if (DeviceWAN != null)
                {
                    DeviceWAN.OnAsyncDataReceived += DeviceWAN_OnAsyncDataReceived;
                    DeviceWAN.InitAsync();
                }
            }
        }
        /// <summary>
        /// Queues the card text onto this object's dispatcher at Background priority, so the
        /// handler that touches message boxes and the card runs on the thread owning these WPF
        /// elements.
        /// </summary>
        private void DeviceWAN_OnAsyncDataReceived(string cadena)
        {
            this.Dispatcher.BeginInvoke(new AsyncDataReceivedDefinition(DeviceSCN_AsyncDataReceived), System.Windows.Threading.DispatcherPriority.Background, cadena);
        }
        /// <summary>
        /// Delegate type matching DeviceSCN_AsyncDataReceived, needed because
        /// Dispatcher.BeginInvoke takes a Delegate plus its arguments.
        /// </summary>
        private delegate void AsyncDataReceivedDefinition(string cadena);
        /// <summary>
        /// Only card codes classified as Empleado are looked up; a match fills the result
        /// properties and closes the card, otherwise an information message is shown and the popup
        /// stays open.
        /// </summary>
        private void DeviceSCN_AsyncDataReceived(string cadena)
        {
            if (gsEnum.GetCardCodeKind(cadena) == CardCodeKindEnum.Empleado)
            {
                if (GetUserByCard(cadena) == true)
                {
                    Codigo_Usuario = GetUserCode();
                    Nombre_Usuario = GetUserName();
                    Foto_Usuario = GetUserPhoto();
                    TheCard.ForceClose(true);
                }
                else
                {
                    gsAbstractMessage lMessage = new gsAbstractMessage(WindowParent);
                    lMessage.Kind = pellaVo.gsMessage.MensajeKind.Information;
                    lMessage.Message = gsLanguaje.GetLanguajeString("La tarjeta no corresponde a ningún empleado.");
                    lMessage.StackTrace = @"";
                    lMessage.Run(WindowParent);
                    // After an unknown card the typed password is cleared; the invalid-encoding
                    // branch below leaves it as typed.
                    ClearTypedPassword();
                    return;
                }
            }
            else
            {
                gsAbstractMessage lMessage = new gsAbstractMessage(WindowParent);
                lMessage.Kind = pellaVo.gsMessage.MensajeKind.Information;
                lMessage.Message = gsLanguaje.GetLanguajeString("La tarjeta no continene una codificación válida para empleados.");
                lMessage.StackTrace = @"";
                lMessage.Run(WindowParent);
            }
        }
        /// <summary>
        /// Searches the DataTable already loaded, so only users returned by CreateDataConnection
        /// can match. A null normalized code becomes empty, and each single quote is doubled so the
        /// value stays inside the Select literal: O'B becomes 'O''B'. On a match the binding source
        /// moves to the first matching row, which the getters then read.
        /// </summary>
        public bool GetUserByCard(string codigo)
        {
            var rows = GetDataSourceFindById("main").DatabaseTable.BindingSource.TheDataTable.Select("CodigoTarjeta = '" + (gsCore.Normalize(codigo) ?? "").Replace("'", "''") + "'");
            if(rows.Count() < 1 )
            {
                return false;
            }
            GetDataSourceFindById("main").DatabaseTable.BindingSource.Position = GetDataSourceFindById("main").DatabaseTable.BindingSource.TheDataTable.Rows.IndexOf(rows[0]);
            return true;
        }
        /// <summary>
        /// The device stops its async reading and loses the handler before the port is closed and
        /// disposed, so no data arrives for a popup being destroyed.
        /// </summary>
        protected override void ManuallyDestroyComponents()
        {
            base.ManuallyDestroyComponents();
            _ContentPassword = null;
            aEL = null;
            {
                if (DeviceWAN != null)
                {
                    DeviceWAN.CloseAsync();
                    DeviceWAN.OnAsyncDataReceived -= DeviceWAN_OnAsyncDataReceived;
                    DeviceWAN.ClosePort();
                    DeviceWAN.DisposePort();
                    DeviceWAN = null;
                }
            }
        }
        /// <summary>
        /// Training_Usuario must be set before this runs. True loads TipoAcceso 'T' users, false
        /// loads 'N'; both keep only Estado 'A' and sort by Nombre, which sets the grid order.
        /// </summary>
        protected override void CreateDataConnection()
        {
            base.CreateDataConnection();

            if ( Training_Usuario == true )
            {
                QueryAdd("main", "SELECT * FROM ts_Usuarios where Estado = 'A' and TipoAcceso = 'T' order by Nombre", "main");
            }
            else
            {
               QueryAdd("main", "SELECT * FROM ts_Usuarios where Estado = 'A' and TipoAcceso = 'N' order by Nombre", "main");
            }
        }
        /// <summary>
        /// No actions or toolbar; the card's own buttons are handled in TheCard_OnButtonClick.
        /// </summary>
        protected override void CreateActions()
        {
        }
        protected override void CreateToolBar()
        {
        }
        /// <summary>
        /// GetUserCode.
        /// </summary>
        public string GetUserCode()
        {
            // Reads the current row; callers check IsUserSelected first, as IsCorrect does.
            return GetDataSourceFindById("main").DatabaseTable.BindingSource.Current.Field<string>("Codigo");
        }
        /// <summary>
        /// GetUserName.
        /// </summary>
        public string GetUserName()
        {
            return GetDataSourceFindById("main").DatabaseTable.BindingSource.Current.Field<string>("Nombre");
        }
        /// <summary>
        /// GetUserPassword.
        /// </summary>
        public string GetUserPassword()
        {
            return GetDataSourceFindById("main").DatabaseTable.BindingSource.Current.Field<string>("Password");
        }
        /// <summary>
        /// GetTypedPassword.
        /// </summary>
        public string GetTypedPassword()
        {
            // Valid only while _ContentPassword exists, between ManuallyCreateComponents and
            // ManuallyDestroyComponents.
            return _ContentPassword.GetPassword();
        }
        /// <summary>
        /// ClearTypedPassword.
        /// </summary>
        public void ClearTypedPassword()
        {
            _ContentPassword.ClearPassword();
        }
        public bool GetUserTraining()
        {
            // Only "N" counts as a normal user; any other value, null included, returns true.
            string lTipoAcceso = GetDataSourceFindById("main").DatabaseTable.BindingSource.Current.Field<string>("TipoAcceso");
            if (lTipoAcceso == "N")
            {
                return false;
            }
            return true;
        }
        public byte[] GetUserPhoto()
        {
            // Photo bytes from the Imagen column of the current row.
            return GetDataSourceFindById("main").DatabaseTable.BindingSource.Current.Field<byte[]>("Imagen");
        }
        /// <summary>
        /// IsUserSelected.
        /// </summary>
        public bool IsUserSelected()
        {
            // False when the binding source has no current row, for example when the query
            // returned no users.
            if (GetDataSourceFindById("main").DatabaseTable.BindingSource.Current == null)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Button 0 accepts only when IsCorrect passes, button 1 cancels, button 2 toggles the
        /// keyboard; both closing paths call CleanUpResources first, and unknown ids return false.
        /// </summary>
        protected override Boolean TheCard_OnButtonClick(object sender, int ButtonId)
        {
            switch (ButtonId)
            {
                case 0:
                    if (IsCorrect() == true)
                    {
                        CleanUpResources();
                        return true;
                    }
                    return false;
                case 1:
                    CleanUpResources();
                    return true;
                case 2:
                    {
                        // Toggles the shared virtual keyboard; returns true whether it was shown
                        // or hidden.
                        if (gsAbstractCommon.gsaVK.Visible == false)
                        {
                            gsAbstractCommon.gsaVK.Show();
                        }
                        else
                        {
                            gsAbstractCommon.gsaVK.Hide();
                        }
                        return true;
                    }
                default:
                    return false;
            }
        }
        /// <summary>
        /// Card reader, null when none is configured or after ManuallyDestroyComponents.
        /// </summary>
        private gsDeviceWAN DeviceWAN;
        /// <summary>
        /// A null stored password is treated as empty, so a user without one is accepted with an
        /// empty entry. Any failure shows an alert and clears the typed password so the next
        /// attempt starts empty.
        /// </summary>
        private bool IsCorrect()
        {
            if (IsUserSelected() == true)
            {
                string lPassword = GetUserPassword();
                if (lPassword == null)
                {
                    lPassword = "";
                }
                if (lPassword == GetTypedPassword())
                {
                    Codigo_Usuario = GetUserCode();
                    Nombre_Usuario = GetUserName();
                    Foto_Usuario = GetUserPhoto();
                    return true;
                }
                else
                {
                    gsAbstractMessage lMessage = new gsAbstractMessage(WindowParent);
                    lMessage.Kind = pellaVo.gsMessage.MensajeKind.Alert;
                    lMessage.Message = gsLanguaje.GetLanguajeString("PASSWORD INCORRECTO");
                    lMessage.StackTrace = @"";
                    lMessage.Run(WindowParent);
                    ClearTypedPassword();
                    return false;
                }
            }
            else
            {
                gsAbstractMessage lMessage = new gsAbstractMessage(WindowParent);
                lMessage.Kind = pellaVo.gsMessage.MensajeKind.Alert;
                lMessage.Message = gsLanguaje.GetLanguajeString("SELECCIONE PRIMERO UN USUARIO");
                lMessage.StackTrace = @"";
                lMessage.Run(WindowParent);
                ClearTypedPassword();
                return false;
            }
        }
        /// <summary>
        /// Hooks the grid's button clicks through its component reference, which must be a
        /// gsAbstractEditGridView, plus key and enable events on the popup.
        /// </summary>
        protected override void ViewInitialized()
        {
            gsEditor theGrid = GetDataViewFindById("main").EditorCollectionFindByName("Grv_Usuarios");
            ((gsAbstractEditGridView)theGrid.ComponentReference).OnButtonsGridItemClick += cLogin_OnButtonsGridItemClick;
            // Both key handlers send focus to the password panel, so typing reaches it whichever
            // control had focus.
            PreviewKeyDown += pLogin_PreviewKeyDown;
            KeyDown += pLogin_KeyDown;
            IsEnabledChanged += pLogin_IsEnabledChanged;
        }
        /// <summary>
        /// PasswordPanelGainsFocus.
        /// </summary>
        public void GainFocus()
        {
            if (_ContentPassword != null)
            {
                _ContentPassword.GainFocus();
            }
        }
        /// <summary>
        /// When the popup is re-enabled, focus returns to the password panel.
        /// </summary>
        private void pLogin_IsEnabledChanged(Object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue == true && _ContentPassword != null)
            {
                _ContentPassword.GainFocus();
            }
        }
        private void pLogin_KeyDown(object sender, KeyEventArgs e)
        {
            if (_ContentPassword != null)
            {
                _ContentPassword.GainFocus();
            }
            // Handled stays false so the key keeps routing after focus moves.
            e.Handled = false;
        }
        private void pLogin_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (_ContentPassword != null)
            {
                _ContentPassword.GainFocus();
            }
            e.Handled = false;
        }
        /// <summary>
        /// If the current row's user has no password the card closes at once; this path does not
        /// set Codigo_Usuario, Nombre_Usuario or Foto_Usuario.
        /// </summary>
        private void cLogin_OnButtonsGridItemClick(Object sender, String ButtonCodigo)
        {
            if (GetUserPassword() == null || GetUserPassword() == "")
            {
                TheCard.ForceClose(true);
            }
        }
        /// <summary>
        /// Help label created in ManuallyCreateComponents, showing the INFOLOGINPOPUP help text.
        /// </summary>
        private gsAbstractEditLabel aEL;
    }
}
