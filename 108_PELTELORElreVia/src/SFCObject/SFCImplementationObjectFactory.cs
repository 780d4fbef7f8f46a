using System;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.SFCObject;
using PELTELOR.ElreVia.Core.Components;
using  System.Diagnostics.CodeAnalysis;

namespace PELTELOR.ElreVia.SFCObject
{
	/// <summary>
	/// Factory to create a default SFC object.
	/// 
	/// The object will also have a default attributes and categories defined. 
	/// </summary>
	[Core.Components.TypeGuid("{BA020298-5C00-4558-8DA5-551CFF5B4AA9}")]
	public class SFCImplementationObjectFactory : IImplementationObjectFactory, IRequiresState
	{
		/// <summary>
		/// Gets the object's large icon.
		/// </summary>
		public System.Drawing.Icon		LargeIcon
		{
			get
			{
				// The same icon serves both sizes.
				return SmallIcon;
			}
		}

		/// <summary>
		/// Gets the implementation object's name.
		/// </summary>
		public string					Description
		{
			get
			{
				return Name;
			}
		}

		/// <summary>
		/// Creates a new instance of a default SFC object
		/// </summary>
		/// <returns>the new SFC object</returns>
		public IImplementationObject	Create()
		{
			// Categories and attributes are added before any element is attached.
			SFCImplementationObject		sfcObject	= new SFCImplementationObject();

			((ISFCImplementationObject)sfcObject).AddCategoriesAndAttributes();

			SFCElementFactory		factory			= new SFCElementFactory();

			// A new chart starts with an initial step, a transition whose condition is TRUE and a
			// jump back to that step.
			ISFCStep				sfcinit			= factory.CreateStep();

			sfcinit.Name.Value.Value			= "Init";
			// The step's attributes come from the element factory, so setting InitStep cannot hit
			// a missing attribute.
			sfcinit.InitStep					= true;

			ISFCTransition			sfcInitTrans	= factory.CreateTransition();
			sfcInitTrans.Name.Value.Value		= "TRUE";

			ISFCJump				sfcInitJump		= factory.CreateJump();
			// The jump target is given by name and matches the initial step's name.
			sfcInitJump.Name.Value.Value			= "Init";

			((ISFCImplementationObject)sfcObject).Root.AppendElement(sfcinit		as ISFCSegmentElement);
			((ISFCImplementationObject)sfcObject).Root.AppendElement(sfcInitTrans	as ISFCSegmentElement);
			((ISFCImplementationObject)sfcObject).Root.AppendElement(sfcInitJump	as ISFCSegmentElement);

			return (IImplementationObject)sfcObject;
		}

		/// <summary>
		/// Returns the localized name of the implementation type
		/// </summary>
		public string	Name
		{
			get
			{
				return Strings.Factory_Name;
			}
		}

		/// <summary>
		/// Gets the icon of the SFC
		/// </summary>
		public System.Drawing.Icon SmallIcon
		{
			get
			{
				return Common.GetIcon("SFCSmall.ico");
			}
		}

		/// <summary>
		/// Gets the GUID of the specified class (must be IGenericObject derived)
		/// </summary>
		public static Guid TypeGuid(Type type)
		{
			// Only the attribute declared on the type itself is read, not on base types; a type
			// without one yields Guid.Empty.
			Core.Components.TypeGuidAttribute[] attribs
				= type.GetCustomAttributes(typeof( Core.Components.TypeGuidAttribute), false) as Core.Components.TypeGuidAttribute[];

			if ((null != attribs) && (attribs.Length > 0))
			{
				return attribs[0].Guid;
			}

			return Guid.Empty; 
		}
	}
}
