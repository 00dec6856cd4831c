using System.Windows;
using System.Windows.Controls;
using System.Data;
using System.Windows.Media;
using System.Windows.Media.TextFormatting;

using pellaVo.Data;
using pellaVo.Abstract;
using static pellaVo.gsEnum;
using pellaVo;



namespace EVTEREL
{
    public class cParametros1 : gsGenericData
    {

        #region CLASS FIELD MEMBERS

        protected pAsistentePage pAP;

        protected gsAbstractEditLabel _LabelMain;
        protected gsAbstractEditLabel _LabelPrecio0;
        protected gsAbstractEditSwitch _ButtonPrecio0;
        protected gsAbstractEditLabel _LabelHora;
        protected gsAbstractEditSwitch _ButtonHora;
        protected gsAbstractEditLabel _LabelBloqueo;
        protected gsAbstractEditSwitch _ButtonBloqueo;


        private bool OpcPrecio0;
        private bool OpcHora;
        private bool OpcBloqueo;

        protected string ValorAnterior = "";

        #endregion CLASS FIELD MEMBERS [END]


        #region CLASS MEMBERS


        public cParametros1(object theParent)
            : base(null)
        {
            pAP = new pAsistentePage();
            pAP.BeginInit();
            pAP.Caption = gsLanguaje.GetLanguajeString("Parámetros adicionales");
            pAP.FrameOwner = (Canvas)theParent;
            pAP.EndInit();

            this.Parent = pAP._ContentCanvas;

            ((Canvas)theParent).Children.Clear();
            ((Canvas)theParent).Children.Add(pAP);


            gsGenericDataKind = gsGenericDataKindEnum.Grid;

            HelpCaption = "Ayuda - Parámetros adicionales";
            HelpMessage = "HELPPARAMETROS";
            return;
        }

        public override bool? CreateLayout(string id)
        {
            CreateComponents();
            LoadSelection();
            return true;
        }

        
        protected void CreateComponents()
        {

            _LabelMain = new gsAbstractEditLabel(this.Parent);
            _LabelMain.ElementBackground = new SolidColorBrush(Colors.Transparent);
            _LabelMain.ElementBorderBrush = new SolidColorBrush(Colors.Transparent);

            _LabelMain.Top = 60.0;
            _LabelMain.Left = 212.0;
            _LabelMain.Width = 600.0;
            _LabelMain.Height = 90.0;
            _LabelMain.Parent = this.Parent;

            _LabelMain.Caption = gsLanguaje.GetHelpString("INFOPARAMETROS");

            _LabelMain.CreateComponent();





            _LabelPrecio0 = new gsAbstractEditLabel(this.Parent);
            _LabelPrecio0.ElementBackground = new SolidColorBrush(Colors.Transparent);
            _LabelPrecio0.ElementBorderBrush = new SolidColorBrush(Colors.Transparent);

            _LabelPrecio0.Top = 150.0;
            _LabelPrecio0.Left = 35.5;
            _LabelPrecio0.Width = 200.0;
            _LabelPrecio0.Height = 150.0;
            _LabelPrecio0.Parent = this.Parent;

            _LabelPrecio0.Caption = gsLanguaje.GetHelpString("INFOPRECIO0");

            _LabelPrecio0.CreateComponent();

            _ButtonPrecio0 = new gsAbstractEditSwitch();
            _ButtonPrecio0.Top = 310.0;
            _ButtonPrecio0.Left = 35.5;
            _ButtonPrecio0.Width = 200.0;
            _ButtonPrecio0.Height = 44.0;
            _ButtonPrecio0.Parent = this.Parent;

            _ButtonPrecio0.ValueYes = "S";
            _ButtonPrecio0.ValueNo = "N";
            _ButtonPrecio0.TextYes = "Imprimir";
            _ButtonPrecio0.TextNo = "No Imprimir";


            _ButtonPrecio0.CreateComponent();




            _LabelHora = new gsAbstractEditLabel(this.Parent);
            _LabelHora.ElementBackground = new SolidColorBrush(Colors.Transparent);
            _LabelHora.ElementBorderBrush = new SolidColorBrush(Colors.Transparent);

            _LabelHora.Top = 150.0;
            _LabelHora.Left = 261.0;
            _LabelHora.Width = 200.0;
            _LabelHora.Height = 150.0;
            _LabelHora.Parent = this.Parent;

            _LabelHora.Caption = gsLanguaje.GetHelpString("INFOHORA");

            _LabelHora.CreateComponent();

            

            _ButtonHora = new gsAbstractEditSwitch();
            _ButtonHora.Top = 310.0;
            _ButtonHora.Left = 261.0;
            _ButtonHora.Width = 200.0;
            _ButtonHora.Height = 44.0;
            _ButtonHora.Parent = this.Parent;

            _ButtonHora.ValueYes = "S";
            _ButtonHora.ValueNo = "N";
            _ButtonHora.TextYes = "Imprimir";
            _ButtonHora.TextNo = "No Imprimir";

            _ButtonHora.CreateComponent();




            _LabelBloqueo = new gsAbstractEditLabel(this.Parent);
            _LabelBloqueo.ElementBackground = new SolidColorBrush(Colors.Transparent);
            _LabelBloqueo.ElementBorderBrush = new SolidColorBrush(Colors.Transparent);

            _LabelBloqueo.Top = 150.0;
            _LabelBloqueo.Left = 512.0;
            _LabelBloqueo.Width = 200.0;
            _LabelBloqueo.Height = 150.0;
            _LabelBloqueo.Parent = this.Parent;

            _LabelBloqueo.Caption = gsLanguaje.GetHelpString("INFOBLOQUEO");

            _LabelBloqueo.CreateComponent();



            _ButtonBloqueo = new gsAbstractEditSwitch();
            _ButtonBloqueo.Top = 310.0;
            _ButtonBloqueo.Left = 512.0;
            _ButtonBloqueo.Width = 200.0;
            _ButtonBloqueo.Height = 44.0;
            _ButtonBloqueo.Parent = this.Parent;

            _ButtonBloqueo.ValueYes = "S";
            _ButtonBloqueo.ValueNo = "N";
            _ButtonBloqueo.TextYes = "Bloquear";
            _ButtonBloqueo.TextNo = "No Bloquear";

            _ButtonBloqueo.CreateComponent();



            return;

        }


