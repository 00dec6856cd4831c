/*
 * Defines four data cards on the gsGenericData base, each of which lays out its editors in
 * CreateFields. A diner-count prompt reports its accept and cancel buttons through an event
 * instead of writing to a data field. The zone and post cards bind their editors to fields of the
 * "main" and "puestos" data sources. A post-generation card reads a count and appends that many
 * rows to the "puestos" table for the current row of "main". Three of the cards use button 2 to
 * show or hide the shared virtual keyboard.
 */
using System;
using System.Data;
using System.Data.Common;

using static pellaVo.gsEnum;
using pellaVo;

using pellaVo.Data;

using pellaVo.Persistence;

using pellaVo.Abstract;



namespace EVTEREL
{
	/// <summary>
	/// Prompt card whose only editor has no bound field, so its text is read with GetCurrentValue
	/// and passed on to whoever subscribes to NumeroComensalesButtonClick.
	/// </summary>
	public class cVenta_NumeroComensales : pellaVo.Data.gsGenericData
	{
		public string WhereCondition;
        /// <summary>
        /// The handler's bool result is returned by OnNumeroComensalesButtonClick; the button
        /// handler below does not look at it.
        /// </summary>
        public delegate bool NumeroComensalesButtonClickHandler(object sender, int ButtonId, string newvalue);
        public event NumeroComensalesButtonClickHandler NumeroComensalesButtonClick;

		private gsEditor jADFamilias;

		public cVenta_NumeroComensales(object theParent)
		: base(null)
		{

			WindowParent = theParent;

			gsGenericDataKind = gsGenericDataKindEnum.Grid;

			HelpCaption = "";
			HelpMessage = "";

			CardHeight = 240;
			CardWidth = 420;
		}


		///<summary>
		///Generacion dinámica de la estructura de campos del objeto de datos.
		///</summary>
		protected override void CreateFields()
		{
			base.CreateFields();

			// The field argument is null, so the typed value stays in the editor rather than in a
			// data source.
			EditorAdd("main", EditorKindEnum.Edit, "Ed_Referencia", null, 20, 80, 240, 50, gsLanguaje.GetLanguajeString("Número de Comensales"),  null,"DM_NUMERIC_0DEC");

		}

        protected bool OnNumeroComensalesButtonClick(int ButtonId, string newvalue)
        {
            // With no subscriber the event is not raised and the result is false.
            return (NumeroComensalesButtonClick != null) ? NumeroComensalesButtonClick(this, ButtonId, newvalue) : false;
        }

		protected override void ViewInitialized()
		{
			base.ViewInitialized();

			// Puts focus in the edit box once the view exists; the cast requires that the editor's
			// component is a gsAbstractEditText.
			TheCard.ForceFocus((GetDataViewFindById("main").EditorCollectionFindByName("Ed_Referencia").ComponentReference as gsAbstractEditText).GetVisualObject());
		}

