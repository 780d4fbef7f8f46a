/*
 * Builds a three-column tree table of security settings grouped by component. Refill creates one
 * synthetic SecuritySetting root for each distinct Component string, hangs every incoming setting
 * under its root, and adds the roots to the underlying model; the list passed in is kept as
 * Settings. When a node's value changes, ValueChanged writes a child's setting back into that
 * list, matching entries by Component, Name and Key. It then raises a change event carrying the
 * node's parent and index.
 */
using System;
using System.Collections.Generic;

using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Controls;

namespace PELTELOR.ElreVia.SecurityAgent
{
    #region SecuritySetting

    /// <summary>
    /// Root object for treeModel
    /// </summary>
    class SecuritySetting : ISecuritySetting, ISecurityItem
    {
        /// <summary>
        /// The component string also serves as Name and Description, so a root row shows it in both
        /// the label and description columns; Key stays null.
        /// </summary>
        internal SecuritySetting(string component)
        {
            this.Component = component;
            Name = component;
            Description = component;
        }

        #region Implementation of ISecuritySetting

        public string Component { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Key { get; set; }
        /// <summary>
        /// Each read returns a new empty list, so root rows offer no selectable values.
        /// </summary>
        public IList<ISecurityItem> SelectableItems
        {
            get { return new List<ISecurityItem>(); }
        }
        public string SelectableItemValue { get; set; }
        public ISecurityItemEditable EditableItem { get { return null; } }
        public bool IsChangedInIDE { get; set; }
        public uint Flags { get; set; }

        #endregion
    }
    #endregion SecuritySetting

    #region SecuritySettingsModel

    public class SecuritySettingsModel : AbstractTreeTableModel
    {
        #region Member data

        internal IList<ISecuritySetting> Settings { get; private set; }

        #endregion

        #region Construction

        /// <summary>
        /// Columns are added in this order: label, value with a drop-down and text box editor, and
        /// description. Renderers and editors are bound to that order.
        /// </summary>
        internal SecuritySettingsModel()
        {
            this.UnderlyingModel.AddColumn(Resources.ColSetting_Label, HorizontalAlignment.Left,
                                           new SecuritySettingsIconLabelTreeTableViewRenderer(), IconTextBoxTreeTableViewEditor.TextBox, false);
            this.UnderlyingModel.AddColumn(Resources.ColValue_Label, HorizontalAlignment.Left,
                                           new SecuritySettingsLabelTreeTableViewRenderer(), new SecuritySettingsDropDownAndTextBoxTreeTableViewEditor(), true);
            this.UnderlyingModel.AddColumn(Resources.ColDescription_Label, HorizontalAlignment.Left,
                                           new SecuritySettingsLabelTreeTableViewRenderer(), TextBoxTreeTableViewEditor.TextBox, false);
        }

        #endregion

        #region Feed Model

        internal void Refill(IList<ISecuritySetting> settings)
        {
            // Old roots are cleared first. A null list leaves the model empty and sets Settings to
            // null.
            this.UnderlyingModel.ClearRootNodes();
            Settings = settings;
            if (null != settings)
            {
                Dictionary<string, ITreeTableNode> components = new Dictionary<string, ITreeTableNode>();

                //get all components
                foreach (ISecuritySetting setting in settings)
                {
                    // One root per distinct component. Example: settings with components A, B and
                    // A produce roots A and B, with A holding two children.
                    if (!components.ContainsKey(setting.Component))
                    {
                        ISecuritySetting rootSetting = new SecuritySetting(setting.Component);
                        ITreeTableNode rootNode = new SecuritySettingsNode(this, rootSetting, null);
                        components.Add(setting.Component, rootNode);
                    }
                }

                // now that all root nodes are in the dict, let's fill them with child nodes. 
                foreach (ISecuritySetting setting in settings)
                {
                    // Every component was given a root in the first pass, so this lookup finds one
                    // for each setting.
                    SecuritySettingsNode parent = components[setting.Component] as SecuritySettingsNode;
                    ITreeTableNode child = new SecuritySettingsNode(this, setting, parent);
                    parent.AddChild(child);

                    // add component root node and children to dict
                    components[setting.Component] = parent;
                }

                // let's add them to our model
                foreach (ITreeTableNode tn in components.Values)
                {
                    // Root order follows the dictionary's enumeration of its values.
                    this.UnderlyingModel.AddRootNode(tn);
                }
            }
        }
        #endregion

        #region Model functionality

        /// <summary>
        /// Indexes at or above the current root count are ignored.
        /// </summary>
        internal void RemoveChild(int nIndex)
        {
            if (nIndex < Sentinel.ChildCount)
            {
                UnderlyingModel.RemoveRootNode(nIndex);
            }
        }

        /// <summary>
        /// A null setting is ignored. Any other setting becomes a root of its own, without a
        /// component grouping node.
        /// </summary>
        internal void AddChild(ISecuritySetting setting)
        {
            if (null != setting)
            {
                SecuritySettingsNode child = new SecuritySettingsNode(this, setting, null);
                UnderlyingModel.AddRootNode(child);
            }
        }

        internal void ValueChanged(SecuritySettingsNode node)
        {
            //This single TreeTableNode has changed, inform view!
            if (null == node.Parent) //root node
            {
                // Root rows raise the event with a null parent.
                int nIndex = node.GetIndex(node);
                RaiseChanged(new TreeTableModelEventArgs(null, nIndex, node));
            }
            else //child node
            {
                //write back into setting
                for (int i = 0; i < Settings.Count; i++)
                {
                    if (null != node.Setting
                        && null != Settings[i]
                        && node.Setting.Component == Settings[i].Component
                        && node.Setting.Name == Settings[i].Name
                        && node.Setting.Key == Settings[i].Key)
                    {
                        Settings[i] = node.Setting;
                    }
                }

                // The event names the parent and the child's position within it.
                int nIndex = node.Parent.GetIndex(node);
                RaiseChanged(new TreeTableModelEventArgs(node.Parent, nIndex, node));
            }
        }

        #endregion
    }

    #endregion SecuritySettingsModel

}
