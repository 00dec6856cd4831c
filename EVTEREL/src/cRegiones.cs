/*
 * Region selection screen: it places a page in the given canvas and shows an explanatory label
 * above a three-by-three button grid. The grid holds one button per active row of
 * CatalogoRegiones, with the region stored under CLNT/REGION already marked. CreateLayout builds
 * the components, fills the grid and restores the stored selection while the grid is frozen.
 * Leaving goes through CanClose, which insists on a selection and calls SaveSelection for a first
 * choice or a confirmed change. Unless any article already exists, SaveSelection replaces the main
 * database's tax, payment method and currency tables with copies from the chosen region's own
 * database file. It then stores the region code and reinitializes region-dependent settings.
 */
using System;
using System.Data;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using pellaVo;
using pellaVo.Data;
using pellaVo.Persistence;

using static pellaVo.gsEnum;
using static pellaVo.gsMessage;

using pellaVo.Abstract;

using pellaVo.WPF;

namespace EVTEREL
{
    public class cRegiones : gsGenericData
    {
        /// <summary>
        /// Page hosting the screen. Its content canvas becomes Parent for the label and the grid.
        /// </summary>
        protected pAsistentePage pAP;
        /// <summary>
        /// Button grid whose Items are read by CanClose, LoadSelection and SaveSelection. Each item
        /// carries a region code in ItemCodigo.
        /// </summary>
        protected gsAbstractEditGridView eGV;
        protected gsAbstractEditLabel aEL;

        /// <summary>
        /// Region code that LoadSelection found both in config and among the buttons. It keeps its
        /// initial value when no button matched, and CanClose then treats the next choice as a
        /// first one.
        /// </summary>
        protected string ValorAnterior = "";

        public cRegiones(object theParent)
            : base(null)
        {
            // Creo el Componente de presentación y lo añado al frame que me indican:
            pAP = new pAsistentePage();
            pAP.BeginInit();
            pAP.Caption = gsLanguaje.GetLanguajeString("Selección de la Región");
            pAP.FrameOwner = (System.Windows.Controls.Canvas)theParent;
            pAP.EndInit();

            Parent = pAP._ContentCanvas;

            ((System.Windows.Controls.Canvas)theParent).Children.Clear();
            ((System.Windows.Controls.Canvas)theParent).Children.Add(pAP);

            gsGenericDataKind = gsGenericDataKindEnum.Grid;
            HelpCaption = "Ayuda - Selección de la Región";
            HelpMessage = "HELPREGIONES";
        }

        /// <summary>
        /// Replaces the base layout with a fixed sequence. CreateComponents must run first because
        /// CreateRegiones adds buttons to eGV. LoadSelection must follow CreateRegiones because it
        /// marks buttons that must already exist. The grid stays frozen while its buttons are added
        /// and marked.
        /// </summary>
        public override Nullable<bool> CreateLayout(string id)
        {
            CreateComponents();
            eGV.Freeze();
            CreateRegiones();
            LoadSelection();
            eGV.UnFreeze();
            return (true);
        }

        protected void CreateComponents()
        {
            aEL = new gsAbstractEditLabel(Parent);
            aEL.ElementBackground = new SolidColorBrush(System.Windows.Media.Colors.Transparent);
            aEL.ElementBorderBrush = new SolidColorBrush(System.Windows.Media.Colors.Transparent);
            aEL.Top = 70;
            aEL.Left = 212;
            aEL.Width = 600;
            aEL.Height = 90;
            aEL.Parent = Parent;
            // The label text is the help string looked up under "INFOREGIONES", not a translated
            // caption.
            aEL.Caption = gsLanguaje.GetHelpString("INFOREGIONES");
            aEL.CreateComponent();

            eGV = new gsAbstractEditGridView(Parent);
            // Single-selection mode keeps only the pressed button marked, so CanClose and
            // SaveSelection read the region the operator chose.
            eGV.ButtonsGridMode = ButtonsGridModeEnum.SelectionONE;
            eGV.Top = 170;
            eGV.Left = 212;
            eGV.Width = 600;
            eGV.Height = 400;
            // Three columns by three rows of fixed-size cells. Each button created in
            // CreateRegiones is 150 by 120.
            eGV.GridCellsCanIncreaseSize = false;
            eGV.GridCellsCanDecreaseSize = false;
            eGV.GridCols = 3;
            eGV.GridRows = 3;
            eGV.Parent = Parent;
            eGV.ParentWindow = WindowParent;
            eGV.OnButtonsGridItemClick += new gsAbstractEditGridView.ButtonsGridItemClick(eGV_OnButtonsGridItemClick);
            eGV.OnButtonsGridItemHoldClick += new gsAbstractEditGridView.ButtonsGridItemHoldClick(eGV_OnButtonsGridItemHoldClick);
            eGV.CreateComponent();
        }

