/*
 * Shows a wizard step that asks whether articles use modifiers, as two buttons of which only one
 * can be picked, and stores the answer in cCore.MODIFICADORESSINO as "S" or "N". The constructor
 * puts an assistant page into the given canvas. CreateLayout then builds the label and the grid,
 * adds both buttons and preselects the stored value. CanClose writes the choice back only when it
 * differs from the value last loaded or saved, which ValorAnterior tracks, and it refuses to close
 * while nothing is selected.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using pellaVo;
using pellaVo.Data;
using pellaVo.Abstract;
using pellaVo.Persistence;
using static pellaVo.gsEnum;
using pellaVo.WPF;

namespace EVTEREL
{
	public class cModificadoresSINO : gsGenericData
	{
		protected pAsistentePage pAP;
		protected gsAbstractEditGridView eGV;
		protected gsAbstractEditLabel aEL;
		/// <summary>
		/// Last code loaded or saved. Empty means no stored value matched, so CanClose then saves
		/// whatever is chosen.
		/// </summary>
		protected string ValorAnterior = "";

		/// <summary>
		/// theParent must be a Canvas, because it is cast twice. Its existing children are cleared,
		/// so the page replaces whatever was shown there.
		/// </summary>
		public cModificadoresSINO(object theParent) : base(null)
		{
			pAP = new pAsistentePage();
			pAP.BeginInit();
			pAP.Caption = gsLanguaje.GetLanguajeString("¿Trabaja con Modificadores por Artículo?");
			pAP.FrameOwner = (Canvas)theParent;
			pAP.EndInit();

			// Controls created later use this.Parent, so they end up inside the page's content
			// canvas.
			this.Parent = pAP._ContentCanvas;

			((Canvas)theParent).Children.Clear();
			((Canvas)theParent).Children.Add(pAP);

			gsGenericDataKind = gsGenericDataKindEnum.Grid;
			this.HelpCaption = "Ayuda - MODIFICADORES SI/NO";
			this.HelpMessage = "HELPMODIFICADORESSINO";
		}

		public override bool? CreateLayout(string id)
		{
			CreateComponents();
			// Freeze brackets the adding of the buttons and the setting of their selection.
			// LoadSelection must run after CreateValores because it walks the items just added.
			this.eGV.Freeze();
			CreateValores();
			LoadSelection();
				
			this.eGV.UnFreeze();

			return true;
		}

		protected void CreateComponents()
		{
			//Caja pregunta
			aEL = new gsAbstractEditLabel(this.Parent);
			this.aEL.ElementBackground = new SolidColorBrush(Colors.Transparent);
			this.aEL.ElementBorderBrush = new SolidColorBrush(Colors.Transparent);
			this.aEL.Top = 70.0;
			this.aEL.Left = 212.0;
			this.aEL.Width = 600.0;
			this.aEL.Height = 90.0;
			this.aEL.Parent = this.Parent;
			this.aEL.Caption = gsLanguaje.GetHelpString("INFOMODIFICADORESSINO");
			this.aEL.CreateComponent();

			
			//GridView
			this.eGV  = new gsAbstractEditGridView(this.Parent);
			this.eGV.ButtonsGridMode = ButtonsGridModeEnum.SelectionONE;
			this.eGV.GridScrollerBarMode = gsGridViewScrollerBarModeEnum.LitleH;
			this.eGV.Top = 220.0;
			this.eGV.Left = 212.0;
			this.eGV.Width = 600.0;
			this.eGV.Height = 250.0;
			this.eGV.GridCellsCanIncreaseSize = false;
			this.eGV.GridCellsCanDecreaseSize = false;
			// Two columns by one row fit the two 200-wide buttons side by side.
			this.eGV.GridCols = 2;
			this.eGV.GridRows = 1;
			this.eGV.Parent = this.Parent;
			this.eGV.ParentWindow = this.WindowParent;
			this.eGV.OnButtonsGridItemClick +=new gsAbstractEditGridView.ButtonsGridItemClick(this.eGV_OnButtonsGridItemClick);
			this.eGV.OnButtonsGridItemHoldClick += new gsAbstractEditGridView.ButtonsGridItemHoldClick(this.eGV_OnButtonsGridItemHoldClick);

			this.eGV.CreateComponent();
		}
		private void eGV_OnButtonsGridItemHoldClick(object sender, string ButtonCodigo)
		{
		}
		private void eGV_OnButtonsGridItemClick(object sender, string ButtonCodigo)
		{
		}


		protected void CreateValores()
		{
			string textoSI, textoNO;

			textoSI = gsLanguaje.GetLanguajeString("Los artículos tienen modificadores");
			textoNO = gsLanguaje.GetLanguajeString("Los artículos NO tienen modificadores");
			
			gsGridViewItemButtonV2 gVIB;
			gVIB = new gsGridViewItemButtonV2();
			gVIB.BeginInit();
			gVIB.Width = 200.0;
			gVIB.Height = 150.0;
			// "S" and "N" are the values written to cCore.MODIFICADORESSINO and compared against
			// it.
			gVIB.ItemCodigo = "S";
			gVIB.ItemText = textoSI;
			gVIB.ItemOrder = 0;
			gVIB.ItemSelected = false;
			gVIB.ItemImage = pellaVo.WPF.gsCore._SI;
			gVIB.EndInit();
			
			this.eGV.AddItem(gVIB);
			
			gVIB = new gsGridViewItemButtonV2();
			gVIB.BeginInit();
			gVIB.Width = 200.0;
			gVIB.Height = 150.0;
			gVIB.ItemCodigo = "N";
			gVIB.ItemText = textoNO;
			gVIB.ItemOrder = 1;
			gVIB.ItemSelected = false;
			gVIB.ItemImage = pellaVo.WPF.gsCore._NO;
			gVIB.EndInit();
			
			this.eGV.AddItem(gVIB);
		}

		public override bool CanClose()
		{
			// Returns at the first selected item. Example: with ValorAnterior "S", picking "N"
			// calls SaveSelection, which stores "N"; ValorAnterior becomes "N" and the result is
			// true. Picking "S" again returns true without saving.
			for(int I= 0; I< this.eGV.Items.Count; I++)
			{
				if(this.eGV.Items[I].ItemSelected)
				{
					//Solo si ha cambiado la selección actualizamos el valor
					if(ValorAnterior == "")
					{
						if (this.SaveSelection())
						{
							ValorAnterior = this.eGV.Items[I].ItemCodigo;
							return true;
						}
						return false;
					}
					else
					{
						if(ValorAnterior != this.eGV.Items[I].ItemCodigo)
						{
							if (this.SaveSelection())
							{
								ValorAnterior = this.eGV.Items[I].ItemCodigo;
								return true;
							}
							return false;
						}
						return true;
					}
				}
			}

			// Reached only when no item is selected; the alert keeps the step open.
			gsAbstractMessage gs_Error = new gsAbstractMessage(this.WindowParent);
			gs_Error.Kind = pellaVo.gsMessage.MensajeKind.Alert;
			gs_Error.Message = gsLanguaje.GetLanguajeString("Debe seleccionar primero una de las opciones.");
			gs_Error.StackTrace = "";
			gs_Error.Run(this.WindowParent);

			return false;
		}
		

		private void LoadSelection()
		{
			string tipoCesta;
			tipoCesta = cCore.MODIFICADORESSINO;

			for(int I= 0; I< this.eGV.Items.Count; I++)
			{
				// If the stored value matches neither code, no button ends up selected and
				// ValorAnterior stays empty.
				if(this.eGV.Items[I].ItemCodigo != tipoCesta)
				{
					this.eGV.Items[I].ItemSelected = false;
				}
				else
				{
					this.eGV.Items[I].ItemSelected = true;
					this.ValorAnterior = tipoCesta;
				}
			}
		}


		private bool SaveSelection()
		{
			string tipoCesta = "";

			// If several items are selected, the last one wins; if none is, an empty string is
			// stored.
			for (int I = 0; I < this.eGV.Items.Count; I++)
			{
				if(this.eGV.Items[I].ItemSelected)
				{
					tipoCesta = this.eGV.Items[I].ItemCodigo;
				}
			}

			cCore.MODIFICADORESSINO = tipoCesta;

			return true;
		}


		public override void Close()
		{
			eGV.Dispose();
			eGV = null;
			base.Close();
		}
	}
}
