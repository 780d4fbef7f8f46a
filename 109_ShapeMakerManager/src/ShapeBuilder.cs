/*
 * Collects device-type to shape-maker-type pairs: loaders call Bind, and the repository later
 * reads them all through GetBindedTypes once loading ends.
 */
using System;
using System.Collections.Generic;
using CommunityToolkit.Diagnostics;
using DevicesShapeControllers.DevicesBase;
using DevicesShapeMakers.ShapeMakers.DevicesBase;

namespace ShapeMakerManager
{
    internal class ShapeBuilder : IShapeBuilder
    {
        private readonly Dictionary<Type, Type> bindedTypes = new Dictionary<Type, Type>();

        public void Bind<TDeviceBase, TShapeMaker>()
            where TDeviceBase : IDeviceBase, new()
            where TShapeMaker : class
        {
            var deviceBaseType = typeof(TDeviceBase);
            var shapeMakerType = typeof(TShapeMaker);

            if (!typeof(IDeviceBase).IsAssignableFrom(deviceBaseType)) throw new InvalidOperationException($"TDeviceBase must extend IDeviceBase");
            // TShapeMaker is only constrained to class, so its DeviceShapeMaker base is checked
            // here at run time.
            if (!typeof(DeviceShapeMaker).IsAssignableFrom(shapeMakerType)) throw new InvalidOperationException($"TShapeMaker must extend DeviceShapeMaker");

            // Dictionary.Add throws ArgumentException if a device type is bound twice, so each
            // device type has at most one shape maker.
            bindedTypes.Add(deviceBaseType, shapeMakerType);
        }

        internal IEnumerable<KeyValuePair<Type, Type>> GetBindedTypes()
        {
            return bindedTypes;
        }
    }
}
