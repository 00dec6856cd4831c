/*
 * Shows a 570×410 exit card with three choices in one row: make a backup, quit the program, or
 * quit and shut down the computer. Two labels under the choices report how old the last backup is,
 * using a value read from the configuration. A backup runs without closing the card and then
 * refreshes those labels. Quitting and shutting down each ask for confirmation first. If
 * confirmed, they store "1" or "2" in OpcionEscogida and close with DialogResult true, and
 * declining leaves the card open.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Animation;
using pellaVo.WPF;
using static pellaVo.gsEnum;
using pellaVo;
using pellaVo.Data;
using System.Windows.Threading;
using pellaVo.Abstract;
using gsResourceManager = pellaVo.WPF.gsResourceManager;

namespace EVTEREL
{
    public class pTipoSalir : gsWindowCard
    {
        /// <summary>
        /// The entries are stored in creation order, so index 0 is the backup, 1 is quit and 2 is
        /// shut down.
        /// </summary>
        private List<gsGridViewItem> GridItems;
        /// <summary>
        /// LabelFecha holds the status sentence about the last backup, and LabelFecha1 holds the
        /// reminder sentence. Both are rewritten by SetLabelFechaContent.
        /// </summary>
        private Label LabelFecha;
        private Label LabelFecha1;
        private Int32 elementOrder;
        public string OpcionEscogida;

        public pTipoSalir(object _TheCallerForm): base(_TheCallerForm) 
        {
            this.windowWidth = 570;
            this.windowHeight = 410;

            this.Kind = CardKind.Unbound;
        }

        public override void EndInit()
        {
            base.EndInit();

            CreateComponents();
        }

        protected void CreateComponents()
        {
            GridItems = new List<gsGridViewItem>();

            GridItems.Add(NewSubmenuElement("0", "Realizar Copia de Seguridad", "database-export.png"));
            GridItems.Add(NewSubmenuElement("1", "Salir del programa", "off_windows.png"));
            GridItems.Add(NewSubmenuElement("2", "Apagar el ordenador", "off_shutdown.png"));

            NewSubmenu(GridItems);

            // The first dialog button is hidden and the second is shown, so the card offers only
            // one dialog button.
            this.TheButtons[0].Visibility = System.Windows.Visibility.Hidden;
            this.TheButtons[1].Visibility = System.Windows.Visibility.Visible;

            LabelFecha = new Label();

            LabelFecha.Width = 500;
            LabelFecha.Height = 40;
            LabelFecha.FontSize = 14;
            LabelFecha.Foreground = new SolidColorBrush(Colors.White);

            LabelFecha1 = new Label();

            LabelFecha1.Width = 500;
            LabelFecha1.Height = 40;
            LabelFecha1.FontSize = 14;
            LabelFecha1.Foreground = new SolidColorBrush(Colors.White);

            // The labels are placed 19 pixels apart, starting at y=255, near the bottom of the
            // grid area, which runs from 60 down to 260.
            _ContentCanvas.Children.Add(LabelFecha);
            PosicionaLeftTop(LabelFecha,25,255);

            _ContentCanvas.Children.Add(LabelFecha1);
            PosicionaLeftTop(LabelFecha1, 25, 274);

            // This call must come after both labels exist, because SetLabelFechaContent writes
            // into each of them.
            SetLabelFechaContent();

        }

        protected void NewSubmenu(List<gsGridViewItem> items)
        {
            // Three columns of 150 give 450, which fits within the grid's width of 520 in a single
            // row.
            gsEditGridView grid = new gsEditGridView();
            grid.BeginInit();
            grid.Width = 520;
            grid.Height = 200;
            grid.ElementBackground = new SolidColorBrush(Colors.Transparent);
            grid.ElementBorderThickness = new Thickness(0);
            grid.Parent = _ContentCanvas;
            grid.ParentWindow = null;

            grid.GridOrderMode = gsGridOrderModeEnum.Order;
            grid.GridItemsType = "Familia";
            grid.GridCellsCanDecreaseSize = false;
            grid.GridCellsCanIncreaseSize = false;
            grid.GridCols = 3;
            grid.GridRows = 1;
            grid.GridItemsWidth = 150;
            grid.GridItemsHeight = 180;
            grid.GridCanChangeValues = false;
            grid.GridScrollerBarMode = gsGridViewScrollerBarModeEnum.FullNormal;
            grid.ButtonsGridMode = ButtonsGridModeEnum.Normal;

            grid.Left = 10;
            grid.Top = 60;

            grid.EndInit();

            grid.ReplaceItems(items);

        }

        /// <summary>
        /// The entries use gsGridViewItemButtonV2 sized 150×180 to match the grid cells. Their text
        /// is translated with no trailing spaces added.
        /// </summary>
        protected gsGridViewItemButtonV2 NewSubmenuElement(string codigo, string texto, string recurso)
        {
            gsGridViewItemButtonV2 iElement = new gsGridViewItemButtonV2();

            iElement.BeginInit();

            iElement.Width = 150;
            iElement.Height = 180;

            iElement.ItemCodigo = codigo;

            iElement.ItemText = gsLanguaje.GetLanguajeString(texto);

            if (recurso != "")
            {
                iElement.ItemImage = gsResourceManager.getResourceBitmapImageByName(recurso);
            }

            iElement.ItemOrder = elementOrder;

            iElement.OnButtonsGridItemsClick += new gsGridViewItem.ButtonsGridItemsClick(iElement_OnButtonsGridItemsClick);

            elementOrder++;

            iElement.EndInit();

            return iElement;

        }

        protected override void gsMessageDialog_Click(object sender)
        {
            switch (((gsEditButton)sender).Name)
            {
                case "Aceptar":
                    this.RunDownAnnimation();
                    this.DialogResult = true;
                    this.Close();
                    break;
                case "Cancelar":
                    this.RunDownAnnimation();
                    this.DialogResult = false;
                    this.Close();
                    break;
            }
        }

        /// <summary>
        /// The backup case returns early, so the card stays open. The other two cases also return
        /// when their confirmation is declined.
        /// </summary>
        private void iElement_OnButtonsGridItemsClick(object sender, string ButtonCodigo)
        {
            switch (ButtonCodigo)
            {
                case "0":
                    // The card is disabled while the backup runs so its entries cannot be clicked
                    // again. After the backup, the labels are refreshed from the updated
                    // configuration before the card is re-enabled.
                    this.IsEnabled = false;
                    cUtilidades.DoBackup(Application.Current.MainWindow);
                    SetLabelFechaContent();
                    this.IsEnabled = true;
                    return;
                case "1":
                    // The comparison with true treats both false and null from Run as a refusal,
                    // which keeps the card open.
                    if (new pellaVo.Abstract.gsAbstractMessage(Application.Current.MainWindow)
                    {
                        Kind = pellaVo.gsMessage.MensajeKind.Custom,
                        Message = gsLanguaje.GetLanguajeString("¿Desea realmente salir del programa?"),
                        StackTrace = ""
                    }.Run(Application.Current.MainWindow) == true)
                    {
                        this.OpcionEscogida = "1";
                    }
                    else
                    {
                        return;
                    }

                    break;
                case "2":
                    if (new pellaVo.Abstract.gsAbstractMessage(Application.Current.MainWindow)
                    {
                        Kind = pellaVo.gsMessage.MensajeKind.Custom,
                        Message = gsLanguaje.GetLanguajeString("¿Desea realmente salir del programa y apagar el ordenador?"),
                        StackTrace = ""
                    }.Run(Application.Current.MainWindow) == true)
                    {
                        this.OpcionEscogida = "2";
                    }
                    else
                    {
                        return;
                    }
                    break;
            }

            // This point is reached only after a confirmed quit or shutdown, or after a code that
            // matches no case.
            this.RunDownAnnimation();
            this.DialogResult = true;
            this.Close();
        }

        /// <summary>
        /// The parameter names do not describe this card's entries: opc_ticket controls the backup,
        /// opc_print controls quit and opc_excel controls shut down. The guard on index 3 means
        /// opc_pdf is ignored with three entries.
        /// </summary>
        public void SetMode(bool opc_ticket, bool opc_print, bool opc_excel, bool opc_pdf)
        {
            GridItems[0].IsEnabled = opc_ticket;
            GridItems[1].IsEnabled = opc_print;
            GridItems[2].IsEnabled = opc_excel;
            if (GridItems.Count > 3) GridItems[3].IsEnabled = opc_pdf;
        }

        /// <summary>
        /// LASTBACKUP is read from the CLNT section and treated as a tick count. Null or empty
        /// shows the never-backed-up message in orange.
        /// </summary>
        public void SetLabelFechaContent()
        {
            string strFecha = gsConfigData.GetConfig("CLNT", "LASTBACKUP");

            if (strFecha == "" || strFecha == null)
            {
                LabelFecha.Content = gsLanguaje.GetLanguajeString("Nunca se ha realizado una copia de seguridad.");
                LabelFecha.Foreground = new SolidColorBrush(Colors.Orange);

                LabelFecha1.Content = gsLanguaje.GetLanguajeString("Le recordamos que es muy importante realizar copias de seguridad.");
                LabelFecha1.Foreground = new SolidColorBrush(Colors.Orange);
            }

            else
            {
                try
                {
                    // A non-numeric value or one out of range throws here, in the conversion or in
                    // the DateTime constructor. Both cases land in the catch and show the
                    // undeterminable-date message.
                    DateTime backupDate = new DateTime(Convert.ToInt64(strFecha));
                    TimeSpan timePassed = DateTime.Now.Subtract(backupDate);

                    // TimeSpan.Days truncates toward zero. For example, 5 days 23 hours gives 5
                    // and stays white, while 6 days gives orange. A future date gives a negative
                    // count, which also stays white.
                    if (timePassed.Days <= 5)
                    {
                        LabelFecha.Content = gsLanguaje.GetLanguajeString("La última copia de seguridad se realizó hace ") + timePassed.Days.ToString() + " " + gsLanguaje.GetLanguajeString("días") + ".";
                        LabelFecha.Foreground = new SolidColorBrush(Colors.White);

                        LabelFecha1.Content = gsLanguaje.GetLanguajeString("Le recordamos que es muy importante realizar copias de seguridad.");
                        LabelFecha1.Foreground = new SolidColorBrush(Colors.White);
                    }
                    else
                    {
                        LabelFecha.Content = gsLanguaje.GetLanguajeString("La última copia de seguridad se realizó hace ") + timePassed.Days.ToString() + " " + gsLanguaje.GetLanguajeString("días") + ".";
                        LabelFecha.Foreground = new SolidColorBrush(Colors.Orange);

                        LabelFecha1.Content = gsLanguaje.GetLanguajeString("Le recordamos que es muy importante realizar copias de seguridad.");
                        LabelFecha1.Foreground = new SolidColorBrush(Colors.Orange);
                    }
                }
                catch
                {
                    LabelFecha.Content = gsLanguaje.GetLanguajeString("No se puede determinar la fecha de la última copia de seguridad.");
                    LabelFecha.Foreground = new SolidColorBrush(Colors.Orange);

                    LabelFecha1.Content = gsLanguaje.GetLanguajeString("Le recordamos que es muy importante realizar copias de seguridad.");
                    LabelFecha1.Foreground = new SolidColorBrush(Colors.Orange);
                }

            }

        }
    }

}
