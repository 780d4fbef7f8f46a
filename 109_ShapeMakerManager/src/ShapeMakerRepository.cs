/*
 * Maps device types to shape maker types and builds a shape maker for a device. The map is filled
 * in OnAllSystemInstancesAvailable, where every loader from AP.Deps binds pairs into one
 * ShapeBuilder. Calls to CreateShapeMaker made before that see an empty map and take the plain
 * fallback.
 */
using PELTELOR.ElreVia.Core.Components;
using DevicesShapeControllers.DevicesBase;
using System;
using NetExtensions;
using System.Collections.Generic;
using ShapeMakerManager.Wrappers;
using CommunityToolkit.Diagnostics;
using DevicesShapeMakers.ShapeMakers.DevicesBase;
using ShapeMakerManager.Wrappers.Base;
using static ShapeMakerManager.AP;

namespace ShapeMakerManager
{
    [TypeGuid("{560DA11A-230E-4D96-BD7E-BE22AE944235}")]
    [SystemInterface("IShapeMakerRepository")]
    internal class ShapeMakerRepository : IShapeMakerRepository, ISystemInstanceRequiresInitialization
    {
        private readonly Dictionary<Type, Type> repository = new Dictionary<Type, Type>();

        public void OnAllSystemInstancesAvailable()
        {
            var shapeBuilder = new ShapeBuilder();
            foreach (var shapeLoader in Deps.CreateShapeLoaders())
                shapeLoader.Load(shapeBuilder);


            repository.AddRange(shapeBuilder.GetBindedTypes());
        }

        internal DeviceShapeMaker CreateShapeMaker(IDeviceBase deviceBase)
        {
            Guard.IsNotNull(deviceBase, nameof(deviceBase));
            var deviceBaseWrapper = WrapperFactory.CreateBaseWrapper(deviceBase);
            var deviceBaseType = deviceBase.GetType();

            // The lookup uses the exact runtime type, so a subclass of a bound device type has no
            // entry unless it is bound too.
            return repository.TryGetValue(deviceBaseType, out var deviceShapeMakerType) ? 
                CreateShapeMakerFrom(deviceShapeMakerType, deviceBaseWrapper) : 
                CreateShapeMakerFrom(deviceBaseWrapper);
        }

        /// <summary>
        /// Activator needs a public constructor on the bound type that takes the wrapper; otherwise
        /// it throws MissingMethodException.
        /// </summary>
        private static DeviceShapeMaker CreateShapeMakerFrom(Type deviceShapeMakerType, DeviceBaseWrapper deviceBaseWrapper)
        {
            return (DeviceShapeMaker)Activator.CreateInstance(deviceShapeMakerType, deviceBaseWrapper);
        }

        private static DeviceShapeMaker CreateShapeMakerFrom(DeviceBaseWrapper deviceBaseWrapper)
        {
            // Without a binding, only devices wrapped as a plain DeviceBaseWrapper get the base
            // DeviceShapeMaker; a ModuleBase, for example, gets a ModuleBaseWrapper and so throws
            // here.
            if(deviceBaseWrapper.GetType() != typeof(DeviceBaseWrapper))
                throw new InvalidOperationException($"{deviceBaseWrapper.DeviceBase.GetType().Name} should have a binding to a DeviceShapeMaker class.");

            return new DeviceShapeMaker(deviceBaseWrapper);
        }
    }
}
