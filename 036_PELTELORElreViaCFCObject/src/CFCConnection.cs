using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.CFCObject
{
	/// <summary>
	/// A line from an output pin to an input pin. The connection keeps the ids of its pins; while it
	/// is held by an implementation object, the pins are the ones of that object with these ids.
	/// </summary>
	[TypeGuid("{C7B1E05D-2A49-4E83-B6F0-5D3A9C1E7B22}")]
	public class CFCConnection : CFCItem, ICFCConnection
	{
		[DefaultSerialization("SourcePinId")]
		private long _nSourcePinId = -1;

		[DefaultSerialization("DestinationPinId")]
		private long _nDestinationPinId = -1;

		private ICFCPin _sourcePin;
		private ICFCPin _destinationPin;

		public ICFCPin SourcePin
		{
			get { return Resolve(_nSourcePinId, _sourcePin); }
			set
			{
				_sourcePin = value;
				_nSourcePinId = value != null ? value.Id : -1;
				OnChanged("SourcePin", null, value);
			}
		}

		public ICFCPin DestinationPin
		{
			get { return Resolve(_nDestinationPinId, _destinationPin); }
			set
			{
				_destinationPin = value;
				_nDestinationPinId = value != null ? value.Id : -1;
				OnChanged("DestinationPin", null, value);
			}
		}

		public long SourcePinId
		{
			get { return _nSourcePinId; }
		}

		public long DestinationPinId
		{
			get { return _nDestinationPinId; }
		}

		private ICFCPin Resolve(long nPinId, ICFCPin pin)
		{
			CFCImplementationObject impl = ImplementationObject;
			if (impl == null)
				return pin;
			return impl.Find(nPinId) as ICFCPin;
		}

		public override void Accept(ICFCItemVisitor visitor)
		{
			visitor.Visit(this);
		}
	}
}
