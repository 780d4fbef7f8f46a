// Stands in for the host framework's CompileAttributes.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	/// <summary>The names of the pragma attributes that the code generators read from a signature.</summary>
	public static class CompileAttributes
	{
		public const string ATTRIBUTE_CPPCOMPATIBLE = "cppcompatible";
		public const string ATTRIBUTE_CPPEXTERNAL = "cppexternal";
		public const string ATTRIBUTE_C_CALLING_CONVENTION = "c_calling_convention";
		public const string ATTRIBUTE_DIRECTCALL = "directcall";
		public const string DO_CHECKS_FOR_IMPLICIT_CODE = "do_checks_for_implicit_code";

		public const string ATTRIBUTE_SIGNATURE_CRC = "signature_crc";
		public const string ATTRIBUTE_PROPERTY = "property";
		public const string ATTRIBUTE_GET = "get";
		public const string ATTRIBUTE_MONITORING = "monitoring";
		public const string ATTRIBUTEVALUE_CALL = "call";
		public const string ATTRIBUTE_HIDE = "hide";
		public const string ATTRIBUTE_TRANSITION = "transition";
	}
}
