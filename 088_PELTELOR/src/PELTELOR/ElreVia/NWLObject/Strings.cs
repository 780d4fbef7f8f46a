/*
 * Gives typed access to the texts of the NWLObject string resources, looked up by key at each
 * read. The ResourceManager is created on first use from the assembly that holds Strings. Each
 * property passes its key and Culture to GetString, so a change of Culture affects every later
 * read. While Culture is null, GetString uses the current UI culture. The import code reads these
 * texts for its warnings and errors.
 */
using System.Globalization;
using System.Resources;

namespace PELTELOR.ElreVia.NWLObject
{
	/// <summary>
	/// Access to the texts of Strings.resx.
	/// </summary>
	internal static class Strings
	{
		/// <summary>
		/// Stays null until the ResourceManager property is first read.
		/// </summary>
		static ResourceManager s_resourceManager;

		internal static ResourceManager ResourceManager
		{
			// Created once on first access and reused afterwards; the base name must match the
			// embedded resource name, or every lookup fails.
			get { return s_resourceManager ?? (s_resourceManager = new ResourceManager("PELTELOR.ElreVia.NWLObject.Strings", typeof(Strings).Assembly)); }
		}

		/// <summary>
		/// Null by default, meaning the current UI culture; set it to read the texts in another
		/// culture.
		/// </summary>
		internal static CultureInfo Culture { get; set; }

		/// <summary>
		/// Each property reads its text anew on every access; GetString returns null for a key the
		/// resources lack.
		/// </summary>
		internal static string ExportError_NWL_CorruptedNetwork { get { return ResourceManager.GetString("ExportError_NWL_CorruptedNetwork", Culture); } }

		internal static string HintENMissing { get { return ResourceManager.GetString("HintENMissing", Culture); } }

		internal static string HintImproperInputsCount { get { return ResourceManager.GetString("HintImproperInputsCount", Culture); } }

		internal static string ImportError_BoxInputFlagsSupported_Malformed { get { return ResourceManager.GetString("ImportError_BoxInputFlagsSupported_Malformed", Culture); } }

		internal static string ImportError_LocalIdNotUnique { get { return ResourceManager.GetString("ImportError_LocalIdNotUnique", Culture); } }

		internal static string ImportError_UnknownFBDElement { get { return ResourceManager.GetString("ImportError_UnknownFBDElement", Culture); } }

		internal static string ImportWarning_FBD_CommentIgnored { get { return ResourceManager.GetString("ImportWarning_FBD_CommentIgnored", Culture); } }

		internal static string ImportWarning_FBD_LabelIgnored { get { return ResourceManager.GetString("ImportWarning_FBD_LabelIgnored", Culture); } }

		internal static string ImportWarning_FBD_TitleIgnored { get { return ResourceManager.GetString("ImportWarning_FBD_TitleIgnored", Culture); } }

		internal static string LD_LD_Unknown__LD__element____0 { get { return ResourceManager.GetString("LD_LD_Unknown__LD__element____0", Culture); } }

		internal static string NWLErrEnEnoInconsistency { get { return ResourceManager.GetString("NWLErrEnEnoInconsistency", Culture); } }

		internal static string NWLErrEnOnlyForComparison { get { return ResourceManager.GetString("NWLErrEnOnlyForComparison", Culture); } }

		internal static string NWLErrEnoNotConnected { get { return ResourceManager.GetString("NWLErrEnoNotConnected", Culture); } }

		internal static string NWLErrNoAssignmentExpression { get { return ResourceManager.GetString("NWLErrNoAssignmentExpression", Culture); } }

		internal static string NWLErrNoAssignmentSource { get { return ResourceManager.GetString("NWLErrNoAssignmentSource", Culture); } }

		internal static string NWLErrUnknownBoxType { get { return ResourceManager.GetString("NWLErrUnknownBoxType", Culture); } }

		internal static string NWLErrorTriggerInFunction { get { return ResourceManager.GetString("NWLErrorTriggerInFunction", Culture); } }

		internal static string NWLManualCorrection { get { return ResourceManager.GetString("NWLManualCorrection", Culture); } }

		internal static string NWLShortCircuitingOperatorNotSupported { get { return ResourceManager.GetString("NWLShortCircuitingOperatorNotSupported", Culture); } }

		internal static string NWLWarnBrokenElementDetected { get { return ResourceManager.GetString("NWLWarnBrokenElementDetected", Culture); } }

		internal static string NWLWarnEdgeDetectionInvalid { get { return ResourceManager.GetString("NWLWarnEdgeDetectionInvalid", Culture); } }

		internal static string NWLWarnProbableUnintentionalEdgeDetection { get { return ResourceManager.GetString("NWLWarnProbableUnintentionalEdgeDetection", Culture); } }

		internal static string NWLWarnProbableUnintentionalNegation { get { return ResourceManager.GetString("NWLWarnProbableUnintentionalNegation", Culture); } }

		internal static string NWLWarnProbableWrongEdgeDetection { get { return ResourceManager.GetString("NWLWarnProbableWrongEdgeDetection", Culture); } }

		internal static string NWLWarnProbableWrongNegation { get { return ResourceManager.GetString("NWLWarnProbableWrongNegation", Culture); } }

		internal static string PLCopenXMLBlockModified { get { return ResourceManager.GetString("PLCopenXMLBlockModified", Culture); } }

		internal static string PLCopenXMLInputVarialbeDuplicated { get { return ResourceManager.GetString("PLCopenXMLInputVarialbeDuplicated", Culture); } }

		/// <summary>
		/// Both the ladder builder and the block diagram factory append a space and the element's
		/// LocalId to this text in their warnings.
		/// </summary>
		internal static string PLCopenXMLUnsupportedConnection { get { return ResourceManager.GetString("PLCopenXMLUnsupportedConnection", Culture); } }
	}
}
