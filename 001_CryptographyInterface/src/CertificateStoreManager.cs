/*
 * Shows a window that lists the certificate stores of the current user and of the local machine in
 * a tree, and shows the certificates of the chosen store in a grid. The constructor builds one
 * child node for each StoreName value under each of two root nodes. Each child's Tag holds the
 * ICertificateStore that the subclass's GetStore returns. The tree's select and right-click
 * handlers read that Tag back and pass it to CertificateGridView.LoadCertificates.
 */
using CryptographyInterface;
using System;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;

namespace CryptographyInterface
{
	public abstract class CertificateStoreManager : Form
	{
		private TreeView storesTreeView;
		private CertificateGridView certificateGridView;
		private MenuStrip mainMenuStrip;
		private ToolStripMenuItem menuMenuItem;
		private ToolStripMenuItem checkCertificatesMenuItem;
		private ToolStripMenuItem closeMenuItem;
		private ContextMenuStrip storesContextMenu;
		private ToolStripMenuItem refreshMenuItem;
		private System.ComponentModel.IContainer components = null;

		protected CertificateStoreManager()
		{
			InitializeComponent();

			// GetStore is abstract, so these calls reach the subclass from inside the base
			// constructor, before the subclass constructor body has run.
			storesTreeView.Nodes.Add(new TreeNode("Текущий пользователь", GetStores(StoreLocation.CurrentUser)));
			storesTreeView.Nodes.Add(new TreeNode("Локальный компьютер", GetStores(StoreLocation.LocalMachine)));
		}

		private TreeNode[] GetStores(StoreLocation location)
		{
			StoreName[] storeNames = (StoreName[])Enum.GetValues(typeof(StoreName));
			TreeNode[] nodes = new TreeNode[storeNames.Length];
			for (int i = 0; i < storeNames.Length; i++)
			{
				nodes[i] = new TreeNode(CommonCryptographyUtilities.GetRussianStoreName(storeNames[i])) { Tag = GetStore(storeNames[i], location) };
			}
			return nodes;
		}

		/// <summary>
		/// Получить справочник по имени и размещению.
		/// </summary>
		protected abstract ICertificateStore GetStore(StoreName name, StoreLocation location);

		private void StoresTreeViewAfterSelect(object sender, TreeViewEventArgs e)
		{
			// Root nodes carry no Tag, so selecting one hides the grid instead of loading
			// anything.
			if (e.Node.Tag == null)
			{
				certificateGridView.Visible = false;
				return;
			}
			certificateGridView.Visible = true;
			certificateGridView.LoadCertificates((ICertificateStore)e.Node.Tag);
		}

		private void CloseForm(object sender, EventArgs e)
		{
			Close();
		}

		private void ChageCheckCertificates(object sender, EventArgs e)
		{
			// CheckOnClick is set on this item, so Checked already holds the toggled state when
			// Click fires.
			certificateGridView.ShowCheckResults = ((ToolStripMenuItem)sender).Checked;
		}