        void eGV_OnButtonsGridItemHoldClick(object sender, string ButtonCodigo)
        {
            
        }

        void eGV_OnButtonsGridItemClick(object sender, string ButtonCodigo)
        {
            
        }


        protected void CreateRegiones()
        {
            // Only regions with Estado = 'A' get a button, in ascending Orden. The "glo" table is
            // opened just for this loop and destroyed at the end.
            string StrSql = "SELECT * FROM CatalogoRegiones where Estado = 'A' order by Orden asc";
            gsGenericDataTable Region = new gsGenericDataTable("glo");
            Region.Query = StrSql;
            Region.OpenDatabaseTable();
            for (int Index=0; Index<Region.BindingSource.TheDataTable.Rows.Count; Index++)
            {
                gsGridViewItemButtonV2 gBtn = new gsGridViewItemButtonV2();
                gBtn.BeginInit();
                gBtn.Width = 150;
                gBtn.Height = 120;
                // ItemCodigo is the value LoadSelection compares with the stored config.
                // SaveSelection stores it and also builds the region database file name from it.
                gBtn.ItemCodigo = Region.BindingSource.TheDataTable.Rows[Index].Field<string>("Codigo");
                gBtn.ItemText = gsLanguaje.GetLanguajeString(Region.BindingSource.TheDataTable.Rows[Index].Field<string>("Nombre"));
                // Orden is read as a decimal and converted with Convert.ToInt16, which rounds to
                // the nearest whole number with ties to even. For example, 3.6 gives 4, 2.5 gives
                // 2 and 3.5 gives 4. A value outside the Int16 range throws OverflowException.
                gBtn.ItemOrder = (int)Convert.ToInt16(Region.BindingSource.TheDataTable.Rows[Index].Field<decimal>("Orden"));
                gBtn.ItemSelected = false;
                // A null Imagen leaves the button without an image; only the text shows.
                if (Region.BindingSource.TheDataTable.Rows[Index].Field<byte[]>("Imagen") != null)
                {
                    MemoryStream SQLDataMemoryStream = new MemoryStream(Region.BindingSource.TheDataTable.Rows[Index].Field<byte[]>("Imagen"));
                    BitmapImage bitmap = new BitmapImage();
                    bitmap.BeginInit();
                    // The bitmap reads from a second stream built from a copy of the bytes, so
                    // disposing the first stream below does not touch the bitmap's source.
                    bitmap.StreamSource = new MemoryStream(SQLDataMemoryStream.ToArray());
                    bitmap.EndInit();

                    gBtn.ItemImage = bitmap;
                    SQLDataMemoryStream.Dispose();
                }
                gBtn.EndInit();

                eGV.AddItem(gBtn);
            }

            // The temporary table is closed and destroyed only after every button has been added,
            // because the loop reads its rows directly.
            Region.CloseDatabaseTable();
            Region.Destroy();
            Region = null;
        }

