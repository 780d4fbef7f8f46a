/*
 * Base for components that report origin variables. Once all system instances exist, it registers
 * itself with the IStoreOriginVariable system instance. It also gives subclasses a helper that
 * turns a device binding and a position id into an OriginVariable. The helper finds, by reflection
 * over the binding type and its base types, the property whose PositionIdAttribute matches the id
 * and offset. It then shifts the position by the device index when the binding is indexed. By
 * default GetOriginVariables yields nothing; subclasses override it to report their variables.
 */
using DeviceBinding;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Protocols.Verifiers
{
    public class BaseVerifyOriginVariable : PELTELOR.ElreVia.Core.Components.ISystemInstanceRequiresInitialization, IVerifyOriginVariable
    {
        /// <summary>
        /// Needs no setup; registration with the store happens later, in
        /// OnAllSystemInstancesAvailable.
        /// </summary>
        public BaseVerifyOriginVariable()
        {
        }

        /// <summary>
        /// The default yields an empty sequence, so a subclass that does not override this reports
        /// no variables.
        /// </summary>
        [Obsolete("MULTI-TARGET.")]
        public virtual IEnumerable<OriginVariable> GetOriginVariables()
        {
            yield break;
        }

        public void OnAllSystemInstancesAvailable()
        {
            //In GetOriginVariables(), an IDevice is needed, but an IDevice is not available
            //if it is not attached in the OnStart(). Therefor, to get this service,
            //this method OnAllSystemInstancesAvailable() must be implemented.

            AttachOriginVariable();
        }

        /// <summary>
        /// The binding type must declare a property whose PositionIdAttribute matches positionId
        /// and offset, because the result of GetProperty is used without a null check;
        /// deviceBinding.MetaObject supplies the project handle and the guid.
        /// </summary>
        protected static OriginVariable CreateOriginVariable(IDeviceBinding deviceBinding, string variable,
            long positionId, short? offset = null)
        {
            // This is null when the binding does not implement IDeviceIndexed, and then the
            // position is left unshifted.
            var deviceIndexed = deviceBinding as IDeviceIndexed;

            var propertyInfo = GetProperty(deviceBinding.GetType(), positionId, offset);
            // Only the first PositionIdAttribute is read, and inherited attributes count.
            var positionAttribute = propertyInfo.GetCustomAttributes(typeof(PositionIdAttribute), true)
                .FirstOrDefault() as PositionIdAttribute;

            var hasAttribute = positionAttribute != null;

            // If the attribute has no Offset, the value falls back to 0, so PositionOffset is
            // always set from a non-null value.
            short? postitionOffset = hasAttribute && positionAttribute.Offset != null
                ? positionAttribute.Offset
                : (short)0;

            // Without an attribute the position is -1. Example: an attribute Position of 100 on a
            // binding with Index 3 gives PositionId 103; a binding that is not indexed keeps 100.
            long positon = hasAttribute ? positionAttribute.Position : -1;
            positon = deviceIndexed != null ? positon + deviceIndexed.Index : positon;

            // DataLocation, Type, Size and IsOutput are left at their default values here.
            return new OriginVariable
            {
                ProjectHandle = deviceBinding.MetaObject.ProjectHandle,
                ObjectGuid = deviceBinding.MetaObject.ObjectGuid,
                VariableName = variable,
                PositionId = positon,
                PositionOffset = postitionOffset.Value
            };
        }

        /// <summary>
        /// Walks from bindingType up through its base types, checking public properties. It returns
        /// the first property whose first PositionIdAttribute has a Position equal to positionId
        /// and an Offset equal to offset, or null if none is found.
        /// </summary>
        private static System.Reflection.PropertyInfo GetProperty(Type bindingType, long positionId, short? offset)
        {
            var type = bindingType;
            do
            {
                foreach (var propertyInfo in type.GetProperties())
                {
                    var positionAttributes = propertyInfo.GetCustomAttributes(typeof(PositionIdAttribute), true);
                    if (positionAttributes.Length > 0)
                    {
                        var postionIdAtribute = positionAttributes[0] as PositionIdAttribute;
                        if (postionIdAtribute.Position == positionId)
                        {
                            // The offsets are compared as nullable ints, so null matches only
                            // null. Example: attribute Offset 2 with offset 2 matches; attribute
                            // Offset null with offset 0 does not.
                            var paComputed = postionIdAtribute.Offset != null ? (int)postionIdAtribute.Offset.Value : (int?)null;
                            var offsetComputed = offset != null ? (int)offset.Value : (int?)null;

                            if (paComputed == offsetComputed)
                            {
                                return propertyInfo;
                            }
                        }
                    }
                }
                // The loop stops after System.Object, whose BaseType is null.
                type = type.BaseType;
            }
            while (type != null);
            return null;
        }

        private void AttachOriginVariable()
        {
            // The store is resolved from the component manager singleton, so it must already be
            // registered when this runs.
            var store = PELTELOR.ElreVia.Core.Components.ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IStoreOriginVariable>();
            store.AddVerifyOriginVariables(this);
        }
    }
}
