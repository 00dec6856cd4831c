/*
 * A WPF edit control for choosing a date range in one of five modes: all dates, year, month, day
 * or period. Each mode has its own child editors on the base control's canvas, and only the
 * editors for the current mode are shown. A small image button opens a popup menu, and the chosen
 * item sets DateRangeMode, whose setter calls SetRangeMode to update which editors are visible.
 * GetCurrentValue reads the visible editors and returns a DateRange that runs from 00:00:00 on the
 * first day to 23:59:59 on the last, while SetCurrentValue pushes dates into the editors through
 * FromDate and ToDate. The child controls exist only after InitializeLayout runs with
 * ComponentInitialized set, so the setters check for them first; a mode set earlier is applied
 * there, but FromDate and ToDate are reset there to the current month.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace pellaVo.WPF
{
    /// <summary>
    /// Shows one of five groups of editors plus a mode button, and reports the user's choice as a
    /// single DateRange.
    /// </summary>
    public class gsEditDateRange : gsEditBaseControl
    {
        //Constructor
        public gsEditDateRange()
        {
            // A thin border on a transparent background; the height of 55 set here stops the
            // fallback of 52 in InitializeStyle, which applies only when Height is 0.
            elementBorderThickness = new Thickness(1);
            elementBackground = new SolidColorBrush(Colors.Transparent);
            Height = 55;
        }

        //Custom Property
        protected DateTime fromDate;
        protected DateTime toDate;
        /// <summary>
        /// The control starts in Month mode unless a caller sets DateRangeMode before
        /// InitializeLayout runs.
        /// </summary>
        protected gsEnum.DateRangeModeEnum dateRangeMode = gsEnum.DateRangeModeEnum.Month;
        protected double editTextFontSize = 14;
        /// <summary>
        /// Each Page_*_Enabled flag is read only when the mode button is clicked, where it enables
        /// or disables the matching popup item, so a change takes effect the next time the menu
        /// opens.
        /// </summary>
        private Boolean page_All_Enabled = true;
        private Boolean page_Period_Enabled = true;
        private Boolean page_Year_Enabled = true;
        private Boolean page_Month_Enabled = true;
        private Boolean page_Day_Enabled = true;

        //Gets & Sets
        public new double EditTextFontSize
        {
            get
            {
                return editTextFontSize;
            }
            set
            {
                if (editTextFontSize != value)
                {
                    editTextFontSize = value;
                }
            }
        }
        public DateTime FromDate 
        {
            get
            {
                return fromDate;
            }
            set
            {
                fromDate = value;
                // MonthList is filled after all child editors are created, so a non-null list
                // shows that SetFromDate can safely index it and reach every editor; before layout
                // only the field is stored.
                if (MonthList != null)
                    SetFromDate();
            }
        }
        public DateTime ToDate
        {
            get
            {
                return toDate;
            }
            set
            {
                toDate = value;
                // Only the period end editor shows ToDate, so its existence is the only thing
                // checked.
                if (_Content_P_ToDate != null)
                    SetToDate();
            }
        }
        public gsEnum.DateRangeModeEnum DateRangeMode 
        {
            get
            {
                return dateRangeMode;
            }
            set
            {
                dateRangeMode = value;
                // The mode button is created after every editor and the label, so once it exists
                // SetRangeMode can touch them all.
                if (_Content_Button_Mode != null)
                    SetRangeMode();
            } 
        }
        public Boolean Page_All_Enabled
        {
            get
            {
                return page_All_Enabled;
            }
            set
            {
                page_All_Enabled = value;
            }
        }
        public Boolean Page_Period_Enabled
        {
            get
            {
                return page_Period_Enabled;
            }
            set
            {
                page_Period_Enabled = value;
            }
        }
        public Boolean Page_Year_Enabled
        {
            get
            {
                return page_Year_Enabled;
            }
            set
            {
                page_Year_Enabled = value;
            }
        }
        public Boolean Page_Month_Enabled
        {
            get
            {
                return page_Month_Enabled;
            }
            set
            {
                page_Month_Enabled = value;
            }
        }
        public Boolean Page_Day_Enabled
        {
            get
            {
                return page_Day_Enabled;
            }
            set
            {
                page_Day_Enabled = value;
            }
        }

        /// <summary>
        /// Copies the start date into every editor that shows a start, so switching modes keeps the
        /// same starting day, month or year. No other editor reads ToDate.
        /// </summary>
        private void SetFromDate()
        {
            // The month combo takes the localized name at index Month - 1; for example, month 3
            // gives index 2, the third name added in FillMonthValues.
            _Content_M_Month.SetCurrentValue(MonthList[FromDate.Month - 1]);
            _Content_M_Year.SetCurrentValue(Convert.ToString(FromDate.Year));
            _Content_D_Date.SetCurrentValue((object)FromDate);
            _Content_Y_Year.SetCurrentValue(Convert.ToString(FromDate.Year));
            _Content_P_FromDate.SetCurrentValue((object)FromDate);
        }
        private void SetToDate()
        {
            _Content_P_ToDate.SetCurrentValue((object)ToDate);
        }

        //Controls
        private gsEditComboDate _Content_D_Date;
        private gsEditSpinText  _Content_Y_Year;
        private gsEditComboBox _Content_M_Month;
        private gsEditSpinText _Content_M_Year;
        private gsEditComboDate _Content_P_FromDate;
        private gsEditComboDate _Content_P_ToDate;
        private Label _Content_A_Label;
        private ControlTemplate OriginalBorderTemplate;
        /// <summary>
        /// The image button at the left edge; its picture changes with the mode and a click opens
        /// gsPM.
        /// </summary>
        private gsGridViewItemImageOnly _Content_Button_Mode;

        //List
        List<string> MonthList;
        
        //Popup
        gsPopupMenu gsPM;

        //Layout y estilos
        protected override void InitializeLayout()
        {
            // Nothing is built until the base reports the component as initialized; before that
            // the fields stay null and the setters only store values.
            if (ComponentInitialized)
            {
                base.InitializeLayout();

                //Controles
                _Content_D_Date = new gsEditComboDate();
                // Each editor's width and caption are set between BeginInit and EndInit, so they
                // are applied together when initialization ends.
                _Content_D_Date.BeginInit();
                _Content_D_Date.Width = 120;
                _Content_D_Date.Caption = gsLanguaje.GetLanguajeString("Día:");
                _Content_D_Date.EndInit();

                _Content_M_Month= new gsEditComboBox();
                _Content_M_Month.BeginInit();
                _Content_M_Month.Width = 100;
                _Content_M_Month.Caption = gsLanguaje.GetLanguajeString("Mes:");
                _Content_M_Month.EndInit();
                
                _Content_M_Year = new gsEditSpinText();
                _Content_M_Year.BeginInit();
                _Content_M_Year.Width = 80;
                _Content_M_Year.Caption = gsLanguaje.GetLanguajeString("Año:");
                _Content_M_Year.EndInit();

                _Content_P_FromDate = new gsEditComboDate();
                _Content_P_FromDate.BeginInit();
                _Content_P_FromDate.Width = 120;
                _Content_P_FromDate.Caption = gsLanguaje.GetLanguajeString("De fecha:");
                _Content_P_FromDate.EndInit();

                _Content_P_ToDate = new gsEditComboDate();
                _Content_P_ToDate.BeginInit();
                _Content_P_ToDate.Width = 120;
                _Content_P_ToDate.Caption = gsLanguaje.GetLanguajeString("A fecha:");
                _Content_P_ToDate.EndInit();

                _Content_Y_Year = new gsEditSpinText();
                _Content_Y_Year.BeginInit();
                _Content_Y_Year.Width = 80;
                _Content_Y_Year.Caption = gsLanguaje.GetLanguajeString("Año:");
                _Content_Y_Year.EndInit();

                // All editors start hidden; SetRangeMode below shows the ones for the current
                // mode.
                _Content_D_Date.Visibility = Visibility.Hidden;
                _Content_M_Month.Visibility = Visibility.Hidden;
                _Content_M_Year.Visibility = Visibility.Hidden;
                _Content_P_FromDate.Visibility = Visibility.Hidden;
                _Content_P_ToDate.Visibility = Visibility.Hidden;
                _Content_Y_Year.Visibility = Visibility.Hidden;

                // The white bold label is the only element shown in All mode, where there is
                // nothing to edit.
                _Content_A_Label = new Label();
                _Content_A_Label.Visibility = Visibility.Hidden;
                _Content_A_Label.FontSize = 14;
                _Content_A_Label.FontWeight = FontWeights.Bold;
                _Content_A_Label.Foreground = (Brush)new SolidColorBrush(Colors.White);

                _ContentCanvas.Children.Add(_Content_D_Date);
                _ContentCanvas.Children.Add(_Content_M_Month);
                _ContentCanvas.Children.Add(_Content_M_Year);
                _ContentCanvas.Children.Add(_Content_P_FromDate);
                _ContentCanvas.Children.Add(_Content_P_ToDate);
                _ContentCanvas.Children.Add(_Content_Y_Year);
                _ContentCanvas.Children.Add(_Content_A_Label);

                _Content_Button_Mode = new gsGridViewItemImageOnly();
                // The click handler is attached before initialization, so it is in place as soon
                // as the button is on the canvas.
                _Content_Button_Mode.OnButtonsGridItemsClick += _Content_Button_Mode_OnButtonsGridItemsClick;
                _Content_Button_Mode.BeginInit();
                _Content_Button_Mode.GridViewMode = gsEnum.ButtonsGridModeEnum.Normal;
                _Content_Button_Mode.Width = 30;
                _Content_Button_Mode.Height = 30;
                _Content_Button_Mode.ItemSelected = false;
                _Content_Button_Mode.ElementBackground = (Brush)new SolidColorBrush(Colors.Transparent);
                _Content_Button_Mode.ElementBorderBrush = (Brush)new SolidColorBrush(Colors.Transparent);
                _Content_Button_Mode.ElementBorderCornerRadius = new CornerRadius(0);
                _Content_Button_Mode.ElementBorderPadding = new Thickness(0, 0, 0, 0);
                _Content_Button_Mode.ElementBorderThickness = new Thickness(0);
                _Content_Button_Mode.ElementButtonTextBackground = (Brush)new SolidColorBrush(Colors.Transparent);
                // This code is passed to the click handler as ButtonCodigo, but the handler does
                // not use it.
                _Content_Button_Mode.ItemCodigo = "0";
                _Content_Button_Mode.ItemText = "";
                _Content_Button_Mode.EndInit();

                _ContentCanvas.Children.Add(_Content_Button_Mode);

                // The popup must exist before any click, because the click handler looks up its
                // items by code.
                CreatePopup();

                // SetRangeMode runs only after the button exists, because each case sets the
                // button's image.
                SetRangeMode();

                // The month list has to be filled before FromDate is assigned below; otherwise the
                // setter's MonthList check would skip SetFromDate and the editors would stay
                // empty.
                FillMonthValues();
                FillOtherValues();

                // The default range is the current month. For a day in February of a leap year,
                // FromDate is the 1st and ToDate is the 29th, taken from DaysInMonth.
                FromDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
                // ToDate is stored at midnight, but GetCurrentValue later extends the last day to
                // 23:59:59.
                ToDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.DaysInMonth(DateTime.Now.Year, DateTime.Now.Month));
            }
        }
        /// <summary>
        /// Each case hides all seven elements except those for the mode and sets the button image.
        /// Month and Period each show two editors, and All shows only the label. A mode value
        /// outside these five cases leaves both visibility and image unchanged.
        /// </summary>
        private void SetRangeMode()
        {
            switch (DateRangeMode)
            {
                case gsEnum.DateRangeModeEnum.All:
                    _Content_D_Date.Visibility = Visibility.Hidden;
                    _Content_M_Month.Visibility = Visibility.Hidden;
                    _Content_M_Year.Visibility = Visibility.Hidden;
                    _Content_P_FromDate.Visibility = Visibility.Hidden;
                    _Content_P_ToDate.Visibility = Visibility.Hidden;
                    _Content_Y_Year.Visibility = Visibility.Hidden;
                    _Content_A_Label.Visibility = Visibility.Visible;
                    _Content_Button_Mode.ItemImage = gsCore.Calendar_Calendar;
                    break;

                case gsEnum.DateRangeModeEnum.Day:
                    _Content_D_Date.Visibility = Visibility.Visible;
                    _Content_M_Month.Visibility = Visibility.Hidden;
                    _Content_M_Year.Visibility = Visibility.Hidden;
                    _Content_P_FromDate.Visibility = Visibility.Hidden;
                    _Content_P_ToDate.Visibility = Visibility.Hidden;
                    _Content_Y_Year.Visibility = Visibility.Hidden;
                    _Content_A_Label.Visibility = Visibility.Hidden;
                    _Content_Button_Mode.ItemImage = gsCore.Calendar_Dia;
                    break;

                case gsEnum.DateRangeModeEnum.Month:
                    _Content_D_Date.Visibility = Visibility.Hidden;
                    _Content_M_Month.Visibility = Visibility.Visible;
                    _Content_M_Year.Visibility = Visibility.Visible;
                    _Content_P_FromDate.Visibility = Visibility.Hidden;
                    _Content_P_ToDate.Visibility = Visibility.Hidden;
                    _Content_Y_Year.Visibility = Visibility.Hidden;
                    _Content_A_Label.Visibility = Visibility.Hidden;
                    _Content_Button_Mode.ItemImage = gsCore.Calendar_Mes;
                    break;
                
                case gsEnum.DateRangeModeEnum.Period:
                    _Content_D_Date.Visibility = Visibility.Hidden;
                    _Content_M_Month.Visibility = Visibility.Hidden;
                    _Content_M_Year.Visibility = Visibility.Hidden;
                    _Content_P_FromDate.Visibility = Visibility.Visible;
                    _Content_P_ToDate.Visibility = Visibility.Visible;
                    _Content_Y_Year.Visibility = Visibility.Hidden;
                    _Content_A_Label.Visibility = Visibility.Hidden;
                    _Content_Button_Mode.ItemImage = gsCore.Calendar_Periodo;
                    break;

                case gsEnum.DateRangeModeEnum.Year:
                    _Content_D_Date.Visibility = Visibility.Hidden;
                    _Content_M_Month.Visibility = Visibility.Hidden;
                    _Content_M_Year.Visibility = Visibility.Hidden;
                    _Content_P_FromDate.Visibility = Visibility.Hidden;
                    _Content_P_ToDate.Visibility = Visibility.Hidden;
                    _Content_Y_Year.Visibility = Visibility.Visible;
                    _Content_A_Label.Visibility = Visibility.Hidden;
                    _Content_Button_Mode.ItemImage = gsCore.Calendar_Anyo;
                    break;
            }
        }
        /// <summary>
        /// Positions the children on the canvas after the base style is applied. Any exception
        /// thrown by the base or by positioning is caught and ignored, so the remaining placements
        /// may not happen.
        /// </summary>
        protected override void InitializeStyle()
        {
            if (ComponentInitialized)
            {
                try
                {
                    if (Height == 0)
                    {
                        Height = 52;
                    }

                    base.InitializeStyle();

                    // Editors that share x = 40 overlap, which works because only one group is
                    // visible at a time. The month year spinner sits at 140, after the 100-wide
                    // month combo, and the period end editor sits at 170, after the 120-wide start
                    // editor.
                    PosicionaLeftTop(_Content_Button_Mode, 4, 13);
                    PosicionaLeftTop(_Content_D_Date, 40, 0);
                    PosicionaLeftTop(_Content_M_Month, 40, 0);
                    PosicionaLeftTop(_Content_M_Year, 140, 0);
                    PosicionaLeftTop(_Content_P_FromDate, 40, 0);
                    PosicionaLeftTop(_Content_P_ToDate, 170, 0);
                    PosicionaLeftTop(_Content_Y_Year, 40, 0);
                    PosicionaLeftTop(_Content_A_Label, 40, 20);

                }
                catch
                {
                }
            }
        }

        public void CreateComponent()
        {
        }

        //RecuperaValores (todos los valores en un objeto)
        public override object GetCurrentValue()
        {

            // AllDates stays false except in All mode. The editors are read again on every call,
            // so the value reflects their current contents and not the FromDate or ToDate fields.
            DateRange value = new DateRange();
            value.AllDates = false;

            switch (DateRangeMode)
            {
                case gsEnum.DateRangeModeEnum.All:
                    // All mode has no editor, so fixed outer bounds are returned and AllDates is
                    // set to tell callers that no filter was chosen.
                    value.FromDate = new DateTime(1900, 1, 1, 0, 0, 0);
                    value.ToDate = new DateTime(2150, 12, 31, 23, 59, 59);
                    value.AllDates = true;
                    break;
                case gsEnum.DateRangeModeEnum.Day:
                    // The combo value is cast to DateTime, so a value of any other type throws.
                    // The same calendar day gives a start of 00:00:00 and an end of 23:59:59.
                    value.FromDate = new DateTime(((DateTime)_Content_D_Date.GetCurrentValue()).Year, ((DateTime)_Content_D_Date.GetCurrentValue()).Month, ((DateTime)_Content_D_Date.GetCurrentValue()).Day, 0, 0, 0);
                    value.ToDate = new DateTime(((DateTime)_Content_D_Date.GetCurrentValue()).Year, ((DateTime)_Content_D_Date.GetCurrentValue()).Month, ((DateTime)_Content_D_Date.GetCurrentValue()).Day, 23, 59, 59);
                    break;
                case gsEnum.DateRangeModeEnum.Month:
                    // The month number is the combo text's position in MonthList plus one, so
                    // "Marzo" in the list gives month 3. If the text is not in the list, IndexOf
                    // gives -1, the month becomes 0 and the DateTime constructor throws. The year
                    // text goes through Convert.ToInt16.
                    value.FromDate = new DateTime(Convert.ToInt16(_Content_M_Year.GetCurrentValue()), MonthList.IndexOf((string)_Content_M_Month.GetCurrentValue()) + 1, 1, 0, 0, 0);
                    // The last day comes from DaysInMonth for the same year and month; for
                    // example, month 2 of a leap year ends on the 29th.
                    value.ToDate = new DateTime(Convert.ToInt16(_Content_M_Year.GetCurrentValue()), MonthList.IndexOf((string)_Content_M_Month.GetCurrentValue()) + 1, DateTime.DaysInMonth(Convert.ToInt16(_Content_M_Year.GetCurrentValue()), MonthList.IndexOf((string)_Content_M_Month.GetCurrentValue()) + 1), 23, 59, 59);
                    break;
                case gsEnum.DateRangeModeEnum.Period:
                    // Start and end come from separate editors and are used as entered; nothing
                    // here puts them in order.
                    value.FromDate = new DateTime(((DateTime)_Content_P_FromDate.GetCurrentValue()).Year, ((DateTime)_Content_P_FromDate.GetCurrentValue()).Month, ((DateTime)_Content_P_FromDate.GetCurrentValue()).Day, 0, 0, 0);
                    value.ToDate = new DateTime(((DateTime)_Content_P_ToDate.GetCurrentValue()).Year, ((DateTime)_Content_P_ToDate.GetCurrentValue()).Month, ((DateTime)_Content_P_ToDate.GetCurrentValue()).Day, 23, 59, 59);
                    break;
                case gsEnum.DateRangeModeEnum.Year:
                    // The whole calendar year read from the year-only spinner, which is separate
                    // from the month mode's spinner.
                    value.FromDate = new DateTime(Convert.ToInt16(_Content_Y_Year.GetCurrentValue()), 1, 1, 0, 0, 0);
                    value.ToDate = new DateTime(Convert.ToInt16(_Content_Y_Year.GetCurrentValue()), 12, 31, 23, 59, 59);
                    break;
            }

            return (Object)value;
        }
        /// <summary>
        /// Only the dates are applied: the current mode and AllDates are left as they are. A value
        /// that is not a DateRange throws when it is cast, and null throws when its fields are
        /// read.
        /// </summary>
        public override void SetCurrentValue(object value)
        {
            FromDate = ((DateRange)value).FromDate;
            ToDate = ((DateRange)value).ToDate;
        }
        /// <summary>
        /// The twelve names must stay in calendar order, because GetCurrentValue and SetFromDate
        /// turn a list index into a month number by adding or subtracting one. If two translated
        /// names were equal, IndexOf would always find the first one.
        /// </summary>
        private void FillMonthValues()
        {
            MonthList = new List<string>();
            MonthList.Clear();
            MonthList.Add(gsLanguaje.GetLanguajeString("Enero"));
            MonthList.Add(gsLanguaje.GetLanguajeString("Febrero"));
            MonthList.Add(gsLanguaje.GetLanguajeString("Marzo"));
            MonthList.Add(gsLanguaje.GetLanguajeString("Abril"));
            MonthList.Add(gsLanguaje.GetLanguajeString("Mayo"));
            MonthList.Add(gsLanguaje.GetLanguajeString("Junio"));
            MonthList.Add(gsLanguaje.GetLanguajeString("Julio"));
            MonthList.Add(gsLanguaje.GetLanguajeString("Agosto"));
            MonthList.Add(gsLanguaje.GetLanguajeString("Septiembre"));
            MonthList.Add(gsLanguaje.GetLanguajeString("Octubre"));
            MonthList.Add(gsLanguaje.GetLanguajeString("Noviembre"));
            MonthList.Add(gsLanguaje.GetLanguajeString("Diciembre"));

            // The combo shows the same list instance that GetCurrentValue searches, so its texts
            // always match.
            _Content_M_Month.DataSourceList = MonthList;
        }
        private void FillOtherValues()
        {
            _Content_A_Label.Content = gsLanguaje.GetLanguajeString("Todas las Fechas");
        }

        //Funciones comunes con editControls
        private void CreatePopup()
        {
            // The menu has one column of seven rows. The item codes added below must match the
            // strings checked in gsPM_MenuItemClick and looked up in the mode button's click
            // handler.
            gsPM = new gsPopupMenu();
            gsPM.ContextMenuClosing += gsPM_ContextMenuClosing;
            gsPM.Closed += gsPM_Closed;
            gsPM.WindowWidth = 220;
            gsPM.WindowHeight = 370;
            gsPM.MenuCols = 1;
            gsPM.MenuRows = 7;
            gsPM.EndInit();
            gsPM.Freeze();

            CreatePopupMenuItem(214, 28, "Sin Fecha", 0, gsLanguaje.GetLanguajeString("Todas las fechas"));
            CreatePopupMenuItem(214, 28, "Año", 1, gsLanguaje.GetLanguajeString("Año"));
            CreatePopupMenuItem(214, 28, "Mes", 2, gsLanguaje.GetLanguajeString("Mes"));
            CreatePopupMenuItem(214, 28, "Dia", 3, gsLanguaje.GetLanguajeString("Día"));
            CreatePopupMenuItem(214, 28, "Periodo", 4, gsLanguaje.GetLanguajeString("Periodo"));
            // This item has no matching case in gsPM_MenuItemClick, so choosing it only closes the
            // menu.
            CreatePopupMenuItem(214, 28, "6", 5, "_");
            // "Salir" also has no matching case; choosing it closes the menu without changing the
            // mode.
            CreatePopupMenuItem(214, 28, "Salir", 999, gsLanguaje.GetLanguajeString("Salir"));

            gsPM.UnFreeze();
            gsPM.StaysOpen = true;
            // StaysOpen is set after the items are added; gsPM_MenuItemClick closes the menu
            // itself by setting IsOpen to false.
            gsPM.MenuItemClick += gsPM_MenuItemClick;

        }
        /// <summary>
        /// Builds one menu item with the given size, code, order and text, adds it to gsPM and
        /// returns it. gsPM must already exist, which CreatePopup ensures by creating it first.
        /// </summary>
        public gsGridViewItemMenu CreatePopupMenuItem(int Width, int Height, string ItemCodigo, int ItemOrder, string ItemText)
        {
            gsGridViewItemMenu ViewIT = new gsGridViewItemMenu();
            ViewIT.BeginInit();
            ViewIT.Width = Width;
            ViewIT.Height = Height;

            ViewIT.ItemCodigo = ItemCodigo;
            ViewIT.ItemOrder = ItemOrder;
            ViewIT.ItemText = ItemText;
            ViewIT.EndInit();

            gsPM.AddItem(ViewIT);

            return ViewIT;
        }
        /// <summary>
        /// The menu is closed before the mode changes. The DateRangeMode setter then calls
        /// SetRangeMode, so the visible editors and the button image follow the choice. Unmatched
        /// codes only close the menu.
        /// </summary>
        private void gsPM_MenuItemClick(object sender, string codigo)
        {
            gsPM.IsOpen = false;

            switch (codigo)
            {
                case "Sin Fecha":
                    DateRangeMode = gsEnum.DateRangeModeEnum.All;
                    break;
                case "Año":
                    DateRangeMode = gsEnum.DateRangeModeEnum.Year;
                    break;
                case "Mes":
                    DateRangeMode = gsEnum.DateRangeModeEnum.Month;
                    break;
                case "Dia":
                    DateRangeMode = gsEnum.DateRangeModeEnum.Day;
                    break;
                case "Periodo":
                    DateRangeMode =  gsEnum.DateRangeModeEnum.Period;
                    break;
            }
        }
        /// <summary>
        /// Undoes the click handler's step of disabling the parent window, then gives focus back
        /// through gsCore.FocusMain, so the window becomes usable again however the menu closes.
        /// </summary>
        private void gsPM_Closed(object sender, EventArgs e)
        {
            ((Window)ParentWindow).IsEnabled = true;
            gsCore.FocusMain();
        }
        private void gsPM_ContextMenuClosing(object sender, ContextMenuEventArgs e)
        {
        }
        /// <summary>
        /// The parent window is disabled while the menu is open and re-enabled in gsPM_Closed. The
        /// popup is placed against the clicked button, and each item's enabled state is copied from
        /// its Page_*_Enabled flag before the menu opens, so flag changes made between clicks are
        /// picked up.
        /// </summary>
        private void _Content_Button_Mode_OnButtonsGridItemsClick(object sender, string ButtonCodigo)
        {
            ((Window)ParentWindow).IsEnabled = false;
            gsCore.RepositionPopup(gsPM, (UIElement)sender, gsCore.PopupAlignEnum.Left);

            gsPM.GetPopupMenuItemByCodigo("Sin Fecha").IsEnabled = page_All_Enabled;
            gsPM.GetPopupMenuItemByCodigo("Año").IsEnabled = page_Year_Enabled;
            gsPM.GetPopupMenuItemByCodigo("Mes").IsEnabled = page_Month_Enabled;
            gsPM.GetPopupMenuItemByCodigo("Dia").IsEnabled = page_Day_Enabled;
            gsPM.GetPopupMenuItemByCodigo("Periodo").IsEnabled = page_Period_Enabled;

            gsPM.IsOpen = true;
        }

    }
}
