/*
 * Publishes a fixed list of attribute names, each wrapped in a GenericAttribute. The constructor
 * builds the thirteen entries once per provider instance, in the order of its array.
 * ProvidedAttributes then hands out that same list on every call rather than a copy.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.ActionObject;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.VarDeclObject;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TransitionObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia
{
    namespace SFCObject
    {
        
        [TypeGuidAttribute("{A0CA32B6-4576-446A-BB09-A2E25911C98A}")]
        class SFCAtrributeProvider : IAttributeProvider
        {
            LList<IAttribute> _attributes = new LList<IAttribute>();
            public SFCAtrributeProvider()
            {
                // Adding, removing or reordering names here changes exactly what
                // ProvidedAttributes yields; duplicate names would not be filtered.
                foreach (string s in new string[] { "sfc-variable", 
                    "InitStep", 
                    "Name", 
                    "Comment", 
                    "Exclude", 
                    "Symbol", 
                    "Qualifier",
                    "Parallel", 
                    "MinTime", 
                    "MaxTime", 
                    "MainAction", 
                    "EntryAction", 
                    "ExitAction" })
                {
                    _attributes.Add(new GenericAttribute(s));
                }
            }
          #region IAttributeProvider Members

            public IEnumerable<IAttribute> ProvidedAttributes
            {
                get { return _attributes; }
            }

            #endregion
        }
    }
}
