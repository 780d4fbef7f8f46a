using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.RISCFrontEnd
{
	// Defines private class that stores the non default attributes
	// supplied by the code gen
	internal class RiscAttributes
	{
		/// <summary>
		/// The alignment values are byte counts, and -1 means unknown, which is the default for a
		/// new instance.
		/// </summary>
		public readonly static int ALIGNMENT_UNKNOWN = -1;
		public readonly static int ALIGNMENT_8_BYTE_ALIGNED = 8;
		public readonly static int ALIGNMENT_4_BYTE_ALIGNED = 4; 
		public readonly static int ALIGNMENT_2_BYTE_ALIGNED = 2;	

		/// <summary>
		/// Each access returns a new instance, so changes made to one never show up in another.
		/// </summary>
		public static RiscAttributes Empty
		{
			get
			{
				return new RiscAttributes();
			}
		}

		public IRegister Register
		{
			get
			{
				return m_Register;
			}
			set
			{
				m_Register = value;
			}
		}
		public bool OptimizeJump
		{
			get
			{
				return m_bOptimizeJump;
			}
			set
			{
				m_bOptimizeJump = value;
			}
		}
		public string Label
		{
			get
			{
				return m_stLabel;
			}
			set
			{
				m_stLabel = value;
			}
		}
		public bool JumpIfFalse
		{
			get
			{
				return m_bJumpIfFlase;
			}
			set
			{
				m_bJumpIfFlase = value;
			}
		}
		public int Alignment
		{
			get
			{
				return m_nAlignment;
			}
			set
			{
				m_nAlignment = value;
			}
		}
		private int m_nAlignment = ALIGNMENT_UNKNOWN;
		private IRegister m_Register;
		private bool m_bOptimizeJump;
		private bool m_bJumpIfFlase;
		private string m_stLabel;
	}

	/// <summary>
	/// Per-expression settings handed to the code generator. Fields keep their type defaults (null,
	/// false, zero flags) until they are set.
	/// </summary>
	internal class ExpressionAttribures : ICodeGeneratorAttributes
	{
		public AccessModeFlags OverwriteAM
		{
			get
			{
				return m_amf;
			}
			set
			{
				m_amf = value;
			}

		}
		public string Label
		{
			get
			{
				return m_stLabel;
			}
			set
			{
				m_stLabel = value;
			}
		}
		
		public  IRegister RegSwitch
		{
			get
			{
				return m_RegSwitch;
			}
			set
			{
				m_RegSwitch = value;
			}
		}
		
		public bool RValueOnly
		{
			get
			{
				return m_bRValueOnly;
			}
			set
			{
				m_bRValueOnly = value;
			}
		}
		private AccessModeFlags m_amf;
		private string m_stLabel;
		private IRegister m_RegSwitch;
		private bool m_bRValueOnly;
	}

	/// <summary>
	/// The settings used for the RiscFrontEnd
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.TypeGuid("{BAF3E184-F425-4801-A859-428AF26F5463}")]
	class LocalTargetSettings : PELTELOR.ElreVia.Core.TargetSettings.ITargetSettingsUser
	{
		#region Private fields

		/// <summary>
		/// The interface to the target settings
		/// </summary>
		private readonly PELTELOR.ElreVia.Core.TargetSettings.ITargetSettingsProvider TargetSettingsProvider;

		#endregion //Private fields


		#region Constructors

		/// <summary>
		/// Reads settings through the environment's global provider. The other constructor lets a
		/// provider be passed in instead.
		/// </summary>
		public LocalTargetSettings()
			: this(APEnvironment.TargetSettingsProvider)
		{
		}

		/// <summary>
		/// Constructor, for testability
		/// </summary>
		/// <param name="targetSettingsProvider"></param>
		public LocalTargetSettings(PELTELOR.ElreVia.Core.TargetSettings.ITargetSettingsProvider targetSettingsProvider)
		{
			TargetSettingsProvider = targetSettingsProvider;
		}

		#endregion //Constructors


		#region Settings

		/// <summary>
		/// String containing version number of runtime system.
		/// </summary>
		internal PELTELOR.ElreVia.Core.TargetSettings.IRegisteredTargetSetting RuntimeVersion
		{
			// Every property asks the provider again on each access, so nothing is cached here.
			// The keys are path-like names with backslash separators.
			get { return TargetSettingsProvider.GetSetting("runtime_identification\\version"); }
		}

		/// <summary>
		/// The backend to use.
		/// </summary>
		internal PELTELOR.ElreVia.Core.TargetSettings.IRegisteredTargetSetting BackendGuid
		{
			get { return TargetSettingsProvider.GetSetting("codegenerator\\backend-guid"); }
		}

		/// <summary>
		/// This specifies whether the runtime supports the function SetNextStatement in the debugging mechanism.
		/// <para/>
		/// If set to <c>true</c>, the command <c>Step To Cursor</c> will be enabled in debug mode.		
		/// </summary>
		internal PELTELOR.ElreVia.Core.TargetSettings.IRegisteredTargetSetting SetNextStatementSupported
		{
			get { return TargetSettingsProvider.GetSetting("runtime_features\\set_next_statement_supported"); }
		}

		/// <summary>
		/// Setting to enable generation of breakpoint marker after external calls.
		/// </summary>
		internal PELTELOR.ElreVia.Core.TargetSettings.IRegisteredTargetSetting BreakpointMarkAfterExternalCall
		{
			get { return TargetSettingsProvider.GetSetting(PELTELOR.ElreVia.Core.LanguageModel.CGConstants.TRG_BREAKPOINT_MARK_AFTER_EXTERNAL_CALL); }
		}

		#endregion //Settings
	}
}
