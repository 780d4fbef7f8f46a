/*
 * Category variant of AbstractAttribute whose localized Title and Description keys start with
 * SFCAttributeFactory.TOKEN_CATEGORY. Storage, locking and lookup all come from the base class.
 */
using PELTELOR.ElreVia.ProjectInfoObject;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia
{
    namespace SFCObject
    {
        [TypeGuid("{679ADACF-F2A4-4167-A3F7-D21CFC5D451F}")]
        [StorageVersion("3.3.0.0")]
        public class SFCAttributeCategory : AbstractAttribute, ISFCAttributeCategory
        {
            #region AbstractAttribute Members

            public override string StringIdPrefix
            {
                get { return SFCAttributeFactory.TOKEN_CATEGORY; }
            }

            #endregion
        }
    }
}