		private void StoresTreeViewNodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				// Selecting the node first makes the refresh handler reload the store under the
				// cursor rather than the earlier selection.
				storesTreeView.SelectedNode = e.Node;
				if(e.Node.Tag != null)
				{
					storesContextMenu.Show(((Control)sender), e.X, e.Y);
				}
			}
		}

		private void RefreshCurrentStore(object sender, EventArgs e)
		{
			certificateGridView.Visible = true;
			// The context menu only opens on tagged nodes, and the right-click handler selected
			// that node, so the selected node's Tag is a store here.
			certificateGridView.LoadCertificates((ICertificateStore)storesTreeView.SelectedNode.Tag);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.storesTreeView = new System.Windows.Forms.TreeView();
			this.mainMenuStrip = new System.Windows.Forms.MenuStrip();
			this.menuMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.checkCertificatesMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.closeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.certificateGridView = new CryptographyInterface.CertificateGridView();
			this.storesContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.refreshMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.mainMenuStrip.SuspendLayout();
			this.storesContextMenu.SuspendLayout();
			this.SuspendLayout();
			// 
			// storesTreeView
			// 
			this.storesTreeView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left))));
			this.storesTreeView.Location = new System.Drawing.Point(-1, 27);
			this.storesTreeView.Name = "storesTreeView";
			this.storesTreeView.Size = new System.Drawing.Size(205, 544);
			this.storesTreeView.TabIndex = 0;
			this.storesTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.StoresTreeViewAfterSelect);
			this.storesTreeView.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.StoresTreeViewNodeMouseClick);
			// 
			// mainMenuStrip
			// 
			this.mainMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuMenuItem});
			this.mainMenuStrip.Location = new System.Drawing.Point(0, 0);
			this.mainMenuStrip.Name = "mainMenuStrip";
			this.mainMenuStrip.Size = new System.Drawing.Size(965, 24);
			this.mainMenuStrip.TabIndex = 3;
			this.mainMenuStrip.Text = "menuStrip1";
			// 
			// menuMenuItem
			// 
			this.menuMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.checkCertificatesMenuItem,
            this.closeMenuItem});
			this.menuMenuItem.Name = "menuMenuItem";
			this.menuMenuItem.Size = new System.Drawing.Size(48, 20);
			this.menuMenuItem.Text = "Меню";
			// 
			// checkCertificatesMenuItem
			// 
			this.checkCertificatesMenuItem.CheckOnClick = true;
			this.checkCertificatesMenuItem.Name = "checkCertificatesMenuItem";
			this.checkCertificatesMenuItem.Size = new System.Drawing.Size(312, 22);
			this.checkCertificatesMenuItem.Text = "Автоматически проверять все сертификаты";
			this.checkCertificatesMenuItem.Click += new System.EventHandler(this.ChageCheckCertificates);
			// 
			// closeMenuItem
			// 
			this.closeMenuItem.Name = "closeMenuItem";
			this.closeMenuItem.Size = new System.Drawing.Size(312, 22);
			this.closeMenuItem.Text = "Закрыть";
			this.closeMenuItem.Click += new System.EventHandler(this.CloseForm);
			// 
			// certificateGridView
			// 
			this.certificateGridView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.certificateGridView.Location = new System.Drawing.Point(210, 27);
			this.certificateGridView.MultiSelect = false;
			this.certificateGridView.Name = "certificateGridView";
			this.certificateGridView.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.certificateGridView.ShowCertificateOnDoubleClick = true;
			this.certificateGridView.ShowCheckResults = false;
			this.certificateGridView.ShowOnlyUniqueSubjectNames = false;
			this.certificateGridView.Size = new System.Drawing.Size(756, 544);
			this.certificateGridView.TabIndex = 2;
			this.certificateGridView.Visible = false;
			// 
			// storesContextMenu
			// 
			this.storesContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.refreshMenuItem});
			this.storesContextMenu.Name = "storesContextMenu";
			this.storesContextMenu.Size = new System.Drawing.Size(153, 48);
			this.storesContextMenu.Click += new System.EventHandler(this.RefreshCurrentStore);
			// 
			// refreshMenuItem
			// 
			this.refreshMenuItem.Name = "refreshMenuItem";
			this.refreshMenuItem.Size = new System.Drawing.Size(152, 22);
			this.refreshMenuItem.Text = "Обновить";
			// 
			// CertificateStoreManager
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(965, 568);
			this.Controls.Add(this.certificateGridView);
			this.Controls.Add(this.storesTreeView);
			this.Controls.Add(this.mainMenuStrip);
			this.MainMenuStrip = this.mainMenuStrip;
			this.Name = "CertificateStoreManager";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Сертификаты";
			this.mainMenuStrip.ResumeLayout(false);
			this.mainMenuStrip.PerformLayout();
			this.storesContextMenu.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
	}
}
