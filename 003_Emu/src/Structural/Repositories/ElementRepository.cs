/*
 * Stores model elements using the list storage and lookups of ListRepository.
 */
using Emu.Structural.Elements;

namespace Emu.Structural.Repositories
{
    public class ElementRepository : ListRepository<IElement>
    {
        public ElementRepository()
            :base()
        {

        }

    }
}
