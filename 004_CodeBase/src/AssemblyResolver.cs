/*
 * Locates assemblies in a LacBinaries folder next to the directory of this assembly, laid out in
 * GAC_MSIL, GAC_32 and GAC_64 subfolders. TryResolve parses the requested full name.
 * TryResolveLacBinaries then builds one candidate path per architecture folder and loads the first
 * file that exists, or returns null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using PELTELOR.ElreVia.Core.Components;
using NetExtensions;

namespace CodeBase
{
	public class AssemblyResolver
	{
		//
		// Public Methods
		//

		public AssemblyResolver()
		{
			var assemblySourceDir = Path.GetDirectoryName(GetType().Assembly.Location);
			// For an assembly in C:\App\bin this gives C:\App\LacBinaries, and GetFullPath removes
			// the '..' segment.
			this.LacBinariesFolder = Path.GetFullPath(Path.Combine(assemblySourceDir, @"..\LacBinaries"));
		}

		public string LacBinariesFolder { get; private set; }

		public Assembly TryResolve(string fullName)
		{
			var assemblyName = new AssemblyName(fullName);
			var assemblyFileName = $"{assemblyName.Name}.dll";
			return TryResolveLacBinaries(assemblyName, assemblyFileName);
		}

		//
		// Auxiliaries
		//

		private static Assembly TryLoadAssembly(string assemblyFilePath) => !File.Exists(assemblyFilePath) ? null : Assembly.LoadFile(assemblyFilePath);

		private Assembly TryResolveLacBinaries(AssemblyName assemblyName, string assemblyFileName)
		{
			string publicKeyToken = null;
			string relativeFilePath = null;
			// Resolution is attempted only when no ComponentManager exists and the name is
			// culture-neutral. A missing or empty public key token, or an architecture with no
			// entry in the map, also returns null.
			if (ComponentManager.Singleton == null && string.IsNullOrWhiteSpace(assemblyName.CultureName))
				if (!string.IsNullOrWhiteSpace(publicKeyToken = GetPublicKeyToken()) && LazyArchitectSubFoldersByProcessor.Value.TryGetValue(assemblyName.ProcessorArchitecture, out var archSubFolders))
				{
					relativeFilePath = Path.Combine(assemblyName.Name, $"{assemblyName.Version}__{publicKeyToken}", assemblyFileName);
					var assemblyInfos = archSubFolders.Select(archSubFolder => new { architectFolder = archSubFolder, assemblyFilePath = GetFilePath(archSubFolder) });
					// The query is lazy, so folders are tried in array order and loading stops at
					// the first file that exists.
					var assembly = assemblyInfos
						.Select(c => new { assemblyInfo = c, assemblyFile = TryLoadAssembly(c.assemblyFilePath) })
						.Where(c => c.assemblyFile != null)
						.Select(c => c.assemblyFile)
						.FirstOrDefault();
					return assembly;
				}
			return null;

			string GetFilePath(string architectFolder) => Path.Combine(LacBinariesFolder, architectFolder, relativeFilePath);
			string GetPublicKeyToken() => assemblyName.GetPublicKeyToken() is byte[] token ? BitConverter.ToString(token).Replace("-", string.Empty) : null;
		}

		private const string LacBinArchtectMsilSubFolder = "GAC_MSIL";
		private const string LacBinArchtect32SubFolder = "GAC_32";
		private const string LacBinArchtect64SubFolder = "GAC_64";

		private static readonly Lazy<Dictionary<ProcessorArchitecture, string[]>> LazyArchitectSubFoldersByProcessor = new Lazy<Dictionary<ProcessorArchitecture, string[]>>(
			() =>
			{
				var lacArch = Environment.Is64BitProcess ? LacBinArchtect64SubFolder : LacBinArchtect32SubFolder;
				var archFoldersByProc = new Dictionary<ProcessorArchitecture, string[]>();
				// An architecture-neutral name searches GAC_MSIL first, then the folder matching
				// the bitness of the current process.
				Set(ProcessorArchitecture.None, LacBinArchtectMsilSubFolder, lacArch);
				Set(ProcessorArchitecture.MSIL, LacBinArchtectMsilSubFolder);
				Set(ProcessorArchitecture.X86, LacBinArchtect32SubFolder);
				Set(ProcessorArchitecture.Amd64, LacBinArchtect64SubFolder);
				return archFoldersByProc;

				void Set(ProcessorArchitecture proc, params string[] folders) => archFoldersByProc[proc] = folders;
			}
		);
	}
}
