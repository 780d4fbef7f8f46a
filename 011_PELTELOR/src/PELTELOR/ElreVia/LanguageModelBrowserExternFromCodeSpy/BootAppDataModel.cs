/*
 * Shows a BootAppInfo as a read-only two-column tree table of names and values. The constructor
 * stores the info and calls Init, which adds the Name and Value columns and then turns every
 * public instance field and property of the info into a top-level node. AddNodes and GetValueNode
 * call each other recursively. AddNodes reads each member's value, and GetValueNode picks how that
 * value is shown: as a formatted leaf, as a list of child nodes, or as another object whose own
 * members are expanded.
 */
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Reflection;

namespace PELTELOR.ElreVia.LanguageModelBrowserExternFromCodeSpy
{
    /// <summary>
    /// Holds a name and a value shown in columns 0 and 1, plus the child nodes added through
    /// AddChildNode. Nodes cannot be edited, and SetValue and SwapChildren throw.
    /// </summary>
    public class GenericDataNode : ITreeTableNode
    {
        private string _name;
        private string _value;
        /// <summary>
        /// Set by AddChildNode on the node that receives this node as a child.
        /// </summary>
        internal ITreeTableNode _parent;
        private LList<ITreeTableNode> _childNodes = new LList<ITreeTableNode>();

        public GenericDataNode(string name, string value)
        {
            _name = name;
            _value = value;
        }

        public GenericDataNode(string name)
            : this(name, String.Empty)
        {
        }

        #region ITreeTableNode Members

        public int ChildCount
        {
            get { return _childNodes.Count(); }
        }

        /// <summary>
        /// Only an index at or past the child count is rejected here.
        /// </summary>
        public ITreeTableNode GetChild(int nIndex)
        {
            if (_childNodes.Count() > nIndex)
            {
                return _childNodes[nIndex];
            }
            throw new ArgumentOutOfRangeException("nIndex");
        }

        public int GetIndex(ITreeTableNode node)
        {
            return 0;
        }

        /// <summary>
        /// Column 0 is the name and column 1 is the value, matching the two columns Init adds; any
        /// other index throws.
        /// </summary>
        public object GetValue(int nColumnIndex)
        {
            if (nColumnIndex == 0)
            {
                return _name;
            }
            else if (nColumnIndex == 1)
            {
                return _value;
            }
            throw new ArgumentOutOfRangeException("nColumnIndex");
        }

        public bool HasChildren
        {
            get { return _childNodes.Count > 0; }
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
            throw new NotImplementedException();
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
            throw new NotImplementedException();
        }

        #endregion

        /// <summary>
        /// Records this node as the child's parent before appending it, so children keep the order
        /// in which they were added.
        /// </summary>
        public void AddChildNode(GenericDataNode node)
        {
            node._parent = this;
            _childNodes.Add(node);
        }
    }

    public class BootAppDataModel : AbstractTreeTableModel
    {
        /// <summary>
        /// Caps how many code bytes a POU node shows, so a long code array stays readable in one
        /// cell.
        /// </summary>
        public const int MAX_N_CODE_BYTES = 64;

        BootAppInfo _info;

        /// <summary>
        /// IsMatch is not anchored, so it succeeds when a name contains at least one letter, digit
        /// or underscore anywhere.
        /// </summary>
        readonly Regex properIdentifierRegex = new Regex("[a-zA-Z0-9_]+", RegexOptions.Compiled);
        public BootAppDataModel(BootAppInfo info)
        {
            _info = info;
            Init();
        }

