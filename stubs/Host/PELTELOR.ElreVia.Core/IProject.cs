// Stands in for the host framework's IProject.
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core
{
	public interface IProject
	{
		int Handle { get; }

		string Id { get; }

		System.Guid ActiveApplication { get; set; }

		bool GetProfile(out Profile profile, out string stProfileName);

		string Path { get; set; }

		bool Dirty { get; }

		void SetDirty();

		event ProjectEventHandler DirtyChanged;

		event ProjectEventHandler ActiveApplicationChanged;

		bool HasAttribute(System.Guid attribute);

		bool Save();

		bool Close();

		PELTELOR.ElreVia.Core.Objects.ISVNode[] SelectedSVNodes { get; }

		void SelectSVNodes(PELTELOR.ElreVia.Core.Objects.ISVNode[] nodes, bool bExpand);

		bool Primary { get; }

		bool Library { get; }
	}
}
