/*
 * Decides data-segment placement for compiled code during memory allocation. Code, function
 * pointers and virtual function tables keep the default flags passed in, and the pre-allocation
 * hook does nothing. Variables and subsequent GVL signatures go through one shared check. That
 * check moves a signature into an exclusive segment when its object is a registered area of the
 * application's redundancy object.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Redundancy
{
    [TypeGuid("{06AEDF43-5D0B-4D83-9B43-BEEC766E4CC4}")]
    public class RedundancyMemoryAllocationCallback : IMemoryAllocationCallback
    {
        /// <summary>
        /// Reads the Guid from this class's TypeGuid attribute by reflection on every access;
        /// First() throws if the attribute is absent.
        /// </summary>
        internal static Guid TypeGuid => typeof(RedundancyMemoryAllocationCallback).GetCustomAttributes(typeof(TypeGuidAttribute), false).OfType<TypeGuidAttribute>().First().Guid;

        public void OnBeforeCodeAllocation(List<ICompiledPOU4> cpous, ICompileContext6 comcon)
        {
        }

        public DataSegmentFlags GetDataSegmentFlagForCode(ICompiledPOU4 cpou, ISignature3 sign, ICompileContext6 comcon, DataSegmentFlags dsDefault)
        {
            return dsDefault;
        }

        public DataSegmentFlags GetDataSegmentFlagForVariable(IVariable3 var, ISignature3 sign, ICompileContext6 comcon, DataSegmentFlags dsDefault)
        {
            return GetDataSegmentFlagForSignature(sign, comcon, dsDefault);
        }

        public DataSegmentFlags GetDataSegmentFlagForGVLSubsequent(ISignature3 sign, ICompileContext6 comcon, DataSegmentFlags dsDefault)
        {
            return GetDataSegmentFlagForSignature(sign, comcon, dsDefault);
        }

        public DataSegmentFlags GetDataSegmentFlagForFunctionPointer(ISignature3 sign, ICompileContext6 comcon, DataSegmentFlags dsDefault)
        {
            return dsDefault;
        }

        public DataSegmentFlags GetDataSegmentFlagForVirtualFunctionTable(ISignature3 sign, ICompileContext6 comcon, DataSegmentFlags dsDefault)
        {
            return dsDefault;
        }

        private DataSegmentFlags GetDataSegmentFlagForSignature(ISignature3 sign, ICompileContext6 comcon, DataSegmentFlags dsDefault)
        {
            // Objects are looked up in the primary project, and the compile context's application
            // Guid selects which redundancy object applies.
            int iProject = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            Guid guidPlcLogic = comcon.ApplicationGuid;
            //Libs and other projects never have redundancy, so no need to go further!
            if (sign.ObjectGuid != Guid.Empty && APEnvironment.ObjectMgr.ExistsObject(iProject, sign.ObjectGuid))
            {
                // Guid.Empty from the helper means the application has no redundancy object, and
                // the default flags are returned.
                Guid redundancyObject = RedundancyObjectHelper.GetRedundancyObject(iProject, guidPlcLogic);
                if (redundancyObject != Guid.Empty)
                {
                    // An object that is not an IRedundancyObject4 becomes null through the as cast
                    // and falls through to the default.
                    var obj = APEnvironment.ObjectMgr.GetObjectToRead(iProject, redundancyObject).Object as IRedundancyObject4;
                    // Exclusive placement requires a configured library rather than the
                    // placeholder name, plus the signature's object Guid in the ordered
                    // registered-area list. For example, a GVL whose Guid is listed there gets
                    // CD_Exclusive, while any other variable keeps dsDefault.
                    if (obj != null && obj.LibraryName != RedundancyObjectHelper.REDUNDANCYLIB_LIBRARY_PLACEHOLDER && obj.OrderedRegisteredAreas != null
                        && obj.OrderedRegisteredAreas.Contains(sign.ObjectGuid))
                    {
                        //put these variables in an exclusive data-segment
                        return DataSegmentFlags.CD_Exclusive;
                    }
                }
            }

            return dsDefault;
        }
    }
}
