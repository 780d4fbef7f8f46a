/*
 * Brings the buffer-limit parameters of a safety library reference in an application's library
 * manager in line with the numbers of transmit and receive SRDOs. The method first reads the
 * library manager object, compares the stored literal values with the wanted limits and remembers
 * the node id of the matching library. Only when a value differs does it reopen the object for
 * modification, find the item again by that id and write both parameters as UDINT literals. It
 * then hands the object back to the object manager in a finally block.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Objects.Helpers;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceEditorCANbus;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.DeviceEditor;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.Safety
{
    public static class CompileHelper
    {
        /// <summary>
        /// Sets the GC_TXSRDOBUFFER_HIGH_LIMIT and GC_RXSRDOBUFFER_HIGH_LIMIT parameters of the
        /// library titled "PELTELOR CANopenSafety" to match the configured SRDO counts. The library
        /// manager object is opened for modification only when a stored value differs.
        /// </summary>
        public static void SetLibraryParameters(SRDOStatistic stat, int ProjectHandle, Guid Application)
        {
            bool bParameterChanged = false;
            // The limit is the highest buffer index, so a count of N gives N - 1, while a count of
            // 0 stays 0. For example, 3 Tx SRDOs give 2 and 0 Tx SRDOs give 0.
            uint iTxMax = 0;
            if (stat.TxSRDOCount != 0)
                iTxMax = (uint)(stat.TxSRDOCount - 1);
            uint iRxMax = 0;
            if (stat.RxSRDOCount != 0)
                iRxMax = (uint)(stat.RxSRDOCount - 1);

            // The stub is used only for its project handle in the later read and modify calls.
            IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(ProjectHandle, Application);
            Guid GuidLibMan = CANHelper.GetLibraryManagerGuid(ProjectHandle, Application);
            // An empty guid means no library manager was found for the application, and nothing is
            // changed.
            if (GuidLibMan != Guid.Empty)
            {
                IMetaObject pLibManObject = APEnvironment.ObjectMgr.GetObjectToRead(stub.ProjectHandle, GuidLibMan);
                ILibManObject6 mobj = pLibManObject.Object as ILibManObject6;
                if (mobj != null)
                {
                    IEnumerable<ILibManNode> nodes = mobj.GetLibraryHierarchy();
                    // This stays 0 if no matching library is found, but bParameterChanged then
                    // also stays false, so 0 is never looked up for writing.
                    long ulCANopenID = 0;
                    foreach (ILibManNode LibManNode in nodes)
                    {
                        // Only the first node whose managed library has this title is examined.
                        // The break below ends the search after it, even when its item or
                        // parameters are missing.
                        if (LibManNode.ManagedLibrary != null && LibManNode.ManagedLibrary.Title == "PELTELOR CANopenSafety")
                        {
                            ulCANopenID = LibManNode.Id;
                            ILibManItem3 manitem = mobj.Find(ulCANopenID) as ILibManItem3;
                            if (manitem != null)
                            {
                                Dictionary<string, IExpression> ParameterValues = manitem.GetParameterValues();
                                // A missing parameter, or one whose value is not a literal, does
                                // not count as a difference, so it alone never causes a write.
                                if (ParameterValues.ContainsKey("GC_TXSRDOBUFFER_HIGH_LIMIT"))
                                {
                                    ILiteralExpression oLit = ParameterValues["GC_TXSRDOBUFFER_HIGH_LIMIT"] as ILiteralExpression;
                                    if (oLit != null)
                                    {
                                        // The stored long is compared with the unsigned limit. For
                                        // example, a stored 4 against 2 Tx SRDOs (limit 1) marks a
                                        // change.
                                        if (oLit.LongValue != iTxMax)
                                            bParameterChanged = true;
                                    }
                                }
                                if (ParameterValues.ContainsKey("GC_RXSRDOBUFFER_HIGH_LIMIT"))
                                {
                                    ILiteralExpression oLit = ParameterValues["GC_RXSRDOBUFFER_HIGH_LIMIT"] as ILiteralExpression;
                                    if (oLit != null)
                                    {
                                        if (oLit.LongValue != iRxMax)
                                            bParameterChanged = true;
                                    }
                                }
                            }
                            break;
                        }
                    }
                    // Writing happens only on a difference, so an unchanged configuration never
                    // opens the library manager for modification.
                    if (bParameterChanged)
                    {
                        bool bSuccess = false;
                        try
                        {
                            // The object is fetched again for modification, and the item is looked
                            // up again by the remembered id, because the earlier references came
                            // from the object opened for reading.
                            pLibManObject = APEnvironment.ObjectMgr.GetObjectToModify(stub.ProjectHandle, GuidLibMan);
                            if (pLibManObject != null)
                            {
                                mobj = pLibManObject.Object as ILibManObject6;
                                if (mobj != null)
                                {
                                    ILibManItem3 manitem = mobj.Find(ulCANopenID) as ILibManItem3;
                                    ILanguageModelBuilder legacyBuilder = APEnvironment.LanguageModelMgr.CreateLanguageModelBuilder();
                                    if (manitem != null)
                                    {
                                        Dictionary<string, IExpression> ParameterValues = manitem.GetParameterValues();
                                        // Both parameters are set in the dictionary returned by
                                        // the item even if only one differed. Assigning by key
                                        // also adds a key that was missing.
                                        ParameterValues["GC_TXSRDOBUFFER_HIGH_LIMIT"] = legacyBuilder.CreateLiteralExpression(null, (long)iTxMax, TypeClass.UDINT);
                                        ParameterValues["GC_RXSRDOBUFFER_HIGH_LIMIT"] = legacyBuilder.CreateLiteralExpression(null, (long)iRxMax, TypeClass.UDINT);
                                    }
                                }
                                // This is set once the object could be opened, even if no library
                                // manager or item was found in it.
                                bSuccess = true;
                            }
                        }
                        finally
                        {
                            // This also runs when an exception is thrown, so an object opened for
                            // modification is passed back, with bSuccess still false in that case.
                            if ((pLibManObject != null) && pLibManObject.IsToModify)
                                APEnvironment.ObjectMgr.SetObject(pLibManObject, bSuccess, null);
                        }
                    }
                }
            }
        }
    }
}
