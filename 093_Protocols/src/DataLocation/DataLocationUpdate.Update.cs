using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using CodeBase.Expressions;
using CodeBase.Objects;
using CodeObject;
using static Protocols.AP;

namespace Protocols.DataLocation
{
	public partial class DataLocationUpdate
	{
		/// <summary>
		/// Writes the located size, base type and bit offset of each variable that a device parameter
		/// names, for the devices of the application just generated, and saves each changed device once.
		/// Variables that the application does not locate are left as they are.
		/// </summary>
		private void UpdateDataLocations(Guid applicationGuid)
		{
			var projectHandle = PrimaryProject.Handle;
			var applicationStub = Deps.ObjectMgr.GetMetaObjectStub(projectHandle, applicationGuid);
			var factory = new ExpressionResumeFactory(applicationStub);
			var scope = ((ICompileContext12)Deps.LanguageModelMgr.GetCompileContext(applicationGuid)).CreateGlobalIScope();

			var deviceEditors = new Dictionary<IMetaObjectStub, DeviceEditor>();
			foreach (var reference in GetReferences(projectHandle, deviceEditors).ToList())
			{
				if (string.IsNullOrEmpty(reference.VariableName) ||
					Finder.GetApplicationFrom(reference.Mos)?.ObjectGuid != applicationGuid)
				{
					continue;
				}

				var resume = factory.GetExpression(reference.VariableName);
				var dataLocation = resume?.DataLocation;
				if (dataLocation == null)
				{
					continue;
				}

				// An array gives the size and type of one element besides its whole size.
				var elementType = resume.Type is IArrayType arrayType ? arrayType.Base : resume.Type;
				int totalSizeInBits = dataLocation.IsBitLocation ? 1 : resume.Size * 8;
				int sizeInBits = elementType == resume.Type ? totalSizeInBits : elementType.Size(scope) * 8;
				int bitOffset = dataLocation.Offset * 8 + (dataLocation.IsBitLocation ? dataLocation.BitNr : 0);
				reference.SetDataLocation(sizeInBits, totalSizeInBits, elementType.Class, bitOffset);
			}

			foreach (var deviceEditor in deviceEditors.Values.Where(e => e.IsToModify))
			{
				deviceEditor.Save(true);
			}
		}
	}
}
