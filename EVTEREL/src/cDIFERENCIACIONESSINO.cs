/*
 * Presents a two-option yes/no wizard page that asks whether articles have differentiations, and
 * stores the answer as the CLNT/DIFERENCIACIONESSINO configuration value. The constructor puts a
 * pAsistentePage into the host canvas and uses its content canvas as the parent for everything
 * else. CreateLayout then builds a label and a one-row, two-column button grid, adds the "S" and
 * "N" buttons, and marks the one that matches the stored value. CanClose decides whether the page
 * can be left: it saves a first choice without asking, asks before overwriting a changed one, and
 * refuses to close with nothing selected. ValorAnterior links these steps by holding the code last
 * loaded or saved.
 */
using pellaVo;
using pellaVo.Data;
using System.Windows;
using pellaVo.Persistence;
using System.Windows.Media;
using System.Windows.Controls;
using System.Data.SqlClient;
using pellaVo.WPF;
using pellaVo.Abstract;
using gsCore = pellaVo.WPF.gsCore;



namespace EVTEREL
{
  public class cDIFERENCIACIONESSINO:gsGenericData
  {
    protected pAsistentePage pAP;
    protected gsAbstractEditGridView eGV;
    protected gsAbstractEditLabel aEL;
    /// <summary>
    /// Code of the option last read from or written to configuration; the empty string means none
    /// is known yet, which CanClose treats as a first save that needs no confirmation.
    /// </summary>
    protected string ValorAnterior="";
    public cDIFERENCIACIONESSINO(object theParent)
      : base(null)
    {
      pAP = new pAsistentePage();
      pAP.BeginInit();
      pAP.Caption =gsLanguaje.GetLanguajeString("¿Trabaja con Diferenciaciones por Artículo?");
      pAP.FrameOwner = (Canvas)theParent;
      pAP.EndInit();
      // The host canvas is emptied before the page is added, so this page replaces whatever was
      // shown there; Parent must be the page's content canvas because CreateComponents places its
      // controls on this.Parent.
      this.Parent = pAP._ContentCanvas;
      ((Canvas)theParent).Children.Clear();
      ((Canvas)theParent).Children.Add(pAP);
      this.gsGenericDataKind = pellaVo.gsEnum.gsGenericDataKindEnum.Grid;
      this.HelpCaption = "Ayuda - DIFERENCIACIONES SI/NO";
      this.HelpMessage = "HELPDIFERENCIACIONESSINO";
    }
    public override bool? CreateLayout(string id)
    {
      this.CreateComponents();
      // LoadSelection must run after CreateValores, because it can only mark items already in
      // eGV.Items; both run while the grid is frozen and are followed by UnFreeze.
      this.eGV.Freeze();
      this.CreateValores();
      this.LoadSelection();
      this.eGV.UnFreeze();
      return true;
    }
    protected void CreateComponents()
    {
      this.aEL = new gsAbstractEditLabel(this.Parent);
      this.aEL.ElementBackground = new SolidColorBrush(Colors.Transparent);
      this.aEL.ElementBorderBrush = new SolidColorBrush(Colors.Transparent);
      this.aEL.Top = 70;
      this.aEL.Left = 212;
      this.aEL.Width = 600;
      this.aEL.Height = 90;
      this.aEL.Parent=this.Parent;
      this.aEL.Caption = gsLanguaje.GetHelpString("INFODIFERENCIACIONESSINO");
      this.aEL.CreateComponent();
      this.eGV = new gsAbstractEditGridView(this.Parent);
      this.eGV.ButtonsGridMode = pellaVo.gsEnum.ButtonsGridModeEnum.SelectionONE;
      this.eGV.GridScrollerBarMode = pellaVo.gsEnum.gsGridViewScrollerBarModeEnum.None;
      this.eGV.Top = 220;
      this.eGV.Left = 212;
      this.eGV.Width = 600;
      this.eGV.Height = 250;
      this.eGV.GridCellsCanIncreaseSize = false;
      this.eGV.GridCellsCanDecreaseSize = false;
      // Two columns by one row matches the two buttons added in CreateValores.
      this.eGV.GridCols = 2;
      this.eGV.GridRows = 1;
      this.eGV.Parent=this.Parent;
      this.eGV.ParentWindow = this.WindowParent;
      this.eGV.OnButtonsGridItemClick += new gsAbstractEditGridView.ButtonsGridItemClick(eGV_OnButtonsGridItemClick);
      this.eGV.OnButtonsGridItemHoldClick += new gsAbstractEditGridView.ButtonsGridItemHoldClick(eGV_OnButtonsGridItemHoldClick);
      this.eGV.CreateComponent();
    }

    void eGV_OnButtonsGridItemHoldClick(object sender, string ButtonCodigo)
    {
      
    }

