using System;

namespace Emu.Structural.Material
{
    /// <summary>
    /// Note that these are average material quantities, for use in ULS calculations multiply by the appropriate load factor
    /// </summary>
    public class TimberMaterial : IOrtotropicMaterial
    {
        /// <summary>
        /// Strengths and moduli are plain fields with no unit conversion; the density properties
        /// are in kg/m³.
        /// </summary>
        public int Index { get; set; }

        public double Nu
        {
            get { return _nu; }
            set { _nu = value; }
        }

        /// <summary>
        /// obsolete, use shear values as stipulated in NZS3603.2011 8.2.3.9
        /// </summary>
        [Obsolete("For timber, use either G05 or Gmean")]
        public double G {
            // Kept only so the material can serve the isotropic interface; reads and writes go
            // straight to Gmean.
            get { return Gmean; }
            set { Gmean = value; }
        }

        /// <summary>
        /// obsolete, use Youngs Mod values as stipulated in NZS3603.2011 8.2.3.6
        /// </summary>
        [Obsolete("For timber, use either E05 or Emean")]
        public double E {
            // Reading E gives the mean modulus parallel to the grain, not the 5% value, so a
            // stiffness check that wants E0_05 must ask for it directly.
            get { return E0mean; }
            set { E0mean = value; }
        }

        [Obsolete("For timber, use either roh_k or roh_mean")]
        public double Rho {
            // Maps to the mean density; Rho_k, the 5% value, is never returned through this
            // property.
            get { return Rho_mean; }
            set { Rho_mean = value; }
        }

        private double _nu;
        private string _name;
        private double _Fmk;
        private double _Ft0k;
        private double _Ft90k;
        private double _Fc0k;
        private double _fc90k;
        private double _fvk;
        private double _E0_05;
        private double _E0mean;
        private double _E90mean;
        private double _Gmean;
        private double _Rho_k;
        private double _Rho_mean;

        /// <summary>
        /// Name
        /// </summary>
        public string Name {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// Fm;k bending
        /// </summary>
        public double Fmk {
            get { return _Fmk; }
            set { _Fmk = value; }
        }

        /// <summary>
        /// Ft;0;k Tension strength parallel to grain
        /// </summary>
        public double Ft0k {
            get { return _Ft0k; }
            set { _Ft0k = value; }
        }

        /// <summary>
        /// Ft;90;k Tension strength perpandicular to grain
        /// </summary>
        public double Ft90k {
            get { return _Ft90k; }
            set { _Ft90k = value; }
        }

        /// <summary>
        /// Fc;0;k Compression strength parallel to grain
        /// </summary>
        public double Fc0k {
            get { return _Fc0k; }
            set { _Fc0k = value; }
        }

        /// <summary>
        /// fc;90;k Compression strength perpendicular to grain
        /// </summary>
        public double fc90k {
            get { return _fc90k; }
            set { _fc90k = value; }
        }

        /// <summary>
        /// fvk Shear strength
        /// </summary>
        public double fvk {
            get { return _fvk; }
            set { _fvk = value; }
        }

        /// <summary>
        /// Youngs modulus parallel to grain, 5% exclusive
        /// </summary>
        public double E0_05 {
            get { return _E0_05; }
            set { _E0_05 = value; }
        }

        /// <summary>
        /// enter E0mean
        /// </summary>
        public double E0mean {
            get { return _E0mean; }
            set { _E0mean = value; }
        }

        /// <summary>
        /// enter E90mean
        /// </summary>
        public double E90mean {
            get { return _E90mean; }
            set { _E90mean = value; }
        }

        /// <summary>
        /// Gmean
        /// </summary>
        public double Gmean {
            get { return _Gmean; }
            set { _Gmean = value; }
        }

        /// <summary>
        /// Rho;k 5% exclusive density in kg/m³
        /// </summary>
        public double Rho_k {
            get { return _Rho_k; }
            set { _Rho_k = value; }
        }

        /// <summary>
        /// Rho;mean mean density in kg/m³
        /// </summary>
        public double Rho_mean {
            get { return _Rho_mean; }
            set { _Rho_mean = value; }
        }

        public override string ToString()
        {
            // Strengths print with one decimal and moduli in exponent form; densities are rounded
            // to whole numbers.
            return String.Format("Fmk={0:.#} Ft0k={1:.#} Ft90k={2:.#} Fc0k={3:.#} fc90k={4:.#} fvk={5:.#}\nE0_05={6:.###e0} E0mean={7:.###e0} E90mean={8:.##e0} Gmean={9:.##e0}\nRho_k={10:0} Rho_mean={11:0}", Fmk, Ft0k, Ft90k, Fc0k, fc90k, fvk, E0_05, E0mean, E90mean, Gmean, Rho_k, Rho_mean);
        }

        /// <summary>
        /// Always null, so GetMaterialWithTextIndex can only find a timber material when asked for
        /// a null id.
        /// </summary>
        public string TextIndex
        {
           get{ return null;}
        }
    }
}
