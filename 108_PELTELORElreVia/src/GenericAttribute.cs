/*
 * Name-only implementation of the language model IAttribute; Name returns the string given to the
 * constructor.
 */
namespace PELTELOR.ElreVia
{
    namespace SFCObject
    {
        class GenericAttribute : PELTELOR.ElreVia.Core.LanguageModel.IAttribute
        {
            string _name;
            public GenericAttribute(string name)
            {
                _name = 	name;
            }
            #region IAttribute Members

            public string Name
            {
                get { return _name; }
            }

            #endregion
        }
    }
}
