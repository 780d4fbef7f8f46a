// Stands in for the host framework's package engine: it installs the files of a package (a zip, or an extracted folder,
// with a package.manifest, see Package) below the install root (the additional root folder, else the root folder) and
// records each installed package in PackageDB\{id}\{version}\ (its manifest and the list of installed files).
// No signing service is rebuilt: every signature check answers "not verified", and signing fails.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.PackageManagement
{
	[SystemInterface("PELTELOR.ElreVia.PackageManagement.IPackageEngine")]
	public class PackageEngine : IPackageEngine13
	{
		private const string FilesListName = "files.txt";

		public static string InstallRoot => ComponentManager.Singleton.AdditionalRootFolder ?? ComponentManager.Singleton.RootFolder;

		private static string DatabaseFolder => Path.Combine(InstallRoot, "PackageDB");

		private static string RecordFolder(Guid id, Version version) => Path.Combine(DatabaseFolder, id.ToString("B"), version.ToString());

		public IPackage[] GetInstalledPackages()
		{
			if (!Directory.Exists(DatabaseFolder))
				return new IPackage[0];
			return Directory.GetFiles(DatabaseFolder, Package.ManifestFileName, SearchOption.AllDirectories)
				.Select(file => LoadExtractedPackage(file))
				.OrderBy(p => p.Name.LocalizedString).ThenBy(p => p.Version).ToArray();
		}

		public IPackageInstallationContext GetInstalledPackage(Guid packageGuid, Version packageVersion)
		{
			if (!IsPackageInstalled(packageGuid, packageVersion))
				return null;
			return CreateContext(LoadExtractedPackage(Path.Combine(RecordFolder(packageGuid, packageVersion), Package.ManifestFileName)));
		}

		public bool IsPackageInstalled(Guid packageGuid, Version packageVersion)
		{
			return packageVersion != null && File.Exists(Path.Combine(RecordFolder(packageGuid, packageVersion), Package.ManifestFileName));
		}

		public IPackage LoadCompressedPackage(Stream stream)
		{
			var archive = new ZipArchive(stream, ZipArchiveMode.Read, leaveOpen: true);
			ZipArchiveEntry manifest = archive.GetEntry(Package.ManifestFileName) ?? throw new InvalidDataException("The package holds no " + Package.ManifestFileName + ".");
			using (Stream manifestStream = manifest.Open())
			{
				return new Package(manifestStream, path => (archive.GetEntry(path) ?? throw new FileNotFoundException("The package holds no file " + path, path)).Open());
			}
		}

		public IPackage LoadManifestFromCompressedPackage(Stream stream, bool checkSchema)
		{
			using (var archive = new ZipArchive(stream, ZipArchiveMode.Read, leaveOpen: true))
			{
				ZipArchiveEntry manifest = archive.GetEntry(Package.ManifestFileName) ?? throw new InvalidDataException("The package holds no " + Package.ManifestFileName + ".");
				using (Stream manifestStream = manifest.Open())
					return new Package(manifestStream, null);
			}
		}

		public IPackage LoadExtractedPackage(Stream manifestStream, string packageDirectory)
		{
			return new Package(manifestStream, path => File.OpenRead(Path.Combine(packageDirectory, path)));
		}

		private IPackage LoadExtractedPackage(string manifestFile)
		{
			using (Stream stream = File.OpenRead(manifestFile))
				return LoadExtractedPackage(stream, Path.GetDirectoryName(manifestFile));
		}

		public bool CreatePackageArchive(string packageDirectory, string targetFilename)
		{
			string manifest = Path.Combine(packageDirectory, Package.ManifestFileName);
			using (Stream stream = File.OpenRead(manifest))
				new Package(stream, null);
			if (File.Exists(targetFilename))
				File.Delete(targetFilename);
			ZipFile.CreateFromDirectory(packageDirectory, targetFilename);
			return true;
		}

		public SignatureVerificationStates VerifyPackageFile(string path, out X509Certificate2 eeCert, out DateTime tsaResponseTime, out X509Certificate2 tsaCert)
		{
			using (Stream stream = File.OpenRead(path))
				return VerifyPackageFile(stream, out eeCert, out tsaResponseTime, out tsaCert);
		}

		public SignatureVerificationStates VerifyPackageFile(Stream stream, out X509Certificate2 eeCert, out DateTime tsaResponseTime, out X509Certificate2 tsaCert)
		{
			eeCert = null;
			tsaCert = null;
			tsaResponseTime = DateTime.MinValue;
			return SignatureVerificationStates.None;
		}

		public void SignPackageFile(string sourcePath, string targetPath, X509Certificate2 cert, string tsaTimestampServiceUrl)
		{
			throw new NotSupportedException("No package signing service is available.");
		}

		public IPackageInstallationContext CreateContext(IPackage package) => CreateContext(package, InstallationMode.Normal, false, null);

		public IPackageInstallationContext CreateContext(IPackage package, string packagePath) => CreateContext(package, InstallationMode.Normal, false, packagePath);

		public IPackageInstallationContext CreateContext(IPackage package, InstallationMode mode, bool hideInUI, string packagePath)
		{
			return new PackageInstallationContext(package, mode, hideInUI, packagePath);
		}

		/// <summary>The stand-in's manifests name no referenced packages.</summary>
		public IPackageInstallationContext[] GetReferencedContextsForInstallation(IPackageInstallationContext context) => new IPackageInstallationContext[0];

		/// <summary>
		/// Copies the items of the selected components below the install root and records the package; an item that fails is
		/// reported through LogItemException, and the installation stops (and is undone) when a handler cancels.
		/// </summary>
		public bool Install(IPackageInstallationContext context, bool suppressReferenceInstallation, bool suppressCompleteDeferredInstallation)
		{
			var ctx = (PackageInstallationContext)context;
			var package = (Package)context.Package;
			var installed = new List<string>();
			int[] selected = context.GetSelectedComponents();
			for (int c = 0; c < selected.Length; c++)
			{
				IComponent component = package.FindComponent(selected[c]);
				if (ctx.OnComponentProgress(new ComponentProgressEventArgs(component.Name.LocalizedString, c, selected.Length)))
					return Undo(installed);
				for (int i = 0; i < component.Items.Count; i++)
				{
					var item = (PackageItem)component.Items[i];
					if (ctx.OnItemProgress(new ItemProgressEventArgs(component.Name.LocalizedString, item.Path, i, component.Items.Count)))
						return Undo(installed);
					try
					{
						string target = Path.Combine(InstallRoot, item.Path);
						Directory.CreateDirectory(Path.GetDirectoryName(target));
						using (Stream source = item.OpenSource())
						using (Stream stream = File.Create(target))
							source.CopyTo(stream);
						installed.Add(item.Path);
					}
					catch (Exception ex)
					{
						if (ctx.OnLogItemException(new LogItemExceptionEventArgs(item, ex)))
							return Undo(installed);
					}
				}
			}
			string record = RecordFolder(package.Id, package.Version);
			Directory.CreateDirectory(record);
			File.WriteAllLines(Path.Combine(record, FilesListName), installed);
			package.Manifest.Save(Path.Combine(record, Package.ManifestFileName));
			return true;
		}

		private static bool Undo(List<string> installed)
		{
			DeleteFiles(installed);
			return false;
		}

		private static void DeleteFiles(IEnumerable<string> files)
		{
			foreach (string file in files)
			{
				string target = Path.Combine(InstallRoot, file);
				if (File.Exists(target))
					File.Delete(target);
			}
		}

		public void Uninstall(IPackageInstallationContext context) => Uninstall(context, false);

		/// <summary>Deletes the files that the installation of the package recorded, then its record.</summary>
		public void Uninstall(IPackageInstallationContext context, bool suppressReferenceUninstallation)
		{
			string record = RecordFolder(context.Package.Id, context.Package.Version);
			if (!Directory.Exists(record))
				throw new InvalidOperationException("The package " + context.Package.Name + " " + context.Package.Version + " is not installed.");
			(context as PackageInstallationContext)?.OnComponentProgress(new ComponentProgressEventArgs(context.Package.Name.LocalizedString, 0, 1));
			string files = Path.Combine(record, FilesListName);
			if (File.Exists(files))
				DeleteFiles(File.ReadAllLines(files));
			Directory.Delete(record, true);
		}
	}
}