        /// <summary>
        /// Closing is allowed only once a region is selected. Scanning stops at the selected
        /// button, the only one the single-selection grid keeps. With no saved region, the
        /// selection is saved straight away. A different region is saved only after the operator
        /// confirms it. The same region closes without saving.
        /// </summary>
        public override bool CanClose()
        {
            string OldValue = ValorAnterior;
            for (int Index = 0; Index < eGV.Items.Count; Index++)
            {
                if (eGV.Items[Index].ItemSelected)
                {
                    if (OldValue == "")
                    {
                        if (SaveSelection())
                            return (true);
                        else
                            return (false);
                    }
                    else
                    {
                        if (OldValue != eGV.Items[Index].ItemCodigo)
                        {
                            gsAbstractMessage theMessage = new gsAbstractMessage(WindowParent);
                            theMessage.Kind = MensajeKind.Custom;
                            theMessage.Message = gsLanguaje.GetLanguajeString("Ha cambiado la Región del programa. ¿Desea guardar los cambios y generar de nuevo las tablas de impuestos, formas de pago y divisas?");
                            theMessage.StackTrace = "";
                            Nullable<bool> Answer = theMessage.Run(WindowParent);
                            // Answer is a nullable bool. Only an explicit true saves; false or no
                            // answer keeps the screen open with the new selection still marked.
                            if ((Answer == true) && (Answer.HasValue))
                            {
                                if (SaveSelection())
                                    return (true);
                                else
                                    return (false);
                            }
                            else
                                return (false);
                        }
                        else
                            return (true);
                    }
                }
            }
            //Se está intentando salir sin haber seleccionado ninguna región:
            gsAbstractMessage xMessage = new gsAbstractMessage(WindowParent);
            // Reached only when no item is selected, so the operator cannot leave this screen
            // until a region is chosen.
            xMessage.Kind = MensajeKind.Custom;
            xMessage.Message = gsLanguaje.GetLanguajeString("Debe seleccionar primero una Región");
            xMessage.StackTrace = "";
            xMessage.Run(WindowParent);
            return (false);
        }

        private void LoadSelection()
        {
            // Marks only the button whose code equals the stored value and clears the others. For
            // example, a stored "3" with buttons "1", "2" and "3" marks the third button and sets
            // ValorAnterior to "3". A stored value that matches no button leaves every button
            // unmarked and ValorAnterior unchanged.
            string OldValue = gsConfigData.GetConfig("CLNT", "REGION");
            for (int Index = 0; Index < eGV.Items.Count; Index++)
            {
                if (eGV.Items[Index].ItemCodigo != OldValue)
                    eGV.Items[Index].ItemSelected = false;
                else
                {
                    eGV.Items[Index].ItemSelected = true;
                    ValorAnterior = OldValue;
                }
            }
        }


