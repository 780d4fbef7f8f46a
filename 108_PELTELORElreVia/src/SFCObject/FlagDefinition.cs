using System;
using System.Text;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Engine;


namespace PELTELOR.ElreVia.SFCObject
{
	/// <summary>
	/// This class provides the default implementation for the flag definitions
	/// </summary>
    public abstract class FlagDefinition
    {
        /// <summary>
        /// Variable names and data types
        /// </summary>
        public static readonly string[] FLAGS_VARIABLE = new string[] { "SFCEnableLimit", "SFCInit", "SFCReset", "SFCQuitError", "SFCPause", "SFCError", "SFCTrans", "SFCErrorStep", "SFCErrorPOU", "SFCCurrentStep", "SFCTip", "SFCTipMode",
            "MAX", "SFCErrorAnalyzation", "SFCErrorAnalyzationTable", "SFCCurrentSteps", "SFCMetaSteps" };
        /// <summary>
        /// Variable names and data types
        /// </summary>
        public static readonly string[] FLAGS_VARIABLE_TYPE = new string[] { "BOOL", "BOOL", "BOOL", "BOOL", "BOOL", "BOOL", "BOOL", "STRING", "STRING", "STRING", "BOOL", "BOOL",
            "FFFFFF", "STRING", "ARRAY [0..TABLE_UPPER_BOUND] OF ExpressionResult", "ARRAY [0..###] OF STRING", "BOOL" };
		/// <summary>
		/// Localized variable descriptions
		/// </summary>
		protected static readonly string[] FLAGS_DESCRIPTION_ID = new string[] { "Flag_Description_EnableLimit", "Flag_Description_Init", "Flag_Description_Reset", "Flag_Description_QuitError", "Flag_Description_Pause", 
            "Flag_Description_Error","Flag_Description_Trans", "Flag_Description_ErrorStep", "Flag_Description_ErrorPOU", "Flag_Description_CurrentStep", "Flag_Description_Tip", "Flag_Description_TipMode", "Flag_Description_MaxFlags",
            "Flag_Description_SFCErrorAnalyzation", "Flag_Description_SFCErrorAnalyzationTable", "Flag_Description_CurrentSteps", "Flag_Description_MetaSteps" };

        /// <summary>
        /// Specifies the type on which this flag definition is based
        /// </summary>
		protected Flags _flag;

		/// <summary>
		/// Initializes the flag
		/// </summary>
		/// <param name="flag">Type of flag for this flag definition</param>
		public FlagDefinition(Flags flag)
		{
			// The enum value is used directly as an index into the static tables, so it must be
			// below their length of 17.
			_flag = flag;
		}

		/// <summary>
		/// Returns the predefined variable name for this flag
		/// </summary>
		public string Variable
		{
			// Lookup by position: (int)Flags.Pause is 4, which gives "SFCPause". Adding a flag
			// means appending to all three tables and to the enum in the same order.
			get{return FLAGS_VARIABLE[(int)_flag];}
		}

        /// <summary>
		/// Returns the predefined description for this flag
		/// </summary>
        public string Description
        {
            // The table holds resource keys rather than text, so the description is localized at
            // each read.
            get { return Common.GetString(FLAGS_DESCRIPTION_ID[(int)_flag]); }
        }

        /// <summary>
		/// Gets or sets whether this flag should be used in the current <see cref="POU"/>
		/// </summary>
		public abstract bool Use { get; set; }

        /// <summary>
        /// Gets or sets whether the predefined variable for this flag should be declared in the current <see cref="POU"/>
        /// </summary>
        public abstract bool Declare { get; set; }
    }
}
