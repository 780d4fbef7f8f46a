using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.UICoding;

namespace CodeBase.Extensions
{
  /// <summary>
  /// Contains extensions functions for IEditors.
  /// </summary>
  public static class EditorExtensions
  {
    /// <summary>
    /// If given editor is read only, the object to read is returned by the editor.
    /// If given editor is modifyable, the object to modifyable is returned.
    /// </summary>
    public static IObject GetObject(this IEditor editor, bool isToModify)
                => (isToModify ? editor.GetObjectToModify() : editor.GetObjectToRead()).Object;

    /// <summary>
    /// If given editor is read only, the object to read is returned by the editor.
    /// If given editor is modifyable, the object to modifyable is returned.
    /// </summary>
    public static T GetObject<T>(this IEditor editor, bool needsToChange = false) where T : class
                => (T)editor.GetObject(needsToChange);

    /// <summary>
    /// Like LastDocument.GetMetaObject(). Use this instead.
    /// </summary>
    public static IMetaObjectStub ToMetaObjectStub(this IEditor editor)
    {
      // The stub is looked up again by project handle and object guid on each call, so it reflects
      // the stored object.
      return AP.Deps.ObjectMgr.GetMetaObjectStub(editor.ProjectHandle, editor.ObjectGuid);
    }

    /// <summary>
    /// !!! Use this method with caution. It is possible that the Editor is already closed. !!!
    /// </summary>
    /// <param name="editor">The editor</param>
    /// <param name="modifyObject">method used to modify the editors obj. Return true if the obj should be saved.</param>
    [Obsolete("Use IEditorHelper.TryModifyAndSaveObject() or IEditorHelper.TryModifyAndSaveObject().")]
    public static bool TryModifyAndSaveObject(this IEditor editor, Func<IEditor, bool> modifyObject)
    {
      if (modifyObject == null)
        throw new ArgumentNullException(nameof(modifyObject));

      // Dirty becomes true only once the delegate returns; if it throws, the finally block still
      // runs and saves with false.
      bool dirty = false;
      bool returnValue = false;
      try
      {
        returnValue = modifyObject(editor);
        dirty = true;
        return returnValue;
      }
      finally
      {
        // The editor is saved with true only when the delegate finished and asked for a save;
        // every other path still calls Save, passing false.
        editor.Save(dirty && returnValue);
      }
    }

    /// <summary>
    /// !!! Use this method with caution. It is possible that the Editor is already closed. !!!
    /// </summary>
    /// <param name="editor">The editor</param>
    /// <param name="modifyObject">method to modify the editos's object.</param>
    [Obsolete("Use IEditorHelper.TryModifyAndSaveObject() or IEditorHelper.TryModifyAndSaveObject().")]
    public static void TryModifyAndSaveObject(this IEditor editor, Action<IEditor> modifyObject)
    {
      if (modifyObject == null)
        throw new ArgumentNullException(nameof(modifyObject));

      // The action form always requests a save, because the wrapped delegate returns true once the
      // action completes.
      TryModifyAndSaveObject(editor, (e) =>
      {
        modifyObject(e);
        return true;
      });
    }
  }
}
