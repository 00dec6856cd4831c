/*
 * Holds the list of device models for one device kind, plus an untyped ModelsSource slot.
 * GetModelByCode looks up a model in that list by its device code.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace pellaVo.Persistence
{
    public class gsDeviceModels
    {
        #region Implementacion de constructores

        public gsDeviceModels(gsEnum.DeviceKindEnum deviceKind)
        {
            this._deviceKind = deviceKind;
            this._models = new List<gsDeviceModel>();
        }

        #endregion

        #region Implementacion de atributos

        private readonly gsEnum.DeviceKindEnum _deviceKind;

        public gsEnum.DeviceKindEnum DeviceKind
        {
            get { return this._deviceKind; }
        }

        private List<gsDeviceModel> _models;

        public List<gsDeviceModel> Models
        {
            get { return this._models; }
        }

        /// <summary>
        /// Untyped and protected, so subclasses can reach it directly; nothing in this class reads
        /// it.
        /// </summary>
        protected Object modelsSource;

        public Object ModelsSource
        {
            get { return modelsSource; }
            set { modelsSource = value; }
        }

        #endregion

        #region Implementacion de metodos

        /// <summary>
        /// Scans in list order and returns the first model whose DeviceCode matches by
        /// case-sensitive ordinal string comparison, or null when none does or the list is empty.
        /// </summary>
        public gsDeviceModel GetModelByCode(string code)
        {
            for (int i = 0; i < this.Models.Count(); i++)
            {
                if (this.Models[i].DeviceCode == code) return this.Models[i];
            }
            return null;
        }
        #endregion
    }
}