		/// <summary>
		/// Button 0 accepts, 1 cancels and 2 toggles the keyboard; accept returns false, keeping
		/// the result negative, when the input is empty or handling it throws.
		/// </summary>
		protected override bool TheCard_OnButtonClick(object sender, int ButtonId)
		{
            string buffer;

			switch (ButtonId)
			{
				case 0:
                    gsEditor edt = GetDataViewFindById("main").EditorCollectionFindByName("Ed_Referencia");

                    // The text is passed on as a string, not parsed here; an exception thrown by a
                    // subscriber lands in the catch and shows the "value not correct" message.
                    if ((string)edt.GetCurrentValue() != "")
                    {
                        try
                        {
                            buffer = (string)edt.GetCurrentValue();
                            OnNumeroComensalesButtonClick(0, buffer);
                            return true;
                        }
                        catch
                        {
                            new gsAbstractMessage(WindowParent) {Kind=pellaVo.gsMessage.MensajeKind.Information,
                                Message=gsLanguaje.GetLanguajeString("El valor introducido no es correcto."),
                                StackTrace=""}.Run(WindowParent);
                            return false;
                        }
                    }
                    else
                    {
                        new gsAbstractMessage(WindowParent)
                        {
                            Kind = pellaVo.gsMessage.MensajeKind.Information,
                            Message = gsLanguaje.GetLanguajeString("No ha introducido ningún valor."),
                            StackTrace = ""
                        }.Run(WindowParent);
                        return false;
                    }

				case 1:
                    // Cancel raises the same event with id 1 and an empty value so that
                    // subscribers can tell it apart from accept.
                    OnNumeroComensalesButtonClick(1, "");
					return true;

				case 2:
					// gsaVK is shared, so this toggles the same keyboard for every card.
					if (gsAbstractCommon.gsaVK.Visible)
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





	/// <summary>
	/// Edit card for a zone: code, name and a tariff combo, all bound to fields of the "main" data
	/// source.
	/// </summary>
	public class cZonas_Card : pellaVo.Data.gsGenericData
	{
		public string WhereCondition;

		public cZonas_Card(object theParent)
		: base(null)
		{
			WindowParent = theParent;

			gsGenericDataKind = gsGenericDataKindEnum.Grid;

			HelpCaption = "";
			HelpMessage = "";

			CardHeight = 300;
			CardWidth = 620;
		}




		///<summary>
		///Generacion dinámica de la estructura de campos del objeto de datos.
		///</summary>
		protected override void CreateFields()
		{
			base.CreateFields();

			EditorAdd("main", EditorKindEnum.Edit, "Ed_Codigo", null, 20, 80, 100, gsLanguaje.GetLanguajeString("Código"), GetDataSourceFindById("main").FieldCollectionFindByName("Codigo"),"DM_CODIGO_20");
			EditorAdd("main", EditorKindEnum.Edit, "Ed_Nombre", null, 20, 140, 350, gsLanguaje.GetLanguajeString("Nombre"), GetDataSourceFindById("main").FieldCollectionFindByName("Nombre"),"DM_NOMBRE_60");
			EditorAdd("main", EditorKindEnum.ComboBox, "Ed_Tarifa", null, 420, 140, 155, gsLanguaje.GetLanguajeString("Tarifa"), GetDataSourceFindById("main").FieldCollectionFindByName("Tarifa"),"DM_TARIFAS_VENTA");

		}
	}




	/// <summary>
	/// Edit card for a post, bound to the "puestos" data source; the zone combo writes to the
	/// Zona_Codigo field.
	/// </summary>
	public class cPuestos_Card : pellaVo.Data.gsGenericData
	{
		public string WhereCondition;

		public cPuestos_Card(object theParent)
		: base(null)
		{
			WindowParent = theParent;

			gsGenericDataKind = gsGenericDataKindEnum.Grid;

			HelpCaption = "";
			HelpMessage = "";

			CardHeight = 430;
			CardWidth = 620;
		}




		///<summary>
		///Generacion dinámica de la estructura de campos del objeto de datos.
		///</summary>
		protected override void CreateFields()
		{
			base.CreateFields();

			EditorAdd("puestos", EditorKindEnum.Edit, "Ed_Codigo", null, 20, 80, 100, gsLanguaje.GetLanguajeString("Código"), GetDataSourceFindById("puestos").FieldCollectionFindByName("Codigo"),"DM_CODIGO_20");
			EditorAdd("puestos", EditorKindEnum.Edit, "Ed_Nombre", null, 20, 140, 350, gsLanguaje.GetLanguajeString("Nombre"), GetDataSourceFindById("puestos").FieldCollectionFindByName("Nombre"),"DM_NOMBRE_60");
			EditorAdd("puestos", EditorKindEnum.ComboBox, "Ed_Tipo", null, 20, 200, 125, gsLanguaje.GetLanguajeString("Tipo"), GetDataSourceFindById("puestos").FieldCollectionFindByName("Tipo"),"DM_TIPO_PUESTO");
			EditorAdd("puestos", EditorKindEnum.ComboBox, "Ed_Zona", null, 220, 200, 125, gsLanguaje.GetLanguajeString("Zona"), GetDataSourceFindById("puestos").FieldCollectionFindByName("Zona_Codigo"),"DM_ZONAS");
			
			EditorAdd("puestos", EditorKindEnum.Edit, "Ed_comensales", null, 20, 260, 125, gsLanguaje.GetLanguajeString("Nº Comensales"), GetDataSourceFindById("puestos").FieldCollectionFindByName("NumComensales"), "DM_NUMERIC_0DEC");
			// The Switch takes an extra argument after the width, like the Label and Edit calls
			// that pass a height.
			EditorAdd("puestos", EditorKindEnum.Switch, "Ed_Agrupable", null, 220, 274, 130, 40, gsLanguaje.GetLanguajeString("Agrupable"), GetDataSourceFindById("puestos").FieldCollectionFindByName("Agrupable"), "DM_AGRUPABLE");

		}
	}



	/// <summary>
	/// Card that asks for a number of posts and creates them for the zone that is current in
	/// "main".
	/// </summary>
	public class cPuestos_CardGenera : pellaVo.Data.gsGenericData
	{
		public string WhereCondition;
		private gsEditor jADFamilias;

		public cPuestos_CardGenera(object theParent)
		: base(null)
		{
			WindowParent = theParent;

			gsGenericDataKind = gsGenericDataKindEnum.Grid;

			HelpCaption = "";
			HelpMessage = "";

			CardHeight = 430;
			CardWidth = 400;
		}




		///<summary>
		///Generacion dinámica de la estructura de campos del objeto de datos.
		///</summary>
		protected override void CreateFields()
		{
			base.CreateFields();
            
			// The label text comes from the help strings, not from the language strings.
			EditorAdd("main", EditorKindEnum.Label, "Ed_Label", null, 20, 80, 340, 100, gsLanguaje.GetHelpString("INFOGENERARPUESTOS"), null, null);
            EditorAdd("main", EditorKindEnum.Edit, "Ed_Referencia", null, 20, 220, 160, 50, gsLanguaje.GetLanguajeString("Número de Puestos"), null,"DM_NUMERIC_0DEC");

		}

		/// <summary>
		/// Button 0 generates, 1 closes without doing anything and 2 toggles the keyboard.
		/// </summary>
		protected override bool TheCard_OnButtonClick(object sender, int ButtonId)
		{
			gsEditor edt;
            decimal newvalue;

			switch (ButtonId)
			{
				case 0:
					edt = GetDataViewFindById("main").EditorCollectionFindByName("Ed_Referencia");

					if ((string)edt.GetCurrentValue() != "")
					{
                        // Convert.ToDecimal is called outside any try, so only the empty-text case
                        // is handled before conversion.
                        newvalue = Convert.ToDecimal((string)edt.GetCurrentValue());
						
						if (!ProcesaGeneracionPuestos(newvalue))
						{
							new gsAbstractMessage(WindowParent) { Kind = pellaVo.gsMessage.MensajeKind.Information, Message = gsLanguaje.GetLanguajeString("Se ha producido un fallo al intentar crear los puestos."), StackTrace = "" }.Run(WindowParent);
							// Both failure and success return true; only the message shown
							// differs.
							return true;
						}
						else
						{
							new gsAbstractMessage(WindowParent) { Kind = pellaVo.gsMessage.MensajeKind.Information, Message = gsLanguaje.GetLanguajeString("Los puestos se han creado correctamente."), StackTrace = "" }.Run(WindowParent);
							return true;
						}
					}
					else
					{
                        new gsAbstractMessage(WindowParent) { Kind = pellaVo.gsMessage.MensajeKind.Information, Message = gsLanguaje.GetLanguajeString("Introduzca el número de puestos a crear."), StackTrace = "" }.Run(WindowParent);
						return false;
					}

				case 1:
					return true;

				case 2:
					if (gsAbstractCommon.gsaVK.Visible)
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

		/// <summary>
		/// Appends value rows to the "puestos" table, numbering codes from 1 and skipping codes the
		/// zone already has; any exception makes it return false, and rows added before the
		/// exception stay in the table.
		/// </summary>
		protected bool ProcesaGeneracionPuestos(decimal value)
		{
            int i;
			gsGenericDataSource dsrc;
			string buffer;
            DataRow aux;
			int index=1;
            string zona;
			
			try
			{
				dsrc= GetDataSourceFindById("puestos");

				buffer = "";
				index = 1;
				// With no current zone the loop is skipped, yet the reload still runs and the
				// result is true.
				if (GetDataSourceFindById("main").DatabaseTable.BindingSource.Current != null)
				{
                    zona = GetDataSourceFindById("main").DatabaseTable.BindingSource.Current.Field<string>("Codigo");

                    // Convert.ToInt32 rounds half to even, so 2.5 gives 2 posts and 3.5 gives 4;
                    // zero or a negative value gives none.
                    for (i = 0; i < Convert.ToInt32(value); i++)
					{
                        // buffer is empty at this point, so it becomes just the current index.
                        buffer = buffer + index.ToString();
						// Find with two values requires a two-column primary key ordered as zone
						// then code.
						aux=dsrc.DatabaseTable.BindingSource.TheDataTable.Rows.Find(new object[]{zona, buffer});
                        // Example: existing codes 1, 2, 4 and value 3 give 3, 5, 6. index is not
                        // advanced after an add, so the next pass finds the row it just added and
                        // moves past it.
                        while (aux != null)
                        {
                            index++;
                            buffer = index.ToString();
                            aux = dsrc.DatabaseTable.BindingSource.TheDataTable.Rows.Find(new object[] { zona, buffer });
                        }
                        

                        // New posts get their code as their name, type PTO, groupable S and two
                        // diners.
                        DataRow row = dsrc.DatabaseTable.BindingSource.TheDataTable.NewRow();
                        row.SetField<string>("Zona_Codigo", zona);
                        row.SetField<string>("Codigo", buffer);
                        row.SetField<string>("Nombre", buffer);
                        row.SetField<string>("Tipo", "PTO");
                        row.SetField<string>("Agrupable", "S");
                        row.SetField<int>("NumComensales", 2);
                    
						// A row that breaks a table constraint throws here and ends the method
						// through the catch.
						dsrc.DatabaseTable.BindingSource.TheDataTable.Rows.Add(row);
						buffer = "";
                        
					}
				}

                dsrc.DatabaseTable.BindingSource.MustRefreshData();
                dsrc.DatabaseTable.BindingSource.ReloadData();
				return true;
			}
			catch
			{
				return false;
			}
		}


		
	}
}
