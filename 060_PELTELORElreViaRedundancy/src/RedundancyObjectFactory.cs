using System;
using System.Windows.Forms;
using System.Drawing;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.ApplicationObject;

namespace PELTELOR.ElreVia.Redundancy
{
    /// <summary>
    /// Registers this factory so the environment can offer the redundancy object; new objects can
    /// be created only under an application object, at most once each.
    /// </summary>
    [TypeGuid("{87884BCF-33D7-491d-A170-F9DEAC35A282}")]
	public class RedundancyObjectFactory : IObjectFactory
	{
        /// <summary>
        /// An empty namespace GUID; the factory claims no particular namespace.
        /// </summary>
        public Guid Namespace => Guid.Empty;

        public string Name => Redundancy.Properties.Resources.RedundancyObjectName;

        public string Description => Redundancy.Properties.Resources.RedundancyObjectDescription;

        public Icon SmallIcon => Redundancy.Properties.Resources.RedundancyIconSmall;

        /// <summary>
        /// The small icon is reused for the large one, so both views show the same image.
        /// </summary>
        public Icon LargeIcon => SmallIcon;


        private RedundancyObjectWizard _wizardPage = new RedundancyObjectWizard();
        public Control WizardPage => _wizardPage;

        public Control ObjectNameControl => _wizardPage.ObjectNameControl;

        public string ObjectBaseName => Redundancy.Properties.Resources.RedundancyObjectName;

        public IObject Create()
        {
            return new RedundancyObject();
        }

        /// <summary>
        /// Batch arguments are ignored; batch creation yields the same default object as
        /// interactive creation.
        /// </summary>
        public IObject Create(string[] stBatchArguments)
        {
            return Create();
        }

        public void ObjectCreated(int nProjectHandle, Guid guidObject)
        {
        }

        public Type ObjectType => typeof(RedundancyObject);

        /// <summary>
        /// Null signals that this object embeds no other object types.
        /// </summary>
        public Type[] EmbeddedObjectTypes => null;

        /// <summary>
        /// Delegates to the shared rule so creation and relationship checks agree.
        /// </summary>
        public bool AcceptsParentObject(IObject parentObject)
        {
            return RedundancyObjectCommon.AcceptsParentObject(parentObject);
        }
	}

    internal static class RedundancyObjectCommon
    {
        #region CheckIdentifier function

        /// <summary>
        /// Returns true only if the scanner matches an identifier token of nonzero length at the
        /// start of the text.
        /// </summary>
        internal static bool CheckIdentifier(string stText)
        {
            Core.LanguageModel.ILanguageModelManager mgrLanguage = (Core.LanguageModel.ILanguageModelManager)(APEnvironment.LanguageModelMgr);
            Core.LanguageModel.IScanner scanner = mgrLanguage.CreateScanner(stText, true, true, true, true);
            if (scanner.Match(Core.LanguageModel.TokenType.Identifier, true, out Core.LanguageModel.IToken _) > 0)
            {
                return true;
            }
            return false;
        }

        #endregion

        #region AcceptsChildObject and CheckRelationships functions
        /// <summary>
        /// AcceptsParentObject queries for valid parents.
        /// </summary>
        /// <returns>
        /// <c>true</c>, if the it is a valid parent object for the redundancy object (only applicationobject
        /// and only one redundancy object is allowed),
        /// otherwise <c>false</c> .
        /// </returns>
        /// <param name="parentObject">Parent object.</param>
        internal static bool AcceptsParentObject(IObject parentObject)
        {
            // The count must be below one, so a second redundancy object under the same
            // application is refused.
            if ((parentObject != null) && (ReflectionHelper.CheckImplementsInterface(parentObject, typeof(IApplicationObject).FullName))
                && (GetRedundancyObjectCount(parentObject) < 1))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// CheckRelationships checks if some relationship are false for different reasons.
        /// </summary>
        /// <returns>
        /// -1, if the relationship is definitely false, 0 if there is no reason to decline the relationship
        /// </returns>
        /// <param name="parentObject">Parent object.</param>
        /// <param name="childObjects">Child objects.</param>

        internal static int CheckRelationships(IObject parentObject, IObject[] childObjects)
        {
            if (parentObject != null)
            {
                // The object already exists at this point, so exactly one redundancy object is
                // expected; zero or more than one declines the relationship.
                if ((!ReflectionHelper.CheckImplementsInterface(parentObject, typeof(IApplicationObject).FullName))
                    || (GetRedundancyObjectCount(parentObject) != 1))
                {
                    return -1;
                }
                return 0;
            }
            return -1; // parentobject == null means that the object is orphaned (root)
        }

        /// <summary>
        /// GetRedundancyObjectCount
        /// </summary>
        /// <returns>Number of Redundancy Objects in the parent object.
        /// </returns>
        /// <param name="parentObject">Parent object.</param>
        internal static int GetRedundancyObjectCount(IObject parentObject)
        {
            int iRedundancyObjectCount = 0;
            // Counts every direct child whose type implements IRedundancyObject; a project-wide
            // lookup is done once per child.
            foreach (Guid guidSubObject in parentObject.MetaObject.SubObjectGuids)
            {
                IMetaObjectStub[] metaSubs = { APEnvironment.ObjectMgr.GetMetaObjectStub(parentObject.MetaObject.ProjectHandle, guidSubObject) };
                if (typeof(IRedundancyObject).IsAssignableFrom(metaSubs[0].ObjectType))
                {
                    iRedundancyObjectCount++;
                }
            }
            return iRedundancyObjectCount;
        }

        /// <summary>
        /// AcceptsChildObject.
        /// </summary>
        /// <returns>
        /// <c>true</c>, if the the child object type is valid for the redundancy object,
        /// otherwise <c>false</c>.
        /// </returns>
        /// <param name="childObjectType">Child object type.</param>
        internal static bool AcceptsChildObject(Type childObjectType)
        {
            // Always false: the redundancy object accepts no children of any type.
            return false;
        }


        #endregion

    }
}
