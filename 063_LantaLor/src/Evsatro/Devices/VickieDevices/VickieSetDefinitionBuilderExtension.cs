namespace Evsatro.Devices.VickieDevices
{
    using System;
    using System.Linq;
    using Evsatro.Devices.ShapeControllers.DevicesBase;
    using NextoSet;
    using NextoVickie;

    /// <summary>
    /// Adds the device set of one diagram-editor device family to a Vickie set definition builder.
    /// </summary>
    public static class VickieSetDefinitionBuilderExtension
    {
        /// <summary>
        /// The library category (band) of the CPUs.
        /// </summary>
        public const int CpuCategory = 43000;

        /// <summary>
        /// Adds a set definition for the bus device: its devices are the CPU types of the family,
        /// each its own target.
        /// </summary>
        /// <typeparam name="T">The tag of the set.</typeparam>
        /// <param name="builder">The builder.</param>
        /// <param name="busDeviceId">The bus device id.</param>
        /// <param name="familyId">The device family.</param>
        public static void AddNextoSetDefinition<T>(this IVickieSetDefinitionBuilder builder, string busDeviceId, int familyId)
            where T : INextoTag, new()
        {
            Type[] types;
            try
            {
                types = typeof(ModuleBase).Assembly.GetTypes();
            }
            catch (System.Reflection.ReflectionTypeLoadException ex)
            {
                // Types whose base classes can't be loaded here (window classes) are left aside.
                types = ex.Types.Where(type => type != null).ToArray();
            }

            var cpus = types
                .Where(type => IsModuleType(type) && !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null)
                .Select(type => (ModuleBase)Activator.CreateInstance(type))
                .Where(device => device.Family == familyId && device.Category == CpuCategory)
                .Select(device => new TargetCpuPair(device.Name, device.DeviceId, device.DeviceId, device.Category))
                .ToArray();

            builder.Add(busDeviceId, new T(), cpus);
        }

        private static bool IsModuleType(Type type)
        {
            try
            {
                return typeof(ModuleBase).IsAssignableFrom(type);
            }
            catch (TypeLoadException)
            {
                // A type whose fields or base classes can't be loaded here is no module.
                return false;
            }
        }
    }
}
