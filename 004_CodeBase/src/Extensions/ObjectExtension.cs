using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using NetExtensions;

namespace CodeBase.Extensions
{
  /// <summary>
  /// Helpers that act on IObject instances.
  /// </summary>
  public static class ObjectExtension
  {
    /// <summary>
    /// Gets a modify instance of the Object for the given instance.
    /// The instance itself is not modified by this call.
    /// </summary>
    /// <typeparam name="TObject">The type of the Object.</typeparam>
    public static TObject GetModifyCopy<TObject>(this TObject objToModify) where TObject : class, IObject
    {
      objToModify.RequireArgNotNull(nameof(objToModify));

      // The copy comes from the object's meta object, so the caller gets a separate instance to
      // change and the given instance stays as it is.
      return (TObject)objToModify.MetaObject.GetModifyCopy().Object;
    }
  }
}
