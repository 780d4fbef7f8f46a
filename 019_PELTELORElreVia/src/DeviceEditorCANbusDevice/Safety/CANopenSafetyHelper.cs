/*
 * Keeps the safety slave library's SRDO buffer limits in line with the project's SRDO counts
 * before a compile, and offers helpers that parse a declared data type into its type class or byte
 * size. CANopenSafetyEvents.BeforeCompile builds an SRDOStatistics from the project and the
 * CANopen device guids. It hands that to LibraryHelper.SetLibraryParameters. That method finds the
 * application's library manager, compares the two high-limit parameters of the first library with
 * the matching title, and writes both back only when one differs.
 */
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.Safety.ObjectDictionary;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.Safety
{
    public static class CANopenSafetyEvents
    {
        /// <summary>
        /// The limits are derived from the SRDO counts of the devices in lCANopenDevice and written
        /// into the library manager below the given application.
        /// </summary>
        public static void BeforeCompile(ICollection<Guid> lCANopenDevice, int ProjectHandle, Guid Application)
        {
            LibraryHelper.SetLibraryParameters(new SRDOStatistics(ProjectHandle, lCANopenDevice), ProjectHandle, Application);
        }
    }    

    public static class CompilerHelper
    {
        /// <summary>
        /// Parses the type text with a fresh scanner and parser and returns the class of its base
        /// type. On an empty string, or when the parser is not an IParser2, it falls back to
        /// TypeClass.Bool. Parse errors are not caught here, unlike in GetSizeOfDataType.
        /// </summary>
        public static TypeClass GetClassDataType(string stDataType)
        {
            if (!string.IsNullOrEmpty(stDataType))
            {
                IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stDataType, false, false, false, false);
                IParser2 parser = APEnvironment.LanguageModelMgr.CreateParser(scanner) as IParser2;
                if (parser != null)
                {
                    return parser.ParseTypeDeclaration().BaseType.Class;
                }
            }
            return TypeClass.Bool;
        }

        /// <summary>
        /// Returns the parsed type's Size(null) as an unsigned byte size. It returns 0 for an empty
        /// string, a parser that is not an IParser2, or any exception thrown while parsing or
        /// sizing.
        /// </summary>
        public static UInt32 GetSizeOfDataType(string stDataType)
        {
            try
            {
                if (!string.IsNullOrEmpty(stDataType))
                {
                    IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stDataType, false, false, false, false);
                    IParser2 parser = APEnvironment.LanguageModelMgr.CreateParser(scanner) as IParser2;
                    if (parser != null)
                    {
                        return (uint)(parser.ParseTypeDeclaration().Size(null));
                    }
                }
            }
            catch
            {
                // Fallback
            }
            return 0;
        }
    }    

    public static class LibraryHelper
    {
        /// <summary>
        /// Returns the first direct child of the application whose object type implements
        /// ILibManObject, or Guid.Empty when the application stub is missing or has no such child.
        /// </summary>
        public static Guid GetLibraryManagerGuid(int ProjectHandle, Guid ApplicationGuid)
        {
            IMetaObjectStub appMeta = APEnvironment.ObjectMgr.GetMetaObjectStub(ProjectHandle, ApplicationGuid);
            if (appMeta != null)
            {
                foreach (Guid libMgr in appMeta.SubObjectGuids)
                {
                    IMetaObjectStub libMgrStub = APEnvironment.ObjectMgr.GetMetaObjectStub(appMeta.ProjectHandle, libMgr);
                    if (typeof(ILibManObject).IsAssignableFrom(libMgrStub.ObjectType))
                    {
                        return libMgr;
                    }
                }
            }
            return Guid.Empty;
        }

        public static void SetLibraryParameters(SRDOStatistics stat, int ProjectHandle, Guid Application)
        {
            bool modify = false;

            // Each limit is the highest buffer index, that is the count minus one. For example,
            // MaxTxSRDOCount 4 gives 3. A count of 0 is kept at 0 instead of wrapping round to
            // UInt32.MaxValue, so counts 0 and 1 both give 0.
            UInt32 txHighLimit = 0;
            UInt32 rxHighLimit = 0;
            if (stat.MaxTxSRDOCount != 0)
            {
                txHighLimit = stat.MaxTxSRDOCount - 1;
            }
            if (stat.MaxRxSRDOCount != 0)
            {
                rxHighLimit = stat.MaxRxSRDOCount - 1;
            }

            IMetaObjectStub appMeta = APEnvironment.ObjectMgr.GetMetaObjectStub(ProjectHandle, Application);
            Guid libmgrGuid = GetLibraryManagerGuid(ProjectHandle, Application);
            if (libmgrGuid == Guid.Empty)
            {
                return;
            }
            // The first pass only reads the object. The library manager is taken for modification
            // further down only if a value actually differs.
            IMetaObject libmgrMeta = APEnvironment.ObjectMgr.GetObjectToRead(appMeta.ProjectHandle, libmgrGuid);
            ILibManObject6 libMgr = libmgrMeta.Object as ILibManObject6;
            if (libMgr == null)
            {
                return;
            }
            IEnumerable<ILibManNode> hierarchy = libMgr.GetLibraryHierarchy();
            Int64 found = 0;
            // Only the first node whose managed library carries the safety slave title is
            // inspected. Every path through the body ends the loop, so later matching nodes are
            // never looked at.
            foreach (ILibManNode node in hierarchy)
            {
                if (node.ManagedLibrary == null)
                {
                    continue;
                }
                if (node.ManagedLibrary.Title != "PELTELOR CANopenSafety Slave")
                {
                    continue;
                }
                // Check if parameters are changed
                found = node.Id;
                ILibManItem3 item = libMgr.Find(found) as ILibManItem3;
                if (item == null)
                {
                    break;
                }
                Dictionary<string, IExpression> pardic = item.GetParameterValues();

                // Parameter: GC_TXSRDOBUFFER_HIGH_LIMIT
                if (pardic.ContainsKey("GC_TXSRDOBUFFER_HIGH_LIMIT"))
                {
                    ILiteralExpression literalExpression = pardic["GC_TXSRDOBUFFER_HIGH_LIMIT"] as ILiteralExpression;
                    if (literalExpression != null)
                    {
                        // A TX value that is missing or not a literal does not count as a change;
                        // the RX check then decides alone.
                        if (literalExpression.LongValue != txHighLimit)
                        {
                            modify = true;
                            break;
                        }
                    }
                }

                // Parameter: GC_RXSRDOBUFFER_HIGH_LIMIT
                if (!pardic.ContainsKey("GC_RXSRDOBUFFER_HIGH_LIMIT"))
                {
                    break;
                }

                ILiteralExpression rxHighLimitLiteral = pardic["GC_RXSRDOBUFFER_HIGH_LIMIT"] as ILiteralExpression;
                if (rxHighLimitLiteral == null)
                {
                    break;
                }
                if (rxHighLimitLiteral.LongValue != rxHighLimit)
                {
                    modify = true;
                    break;
                }
                break;
            }
            if (!modify)
            {
                return;
            }

            bool success = false;
            try
            {
                // The object is fetched again through GetObjectToModify, and the item is looked up
                // again by found, because the earlier references came from the read-only copy.
                libmgrMeta = APEnvironment.ObjectMgr.GetObjectToModify(appMeta.ProjectHandle, libmgrGuid);
                if (libmgrMeta == null)
                {
                    return;
                }
                libMgr = libmgrMeta.Object as ILibManObject6;
                if (libMgr != null)
                {
                    ILibManItem3 item = libMgr.Find(found) as ILibManItem3;
                    ILanguageModelBuilder builder = APEnvironment.LanguageModelMgr.CreateLanguageModelBuilder();
                    if (item != null)
                    {
                        Dictionary<string, IExpression> pardic = item.GetParameterValues();
                        // Both limits are written through the indexer, which also adds a key that
                        // was absent, as Byte literals holding the values derived above.
                        pardic["GC_TXSRDOBUFFER_HIGH_LIMIT"] = builder.CreateLiteralExpression(null, (long)txHighLimit, TypeClass.Byte);
                        pardic["GC_RXSRDOBUFFER_HIGH_LIMIT"] = builder.CreateLiteralExpression(null, (long)rxHighLimit, TypeClass.Byte);
                    }
                }
                success = true;
            }
            finally
            {
                // Every object taken for modification goes back through SetObject. success stays
                // false if an exception left the try block before the assignment.
                if (libmgrMeta != null && libmgrMeta.IsToModify)
                {
                    APEnvironment.ObjectMgr.SetObject(libmgrMeta, success, null);
                }
            }
        }
    }
}
