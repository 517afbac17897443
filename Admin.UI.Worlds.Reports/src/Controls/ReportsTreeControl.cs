/*
 * Shows a checkable tree of directory containers for a report filter and turns the user's checks
 * back into a container string. Init must run before anything else. It attaches the shared
 * DomainTreeLogic, localizes the texts, and checks the nodes listed in the filter XML's containers
 * section. ContainersSubTrees walks the check states through _BuildContainersSubTrees and
 * _BuildSubTreeString, which collect ids into ';'-separated groups plus a list of checked
 * ancestors. The search box opens a selection dialog seeded with the typed text. Objects checked
 * in that dialog are checked in the tree, and any that were already checked are reported.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using System.Collections.Generic;
using Caltavex.Utils;
using Caltavex.Utils.DependencyInjection;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Resources;
using Caltavex.Utils.Services;
using Caltavex.UI.Common.Controls.Basic;
using Caltavex.UI.Common.Utils;
using System.Text;
using Caltavex.Common.Domain;
using Caltavex.Protector.Admin.UI.Controls.Domain;
using Caltavex.Protector.Admin.UI.Controls.Domain.Internals;
using Caltavex.Backend.Console.Reporting;
using Syncfusion.Windows.Forms.Tools;

namespace Caltavex.Protector.Admin.UI.Worlds.Reports.Controls
{
    public partial class ReportsTreeControl : System.Windows.Forms.UserControl
    {
        public ReportsTreeControl()
        {
            InitializeComponent();
            ((Xceed.Editors.WinTextBoxBase)(this.txtSearchValue)).TextBoxArea.KeyDown += new KeyEventHandler(this.TextBoxArea_KeyDown);
        }

        #region Initialization

        /// <summary>
        /// Must be called once before the control is used. filterXml must contain a common element
        /// with a containers child, or loading throws.
        /// </summary>
        public void Init(DomainTreeLogic treeLogic, System.Resources.ResourceManager resourceManager, XmlElement filterXml,
            IDomainManager domainManager)
        {
            // Any failure, including a missing filter section or a non-numeric container id, is
            // shown as a message box instead of propagating. In that case the steps after the
            // failing one, such as fetching the select form, are not done.
            try
            {
                this._resourceManager = resourceManager;
                _domainLogic = treeLogic;
                this._domainManager = domainManager;

                domainTree.DomainLogic = treeLogic;
                domainTree.ShowCheckBox = true;
                domainTree.RefreshTree();

                // _Localize reads _resourceManager, so it has to run after the field is assigned
                // above.
                _Localize();
                // Check states from the filter are applied only after the tree has been given its
                // logic and refreshed.
                _LoadFromFilter(filterXml);

                IServiceRegistry services = DIUtils.GetComponent<IServiceRegistry>("commonServiceRegistry");
                this._selectObjectForm = services.GetService<ISelectObjectForm>("SelectObjectForm");
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }

        #endregion

        #region Public Properties and Methods

        public int Count
        {
            get
            {
                return this.domainTree.Count;
            }
        }
        
        public void RefreshTree()
        {
            this.domainTree.RefreshTree();
        }

        public bool RefreshNeeded
        {
            get
            {
                return this.domainTree.RefreshNeeded();
            }
        }

        /// <summary>
        /// Encodes the checked part of the tree as ';'-prefixed groups of comma-separated ids, with
        /// checked ancestors ("spare" nodes) merged in afterwards. Example: a checked root with id
        /// 1 has two checked leaf children with ids 5 and 6. Walking gives ";5;6" with spare "1",
        /// which has two ';' and becomes ";5;6_1". If the root had only the child 5, the walk gives
        /// ";5" and spare "1"; with a single ';' this becomes ";1,5".
        /// </summary>
        public string ContainersSubTrees
        {
            get
            {
                List<TreeNodeAdv> spareNodes = new List<TreeNodeAdv>();
                StringBuilder retString = new StringBuilder();

                TreeNodeAdv treeRoot = this.domainTree.Root;

                _BuildContainersSubTrees(treeRoot, spareNodes, retString);

                string spareNodesString = _BuildSpareNodesString(spareNodes);

                string retContainers = string.Empty;
                retContainers = retString.ToString();

                if (spareNodesString != string.Empty)
                {
                    // No groups were produced, so the spare ids form the only group.
                    if (retContainers == string.Empty)
                    {
                        retContainers = Convert.ToString(';') + spareNodesString;
                    }
                    else if (retContainers.IndexOf(';') == retContainers.LastIndexOf(';'))
                    {
                        retContainers = Convert.ToString(';') + spareNodesString + Convert.ToString(',') +
                            retContainers.Substring(1, retContainers.Length - 1);
                    }
                    else
                    {
                        // With several groups, the spare ids are appended after a '_' separator.
                        retContainers = retContainers + Convert.ToString('_') + spareNodesString;
                    }
                }

                return retContainers;
            }
        }

        #endregion

        #region Private functions

        /// <summary>
        /// Joins the ids of the spare nodes with commas, skipping nodes without a Tag, and removes
        /// the trailing comma. Returns an empty string when nothing qualifies.
        /// </summary>
        private string _BuildSpareNodesString(List<TreeNodeAdv> spareNodes)
        {
            StringBuilder containerString = new StringBuilder();

            foreach (TreeNodeAdv tn in spareNodes)
            {
                if (tn.Tag != null)
                {
                    DirectoryObject obj = tn.Tag as DirectoryObject;
                    containerString.Append(Convert.ToString(obj.Id) + Convert.ToString(','));
                }
            }

            string retString = containerString.ToString();

            if (retString != string.Empty)
            {
                retString = retString.Substring(0, retString.Length - 1);
            }

            return retString;
        }

        /// <summary>
        /// Returns the ids under a node as a comma-terminated list, for example "5,7,". A checked
        /// and enabled node contributes its own id and the ids of every descendant that is also
        /// checked and enabled. An indeterminate node, or a checked node that is disabled,
        /// contributes only what its children yield. An unchecked node yields an empty string.
        /// </summary>
        private string _BuildSubTreeString(TreeNodeAdv currSubTreeRoot)
        {
            StringBuilder subTreeBuilder = new StringBuilder();
            DirectoryObject domainObject;

            domainObject = currSubTreeRoot.Tag as DirectoryObject;

            // Descendants are still tested one by one, so children that are unchecked or disabled
            // are left out of the list.
            if ((currSubTreeRoot.CheckState == CheckState.Checked) && (currSubTreeRoot.Enabled))
            {
                if (domainObject != null)
                {
                    subTreeBuilder.Append(Convert.ToString(domainObject.Id) + Convert.ToString(','));
                }
                foreach (TreeNodeAdv tn in (ArrayList)currSubTreeRoot.Nodes)
                {
                    subTreeBuilder.Append(_BuildSubTreeString(tn));
                }
            }
            else if ((currSubTreeRoot.CheckState == CheckState.Indeterminate) || 
                ((currSubTreeRoot.CheckState == CheckState.Checked) && (!currSubTreeRoot.Enabled)))
            {
                string retString;

                retString = string.Empty;
                int checkedNodeCount = 0;
                foreach (TreeNodeAdv tn in (ArrayList)currSubTreeRoot.Nodes)
                {
                    if ((tn.CheckState == CheckState.Checked) || (tn.CheckState == CheckState.Indeterminate))
                    {
                        checkedNodeCount++;
                    }
                }

                // When more than one child is checked or partly checked, each child's part is
                // ended with ';' instead of ',' so that it forms its own group. Example: children
                // yielding "5," and "6," give "5;6;". With a single such child, its text is passed
                // on unchanged.
                if (checkedNodeCount > 1)
                {
                    retString = Convert.ToString(';');
                }

                foreach (TreeNodeAdv tn in (ArrayList)currSubTreeRoot.Nodes)
                {
                    string subTreeNode = _BuildSubTreeString(tn);

                    if (subTreeNode != string.Empty)
                    {
                        if (retString != string.Empty)
                        {
                            // The trailing separators are removed before the ';' is appended, so
                            // separators do not pile up between groups.
                            subTreeNode = subTreeNode.TrimEnd(Convert.ToChar(',')).TrimEnd(Convert.ToChar(';'));
                        }

                        subTreeBuilder.Append(subTreeNode + retString);
                    }
                }

            }
            else
            {
                return string.Empty;
            }

            string returnString = subTreeBuilder.ToString();
            return returnString;
        }

        /// <summary>
        /// Finds the topmost checked subtrees and appends each as ";ids" to retString. Checked,
        /// enabled nodes on the way down with one or more children are added to spareNodes;
        /// childless ones are emitted directly. Each group is trimmed of ';' and ',' at both ends
        /// before the leading ';' is added.
        /// </summary>
        private void _BuildContainersSubTrees(TreeNodeAdv currNode, List<TreeNodeAdv> spareNodes, StringBuilder retString)
        {
            string currSubTreeString;
            string grpSubTreeString;
            if ((currNode.CheckState == CheckState.Checked) && (currNode.Enabled) && (currNode.Nodes.Count > 1))
            {
                spareNodes.Add(currNode);
                foreach (TreeNodeAdv subNode in (ArrayList)currNode.Nodes)
                {
                    currSubTreeString  = _BuildSubTreeString(subNode);
                    currSubTreeString = currSubTreeString.Trim(';', ',');
                    if (currSubTreeString != string.Empty)
                    {
                        retString.Append(Convert.ToString(';') + currSubTreeString);
                    }
                }
            }
            else if ((currNode.CheckState == CheckState.Checked) && (currNode.Enabled) && (currNode.Nodes.Count == 1))
            {
                spareNodes.Add(currNode);
                _BuildContainersSubTrees(currNode.Nodes[0], spareNodes, retString);
            }
            else if ((currNode.CheckState == CheckState.Checked) && (currNode.Enabled) && (currNode.Nodes.Count == 0))
            {
                currSubTreeString = _BuildSubTreeString(currNode);

                currSubTreeString = currSubTreeString.Trim(';', ',');
                if (currSubTreeString != string.Empty)
                {
                    retString.Append(Convert.ToString(';') + currSubTreeString);
                }
            }
            else
            {
                // The node is unchecked, partly checked or disabled. Counting how many children
                // hold checks decides whether the walk descends or splits here.
                int grpSubTreeNum = 0;
                foreach (TreeNodeAdv subNode in (ArrayList)currNode.Nodes)
                {
                    if ((subNode.CheckState == CheckState.Checked) || (subNode.CheckState == CheckState.Indeterminate))
                    {
                        grpSubTreeNum++;
                    }
                }

                // With at most one checked branch, the walk descends into it to find where the
                // checks actually begin.
                if (grpSubTreeNum < 2)
                {
                    foreach (TreeNodeAdv subNode in (ArrayList)currNode.Nodes)
                    {
                        _BuildContainersSubTrees(subNode, spareNodes, retString);
                    }
                }
                else
                {
                    // With two or more checked branches, each branch becomes its own ';'-prefixed
                    // group.
                    foreach (TreeNodeAdv subNode in (ArrayList)currNode.Nodes)
                    {
                        grpSubTreeString = _BuildSubTreeString(subNode);
                        grpSubTreeString = grpSubTreeString.Trim(';', ',');
                        if (grpSubTreeString != string.Empty)
                        {
                            retString.Append(Convert.ToString(';') + grpSubTreeString);
                        }
                    }
                }
            } 
        }

        #region TextBoxForm 
        
        private void TextBoxArea_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                this.btnSearchForm_Click(this, EventArgs.Empty);
                // Marking the key as handled stops the text box from processing Enter itself after
                // the search has started.
                e.Handled = true;
            }
        } 
        #endregion

        #region Load From Filter

        /// <summary>
        /// Reads the comma-separated container ids from the first common element's containers child
        /// and checks them in the tree. An empty list checks every node instead. Each id must parse
        /// as a UInt32, otherwise Convert throws.
        /// </summary>
        private void _LoadFromFilter(XmlElement filter)
        {
            XmlNodeList commonSectionNodeList = filter.GetElementsByTagName("common");
            if (commonSectionNodeList.Count == 0)
            {
                throw new SOperationAbortedException(Errors.Exception_Internal, "_LoadFromFilter received filter with no common section");
            }

            XmlNode commonSection = commonSectionNodeList[0];

            XmlNode containersSection = commonSection.SelectSingleNode("containers");
            if (containersSection == null)
            {
                throw new SOperationAbortedException(Errors.Exception_Internal, "_LoadFromFilter received filter with no containers section");
            }

            string innerXml = containersSection.InnerXml;

            innerXml = ReportingContainerUtils.ConvertContainersCascade(innerXml);

            String[] containers = innerXml.Split(',');

            List<uint> checkedPathsList = new List<uint>(containers.Length);

            // string.Split on an empty string returns one empty element, so the length is checked
            // here rather than the array length.
            if (innerXml.Length > 0)
            {
                int i = 0;
                foreach (string containerStr in containers)
                {
                    checkedPathsList.Add(Convert.ToUInt32(containerStr));
                    i++;
                }

                domainTree.CheckedPaths = checkedPathsList.ToArray();
            }
            else
            {
                domainTree.CheckAll();
            }
        }

        #endregion

        #region Localization

        /// <summary>
        /// Applies the shared normal font. The tree title is drawn bold and one point larger than
        /// that font, and the button and label texts are loaded from the resource manager.
        /// </summary>
        private void _Localize()
        {
            this.domainTree.Font = LocalizationUtils.NormalFont;
            this.Font = LocalizationUtils.NormalFont;
            lblFilterByOU.Font = new Font(LocalizationUtils.NormalFont.FontFamily, LocalizationUtils.NormalFont.Size + 1f, FontStyle.Bold,
                LocalizationUtils.NormalFont.Unit, LocalizationUtils.NormalFont.GdiCharSet, LocalizationUtils.NormalFont.GdiVerticalFont);
            this.btnSearchForm.Text = LocalizationUtils.GetString(this._resourceManager, Strings.ReportsTreeControl_Search);
            lblFilterByOU.Text = LocalizationUtils.GetString(this._resourceManager, Strings.ReportsTreeControl_OrganizationalTree);
        }

        /// <summary>
        /// Returns the names of the given objects that are already checked in the tree. The names
        /// are joined by ", " and a line break, and the count is passed out through foundNodesNum.
        /// Example: two matches "Sales" and "HR" first build "Sales, \r\nHR, \r\n"; cutting at the
        /// last comma leaves "Sales, \r\nHR".
        /// </summary>
        private string _FindSelectedNodes(DirectoryObject[] addedNodes, out int foundNodesNum)
        {
            string nodesNameString = string.Empty;
            foundNodesNum = 0;
            TreeNodeAdv root;

            foreach (DirectoryObject groupDirObj in addedNodes)
            {

                uint groupId = groupDirObj.Id;

                root = this.domainTree.Root;
                
                if (_IsNodeSelected(groupDirObj.Id, root))
                {
                    nodesNameString = nodesNameString + groupDirObj.Name + ", \r\n";
                    foundNodesNum = foundNodesNum + 1;
                }
            }

            if (nodesNameString != string.Empty)
            {
                nodesNameString = nodesNameString.Substring(0, nodesNameString.LastIndexOf(','));
            }

            return nodesNameString;
        }

        /// <summary>
        /// Depth-first search for the node whose Tag carries nodeId. A match returns true only if
        /// that node is fully Checked, so Indeterminate counts as not selected. A matching node
        /// does not search its own children. Tags must be DirectoryObject, because the cast here is
        /// not guarded.
        /// </summary>
        private bool _IsNodeSelected(uint nodeId, TreeNodeAdv currSearchNode)
        {
            DirectoryObject dirObj;

            if (currSearchNode.Tag != null)
            {
                dirObj = (DirectoryObject) currSearchNode.Tag;
                if (nodeId == dirObj.Id)
                {
                    return (currSearchNode.CheckState == CheckState.Checked);
                }
            }

            foreach (TreeNodeAdv subNode in (ArrayList)currSearchNode.Nodes)
            {
                if (_IsNodeSelected(nodeId, subNode))
                {
                    return true;
                }
            }

            return false;
        }

        #endregion



        #endregion

        /// <summary>
        /// Shows a modal selection dialog limited to groups, computers and users, with
        /// initialFilter as its starting filter. The using block disposes the dialog when done.
        /// Only an OK result changes the tree.
        /// </summary>
        private void _OpenSelectObjectForm(string initialFilter)
        {

            using (SelectObjectForm selectObjectForm = new SelectObjectForm(this._domainManager, _domainLogic))
            {

                selectObjectForm.InitialFilter = initialFilter;
                selectObjectForm.AvailableFilters = Caltavex.Common.Domain.DirectoryObject.ObjectType.Group | Caltavex.Common.Domain.DirectoryObject.ObjectType.Computer | Caltavex.Common.Domain.DirectoryObject.ObjectType.User;
                selectObjectForm.OverrideFilter = Caltavex.Common.Domain.DirectoryObject.ObjectType.Group | Caltavex.Common.Domain.DirectoryObject.ObjectType.Computer | Caltavex.Common.Domain.DirectoryObject.ObjectType.User;
                selectObjectForm.ShowCheckBoxes = true;
                selectObjectForm.ShowIcon = true;

                selectObjectForm.Init();

                // Appearance is set after Init.
                selectObjectForm.BackColor = ControlUtils.CommonBackgroundColor;
                selectObjectForm.Icon = ControlUtils.CompanyIcon;

                selectObjectForm.ShowApplyButton = false;

                selectObjectForm.StartPosition = FormStartPosition.CenterScreen;

                DialogResult sofResult = selectObjectForm.ShowDialog();

                if (sofResult == DialogResult.OK)
                {
                    this.txtSearchValue.TextBoxArea.Text = string.Empty;
                    DirectoryObject[] addedNodes = null;

                    addedNodes = selectObjectForm.CheckedObjects;
                    int foundNodesNum = 0;

                    // This runs before the CheckByPath loop below, so it reports only objects that
                    // were already checked before this selection was applied.
                    string nodesNameString = _FindSelectedNodes(addedNodes, out foundNodesNum);

                    foreach (DirectoryObject checkedNode in addedNodes)
                    {
                        this.domainTree.CheckByPath(checkedNode.Id);
                    }

                    if (foundNodesNum != 0)
                    {
                        string message, title;

                        title = LocalizationUtils.GetString(_resourceManager, Strings.ReportsTreeControl_SearchCheckedNodesTitle);

                        message = string.Empty;

                        // A single found node uses the singular resource text and several use the
                        // plural one. Both are formatted with the joined names.
                        if (foundNodesNum == 1)
                        {
                            message = LocalizationUtils.GetString(_resourceManager,
                            Strings.ReportsTreeControl_SearchCheckedNodeText, nodesNameString);
                        }
                        else
                        {
                            message = LocalizationUtils.GetString(_resourceManager,
                            Strings.ReportsTreeControl_SearchCheckedNodesText, nodesNameString);
                        }
                        MessageBoxUtils.ShowInformation(message, title);
                    }
                }
            }
        }

        /// <summary>
        /// A blank or whitespace-only search text shows a notice instead of opening the dialog.
        /// Otherwise the untrimmed text is passed as the dialog's initial filter.
        /// </summary>
        private void btnSearchForm_Click(object sender, EventArgs e)
        {
            if (this.txtSearchValue.TextBoxArea.Text.Trim() == string.Empty)
            {
                string message = LocalizationUtils.GetString(_resourceManager, Strings.ReportsTreeControl_SearchFieldEmptyText);
                string title = LocalizationUtils.GetString(_resourceManager, Strings.ReportsTreeControl_SearchFieldEmptyTitle);
                MessageBoxUtils.ShowInformation(message, title);
            }
            else
            {
                _OpenSelectObjectForm(this.txtSearchValue.TextBoxArea.Text);
            }
        }
    }
}