        public override bool CanClose()
        {

            bool _Venta = false;
            bool _Transformacion = false;
            bool _Traspaso = false;



           
            if (_ButtonPrecio0.GetValue() == "S") { _Venta = true; } else { _Venta = false; }


          
            if (_ButtonHora.GetValue() == "S") { _Transformacion = true; } else { _Transformacion = false; }


           
            if (_ButtonBloqueo.GetValue() == "S") { _Traspaso = true; } else { _Traspaso = false; }




            if (OpcPrecio0 != _Venta || OpcHora != _Transformacion || OpcBloqueo != _Traspaso)
            {
                bool? _Ret = new gsAbstractMessage(this.WindowParent)
                {
                    Kind = pellaVo.gsMessage.MensajeKind.Custom,
                    Message = gsLanguaje.GetLanguajeString("Ha cambiado la selección. ¿Desea guardar los cambios?"),
                    StackTrace = ""
                }.Run(this.WindowParent);

                if (_Ret == true)
                {
                    if (this.SaveSelection())
                    {
                        return true;
                    }
                    else { return false; }
                }
                else
                { return false; }
            }
            
            return true;
        }




        private void LoadSelection()
        {

            string _Valor = gsConfigData.GetConfig("CLNT", "PRECIO0");

            if (_Valor == "S")
            {
                _ButtonPrecio0.SetValue("S");
                gsConfigData.SetConfig("CLNT", "PRECIO0", "S");
                OpcPrecio0 = true;
            }
            else
            {
                _ButtonPrecio0.SetValue("N");
                gsConfigData.SetConfig("CLNT", "PRECIO0", "N");
                OpcPrecio0 = false;
            }


            _Valor = gsConfigData.GetConfig("CLNT", "HORA");

            if (_Valor == "S")
            {
                _ButtonHora.SetValue("S");
                gsConfigData.SetConfig("CLNT", "HORA", "S");
                OpcHora = true;
            }
            else
            {
                _ButtonHora.SetValue("N");
                gsConfigData.SetConfig("CLNT", "HORA", "N");
                OpcHora = false;
            }


            _Valor = gsConfigData.GetConfig("CLNT", "BLOQUEO");

            if (_Valor == "S")
            {
                _ButtonBloqueo.SetValue("S");
                gsConfigData.SetConfig("CLNT", "BLOQUEO", "S");
                OpcBloqueo = true;
            }
            else
            {
                _ButtonBloqueo.SetValue("N");
                gsConfigData.SetConfig("CLNT", "BLOQUEO", "N");
                OpcBloqueo = false;
            }



            return;
        }



        private bool SaveSelection()
        {

            bool _Venta = false;
            bool _Transformacion = false;
            bool _Traspaso = false;






            if (_ButtonPrecio0.GetValue() == "S") { _Venta = true; } else { _Venta = false; }



            if (_ButtonHora.GetValue() == "S") { _Transformacion = true; } else { _Transformacion = false; }


          
            if (_ButtonBloqueo.GetValue() == "S") { _Traspaso = true; } else { _Traspaso = false; }



            #region SALVAR DATOS

            if (_Venta == true)
            {
                gsConfigData.SetConfig("CLNT", "PRECIO0", "S");
            }
            else
            {
                gsConfigData.SetConfig("CLNT", "PRECIO0", "N");
            }

            if (_Transformacion == true)
            {
                gsConfigData.SetConfig("CLNT", "HORA", "S");
            }
            else
            {
                gsConfigData.SetConfig("CLNT", "HORA", "N");
            }

            if (_Traspaso == true)
            {
                gsConfigData.SetConfig("CLNT", "BLOQUEO", "S");
            }
            else
            {
                gsConfigData.SetConfig("CLNT", "BLOQUEO", "N");
            }



            #endregion SALVAR DATOS


            return true;

        }



        public override void Close()
        {
            this._LabelMain.Dispose();
            this._LabelMain = null;

            this._ButtonPrecio0.Dispose();
            this._ButtonPrecio0 = null;

            this._LabelPrecio0.Dispose();
            this._LabelPrecio0 = null;

            this._ButtonHora.Dispose();
            this._ButtonHora = null;

            this._LabelHora.Dispose();
            this._LabelHora = null;

            this._ButtonBloqueo.Dispose();
            this._ButtonBloqueo = null;

            this._LabelBloqueo.Dispose();
            this._LabelBloqueo = null;
            

            base.Close();
        }




        #endregion CLASS MEMBERS [END]
    }
}
