/*
 * Gives typed, read-only access to the localized texts of Resources.resx and to PNG images
 * embedded in the assembly. Every string property looks up its key in the shared ResourceManager
 * with the optional Culture. Every image property decodes a new Bitmap from a manifest resource
 * stream. Only the manager itself is cached, so each read repeats the lookup or the decoding.
 */
using System.Drawing;
using System.Globalization;
using System.Resources;

namespace PELTELOR.ElreVia.FileCommands.Properties
{
	/// <summary>
	/// Access to the texts of Resources.resx and to the images embedded beside it.
	/// </summary>
	internal static class Resources
	{
		/// <summary>
		/// Created on the first read of ResourceManager and reused by every later lookup; it stays
		/// null until then.
		/// </summary>
		static ResourceManager s_resourceManager;

		internal static ResourceManager ResourceManager
		{
			// The base name must match the embedded .resources name built from Resources.resx.
			// With a wrong name the manager is still created, and the failure shows up only on the
			// first GetString call.
			get { return s_resourceManager ?? (s_resourceManager = new ResourceManager("PELTELOR.ElreVia.FileCommands.Properties.Resources", typeof(Resources).Assembly)); }
		}

		/// <summary>
		/// Null by default, and then ResourceManager picks the texts for the current UI culture.
		/// Setting it changes the language of every string property read afterwards, across the
		/// whole assembly.
		/// </summary>
		internal static CultureInfo Culture { get; set; }

		/// <summary>
		/// Loads an image embedded as PELTELOR.ElreVia.FileCommands.Resources.&lt;name&gt;.png.
		/// </summary>
		static Bitmap GetImage(string stName)
		{
			// Images are looked up under a different prefix than the texts:
			// PELTELOR.ElreVia.FileCommands.Resources rather than the Properties base name. For
			// example, GetImage("Pin") reads the stream
			// PELTELOR.ElreVia.FileCommands.Resources.Pin.png. GetManifestResourceStream returns
			// null for a name that is not embedded, and no Bitmap can be built from null, so a
			// wrong name throws here rather than yielding an empty image.
			return new Bitmap(typeof(Resources).Assembly.GetManifestResourceStream("PELTELOR.ElreVia.FileCommands.Resources." + stName + ".png"));
		}

		/// <summary>
		/// Each text property passes its key as a literal equal to the property name. Renaming the
		/// resx entry without changing the literal makes the getter return null, since GetString
		/// returns null for an unknown key.
		/// </summary>
		internal static string BackupFileCreationFailed { get { return ResourceManager.GetString("BackupFileCreationFailed", Culture); } }

		internal static string ConnectTo { get { return ResourceManager.GetString("ConnectTo", Culture); } }

		internal static string ConnectToProxyServer { get { return ResourceManager.GetString("ConnectToProxyServer", Culture); } }

		internal static string ConvertProjectFailed { get { return ResourceManager.GetString("ConvertProjectFailed", Culture); } }

		internal static string ConvertProjectFailedWithReason { get { return ResourceManager.GetString("ConvertProjectFailedWithReason", Culture); } }

		internal static string CreateProjectFailed { get { return ResourceManager.GetString("CreateProjectFailed", Culture); } }

		internal static string FileCategoryDescription { get { return ResourceManager.GetString("FileCategoryDescription", Culture); } }

		internal static string FileCategoryText { get { return ResourceManager.GetString("FileCategoryText", Culture); } }

		internal static string FileExitDescription { get { return ResourceManager.GetString("FileExitDescription", Culture); } }

		internal static string FileExitName { get { return ResourceManager.GetString("FileExitName", Culture); } }

		internal static string FileOpenDescription { get { return ResourceManager.GetString("FileOpenDescription", Culture); } }

		internal static string FileOpenName { get { return ResourceManager.GetString("FileOpenName", Culture); } }

		internal static string FileSaveAndInstallDescription { get { return ResourceManager.GetString("FileSaveAndInstallDescription", Culture); } }

		internal static string FileSaveAndInstallName { get { return ResourceManager.GetString("FileSaveAndInstallName", Culture); } }

		internal static string FileSaveAsCompiledLibraryDescription { get { return ResourceManager.GetString("FileSaveAsCompiledLibraryDescription", Culture); } }

		/// <summary>
		/// The filter, name, title and description texts are plain lookups too. Nothing checks
		/// their format, so whatever the resx holds for the chosen culture is returned as it
		/// stands.
		/// </summary>
		internal static string FileSaveAsCompiledLibraryFilter { get { return ResourceManager.GetString("FileSaveAsCompiledLibraryFilter", Culture); } }

		internal static string FileSaveAsCompiledLibraryName { get { return ResourceManager.GetString("FileSaveAsCompiledLibraryName", Culture); } }

		internal static string FileSaveAsCompiledLibraryTitle { get { return ResourceManager.GetString("FileSaveAsCompiledLibraryTitle", Culture); } }

		internal static string FileSaveAsDescription { get { return ResourceManager.GetString("FileSaveAsDescription", Culture); } }

		internal static string FileSaveAsName { get { return ResourceManager.GetString("FileSaveAsName", Culture); } }

		internal static string FileSaveFilter { get { return ResourceManager.GetString("FileSaveFilter", Culture); } }

		internal static string FileSaveFilterCompat { get { return ResourceManager.GetString("FileSaveFilterCompat", Culture); } }

