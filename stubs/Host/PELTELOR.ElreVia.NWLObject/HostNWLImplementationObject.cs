// Stands in for the host framework's NWL implementation object (the body of a POU in FBD, LD or IL): its list of networks. Items that
// come in without an id get the next free one of the object, so every network, item and operand of a body has its own id.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ImplementationObject;

namespace PELTELOR.ElreVia.NWLObject
{
	public partial class HostNWLImplementationObject : INWLImplementationObject, IImplementationObject, IEmbeddedObject
	{
		private readonly List<INetwork> _networks = new List<INetwork>();
		private int _nNextId = 1;

		public IObject OwnerObject { get; set; }

		public string DefaultViewMode { get; set; }

		public INetwork[] NetworkList => _networks.ToArray();

		public INetwork GetNetwork(int nIndex)
		{
			return _networks[nIndex];
		}

		public void AppendNetwork(INetwork network)
		{
			InsertNetwork(_networks.Count, network);
		}

		public void InsertNetwork(int nIndex, INetwork network)
		{
			AssignIds(network);
			_networks.Insert(nIndex, network);
		}

		public void RemoveNetwork(int nIndex)
		{
			_networks.RemoveAt(nIndex);
		}

		private void AssignIds(INetwork network)
		{
			SetId(network);
			IdSetter setter = new IdSetter(this);
			for (int i = 0; i < network.NetworkItemCount; i++)
				network.GetTree(i)?.Visit(setter);
			INetworkWithIL il = network as INetworkWithIL;
			for (int i = 0; il != null && i < il.ILLineCount; i++)
			{
				SetId(il.GetILLine(i));
				SetId(il.GetILLine(i).Operand);
			}
		}

		/// <summary>
		/// Gives an item without an id (0) the next id of this body, where the item's id can be set.
		/// </summary>
		private void SetId(INWLItem item)
		{
			if (item == null || item.Id != 0)
				return;
			System.Reflection.PropertyInfo property = item.GetType().GetProperty("Id");
			if (property != null && property.CanWrite)
				property.SetValue(item, _nNextId++, null);
		}

		private class IdSetter : IBoxTreeVisitor4
		{
			private readonly HostNWLImplementationObject _owner;

			public IdSetter(HostNWLImplementationObject owner)
			{
				_owner = owner;
			}

			private void SetOperands(IOperandList list)
			{
				if (list != null && list.List != null)
					foreach (IOperand op in list.List)
						_owner.SetId(op);
			}

			public void VisitOperand(IBoxTreeOperand ibto)
			{
				_owner.SetId(ibto);
				_owner.SetId(ibto.Operand);
			}

			public void VisitBox(IBoxTreeBox ibtb)
			{
				_owner.SetId(ibtb);
				_owner.SetId(ibtb.Instance);
				foreach (IBoxTree input in ibtb.InputItemList)
					input?.Visit(this);
				SetOperands(ibtb.Outputs);
			}

			public void VisitAssign(IBoxTreeAssign ibta)
			{
				_owner.SetId(ibta);
				ibta.RValue?.Visit(this);
				SetOperands(ibta.Outputs);
			}

			public void VisitDemux(IBoxTreeDemux ibtdm)
			{
				_owner.SetId(ibtdm);
				ibtdm.Input?.Visit(this);
			}

			public void VisitMux(IBoxTreeMux ibtm)
			{
				_owner.SetId(ibtm);
			}

			public void Visit(IBoxTreeTerminator ibtt)
			{
				_owner.SetId(ibtt);
				ibtt.Input?.Visit(this);
			}

			public void Visit(IBoxTreeParallel ibtp)
			{
				_owner.SetId(ibtp);
				ibtp.Input?.Visit(this);
				foreach (IBoxTree tree in ibtp.Trees)
					tree?.Visit(this);
			}
		}
	}
}
