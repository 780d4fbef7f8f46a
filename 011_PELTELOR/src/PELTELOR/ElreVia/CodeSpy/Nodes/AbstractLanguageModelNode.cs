/*
 * Base for code-browser tree nodes built over a language-model POU set. It keeps the POU set
 * passed at construction and leaves parent storage to subclasses. Its icon lookup asks the frame
 * for an icon for a project object and otherwise falls back to the small icon of the object's
 * default editor. For placeholder objects it first rebuilds the original object types from their
 * stored GUIDs. The kind of POU set is taken from the parent node.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.CodeSpy.Nodes;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Core.Views;
using System.Drawing;
using PELTELOR.ElreVia.Engine;

namespace PELTELOR.ElreVia.CodeSpy.Nodes
{
  public abstract class AbstractLanguageModelNode
  {
    /// <summary>
    /// The POU set given to the constructor. It is exposed read-only through LMPouSet.
    /// </summary>
    protected ILMPouSet _lmPouSet;

    public abstract ITreeTableNode Parent
    {
      get;
      set;
    }

    internal AbstractLanguageModelNode(ILMPouSet lmPouSet)
    {
      _lmPouSet = lmPouSet;
    }

    /// <summary>
    /// Returns null when the object does not exist in the project, or when neither the frame nor an
    /// editor factory supplies an icon.
    /// </summary>
    protected Icon GetIcon(int iProjectHandle, Guid gdObject)
    {
      Icon icon = null;
      if(APEnvironment.ObjectMgr.ExistsObject(iProjectHandle, gdObject))
      {
        IMetaObjectStub metaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(iProjectHandle, gdObject);
        icon = APEnvironment.Engine.Frame.GetIconForObject(metaObject, false);
        if(icon == null)
        {
          Type objecttype = metaObject.ObjectType;
          Type[] embeddedObjecttypes = metaObject.EmbeddedObjectTypes;
          // A placeholder object's metadata does not carry its real type. The object is read, and
          // the type and embedded types are resolved from the original GUIDs it stores, so the
          // editor lookup matches the original object.
          if(typeof(IEmptyObject).IsAssignableFrom(metaObject.ObjectType))
          {
            IEmptyObject emptyobject = (IEmptyObject)APEnvironment.ObjectMgr.GetObjectToRead(iProjectHandle, gdObject).Object;
            Guid objecttypeguid = emptyobject.OriginalObjectTypeGuid;
            Guid[] objectEmbeddedObjecttypeguids = emptyobject.OriginalEmbeddedObjectTypeGuids;
            objecttype = APEnvironment.GetType(objecttypeguid);
            // The metadata's embedded types are dropped here, so a placeholder without stored
            // embedded GUIDs is looked up with null embedded types.
            embeddedObjecttypes = null;
            if(objectEmbeddedObjecttypeguids != null)
            {
              embeddedObjecttypes = new Type[objectEmbeddedObjecttypeguids.Length];
              for(int i = 0; i < objectEmbeddedObjecttypeguids.Length; i++)
              {
                embeddedObjecttypes[i] = APEnvironment.GetType(objectEmbeddedObjecttypeguids[i]);
              }
            }

          }
          // The default editor factory is picked from the object type plus its embedded types, and
          // only its small icon is used.
          Guid editorGuid = APEnvironment.Engine.Frame.ViewFactoryManager.GetDefaultEditorViewFactory(objecttype, embeddedObjecttypes);
          PELTELOR.ElreVia.Core.Views.IEditorViewFactory editorFactory = APEnvironment.Engine.Frame.ViewFactoryManager.GetEditorViewFactory(editorGuid);
          if(editorFactory != null)
          {
            icon = editorFactory == null ? null : editorFactory.SmallIcon;
          }
        }
      }
      return icon;
    }

    public ILMPouSet LMPouSet
    {
      get
      {
        return _lmPouSet;
      }
    }

    /// <summary>
    /// Asks the parent for its kind, so a chain of nodes passes the kind down from the nearest
    /// ancestor that is a language-model node. When the parent is null or of another kind, the
    /// result is Undefined.
    /// </summary>
    public virtual ELMPouSetsType KindOf
    {
      get
      {
        ILanguageModelNode parentNode = Parent as ILanguageModelNode;
        return parentNode == null ? ELMPouSetsType.Undefined : parentNode.KindOf;
      }
    }

    /// <summary>
    /// Regular unless a subclass overrides it. For example, GroupingNode returns bold for source
    /// libraries.
    /// </summary>
    public virtual FontStyle GetFontStyle()
    {
      return FontStyle.Regular;
    }

    public virtual bool CanDisplayDetails
    {
      get { return true; }
    }
  }
}