        /// <summary>
        /// Builds the node for one value and returns null for a null value. The checks run in a
        /// fixed order, and the first match wins: PouInfo, LocationInfo, integer types, strings and
        /// other value types, IEnumerable&lt;object&gt;, arrays, and finally any other object,
        /// which is expanded by reflection. Because of this order, enums, Guids and DateTimes
        /// become text through ToString before the collection checks are reached.
        /// </summary>
        GenericDataNode GetValueNode(string name, object value)
        {
            if (value == null) return null;
            GenericDataNode valueNode = null;
            do
            {
                Type t = value.GetType();
                // A POU node ignores the name passed in and is labelled by its location. For
                // example, Area 1 and Offset 0x1A0 give "Area 1, Offset 0x1A0". Its value is at
                // most 64 code bytes in hex, such as "0A FF 03", with " ..." added when bytes were
                // cut off.
                if (t == typeof(PouInfo))
                {
                    PouInfo pouInfo = (PouInfo)value;
                    var nodeName = string.Format("Area {0}, Offset 0x{1:X02}",
                        pouInfo.Location.Area, pouInfo.Location.Offset);
                    var nBytes = Math.Min(pouInfo.Code.Count(), MAX_N_CODE_BYTES);
                    var nodeValues = pouInfo.Code.Take(nBytes).Select(val => string.Format("{0:X02}", val));
                    var nodeValue = string.Join(" ", nodeValues);
                    if (pouInfo.Code.Count() > nBytes) nodeValue += " ...";
                    valueNode = new GenericDataNode(nodeName, nodeValue);
                    break;
                }
                if (t == typeof(LocationInfo))
                {
                    LocationInfo locInfo = (LocationInfo)value;
                    valueNode = new GenericDataNode(name, string.Format("Area {0}, Offset 0x{1:X02}",
                        locInfo.Area, locInfo.Offset));
                    break;
                }
                var lvl = value as IEnumerable<object>;
                // Integers are shown in hex with at least two digits, so 5 gives "0x05". A
                // negative value is printed in two's complement form.
                if (value is sbyte || value is byte || value is short || value is ushort ||
                    value is int || value is uint || value is long || value is ulong)
                {
                    valueNode = new GenericDataNode(name, string.Format("0x{0:X02}", value));
                    break;
                }
                if (value is string || value is ValueType)
                {
                    valueNode = new GenericDataNode(name, value.ToString());
                    break;
                }
                // The enumerable check comes after the string check, so strings are never split
                // into characters. Each item that is not null becomes a child named by the item's
                // own ToString.
                if (lvl != null)
                {
                    valueNode = new GenericDataNode(name);
                    foreach (var item in lvl)
                    {
                        if (item != null) valueNode.AddChildNode(GetValueNode(item.ToString(), item));
                    }
                    break;
                }
                // Byte arrays land here, because an array of a value type cannot be viewed as
                // IEnumerable<object>. A three-element Code array becomes "Code[3]", with children
                // named "Code[0]" through "Code[2]", and null elements are dropped.
                if (value is Array)
                {
                    Array arr = (Array)value;
                    valueNode = new GenericDataNode(string.Format("{0}[{1}]", name, arr.LongLength));
                    for (long i = 0; i < arr.LongLength; i++)
                    {
                        GenericDataNode elementNode = GetValueNode(string.Format("{0}[{1}]", name, i), arr.GetValue(i));
                        if (elementNode != null) valueNode.AddChildNode(elementNode);
                    }
                    break;
                }
                //Most likely reference type, get its actual object members
                name = value.GetType().Name;
                // When the type name has no identifier characters, the first matching interface
                // name is used instead, with its first character removed.
                if (!properIdentifierRegex.IsMatch(name)) //Select the first properly named implementing interface
                    name = value.GetType().GetInterfaces().
                        Where(itf => properIdentifierRegex.IsMatch(itf.Name)).
                        Select(itf => itf.Name.Substring(1)). //Chop 'I' off interface names
                        FirstOrDefault();
                valueNode = new GenericDataNode(name);
                AddNodes(valueNode, value);
            } while (false); //Dummy loop for using break
            return valueNode;
        }

        /// <summary>
        /// Expands the public instance fields and properties of o. Members that are null or have no
        /// identifier characters in their name are skipped. When root is null, the nodes become
        /// top-level rows of the model, which is how Init fills the first level.
        /// </summary>
        void AddNodes(GenericDataNode root, object o)
        {
            foreach (var member in o.GetType().GetMembers(BindingFlags.Public | BindingFlags.Instance))
            {
                FieldInfo fi = member as FieldInfo;
                PropertyInfo pi = member as PropertyInfo;
                string name = null;
                object val = null;
                if (fi != null)
                {
                    name = fi.Name;
                    val = fi.GetValue(o);
                }
                else if (pi != null)
                {
                    name = pi.Name;
                    val = pi.GetValue(o, null);
                }
                if (name != null && val != null && properIdentifierRegex.IsMatch(name))
                {
                    GenericDataNode node = GetValueNode(name, val);
                    if (root == null)
                        UnderlyingModel.AddRootNode(node);
                    else
                        root.AddChildNode(node);
                }
            }
        }

        /// <summary>
        /// The columns are added before the nodes, and their order, Name then Value, must match the
        /// column indices used by GenericDataNode.GetValue.
        /// </summary>
        void Init()
        {
            LabelTreeTableViewRenderer labelRender = LabelTreeTableViewRenderer.NormalString;
            TextBoxTreeTableViewEditor txtBoxEditor = TextBoxTreeTableViewEditor.TextBox;

            UnderlyingModel.AddColumn("Name", System.Windows.Forms.HorizontalAlignment.Left, labelRender, txtBoxEditor, false); //0
            UnderlyingModel.AddColumn("Value", System.Windows.Forms.HorizontalAlignment.Left, labelRender, txtBoxEditor, false);//1

            AddNodes(null, _info);
        }
    }
}
