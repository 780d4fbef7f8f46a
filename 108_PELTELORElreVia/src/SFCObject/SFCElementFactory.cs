using System;
using PELTELOR.ElreVia.Core.Components;
using System.Drawing;
using PELTELOR.ElreVia.SFCObject;

namespace PELTELOR.ElreVia.SFCObject
{
	/// <summary>
	/// The factory creates ISFCElement objects
	/// </summary>
	[Core.Components.TypeGuid("{BAB5042C-F193-4f33-8783-01175F3B3267}")]
	public class SFCElementFactory : ISFCElementFactory2
	{
		#region ISFCElementFactory Members

		/// <summary>
		/// Creates a new instance of the SFC model element specified by the type
		/// </summary>
		/// <param name="type">Type to create</param>
		/// <returns>Created object</returns>
		public ISFCElement Create(Type type)
		{
			// Interfaces are tested in this order and the first assignable one wins, so a type
			// implementing several gets the first match; unknown types give null.
			if (typeof(ISFCStep).IsAssignableFrom(type))
			{
				return CreateStep();
			}
			else if (typeof(ISFCTransition).IsAssignableFrom(type))
			{
				return CreateTransition();
			}
			else if (typeof(ISFCJump).IsAssignableFrom(type))
			{
				return CreateJump();
			}
			else if (typeof(ISFCMacro).IsAssignableFrom(type))
			{
				return CreateMacro();
			}
			else if (typeof(ISFCBranch).IsAssignableFrom(type))
			{
				return CreateBranch();
			}
			else if (typeof(ISFCSegment).IsAssignableFrom(type))
			{
				return CreateSegment();
			}
			else if(typeof(ISFCActionAssociation).IsAssignableFrom(type))
			{
				return CreateActionAssociation();
			}

			return null;
		}

		/// <summary>
		/// Creates a new instance of an ISFCActionAssociation interface to the SFC model element with all attributes set
		/// to there default values.
		/// </summary>
		/// <returns>Action association</returns>
		/// <remarks>
		/// The caller must provide a non-empty value to the required Name attribute.
		/// </remarks>
		public ISFCActionAssociation	CreateActionAssociation()
		{
			// Every created element goes through AddAttribuesTo, so it carries the mandatory
			// attributes its getters rely on.
			return AddAttribuesTo(new SFCActionAssociation()) as ISFCActionAssociation;
		}

		/// <summary>
		/// Creates a new instance of an ISFCStep interface to the SFC model element with all attributes set
		/// to there default values.
		/// </summary>
		/// <returns>ISFCStep</returns>
		/// <remarks>
		/// The caller must provide a non-empty value to the required Name attribute.
		/// </remarks>
		public ISFCStep					CreateStep()
		{
			return AddAttribuesTo(new SFCStep()) as ISFCStep;
		}

		/// <summary>
		/// Creates a new instance of an ISFCTransition interface to the SFC model element with all attributes set
		/// to there default values.
		/// </summary>
		/// <returns>ISFCTransition</returns>
		/// <remarks>
		/// The caller must provide a non-empty value to the required Name attribute.
		/// </remarks>
		public ISFCTransition			CreateTransition()
		{
			return AddAttribuesTo(new SFCTransition()) as ISFCTransition;
		}

		/// <summary>
		/// Creates a new instance of an ISFCJump interface to the SFC model element with all attributes set
		/// to there default values.
		/// </summary>
		/// <returns>ISFCJump</returns>
		/// <remarks>
		/// The caller must provide a non-empty value to the required Name attribute.
		/// </remarks>
		public ISFCJump					CreateJump()
		{
			return AddAttribuesTo(new SFCJump()) as ISFCJump;
		}

		/// <summary>
		/// Creates a new instance of an ISFCMacro interface to the SFC model element with all attributes set
		/// to there default values.
		/// </summary>
		/// <returns>ISFCMacro</returns>
		/// <remarks>
		/// The caller must provide a non-empty value to the required Name attribute.
		/// </remarks>
		public ISFCMacro				CreateMacro()
		{
			return AddAttribuesTo(new SFCMacro()) as ISFCMacro;
		}

