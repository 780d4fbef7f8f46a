/*
 * Exposes the PPC code generator's target settings as static properties, each looked up in
 * APEnvironment.TargetSettingsProvider by a CGConstants key or a literal path string. Only
 * MotorolaByteOrder is cached: it is looked up once and kept in a static field. Every other
 * property repeats the lookup on each read, so it returns whatever the provider gives at that
 * moment. Instances hold no state.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.CodeSpy.Disassembler.PPC
{
	[TypeGuid("{0D0F8B8F-A985-4FBE-AEFB-6B32CF62232E}")]
	internal class LocalTargetSettings : ITargetSettingsUser
	{
		/// <summary>
		/// Cache for MotorolaByteOrder. It stays null until the first read, and if the provider
		/// returns null the lookup is simply repeated on the next read.
		/// </summary>
		static IRegisteredTargetSetting _tsMotorolaByteOrder;
		internal static IRegisteredTargetSetting MotorolaByteOrder
		{
			get
			{
				if (_tsMotorolaByteOrder == null)
					_tsMotorolaByteOrder = APEnvironment.TargetSettingsProvider.GetSetting(CGConstants.TRG_MOTOROLABYTEORDER, true);
				return _tsMotorolaByteOrder;
			}
		}
		internal static IRegisteredTargetSetting FloatingPointUnit
		{
			get { return APEnvironment.TargetSettingsProvider.GetSetting( CGConstants.TRG_FPU ); }
		}
		internal static IRegisteredTargetSetting ExternalLinkage
		{
			get { return APEnvironment.TargetSettingsProvider.GetSetting( "codegenerator\\external-linkage" ); }
		}
		internal static IRegisteredTargetSetting ReservedRegisters
		{
			get { return APEnvironment.TargetSettingsProvider.GetSetting( CGConstants.TRG_RESERVED_REGISTERS ); }
		}
		internal static IRegisteredTargetSetting EABIStackFrame
		{
			get { return APEnvironment.TargetSettingsProvider.GetSetting( "codegenerator\\EABIStackFrame" ); }
		}
		internal static IRegisteredTargetSetting MisalignedAccess
		{
			get { return APEnvironment.TargetSettingsProvider.GetSetting( CGConstants.TRG_MISALIGNED_ACCESS ); }
		}
		internal static IRegisteredTargetSetting GenerateRealToIntegerNative
		{
			get { return APEnvironment.TargetSettingsProvider.GetSetting( "codegenerator\\generate-real-to-integer-native" ); }
		}
		internal static IRegisteredTargetSetting DoublePrecisionFloatingPointAPU
		{
			get { return APEnvironment.TargetSettingsProvider.GetSetting( "codegenerator\\double-precision-floating-point-apu" ); }
		}
		internal static IRegisteredTargetSetting SinglePrecisionFloatingPointAPU
		{
			get { return APEnvironment.TargetSettingsProvider.GetSetting( "codegenerator\\single-precision-floating-point-apu" ); }
		}
		internal static IRegisteredTargetSetting EmbeddedFloatingPointUnit
		{
			get { return APEnvironment.TargetSettingsProvider.GetSetting( "codegenerator\\embedded-floating-point-unit" ); }
		}
		internal static IRegisteredTargetSetting VectorUnit
		{
			get { return APEnvironment.TargetSettingsProvider.GetSetting( CGConstants.TRG_VECTORUNIT ); }
		}
		internal static IRegisteredTargetSetting UseBreakpointRegister
		{
			get { return APEnvironment.TargetSettingsProvider.GetSetting( "codegenerator\\use-breakpoint-register" ); }
		}

		internal LocalTargetSettings()
		{
		}
	}
}
