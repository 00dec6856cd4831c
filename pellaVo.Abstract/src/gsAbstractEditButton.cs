/*
 * Adapts a gsEditButton WPF control to the gsAbstractEditBaseControl model. Properties set on this
 * object are copied into a new gsEditButton when CreateComponent runs. Later changes reach it
 * through the ButtonText setter and OtherPropertiesChanged. The control's button click is raised
 * again as OnAbstractButtonClick with this wrapper as sender.
 */
using pellaVo.Persistence;  //<-- "pellaVo" DLLs!! 
using System;
using pellaVo.WPF;

namespace pellaVo.Abstract
{
    public class gsAbstractEditButton : gsAbstractEditBaseControl
    {
        protected string   buttonText;
        /// <summary>
        /// Null until CreateComponent runs, which is why ButtonText, OtherPropertiesChanged and
        /// DestroyComponent check it first.
        /// </summary>
        private gsEditButton gsEB;
    

        public string ButtonText
        {
            get { return buttonText; }
            set
            {
                // Assigning the same text again does nothing, so the control is only touched on a
                // real change.
                if (buttonText != value)
                {
                    buttonText  = value;
                    if (gsEB != null)
                    {
                        gsEB.ButtonText = buttonText;
                    }
                }
            }
        }


        public gsAbstractEditButton():base(){}
        public gsAbstractEditButton(object theParent):base(theParent){}

        /// <summary>
        /// Each call builds a new gsEditButton and overwrites gsEB. Values are copied inside
        /// BeginInit/EndInit, and only afterwards are handlers attached and the control's own
        /// CreateComponent called.
        /// </summary>
        public void CreateComponent()
        {
            this.gsEB = new gsEditButton();
            this.gsEB.BeginInit();
            this.gsEB.Caption = this.Caption;
            this.gsEB.ButtonText = this.ButtonText;
            this.gsEB.Left = this.Left;
            this.gsEB.Top = this.Top;
            this.gsEB.Width = this.Width;
            this.gsEB.Height = this.Height;
            this.gsEB.OnlyRead = this.OnlyRead;
            this.gsEB.Required = this.Required;
            this.gsEB.Parent = this.Parent;
            this.gsEB.Editor = null;
            this.gsEB.DataSource = null;
            this.gsEB.EndInit();
            this.gsEB.OnControlValueChanged += new gsEditBaseControl.ControlValueChangedHandler(this.gsTE_OnControlValueChanged);
            this.gsEB.OnButtonClick += new gsEditButton.ButtonClickHandler(this.gsEB_OnButtonClick);
            this.gsEB.CreateComponent();
            this.SetInitialValue();
        }


        public delegate void AbstractEditButtonClickHandler(object sender);
        public event AbstractEditButtonClickHandler OnAbstractButtonClick;

        /// <summary>
        /// The inner control's sender is dropped; subscribers always see this wrapper.
        /// </summary>
        private void gsEB_OnButtonClick(object sender)
        {
            if (this.OnAbstractButtonClick != null)
            { 
                this.OnAbstractButtonClick(this);
            }
        }


        /// <summary>
        /// Runs the base teardown first. The null check covers a call made before CreateComponent.
        /// </summary>
        protected override void DestroyComponent()
        {
            base.DestroyComponent();
            if (this.gsEB != null)
            {
                this.gsEB.Dispose();
            }
        }
        private void gsTE_OnControlValueChanged(object sender, object newvalue)
        {   
        }

        private void SetInitialValue()
        {
        }

        /// <summary>
        /// Only Enabled (as IsEnabled), OnlyRead and Visible are pushed to an existing control
        /// here. Caption, position and size are copied only at creation.
        /// </summary>
        protected override void OtherPropertiesChanged()
        {
            base.OtherPropertiesChanged();
            if (gsEB!=null)
            {
                gsEB.IsEnabled = this.Enabled;
                gsEB.OnlyRead = this.OnlyRead;
                gsEB.Visible = this.Visible;
            }
        }



        /// <summary>
        /// Returns null before CreateComponent has run.
        /// </summary>
        public override Object GetVisualObject()
        {
            return this.gsEB;
        }



    }
}