		/// <summary>
		/// Creates a new instance of an ISFCBranch interface to the SFC model element with all attributes set
		/// to there default values.
		/// </summary>
		/// <returns>ISFCBranch</returns>
		/// <remarks>
		/// The caller must provide a non-empty value to the required Name attribute.
		/// </remarks>
		public ISFCBranch				CreateBranch()
		{
			return AddAttribuesTo(new SFCBranch()) as ISFCBranch;
		}

		/// <summary>
		/// Creates a new instance of an ISFCSegment interface to the SFC model element with all attributes set
		/// to there default values.
		/// </summary>
		/// <returns>ISFCSegment</returns>
		/// <remarks>
		/// The caller must provide a non-empty value to the required Name attribute.
		/// </remarks>
		public ISFCSegment				CreateSegment()
		{
			return AddAttribuesTo(new SFCSegment()) as ISFCSegment;
		}

		/// <summary>
		/// Adds/Updates the list of required attributes to the provided element.
		/// </summary>
		/// <param name="element">the element to add the attributes to</param>
		/// <returns>the provided element</returns>
		public static ISFCElement			AddAttribuesTo(SFCElement element)
		{
			// Each registered attribute factory contributes attributes for the concrete element
			// type; with no factories the element is returned without any.
			foreach (ISFCAttributeFactory factory in APEnvironment.SFCAttributeFactories)
			{
				element.AddAttributes(factory.CreateAttributes(element.GetType()));
			}

			return element;
		}

		#endregion

		#region ISFCElementFactory2 Members

		/// <summary>
		/// Return a list of available SFC elements provided by the factory
		/// </summary>
		public ISFCElement[]	ClassElements
		{
			get
			{
				// Builds fresh instances on every read; segments are not part of the list.
				Utilities.LList<ISFCElement>	list = new Utilities.LList<ISFCElement>()
							{
									CreateStep(),
									CreateTransition(),
									CreateJump(),
									CreateMacro(),
									CreateBranch(),
									CreateActionAssociation()
							};
				return list.ToArray();
			}
		}

		/// <summary>
		/// Returns the key representing the class of the element
		/// </summary>
		public string			GetElementClassKey(ISFCElement element)
		{
			// Branch is tested before macro here, unlike in Create; the key strings identify
			// element classes and changing them changes that key.
			if (element is ISFCStep)
			{
				return "Step";
			}
			else if (element is ISFCTransition)
			{
				return "Transition";
			}
			else if (element is ISFCJump)
			{
				return "Jump";
			}
			else if (element is ISFCBranch)
			{
				return "Branch";
			}
			else if (element is ISFCMacro)
			{
				return "Macro";
			}
			else if (element is ISFCActionAssociation)
			{
				return "ActionAssociation";
			}

			return null;
		}

		/// <summary>
		/// Returns the localized name representing the class of the element
		/// </summary>
		public string			GetElementClassName(ISFCElement element)
		{
			if (element is ISFCStep)
			{
				return Strings.ClassName_Step;
			}
			else if (element is ISFCTransition)
			{
				return Strings.ClassName_Transition;
			}
			else if (element is ISFCJump)
			{
				return Strings.ClassName_Jump; 
			}
			else if (element is ISFCBranch)
			{
				return Strings.ClassName_Branch;
			}
			else if (element is ISFCMacro)
			{
				return Strings.ClassName_Macro;
			}
			else if (element is ISFCActionAssociation)
			{
				return Strings.ClassName_Action;
			}

			return null;
		}

		/// <summary>
		/// Returns the icon representing the class of the element
		/// </summary>
		public Icon			GetElementClassIcon(ISFCElement element)
		{
			if (element is ISFCStep)
			{
				return Common.GetIcon("SFCStep.ico");
			}
			else if (element is ISFCTransition)
			{
				return Common.GetIcon("SFCTrans.ico");
			}
			else if (element is ISFCJump)
			{
				return Common.GetIcon("SFCJump.ico");
			}
			else if (element is ISFCBranch)
			{
				return Common.GetIcon("SFCBranch.ico");
			}
			else if (element is ISFCMacro)
			{
				return Common.GetIcon("SFCMacro.ico");
			}
			else if (element is ISFCActionAssociation)
			{
				return Common.GetIcon("SFCActionAssociation.ico");
			}

			return null;
		}

		#endregion
	}
}