    void eGV_OnButtonsGridItemClick(object sender, string ButtonCodigo)
  {
    
  }
    protected void CreateValores() 
    {
      gsGridViewItemButtonV2 gBtn = new gsGridViewItemButtonV2();
      gBtn.BeginInit();
      gBtn.Width = 200;
      gBtn.Height = 150;
      // ItemCodigo is the value written to configuration, so "S" and "N" are the only codes this
      // page can store and the ones LoadSelection compares against.
      gBtn.ItemCodigo = "S";
      gBtn.ItemText =gsLanguaje.GetLanguajeString("Los artículos tienen diferenciaciones");
      gBtn.ItemOrder = 0;
      gBtn.ItemSelected = false;
      gBtn.ItemImage = gsCore._SI;
      gBtn.EndInit();
      this.eGV.AddItem(gBtn);
      gBtn = new gsGridViewItemButtonV2();
      gBtn.BeginInit();
      gBtn.Width = 200;
      gBtn.Height = 150;
      gBtn.ItemCodigo = "N";
      gBtn.ItemText =gsLanguaje.GetLanguajeString("Los artículos NO tienen diferenciaciones");
      gBtn.ItemOrder = 1;
      gBtn.ItemSelected = false;
      gBtn.ItemImage = gsCore._NO;
      gBtn.EndInit();
      this.eGV.AddItem(gBtn);
    }
    public override bool CanClose()
    {
      
      // Only the first selected item is examined, since every branch inside the if returns.
      for (int i = 0; i < this.eGV.Items.Count; i++)
      {
        if (this.eGV.Items[i].ItemSelected)
        {
          // Nothing is stored yet, so the choice is saved without asking, e.g. a first visit with
          // an empty setting and "S" picked.
          if (this.ValorAnterior == "")
          {
            if (this.SaveSelection())
            {
              this.ValorAnterior = this.eGV.Items[i].ItemCodigo;
              return true;
            }
            else return false;
          }
          else
            if (this.ValorAnterior != this.eGV.Items[i].ItemCodigo)
            {
              // A choice that differs from the stored one, e.g. ValorAnterior "S" with "N"
              // selected, asks the user before overwriting.
              gsAbstractMessage message = new gsAbstractMessage(this.WindowParent);
              message.Kind = gsMessage.MensajeKind.Custom;
              message.Message = gsLanguaje.GetLanguajeString("Ha cambiado la selección. ¿Desea guardar los cambios?");
              message.StackTrace = "";
              bool? Result = message.Run(this.WindowParent);
              if (Result == true && Result.HasValue)
              {
                if (this.SaveSelection())
                {
                  this.ValorAnterior = this.eGV.Items[i].ItemCodigo;
                  return true;
                }
                else return false;
              }
              else
              {
                // Declining restores the stored choice on screen and keeps the page open, so the
                // next CanClose finds the two values equal again.
                this.LoadSelection();
                return false;
              }
            }
            else
              return true;
          }
      }
      // Reached only when no item is selected; the page cannot be left until one option is chosen.
      gsAbstractMessage message2 = new gsAbstractMessage(this.WindowParent);
      message2.Kind = gsMessage.MensajeKind.Error;
      message2.Message = gsLanguaje.GetLanguajeString("Debe seleccionar primero una de las opciones.");
      message2.StackTrace = "";
      message2.Run(this.WindowParent);
      return false;
    }
    private void LoadSelection()
    {
      // When the stored value matches neither code (for example an empty setting), every item ends
      // unselected and ValorAnterior keeps its previous value.
      string Value=gsConfigData.GetConfig("CLNT", "DIFERENCIACIONESSINO");
      for (int i = 0; i < this.eGV.Items.Count; i++) 
      {
        if(this.eGV.Items[i].ItemCodigo!=Value)
          this.eGV.Items[i].ItemSelected=false;
        else 
        {
         this.eGV.Items[i].ItemSelected=true;
          this.ValorAnterior=Value;
        }
      }
    }
    private bool SaveSelection() 
    {
      string val="";
      // If several items are selected, the last one in list order wins; with none selected, an
      // empty string is written.
      for (int i = 0; i < this.eGV.Items.Count; i++) 
      {
        if(this.eGV.Items[i].ItemSelected)
        {
          val=this.eGV.Items[i].ItemCodigo;
        }
      }
      // The result of SetConfig decides whether CanClose lets the page close.
      return gsConfigData.SetConfig("CLNT", "DIFERENCIACIONESSINO",val);
      
    }
    public override void Close()
    {
      // eGV is null after this, so no method of this class that touches eGV may run after Close.
      this.eGV.Dispose();
      this.eGV=null;
      base.Close();
    }

  }
}
