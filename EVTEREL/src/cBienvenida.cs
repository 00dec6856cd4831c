/*
 * Builds a welcome screen. The constructor replaces whatever the parent canvas holds with an
 * assistant page, captions it by cCore._Version, and then makes that page's content canvas this
 * form's parent. CreateFields adds one label whose help key also depends on the version.
 */
namespace EVTEREL
{
    using pellaVo;
    using pellaVo.Data;
    using System.Windows.Controls;

    internal class cBienvenida : gsGenericData
    {
        protected pAsistentePage pAP;
		public string HelpCaption;
		public string HelpMessage;

        /// <summary>
        /// theParent must be a Canvas or the casts throw. The base gets null, and the real parent
        /// is assigned at the end.
        /// </summary>
        public cBienvenida(object theParent) : base(null)
        {
            this.pAP = new pAsistentePage();
            ((Canvas) theParent).Children.Clear();
            ((Canvas) theParent).Children.Add(this.pAP);
            this.pAP.BeginInit();
            // If the version is neither 0 nor 1, no caption is set.
            switch (cCore._Version)
            {
                case 0:
                    this.pAP.Caption = gsLanguaje.GetLanguajeString("Bienvenido a EVTEREL/one");
                    break;

                case 1:
                    this.pAP.Caption = gsLanguaje.GetLanguajeString("Bienvenido a EVTEREL/pro");
                    break;
            }
            this.pAP.FrameOwner = (Canvas) theParent;
            this.pAP.EndInit();
            // Fields added afterwards land inside the page's content area rather than the outer
            // frame.
            base.Parent = this.pAP._ContentCanvas;
			this.HelpCaption = "Ayuda General";
			this.HelpMessage = "HELPGENERAL";
        }

        protected override void CreateFields()
        {
            base.CreateFields();
            // Any version other than 0 or 1 adds no label.
            switch (cCore._Version)
            {
                case 0:
					//Label: x=200, y=270, ancho=624, alto=200;
					base.EditorAdd("main", pellaVo.gsEnum.EditorKindEnum.Label, "Lb_Fin", null, 200, 270, 624, 200, "HELPREF:BIENVENIDAONE", null, "DM_STRING");
                    return;

                case 1:
					//Label: x=200, y=270, ancho=624, alto=200;
					base.EditorAdd("main", pellaVo.gsEnum.EditorKindEnum.Label, "Lb_Fin", null, 200, 270, 624, 200, "HELPREF:BIENVENIDAPRO", null, "DM_STRING");
					return;
            }
        }

		/// <summary>
		/// Empty override, so actions on this screen do nothing.
		/// </summary>
		public override void gsGenericData_ActionClicked(object sender, string datasourceid, string codigo)
		{
		}
    }
}
