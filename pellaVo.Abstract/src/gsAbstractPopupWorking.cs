/*
 * Wraps a pellaVo.WPF.gsPopupWorking popup that carries a message text. The constructor builds the
 * popup, and CreateComponent initializes it closed. Show, Hide and Visible open and close it and
 * swallow any exception. Mensaje passes through to the popup.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace pellaVo.Abstract
{
    //
    //  (WPF) Esto no necesita ninguna Clase especial
    // 
    public class gsAbstractPopupWorking
    {
        /// <summary>
        /// Public and assignable from outside; the null checks below cover it being set to null.
        /// </summary>
        public pellaVo.WPF.gsPopupWorking fVK;

        private Visual formularioParent;

        public Visual FormularioParent
        {
            get
            {
                return this.formularioParent;
            }
            set
            {
                this.formularioParent = value;

                this.FormularioParentChanged();
            }
        }

        public Boolean Visible
        {
            get
            {
                return this.IsVisible();
            }
            set
            {
                if (value)
                    this.Show();
                else this.Hide();
            }
        }

        /// <summary>
        /// With no popup, the getter returns an empty string and the setter drops the value.
        /// </summary>
        public String Mensaje
        {
            get
            {
                if (this.fVK != null)
                {
                    return this.fVK.Mensaje;
                }
                else
                {
                    return "";
                }

            }
            set
            {
                if (this.fVK != null)
                {
                    this.fVK.Mensaje = value;
                }
            }
        }


        public gsAbstractPopupWorking(string Mensaje)
        {
            this.fVK = new pellaVo.WPF.gsPopupWorking(Mensaje);
        }

        public void CreateComponent()
        {
            fVK.BeginInit();
            fVK.EndInit();
            // IsOpen is set to false after EndInit, so the popup starts closed until Show is
            // called.
            fVK.IsOpen = false;
        }

        private void FormularioParentChanged()
        {
        }

        //****************************************************
        //  Metodos que utiliza el gestor de trasnsacciones   
        //****************************************************

        public void Show()
        {
            try
            {
                if (fVK != null)
                    fVK.Show();
            }
            catch
            {
            }
        }

        public void Hide()
        {
            try
            {
                if (fVK != null)
                    fVK.Hide();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Reports IsOpen. A null popup and an exception both read as not visible.
        /// </summary>
        public Boolean IsVisible()
        {
            try
            {
                if (fVK != null)
                    return fVK.IsOpen;

                return false;
            }
            catch
            {
                return false;
            }
        }
    }
}
