/*
 * Holds isotropic linear-elastic constants with an integer index and an optional text key used for
 * repository lookup; the parameterless constructor chains through to the full one, leaving
 * TextIndex null.
 */
using System;

namespace Emu.Structural.Material
{
    public class GenericElasticMaterial : ILinearElasticMaterial
    {
        /// <summary>
        /// Defaults are index 0, density 7700, E 210E9, Poisson 0.3 and the shear modulus as
        /// written.
        /// </summary>
        public GenericElasticMaterial() : this(0, 7700, 210E9, 0.3, 78066914498.141266)
        {
        }

        public GenericElasticMaterial(int index, double dens, double eMod, double poisson, double shearMod, String textId)
        {
            Rho = dens;
            E = eMod;
            Nu = poisson;
            G = shearMod;
            Index = index;
            TextIndex = textId;
        }

        public GenericElasticMaterial(int index, double dens, double eMod, double poisson, double shearMod) : this(index, dens, eMod, poisson, shearMod, null)
        {
        }

        public double Rho { get; set; }
        public int Index { get; set; }
        public double Nu { get; set; }
        public double G { get;  set; }
        public double E { get;  set; }
        public string TextIndex { get; set; }

        public static string Description(double E, double dens)
        {
            // E is divided by 1e9 and shown with at most one decimal, so 210E9 and 7700 give
            // "E=210 GPa, Dens=7700 kg/m³".
            return string.Format("E={0:.#} GPa, Dens={1} kg/m³", E/1e9, dens);
        }

        public override string ToString()
        {
            return Description(E, Rho);
        }

        /// <summary>
        /// A spring steel or cable material with E=210 GPa, and rho=7700 kg/m³.
        /// </summary>
        public static GenericElasticMaterial TypicalSteelMaterial { get { return new GenericElasticMaterial(); } }
    }
}
