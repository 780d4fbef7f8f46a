/*
 * Adds named, typed components with default values to a device-description struct type, labelling
 * each with a text reference built from its own name.
 */
#region Using directives
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;
#endregion

namespace PELTELOR.ElreVia.ProfinetIO.Import
{
    internal class DevdescStructBuilder
    {
        private readonly IBuilderStructType structType;
        private readonly StringRefFactory textFactory;


        internal DevdescStructBuilder(IBuilderStructType structType, StringRefFactory textFactory)
        {
            this.structType = structType;
            this.textFactory = textFactory;
        }

        internal void AddComponent(string name, string type, IBuilderValueType defaultValue)
        {
            // The name fills both text-lookup arguments; structType must also implement
            // IBuilderAddComponent, or the cast below throws InvalidCastException.
            IBuilderStringRef componentNameTextRef = textFactory.GetStringRef(name, name);
            ((IBuilderAddComponent)structType).AddComponent(name, type, defaultValue, componentNameTextRef);
        }
    }
}
