/*
 * Maps each change's affected node to an object reference, keeps only references whose Exists() is
 * true, removes duplicates and converts the rest to meta object stubs.
 */
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Objects;
using CodeObject;
using NetExtensions;

namespace CodeBase.Extensions
{
  public static class PSChangedEventArgsExtension
  {
    /// <summary>
    /// Returns the meta object stubs affected by these changes
    /// </summary>
    /// <param name="args">These changes</param>
    public static IEnumerable<IMetaObjectStub> GetStubs(this PSChangedEventArgs args)
    {
      args.RequireArgNotNull(nameof(args));

      // The query is deferred, so the changes are walked and Exists() is checked each time the
      // result is enumerated, not when GetStubs returns.
      return args.Changes.Select(c => c.AffectedNode)
                             .Select(CodeObject.ObjectRef.ToObjectRef)
                             .Where(objref => objref.Exists())
                             .Distinct()
                             .Select(Stubber.ToStub);
    }
  }
}
