/*
 * Checks whether a library referenced by an application's library managers contains a POU of a
 * given type and name, and also resolves one fixed placeholder name for the recipe management
 * library. LibManContainsLibWithSignature finds the application's parent device and walks the
 * library managers that sit at project root or directly under the application. For each library
 * whose name matches, GetEffectiveManagedLibrary yields a managed library or a per-device
 * resolution map. That result becomes a precompile context, either by loading the library
 * temporarily or by finding an already loaded project, and the context's flattened signatures are
 * searched.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Reflection;
using System.Xml.Serialization;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.External;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.RecipeManObject.Implementation;

namespace PELTELOR.ElreVia.RecipeManObject
{
    internal static class LibraryLoader
    {
        /// <summary>
        /// Returns true at the first library manager that yields a matching signature; returns
        /// false when the loader lacks ILibraryLoader11 or nothing matches.
        /// </summary>
        internal static bool LibManContainsLibWithSignature(string stLibId, Operator pouType, string stPouName, int nProj, Guid gdApp)
        {
            PELTELOR.ElreVia.LibManObject.ILibraryLoader11 libLoader11 = APEnvironment.LibraryLoader as PELTELOR.ElreVia.LibManObject.ILibraryLoader11;

            // check all libraries in LibMans
            if (libLoader11 == null)
                return false;

            // One resolution context is created here and shared by every library manager and item
            // checked in this call.
            PELTELOR.ElreVia.LibManObject.ILibraryResolutionContext resolutionContext = libLoader11.CreateResolutionContext();
            // resolve device: search parent devices of app until first device found
            Guid gdDevice = GetParentDevice(nProj, gdApp);

            foreach (PELTELOR.ElreVia.LibManObject.ILibManObject libman in GetLibMans(nProj, gdApp))
            {
                if (TryFindSignatureInLibMan(libman, stLibId, pouType, stPouName, libLoader11, resolutionContext, gdDevice))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Scans every library of one manager; only items whose Name equals stLibId, ignoring case,
        /// are loaded and searched.
        /// </summary>
        private static bool TryFindSignatureInLibMan(PELTELOR.ElreVia.LibManObject.ILibManObject lmo, string stLibId, Operator pouType, string stPouName, PELTELOR.ElreVia.LibManObject.ILibraryLoader11 libLoader11, PELTELOR.ElreVia.LibManObject.ILibraryResolutionContext ctx, Guid gdDevice)
        {
            foreach (PELTELOR.ElreVia.LibManObject.ILibManItem libmanItem in lmo.GetAllLibraries(true))
            {
                if (string.Equals(stLibId, libmanItem.Name, StringComparison.InvariantCultureIgnoreCase))
                {
                    // now look for all POUs of given type and name in the library
                    PELTELOR.ElreVia.Core.LanguageModel.IPreCompileContext10 preCompileContext = null;

                    PELTELOR.ElreVia.LibManObject.IManagedLibrary managedLibrary;
                    IDictionary<Guid, string> resolutionByDevice;
                    // Exactly one of the out values is usually set, depending on which library
                    // item interface lmi implements.
                    GetEffectiveManagedLibrary(ctx, libmanItem, out managedLibrary, out resolutionByDevice);

                    // When a device map exists, managedLibrary is ignored; if gdDevice has no
                    // entry, preCompileContext stays null and this item cannot match.
                    if (resolutionByDevice != null && resolutionByDevice.Count > 0)
                    {
                        string stId;
                        if (resolutionByDevice.TryGetValue(gdDevice, out stId))
                            // already loaded:
                            preCompileContext = GetPrecompileContextFromLibrary(stId);
                    }
                    else if (managedLibrary != null)
                        preCompileContext = GetPrecompileContextFromLibrary(managedLibrary, (PELTELOR.ElreVia.LibManObject.ILibraryLoader8)libLoader11);

                    // The null-conditional operator turns a missing context into "no match"
                    // instead of an exception.
                    if (preCompileContext?.GetAllSignaturesFlat().FirstOrDefault(GetSignatureByTypeAndName(pouType, stPouName)) != null)
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Matches on exact POU type and on name ignoring case, so "fb_Recipe" and "FB_RECIPE"
        /// count as the same name.
        /// </summary>
        private static Func<ISignature4, bool> GetSignatureByTypeAndName(Operator pouType, string stPouName)
        {
            return s => s.POUType == pouType && string.Equals(s.Name, stPouName, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Lazily yields library managers from the project whose parent is either none (project
        /// root) or exactly gdApp; managers nested deeper are skipped.
        /// </summary>
        private static IEnumerable<PELTELOR.ElreVia.LibManObject.ILibManObject> GetLibMans(int nProj, Guid gdApp)
        {
            foreach (var objGuid in APEnvironment.ObjectMgr.GetAllObjects(nProj))
            {
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProj, objGuid);
                if (typeof(PELTELOR.ElreVia.LibManObject.ILibManObject).IsAssignableFrom(mos.ObjectType))
                {
                    // A matching stub's object is read, and the as-cast yields null for anything
                    // that is not ILibManObject.
                    if (mos.ParentObjectGuid == Guid.Empty || mos.ParentObjectGuid == gdApp)
                        yield return APEnvironment.ObjectMgr.GetObjectToRead(nProj, objGuid).Object as PELTELOR.ElreVia.LibManObject.ILibManObject;
                }
            }
        }

        /// <summary>
        /// The checks run in a fixed order: IManagedLibManItem2 first, then IManagedLibManItem,
        /// then placeholder items. The first match wins. Only placeholder items that also implement
        /// IPlaceholderLibManItem5 can return a per-device map.
        /// </summary>
        private static void GetEffectiveManagedLibrary(PELTELOR.ElreVia.LibManObject.ILibraryResolutionContext ctx, PELTELOR.ElreVia.LibManObject.ILibManItem lmi, 
                                                        out PELTELOR.ElreVia.LibManObject.IManagedLibrary managedLibrary, out IDictionary<Guid, string> resolutionByDevice)
        {
            // Both outputs start as null, so an item matching none of the interfaces produces no
            // library and no map.
            managedLibrary = null;
            resolutionByDevice = null;

            var mlmExt = lmi as PELTELOR.ElreVia.LibManObject.IManagedLibManItem2;
            if (mlmExt != null)
            {
                managedLibrary = mlmExt.GetManagedLibrary(ctx);
                return;
            }

            var mlm = lmi as PELTELOR.ElreVia.LibManObject.IManagedLibManItem;
            if (mlm != null)
            {
                managedLibrary = mlm.ManagedLibrary;
                return;
            }

            var placeholderLmi = lmi as PELTELOR.ElreVia.LibManObject.IPlaceholderLibManItem;
            if (placeholderLmi != null)
            {
                managedLibrary = placeholderLmi.EffectiveResolution;

                var plch5 = lmi as PELTELOR.ElreVia.LibManObject.IPlaceholderLibManItem5;
                if (plch5 != null)
                    resolutionByDevice = plch5.GetDeviceResolutions(ctx);
            }
        }

        /// <summary>
        /// Loads the library temporarily, gets it ready for the language model, takes its
        /// precompile context, then unloads it again.
        /// </summary>
        private static PELTELOR.ElreVia.Core.LanguageModel.IPreCompileContext10 GetPrecompileContextFromLibrary(PELTELOR.ElreVia.LibManObject.IManagedLibrary managedLibrary, PELTELOR.ElreVia.LibManObject.ILibraryLoader8 libLoader8)
        {
            System.Diagnostics.Debug.Assert(libLoader8 != null, "LibLoader8");

            // filepos is not really a filename but just an id to be used in the recipedefinition...
            IFileReference fileRef;
            // The returned string serves as an identifier; the context search below matches it
            // against LibraryPath.
            string stFilePos = libLoader8.LoadTemporaryLibrary(managedLibrary, APEnvironment.ManagedLibraryMgr.GetFilePath(managedLibrary), out fileRef);
            IProject newPrj = GetProjectById(stFilePos);
            if(newPrj != null)
                APEnvironment.ObjectMgr.FinishLoadProject(newPrj.Handle);

            // Queued library contexts are processed before the search; otherwise the newly loaded
            // library's context may not yet be in LibraryContexts.
            if (APEnvironment.LanguageModelMgr.PendingLibrariesInLoadQueue > 0)
                APEnvironment.LanguageModelMgr.ProcessQueuedLibraryPreCompileContexts(true);

            PELTELOR.ElreVia.Core.LanguageModel.IPreCompileContext10 preCompileContext = null;
            foreach (var lib in APEnvironment.LanguageModelMgr.LibraryContexts.Where(a => a is PELTELOR.ElreVia.Core.LanguageModel.IPreCompileContext10))
            {
                if (string.Equals(lib.LibraryPath, stFilePos, StringComparison.InvariantCultureIgnoreCase))
                {
                    preCompileContext = lib as PELTELOR.ElreVia.Core.LanguageModel.IPreCompileContext10;
                    break;
                }
            }
            // The unload happens after the context has been looked up, on both the found and
            // not-found paths.
            libLoader8.UnloadTemporaryLibrary(stFilePos);
            return preCompileContext;
        }

        /// <summary>
        /// Same as the overload above, but for a library already loaded under stId, so nothing is
        /// loaded or unloaded here.
        /// </summary>
        private static PELTELOR.ElreVia.Core.LanguageModel.IPreCompileContext10 GetPrecompileContextFromLibrary(string stId)
        {
            IProject thePrj = GetProjectById(stId);
            if (thePrj != null)
                APEnvironment.ObjectMgr.FinishLoadProject(thePrj.Handle);

            if (APEnvironment.LanguageModelMgr.PendingLibrariesInLoadQueue > 0)
                APEnvironment.LanguageModelMgr.ProcessQueuedLibraryPreCompileContexts(true);

            foreach (var lib in APEnvironment.LanguageModelMgr.LibraryContexts.Where(a => a is PELTELOR.ElreVia.Core.LanguageModel.IPreCompileContext10))
            {
                if (string.Equals(lib.LibraryPath, stId, StringComparison.InvariantCultureIgnoreCase))
                    return lib as PELTELOR.ElreVia.Core.LanguageModel.IPreCompileContext10;
            }

            return null;
        }

        /// <summary>
        /// Climbs from the parent of gd toward the root and returns the first ancestor that is a
        /// device object. gd itself is never tested. Guid.Empty means no device was found before
        /// reaching the root.
        /// </summary>
        public static Guid GetParentDevice(int nProj, Guid gd)
        {
            IMetaObjectStub pos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProj, gd);
            while (pos.ParentObjectGuid != Guid.Empty)
            {
                pos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProj, pos.ParentObjectGuid);
                if (typeof(IDeviceObject).IsAssignableFrom(pos.ObjectType))
                    return pos.ObjectGuid;
            }
            return Guid.Empty;
        }

        private static IProject GetProjectById(string stId)
        {
            IProjects prjs = APEnvironment.Engine.Projects;

            // An empty or null id selects the primary project; otherwise Fun.Find searches all
            // projects with the case-insensitive Id predicate from GetById.
            return string.IsNullOrEmpty(stId) ? prjs.PrimaryProject : Fun.Find(GetById(stId), prjs.Projects);
        }

        private static Fun1<IProject, bool> GetById(string stId)
        {
            return pro => string.Equals(stId, pro.Id, StringComparison.InvariantCultureIgnoreCase);
        }
    }

    /// <summary>
    /// SecondLevelPlaceholderResolution for Recipe Manager
    /// </summary>
    [TypeGuid("{664F7D4A-C031-46CA-9E48-E8A8239AE038}")]
    public class RecipeManagerSecondLevelResolution : ISecondLevelPlaceholderResolution2, ISecondLevelPlaceholderResolution
    {
        /// <summary>
        /// Maps a placeholder name to four parts: library name, version, the text shown in
        /// parentheses, and the default namespace. The key lookup is case-sensitive.
        /// </summary>
        readonly Dictionary<string, Tuple<string, string, string, string>> s_dictResolutions = new Dictionary<string, Tuple<string, string, string, string>>
        {
            { "RecipeManagement", new Tuple<string, string, string, string>("Recipe Management", "4.5.0.0", "System", "RecipeManagement") }
        };

        /// <summary>
        /// resolve a placeholder for devices
        /// </summary>
        /// <param name="tarset">no devices available</param>
        /// <param name="typeGuidFirstLevelResolver">no devices available</param>
        /// <param name="stPlaceholderName">Placeholder name to resolve</param>
        /// <param name="stDefaultLibrary">no default</param>
        /// <param name="stDefaultNamespace">namespace if successful</param>
        /// <param name="stResolutionInfo">SecondLevelPlaceholderresolution info messages</param>
        public string ResolvePlaceholder(ITargetSettings tarset, Guid typeGuidFirstLevelResolver, string stPlaceholderName, string stDefaultLibrary, out string stDefaultNamespace, out string stResolutionInfo)
        {
            stDefaultNamespace = null;
            stResolutionInfo = null;
            // A null name returns null early, before the dictionary lookup.
            if (stPlaceholderName == null)
                return null;

            Tuple<string, string, string, string> pair;
            if (s_dictResolutions.TryGetValue(stPlaceholderName, out pair))
            {
                stDefaultNamespace = pair.Item4;
                // The info message is filled with the version of this assembly, not with the
                // resolved library version.
                stResolutionInfo = String.Format(Strings.LibResolutionByRecipes, GetType().Assembly.GetName().Version);
                return pair.Item1 + ", " + pair.Item2 + " (" + pair.Item3 + ")";
            }

            // Unknown names return null and leave both outputs null.
            return null;
        }

        /// <summary>
        /// resolve a placeholder for devices
        /// </summary>
        /// <param name="tarset">no devices available</param>
        /// <param name="typeGuidFirstLevelResolver">no devices available</param>
        /// <param name="stPlaceholderName">Placeholder name to resolve</param>
        /// <param name="stDefaultLibrary">no default</param>
        /// <param name="stDefaultNamespace">namespace if successful</param>
        public string ResolvePlaceholder(ITargetSettings tarset, Guid typeGuidFirstLevelResolver, string stPlaceholderName, string stDefaultLibrary, out string stDefaultNamespace)
        {
            // Delegates to the fuller overload and discards the resolution info message.
            string resolutionInfo;
            return ResolvePlaceholder(tarset, typeGuidFirstLevelResolver, stPlaceholderName, stDefaultLibrary, out stDefaultNamespace, out resolutionInfo);
        }
    }
}
