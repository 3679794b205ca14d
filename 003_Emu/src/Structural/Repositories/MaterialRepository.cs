/*
 * Stores materials in a list and finds them by integer index or text key, creating a steel default
 * on the first request.
 */
using System;
using Emu.Data;
using Emu.Structural.Material;

namespace Emu.Structural.Repositories
{
    public class MaterialRepository:ListRepository<IMaterial>
    {
        private IMaterial _defaultMaterial;

        public IMaterial DefaultMaterial
        {
            get
            {
                if (_defaultMaterial != null)
                {
                    return _defaultMaterial;
                }

                var material= GenericElasticMaterial.TypicalSteelMaterial;
                // The index is the store count before adding, so with three materials stored the
                // default gets Index 3; later calls return this same instance.
                material.Index = _internalStore.Count;
                _internalStore.Add(material);
                _defaultMaterial = material;
                return _defaultMaterial;
            }
        }

        public IMaterial GetMaterialWithIndex(int index)
        {
            return DataUtilities.FindObject(index, InternalStore);
        }

        public IMaterial GetMaterialWithTextIndex(string textId)
        {
            foreach (var m in _internalStore)
            {
                // First match wins; a null textId matches a material whose TextIndex is null.
                if (m.TextIndex == textId)
                {
                    return m;
                }
            }
            return null;
        }
    }
}
