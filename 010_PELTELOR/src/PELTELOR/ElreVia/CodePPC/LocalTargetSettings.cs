/*
 * Gives the PowerPC code generator static accessors for the target settings it reads. Each setting
 * is looked up by key from APEnvironment's target settings provider. Only the Motorola byte-order
 * setting is kept in a static field after its first successful lookup. Every other property
 * queries the provider again on each access, so callers get whatever the provider returns at that
 * moment. Keys come either from CGConstants or from literal paths under codegenerator or
 * runtime_features.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.CodePPC
{
    [TypeGuid("{A19019F1-BA00-46D0-A46B-0B0285DDEF21}")]
    internal class LocalTargetSettings : ITargetSettingsUser
    {

        /// <summary>
        /// Cache for MotorolaByteOrder; it stays null until that property is first read and is not
        /// reset anywhere in this class.
        /// </summary>
        private static IRegisteredTargetSetting _tsMotorolaByteOrder = null;
        internal static IRegisteredTargetSetting MotorolaByteOrder
        {
            get
            {
                // Lazy lookup: if GetSetting returns null, the field stays null and the next read
                // asks the provider again.
                if (_tsMotorolaByteOrder == null)
                    _tsMotorolaByteOrder = APEnvironment.TargetSettingsProvider.GetSetting(CGConstants.TRG_MOTOROLABYTEORDER, true);

                return _tsMotorolaByteOrder;
            }
        }

        /// <summary>
        /// Unlike MotorolaByteOrder, this property and the ones after it are not cached, so each
        /// read is a fresh provider lookup through the one-argument GetSetting overload.
        /// </summary>
        internal static IRegisteredTargetSetting FloatingPointUnit
        {
            get
            {
                return APEnvironment.TargetSettingsProvider.GetSetting(CGConstants.TRG_FPU);
            }
        }

        internal static IRegisteredTargetSetting ExternalLinkage
        {
            get
            {
                // The key is a verbatim literal, so its backslash is part of the path and must
                // match the registered setting name exactly.
                return APEnvironment.TargetSettingsProvider.GetSetting(@"codegenerator\external-linkage");
            }
        }

        internal static IRegisteredTargetSetting ReservedRegisters
        {
            get
            {
                return APEnvironment.TargetSettingsProvider.GetSetting(CGConstants.TRG_RESERVED_REGISTERS);
            }
        }

        internal static IRegisteredTargetSetting EABIStackFrame
        {
            get
            {
                return APEnvironment.TargetSettingsProvider.GetSetting(@"codegenerator\EABIStackFrame");
            }
        }

        internal static IRegisteredTargetSetting MisalignedAccess
        {
            get
            {
                return APEnvironment.TargetSettingsProvider.GetSetting(CGConstants.TRG_MISALIGNED_ACCESS);
            }
        }

        internal static IRegisteredTargetSetting GenerateRealToIntegerNative
        {
            get
            {
                return APEnvironment.TargetSettingsProvider.GetSetting(@"codegenerator\generate-real-to-integer-native");
            }
        }

        internal static IRegisteredTargetSetting DoublePrecisionFloatingPointAPU
        {
            get
            {
                return APEnvironment.TargetSettingsProvider.GetSetting(@"codegenerator\double-precision-floating-point-apu");
            }
        }

        internal static IRegisteredTargetSetting SinglePrecisionFloatingPointAPU
        {
            get
            {
                return APEnvironment.TargetSettingsProvider.GetSetting(@"codegenerator\single-precision-floating-point-apu");
            }
        }

        internal static IRegisteredTargetSetting EmbeddedFloatingPointUnit
        {
            get
            {
                return APEnvironment.TargetSettingsProvider.GetSetting(@"codegenerator\embedded-floating-point-unit");
            }
        }

        internal static IRegisteredTargetSetting VectorUnit
        {
            get
            {
                return APEnvironment.TargetSettingsProvider.GetSetting(CGConstants.TRG_VECTORUNIT);
            }
        }

        internal static IRegisteredTargetSetting UseBreakpointRegister
        {
            get
            {
                return APEnvironment.TargetSettingsProvider.GetSetting(@"codegenerator\use-breakpoint-register");
            }
        }

        internal static IRegisteredTargetSetting SupportMulticore
        {
            get
            {
                // This key sits under runtime_features instead of codegenerator, unlike the other
                // literal keys in this class.
                return APEnvironment.TargetSettingsProvider.GetSetting(@"runtime_features\support-multicore");
            }
        }

    }
}
