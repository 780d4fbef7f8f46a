// Stands in for the host framework's I/O configuration of a build: the diagnostic function block instances of the devices whose I/O
// application is built, as the registered FB-instance factories name them (the rest of the I/O configuration is not generated).
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.DeviceObject
{
	public static class HostDiagnosisInstances
	{
		public const string ListName = "IoConfig_Globals";

		/// <summary>
		/// The global list holding one instance for each device that a factory gives a diagnostic function block for: named after the
		/// device, of the block's type qualified by its library's namespace. Null when there is none.
		/// </summary>
		public static HostSignature Create(int nProjectHandle, Guid applicationGuid, int nSignatureId)
		{
			IObjectManager objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
			Guid plc = objectMgr.GetMetaObjectStub(nProjectHandle, applicationGuid).ParentObjectGuid;
			while (plc != Guid.Empty && !((objectMgr.GetObjectToRead(nProjectHandle, plc).Object as IDeviceObject2)?.DriverInfo is IDriverInfo2 info && info.IoApplication == applicationGuid))
				plc = objectMgr.GetMetaObjectStub(nProjectHandle, plc).ParentObjectGuid;
			if (plc == Guid.Empty)
				return null;
			IFbInstanceFactory[] factories = ComponentManager.Singleton.FindImplementations(typeof(IFbInstanceFactory))
				.Select(t => (IFbInstanceFactory)ComponentManager.Singleton.Instantiate(t)).ToArray();
			foreach (IFbInstanceFactory factory in factories)
				factory.ReInit(nProjectHandle, applicationGuid);
			HostSignature list = new HostSignature(nSignatureId, ListName, Operator.GVL);
			Queue<Guid> objects = new Queue<Guid>(new[] { plc });
			while (objects.Count > 0)
			{
				IMetaObject meta = objectMgr.GetObjectToRead(nProjectHandle, objects.Dequeue());
				foreach (Guid child in meta.SubObjectGuids)
					objects.Enqueue(child);
				IDeviceObject device = meta.Object as IDeviceObject;
				if (device == null)
					continue;
				IEnumerable<IIoProvider> providers = new[] { device as IIoProvider }.Concat((device.Connectors?.Cast<IConnector>() ?? Enumerable.Empty<IConnector>()).OfType<IIoProvider>()).Where(p => p != null);
				string stType = providers.SelectMany(p => factories.Select(f =>
				{
					ILibManItem libItem;
					try
					{
						string stFb = f.FBInstanceDiagnosis(meta, p, out libItem);
						return string.IsNullOrEmpty(stFb) || string.IsNullOrEmpty(libItem?.Namespace) ? stFb : libItem.Namespace + "." + stFb;
					}
					catch (Exception ex)
					{
						// As with the build's other handlers, the error of a factory is a build message.
						HostLanguageModelManager.AddBuildMessage(new HostBuildMessage(ex.Message, PELTELOR.ElreVia.Core.Messages.Severity.Error));
						return null;
					}
				})).FirstOrDefault(name => !string.IsNullOrEmpty(name));
				if (stType != null)
					list.Variables.Add(new HostVariable(meta.Name, new HostCompiledType(stType)));
			}
			foreach (IFbInstanceFactory factory in factories)
				factory.CleanUp();
			return list.Variables.Count > 0 ? list : null;
		}
	}
}
