// Stands in for the host framework's objects whose contents are text (POUs, DUTs, GVLs, methods, properties, actions, interfaces): each
// embeds a textual declaration and, where it has code, an implementation, in this order.
using System.Linq;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ElreVia.Core.Objects
{
	public abstract class HostTextObject : HostObject
	{
		[DefaultSerialization("Interface")]
		private HostTextVarDeclObject _interface;

		[DefaultSerialization("Implementation")]
		private IImplementationObject _implementation;

		private IUniqueIdGenerator _idGenerator = new HostUniqueIdGenerator();

		protected HostTextObject(bool bDeclaration, bool bImplementation)
		{
			if (bDeclaration)
				_interface = new HostTextVarDeclObject();
			_interface?.Attach(this);
			if (bImplementation)
				Implementation = new HostSTImplementationObject();
		}

		public override IUniqueIdGenerator UniqueIdGenerator => _idGenerator;

		public void SetUniqueIdGenerator(IUniqueIdGenerator idGenerator)
		{
			_idGenerator = idGenerator;
			_interface?.Attach(this);
			AttachImplementation();
		}

		public IInterface Interface => _interface;

		public IImplementationObject Implementation
		{
			get { return _implementation; }
			set
			{
				_implementation = value;
				AttachImplementation();
			}
		}

		/// <summary>
		/// The implementation learns its owner (an implementation of another language through its OwnerObject setter).
		/// </summary>
		private void AttachImplementation()
		{
			if (_implementation is HostSTImplementationObject)
				((HostSTImplementationObject)_implementation).Attach(this);
			else if (_implementation != null)
			{
				System.Reflection.PropertyInfo property = _implementation.GetType().GetProperty("OwnerObject", typeof(IObject));
				if (property != null && property.CanWrite)
					property.SetValue(_implementation, this, null);
			}
		}

		public override IEmbeddedObject[] EmbeddedObjects
		{
			get { return new object[] { _interface, _implementation }.OfType<IEmbeddedObject>().ToArray(); }
		}

		/// <summary>
		/// The text of the declaration.
		/// </summary>
		public string DeclarationText
		{
			get { return _interface?.TextDocument.Text; }
			set { _interface.TextDocument.Text = value ?? string.Empty; }
		}

		public override void AfterDeserialize()
		{
			base.AfterDeserialize();
			SetUniqueIdGenerator(_idGenerator);
		}

	}
}
