/*
 * Holds four plain values for timber design: KMod, GammaM, SoughtUtilizationRatio and Activated.
 * Each is read and written directly with no checks, so until set they stay 0 and false.
 */
using Emu.Structural.Elements;

namespace Emu.Structural.Design
{
    public class TimberDesignParameters : IDesignParameters
    {
        double _kmod;
        double _gamma_m;
        double _sought_utilization_ratio;
        bool _activated;

        #region MyRegion
        public double KMod
        {
            get { return _kmod; }

            set { _kmod = value; }
        }

        public double GammaM
        {
            get { return _gamma_m; }

            set { _gamma_m = value; }
        }
        #endregion
        public bool Activated
        {
            get
            {
                return _activated;
            }

            set
            {
                _activated = value;
            }
        }



        /// <summary>
        /// SpringSurfController keeps an instance of this class as its DesigParameters.
        /// </summary>
        public double SoughtUtilizationRatio
        {
            get { return _sought_utilization_ratio; }

            set { _sought_utilization_ratio = value; }
        }

    }
}
