/*
 * Exposes one NetworkAdapter as a read-only leaf row with no children and no parent; GetValue maps
 * column 0 to MacAddress, 1 to Name and 2 to Description, and returns null for any other index.
 * IsEditable is false for every column, SetValue ignores its input and SwapChildren does nothing,
 * so a row's text changes only if the wrapped adapter's properties are changed.
 */
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.Redundancy
{
    class NetworkAdapterNode : ITreeTableNode
    {
        private NetworkAdapter _adapter;

        public NetworkAdapterNode(NetworkAdapter adapter)
        {
            _adapter = adapter;
        }

        public NetworkAdapter Adapter
        {
            get { return _adapter; }
        }

        public int ChildCount
        {
            get { return 0; }
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            return null;
        }

        public int GetIndex(ITreeTableNode node)
        {
            // Always 0, because the node has no children to search.
            return 0;
        }

        /// <summary>
        /// Values are read from the adapter on each call rather than copied into the node.
        /// </summary>
        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case 0:
                    return _adapter.MacAddress;
                case 1:
                    return _adapter.Name;
                case 2:
                    return _adapter.Description;
                default:
                    return null;
            }
        }

        public bool HasChildren
        {
            get { return false; }
        }

        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        public ITreeTableNode Parent
        {
            get { return null; }
        }

        public void SetValue(int nColumnIndex, object value)
        {
            // do nothing altough read-only = false
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
        }  
    }
}
