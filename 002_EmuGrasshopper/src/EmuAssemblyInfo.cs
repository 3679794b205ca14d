using System;
using System.Drawing;
using Emu.Grasshopper.Properties;
using Grasshopper.Kernel;

namespace Emu.Grasshopper
{
    /// <inheritdoc />
    public class EmuAssemblyInfo : GH_AssemblyInfo
    {
        private static bool _licenseOk;

        /// <inheritdoc />
        public EmuAssemblyInfo()
        {
            _licenseOk = CheckLicenceExpiryDate();
        }

        /// <inheritdoc />
        public override string AssemblyName => "Emu Grasshopper";

        /// <inheritdoc />
        public override Bitmap Icon => Resources.GH_Model;

        /// <inheritdoc />
        public override string AuthorName => "Sample Author";

        /// <inheritdoc />
        public override string AuthorContact => "author@plugin-site.example";

        /// <inheritdoc />
        public override string AssemblyDescription => "Tools for interactive non-linear structural analysis";

        /// <inheritdoc />
        public override GH_LibraryLicense License
        {
            get
            {
                if(CheckLicenceExpiryDate())
                    return GH_LibraryLicense.opensource;

                return GH_LibraryLicense.free;
            }
        }

        /// <summary>
        /// Tells if the license is oK
        /// </summary>
        public static bool LicenseOk
        {
            get { return true; }
        }

        /// <summary>
        /// Necessart when license is expired
        /// </summary>
        /// <param name="component"></param>
        public static void LeaveComponent(GH_Component component)
        {
            component.AddRuntimeMessage(GH_RuntimeMessageLevel.Error,
                "Sorry Pal. This version of EMU has expired.\n\n Check http://plugin-site.example/emu" +
                " for latest updates");
        }

        /// <summary>
        /// Check if license is nok
        /// </summary>
        /// <returns></returns>
        private static bool CheckLicenceExpiryDate()
        {
            DateTime expiryDate = new DateTime(2019, 6, 1, 23, 59, 59);

            if (DateTime.Now.CompareTo(expiryDate) > 0)
                return false;

            return true;
        }

        /// <inheritdoc />
        public override Guid Id => new Guid("6C9B9320-58BA-4190-B163-C105AEACFF50");
    }
}
