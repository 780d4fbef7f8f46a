/*
 * Gives the Cortex-M3 code generator static, read-only access to the target settings it consults.
 * Every getter calls APEnvironment.TargetSettings.GetSetting again on each read. The class keeps
 * no cached copy and holds no instance state. Most keys come from CGConstants, while two are
 * written inline as literal paths.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.CodeCortexM3
{
    [TypeGuid("{41F17731-B546-42F6-9C43-46E051805F5A}")]
    internal class LocalTargetSettings : ITargetSettingsUser
    {
        internal static IRegisteredTargetSetting AtomicReadWrite64
        {
            // A fresh lookup is made on each read, so callers that need the setting repeatedly may
            // keep the returned object rather than calling this property in a loop.
            get { return APEnvironment.TargetSettings.GetSetting(CGConstants.TRG_ATOMIC_READ_WRITE_64BIT); }
        }

        internal static IRegisteredTargetSetting MotorolaByteOrder
        {
            get { return APEnvironment.TargetSettings.GetSetting(CGConstants.TRG_MOTOROLABYTEORDER); }
        }

        internal static IRegisteredTargetSetting FloatingPointUnit
        {
            get { return APEnvironment.TargetSettings.GetSetting(CGConstants.TRG_FPU); }
        }

        internal static IRegisteredTargetSetting FloatingPointPrecision
        {
            // The path is an inline literal rather than a CGConstants key, so renaming this
            // setting means editing the string here directly.
            get { return APEnvironment.TargetSettings.GetSetting("codegenerator\\floating-point-precision"); }
        }

        internal static IRegisteredTargetSetting StackAlignment
        {
            // This is also an inline literal path, under the memory-layout branch rather than
            // codegenerator, so it must be kept in step by hand like the one above.
            get { return APEnvironment.TargetSettings.GetSetting("memory-layout\\stack-alignment"); }
        }

        internal static IRegisteredTargetSetting ReservedRegisters
        {
            get { return APEnvironment.TargetSettings.GetSetting(CGConstants.TRG_RESERVED_REGISTERS); }
        }

        internal static IRegisteredTargetSetting GenerateDIV
        {
            get { return APEnvironment.TargetSettings.GetSetting(CGConstants.TRG_GENERATE_DIV); }
        }

        internal static IRegisteredTargetSetting LoadStoreRegisterExclusive
        {
            get { return APEnvironment.TargetSettings.GetSetting(CGConstants.TRG_LOAD_STORE_REGISTER_EXCLUSIVE); }
        }

        internal static IRegisteredTargetSetting UnalignedMemoryAccess
        {
            get { return APEnvironment.TargetSettings.GetSetting(CGConstants.TRG_UNALIGNED_MEMORY_ACCESS); }
        }
    }
}