		internal static string FileSaveFilterCompatSimple { get { return ResourceManager.GetString("FileSaveFilterCompatSimple", Culture); } }

		internal static string FileSaveFilterSimple { get { return ResourceManager.GetString("FileSaveFilterSimple", Culture); } }

		internal static string FileSaveTitle { get { return ResourceManager.GetString("FileSaveTitle", Culture); } }

		internal static string FilterLibrary { get { return ResourceManager.GetString("FilterLibrary", Culture); } }

		internal static string FilterProject { get { return ResourceManager.GetString("FilterProject", Culture); } }

		internal static string FilterSupported { get { return ResourceManager.GetString("FilterSupported", Culture); } }

		internal static string IncompleteLibraryInformation { get { return ResourceManager.GetString("IncompleteLibraryInformation", Culture); } }

		/// <summary>
		/// Keys ending in 2 or Simple are separate resx entries with their own texts, not variants
		/// produced by this class.
		/// </summary>
		internal static string OpenProjectFailed2 { get { return ResourceManager.GetString("OpenProjectFailed2", Culture); } }

		internal static string OpenProjectFailedSimple { get { return ResourceManager.GetString("OpenProjectFailedSimple", Culture); } }

		internal static string OptionEditorDescription { get { return ResourceManager.GetString("OptionEditorDescription", Culture); } }

		internal static string OptionEditorName { get { return ResourceManager.GetString("OptionEditorName", Culture); } }

		internal static string ProjectAlreadyExists { get { return ResourceManager.GetString("ProjectAlreadyExists", Culture); } }

		internal static string ProjectConcurrentlyUsed { get { return ResourceManager.GetString("ProjectConcurrentlyUsed", Culture); } }

		internal static string ProjectUnsavedChanges { get { return ResourceManager.GetString("ProjectUnsavedChanges", Culture); } }

		internal static string ProjectUnsavedChanges2 { get { return ResourceManager.GetString("ProjectUnsavedChanges2", Culture); } }

		/// <summary>
		/// Underscores in these keys are part of the key name and must appear the same way in the
		/// resx.
		/// </summary>
		internal static string PromptLoad_UnknownDataWarning { get { return ResourceManager.GetString("PromptLoad_UnknownDataWarning", Culture); } }

		internal static string PromptRemoveReleasedFlag { get { return ResourceManager.GetString("PromptRemoveReleasedFlag", Culture); } }

		internal static string PromptUpgrade_LossOfDataWarning { get { return ResourceManager.GetString("PromptUpgrade_LossOfDataWarning", Culture); } }

		internal static string PromptUpgrade_LossOfDataWarning2 { get { return ResourceManager.GetString("PromptUpgrade_LossOfDataWarning2", Culture); } }

		internal static string PromptUpgrade_UnserializableDataError { get { return ResourceManager.GetString("PromptUpgrade_UnserializableDataError", Culture); } }

		internal static string PromptUpgrade_UnserializableDataError2 { get { return ResourceManager.GetString("PromptUpgrade_UnserializableDataError2", Culture); } }

		internal static string RemoveReleasedFlagFailed { get { return ResourceManager.GetString("RemoveReleasedFlagFailed", Culture); } }

		internal static string SaveProjectFailed { get { return ResourceManager.GetString("SaveProjectFailed", Culture); } }

		internal static string SaveProjectOkButSignatureFailed { get { return ResourceManager.GetString("SaveProjectOkButSignatureFailed", Culture); } }

		internal static string SecurityOptionEditorDescription { get { return ResourceManager.GetString("SecurityOptionEditorDescription", Culture); } }

		internal static string SecurityOptionEditorName { get { return ResourceManager.GetString("SecurityOptionEditorName", Culture); } }

		internal static string StartPageDescription { get { return ResourceManager.GetString("StartPageDescription", Culture); } }

		internal static string StartPageName { get { return ResourceManager.GetString("StartPageName", Culture); } }

		internal static string UnsupportedFileType { get { return ResourceManager.GetString("UnsupportedFileType", Culture); } }

		/// <summary>
		/// Each image read decodes a fresh Bitmap that the caller owns and should dispose. Reading
		/// the same property twice yields two independent objects, so a caller that draws
		/// repeatedly should keep one.
		/// </summary>
		internal static Bitmap EditDelete { get { return GetImage("EditDelete"); } }

		/// <summary>
		/// The name is passed to GetImage exactly as written, and manifest resource names are
		/// case-sensitive, so the embedded file must be named ELREVIA.png with that casing.
		/// </summary>
		internal static Bitmap ELREVIA { get { return GetImage("ELREVIA"); } }

		internal static Bitmap Pin { get { return GetImage("Pin"); } }

		internal static Bitmap Pin2 { get { return GetImage("Pin2"); } }

		internal static Bitmap StartPage_CreateNewProject { get { return GetImage("StartPage_CreateNewProject"); } }

		internal static Bitmap StartPage_OpenArchiveFromPLC { get { return GetImage("StartPage_OpenArchiveFromPLC"); } }

		/// <summary>
		/// Like the other image properties, this one opens the stream and builds the Bitmap on
		/// every access. The stream stays with the Bitmap, which GDI+ needs open for the image's
		/// lifetime.
		/// </summary>
		internal static Bitmap StartPage_OpenProjectFromDisk { get { return GetImage("StartPage_OpenProjectFromDisk"); } }
	}
}
