/*
 * Counts how many elements a language-model type occupies. A null type gives 0, an array type is
 * passed with the application and scope GUIDs to the injected array counter, and any other type
 * counts as 1.
 */
namespace DeviceBinding.Mappings.Services
{
    using System;
    using CommunityToolkit.Diagnostics;
    using static DeviceBinding.AP;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.LanguageModel;

    [TypeGuid("{DAC5881E-9962-48F1-9115-ED3D4E5752B0}")]
    internal class CountElementsOfType : ICountElementsOfType
    {
        private readonly CdsObjectsHelper.LanguageModel.Services.ICountArrayElements countArrayElements;

        /// <summary>
        /// Takes the array counter from the shared Deps locator. The other constructor rejects a
        /// null counter, so Execute can rely on it.
        /// </summary>
        public CountElementsOfType()
            : this(Deps.CountArrayElements)
        {
        }

        public CountElementsOfType(CdsObjectsHelper.LanguageModel.Services.ICountArrayElements countArrayElements)
        {
            Guard.IsNotNull(countArrayElements, nameof(countArrayElements));

            this.countArrayElements = countArrayElements;
        }

        public int Execute(Guid applicationGuid, Guid scopeGuid, IType type)
        {
            if (type == null)
            {
                return 0;
            }

            if (type is IArrayType arrayType)
            {
                return this.countArrayElements.Execute(applicationGuid, scopeGuid, arrayType);
            }

            return 1;
        }
    }
}
