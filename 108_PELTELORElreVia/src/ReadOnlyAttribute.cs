/*
 * Gives derived attributes a per-instance read-only flag. Every instance produced by cloning or
 * deserialization is locked, and setters call CheckReadOnly, which throws
 * InvalidOperationException while the flag is set.
 */
using System;

using PELTELOR.ElreVia.ActionObject;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.TransitionObject;
using PELTELOR.ElreVia.VarDeclObject;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.MessageStorage;

namespace PELTELOR.ElreVia
{
    namespace SFCObject
    {

        [TypeGuid("{C409A458-A77A-4dc3-9AAB-A593A46A60A0}")]
        [StorageVersion("3.3.0.0")]
        public abstract class ReadOnlyAttribute : GenericObject2
        {
            /// <summary>
            /// False on a newly constructed instance; AbstractAttribute's Factory setter also
            /// writes it, so it can be cleared again there.
            /// </summary>
            protected bool _bReadOnlyInst;

            #region IGenericObject Members

            public override void AfterClone()
            {
                base.AfterClone();
                _bReadOnlyInst = true;
            }

            public override void AfterDeserialize()
            {
                base.AfterDeserialize();

                _bReadOnlyInst = true;
            }

            #endregion

            protected void CheckReadOnly()
            {
                if (_bReadOnlyInst)
                {
                    throw new InvalidOperationException("Object is read only!");
                }
            }
        }
    }
}
