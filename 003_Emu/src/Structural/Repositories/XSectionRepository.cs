/*
 * Stores cross-sections and finds them by integer index or text key, with a default section that
 * is only what a caller sets.
 */
using Emu.Data;
using Emu.Structural.CrossSection;

namespace Emu.Structural.Repositories
{
    public class XSectionRepository:ListRepository<XSection>
    {
        private XSection _defaultXSection;

        public XSection GetSectionWithIndex(int index)
        {
            return DataUtilities.FindObject(index, InternalStore);
        }

        public XSection DefaultXSection
        {
            get
            {
                // Unlike the material default, nothing is created here, so this is null until
                // assigned.
                return _defaultXSection;
            }
            set
            {
                _defaultXSection = value;
            }
        }

        /// <summary>
        /// First cross-section whose TextIndex matches, or null.
        /// </summary>
        public XSection GetSectionWithTextIndex(string textId)
        {
            foreach (var m in _internalStore)
            {
                // A null textId matches a section whose TextIndex is null.
                if (m.TextIndex == textId)
                {
                    return m;
                }
            }
            return null;
        }
    }
}
