using System;

namespace CodeBase.Guids
{
	/// <summary>
	/// Container for all component Guids.
	/// </summary>
	public static class ComponentGuids
	{
		/// <summary>
		/// Managed library manager guid.
		/// </summary>
		public static readonly Guid ManagedLibraryManagerGuid = new Guid("{2846AD45-4AB1-4511-8FB7-FA0376C588D6}");

		/// <summary>
		/// Pre-Compile message category guid.
		/// </summary>
		public static readonly Guid PreCompileMessageCategoryGuid = new Guid("{217bc73e-759b-4a3c-bfa1-991c938a6541}");

		/// <summary>
		/// Compile message category guid.
		/// </summary>
		public static readonly Guid CompileMessageCategoryGuid = new Guid("{97f48d64-a2a3-4856-b640-75c046e37ea9}");

		/// <summary>
		/// PLCopenXML import service guid.
		/// </summary>
		public static readonly Guid PLCopenXMLImportServiceGuid = new Guid("{6A91E8FB-0A23-4085-93D7-2079ACC8DF8A}");

		/// <summary>
		/// Device repository guid
		/// </summary>
		public static readonly Guid GuidDeviceRepository = new Guid("{07710466-08c3-40fb-9676-e4a3aef77b77}");

		/// <summary>
		/// Service GUID text for login service.
		/// </summary>
		public const string LoginServiceGuidText = "{560cff22-3aab-4707-853d-91b6d702c666}";

		/// <summary>
		/// Service GUID for login service.
		/// </summary>
		public static readonly Guid LoginServiceGuid = new Guid(LoginServiceGuidText);
	}
}
