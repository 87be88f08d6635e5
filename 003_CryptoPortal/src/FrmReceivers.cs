/*
 * Shows the configured document-exchange participants as a tree and lets the user edit them. The
 * tree has a single root "ФОТОН"; each entry of Global.Config.Sed2Organizations becomes a child of
 * that root, and each user returned by GetAllUsers becomes a child of its organization. Every add,
 * edit, delete and user refresh changes Global.Config in memory and then rebuilds the tree with
 * RefreshTreeView. AfterSelect enables or hides the edit and delete commands according to the
 * selected node's tag. Only OK writes the configuration to the file.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CryptoPortal.Forms;
using CryptoPortal.Infrastructure.DependencyInjection;
using CryptoPortal.Logic;
using CryptoPortal.Logic.Models.Sed2;
using DevExpress.XtraEditors;
using CryptoPortal.Extensions;

namespace CryptoPortal
{
    public partial class FrmReceivers : XtraForm
    {
        private readonly IFormsFactory _formsFactory;
        private readonly IPhotonService _photonService;

        public FrmReceivers(IPhotonService photonService, IFormsFactory formsFactory)
        {
            _photonService = photonService ?? throw new ArgumentNullException(nameof(photonService));
            _formsFactory = formsFactory ?? throw new ArgumentNullException(nameof(formsFactory));

            InitializeComponent();
            Init();
        }
        /// <summary>
        /// Adds the root node before anything else, because RefreshTreeView and the edit and delete
        /// paths all address it as Nodes[0].
        /// </summary>
        private void Init()
        {
            treeView.Nodes.Add("ФОТОН");
            treeView.SelectedNode = treeView.Nodes[0];
            treeView.ExpandAll();

            RefreshTreeView();
        }

        private void Edit_Click(object sender, EventArgs e)
        {
            EditNode();
        }
        /// <summary>
        /// Two cases, chosen by the selected node's tag. If the tag is an
        /// ISed2ClientInteractionEntity, that object is edited directly. If the tag is a plain
        /// Sed2User, it is wrapped in a Sed2UserWithSpecWorkInfo, and the wrapper is stored on the
        /// parent organization only when the dialog returns OK.
        /// </summary>
        private void EditNode()
        {
            if (treeView.SelectedNode.Tag is ISed2ClientInteractionEntity user)
            {
                var frmSed2Client = _formsFactory.Create<FormSed2Client>(user, false);

                // When the parent organization has a receive directory, its directory and flag
                // settings are copied onto the entity after the form is created, and
                // EnabledControls is called; when DirReceive is empty, the entity keeps its own
                // values.
                if (treeView.SelectedNode.Parent.Tag is Sed2Organization userOrg && !string.IsNullOrEmpty(userOrg.DirReceive))
                {
                    user.DirReceive = userOrg.DirReceive;
                    user.DirReceiveEdp = userOrg.DirReceiveEdp;
                    user.DirReceiveErr = userOrg.DirReceiveErr;
                    user.DirReceivePrint = userOrg.DirReceivePrint;
                    user.DirReceiveSign = userOrg.DirReceiveSign;
                    user.IsGetReceivePrint = userOrg.IsGetReceivePrint;
                    user.ShouldSaveIncomeEdpWithM4d = userOrg.ShouldSaveIncomeEdpWithM4d;
                    user.SaveInTimeDir = userOrg.SaveInTimeDir;

                    frmSed2Client.EnabledControls();
                }

                frmSed2Client.ShowDialog();

                // This branch returns without RefreshTreeView, so the node text stays as it was
                // before the edit.
                return;
            }

            if (!(treeView.SelectedNode.Tag is Sed2User userInfo)) return;
            var sed2Organization = (Sed2Organization)treeView.SelectedNode.Parent.Tag;

            var organizationInfo = sed2Organization.OrganizationInfo;

            var userWithSpecReceiveInfo = Sed2UserWithSpecWorkInfo.CreateInstance(userInfo, organizationInfo);
            var frm = _formsFactory.Create<FormSed2Client>(userWithSpecReceiveInfo, false);

            if (!string.IsNullOrEmpty(sed2Organization.DirReceive))
            {
                userWithSpecReceiveInfo.DirReceive = sed2Organization.DirReceive;
                userWithSpecReceiveInfo.DirReceiveEdp = sed2Organization.DirReceiveEdp;
                userWithSpecReceiveInfo.DirReceiveErr = sed2Organization.DirReceiveErr;
                userWithSpecReceiveInfo.DirReceivePrint = sed2Organization.DirReceivePrint;
                userWithSpecReceiveInfo.DirReceiveSign = sed2Organization.DirReceiveSign;
                userWithSpecReceiveInfo.IsGetReceivePrint = sed2Organization.IsGetReceivePrint;
                userWithSpecReceiveInfo.ShouldSaveIncomeEdpWithM4d = sed2Organization.ShouldSaveIncomeEdpWithM4d;
                userWithSpecReceiveInfo.SaveInTimeDir = sed2Organization.SaveInTimeDir;

                frm.EnabledControls();
            }
            // Cancelling leaves the organization unchanged. The tree is still rebuilt afterwards,
            // so the node looks the same as before.
            if (frm.ShowDialog() == DialogResult.OK)
            {
                sed2Organization.AddSpecificUser(userWithSpecReceiveInfo);
            }
            RefreshTreeView();
        }

        private void Delete_Click(object sender, EventArgs e)
        {
            DeleteNode();
        }
        /// <summary>
        /// A user with specific settings is removed from its parent organization, and an
        /// organization is removed from the configuration. Any other tag changes nothing, but the
        /// tree is still rebuilt.
        /// </summary>
        private void DeleteNode()
        {
            if (treeView.SelectedNode.Tag is Sed2UserWithSpecWorkInfo user)
            {
                var nodeAsUser = (Sed2Organization)treeView.SelectedNode.Parent.Tag;

                nodeAsUser.DeleteSpecificUser(user);
            }
            else if (treeView.SelectedNode.Tag is Sed2Organization org)
            {
                Global.Config.Sed2Organizations.Remove(org);
            }

            RefreshTreeView();
        }

        private void TreeViewAfterSelect(object sender, TreeViewEventArgs e)
        {
            AfterSelect();
        }

        /// <summary>
        /// Organization-level entities can be both edited and deleted; plain users can only be
        /// edited, which turns them into users with specific settings. The root and any other node
        /// get neither command.
        /// </summary>
        private void AfterSelect()
        {
            var tag = treeView.SelectedNode.Tag;
            if (tag is ISed2ClientInteractionEntity)
            {
                tsmiDelete.Visible = btnDelete.Enabled = true;
                tsmiEdit.Visible = btnEdit.Enabled = true;
            }
            else if (tag is Sed2User)
            {
                tsmiDelete.Visible = btnDelete.Enabled = false;
                tsmiEdit.Visible = btnEdit.Enabled = true;
            }
            else
            {
                tsmiDelete.Visible = btnDelete.Enabled = false;
                tsmiEdit.Visible = btnEdit.Enabled = false;
            }
        }

        /// <summary>
        /// Only this handler saves. The Cancel button closes through DialogResult.Cancel, and edits
        /// already made to Global.Config stay in memory unsaved.
        /// </summary>
        private void BtnOKClick(object sender, EventArgs e)
        {
            Global.Config.SaveConfigToFile(Global.XmlConfigFullPath);
            Close();
        }

        private void BtnCancelClick(object sender, EventArgs e)
        {
            // ignored
        }

        /// <summary>
        /// A TreeView does not select a node on right-click by itself, so this makes the context
        /// menu act on the node that was clicked.
        /// </summary>
        private void TreeViewNodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            treeView.SelectedNode = e.Node;
        }

        private void SbAddNewSED2Organization_Click(object sender, EventArgs e)
        {
            Sed2Organization sed2Organization = new Sed2Organization();
            // A new organization joins the configuration only if its dialog returns OK; otherwise
            // it is discarded.
            FormSed2Client frm = _formsFactory.Create<FormSed2Client>(sed2Organization, true);

            if (frm.ShowDialog() == DialogResult.OK)
            {
                Global.Config.Sed2Organizations.Add(sed2Organization);
                RefreshTreeView();
            }
        }

        private void RefreshTreeView()
        {
            // Clears the root's children whose tags match before they are rebuilt from
            // Global.Config; the root itself is kept.
            treeView.Nodes[0].Nodes.Cast<TreeNode>()
                .Where(x => x?.Tag is ISed2ClientInteractionEntity).ToList().ForEach(x => x.Remove());


            foreach (var sed2Organization in Global.Config.Sed2Organizations)
            {
                TreeNode newNode = new TreeNode
                {
                    Tag = sed2Organization,
                    Text = sed2Organization.OrganizationInfo.Name
                };

                treeView.Nodes[0].Nodes.Add(newNode);
                IEnumerable<ISed2UserInfo> userInfos = sed2Organization.GetAllUsers();

                foreach (var userInfo in userInfos)
                {
                    if (userInfo is Sed2UserWithSpecWorkInfo userWithSpecWorkInfo)
                    {
                        // Each rebuild links every user with specific settings back to its
                        // organization's current OrganizationInfo.
                        userWithSpecWorkInfo.OrganizationInfo = sed2Organization.OrganizationInfo;
                    }

                    // The node text has no space before the bracket: a name "A" with code "7"
                    // becomes "A(7)".
                    TreeNode newSubNode = new TreeNode
                    {
                        Tag = userInfo,
                        Text = userInfo.Name + "(" + userInfo.Code + ")"
                    };

                    if (userInfo is Sed2UserWithSpecWorkInfo)
                    {
                        // Bold marks users that carry their own settings, as distinct from plain
                        // users.
                        newSubNode.NodeFont = new Font(treeView.Font, FontStyle.Bold);
                    }

                    newNode.Nodes.Add(newSubNode);
                }
            }

            treeView.ExpandAll();
        }

        /// <summary>
        /// The tree is rebuilt only after the user lists have been updated from the service, on the
        /// UI thread that awaited the update.
        /// </summary>
        private async void SbRefreshUsers_Click(object sender, EventArgs e)
        {
            await Global.Config.UpdateSed2UsersFromSed(_photonService);

            RefreshTreeView();
        }
    }
}
