/*
 * Attribute definition that carries only a name, with no description, scope or value check.
 */
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.CFCEditor
{
    class StringAttribute : IAttribute
    {
        private string _stName;

        public StringAttribute(string stName)
        {
            _stName = stName;
        }

        public string Name
        {
            get { return _stName; }
        }
    }
}