        /// <summary>
        /// Takes the code of the last selected item, which under single selection is the chosen
        /// one. It optionally reloads three tables from that region's database, stores the code and
        /// reinitializes the region. Whenever it returns, it returns true; exceptions from the
        /// conversion or the data layer propagate to CanClose.
        /// </summary>
        private bool SaveSelection()
        {
            string Region = "";
            int Index;
            for (Index = 0; Index < eGV.Items.Count; Index++)
            {
                if (eGV.Items[Index].ItemSelected)
                {
                    Region = eGV.Items[Index].ItemCodigo;
                }
            }
            // Antes de proceder a sustituir los datos precargados, compruebo que ya no se haya creado ningún artículo:
            bool Control = false;
            // count(*) returns one row. Control becomes true when that count is above zero. Any
            // existing article then skips the table reload and shows a message instead, but the
            // region is still stored further down.
            gsGenericDataSource dsCuentaArticulos = new gsGenericDataSource(WindowParent);
            dsCuentaArticulos.ConnectionId = "main";
            dsCuentaArticulos.Query = "SELECT count(*) from tm_Articulos";
            dsCuentaArticulos.ActivateDataConnection(false);
            if ((dsCuentaArticulos.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0) && (dsCuentaArticulos.DatabaseTable.BindingSource.TheDataTable.Rows[0].Field<int>(0) > 0))
                Control = true;
            dsCuentaArticulos.CloseDataConnection();
            dsCuentaArticulos.Destroy();
            dsCuentaArticulos = null;
            if (!Control)
            {
                // Lanzo la carga de las tablas:
                string Codigo = Region;
                // 0. Compruebo que el valor seleccionado es válido
                Convert.ToInt16(Codigo);
                // 1. Inicializo la conexión a la Base de Datos, y me conecto con ella
                string CxAlt = "Data Source='.\\Repository\\sg_region_" + Codigo + ".sdf'; Pwd=<password>; flush interval=1";
                // The region database file is chosen by code. For example, region "2" opens
                // .\Repository\sg_region_2.sdf relative to the working directory, under the
                // connection name "region".
                gsCommon.gsGDC.CreateConnection("region", CxAlt);
                // A result of -1 means the file could not be opened. The connection is then
                // removed and no table is changed, but the region is still stored below.
                if (gsCommon.gsGDC.OpenConnection("region") == -1)
                {
                    gsMessage.ShowInternal("No se ha podido abrir la base de datos [region].");
                    gsCommon.gsGDC.DeleteConnection("region");
                }
                else
                {
                    // Cargo los datos de impuestos:
                    gsGenericDataSource Exc1 = new gsGenericDataSource(WindowParent);
                    // Each of the three blocks follows the same pattern. Exc1 reads the table from
                    // the region database and Inc1 holds the same table from the main database.
                    // The main rows are deleted and the region rows are copied in, after which
                    // both sources are closed and destroyed.
                    Exc1.ConnectionId = "region";
                    Exc1.Query = "SELECT * from tm_Impuestos";
                    Exc1.ActivateDataConnection(false);
                    gsGenericDataSource Inc1 = new gsGenericDataSource(WindowParent);
                    Inc1.ConnectionId = "main";
                    Inc1.Query = "SELECT * from tm_Impuestos";
                    Inc1.ActivateDataConnection(false);
                    while (Inc1.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
                    {
                        Inc1.DatabaseTable.BindingSource.TheDataTable.Rows[0].Delete();
                    }
                    // Only the listed columns are copied. Any other column in the main table keeps
                    // its default in the new rows. Tax names are copied as stored, without
                    // translation.
                    foreach (DataRow Row in Exc1.DatabaseTable.BindingSource.TheDataTable.Rows)
                    {
                        DataRow NewRow = Inc1.DatabaseTable.BindingSource.TheDataTable.NewRow();
                        NewRow.SetField<string>("Codigo", Row.Field<string>("Codigo"));
                        NewRow.SetField<string>("Nombre", Row.Field<string>("Nombre"));
                        NewRow.SetField<Nullable<decimal>>("PorImpuesto", Row.Field<Nullable<decimal>>("PorImpuesto"));
                        NewRow.SetField<Nullable<decimal>>("PorRecargo", Row.Field<Nullable<decimal>>("PorRecargo"));
                        NewRow.SetField<Nullable<decimal>>("PorFicheRepas", Row.Field<Nullable<decimal>>("PorFicheRepas"));
                        Inc1.DatabaseTable.BindingSource.TheDataTable.Rows.Add(NewRow);
                    }
                    Inc1.DatabaseTable.BindingSource.MustRefreshData();
                    Inc1.CloseDataConnection();
                    Inc1.Destroy();
                    Inc1 = null;
                    Exc1.CloseDataConnection();
                    Exc1.Destroy();
                    Exc1 = null;

                    // Cargo los datos de las Formas de Pago:
                    Exc1 = new gsGenericDataSource(WindowParent);
                    Exc1.ConnectionId = "region";
                    Exc1.Query = "SELECT * from tm_MediosPago";
                    Exc1.ActivateDataConnection(false);
                    Inc1 = new gsGenericDataSource(WindowParent);
                    Inc1.ConnectionId = "main";
                    Inc1.Query = "SELECT * from tm_MediosPago";
                    Inc1.ActivateDataConnection(false);
                    while (Inc1.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
                    {
                        Inc1.DatabaseTable.BindingSource.TheDataTable.Rows[0].Delete();
                    }
                    foreach (DataRow Row in Exc1.DatabaseTable.BindingSource.TheDataTable.Rows)
                    {
                        DataRow NewRow = Inc1.DatabaseTable.BindingSource.TheDataTable.NewRow();
                        NewRow.SetField<string>("Codigo", Row.Field<string>("Codigo"));
                        // Payment method names are translated while copying, so the main table
                        // holds the names in the language active at this moment.
                        NewRow.SetField<string>("Nombre", gsLanguaje.GetLanguajeString(Row.Field<string>("Nombre")));
                        NewRow.SetField<byte[]>("Imagen", Row.Field<byte[]>("Imagen"));
                        NewRow.SetField<string>("Estado", Row.Field<string>("Estado"));
                        NewRow.SetField<string>("Tipo", Row.Field<string>("Tipo"));
                        Inc1.DatabaseTable.BindingSource.TheDataTable.Rows.Add(NewRow);
                    }
                    Inc1.DatabaseTable.BindingSource.MustRefreshData();
                    Inc1.CloseDataConnection();
                    Inc1.Destroy();
                    Inc1 = null;
                    Exc1.CloseDataConnection();
                    Exc1.Destroy();
                    Exc1 = null;

                    // Cargo los datos de las Divisas:
                    Exc1 = new gsGenericDataSource(WindowParent);
                    Exc1.ConnectionId = "region";
                    Exc1.Query = "SELECT * from tm_Divisas";
                    Exc1.ActivateDataConnection(false);
                    Inc1 = new gsGenericDataSource(WindowParent);
                    Inc1.ConnectionId = "main";
                    Inc1.Query = "SELECT * from tm_Divisas";
                    Inc1.ActivateDataConnection(false);
                    while (Inc1.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
                    {
                        Inc1.DatabaseTable.BindingSource.TheDataTable.Rows[0].Delete();
                    }
                    foreach (DataRow Row in Exc1.DatabaseTable.BindingSource.TheDataTable.Rows)
                    {
                        DataRow NewRow = Inc1.DatabaseTable.BindingSource.TheDataTable.NewRow();
                        NewRow.SetField<string>("Codigo", Row.Field<string>("Codigo"));
                        NewRow.SetField<string>("Nombre", gsLanguaje.GetLanguajeString(Row.Field<string>("Nombre")));
                        NewRow.SetField<byte[]>("Imagen", Row.Field<byte[]>("Imagen"));
                        NewRow.SetField<string>("Estado", Row.Field<string>("Estado"));
                        NewRow.SetField<string>("Simbolo", Row.Field<string>("Simbolo"));
                        // Conversion is read as a non-nullable decimal, so a null Conversion in
                        // the region database makes Field<decimal> throw InvalidCastException
                        // partway through the copy.
                        NewRow.SetField<decimal>("Conversion", Row.Field<decimal>("Conversion"));
                        Inc1.DatabaseTable.BindingSource.TheDataTable.Rows.Add(NewRow);
                    }
                    Inc1.DatabaseTable.BindingSource.MustRefreshData();
                    Inc1.CloseDataConnection();
                    Inc1.Destroy();
                    Inc1 = null;
                    Exc1.CloseDataConnection();
                    Exc1.Destroy();
                    Exc1 = null;

                    // The "region" connection is removed once all three copies are done, as in the
                    // failure branch, so it is not kept open after this call.
                    gsCommon.gsGDC.DeleteConnection("region");

                    gsAbstractMessage theMessage = new gsAbstractMessage(WindowParent);
                    theMessage.Kind = MensajeKind.Information;
                    theMessage.Message = gsLanguaje.GetLanguajeString("Se han generado las tablas de impuestos, formas de pago y divisas");
                    theMessage.StackTrace = "";
                    theMessage.Run(WindowParent);
                }
            }
            else
            {
                gsAbstractMessage theMessage = new gsAbstractMessage(WindowParent);
                theMessage.Kind = MensajeKind.Custom;
                theMessage.Message = gsLanguaje.GetLanguajeString("No se han creado los impuestos, formas de pago y divisas porque existían artículos creados. Por favor, cree manualmente los impuestos, formas de pago y divisas que necesite.");
                theMessage.StackTrace = "";
                theMessage.Run(WindowParent);
            }
            // Stored on every path that gets here, including when the reload was skipped or the
            // region database failed to open. The two cCore calls run only after the new value is
            // stored.
            gsConfigData.SetConfig("CLNT", "REGION", Region);
            cCore.InitializeRegion();
            cCore.SetKeyboardLayout();
            return (true);
        }

        public override void Close()
        {
            // The label and grid are disposed and their fields cleared before base.Close runs.
            aEL.Dispose();
            aEL = null;
            eGV.Dispose();
            eGV = null;
            base.Close();
        }
    }
}
