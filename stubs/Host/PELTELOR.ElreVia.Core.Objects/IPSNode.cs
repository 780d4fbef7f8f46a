// Stands in for the host framework's IPSNode (a node of the project structure).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
	public interface IPSNode
	{
		int ProjectHandle { get; }

		Guid ObjectGuid { get; }

		IObject GetObject(bool bToModify);

		IPSNode AddNode(Guid objectGuid, IObject obj, string stName, int nIndex = -1);

		void Move(IPSNode newParent, int nIndex);

		IPSNode ParentNode { get; }

		IPSNode[] GetNodes();

		Type ObjectType { get; }

		bool IsFolder { get; }

		string GetName(bool bWithAlias);

		Type[] EmbeddedObjectTypes { get; }

		int Index { get; }

		string GetDottedFullName();

		void Remove();

		void Rename(string stNewName);

		int GetLevel();

		void PasteFromStream(System.IO.Stream stream, IPSNode insertBefore, object context);
	}
}
