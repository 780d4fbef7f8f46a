/*
 * Tells whether the application that contains a given object stub is logged in, by finding that
 * application and reading its online state through its GUID.
 */
using CdsObjectsHelper.Online;

using PELTELOR.ElreVia.Core.Objects;

using CommunityToolkit.Diagnostics;
using PELTELOR.ElreVia.Core.Components;

namespace CdsObjectsHelper.Online
{
    [TypeGuid("{D1E3F5A2-4B8C-4B9A-8F6C-7A1B2C3D4E5F}")]
    public class CheckIfLoggedIn : ICheckIfLoggedIn
    {
        public bool Execute(IMetaObjectStub referenceStub)
        {
            var applicationStub = CodeObject.Finder.GetApplicationFrom(referenceStub);

            // An object outside any application yields false, without any online lookup.
            if (applicationStub is null)
            {
                return false;
            }

            var applicationStates = AP.Deps.OnlineMgr.GetApplication(applicationStub.ObjectGuid);

            return applicationStates.IsLoggedIn;
        }
    }
}
