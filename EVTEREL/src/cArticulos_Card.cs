/*
 * Builds and runs a card for editing one article. CreateFields lays out seven tab pages of editors
 * over an "articulos" data source and six side tables: rates, properties, supplements, modifiers,
 * pack lines and a pad record. This class fills those side tables itself, using separate queries
 * on connection "main". Users change them through grids and through the modal cards that
 * gda_OnDataActionExecute opens, and the after-post handler writes them back to their database
 * tables once the article row has a code. A before-post handler shrinks oversized images and
 * rejects a barcode that another article already uses. Row events on the supplement, modifier and
 * pack tables lock the article-type and pack-type combos while lines exist, and BeforeClose
 * releases the barcode device and empties the side tables.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using pellaVo;
using pellaVo.Abstract;
using pellaVo.Data;
using pellaVo.Devices;
using pellaVo.Persistence;

using custom = pellaVo.Abstract;
using pellaVo.WPF;

using System.IO;
using System.Windows.Media.Imaging;

using System.Windows.Threading;
using gsCore = pellaVo.gsCore;
using gsResourceManager = pellaVo.WPF.gsResourceManager;
using System.Data;

namespace EVTEREL
{
    /// <summary>
    /// Every side table is keyed to the article's Codigo. Rows whose PerteneceA column is set are
    /// treated as pad rows: the six loaders, the after-post writer and three of the dialog
    /// callbacks return early for them, so such rows save only their own fields and get no rates,
    /// properties, supplements, modifiers, packs or pad record.
    /// </summary>
    public class cArticulos_Card : gsGenericData
	{
        public string WhereCondition;
        /// <summary>
        /// Set in CreateFields from dDevices.LoadDeviceSCN and left null when that returns null;
        /// every use below checks for null first. BeforeClose stops, unhooks, closes and disposes
        /// it, then sets it back to null so a second BeforeClose skips the device block.
        /// </summary>
        private gsDeviceSCN DeviceSCN;

        /// <summary>
        /// Rate grid rows, one per active rate, with columns Codigo, Nombre, TipoTarifa and a
        /// decimal Importe. TarifasToTable fills it, Gr_Tarifas edits it, and after a post
        /// TableToTarifas reads back only Codigo and Importe from each row. BeforeClose empties it.
        /// </summary>
        private System.Data.DataTable TTable; // Tarifas
        /// <summary>
        /// One row per defined property, keyed on Codigo. Valor holds the chosen value code and
        /// Valor_Nombre its display name, and both are empty strings when nothing is chosen. Only
        /// Valor is written back by TableToPropiedades; Valor_Nombre is rebuilt on every load.
        /// </summary>
        private System.Data.DataTable TTablePropiedades; // Propiedades
        /// <summary>
        /// Supplement codes linked to the article, with Codigo as primary key so each code appears
        /// once. Nombre is for display only: it is resolved against the active supplement articles
        /// on load and never stored.
        /// </summary>
        private System.Data.DataTable TTableSuplementos; // Suplementos
        /// <summary>
        /// Modifier codes linked to the article, keyed on Codigo like the supplement table. Nombre
        /// is display-only and is resolved against t0_Modificadores both on load and when the
        /// modifier dialog returns its list.
        /// </summary>
        private System.Data.DataTable TTableModificadores; // Modificadores
        /// <summary>
        /// Pack lines, each holding a product Codigo and a Grupo, plus Nombre and NombreGrupo
        /// resolved for display. Its own row events keep Ed_TipoPack locked while any line exists,
        /// and the shared events lock Ed_TipoArticulo as well.
        /// </summary>
        private System.Data.DataTable TTablePacks; // Packs
        /// <summary>
        /// Pad record for the article: Codigo, an Imagen byte array and an Info text. PadToTable
        /// makes sure the pad binding source has a current row, either a stored one or a new one
        /// from AddNew, so the pad editors on Tab7 have something to bind.
        /// </summary>
        private System.Data.DataTable TTablePad; // TPV Táctil

		//******************************************************************
        public cArticulos_Card(object theParent)
            : base(null) 
		{
			// WindowParent is the owner passed to every auxiliary data source, message box and
			// dialog card that this class creates later.
			WindowParent = theParent;
			gsGenericDataKind = gsEnum.gsGenericDataKindEnum.Grid;
            
			HelpCaption		= "";
			HelpMessage		= "";

            // The card is 800 wide and 720 high. The tab component added in CreateFields at x 20
            // with width 760 fits inside this width, and the pages below are laid out for it.
            CardHeight = 720;
            CardWidth = 800;
		}
		//******************************************************************
		protected override void CreateFields()
		{
			// The base call runs first. The code below looks up the articulos, tarifas,
			// propiedades, suplementos, modificadores, packs and pad sources by id, so they have
			// to exist by the time the base returns.
			base.CreateFields();

            // Column schemas must exist before the loaders run. Each loader creates rows with
            // NewRow on these tables and sets fields by column name, and DataRow.SetField throws
            // an ArgumentException for a column the table does not have.
            CreateCustomTable();

            // The six loaders run before any grid or editor is bound. Each one reads Codigo from
            // the article's current row. On an insert card, the rate and property loaders write
            // zero or blank values instead of querying stored ones.
            TarifasToTable();
            PropiedadesToTable();
            SuplementosToTable();
            ModificadoresToTable();
            PacksToTable();
            // PadToTable runs last and may call AddNew on the pad source. That gives the pad image
            // and info editors added near the end of this method a current row to bind to.
            PadToTable();

            // Every tab page below gets its parent through
            // EditorCollectionFindByName("Ed_TabComponent"), so this component must be added
            // before any page.
            EditorAdd("articulos", gsEnum.EditorKindEnum.TabComponent, "Ed_TabComponent", null, 20, 80, 760, 565, "", null, null);
            // Tab1 holds the basic fields and the rates grid. InitTabs never disables it, so it is
            // always the page shown first by ViewInitialized.
            EditorAdd("articulos", gsEnum.EditorKindEnum.TabPage, "Ed_Tab1", GetDataViewFindById("articulos").EditorCollectionFindByName("Ed_TabComponent"), 20, 80, 300, 300, "Datos Básicos", null, "");

            // Codigo is the key under which OnAfterPost saves every side table. While it is null
            // or empty, no rate, property, supplement, modifier, pack or pad rows are written for
            // the article.
            EditorAdd("articulos", gsEnum.EditorKindEnum.Edit, "Ed_Codigo", GetDataViewFindById("articulos").EditorCollectionFindByName("Ed_Tab1"), 20, 10, 100, pellaVo.gsLanguaje.GetLanguajeString("Código"), GetDataSourceFindById("articulos").FieldCollectionFindByName("Codigo"), "DM_CODIGO_20");

            EditorAdd("articulos", gsEnum.EditorKindEnum.Switch, "Ed_Estado", GetDataViewFindById("articulos").EditorCollectionFindByName("Ed_Tab1"), 130, 16, 130, 40, pellaVo.gsLanguaje.GetLanguajeString("Estado"), GetDataSourceFindById("articulos").FieldCollectionFindByName("Estado"), "DM_ESTADO");
            EditorAdd("articulos", gsEnum.EditorKindEnum.Switch, "Ed_Visible", GetDataViewFindById("articulos").EditorCollectionFindByName("Ed_Tab1"), 270, 16, 130, 40, pellaVo.gsLanguaje.GetLanguajeString("Visible"), GetDataSourceFindById("articulos").FieldCollectionFindByName("Visible"), "DM_VISIBLE");
            // Balanza, like IVA, PrecioLibre and Tipo, is remembered in cArticulos_Last after an
            // insert and preset on the next insert card. ViewInitialized also pushes it straight
            // into this switch, which it does for none of the other three.
            EditorAdd("articulos", gsEnum.EditorKindEnum.Switch, "Ed_Balanza", GetDataViewFindById("articulos").EditorCollectionFindByName("Ed_Tab1"), 410, 16, 145, 40, pellaVo.gsLanguaje.GetLanguajeString("Balanza"), GetDataSourceFindById("articulos").FieldCollectionFindByName("Balanza"), "DM_BALANZA_ARTICULO");
            // The image bytes bound here are shrunk in OnBeforePost when they exceed 118 by 100
            // pixels. OnAfterInsert can fill this field, together with Color, from the main
            // source's current row.
            EditorAdd("articulos", gsEnum.EditorKindEnum.Image, "Ed_Imagen", GetDataViewFindById("articulos").EditorCollectionFindByName("Ed_Tab1"), 420, 68, 155, 150, pellaVo.gsLanguaje.GetLanguajeString("Imagen"), GetDataSourceFindById("articulos").FieldCollectionFindByName("Imagen"), "DM_IMAGEN");

            EditorAdd("articulos", gsEnum.EditorKindEnum.Edit, "Ed_Nombre", GetDataViewFindById("articulos").EditorCollectionFindByName("Ed_Tab1"), 20, 70, 350, pellaVo.gsLanguaje.GetLanguajeString("Nombre"), GetDataSourceFindById("articulos").FieldCollectionFindByName("Nombre"), "DM_NOMBRE_60");
            // The barcode can be typed here or written by the device callback. OnBeforePost checks
            // it against the CodBarras of every other article before the row may post.
            EditorAdd("articulos", gsEnum.EditorKindEnum.Edit, "Ed_CodigoBarras", GetDataViewFindById("articulos").EditorCollectionFindByName("Ed_Tab1"), 20, 180, 125, pellaVo.gsLanguaje.GetLanguajeString("Cod. Barras"), GetDataSourceFindById("articulos").FieldCollectionFindByName("CodBarras"), "DM_NOMBRE_50");

            EditorAdd("articulos", gsEnum.EditorKindEnum.ComboBox, "Ed_Familia", GetDataViewFindById("articulos").EditorCollectionFindByName("Ed_Tab1"), 220, 180, 200, pellaVo.gsLanguaje.GetLanguajeString("Familia"), GetDataSourceFindById("articulos").FieldCollectionFindByName("Familia"), "DM_FAMILIA");
            // IVA and IVA2 share the DM_IMPUESTOS domain, but only IVA is remembered in
            // cArticulos_Last and preset on the next insert card.
            EditorAdd("articulos", gsEnum.EditorKindEnum.ComboBox, "Ed_Iva", GetDataViewFindById("articulos").EditorCollectionFindByName("Ed_Tab1"), 20, 240, 150, 50, pellaVo.gsLanguaje.GetLanguajeString("Impuestos"), GetDataSourceFindById("articulos").FieldCollectionFindByName("IVA"), "DM_IMPUESTOS");
            EditorAdd("articulos", gsEnum.EditorKindEnum.ComboBox, "Ed_Iva2", GetDataViewFindById("articulos").EditorCollectionFindByName("Ed_Tab1"), 180, 240, 150, 50, pellaVo.gsLanguaje.GetLanguajeString("Impuestos2"), GetDataSourceFindById("articulos").FieldCollectionFindByName("IVA2"), "DM_IMPUESTOS");
            // Tipo decides which tabs InitTabs enables, and every later change re-runs InitTabs
            // through the handler hooked in ViewInitialized. The combo is disabled while the
            // article has supplement, modifier or pack lines.
            EditorAdd("articulos", gsEnum.EditorKindEnum.ComboBox, "Ed_TipoArticulo", GetDataViewFindById("articulos").EditorCollectionFindByName("Ed_Tab1"), 330, 240, 110, 50, pellaVo.gsLanguaje.GetLanguajeString("Tipo de Artículo"), GetDataSourceFindById("articulos").FieldCollectionFindByName("Tipo"), "DM_TIPO_ARTICULO");
            // PrecioLibre is remembered after an insert and preset on the next new card, in the
            // same way as IVA, Balanza and Tipo.
            EditorAdd("articulos", gsEnum.EditorKindEnum.ComboBox, "Ed_PrecioLibre", GetDataViewFindById("articulos").EditorCollectionFindByName("Ed_Tab1"), 460, 240, 110, 50, pellaVo.gsLanguaje.GetLanguajeString("Precio Libre"), GetDataSourceFindById("articulos").FieldCollectionFindByName("PrecioLibre"), "DM_PRECIOLIBRE");

            // The device handler is attached before InitAsync, so any data the device delivers
            // once it is initialised reaches DeviceSCN_OnAsyncDataReceived. With no device,
            // scanning is simply unavailable and CodBarras is typed by hand.
            DeviceSCN = dDevices.LoadDeviceSCN();
            if (DeviceSCN != null)
            {
                DeviceSCN.OnAsyncDataReceived += new pellaVo.Devices.gsBaseDevice.AsyncDataReceivedHandler(DeviceSCN_OnAsyncDataReceived);
                DeviceSCN.InitAsync();
            }

            // The rates grid is bound to the tarifas source. Its table is TTable, which
            // CreateCustomTableTarifas and TarifasToTable built and filled above.
            EditorAdd("articulos", gsEnum.EditorKindEnum.Grid, "Gr_Tarifas", GetDataViewFindById("articulos").EditorCollectionFindByName("Ed_Tab1"), 20, 305, 550, 250, gsLanguaje.GetLanguajeString("Lista de Artículos / Tarifas"), GetDataSourceFindById("tarifas"), false, "");
            // The Codigo, Nombre and TipoTarifa columns pass true as the last argument, and
            // Importe passes false. TableToTarifas reads back only Codigo and Importe, so Importe
            // is the value from this grid that ends up saved.
            EditorAdd("articulos", gsEnum.EditorKindEnum.Text, "Ed_Codigo", GetDataViewFindById("articulos").EditorCollectionFindByName("Gr_Tarifas"), 50, 170, 70, 0, pellaVo.gsLanguaje.GetLanguajeString("Código"), GetDataSourceFindById("tarifas").FieldCollectionFindByName("Codigo"), "DM_CODIGO_20", true);
            EditorAdd("articulos", gsEnum.EditorKindEnum.Text, "Ed_Nombre", GetDataViewFindById("articulos").EditorCollectionFindByName("Gr_Tarifas"), 50, 210, 195, 0, pellaVo.gsLanguaje.GetLanguajeString("Nombre"), GetDataSourceFindById("tarifas").FieldCollectionFindByName("Nombre"), "DM_NOMBRE_60", true);
            EditorAdd("articulos", gsEnum.EditorKindEnum.Text, "Ed_Familia", GetDataViewFindById("articulos").EditorCollectionFindByName("Gr_Tarifas"), 50, 210, 100, 0, pellaVo.gsLanguaje.GetLanguajeString("Tipo"), GetDataSourceFindById("tarifas").FieldCollectionFindByName("TipoTarifa"), "DM_TIPO_TARIFA", true);
            EditorAdd("articulos", gsEnum.EditorKindEnum.Text, "Ed_Importe", GetDataViewFindById("articulos").EditorCollectionFindByName("Gr_Tarifas"), 50, 210, 90, 0, pellaVo.gsLanguaje.GetLanguajeString("Importe"), GetDataSourceFindById("tarifas").FieldCollectionFindByName("Importe"), "DM_MONEY", false);

            // The main image editor also receives the article's Color field. OnAfterInsert copies
            // Color together with Imagen from the main source's current row.
            GetDataViewFindById("articulos").EditorCollectionFindByName("Ed_Imagen").FieldColor = GetDataSourceFindById("articulos").FieldCollectionFindByName("Color");

            // The Stocks page is disabled by InitTabs for version 0 and for Tipo "2", and enabled
            // for every other Tipo.
            EditorAdd("articulos", gsEnum.EditorKindEnum.TabPage, "Ed_Tab2", GetDataViewFindById("articulos").EditorCollectionFindByName("Ed_TabComponent"), 20, 80, 300, 300, "Stocks", null, "");

            // Stock limits use the DM_NUMERIC_3DEC domain. Nothing in this card compares StMin
            // with StMax; the two are saved as typed with the article row.
            EditorAdd("articulos", gsEnum.EditorKindEnum.Edit, "Ed_StMin", GetDataViewFindById("articulos").EditorCollectionFindByName("Ed_Tab2"), 20, 20, 150, pellaVo.gsLanguaje.GetLanguajeString("Stock Mínimo"), GetDataSourceFindById("articulos").FieldCollectionFindByName("StMin"), "DM_NUMERIC_3DEC");
            EditorAdd("articulos", gsEnum.EditorKindEnum.Edit, "Ed_StMax", GetDataViewFindById("articulos").EditorCollectionFindByName("Ed_Tab2"), 190, 20, 150, pellaVo.gsLanguaje.GetLanguajeString("Stock Máximo"), GetDataSourceFindById("articulos").FieldCollectionFindByName("StMax"), "DM_NUMERIC_3DEC");
            EditorAdd("articulos", gsEnum.EditorKindEnum.Switch, "Ed_Controla", GetDataViewFindById("articulos").EditorCollectionFindByName("Ed_Tab2"), 20, 90, 225, 40, pellaVo.gsLanguaje.GetLanguajeString("Controla Stocks"), GetDataSourceFindById("articulos").FieldCollectionFindByName("ControlaStock"), "DM_CONTROLASTOCK");
            EditorAdd("articulos", gsEnum.EditorKindEnum.Switch, "Ed_Devolucion", GetDataViewFindById("articulos").EditorCollectionFindByName("Ed_Tab2"), 20, 150, 225, 40, pellaVo.gsLanguaje.GetLanguajeString("Permite Devolución"), GetDataSourceFindById("articulos").FieldCollectionFindByName("Devolucion"), "DM_DEVOLUCION");

            // The classifications page is enabled for every Tipo when cCore._Version is not 0, and
            // disabled when it is 0.
            EditorAdd("articulos", gsEnum.EditorKindEnum.TabPage, "Ed_Tab3", GetDataViewFindById("articulos").EditorCollectionFindByName("Ed_TabComponent"), 20, 80, 300, 300, "Clasificaciones", null, "");
            // This button acts only through its ActionOnClick, set further down to the custom
            // action of the same name registered in CreateActions. gda_OnDataActionExecute then
            // dispatches that name to open the property dialog.
            EditorAdd("articulos", gsEnum.EditorKindEnum.Button, "Ed_Button_Modificar_Propiedades", GetDataViewFindById("articulos").EditorCollectionFindByName("Ed_Tab3"), 510, 10, 80, 50, pellaVo.gsLanguaje.GetLanguajeString("Modificar"), null, "");
            // The properties grid is bound to the propiedades source, whose table
            // TTablePropiedades holds one row for each property defined in t0_Propiedades.
            EditorAdd("articulos", gsEnum.EditorKindEnum.Grid, "Gr_Propiedades", GetDataViewFindById("articulos").EditorCollectionFindByName("Ed_Tab3"), 20, 10, 480, 545, gsLanguaje.GetLanguajeString("Lista de Artículos / Clasificaciones"), GetDataSourceFindById("propiedades"), false, "");
            EditorAdd("articulos", gsEnum.EditorKindEnum.Text, "Ed_Codigo_Propiedad", GetDataViewFindById("articulos").EditorCollectionFindByName("Gr_Propiedades"), 50, 170, 70, 0, pellaVo.gsLanguaje.GetLanguajeString("Código"), GetDataSourceFindById("propiedades").FieldCollectionFindByName("Codigo"), "DM_CODIGO_20", true);
            EditorAdd("articulos", gsEnum.EditorKindEnum.Text, "Ed_Nombre_Propiedad", GetDataViewFindById("articulos").EditorCollectionFindByName("Gr_Propiedades"), 50, 210, 195, 0, pellaVo.gsLanguaje.GetLanguajeString("Nombre"), GetDataSourceFindById("propiedades").FieldCollectionFindByName("Nombre"), "DM_NOMBRE_60", true);
            // The value column shows Valor_Nombre, the display name. The stored value code in
            // Valor is not shown, and it is what TableToPropiedades saves.
            EditorAdd("articulos", gsEnum.EditorKindEnum.Text, "Ed_Valor_Propiedad", GetDataViewFindById("articulos").EditorCollectionFindByName("Gr_Propiedades"), 50, 210, 100, 0, pellaVo.gsLanguaje.GetLanguajeString("Valor"), GetDataSourceFindById("propiedades").FieldCollectionFindByName("Valor_Nombre"), "DM_NOMBRE_60", true);

            // The link needs both objects: the editor added just above and the action registered
            // in CreateActions, which is looked up under the button's own name.
            GetDataViewFindById("articulos").EditorCollectionFindByName("Ed_Button_Modificar_Propiedades").ActionOnClick = GetDataActionFindById("articulos").ActionCollectionFindByName("Ed_Button_Modificar_Propiedades");

            // Outside version 0, the supplements page is enabled only for Tipo "1".
            EditorAdd("articulos", gsEnum.EditorKindEnum.TabPage, "Ed_Tab4", GetDataViewFindById("articulos").EditorCollectionFindByName("Ed_TabComponent"), 20, 80, 300, 300, "Suplementos", null, "");
            EditorAdd("articulos", gsEnum.EditorKindEnum.Switch, "Ed_FuerzaSuplementos", GetDataViewFindById("articulos").EditorCollectionFindByName("Ed_Tab4"), 20, 27, 225, 40, pellaVo.gsLanguaje.GetLanguajeString("Fuerza Suplementos"), GetDataSourceFindById("articulos").FieldCollectionFindByName("FuerzaSuplementos"), "DM_FUERZASUPLEMENTOS");
            EditorAdd("articulos", gsEnum.EditorKindEnum.Button, "Ed_Button_Modificar_Suplementos", GetDataViewFindById("articulos").EditorCollectionFindByName("Ed_Tab4"), 510, 80, 80, 50, pellaVo.gsLanguaje.GetLanguajeString("Modificar"), null, "");
            // The supplements grid shows the rows of TTableSuplementos. They are only replaced as
            // a whole, through the Modificar button and cAMS_SetValueButtonClick.
            EditorAdd("articulos", gsEnum.EditorKindEnum.Grid, "Gr_Suplementos", GetDataViewFindById("articulos").EditorCollectionFindByName("Ed_Tab4"), 20, 80, 480, 475, gsLanguaje.GetLanguajeString("Lista de Artículos / Suplementos"), GetDataSourceFindById("suplementos"), false, "");
            EditorAdd("articulos", gsEnum.EditorKindEnum.Text, "Ed_Codigo_Suplemento", GetDataViewFindById("articulos").EditorCollectionFindByName("Gr_Suplementos"), 50, 170, 70, 0, pellaVo.gsLanguaje.GetLanguajeString("Código"), GetDataSourceFindById("propiedades").FieldCollectionFindByName("Codigo"), "DM_CODIGO_50", true);
            EditorAdd("articulos", gsEnum.EditorKindEnum.Text, "Ed_Nombre_Suplemento", GetDataViewFindById("articulos").EditorCollectionFindByName("Gr_Suplementos"), 50, 210, 195, 0, pellaVo.gsLanguaje.GetLanguajeString("Nombre"), GetDataSourceFindById("propiedades").FieldCollectionFindByName("Nombre"), "DM_NOMBRE_60", true);

            GetDataViewFindById("articulos").EditorCollectionFindByName("Ed_Button_Modificar_Suplementos").ActionOnClick = GetDataActionFindById("articulos").ActionCollectionFindByName("Ed_Button_Modificar_Suplementos");

            // Outside version 0, the modifiers and production group page is enabled only for Tipo
            // "1", the same as the supplements page.
            EditorAdd("articulos", gsEnum.EditorKindEnum.TabPage, "Ed_Tab5", GetDataViewFindById("articulos").EditorCollectionFindByName("Ed_TabComponent"), 20, 80, 300, 300, "Modificadores y Grupos de Producción", null, "");
            EditorAdd("articulos", gsEnum.EditorKindEnum.Switch, "Ed_FuerzaModificadores", GetDataViewFindById("articulos").EditorCollectionFindByName("Ed_Tab5"), 20, 27, 225, 40, pellaVo.gsLanguaje.GetLanguajeString("Fuerza Modificadores"), GetDataSourceFindById("articulos").FieldCollectionFindByName("FuerzaModificadores"), "DM_FUERZAMODIFICADORES");
            // Changing the production group refreshes Ed_LabelImpresoras through the handler
            // hooked below, which looks the group up in tm_GruposProduccion.
            EditorAdd("articulos", gsEnum.EditorKindEnum.ComboBox, "Ed_GrupProd", GetDataViewFindById("articulos").EditorCollectionFindByName("Ed_Tab5"), 260, 20, 180, 50, pellaVo.gsLanguaje.GetLanguajeString("Grupo de Producción"), GetDataSourceFindById("articulos").FieldCollectionFindByName("GrupoProd"), "DM_GRUPOS_PRODUCCION");
            // A label with an empty caption. Its value is the printer list text built by
            // cArticulos_Card_GrupoProduccion_OnCurrentValueChanged; it is not bound to any field.
            EditorAdd("articulos", gsEnum.EditorKindEnum.Label, "Ed_LabelImpresoras", GetDataViewFindById("articulos").EditorCollectionFindByName("Ed_Tab5"), 460, 20, 140, 50, "", null, "DM_NOMBRE_60");
            EditorAdd("articulos", gsEnum.EditorKindEnum.Button, "Ed_Button_Modificar_Modificadores", GetDataViewFindById("articulos").EditorCollectionFindByName("Ed_Tab5"), 510, 80, 80, 50, pellaVo.gsLanguaje.GetLanguajeString("Modificar"), null, "");
            // The modifiers grid shows TTableModificadores. It is replaced as a whole by
            // cAMM_SetValueButtonClick when the modifier dialog is confirmed.
            EditorAdd("articulos", gsEnum.EditorKindEnum.Grid, "Gr_Modificadores", GetDataViewFindById("articulos").EditorCollectionFindByName("Ed_Tab5"), 20, 80, 480, 475, gsLanguaje.GetLanguajeString("Lista de Artículos / Modificadores"), GetDataSourceFindById("modificadores"), false, "");
            EditorAdd("articulos", gsEnum.EditorKindEnum.Text, "Ed_Codigo_Modificador", GetDataViewFindById("articulos").EditorCollectionFindByName("Gr_Modificadores"), 50, 170, 70, 0, pellaVo.gsLanguaje.GetLanguajeString("Código"), GetDataSourceFindById("modificadores").FieldCollectionFindByName("Codigo"), "DM_CODIGO_50", true);
            EditorAdd("articulos", gsEnum.EditorKindEnum.Text, "Ed_Nombre_Modificador", GetDataViewFindById("articulos").EditorCollectionFindByName("Gr_Modificadores"), 50, 210, 195, 0, pellaVo.gsLanguaje.GetLanguajeString("Nombre"), GetDataSourceFindById("modificadores").FieldCollectionFindByName("Nombre"), "DM_NOMBRE_60", true);

            GetDataViewFindById("articulos").EditorCollectionFindByName("Ed_Button_Modificar_Modificadores").ActionOnClick = GetDataActionFindById("articulos").ActionCollectionFindByName("Ed_Button_Modificar_Modificadores");
            // This handler fires on later changes to the group. ViewInitialized also calls it once
            // directly, so the label matches the loaded row before the user changes anything.
            GetDataViewFindById("articulos").EditorCollectionFindByName("Ed_GrupProd").OnCurrentValueChanged += new gsEditor.CurrentValueChangedHandler(cArticulos_Card_GrupoProduccion_OnCurrentValueChanged);

            // Outside version 0, the Packs page is enabled only for Tipo "2".
            EditorAdd("articulos", gsEnum.EditorKindEnum.TabPage, "Ed_Tab6", GetDataViewFindById("articulos").EditorCollectionFindByName("Ed_TabComponent"), 20, 80, 300, 300, "Packs", null, "");
            // A pack type is required before products can be inserted. The combo is locked while
            // the pack table has rows, because each line's group name was looked up under this
            // type.
            EditorAdd("articulos", gsEnum.EditorKindEnum.ComboBox, "Ed_TipoPack", GetDataViewFindById("articulos").EditorCollectionFindByName("Ed_Tab6"), 20, 10, 180, 50, pellaVo.gsLanguaje.GetLanguajeString("Tipo de Pack"), GetDataSourceFindById("articulos").FieldCollectionFindByName("TipoPack"), "DM_PACKS");
            // Insert and delete act on TTablePacks through the actions linked at the end of this
            // method. The product and group come from the cArticulos_ModificarPack card.
            EditorAdd("articulos", gsEnum.EditorKindEnum.Button, "Ed_Button_Insertar_Producto", GetDataViewFindById("articulos").EditorCollectionFindByName("Ed_Tab6"), 510, 80, 80, 50, pellaVo.gsLanguaje.GetLanguajeString("Insertar"), null, "");
            EditorAdd("articulos", gsEnum.EditorKindEnum.Button, "Ed_Button_Eliminar_Producto", GetDataViewFindById("articulos").EditorCollectionFindByName("Ed_Tab6"), 510, 140, 80, 50, pellaVo.gsLanguaje.GetLanguajeString("Eliminar"), null, "");
            // The packs grid shows product code, product name and group name. Grupo, the group
            // code that is saved, is not shown.
            EditorAdd("articulos", gsEnum.EditorKindEnum.Grid, "Gr_Packs", GetDataViewFindById("articulos").EditorCollectionFindByName("Ed_Tab6"), 20, 80, 480, 475, gsLanguaje.GetLanguajeString("Lista de Artículos / Packs"), GetDataSourceFindById("packs"), false, "");
            EditorAdd("articulos", gsEnum.EditorKindEnum.Text, "Ed_Codigo_Pack", GetDataViewFindById("articulos").EditorCollectionFindByName("Gr_Packs"), 50, 170, 70, 0, pellaVo.gsLanguaje.GetLanguajeString("Código"), GetDataSourceFindById("packs").FieldCollectionFindByName("Codigo"), "DM_CODIGO_50", true);
            EditorAdd("articulos", gsEnum.EditorKindEnum.Text, "Ed_Nombre_Packs", GetDataViewFindById("articulos").EditorCollectionFindByName("Gr_Packs"), 50, 210, 195, 0, pellaVo.gsLanguaje.GetLanguajeString("Nombre"), GetDataSourceFindById("packs").FieldCollectionFindByName("Nombre"), "DM_NOMBRE_60", true);
            EditorAdd("articulos", gsEnum.EditorKindEnum.Text, "Ed_Grupo_Packs", GetDataViewFindById("articulos").EditorCollectionFindByName("Gr_Packs"), 50, 210, 100, 0, pellaVo.gsLanguaje.GetLanguajeString("Grupo"), GetDataSourceFindById("packs").FieldCollectionFindByName("NombreGrupo"), "DM_NOMBRE_60", true);

            // InitTabs never enables or disables the pad page, so it is available for every Tipo
            // and on every version.
            EditorAdd("articulos", gsEnum.EditorKindEnum.TabPage, "Ed_Tab7", GetDataViewFindById("articulos").EditorCollectionFindByName("Ed_TabComponent"), 20, 80, 300, 300, "Pad", null, "");
            // The pad image and info are bound to the pad source. PadToTable has already given
            // that source a current row, either a stored one or a new one from AddNew.
            EditorAdd("articulos", gsEnum.EditorKindEnum.Image, "Ed_Imagen_Pad", GetDataViewFindById("articulos").EditorCollectionFindByName("Ed_Tab7"), 20, 10, 150, 150, pellaVo.gsLanguaje.GetLanguajeString("Imagen"), GetDataSourceFindById("pad").FieldCollectionFindByName("Imagen"), "DM_IMAGEN");
            EditorAdd("articulos", gsEnum.EditorKindEnum.Edit, "Ed_Info_Pad", GetDataViewFindById("articulos").EditorCollectionFindByName("Ed_Tab7"), 20, 170, 575, 370, pellaVo.gsLanguaje.GetLanguajeString("Información"), GetDataSourceFindById("pad").FieldCollectionFindByName("Info"), "DM_MEMO", true);

            // Unlike the main image, the pad image is not resized before posting; the only limit
            // here is this editor's MaxImageWidth of 200.
            GetDataViewFindById("articulos").EditorCollectionFindByName("Ed_Imagen_Pad").BW = false;
            GetDataViewFindById("articulos").EditorCollectionFindByName("Ed_Imagen_Pad").MaxImageWidth = 200;
        
            // The two pack buttons are linked to their custom actions by name, the same way as the
            // three Modificar buttons above.
            GetDataViewFindById("articulos").EditorCollectionFindByName("Ed_Button_Insertar_Producto").ActionOnClick = GetDataActionFindById("articulos").ActionCollectionFindByName("Ed_Button_Insertar_Producto");
            GetDataViewFindById("articulos").EditorCollectionFindByName("Ed_Button_Eliminar_Producto").ActionOnClick = GetDataActionFindById("articulos").ActionCollectionFindByName("Ed_Button_Eliminar_Producto");
        }
        //******************************************************************
        void cArticulos_Card_GrupoProduccion_OnCurrentValueChanged(object sender, object value)
        {
            // The cast expects a string or null. ViewInitialized calls this handler directly with
            // the GrupoProd field value and a null sender.
            string GrupoProd = (string)value;

            // A null or empty group clears the label without running any query.
            if (GrupoProd != null && GrupoProd != "")
            {
                // A short-lived source on connection main runs the group lookup. Whether or not
                // the group is found, it is closed and destroyed after the label is set.
                gsGenericDataSource GDS_Aux = new gsGenericDataSource(WindowParent);
                GDS_Aux.ConnectionId = "main";
                GDS_Aux.Query = "SELECT * from tm_GruposProduccion where Codigo = '" + gsCore.Normalize(GrupoProd) + "'";
                GDS_Aux.ActivateDataConnection(false);
                // A code with no matching row in tm_GruposProduccion also clears the label.
                if (GDS_Aux.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
                {
                    // Each of the six Impresora columns equal to "A" adds the translated "Imp",
                    // its number and "; ". With only Impresora1 and Impresora3 set to "A", the
                    // label reads "Imp 1; Imp 3; ", including the trailing separator.
                    string Impresoras = "";
                    if (GDS_Aux.DatabaseTable.BindingSource.TheDataTable.Rows[0].Field<string>("Impresora1") == "A") Impresoras += gsLanguaje.GetLanguajeString("Imp") + " 1; ";
                    if (GDS_Aux.DatabaseTable.BindingSource.TheDataTable.Rows[0].Field<string>("Impresora2") == "A") Impresoras += gsLanguaje.GetLanguajeString("Imp") + " 2; ";
                    if (GDS_Aux.DatabaseTable.BindingSource.TheDataTable.Rows[0].Field<string>("Impresora3") == "A") Impresoras += gsLanguaje.GetLanguajeString("Imp") + " 3; ";
                    if (GDS_Aux.DatabaseTable.BindingSource.TheDataTable.Rows[0].Field<string>("Impresora4") == "A") Impresoras += gsLanguaje.GetLanguajeString("Imp") + " 4; ";
                    if (GDS_Aux.DatabaseTable.BindingSource.TheDataTable.Rows[0].Field<string>("Impresora5") == "A") Impresoras += gsLanguaje.GetLanguajeString("Imp") + " 5; ";
                    if (GDS_Aux.DatabaseTable.BindingSource.TheDataTable.Rows[0].Field<string>("Impresora6") == "A") Impresoras += gsLanguaje.GetLanguajeString("Imp") + " 6; ";
                    GetDataViewFindById("articulos").EditorCollectionFindByName("Ed_LabelImpresoras").SetCurrentValue(Impresoras);
                }
                else GetDataViewFindById("articulos").EditorCollectionFindByName("Ed_LabelImpresoras").SetCurrentValue("");
                GDS_Aux.CloseDataConnection();
                GDS_Aux.Destroy();
                GDS_Aux = null;
            }
            else GetDataViewFindById("articulos").EditorCollectionFindByName("Ed_LabelImpresoras").SetCurrentValue("");
        }
		//******************************************************************
		protected override void CreateActions()
		{
			// The base actions are created first; the five custom button actions are added after
			// them.
			base.CreateActions();

            // There is one custom action per card button, each named exactly like its button.
            // CreateFields fetches them by that name to set ActionOnClick, and
            // gda_OnDataActionExecute switches on the same string through gsA.Codigo.
            ActionAdd("articulos", 0, "Ed_Button_Modificar_Propiedades", "Ed_Button_Modificar_Propiedades", gsEnum.ToolBarAction.Custom, null);
            ActionAdd("articulos", 0, "Ed_Button_Modificar_Suplementos", "Ed_Button_Modificar_Suplementos", gsEnum.ToolBarAction.Custom, null);
            ActionAdd("articulos", 0, "Ed_Button_Modificar_Modificadores", "Ed_Button_Modificar_Modificadores", gsEnum.ToolBarAction.Custom, null);
            ActionAdd("articulos", 0, "Ed_Button_Insertar_Producto", "Ed_Button_Insertar_Producto", gsEnum.ToolBarAction.Custom, null);
            ActionAdd("articulos", 0, "Ed_Button_Eliminar_Producto", "Ed_Button_Eliminar_Producto", gsEnum.ToolBarAction.Custom, null);
		}
		//******************************************************************
		protected override void ViewInitialized()
		{
			// The base initialisation runs before the presets, so the articulos binding source
			// already has its current row when the fields below are set.
			base.ViewInitialized();

            // Only insert cards take the remembered values, and each one only when it is not
            // empty. Until an insert has been saved, cArticulos_Last has nothing for these checks
            // to apply.
            if (CardKind == gsEnum.CardKind.Insert)
            {
                if (cArticulos_Last.Impuestos != null && cArticulos_Last.Impuestos != "")
                    GetDataSourceFindById("articulos").DatabaseTable.BindingSource.Current.SetField<string>("IVA", cArticulos_Last.Impuestos);
                if (cArticulos_Last.Balanza != null && cArticulos_Last.Balanza != "")
                {
                    // Balanza is written both to the row and to its switch editor. IVA,
                    // PrecioLibre and Tipo are written to the row only.
                    GetDataSourceFindById("articulos").DatabaseTable.BindingSource.Current.SetField<string>("Balanza", cArticulos_Last.Balanza);
                    GetDataViewFindById("articulos").EditorCollectionFindByName("Ed_Balanza").SetCurrentValue(cArticulos_Last.Balanza);
                }
                if (cArticulos_Last.PrecioLibre != null && cArticulos_Last.PrecioLibre != "")
                    GetDataSourceFindById("articulos").DatabaseTable.BindingSource.Current.SetField<string>("PrecioLibre", cArticulos_Last.PrecioLibre);
                if (cArticulos_Last.Tipo != null && cArticulos_Last.Tipo != "")
                    GetDataSourceFindById("articulos").DatabaseTable.BindingSource.Current.SetField<string>("Tipo", cArticulos_Last.Tipo);
            }

            ((gsAbstractTabComponent)GetDataViewFindById("articulos").EditorCollectionFindByName("Ed_TabComponent").ComponentReference).ShowPage("Ed_Tab1");
            
            // InitTabs runs after the Tipo preset above, so on an insert card the enabled pages
            // follow the remembered type and not an empty one.
            InitTabs();

            // The printer label handler is called directly with the loaded GrupoProd, because its
            // OnCurrentValueChanged subscription only covers later changes.
            cArticulos_Card_GrupoProduccion_OnCurrentValueChanged(null, GetDataSourceFindById("articulos").DatabaseTable.BindingSource.Current.Field<string>("GrupoProd"));
            
            // From here on, every change of the article type re-runs InitTabs. The handler ignores
            // the value it receives and reads Tipo from the row again.
            GetDataViewFindById("articulos").EditorCollectionFindByName("Ed_TipoArticulo").OnCurrentValueChanged += new gsEditor.CurrentValueChangedHandler(cArticulos_Card_OnCurrentValueChanged);

            // This is the same rule as in ActualizaTipoPack: Ed_TipoPack is disabled while the
            // packs table has any row. It is applied here because PacksToTable fills that table in
            // CreateFields, before the combo exists.
            if (GetDataSourceFindById("packs").DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
                ((gsAbstractEditComboBox)GetDataViewFindById("articulos").EditorCollectionFindByName("Ed_TipoPack").ComponentReference).Enabled = false;
            else ((gsAbstractEditComboBox)GetDataViewFindById("articulos").EditorCollectionFindByName("Ed_TipoPack").ComponentReference).Enabled = true;
        }
        //******************************************************************
        void cArticulos_Card_OnCurrentValueChanged(object sender, object value)
        {
            // The new value is ignored; InitTabs reads Tipo from the current row. So this relies
            // on the editor having written the value into the row by the time the event fires.
            InitTabs();
        }
        //******************************************************************
        protected void InitTabs()
        {
            // Version 0 disables pages 2 to 6, and nothing in this class enables them again. Tab1
            // and the pad page Tab7 are left alone in every branch.
            if (cCore._Version == 0)
            {// Estándar
                ((gsAbstractTabComponent)GetDataViewFindById("articulos").EditorCollectionFindByName("Ed_TabComponent").ComponentReference).DisablePageByCodigo("Ed_Tab2");
                ((gsAbstractTabComponent)GetDataViewFindById("articulos").EditorCollectionFindByName("Ed_TabComponent").ComponentReference).DisablePageByCodigo("Ed_Tab3");
                ((gsAbstractTabComponent)GetDataViewFindById("articulos").EditorCollectionFindByName("Ed_TabComponent").ComponentReference).DisablePageByCodigo("Ed_Tab4");
                ((gsAbstractTabComponent)GetDataViewFindById("articulos").EditorCollectionFindByName("Ed_TabComponent").ComponentReference).DisablePageByCodigo("Ed_Tab5");
                ((gsAbstractTabComponent)GetDataViewFindById("articulos").EditorCollectionFindByName("Ed_TabComponent").ComponentReference).DisablePageByCodigo("Ed_Tab6");
            }
            else
            {
                // Tipo is read from the current row. A null, or any code other than "1", "2" or
                // "3", goes to default, which gives the same pages as "3": Stocks and
                // classifications on; supplements, modifiers and packs off.
                switch (GetDataSourceFindById("articulos").DatabaseTable.BindingSource.Current.Field<string>("Tipo"))
                {
                    // Tipo "1" enables every page from 2 to 5 and keeps Packs off, so only these
                    // articles can have supplements and modifiers edited.
                    case "1":// PACK
                        ((gsAbstractTabComponent)GetDataViewFindById("articulos").EditorCollectionFindByName("Ed_TabComponent").ComponentReference).EnablePageByCodigo("Ed_Tab2");
                        ((gsAbstractTabComponent)GetDataViewFindById("articulos").EditorCollectionFindByName("Ed_TabComponent").ComponentReference).EnablePageByCodigo("Ed_Tab3");

                        ((gsAbstractTabComponent)GetDataViewFindById("articulos").EditorCollectionFindByName("Ed_TabComponent").ComponentReference).EnablePageByCodigo("Ed_Tab4");
                        ((gsAbstractTabComponent)GetDataViewFindById("articulos").EditorCollectionFindByName("Ed_TabComponent").ComponentReference).EnablePageByCodigo("Ed_Tab5");
                        ((gsAbstractTabComponent)GetDataViewFindById("articulos").EditorCollectionFindByName("Ed_TabComponent").ComponentReference).DisablePageByCodigo("Ed_Tab6");
                        break;

                    // Tipo "2" is the only type with Packs enabled. Stocks, supplements and
                    // modifiers are disabled, and classifications stay on.
                    case "2":// Clasificación de Pack
                        ((gsAbstractTabComponent)GetDataViewFindById("articulos").EditorCollectionFindByName("Ed_TabComponent").ComponentReference).DisablePageByCodigo("Ed_Tab2");
                        ((gsAbstractTabComponent)GetDataViewFindById("articulos").EditorCollectionFindByName("Ed_TabComponent").ComponentReference).EnablePageByCodigo("Ed_Tab3");

                        ((gsAbstractTabComponent)GetDataViewFindById("articulos").EditorCollectionFindByName("Ed_TabComponent").ComponentReference).DisablePageByCodigo("Ed_Tab4");
                        ((gsAbstractTabComponent)GetDataViewFindById("articulos").EditorCollectionFindByName("Ed_TabComponent").ComponentReference).DisablePageByCodigo("Ed_Tab5");
                        ((gsAbstractTabComponent)GetDataViewFindById("articulos").EditorCollectionFindByName("Ed_TabComponent").ComponentReference).EnablePageByCodigo("Ed_Tab6");
                        break;

                    // Tipo "3" gives exactly the same page set as the default branch below.
                    case "3":// SUPLEMENTOS
                        ((gsAbstractTabComponent)GetDataViewFindById("articulos").EditorCollectionFindByName("Ed_TabComponent").ComponentReference).EnablePageByCodigo("Ed_Tab2");
                        ((gsAbstractTabComponent)GetDataViewFindById("articulos").EditorCollectionFindByName("Ed_TabComponent").ComponentReference).EnablePageByCodigo("Ed_Tab3");

                        ((gsAbstractTabComponent)GetDataViewFindById("articulos").EditorCollectionFindByName("Ed_TabComponent").ComponentReference).DisablePageByCodigo("Ed_Tab4");
                        ((gsAbstractTabComponent)GetDataViewFindById("articulos").EditorCollectionFindByName("Ed_TabComponent").ComponentReference).DisablePageByCodigo("Ed_Tab5");
                        ((gsAbstractTabComponent)GetDataViewFindById("articulos").EditorCollectionFindByName("Ed_TabComponent").ComponentReference).DisablePageByCodigo("Ed_Tab6");
                        break;

                    default:
                        ((gsAbstractTabComponent)GetDataViewFindById("articulos").EditorCollectionFindByName("Ed_TabComponent").ComponentReference).EnablePageByCodigo("Ed_Tab2");
                        ((gsAbstractTabComponent)GetDataViewFindById("articulos").EditorCollectionFindByName("Ed_TabComponent").ComponentReference).EnablePageByCodigo("Ed_Tab3");
                        ((gsAbstractTabComponent)GetDataViewFindById("articulos").EditorCollectionFindByName("Ed_TabComponent").ComponentReference).DisablePageByCodigo("Ed_Tab4");
                        ((gsAbstractTabComponent)GetDataViewFindById("articulos").EditorCollectionFindByName("Ed_TabComponent").ComponentReference).DisablePageByCodigo("Ed_Tab5");
                        ((gsAbstractTabComponent)GetDataViewFindById("articulos").EditorCollectionFindByName("Ed_TabComponent").ComponentReference).DisablePageByCodigo("Ed_Tab6");
                        break;
                }
            }
        }
        //******************************************************************
        protected override void ManuallyCreateComponents()
		{
            // The base components are created first, so the data sources used in the subscriptions
            // below exist.
            base.ManuallyCreateComponents();

            // OnBeforePost validates the row, OnAfterPost writes the side tables, and
            // OnAfterInsert presets colour and image. ManuallyDestroyComponents removes these same
            // three subscriptions.
            GetDataSourceFindById("articulos").OnAfterPost += new gsGenericDataSource.DataTableActionAfterHandler(cArticulos_Card_OnAfterPost);
            GetDataSourceFindById("articulos").OnBeforePost += new gsGenericDataSource.DataTableActionBeforeHandler(cArticulos_Card_OnBeforePost);
            GetDataSourceFindById("articulos").OnAfterInsert += new gsGenericDataSource.DataTableActionAfterHandler(cArticulos_Card_OnAfterInsert);

            // The supplement, modifier and pack tables share one handler per event, and all of
            // them check again whether Tipo may change. The packs table also carries
            // TTablePacks_RowChanged and TTablePacks_RowDeleted from CreateCustomTablePacks, so a
            // pack change updates both combos.
            GetDataSourceFindById("suplementos").DatabaseTable.BindingSource.TheDataTable.RowChanged += new System.Data.DataRowChangeEventHandler(TheDataTable_RowChanged);
            GetDataSourceFindById("modificadores").DatabaseTable.BindingSource.TheDataTable.RowChanged += new System.Data.DataRowChangeEventHandler(TheDataTable_RowChanged);
            GetDataSourceFindById("packs").DatabaseTable.BindingSource.TheDataTable.RowChanged += new System.Data.DataRowChangeEventHandler(TheDataTable_RowChanged);
            
            // RowDeleted covers deletion of a single line, such as the Eliminar button on the
            // packs grid.
            GetDataSourceFindById("suplementos").DatabaseTable.BindingSource.TheDataTable.RowDeleted += new System.Data.DataRowChangeEventHandler(TheDataTable_RowDeleted);
            GetDataSourceFindById("modificadores").DatabaseTable.BindingSource.TheDataTable.RowDeleted += new System.Data.DataRowChangeEventHandler(TheDataTable_RowDeleted);
            GetDataSourceFindById("packs").DatabaseTable.BindingSource.TheDataTable.RowDeleted += new System.Data.DataRowChangeEventHandler(TheDataTable_RowDeleted);

            // TableCleared covers tables emptied in one call, which the modifier and supplement
            // callbacks do with Rows.Clear before refilling.
            GetDataSourceFindById("suplementos").DatabaseTable.BindingSource.TheDataTable.TableCleared += new System.Data.DataTableClearEventHandler(TheDataTable_TableCleared);
            GetDataSourceFindById("modificadores").DatabaseTable.BindingSource.TheDataTable.TableCleared += new System.Data.DataTableClearEventHandler(TheDataTable_TableCleared);
            GetDataSourceFindById("packs").DatabaseTable.BindingSource.TheDataTable.TableCleared += new System.Data.DataTableClearEventHandler(TheDataTable_TableCleared);
        }
        //******************************************************************
        void cArticulos_Card_OnAfterInsert(object sender)
        {
            // Al instertar pasamos el color de la tarifa con menor precio al artículo
            // Si todas las tarifas están a 0, pondremos color blanco
            System.Data.DataRow ColorMenorPrecio = GetDataSourceFindById("main").DatabaseTable.BindingSource.Current;
            // This reads the current row of the "main" source, whatever row that source has
            // selected at insert time. Nothing is copied when that source has no current row, when
            // the article row is missing, or when Color is null.
            if (ColorMenorPrecio != null)
            {
                System.Data.DataRow Articulo = GetDataSourceFindById("articulos").DatabaseTable.BindingSource.Current;
                if (Articulo != null)
                    if (ColorMenorPrecio.IsNull("Color") == false)
                    {
                        // Color and Imagen are copied together, so a null Imagen on the main row
                        // leaves the new article with no image even though its colour is set.
                        Articulo.SetField<int?>("Color", ColorMenorPrecio.Field<int?>("Color"));
                        Articulo.SetField<byte[]>("Imagen", ColorMenorPrecio.Field<byte[]>("Imagen"));
                        // A failed repaint is swallowed. The copied values stay in the row even
                        // when the image editor cannot redraw yet.
                        try
                        {
                            ((gsAbstractEditImage)GetDataViewFindById("articulos").EditorCollectionFindByName("Ed_Imagen").ComponentReference).ForceRepaint();
                        }
                        catch { }
                    }
            }
        }
        //******************************************************************
        void TheDataTable_TableCleared(object sender, System.Data.DataTableClearEventArgs e)
        {
            // The combo is enabled only when CanChangeTipo finds all three line tables empty. This
            // runs when one of them is emptied in a single call.
            if (CanChangeTipo())
                ((gsAbstractEditComboBox)GetDataViewFindById("articulos").EditorCollectionFindByName("Ed_TipoArticulo").ComponentReference).Enabled = true;
            else ((gsAbstractEditComboBox)GetDataViewFindById("articulos").EditorCollectionFindByName("Ed_TipoArticulo").ComponentReference).Enabled = false;
        }
        //******************************************************************
        void TheDataTable_RowDeleted(object sender, System.Data.DataRowChangeEventArgs e)
        {
            // This runs when a single line is deleted. For example, deleting the last modifier
            // while one supplement remains keeps Ed_TipoArticulo disabled.
            if (CanChangeTipo())
                ((gsAbstractEditComboBox)GetDataViewFindById("articulos").EditorCollectionFindByName("Ed_TipoArticulo").ComponentReference).Enabled = true;
            else ((gsAbstractEditComboBox)GetDataViewFindById("articulos").EditorCollectionFindByName("Ed_TipoArticulo").ComponentReference).Enabled = false;
        }
        //******************************************************************
        void TheDataTable_RowChanged(object sender, System.Data.DataRowChangeEventArgs e)
        {
            // This runs on every add or edit of a line, so the first supplement, modifier or pack
            // line added disables Ed_TipoArticulo at once.
            if (CanChangeTipo())
                ((gsAbstractEditComboBox)GetDataViewFindById("articulos").EditorCollectionFindByName("Ed_TipoArticulo").ComponentReference).Enabled = true;
            else ((gsAbstractEditComboBox)GetDataViewFindById("articulos").EditorCollectionFindByName("Ed_TipoArticulo").ComponentReference).Enabled = false;
        }
        //******************************************************************
        protected bool CanChangeTipo()
        {
            // The result is true only when suplementos, modificadores and packs all have zero
            // rows. Property and rate rows are not counted, so they never lock the type.
            if (IsLineas("suplementos") == false && IsLineas("modificadores") == false && IsLineas("packs") == false)
                return true;
            else return false;
        }
        //******************************************************************
        protected bool IsLineas(string tabla)
        {
            // Rows.Count includes rows marked deleted but not yet removed, so a line loaded from
            // the database and then deleted still counts until it leaves the collection.
            if (GetDataSourceFindById(tabla).DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
                return true;
            else return false;
        }
        //******************************************************************
        bool cArticulos_Card_OnBeforePost(object sender, System.Data.DataRow rowchanged)
        {
            // Only the current articulos row is examined here, not the rowchanged argument. A null
            // image skips the resize entirely.
            if (GetDataSourceFindById("articulos").DatabaseTable.BindingSource.Current.Field<byte[]>("Imagen") != null)
            {
                // The bytes are decoded into a BitmapImage only to read its pixel size. Bytes that
                // do not decode as an image raise an exception out of this handler.
                MemoryStream MStream_Aux = new MemoryStream(GetDataSourceFindById("articulos").DatabaseTable.BindingSource.Current.Field<byte[]>("Imagen"));
                BitmapImage TTT = new BitmapImage();
                TTT.BeginInit();
                TTT.StreamSource = MStream_Aux;
                TTT.EndInit();
                // Anything wider than 118 or taller than 100 pixels is replaced by
                // CreateResizedImageArray at 118 by 100. A 236 by 100 image is resized, while a
                // 118 by 100 one is kept unchanged.
                if (TTT.PixelWidth > 118 || TTT.PixelHeight > 100)
                    GetDataSourceFindById("articulos").DatabaseTable.BindingSource.Current.SetField<byte[]>("Imagen",
                        gsResourceManager.CreateResizedImageArray(GetDataSourceFindById("articulos").DatabaseTable.BindingSource.Current.Field<byte[]>("Imagen"), 118, 100));
                TTT = null;
                // The stream is disposed once the size check is done, and TTT is not used after
                // that.
                MStream_Aux.Dispose();
                MStream_Aux = null;
            }
            // Comprobamos que el código de barras ya no está asignado a ningún artículo
            if (GetDataSourceFindById("articulos").DatabaseTable.BindingSource.Current.Field<string>("CodBarras") == "" ||
                GetDataSourceFindById("articulos").DatabaseTable.BindingSource.Current.Field<string>("CodBarras") == null)
                return true;
            // An empty or null barcode has already returned true. The count excludes the article's
            // own Codigo, so re-saving with an unchanged barcode passes. For example, saving A01
            // with barcode 123 while B02 already has 123 counts 1 and is refused.
            gsGenericDataSource GDS_Aux = new gsGenericDataSource(WindowParent);
            GDS_Aux.ConnectionId = "main";
            GDS_Aux.Query = "SELECT count (*) from tm_Articulos where CodBarras = '" + gsCore.Normalize(GetDataSourceFindById("articulos").DatabaseTable.BindingSource.Current.Field<string>("CodBarras")) +
                            "' and Codigo <> '" + gsCore.Normalize(GetDataSourceFindById("articulos").DatabaseTable.BindingSource.Current.Field<string>("Codigo") ?? "") + "'";
            GDS_Aux.ActivateDataConnection(false);
            if (GDS_Aux.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                // Field<int>(0) expects count(*) to come back as a 32-bit integer; any other
                // column type throws InvalidCastException.
                if (GDS_Aux.DatabaseTable.BindingSource.TheDataTable.Rows[0].Field<int>(0) == 0)
                {
                    GDS_Aux.CloseDataConnection();
                    GDS_Aux.Destroy();
                    GDS_Aux = null;
                    return true;
                }
                else
                {
                    // The user is told about the conflict. The method returns false only here,
                    // after the auxiliary source has been closed and destroyed.
                    gsAbstractMessage Guardar = new gsAbstractMessage(WindowParent);
                    Guardar.Kind = pellaVo.gsMessage.MensajeKind.Custom;
                    Guardar.Message = pellaVo.gsLanguaje.GetLanguajeString("El código de barras introducido está asignado a otro artículo.");
                    Guardar.StackTrace = "";
                    Guardar.Run(WindowParent);
                    GDS_Aux.CloseDataConnection();
                    GDS_Aux.Destroy();
                    GDS_Aux = null;
                    return false;
                }
            }
            // This is reached only when the count query returned no rows at all, and the post is
            // allowed.
            GDS_Aux.CloseDataConnection();
            GDS_Aux.Destroy();
            GDS_Aux = null;
            return true;
        }
        //******************************************************************
        void cArticulos_Card_OnAfterPost(object sender)
        {
            // CodigoArticulo stays null when there is no current row, which skips every write
            // below.
            string CodigoArticulo = null;

            if (GetDataSourceFindById("articulos").DatabaseTable.BindingSource.Current != null)
            {
                // These values are remembered only after an insert, and ViewInitialized applies
                // them to the next insert card. For example, inserting an article with Tipo "3"
                // makes the next new card open with Tipo "3" and that type's pages.
                if (CardKind == gsEnum.CardKind.Insert)
                {
                    cArticulos_Last.Impuestos = GetDataSourceFindById("articulos").DatabaseTable.BindingSource.Current.Field<string>("IVA");
                    cArticulos_Last.Balanza = GetDataSourceFindById("articulos").DatabaseTable.BindingSource.Current.Field<string>("Balanza");
                    cArticulos_Last.PrecioLibre = GetDataSourceFindById("articulos").DatabaseTable.BindingSource.Current.Field<string>("PrecioLibre");
                    cArticulos_Last.Tipo = GetDataSourceFindById("articulos").DatabaseTable.BindingSource.Current.Field<string>("Tipo");
                }
                CodigoArticulo = GetDataSourceFindById("articulos").DatabaseTable.BindingSource.Current.Field<string>("Codigo");

                // Rows with PerteneceA set stop here, after the values above have been remembered,
                // so they save none of the six side tables.
                if (GetDataSourceFindById("articulos").DatabaseTable.BindingSource.Current.IsNull("PerteneceA") == false)
                    return; // Los pad's no grabo nada más
            }

            // Each writer runs on its own with the same code. One that fails shows its own error
            // and returns false, the result is not read here, and the next writer still runs.
            // Rates and properties are upserted; the other four are deleted and inserted again.
            if (CodigoArticulo != null && CodigoArticulo != "")
            {
                TableToTarifas(CodigoArticulo);
                TableToPropiedades(CodigoArticulo);
                TableToSuplementos(CodigoArticulo);
                TableToModificadores(CodigoArticulo);
                TableToPacks(CodigoArticulo);
                TableToPad(CodigoArticulo);
            }
        }
		//******************************************************************
        protected override void ManuallyDestroyComponents()
		{
            base.ManuallyDestroyComponents();

            // A new delegate instance removes the earlier subscription, because delegates compare
            // equal by target and method.
            GetDataSourceFindById("articulos").OnAfterPost -= new gsGenericDataSource.DataTableActionAfterHandler(cArticulos_Card_OnAfterPost);
            GetDataSourceFindById("articulos").OnBeforePost -= new gsGenericDataSource.DataTableActionBeforeHandler(cArticulos_Card_OnBeforePost);
            GetDataSourceFindById("articulos").OnAfterInsert -= new gsGenericDataSource.DataTableActionAfterHandler(cArticulos_Card_OnAfterInsert);

            // The line-table events are removed with the same handlers they were added with in
            // ManuallyCreateComponents. TTablePacks_RowChanged and TTablePacks_RowDeleted are not
            // removed here.
            GetDataSourceFindById("suplementos").DatabaseTable.BindingSource.TheDataTable.RowChanged -= new System.Data.DataRowChangeEventHandler(TheDataTable_RowChanged);
            GetDataSourceFindById("modificadores").DatabaseTable.BindingSource.TheDataTable.RowChanged -= new System.Data.DataRowChangeEventHandler(TheDataTable_RowChanged);
            GetDataSourceFindById("packs").DatabaseTable.BindingSource.TheDataTable.RowChanged -= new System.Data.DataRowChangeEventHandler(TheDataTable_RowChanged);
            
            GetDataSourceFindById("suplementos").DatabaseTable.BindingSource.TheDataTable.RowDeleted -= new System.Data.DataRowChangeEventHandler(TheDataTable_RowDeleted);
            GetDataSourceFindById("modificadores").DatabaseTable.BindingSource.TheDataTable.RowDeleted -= new System.Data.DataRowChangeEventHandler(TheDataTable_RowDeleted);
            GetDataSourceFindById("packs").DatabaseTable.BindingSource.TheDataTable.RowDeleted -= new System.Data.DataRowChangeEventHandler(TheDataTable_RowDeleted);

            GetDataSourceFindById("suplementos").DatabaseTable.BindingSource.TheDataTable.TableCleared -= new System.Data.DataTableClearEventHandler(TheDataTable_TableCleared);
            GetDataSourceFindById("modificadores").DatabaseTable.BindingSource.TheDataTable.TableCleared -= new System.Data.DataTableClearEventHandler(TheDataTable_TableCleared);
            GetDataSourceFindById("packs").DatabaseTable.BindingSource.TheDataTable.TableCleared -= new System.Data.DataTableClearEventHandler(TheDataTable_TableCleared);
        }
        //******************************************************************
        private void DeviceSCN_OnAsyncDataReceived(string cadena)
        {
            // BeginInvoke queues the update on this card's Dispatcher at Background priority and
            // returns at once. AsyncDataReceivedDefinition is the typed delegate BeginInvoke
            // needs, since it takes a Delegate rather than a method group.
            this.Dispatcher.BeginInvoke
            (
                    new AsyncDataReceivedDefinition(this.DeviceSCN_AsyncDataReceived),
                    DispatcherPriority.Background,
                    cadena
            );
        }
        //******************************************************************
        private void DeviceSCN_AsyncDataReceived(string cadena)
        {
            // A reading that arrives with no current article row is dropped. Otherwise the whole
            // string replaces CodBarras, and the duplicate check still runs when the row is
            // posted.
            if (GetDataSourceFindById("articulos").DatabaseTable.BindingSource.Current != null)
                GetDataSourceFindById("articulos").DatabaseTable.BindingSource.Current.SetField<string>("CodBarras", cadena);
        }
		//******************************************************************
        public override void BeforeClose()
        {
            // The device is stopped, unhooked, closed and disposed in that order, then set to null
            // so a repeated call skips this block.
            if (DeviceSCN != null)
            {
                DeviceSCN.CloseAsync();
                DeviceSCN.OnAsyncDataReceived -= new pellaVo.Devices.gsBaseDevice.AsyncDataReceivedHandler(DeviceSCN_OnAsyncDataReceived);
                DeviceSCN.ClosePort();
                DeviceSCN.DisposePort();
                DeviceSCN = null;
            }
            // All six side tables are emptied here. CreateCustomTable* keeps their columns, so
            // reopening only needs the loaders to fill rows again.
            TTable.Rows.Clear();
            TTableModificadores.Rows.Clear();
            TTablePacks.Rows.Clear();
            TTablePad.Rows.Clear();
            TTablePropiedades.Rows.Clear();
            TTableSuplementos.Rows.Clear();
        }
        //******************************************************************
        protected override void CreateDataConnection()
        {
            // The base connection setup is used unchanged. Every lookup and write in this class
            // builds its own gsGenericDataSource on connection main.
            base.CreateDataConnection();
        }
		//******************************************************************
		public override void gda_OnDataActionExecute(gsAction gsA)
		{
			// Only ToolBarAction.Custom is handled here, by gsA.Codigo; every other action goes to
			// the base implementation.
			switch(gsA.Action)
			{
				case gsEnum.ToolBarAction.Custom:

                    switch(gsA.Codigo)
					{
                        // A selected property row is required; without one the button does nothing
                        // and no dialog opens.
                        case "Ed_Button_Modificar_Propiedades":

                            if (GetDataSourceFindById("propiedades").DatabaseTable.BindingSource.Current != null)
                            {
                                // The dialog gets the property code and its current value code.
                                // cAMP_SetValueButtonClick writes the user's choice back into this
                                // same current propiedades row.
                                cArticulos_ModificarPropiedad CArt_ModP = new cArticulos_ModificarPropiedad(WindowParent);
                                CArt_ModP.CardCaption = gsLanguaje.GetLanguajeString("Modificar clasificación");
                                CArt_ModP.CardKind = gsEnum.CardKind.Custom;
                                CArt_ModP.CardParent = WindowParent;
                                CArt_ModP.SetValueButtonClick += new cArticulos_ModificarPropiedad.SetValueButtonClickHandler(cAMP_SetValueButtonClick);
                                CArt_ModP.Propiedad = GetDataSourceFindById("propiedades").DatabaseTable.BindingSource.Current.Field<string>("Codigo");
                                CArt_ModP.ValorInicial = GetDataSourceFindById("propiedades").DatabaseTable.BindingSource.Current.Field<string>("Valor");
                                // The callback is subscribed before CreateLayout, and the card is
                                // closed and dropped as soon as CreateLayout returns.
                                CArt_ModP.CreateLayout("main");
                                CArt_ModP.Close();
                                CArt_ModP = null;
                            }

						    break;

                        case "Ed_Button_Modificar_Suplementos":

                            // The supplement dialog opens even when the article has none. It
                            // starts from the codes now in the grid's table, not from the
                            // database.
                            cArticulos_ModificarSuplementos CArt_ModSup = new cArticulos_ModificarSuplementos(WindowParent);
                            CArt_ModSup.CardCaption = gsLanguaje.GetLanguajeString("Modificar suplementos");
                            CArt_ModSup.CardKind = gsEnum.CardKind.Custom;
                            CArt_ModSup.CardParent = WindowParent;
                            CArt_ModSup.SetValueButtonClick += new cArticulos_ModificarSuplementos.SetValueButtonClickHandler(cAMS_SetValueButtonClick);
                            // The list is cleared first so it holds exactly the grid's codes, in
                            // table order. cAMS_SetValueButtonClick later replaces the table with
                            // whatever list the dialog returns.
                            CArt_ModSup.Suplementos.Clear();
                            foreach (System.Data.DataRow Datos in GetDataSourceFindById("suplementos").DatabaseTable.BindingSource.TheDataTable.Rows)
                                CArt_ModSup.Suplementos.Add(Datos.Field<string>("Codigo"));
                            CArt_ModSup.CreateLayout("main");
                            CArt_ModSup.Close();
                            CArt_ModSup = null;

                            break;

                        case "Ed_Button_Modificar_Modificadores":

                            // This follows the same pattern as supplements, using the codes from
                            // the modifiers table and cAMM_SetValueButtonClick as the callback.
                            cArticulos_ModificarModificadores CArt_ModMod = new cArticulos_ModificarModificadores(WindowParent);
                            CArt_ModMod.CardCaption = gsLanguaje.GetLanguajeString("Modificar modificadores");
                            CArt_ModMod.CardKind = gsEnum.CardKind.Custom;
                            CArt_ModMod.CardParent = WindowParent;
                            CArt_ModMod.SetValueButtonClick += new cArticulos_ModificarModificadores.SetValueButtonClickHandler(cAMM_SetValueButtonClick);
                            CArt_ModMod.Modificadores.Clear();
                            foreach (System.Data.DataRow Datos in GetDataSourceFindById("modificadores").DatabaseTable.BindingSource.TheDataTable.Rows)
                                CArt_ModMod.Modificadores.Add(Datos.Field<string>("Codigo"));
                            CArt_ModMod.CreateLayout("main");
                            CArt_ModMod.Close();
                            CArt_ModMod = null;

                            break;

                        case "Ed_Button_Insertar_Producto":
                            
                            // With no current article row, the insert button does nothing.
                            if (GetDataSourceFindById("articulos").DatabaseTable.BindingSource.Current != null)
                            {
                                // A pack type must be chosen first, because
                                // cAPK_SetValueButtonClick looks up group names among the values
                                // of that pack type.
                                if (GetDataSourceFindById("articulos").DatabaseTable.BindingSource.Current.Field<string>("TipoPack") == null ||
                                    GetDataSourceFindById("articulos").DatabaseTable.BindingSource.Current.Field<string>("TipoPack") == "")
                                {
                                    gsAbstractMessage Insertar = new gsAbstractMessage(WindowParent);
                                    Insertar.Kind = pellaVo.gsMessage.MensajeKind.Custom;
                                    Insertar.Message = pellaVo.gsLanguaje.GetLanguajeString("No puede insertar ningún producto hasta que no seleccione el tipo de pack.");
                                    Insertar.StackTrace = "";
                                    Insertar.Run(WindowParent);
                                    return;
                                }

                                cArticulos_ModificarPack CArt_ModPack = new cArticulos_ModificarPack(WindowParent);
                                CArt_ModPack.CardCaption = gsLanguaje.GetLanguajeString("Insertar producto en el pack");
                                CArt_ModPack.CardKind = gsEnum.CardKind.Custom;
                                CArt_ModPack.CardParent = WindowParent;
                                // The dialog is given the pack type. Each confirmed product
                                // arrives in cAPK_SetValueButtonClick together with its group
                                // code.
                                CArt_ModPack.TipoPack = GetDataSourceFindById("articulos").DatabaseTable.BindingSource.Current.Field<string>("TipoPack");
                                CArt_ModPack.SetValueButtonClick += new cArticulos_ModificarPack.SetValueButtonClickHandler(cAPK_SetValueButtonClick);
                                CArt_ModPack.CreateLayout("main");
                                CArt_ModPack.Close();
                                CArt_ModPack = null;
                            }

                            break;

                        case "Ed_Button_Eliminar_Producto":

                            // After a yes, the selected pack line is deleted, and the row events
                            // then update Ed_TipoPack and Ed_TipoArticulo. Any exception from the
                            // delete or the refresh is discarded.
                            if (GetDataSourceFindById("packs").DatabaseTable.BindingSource.Current != null)
                            {
                                gsAbstractMessage Delete = new gsAbstractMessage(WindowParent);
                                Delete.Kind = pellaVo.gsMessage.MensajeKind.Custom;
                                Delete.Message = pellaVo.gsLanguaje.GetLanguajeString("¿Está seguro que desea eliminar el producto?");
                                Delete.StackTrace = "";
                                if (Delete.Run(WindowParent) == true)
                                {
                                    try {
                                        GetDataSourceFindById("packs").DatabaseTable.BindingSource.Current.Delete();
                                        GetDataSourceFindById("packs").DatabaseTable.BindingSource.MustRefreshData();
                                    } catch { }
                                }
                            }
                            else
                            {
                                // With no line selected, the user is informed. Returning here
                                // skips the outer break, which ends the method all the same.
                                gsAbstractMessage Delete = new gsAbstractMessage(WindowParent);
                                Delete.Kind = pellaVo.gsMessage.MensajeKind.Custom;
                                Delete.Message = pellaVo.gsLanguaje.GetLanguajeString("No tiene ningún producto seleccionado.");
                                Delete.StackTrace = "";
                                Delete.Run(WindowParent);
                                return;
                            }

                            break;
					}

				break;

				default:
					base.gda_OnDataActionExecute(gsA);
				break;
			}
		}
        //******************************************************************
        bool cAPK_SetValueButtonClick(object sender, int ButtonId, string newvaluegrupo, string newvaluearticulo)
        {
            // Only ButtonId 0 changes anything. The method returns true for every button and every
            // outcome, including after an error.
            if (ButtonId == 0)
            {
                try
                {
                    if (GetDataSourceFindById("articulos").DatabaseTable.BindingSource.Current != null)
                    {
                        string CodArt_Pad = GetDataSourceFindById("articulos").DatabaseTable.BindingSource.Current.Field<string>("Codigo");
                        // A pad row adds no pack line; the method returns before any lookup is
                        // made.
                        if (GetDataSourceFindById("articulos").DatabaseTable.BindingSource.Current.IsNull("PerteneceA") == false)
                            return true; // Los pad's no grabo nada más
                    }

                    // Product names are resolved from all Tipo "1" articles, whatever their
                    // Estado. Rows.Find needs this loaded table to have a primary key on the
                    // product code.
                    gsGenericDataSource GDS_Aux = new gsGenericDataSource(WindowParent);
                    GDS_Aux.ConnectionId = "main";
                    GDS_Aux.Query = "SELECT * FROM tm_Articulos where Tipo = '1' order by Nombre";
                    GDS_Aux.ActivateDataConnection(false);

                    // Group names come from the values of the article's pack type. With no current
                    // article row this query line throws, and the catch below shows the error.
                    gsGenericDataSource GDS_Aux2 = new gsGenericDataSource(WindowParent);
                    GDS_Aux2.ConnectionId = "main";
                    GDS_Aux2.Query = "select * from t0_PacksValores where Codigo_Pack = '" + gsCore.Normalize(GetDataSourceFindById("articulos").DatabaseTable.BindingSource.Current.Field<string>("TipoPack") ?? "") + "'";
                    GDS_Aux2.ActivateDataConnection(false);

                    // Each confirmed product appends one line. The packs table has no key, so the
                    // same product and group can be added twice.
                    System.Data.DataRow DR = TTablePacks.NewRow();
                    DR.SetField<string>("Codigo", newvaluearticulo);
                    DR.SetField<string>("Grupo", newvaluegrupo);

                    // Unknown codes get the placeholder "*** NO EXISTE ***" as their name instead
                    // of failing.
                    System.Data.DataRow DR_Aux = GDS_Aux.DatabaseTable.BindingSource.TheDataTable.Rows.Find(newvaluearticulo);
                    if (DR_Aux != null)
                        DR.SetField<string>("Nombre", DR_Aux.Field<string>("Nombre"));
                    else DR.SetField<string>("Nombre", "*** NO EXISTE ***");

                    // The two-value Find matches the loaded table's primary key by position: pack
                    // type first, then group.
                    System.Data.DataRow DR_Aux2 = GDS_Aux2.DatabaseTable.BindingSource.TheDataTable.Rows.Find(new object[] { GetDataSourceFindById("articulos").DatabaseTable.BindingSource.Current.Field<string>("TipoPack"), newvaluegrupo });
                    if (DR_Aux2 != null)
                        DR.SetField<string>("NombreGrupo", DR_Aux2.Field<string>("Nombre"));
                    else DR.SetField<string>("NombreGrupo", "*** NO EXISTE ***");

                    // Rows.Add raises RowChanged, which disables both Ed_TipoPack and
                    // Ed_TipoArticulo.
                    TTablePacks.Rows.Add(DR);
                    GetDataSourceFindById("packs").DatabaseTable.BindingSource.MustRefreshData();
                    
                    GDS_Aux2.CloseDataConnection();
                    GDS_Aux2.Destroy();
                    GDS_Aux2 = null;
                    GDS_Aux.CloseDataConnection();
                    GDS_Aux.Destroy();
                    GDS_Aux = null;
                }
                catch (Exception e)
                {
                    gsAbstractMessage Mensaje = new gsAbstractMessage(WindowParent);
                    Mensaje.Kind = pellaVo.gsMessage.MensajeKind.Error;
                    Mensaje.Message = e.Message;
                    Mensaje.StackTrace = e.StackTrace;
                    Mensaje.Run(WindowParent);
                }
            }
            return true;
        }
        //******************************************************************
        bool cAMM_SetValueButtonClick(object sender, int ButtonId, List<string> newvalue)
        {
            // Only ButtonId 0 replaces the modifiers. Pad rows are skipped, and true is returned
            // in every case.
            if (ButtonId == 0)
            {
                try
                {
                    if (GetDataSourceFindById("articulos").DatabaseTable.BindingSource.Current != null)
                    {
                        // Excepción por si están guardando desde un pad, que el código y el código del pad no están en la tabla padre
                        string CodArt_Pad = GetDataSourceFindById("articulos").DatabaseTable.BindingSource.Current.Field<string>("Codigo");
                        if (GetDataSourceFindById("articulos").DatabaseTable.BindingSource.Current.IsNull("PerteneceA") == false)
                            return true; // Los pad's no grabo nada más
                    }

                    gsGenericDataSource GDS_Aux = new gsGenericDataSource(WindowParent);
                    GDS_Aux.ConnectionId = "main";
                    // All modifiers are loaded, with no Estado filter, so names can be resolved
                    // through Rows.Find on the modifier code.
                    GDS_Aux.Query = "SELECT * FROM t0_Modificadores order by Nombre";
                    GDS_Aux.ActivateDataConnection(false);

                    // The list replaces the table rather than merging into it, so the table ends
                    // up holding exactly the dialog's list. An empty list leaves it empty, which
                    // re-enables Ed_TipoArticulo if supplements and packs are empty too.
                    TTableModificadores.Rows.Clear();
                    foreach (string ValorPropiedad in newvalue)
                    {
                        System.Data.DataRow DR = TTableModificadores.NewRow();
                        DR.SetField<string>("Codigo", ValorPropiedad);

                        System.Data.DataRow DR_Aux = GDS_Aux.DatabaseTable.BindingSource.TheDataTable.Rows.Find(ValorPropiedad);
                        if (DR_Aux != null)
                            DR.SetField<string>("Nombre", DR_Aux.Field<string>("Nombre"));
                        else DR.SetField<string>("Nombre", "*** NO EXISTE ***");

                        // Codigo is the primary key, so a code repeated in newvalue throws
                        // ConstraintException here. The catch reports it, and the codes added
                        // before it stay in the table.
                        TTableModificadores.Rows.Add(DR);
                    }
                    GetDataSourceFindById("modificadores").DatabaseTable.BindingSource.MustRefreshData();
                    GDS_Aux.CloseDataConnection();
                    GDS_Aux.Destroy();
                    GDS_Aux = null;
                }
                catch (Exception e)
                {
                    gsAbstractMessage Mensaje = new gsAbstractMessage(WindowParent);
                    Mensaje.Kind = pellaVo.gsMessage.MensajeKind.Error;
                    Mensaje.Message = e.Message;
                    Mensaje.StackTrace = e.StackTrace;
                    Mensaje.Run(WindowParent);
                }
            }
            return true;
        }
        //******************************************************************
        bool cAMS_SetValueButtonClick(object sender, int ButtonId, List<string> newvalue)
        {
            // Only ButtonId 0 replaces the supplements. Pad rows are skipped, and true is returned
            // in every case.
            if (ButtonId == 0)
            {
                try
                {
                    if (GetDataSourceFindById("articulos").DatabaseTable.BindingSource.Current != null)
                    {
                        // Excepción por si están guardando desde un pad, que el código y el código del pad no están en la tabla padre
                        string CodArt_Pad = GetDataSourceFindById("articulos").DatabaseTable.BindingSource.Current.Field<string>("Codigo");
                        if (GetDataSourceFindById("articulos").DatabaseTable.BindingSource.Current.IsNull("PerteneceA") == false)
                            return true; // Los pad's no grabo nada más
                    }

                    gsGenericDataSource GDS_Aux = new gsGenericDataSource(WindowParent);
                    GDS_Aux.ConnectionId = "main";
                    // Names come from active Tipo "3" articles, the same list SuplementosToTable
                    // uses, so an inactive supplement shows the placeholder name.
                    GDS_Aux.Query = "SELECT * FROM tm_Articulos where Tipo = '3' and Estado = 'A' order by Nombre";
                    GDS_Aux.ActivateDataConnection(false);

                    // The table is emptied and refilled from the dialog's list. A duplicate code
                    // in the list throws on Rows.Add and is reported by the catch.
                    TTableSuplementos.Rows.Clear();
                    foreach (string ValorPropiedad in newvalue)
                    {
                        System.Data.DataRow DR = TTableSuplementos.NewRow();
                        DR.SetField<string>("Codigo", ValorPropiedad);

                        System.Data.DataRow DR_Aux = GDS_Aux.DatabaseTable.BindingSource.TheDataTable.Rows.Find(ValorPropiedad);
                        if (DR_Aux != null)
                            DR.SetField<string>("Nombre", DR_Aux.Field<string>("Nombre"));
                        else DR.SetField<string>("Nombre", "*** NO EXISTE ***");
                        
                        TTableSuplementos.Rows.Add(DR);
                    }
                    GetDataSourceFindById("suplementos").DatabaseTable.BindingSource.MustRefreshData();
                    GDS_Aux.CloseDataConnection();
                    GDS_Aux.Destroy();
                    GDS_Aux = null;
                }
                catch (Exception e)
                {
                    gsAbstractMessage Mensaje = new gsAbstractMessage(WindowParent);
                    Mensaje.Kind = pellaVo.gsMessage.MensajeKind.Error;
                    Mensaje.Message = e.Message;
                    Mensaje.StackTrace = e.StackTrace;
                    Mensaje.Run(WindowParent);
                }
            }
            return true;
        }
        //******************************************************************
        bool cAMP_SetValueButtonClick(object sender, int ButtonId, string newvalue)
        {
            // Only ButtonId 0 changes the value. The property row itself is the one that was
            // current when the dialog opened.
            if (ButtonId == 0)
            {
                gsGenericDataSource GDS_Aux = new gsGenericDataSource(WindowParent);
                GDS_Aux.ConnectionId = "main";
                GDS_Aux.Query = "SELECT * FROM t0_PropiedadesValores order by Codigo";
                GDS_Aux.ActivateDataConnection(false);
                // This looks up the pair (property code, chosen value) in the value table. A value
                // that is not found, including an empty one, clears both Valor and Valor_Nombre
                // below.
                System.Data.DataRow DR = GDS_Aux.DatabaseTable.BindingSource.TheDataTable.Rows.Find(new object[] { GetDataSourceFindById("propiedades").DatabaseTable.BindingSource.Current.Field<string>("Codigo"), newvalue });

                // BeginEdit and EndEdit wrap both SetField calls, so the row raises one change
                // only after both columns are set.
                GetDataSourceFindById("propiedades").DatabaseTable.BindingSource.Current.BeginEdit();
                if (DR != null)
                {
                    GetDataSourceFindById("propiedades").DatabaseTable.BindingSource.Current.SetField<string>("Valor", newvalue);
                    GetDataSourceFindById("propiedades").DatabaseTable.BindingSource.Current.SetField<string>("Valor_Nombre", DR.Field<string>("Nombre"));
                }
                else
                {
                    GetDataSourceFindById("propiedades").DatabaseTable.BindingSource.Current.SetField<string>("Valor", "");
                    GetDataSourceFindById("propiedades").DatabaseTable.BindingSource.Current.SetField<string>("Valor_Nombre", "");
                }
                GetDataSourceFindById("propiedades").DatabaseTable.BindingSource.Current.EndEdit();
                GetDataSourceFindById("propiedades").DatabaseTable.BindingSource.MustRefreshData();
                GDS_Aux.CloseDataConnection();
                GDS_Aux.Destroy();
                GDS_Aux = null;
            }
            return true;
        }
        //******************************************************************
        protected void CreateCustomTable()
        {
            // Each builder takes its data source's table, empties its rows, and adds columns only
            // when the table has none. Reopening the card therefore reuses the existing schema.
            CreateCustomTableTarifas();
            CreateCustomTablePropiedades();
            CreateCustomTableSuplementos();
            CreateCustomTableModificadores();
            CreateCustomTablePacks();
            CreateCustomTablePad();
        }
        //******************************************************************
        protected void CreateCustomTableTarifas()
        {
            try
            {
                // Rows are cleared on every call. The column check below makes the schema a
                // one-time setup for each table.
                TTable = GetDataSourceFindById("tarifas").DatabaseTable.BindingSource.TheDataTable;
                TTable.Rows.Clear();
                if (TTable.Columns.Count > 0)
                    return;
                TTable.Columns.Clear();

                System.Data.DataColumn DC = new System.Data.DataColumn();
                DC.Caption = gsLanguaje.GetLanguajeString("Codigo");
                DC.ColumnName = "Codigo";
                DC.AllowDBNull = true;
                // MappingType.Hidden affects only how the DataTable is written to XML; the editors
                // bind these columns by name.
                DC.ColumnMapping = System.Data.MappingType.Hidden;
                TTable.Columns.Add(DC);

                DC = new System.Data.DataColumn();
                DC.Caption = gsLanguaje.GetLanguajeString("Nombre");
                DC.ColumnName = "Nombre";
                DC.AllowDBNull = true;
                DC.ColumnMapping = System.Data.MappingType.Hidden;
                TTable.Columns.Add(DC);

                DC = new System.Data.DataColumn();
                DC.Caption = gsLanguaje.GetLanguajeString("Tipo Tarifa");
                DC.ColumnName = "TipoTarifa";
                DC.AllowDBNull = true;
                DC.ColumnMapping = System.Data.MappingType.Hidden;
                TTable.Columns.Add(DC);

                DC = new System.Data.DataColumn();
                DC.Caption = gsLanguaje.GetLanguajeString("Importe");
                DC.ColumnName = "Importe";
                DC.AllowDBNull = true;
                DC.ColumnMapping = System.Data.MappingType.Hidden;
                // Importe is the only typed column in this table; the other three default to
                // string. The Field<decimal> reads in TableToTarifas rely on this type.
                DC.DataType = System.Type.GetType("System.Decimal");
                TTable.Columns.Add(DC);
            }
            catch (Exception e)
            {
                gsAbstractMessage Mensaje = new gsAbstractMessage(WindowParent);
                Mensaje.Kind = pellaVo.gsMessage.MensajeKind.Error;
                Mensaje.Message = e.Message;
                Mensaje.StackTrace = e.StackTrace;
                Mensaje.Run(WindowParent);
            }
        }
        //******************************************************************
        protected void CreateCustomTablePropiedades()
        {
            try
            {
                TTablePropiedades = GetDataSourceFindById("propiedades").DatabaseTable.BindingSource.TheDataTable;
                TTablePropiedades.Rows.Clear();
                if (TTablePropiedades.Columns.Count > 0)
                    return;
                TTablePropiedades.Columns.Clear();
                
                System.Data.DataColumn DC = null;
                System.Data.DataColumn[] DCTable = new System.Data.DataColumn[1];

                DC = new System.Data.DataColumn();
                DC.Caption = gsLanguaje.GetLanguajeString("Codigo");
                DC.ColumnName = "Codigo";
                DC.AllowDBNull = false;
                // Codigo is non-null and unique and becomes the single-column primary key at the
                // end. That is what makes lookup by property code possible and rejects a second
                // row for the same property.
                DC.Unique = true;
                DC.ColumnMapping = System.Data.MappingType.Hidden;
                TTablePropiedades.Columns.Add(DC);
                DCTable[0] = DC;

                DC = new System.Data.DataColumn();
                DC.Caption = gsLanguaje.GetLanguajeString("Nombre");
                DC.ColumnName = "Nombre";
                DC.AllowDBNull = true;
                DC.ColumnMapping = System.Data.MappingType.Hidden;
                TTablePropiedades.Columns.Add(DC);

                DC = new System.Data.DataColumn();
                DC.Caption = gsLanguaje.GetLanguajeString("Valor");
                DC.ColumnName = "Valor";
                DC.AllowDBNull = true;
                DC.ColumnMapping = System.Data.MappingType.Hidden;
                TTablePropiedades.Columns.Add(DC);

                DC = new System.Data.DataColumn();
                DC.Caption = gsLanguaje.GetLanguajeString("Valor");
                DC.ColumnName = "Valor_Nombre";
                DC.AllowDBNull = true;
                DC.ColumnMapping = System.Data.MappingType.Hidden;
                TTablePropiedades.Columns.Add(DC);

                // The key is set after all columns are added; the row lookups elsewhere depend on
                // it.
                TTablePropiedades.PrimaryKey = DCTable;
            }
            catch (Exception e)
            {
                gsAbstractMessage Mensaje = new gsAbstractMessage(WindowParent);
                Mensaje.Kind = pellaVo.gsMessage.MensajeKind.Error;
                Mensaje.Message = e.Message;
                Mensaje.StackTrace = e.StackTrace;
                Mensaje.Run(WindowParent);
            }
        }
        //******************************************************************
        protected void CreateCustomTableSuplementos()
        {
            try
            {
                TTableSuplementos = GetDataSourceFindById("suplementos").DatabaseTable.BindingSource.TheDataTable;
                TTableSuplementos.Rows.Clear();
                if (TTableSuplementos.Columns.Count > 0)
                    return;
                TTableSuplementos.Columns.Clear();

                System.Data.DataColumn DC = null;
                System.Data.DataColumn[] DCTable = new System.Data.DataColumn[1];

                DC = new System.Data.DataColumn();
                DC.Caption = gsLanguaje.GetLanguajeString("Codigo");
                DC.ColumnName = "Codigo";
                DC.AllowDBNull = false;
                // A unique, non-null Codigo as primary key means a supplement code can be linked
                // to the article only once.
                DC.Unique = true;
                DC.ColumnMapping = System.Data.MappingType.Hidden;
                TTableSuplementos.Columns.Add(DC);
                DCTable[0] = DC;

                DC = new System.Data.DataColumn();
                DC.Caption = gsLanguaje.GetLanguajeString("Nombre");
                DC.ColumnName = "Nombre";
                DC.AllowDBNull = true;
                DC.ColumnMapping = System.Data.MappingType.Hidden;
                TTableSuplementos.Columns.Add(DC);

                TTableSuplementos.PrimaryKey = DCTable;
            }
            catch (Exception e)
            {
                gsAbstractMessage Mensaje = new gsAbstractMessage(WindowParent);
                Mensaje.Kind = pellaVo.gsMessage.MensajeKind.Error;
                Mensaje.Message = e.Message;
                Mensaje.StackTrace = e.StackTrace;
                Mensaje.Run(WindowParent);
            }
        }
        //******************************************************************
        protected void CreateCustomTableModificadores()
        {
            try
            {
                TTableModificadores = GetDataSourceFindById("modificadores").DatabaseTable.BindingSource.TheDataTable;
                TTableModificadores.Rows.Clear();
                if (TTableModificadores.Columns.Count > 0)
                    return;
                TTableModificadores.Columns.Clear();

                System.Data.DataColumn DC = null;
                System.Data.DataColumn[] DCTable = new System.Data.DataColumn[1];

                DC = new System.Data.DataColumn();
                DC.Caption = gsLanguaje.GetLanguajeString("Codigo");
                DC.ColumnName = "Codigo";
                DC.AllowDBNull = false;
                // As with supplements, the unique key allows each modifier code only once per
                // article.
                DC.Unique = true;
                DC.ColumnMapping = System.Data.MappingType.Hidden;
                TTableModificadores.Columns.Add(DC);
                DCTable[0] = DC;

                DC = new System.Data.DataColumn();
                DC.Caption = gsLanguaje.GetLanguajeString("Nombre");
                DC.ColumnName = "Nombre";
                DC.AllowDBNull = true;
                DC.ColumnMapping = System.Data.MappingType.Hidden;
                TTableModificadores.Columns.Add(DC);

                TTableModificadores.PrimaryKey = DCTable;
            }
            catch (Exception e)
            {
                gsAbstractMessage Mensaje = new gsAbstractMessage(WindowParent);
                Mensaje.Kind = pellaVo.gsMessage.MensajeKind.Error;
                Mensaje.Message = e.Message;
                Mensaje.StackTrace = e.StackTrace;
                Mensaje.Run(WindowParent);
            }
        }
        //******************************************************************
        protected void CreateCustomTablePacks()
        {
            try
            {
                TTablePacks = GetDataSourceFindById("packs").DatabaseTable.BindingSource.TheDataTable;
                TTablePacks.Rows.Clear();
                if (TTablePacks.Columns.Count > 0)
                    return;
                TTablePacks.Columns.Clear();

                System.Data.DataColumn DC = null;
                System.Data.DataColumn[] DCTable = new System.Data.DataColumn[3];

                DC = new System.Data.DataColumn();
                DC.Caption = gsLanguaje.GetLanguajeString("Codigo");
                DC.ColumnName = "Codigo";
                // Codigo is required but not unique, and this table gets no PrimaryKey, so
                // duplicate lines are accepted.
                DC.AllowDBNull = false;
                DC.ColumnMapping = System.Data.MappingType.Hidden;
                TTablePacks.Columns.Add(DC);
                DCTable[0] = DC;

                DC = new System.Data.DataColumn();
                DC.Caption = gsLanguaje.GetLanguajeString("Nombre");
                DC.ColumnName = "Nombre";
                DC.AllowDBNull = true;
                DC.ColumnMapping = System.Data.MappingType.Hidden;
                TTablePacks.Columns.Add(DC);
                DCTable[1] = DC;

                DC = new System.Data.DataColumn();
                DC.Caption = gsLanguaje.GetLanguajeString("Grupo");
                DC.ColumnName = "Grupo";
                DC.AllowDBNull = true;
                DC.ColumnMapping = System.Data.MappingType.Hidden;
                TTablePacks.Columns.Add(DC);
                DCTable[2] = DC;

                DC = new System.Data.DataColumn();
                DC.Caption = gsLanguaje.GetLanguajeString("Nombre Grupo");
                DC.ColumnName = "NombreGrupo";
                DC.AllowDBNull = true;
                DC.ColumnMapping = System.Data.MappingType.Hidden;
                TTablePacks.Columns.Add(DC);

                // Removing each handler before adding it keeps one subscription per handler, even
                // if this branch runs twice on the same table.
                TTablePacks.RowChanged -= new System.Data.DataRowChangeEventHandler(TTablePacks_RowChanged);
                TTablePacks.RowDeleted -= new System.Data.DataRowChangeEventHandler(TTablePacks_RowDeleted);

                TTablePacks.RowChanged += new System.Data.DataRowChangeEventHandler(TTablePacks_RowChanged);
                TTablePacks.RowDeleted += new System.Data.DataRowChangeEventHandler(TTablePacks_RowDeleted);
            }
            catch (Exception e)
            {
                gsAbstractMessage Mensaje = new gsAbstractMessage(WindowParent);
                Mensaje.Kind = pellaVo.gsMessage.MensajeKind.Error;
                Mensaje.Message = e.Message;
                Mensaje.StackTrace = e.StackTrace;
                Mensaje.Run(WindowParent);
            }
        }
        //******************************************************************
        protected void CreateCustomTablePad()
        {
            try
            {
                TTablePad = GetDataSourceFindById("pad").DatabaseTable.BindingSource.TheDataTable;
                TTablePad.Rows.Clear();
                if (TTablePad.Columns.Count > 0)
                    return;
                TTablePad.Columns.Clear();

                System.Data.DataColumn DC = new System.Data.DataColumn();
                DC.Caption = gsLanguaje.GetLanguajeString("Codigo");
                DC.ColumnName = "Codigo";
                // Codigo is nullable here. TableToPad does not read it and writes the article code
                // instead.
                DC.AllowDBNull = true;
                DC.ColumnMapping = System.Data.MappingType.Hidden;
                TTablePad.Columns.Add(DC);

                DC = new System.Data.DataColumn();
                DC.Caption = gsLanguaje.GetLanguajeString("Imagen");
                DC.ColumnName = "Imagen";
                DC.AllowDBNull = true;
                DC.ColumnMapping = System.Data.MappingType.Hidden;
                // Imagen is typed byte[], so Field<byte[]> and the pad image editor receive the
                // raw image bytes.
                DC.DataType = System.Type.GetType("System.Byte[]");
                TTablePad.Columns.Add(DC);

                DC = new System.Data.DataColumn();
                DC.Caption = gsLanguaje.GetLanguajeString("Info");
                DC.ColumnName = "Info";
                DC.AllowDBNull = true;
                DC.ColumnMapping = System.Data.MappingType.Hidden;
                // Info is a string column, bound to the multi-line DM_MEMO editor on the pad page.
                DC.DataType = System.Type.GetType("System.String");
                TTablePad.Columns.Add(DC);
            }
            catch (Exception e)
            {
                gsAbstractMessage Mensaje = new gsAbstractMessage(WindowParent);
                Mensaje.Kind = pellaVo.gsMessage.MensajeKind.Error;
                Mensaje.Message = e.Message;
                Mensaje.StackTrace = e.StackTrace;
                Mensaje.Run(WindowParent);
            }
        }
        //******************************************************************
        void TTablePacks_RowDeleted(object sender, System.Data.DataRowChangeEventArgs e)
        {
            // Deleting a line can empty the table, which unlocks Ed_TipoPack again.
            ActualizaTipoPack();
        }
        //******************************************************************
        void TTablePacks_RowChanged(object sender, System.Data.DataRowChangeEventArgs e)
        {
            // This handler is raised for adds and edits alike, including the Rows.Add calls in
            // PacksToTable during CreateFields.
            ActualizaTipoPack();
        }
        //******************************************************************
        void ActualizaTipoPack()
        {
            // Pack rows are loaded in CreateFields before Ed_TipoPack is added, so the editor or
            // its component can be absent. The update is skipped then, and ViewInitialized sets
            // the combo state later.
            if (GetDataViewFindById("articulos").EditorCollectionFindByName("Ed_TipoPack") == null ||
                GetDataViewFindById("articulos").EditorCollectionFindByName("Ed_TipoPack").ComponentReference == null)
                return;
            // The pack type stays locked while any pack line exists, because each line's
            // NombreGrupo was resolved under the current pack type.
            if (TTablePacks.Rows.Count > 0)
                ((gsAbstractEditComboBox)GetDataViewFindById("articulos").EditorCollectionFindByName("Ed_TipoPack").ComponentReference).Enabled = false;
            else ((gsAbstractEditComboBox)GetDataViewFindById("articulos").EditorCollectionFindByName("Ed_TipoPack").ComponentReference).Enabled = true;
        }
		//******************************************************************
        protected void TarifasToTable()
        {
            try
            {
                String CodigoArticulo = null;

                // With no current row, CodigoArticulo stays null and every rate gets Importe 0, as
                // on an insert card.
                if (GetDataSourceFindById("articulos").DatabaseTable.BindingSource.Current != null)
                {
                    CodigoArticulo = GetDataSourceFindById("articulos").DatabaseTable.BindingSource.Current.Field<string>("Codigo");
                    if (GetDataSourceFindById("articulos").DatabaseTable.BindingSource.Current.IsNull("PerteneceA") == false)
                        return; // Los pad's no grabo nada más
                }

                gsGenericDataSource GenVerTarifas = new gsGenericDataSource(WindowParent);
                GenVerTarifas.ConnectionId = "main";
                // Only active rates (Estado "A") are listed, ordered by their Tipo. TableToTarifas
                // touches only these rows, so stored prices for inactive rates are left as they
                // are.
                GenVerTarifas.Query = "SELECT * FROM tm_Tarifas where Estado = 'A' order by Tipo";
                GenVerTarifas.ActivateDataConnection(false);
                foreach (System.Data.DataRow DRTarifas in GenVerTarifas.DatabaseTable.BindingSource.TheDataTable.Rows)
                {
                    System.Data.DataRow DR;
                    if (CodigoArticulo != null && CardKind != gsEnum.CardKind.Insert)
                    {//Estamos modificando un artículo, por lo que consultamos el precio del artículo
                        // One query per active rate fetches this article's price for that rate.
                        gsGenericDataSource GDS_Aux = new gsGenericDataSource(WindowParent);
                        GDS_Aux.ConnectionId = "main";
                        GDS_Aux.Query = "select * from tm_TarifasArticulos where Codigo_Articulo = '" + gsCore.Normalize(CodigoArticulo) + "' and Codigo_Tarifa = '" + gsCore.Normalize(DRTarifas.Field<string>("Codigo") ?? "") + "'";
                        GDS_Aux.ActivateDataConnection(false);
                        DR = TTable.NewRow();
                        DR.SetField<string>("Codigo", DRTarifas.Field<string>("Codigo"));
                        DR.SetField<string>("Nombre", DRTarifas.Field<string>("Nombre"));
                        DR.SetField<string>("TipoTarifa", DRTarifas.Field<string>("Tipo"));
                        // A rate with no stored price shows 0. With three active rates and a
                        // stored 2.50 only for the second, the rows read 0, 2.50, 0; once saved,
                        // all three have a tm_TarifasArticulos row. A stored null Importe throws
                        // here and ends the loop in the catch.
                        if (GDS_Aux.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
                            DR.SetField<decimal>("Importe", GDS_Aux.DatabaseTable.BindingSource.TheDataTable.Rows[0].Field<decimal>("Importe"));
                        else DR.SetField<decimal>("Importe", 0);
                        TTable.Rows.Add(DR);

                        GDS_Aux.CloseDataConnection();
                        GDS_Aux.Destroy();
                        GDS_Aux = null;
                    }
                    else
                    {// Estamos creando el artículo nuevo, lo que pondremos valor a cero todos los importes
                        DR = TTable.NewRow();
                        DR.SetField<string>("Codigo", DRTarifas.Field<string>("Codigo"));
                        DR.SetField<string>("Nombre", DRTarifas.Field<string>("Nombre"));
                        DR.SetField<string>("TipoTarifa", DRTarifas.Field<string>("Tipo"));
                        DR.SetField<decimal>("Importe", 0);
                        TTable.Rows.Add(DR);
                    }
                }
                GenVerTarifas.CloseDataConnection();
                GenVerTarifas.Destroy();
                GenVerTarifas = null;
            }
            catch (Exception e)
            {
                gsAbstractMessage Mensaje = new gsAbstractMessage(WindowParent);
                Mensaje.Kind = pellaVo.gsMessage.MensajeKind.Error;
                Mensaje.Message = e.Message;
                Mensaje.StackTrace = e.StackTrace;
                Mensaje.Run(WindowParent);
            }
        }
        //******************************************************************
        protected bool TableToTarifas(string articulo)
        {
            bool Devolver;
            try
            {
                gsGenericDataSource GenVerTarifas = new gsGenericDataSource(WindowParent);
                GenVerTarifas.ConnectionId = "main";
                // The whole tm_TarifasArticulos table is loaded, not only this article's rows, so
                // Rows.Find can locate any (rate, article) pair.
                GenVerTarifas.Query = "select * from tm_TarifasArticulos";
                GenVerTarifas.ActivateDataConnection(false);

                foreach (System.Data.DataRow DRArticulos in TTable.Rows)
                {
                    // The Find key order is rate code, then article code, matching the loaded
                    // table's primary key by position.
                    System.Data.DataRow DR = GenVerTarifas.DatabaseTable.BindingSource.TheDataTable.Rows.Find(new object[]{ DRArticulos.Field<string>("Codigo"), articulo});
                    if (DR != null)
                    {
                        DR.BeginEdit();
                        DR.SetField<decimal>("Importe", DRArticulos.Field<decimal>("Importe"));
                        DR.EndEdit();
                    }
                    else
                    {
                        // Missing pairs become new rows, so every rate shown in the grid ends up
                        // with a stored row, even when its Importe is 0.
                        DR = GenVerTarifas.DatabaseTable.BindingSource.TheDataTable.NewRow();
                        DR.SetField<string>("Codigo_Tarifa", DRArticulos.Field<string>("Codigo"));
                        DR.SetField<string>("Codigo_Articulo", articulo);
                        DR.SetField<decimal>("Importe", DRArticulos.Field<decimal>("Importe"));
                        GenVerTarifas.DatabaseTable.BindingSource.TheDataTable.Rows.Add(DR);
                    }
                }
                // Changes are made on the loaded rows, and MustRefreshData is called before the
                // connection closes; the other writers in this class follow the same order.
                GenVerTarifas.DatabaseTable.BindingSource.MustRefreshData();
                GenVerTarifas.CloseDataConnection();
                GenVerTarifas.Destroy();
                GenVerTarifas = null;

                Devolver = true;
            }
            catch (Exception e)
            {
                gsAbstractMessage Mensaje = new gsAbstractMessage(WindowParent);
                Mensaje.Kind = pellaVo.gsMessage.MensajeKind.Error;
                Mensaje.Message = e.Message;
                Mensaje.StackTrace = e.StackTrace;
                Mensaje.Run(WindowParent);

                // False is returned only after the error has already been shown to the user.
                Devolver = false;
            }

            return Devolver;
        }
        //******************************************************************
        protected void PropiedadesToTable()
        {
            try
            {
                String CodigoArticulo = null;

                if (GetDataSourceFindById("articulos").DatabaseTable.BindingSource.Current != null)
                {
                    CodigoArticulo = GetDataSourceFindById("articulos").DatabaseTable.BindingSource.Current.Field<string>("Codigo");
                    if (GetDataSourceFindById("articulos").DatabaseTable.BindingSource.Current.IsNull("PerteneceA") == false)
                        return; // Los pad's no grabo nada más
                }

                gsGenericDataSource GenPropiedades = new gsGenericDataSource(WindowParent);
                GenPropiedades.ConnectionId = "main";
                // Every property in t0_Propiedades gets a row, ordered by name, whether or not the
                // article has a value for it.
                GenPropiedades.Query = "SELECT * FROM t0_Propiedades order by Nombre";
                GenPropiedades.ActivateDataConnection(false);

                gsGenericDataSource GDS_Aux2 = new gsGenericDataSource(WindowParent);
                GDS_Aux2.ConnectionId = "main";
                // All property values are loaded once and searched with a two-part key: property
                // code, then value code.
                GDS_Aux2.Query = "SELECT * FROM t0_PropiedadesValores order by Codigo";
                GDS_Aux2.ActivateDataConnection(false);

                foreach (System.Data.DataRow DRPropiedades in GenPropiedades.DatabaseTable.BindingSource.TheDataTable.Rows)
                {
                    System.Data.DataRow DRNuevo;

                    if (CodigoArticulo != null && CardKind != gsEnum.CardKind.Insert)
                    {//Estamos modificando un artículo, por lo que consultamos el valor de la propiedad
                        gsGenericDataSource GDS_Aux = new gsGenericDataSource(WindowParent);
                        GDS_Aux.ConnectionId = "main";
                        GDS_Aux.Query = "select * from tm_ArticulosPropiedades where Codigo_Articulo = '" + gsCore.Normalize(CodigoArticulo) + "' and Codigo_Propiedad = '" + gsCore.Normalize(DRPropiedades.Field<string>("Codigo") ?? "") + "'";
                        GDS_Aux.ActivateDataConnection(false);

                        DRNuevo = TTablePropiedades.NewRow();
                        DRNuevo.SetField<string>("Codigo", DRPropiedades.Field<string>("Codigo"));
                        DRNuevo.SetField<string>("Nombre", DRPropiedades.Field<string>("Nombre"));

                        if (GDS_Aux.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
                        {
                            // A stored value is kept only while its (property, value) pair still
                            // exists in t0_PropiedadesValores. If it has been removed there, both
                            // Valor and Valor_Nombre load as blank.
                            System.Data.DataRow DRValor = GDS_Aux2.DatabaseTable.BindingSource.TheDataTable.Rows.Find(new object[] { DRPropiedades.Field<string>("Codigo"), GDS_Aux.DatabaseTable.BindingSource.TheDataTable.Rows[0].Field<string>("Valor_Propiedad") });
                            if (DRValor != null)
                            {
                                DRNuevo.SetField<string>("Valor", GDS_Aux.DatabaseTable.BindingSource.TheDataTable.Rows[0].Field<string>("Valor_Propiedad"));
                                DRNuevo.SetField<string>("Valor_Nombre", DRValor.Field<string>("Nombre"));
                            }
                            else
                            {
                                DRNuevo.SetField<string>("Valor", "");
                                DRNuevo.SetField<string>("Valor_Nombre", "");
                            }
                        }
                        else
                        {
                            DRNuevo.SetField<string>("Valor", "");
                            DRNuevo.SetField<string>("Valor_Nombre", "");
                        }

                        TTablePropiedades.Rows.Add(DRNuevo);

                        GDS_Aux.CloseDataConnection();
                        GDS_Aux.Destroy();
                        GDS_Aux = null;
                    }
                    else
                    {// Estamos creando el artículo nuevo, lo que no pondremos valor a la propiedad
                        DRNuevo = TTablePropiedades.NewRow();
                        DRNuevo.SetField<string>("Codigo", DRPropiedades.Field<string>("Codigo"));
                        DRNuevo.SetField<string>("Nombre", DRPropiedades.Field<string>("Nombre"));
                        DRNuevo.SetField<string>("Valor", "");
                        DRNuevo.SetField<string>("Valor_Nombre", "");
                        TTablePropiedades.Rows.Add(DRNuevo);
                    }
                }
                // The grid's source is refreshed once, after all property rows have been added.
                GetDataSourceFindById("propiedades").DatabaseTable.BindingSource.MustRefreshData();
                GDS_Aux2.CloseDataConnection();
                GDS_Aux2.Destroy();
                GDS_Aux2 = null;
                GenPropiedades.CloseDataConnection();
                GenPropiedades.Destroy();
                GenPropiedades = null;
            }
            catch (Exception e)
            {
                gsAbstractMessage Mensaje = new gsAbstractMessage(WindowParent);
                Mensaje.Kind = pellaVo.gsMessage.MensajeKind.Error;
                Mensaje.Message = e.Message;
                Mensaje.StackTrace = e.StackTrace;
                Mensaje.Run(WindowParent);
            }
        }
        //******************************************************************
        protected bool TableToPropiedades(string articulo)
        {
            bool Devolver;
            try
            {
                gsGenericDataSource GenPropiedades = new gsGenericDataSource(WindowParent);
                GenPropiedades.ConnectionId = "main";
                // The whole table is loaded so Rows.Find can use the (article, property) key. Here
                // the article code comes first, the reverse of the rates table.
                GenPropiedades.Query = "select * from tm_ArticulosPropiedades";
                GenPropiedades.ActivateDataConnection(false);

                foreach (System.Data.DataRow DRPropiedades in TTablePropiedades.Rows)
                {
                    System.Data.DataRow DRNuevo = GenPropiedades.DatabaseTable.BindingSource.TheDataTable.Rows.Find(new object[] { articulo, DRPropiedades.Field<string>("Codigo") });
                    if (DRNuevo != null)
                    {
                        DRNuevo.BeginEdit();
                        // An empty Valor is saved as an empty string; the link row is not deleted.
                        DRNuevo.SetField<string>("Valor_Propiedad", DRPropiedades.Field<string>("Valor"));
                        DRNuevo.EndEdit();
                    }
                    else
                    {
                        DRNuevo = GenPropiedades.DatabaseTable.BindingSource.TheDataTable.NewRow();
                        DRNuevo.SetField<string>("Codigo_Propiedad", DRPropiedades.Field<string>("Codigo"));
                        DRNuevo.SetField<string>("Codigo_Articulo", articulo);
                        DRNuevo.SetField<string>("Valor_Propiedad", DRPropiedades.Field<string>("Valor"));
                        GenPropiedades.DatabaseTable.BindingSource.TheDataTable.Rows.Add(DRNuevo);
                    }
                }
                GenPropiedades.DatabaseTable.BindingSource.MustRefreshData();
                GenPropiedades.CloseDataConnection();
                GenPropiedades.Destroy();
                GenPropiedades = null;

                Devolver = true;
            }
            catch (Exception e)
            {
                gsAbstractMessage Mensaje = new gsAbstractMessage(WindowParent);
                Mensaje.Kind = pellaVo.gsMessage.MensajeKind.Error;
                Mensaje.Message = e.Message;
                Mensaje.StackTrace = e.StackTrace;
                Mensaje.Run(WindowParent);

                Devolver = false;
            }

            return Devolver;
        }
        //******************************************************************
        protected void SuplementosToTable()
        {
            try
            {
                String CodigoArticulo = null;

                if (GetDataSourceFindById("articulos").DatabaseTable.BindingSource.Current != null)
                {
                    CodigoArticulo = GetDataSourceFindById("articulos").DatabaseTable.BindingSource.Current.Field<string>("Codigo");
                    if (GetDataSourceFindById("articulos").DatabaseTable.BindingSource.Current.IsNull("PerteneceA") == false)
                        return; // Los pad's no grabo nada más
                }

                gsGenericDataSource GenArticulos = new gsGenericDataSource(WindowParent);
                GenArticulos.ConnectionId = "main";
                // Active Tipo "3" articles serve only as the name lookup; the linked codes
                // themselves come from tm_ArticulosSuplementos.
                GenArticulos.Query = "SELECT * FROM tm_Articulos where Tipo = '3' and Estado = 'A' order by Nombre";
                GenArticulos.ActivateDataConnection(false);

                gsGenericDataSource GDSAux = new gsGenericDataSource(WindowParent);
                GDSAux.ConnectionId = "main";
                // On an insert card, or with no current row, the code is null or empty, so the
                // query looks for links with an empty article code.
                GDSAux.Query = "select * from tm_ArticulosSuplementos where Codigo_Articulo = '" + gsCore.Normalize(CodigoArticulo ?? "") + "'";
                GDSAux.ActivateDataConnection(false);

                foreach (System.Data.DataRow DRSuplemento in GDSAux.DatabaseTable.BindingSource.TheDataTable.Rows)
                {
                    System.Data.DataRow DRNuevo = TTableSuplementos.NewRow();
                    DRNuevo.SetField<string>("Codigo", DRSuplemento.Field<string>("Codigo_Suplemento"));
                    // A linked code outside the active list, such as an inactive supplement, shows
                    // "*** NO EXISTE ***". It still stays in the table and is saved back by
                    // TableToSuplementos.
                    System.Data.DataRow DRSup = GenArticulos.DatabaseTable.BindingSource.TheDataTable.Rows.Find(DRSuplemento.Field<string>("Codigo_Suplemento"));
                    if (DRSup != null)
                        DRNuevo.SetField<string>("Nombre", DRSup.Field<string>("Nombre"));
                    else DRNuevo.SetField<string>("Nombre", "*** NO EXISTE ***");

                    TTableSuplementos.Rows.Add(DRNuevo);
                }
                GetDataSourceFindById("suplementos").DatabaseTable.BindingSource.MustRefreshData();
                GDSAux.CloseDataConnection();
                GDSAux.Destroy();
                GDSAux = null;
                GenArticulos.CloseDataConnection();
                GenArticulos.Destroy();
                GenArticulos = null;
            }
            catch (Exception e)
            {
                gsAbstractMessage Mensaje = new gsAbstractMessage(WindowParent);
                Mensaje.Kind = pellaVo.gsMessage.MensajeKind.Error;
                Mensaje.Message = e.Message;
                Mensaje.StackTrace = e.StackTrace;
                Mensaje.Run(WindowParent);
            }
        }
		//******************************************************************
        protected bool TableToSuplementos(string articulo)
        {
            bool Devolver;
            try
            {
                gsGenericDataSource GenSuplementos = new gsGenericDataSource(WindowParent);
                GenSuplementos.ConnectionId = "main";
                GenSuplementos.Query = "select * from tm_ArticulosSuplementos where Codigo_Articulo = '" + gsCore.Normalize(articulo) + "'";
                GenSuplementos.ActivateDataConnection(false);
                // Delete on a row loaded from the database only marks it deleted and leaves it in
                // Rows, so this loop ends only if MustRefreshData takes that row out of the
                // collection. The deletes must finish before the inserts, or the loop would remove
                // those too.
                while (GenSuplementos.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
                {
                    GenSuplementos.DatabaseTable.BindingSource.TheDataTable.Rows[0].Delete();
                    GenSuplementos.DatabaseTable.BindingSource.MustRefreshData();
                }

                // Every row of TTableSuplementos is inserted again, so the stored set becomes
                // exactly the grid's set; Nombre is not stored.
                foreach (System.Data.DataRow DRSuplementos in TTableSuplementos.Rows)
                {
                    System.Data.DataRow DRNuevo = GenSuplementos.DatabaseTable.BindingSource.TheDataTable.NewRow();
                    DRNuevo.SetField<string>("Codigo_Articulo", articulo);
                    DRNuevo.SetField<string>("Codigo_Suplemento", DRSuplementos.Field<string>("Codigo"));
                    GenSuplementos.DatabaseTable.BindingSource.TheDataTable.Rows.Add(DRNuevo);
                }
                GenSuplementos.DatabaseTable.BindingSource.MustRefreshData();
                GenSuplementos.CloseDataConnection();
                GenSuplementos.Destroy();
                GenSuplementos = null;

                Devolver = true;
            }
            catch (Exception e)
            {
                gsAbstractMessage Mensaje = new gsAbstractMessage(WindowParent);
                Mensaje.Kind = pellaVo.gsMessage.MensajeKind.Error;
                Mensaje.Message = e.Message;
                Mensaje.StackTrace = e.StackTrace;
                Mensaje.Run(WindowParent);

                Devolver = false;
            }

            return Devolver;
        }
        //******************************************************************
        protected void ModificadoresToTable()
        {
            try
            {
                String CodigoArticulo = null;

                if (GetDataSourceFindById("articulos").DatabaseTable.BindingSource.Current != null)
                {
                    CodigoArticulo = GetDataSourceFindById("articulos").DatabaseTable.BindingSource.Current.Field<string>("Codigo");
                    if (GetDataSourceFindById("articulos").DatabaseTable.BindingSource.Current.IsNull("PerteneceA") == false)
                        return; // Los pad's no grabo nada más
                }

                gsGenericDataSource GenModif = new gsGenericDataSource(WindowParent);
                GenModif.ConnectionId = "main";
                // All modifiers, with no Estado filter, are loaded to resolve names; a code
                // missing from t0_Modificadores shows the placeholder.
                GenModif.Query = "SELECT * FROM t0_Modificadores order by Nombre";
                GenModif.ActivateDataConnection(false);

                gsGenericDataSource GDSArtModif = new gsGenericDataSource(WindowParent);
                GDSArtModif.ConnectionId = "main";
                // With a null code the query uses an empty article code, so an insert card starts
                // with no modifier lines.
                GDSArtModif.Query = "select * from tm_ArticulosModificadores where Codigo_Articulo = '" + gsCore.Normalize(CodigoArticulo ?? "") + "'";
                GDSArtModif.ActivateDataConnection(false);

                foreach (System.Data.DataRow DRModificadores in GDSArtModif.DatabaseTable.BindingSource.TheDataTable.Rows)
                {
                    System.Data.DataRow DRNuevo = TTableModificadores.NewRow();
                    DRNuevo.SetField<string>("Codigo", DRModificadores.Field<string>("Codigo_Modificador"));
                    System.Data.DataRow DRMod = GenModif.DatabaseTable.BindingSource.TheDataTable.Rows.Find(DRModificadores.Field<string>("Codigo_Modificador"));
                    if (DRMod != null)
                        DRNuevo.SetField<string>("Nombre", DRMod.Field<string>("Nombre"));
                    else DRNuevo.SetField<string>("Nombre", "*** NO EXISTE ***");
                    TTableModificadores.Rows.Add(DRNuevo);
                }

                GetDataSourceFindById("modificadores").DatabaseTable.BindingSource.MustRefreshData();
                GDSArtModif.CloseDataConnection();
                GDSArtModif.Destroy();
                GDSArtModif = null;
                GenModif.CloseDataConnection();
                GenModif.Destroy();
                GenModif = null;
            }
            catch (Exception e)
            {
                gsAbstractMessage Mensaje = new gsAbstractMessage(WindowParent);
                Mensaje.Kind = pellaVo.gsMessage.MensajeKind.Error;
                Mensaje.Message = e.Message;
                Mensaje.StackTrace = e.StackTrace;
                Mensaje.Run(WindowParent);
            }
        }
        //******************************************************************
        protected bool TableToModificadores(string articulo)
        {
            bool Devolver;
            try
            {
                gsGenericDataSource GenModif = new gsGenericDataSource(WindowParent);
                GenModif.ConnectionId = "main";
                GenModif.Query = "select * from tm_ArticulosModificadores where Codigo_Articulo = '" + gsCore.Normalize(articulo) + "'";
                GenModif.ActivateDataConnection(false);
                // This is the same delete-all-then-insert pattern as TableToSuplementos: the loop
                // needs each deleted row to leave Rows, and it must end before any insert.
                while (GenModif.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
                {
                    GenModif.DatabaseTable.BindingSource.TheDataTable.Rows[0].Delete();
                    GenModif.DatabaseTable.BindingSource.MustRefreshData();
                }

                // The stored modifier set becomes exactly the rows of TTableModificadores; Nombre
                // is never stored.
                foreach (System.Data.DataRow DRModifi in TTableModificadores.Rows)
                {
                    System.Data.DataRow DRNuevo = GenModif.DatabaseTable.BindingSource.TheDataTable.NewRow();
                    DRNuevo.SetField<string>("Codigo_Articulo", articulo);
                    DRNuevo.SetField<string>("Codigo_Modificador", DRModifi.Field<string>("Codigo"));
                    GenModif.DatabaseTable.BindingSource.TheDataTable.Rows.Add(DRNuevo);
                }
                GenModif.DatabaseTable.BindingSource.MustRefreshData();
                GenModif.CloseDataConnection();
                GenModif.Destroy();
                GenModif = null;

                Devolver = true;
            }
            catch (Exception e)
            {
                gsAbstractMessage Mensaje = new gsAbstractMessage(WindowParent);
                Mensaje.Kind = pellaVo.gsMessage.MensajeKind.Error;
                Mensaje.Message = e.Message;
                Mensaje.StackTrace = e.StackTrace;
                Mensaje.Run(WindowParent);

                Devolver = false;
            }

            return Devolver;
        }
        //******************************************************************
        protected void PacksToTable()
        {
            try
            {
                String CodigoArticulo = null;

                if (GetDataSourceFindById("articulos").DatabaseTable.BindingSource.Current != null)
                {
                    CodigoArticulo = GetDataSourceFindById("articulos").DatabaseTable.BindingSource.Current.Field<string>("Codigo");
                    if (GetDataSourceFindById("articulos").DatabaseTable.BindingSource.Current.IsNull("PerteneceA") == false)
                        return; // Los pad's no grabo nada más
                }

                gsGenericDataSource GenArticulos = new gsGenericDataSource(WindowParent);
                GenArticulos.ConnectionId = "main";
                // Product names are resolved from active Tipo "1" articles only, so a line for an
                // inactive product shows the placeholder name.
                GenArticulos.Query = "SELECT * FROM tm_Articulos where Tipo = '1' and Estado = 'A' order by Nombre";
                GenArticulos.ActivateDataConnection(false);

                gsGenericDataSource GDSAux = new gsGenericDataSource(WindowParent);
                GDSAux.ConnectionId = "main";
                GDSAux.Query = "select * from tm_ArticulosPacks where Codigo_Articulo = '" + gsCore.Normalize(CodigoArticulo ?? "") + "'";
                GDSAux.ActivateDataConnection(false);

                gsGenericDataSource GDSAux2 = new gsGenericDataSource(WindowParent);
                // Errors while reading pack lines are reported but the card still opens; lines
                // read before the error stay in the grid.
                try
                {
                    GDSAux2.ConnectionId = "main";
                    // Group names are looked up under the article's current TipoPack. With no
                    // current article row this throws, the inner catch reports it, and the grid
                    // stays empty.
                    GDSAux2.Query = "select * from t0_PacksValores where Codigo_Pack = '" + gsCore.Normalize(GetDataSourceFindById("articulos").DatabaseTable.BindingSource.Current.Field<string>("TipoPack") ?? "") + "'";
                    GDSAux2.ActivateDataConnection(false);

                    foreach (System.Data.DataRow DRPacks in GDSAux.DatabaseTable.BindingSource.TheDataTable.Rows)
                    {
                        System.Data.DataRow DRNuevo = TTablePacks.NewRow();
                        // Codigo_Pack holds the product code, and Grupo keeps its stored code
                        // whatever its name resolves to.
                        DRNuevo.SetField<string>("Codigo", DRPacks.Field<string>("Codigo_Pack"));
                        System.Data.DataRow DRPack = GenArticulos.DatabaseTable.BindingSource.TheDataTable.Rows.Find(DRPacks.Field<string>("Codigo_Pack"));
                        if (DRPack != null)
                            DRNuevo.SetField<string>("Nombre", DRPack.Field<string>("Nombre"));
                        else DRNuevo.SetField<string>("Nombre", "*** NO EXISTE ***");

                        DRNuevo.SetField<string>("Grupo", DRPacks.Field<string>("Grupo"));

                        // The two-value Find matches the group table's key by position: pack type
                        // first, then group code.
                        System.Data.DataRow TTT = GDSAux2.DatabaseTable.BindingSource.TheDataTable.Rows.Find(new object[] { GetDataSourceFindById("articulos").DatabaseTable.BindingSource.Current.Field<string>("TipoPack"), DRPacks.Field<string>("Grupo") });
                        if (TTT != null)
                            DRNuevo.SetField<string>("NombreGrupo", TTT.Field<string>("Nombre"));
                        else DRNuevo.SetField<string>("NombreGrupo", "*** NO EXISTE ***");

                        TTablePacks.Rows.Add(DRNuevo);
                    }
                }
                catch (Exception ex)
                {
                    gsAbstractMessage Mensaje = new gsAbstractMessage(WindowParent);
                    Mensaje.Kind = pellaVo.gsMessage.MensajeKind.Error;
                    Mensaje.Message = ex.Message;
                    Mensaje.StackTrace = ex.StackTrace;
                    Mensaje.Run(WindowParent);
                }
                // This cleanup runs after the inner catch, whether or not the lines loaded.
                GetDataSourceFindById("packs").DatabaseTable.BindingSource.MustRefreshData();
                GDSAux2.CloseDataConnection();
                GDSAux2.Destroy();
                GDSAux2 = null;
                GDSAux.CloseDataConnection();
                GDSAux.Destroy();
                GDSAux = null;
                GenArticulos.CloseDataConnection();
                GenArticulos.Destroy();
                GenArticulos = null;
            }
            catch (Exception e)
            {
                gsAbstractMessage Mensaje = new gsAbstractMessage(WindowParent);
                Mensaje.Kind = pellaVo.gsMessage.MensajeKind.Error;
                Mensaje.Message = e.Message;
                Mensaje.StackTrace = e.StackTrace;
                Mensaje.Run(WindowParent);
            }
        }
        //******************************************************************
        protected bool TableToPacks(string articulo)
        {
            bool Devolver;
            try
            {
                gsGenericDataSource GenPacks = new gsGenericDataSource(WindowParent);
                GenPacks.ConnectionId = "main";
                GenPacks.Query = "select * from tm_ArticulosPacks where Codigo_Articulo = '" + gsCore.Normalize(articulo) + "'";
                GenPacks.ActivateDataConnection(false);
                // The article's stored pack lines are deleted first, with the same requirement as
                // the other delete loops: each deleted row must leave Rows for the loop to end.
                while (GenPacks.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
                {
                    GenPacks.DatabaseTable.BindingSource.TheDataTable.Rows[0].Delete();
                    GenPacks.DatabaseTable.BindingSource.MustRefreshData();
                }

                // Each line is stored as (article, product code, group code). Nombre and
                // NombreGrupo are not stored and are rebuilt on the next load.
                foreach (System.Data.DataRow DRPacks in TTablePacks.Rows)
                {
                    System.Data.DataRow DRNuevo = GenPacks.DatabaseTable.BindingSource.TheDataTable.NewRow();
                    DRNuevo.SetField<string>("Codigo_Articulo", articulo);
                    DRNuevo.SetField<string>("Codigo_Pack", DRPacks.Field<string>("Codigo"));
                    DRNuevo.SetField<string>("Grupo", DRPacks.Field<string>("Grupo"));
                    GenPacks.DatabaseTable.BindingSource.TheDataTable.Rows.Add(DRNuevo);
                }
                GenPacks.DatabaseTable.BindingSource.MustRefreshData();
                GenPacks.CloseDataConnection();
                GenPacks.Destroy();
                GenPacks = null;

                Devolver = true;
            }
            catch (Exception e)
            {
                gsAbstractMessage Mensaje = new gsAbstractMessage(WindowParent);
                Mensaje.Kind = pellaVo.gsMessage.MensajeKind.Error;
                Mensaje.Message = e.Message;
                Mensaje.StackTrace = e.StackTrace;
                Mensaje.Run(WindowParent);
                Devolver = false;
            }
            return Devolver;
        }
		//******************************************************************
        protected void PadToTable()
        {
            try
            {
                String CodigoArticulo = null;

                if (GetDataSourceFindById("articulos").DatabaseTable.BindingSource.Current != null)
                {
                    CodigoArticulo = GetDataSourceFindById("articulos").DatabaseTable.BindingSource.Current.Field<string>("Codigo");
                    if (GetDataSourceFindById("articulos").DatabaseTable.BindingSource.Current.IsNull("PerteneceA") == false)
                        return; // Los pad's no grabo nada más
                }

                gsGenericDataSource GenPad = new gsGenericDataSource(WindowParent);
                GenPad.ConnectionId = "main";
                // Pad rows are looked up by the article code in their Codigo column, using an
                // empty code when the article has none.
                GenPad.Query = "select * from tm_ArticulosPad where Codigo = '" + gsCore.Normalize(CodigoArticulo ?? "") + "'";
                GenPad.ActivateDataConnection(false);

                foreach (System.Data.DataRow DRPad in GenPad.DatabaseTable.BindingSource.TheDataTable.Rows)
                {
                    System.Data.DataRow DRNuevo = TTablePad.NewRow();
                    DRNuevo.SetField<string>("Codigo", DRPad.Field<string>("Codigo"));
                    DRNuevo.SetField<byte[]>("Imagen", DRPad.Field<byte[]>("Imagen"));
                    DRNuevo.SetField<string>("Info", DRPad.Field<string>("Info"));
                    TTablePad.Rows.Add(DRNuevo);
                }
                GetDataSourceFindById("pad").DatabaseTable.BindingSource.MustRefreshData();
                // With no stored pad row, an empty one is added through AddNew so the pad editors
                // have a current row; otherwise the first row becomes current.
                if (TTablePad.Rows.Count <= 0)
                    GetDataSourceFindById("pad").DatabaseTable.BindingSource.AddNew();
                else GetDataSourceFindById("pad").DatabaseTable.BindingSource.Position = 0;
                GenPad.CloseDataConnection();
                GenPad.Destroy();
                GenPad = null;
            }
            catch (Exception e)
            {
                gsAbstractMessage Mensaje = new gsAbstractMessage(WindowParent);
                Mensaje.Kind = pellaVo.gsMessage.MensajeKind.Error;
                Mensaje.Message = e.Message;
                Mensaje.StackTrace = e.StackTrace;
                Mensaje.Run(WindowParent);
            }
        }
		//******************************************************************
        protected bool TableToPad(string articulo)
        {
            bool Devolver;
            try
            {
                gsGenericDataSource GenPad = new gsGenericDataSource(WindowParent);
                GenPad.ConnectionId = "main";
                GenPad.Query = "select * from tm_ArticulosPad where Codigo = '" + gsCore.Normalize(articulo)+ "'";
                GenPad.ActivateDataConnection(false);
                // Existing pad rows for the article are deleted before any insert, relying on each
                // deleted row leaving Rows as in the other writers.
                while (GenPad.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
                {
                    GenPad.DatabaseTable.BindingSource.TheDataTable.Rows[0].Delete();
                    GenPad.DatabaseTable.BindingSource.MustRefreshData();
                }

                // Every row of TTablePad is written under the article code passed in, whatever its
                // own Codigo holds.
                foreach (System.Data.DataRow DRPad in TTablePad.Rows)
                {
                    System.Data.DataRow DRNuevo = GenPad.DatabaseTable.BindingSource.TheDataTable.NewRow();
                    DRNuevo.SetField<string>("Codigo", articulo);
                    DRNuevo.SetField<byte[]>("Imagen", DRPad.Field<byte[]>("Imagen"));
                    DRNuevo.SetField<string>("Info", DRPad.Field<string>("Info"));
                    GenPad.DatabaseTable.BindingSource.TheDataTable.Rows.Add(DRNuevo);
                }
                GenPad.DatabaseTable.BindingSource.MustRefreshData();
                GenPad.CloseDataConnection();
                GenPad.Destroy();
                GenPad = null;

                Devolver = true;
            }
            catch (Exception e)
            {
                gsAbstractMessage Mensaje = new gsAbstractMessage(WindowParent);
                Mensaje.Kind = pellaVo.gsMessage.MensajeKind.Error;
                Mensaje.Message = e.Message;
                Mensaje.StackTrace = e.StackTrace;
                Mensaje.Run(WindowParent);

                // False is returned only after the error message has been shown; OnAfterPost does
                // not stop on it.
                Devolver = false;
            }
            return Devolver;
        }
		//******************************************************************
        private delegate void AsyncDataReceivedDefinition(string cadena);
	}
}
