using System.Collections;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ScriptDriverSystem
{
    /// <summary>
    /// The items of a multiple selection prompt whose selection flag is set, in their order.
    /// </summary>
    internal class SelectedElementsSequence : IEnumerable<object>
    {
        private readonly object[] _items;
        private readonly bool[] _selection;

        internal SelectedElementsSequence(object[] items, bool[] selection)
        {
            _items = items;
            _selection = selection;
        }

        public IEnumerator<object> GetEnumerator()
        {
            for (int i = 0; i < _items.Length; i++)
            {
                if (_selection[i])
                {
                    yield return _items[i];
                }
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
