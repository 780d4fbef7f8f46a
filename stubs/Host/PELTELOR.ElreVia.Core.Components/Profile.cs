// Stands in for the host framework's Profile: it holds the plug-in version constraints that are set on it.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.Components
{
	public class Profile
	{
		public IDictionary<Guid, VersionConstraint> VersionConstraints { get; } = new Dictionary<Guid, VersionConstraint>();

		public VersionConstraint GetVersionConstraint(Guid guidPlugIn)
		{
			VersionConstraint constraint;
			return VersionConstraints.TryGetValue(guidPlugIn, out constraint) ? constraint : null;
		}

		/// <summary>
		/// A null constraint takes the plug-in out of the profile.
		/// </summary>
		public void SetVersionConstraint(Guid guidPlugIn, VersionConstraint constraint)
		{
			if (constraint == null)
			{
				VersionConstraints.Remove(guidPlugIn);
				Extensions.Remove(guidPlugIn);
			}
			else
				VersionConstraints[guidPlugIn] = constraint;
		}

		/// <summary>
		/// The plug-ins of the profile that are installed as extensions.
		/// </summary>
		public ISet<Guid> Extensions { get; } = new HashSet<Guid>();

		public void SetExtension(Guid guidPlugIn, bool bExtension)
		{
			if (bExtension)
				Extensions.Add(guidPlugIn);
			else
				Extensions.Remove(guidPlugIn);
		}

		public Guid[] GetEntries()
		{
			return new List<Guid>(VersionConstraints.Keys).ToArray();
		}

		/// <summary>
		/// The stand-in's profiles carry no extension packages.
		/// </summary>
		public bool HasExtensions()
		{
			return false;
		}

		/// <summary>
		/// Reads a profile file; the stand-in reads no constraints from it: the profile is named after the file. Null when the file does not exist.
		/// </summary>
		public Profile FromFile(string stPath, ref string stProfileName)
		{
			if (!System.IO.File.Exists(stPath))
				return null;
			stProfileName = System.IO.Path.GetFileNameWithoutExtension(stPath);
			return new Profile();
		}

		public static Profile FromFile(string stPath)
		{
			string stProfileName = null;
			return new Profile().FromFile(stPath, ref stProfileName);
		}
	}
}
