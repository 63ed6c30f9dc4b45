/*
 * Hosts a navigation page that shows up to three tree panels of page parts, chosen by the page ID,
 * beside a credentials panel for scans. Selecting a tree node (by click, by SelectPagePart, or by
 * the Remediate startup path) makes that part active and clears the selection in the other two
 * trees, and the shared nodes dictionary maps each part ID to its node. The credential controls
 * are loaded from the option snapshot and password storage, and every user edit is written
 * straight back and announced to the security scanner page with a ChangeCredentials request. On
 * each selection, licensing is checked: Remediate swaps its trees for an HTML notice page, and
 * Configuration rebuilds its tree without the items that need the full edition.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using GfiAppFramework;
using GfiAppFramework.UI;
using System.Runtime.InteropServices;
using LsapiDotnet;
using GFILoggingUtils;
using gfiappframeworkex;

namespace cproxy
{
    /// <summary>
    /// Page control whose trees, titles and panel heights are chosen by its framework ID in
    /// BuildPagePartsTree; unknown IDs get empty trees.
    /// </summary>
    [GfiAppFramework.Page]
    public class CompositeProxy : CompositePageControl
    {
        #region "Fields"

        private ImageList imageList;
        private NavigationPanel pnlCredentials;
        private Label lbAuthenticateUsing;
        /// <summary>
        /// Its item order is the stored logon type: 0 logged-on user, 1 alternative credentials, 2
        /// null session, 3 private key file.
        /// </summary>
        private ComboBox cbUsing;
        private CheckBox ckUseComputerProfiles;
        private CheckBox ckSaveCredentials;
        private TextBox edPassword;
        private Label lbPassword;
        private TextBox edUsername;
        private Label lbUserName;
        private TreeNavigationPanelEx treeNavigationPanelEx1;
        private TreeNavigationPanelEx treeNavigationPanelEx3;
        private TreeNavigationPanelEx treeNavigationPanelEx2;
        private LinkLabel lbEditComputerProfiles;
        private Button btnBrowseKeyFile;
        /// <summary>
        /// Read-only, so its text only changes through the browse button or LoadCredentials, and
        /// each change is saved as the stored secret.
        /// </summary>
        private TextBox edKeyFile;
        private WebBrowser webBrowserLiteEdition;
        /// <summary>
        /// Maps each part ID to its tree node across all three panels; IDs must be unique page-wide
        /// because AddNode and AddNodeEx use Dictionary.Add.
        /// </summary>
        private Dictionary<string, TreeNode> nodes;
        private LsapiDotnet.LoadStringsLsapi LSAPI;

        private IContainer components = null;
        private int InitialNavigationControlWidth = 0;
        /// <summary>
        /// Remembers whether the last Configuration selection found the Lite flag on, so a switch
        /// back to the full edition triggers one rebuild.
        /// </summary>
        private bool LastSelectLiteFlagOn = false;

        #endregion
        #region "Component Designer generated code"

        /// <summary>
        /// Disposes the designer container (and with it the image list) before the base class
        /// releases the controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the designer layout; most sizes, positions and texts come from the resource file
        /// through ApplyResources.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CompositeProxy));
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.pnlCredentials = new GfiAppFramework.UI.NavigationPanel();
            this.edKeyFile = new System.Windows.Forms.TextBox();
            this.lbAuthenticateUsing = new System.Windows.Forms.Label();
            this.cbUsing = new System.Windows.Forms.ComboBox();
            this.btnBrowseKeyFile = new System.Windows.Forms.Button();
            this.ckSaveCredentials = new System.Windows.Forms.CheckBox();
            this.edPassword = new System.Windows.Forms.TextBox();
            this.ckUseComputerProfiles = new System.Windows.Forms.CheckBox();
            this.lbPassword = new System.Windows.Forms.Label();
            this.edUsername = new System.Windows.Forms.TextBox();
            this.lbUserName = new System.Windows.Forms.Label();
            this.lbEditComputerProfiles = new System.Windows.Forms.LinkLabel();
            this.treeNavigationPanelEx1 = new gfiappframeworkex.TreeNavigationPanelEx();
            this.treeNavigationPanelEx2 = new gfiappframeworkex.TreeNavigationPanelEx();
            this.treeNavigationPanelEx3 = new gfiappframeworkex.TreeNavigationPanelEx();
            this.webBrowserLiteEdition = new System.Windows.Forms.WebBrowser();
            this.navigationControl.SuspendLayout();
            this.panelPageContent.SuspendLayout();
            this.pnlCredentials.SuspendLayout();
            this.SuspendLayout();
            // 
            // navigationControl
            // 
            this.navigationControl.Controls.Add(this.pnlCredentials);
            this.navigationControl.Controls.Add(this.treeNavigationPanelEx3);
            this.navigationControl.Controls.Add(this.treeNavigationPanelEx2);
            this.navigationControl.Controls.Add(this.treeNavigationPanelEx1);
            resources.ApplyResources(this.navigationControl, "navigationControl");
            this.navigationControl.Controls.SetChildIndex(this.panelPlaceHolder, 0);
            this.navigationControl.Controls.SetChildIndex(this.treeNavigationPanelEx1, 0);
            this.navigationControl.Controls.SetChildIndex(this.treeNavigationPanelEx2, 0);
            this.navigationControl.Controls.SetChildIndex(this.treeNavigationPanelEx3, 0);
            this.navigationControl.Controls.SetChildIndex(this.pnlCredentials, 0);
            // 
            // panelPageContent
            // 
            this.panelPageContent.Controls.Add(this.webBrowserLiteEdition);
            resources.ApplyResources(this.panelPageContent, "panelPageContent");
            // 
            // panelPlaceHolder
            // 
            resources.ApplyResources(this.panelPlaceHolder, "panelPlaceHolder");
            // 
            // splitter
            // 
            resources.ApplyResources(this.splitter, "splitter");
            // 
            // imageList
            // 
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList.Images.SetKeyName(0, "PatchDeployment16x16.ico");
            this.imageList.Images.SetKeyName(1, "main 16x16 1mil.ico");
            this.imageList.Images.SetKeyName(2, "Profiles16x16.ico");
            this.imageList.Images.SetKeyName(3, "9_16x16_16m.ico");
            this.imageList.Images.SetKeyName(4, "13_16x16_16m.ico");
            this.imageList.Images.SetKeyName(5, "Alerting Options16x16.ico");
            this.imageList.Images.SetKeyName(6, "11_16x16_16m.ico");
            this.imageList.Images.SetKeyName(7, "databasebackendsettings16x16.ico");
            this.imageList.Images.SetKeyName(8, "Utilities icon16x16.ico");
            this.imageList.Images.SetKeyName(9, "ProductUpdates16x16.ico");
            this.imageList.Images.SetKeyName(10, "VersionInfo16x16.ico");
            this.imageList.Images.SetKeyName(11, "Licensing16x16.ico");
            this.imageList.Images.SetKeyName(12, "Xplore_smallico.ico");
            this.imageList.Images.SetKeyName(13, "shell32_33.ico");
            this.imageList.Images.SetKeyName(14, "shell32_262.ico");
            this.imageList.Images.SetKeyName(15, "RemoteDesktopConnection16x16.ico");
            this.imageList.Images.SetKeyName(16, "PatchManagement_16x16_16m.ico");
            this.imageList.Images.SetKeyName(17, "PatchUninstall16x16.ico");
            this.imageList.Images.SetKeyName(18, "Patch auto-download16x16.ico");
            this.imageList.Images.SetKeyName(19, "Patch auto-deployment16x16.ico");
            this.imageList.Images.SetKeyName(20, "ScanProfile-CombinedScans16x16.ico");
            this.imageList.Images.SetKeyName(21, "ScanProfile-VulnerabilityScan16x16.ico");
            this.imageList.Images.SetKeyName(22, "ScanProfile-NwAuditScan16x16.ico");
            this.imageList.Images.SetKeyName(23, "Installed Applications 16x16_256.ico");
            this.imageList.Images.SetKeyName(24, "MicrosoftUpdates16x16.ico");
            this.imageList.Images.SetKeyName(25, "DeployCustomSoftware16x16.ico");
            this.imageList.Images.SetKeyName(26, "UninstallCustomSoftware16x16.ico");
            this.imageList.Images.SetKeyName(27, "ScheduledScan16x16.ico");
            this.imageList.Images.SetKeyName(28, "ComputerProfile16x16.ico");
            this.imageList.Images.SetKeyName(29, "ApplicationsInventory16x16.ico");
            this.imageList.Images.SetKeyName(30, "Auto-RemediateSettings16x16.ico");
            this.imageList.Images.SetKeyName(31, "AppAutoUninstall16x16.ico");
            // 
            // pnlCredentials
            // 
            this.pnlCredentials.BackColor = System.Drawing.SystemColors.Window;
            this.pnlCredentials.Controls.Add(this.edKeyFile);
            this.pnlCredentials.Controls.Add(this.lbAuthenticateUsing);
            this.pnlCredentials.Controls.Add(this.cbUsing);
            this.pnlCredentials.Controls.Add(this.btnBrowseKeyFile);
            this.pnlCredentials.Controls.Add(this.ckSaveCredentials);
            this.pnlCredentials.Controls.Add(this.edPassword);
            this.pnlCredentials.Controls.Add(this.ckUseComputerProfiles);
            this.pnlCredentials.Controls.Add(this.lbPassword);
            this.pnlCredentials.Controls.Add(this.edUsername);
            this.pnlCredentials.Controls.Add(this.lbUserName);
            this.pnlCredentials.Controls.Add(this.lbEditComputerProfiles);
            resources.ApplyResources(this.pnlCredentials, "pnlCredentials");
            this.pnlCredentials.Name = "pnlCredentials";
            // 
            // edKeyFile
            // 
            this.edKeyFile.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.edKeyFile, "edKeyFile");
            this.edKeyFile.Name = "edKeyFile";
            this.edKeyFile.ReadOnly = true;
            this.edKeyFile.TextChanged += new System.EventHandler(this.edKeyFile_TextChanged);
            // 
            // lbAuthenticateUsing
            // 
            resources.ApplyResources(this.lbAuthenticateUsing, "lbAuthenticateUsing");
            this.lbAuthenticateUsing.Name = "lbAuthenticateUsing";
            // 
            // cbUsing
            // 
            this.cbUsing.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbUsing.FormattingEnabled = true;
            this.cbUsing.Items.AddRange(new object[] {
            resources.GetString("cbUsing.Items"),
            resources.GetString("cbUsing.Items1"),
            resources.GetString("cbUsing.Items2"),
            resources.GetString("cbUsing.Items3")});
            resources.ApplyResources(this.cbUsing, "cbUsing");
            this.cbUsing.Name = "cbUsing";
            this.cbUsing.SelectedIndexChanged += new System.EventHandler(this.cbUsing_SelectedIndexChanged);
            // 
            // btnBrowseKeyFile
            // 
            resources.ApplyResources(this.btnBrowseKeyFile, "btnBrowseKeyFile");
            this.btnBrowseKeyFile.Name = "btnBrowseKeyFile";
            this.btnBrowseKeyFile.UseVisualStyleBackColor = true;
            this.btnBrowseKeyFile.Click += new System.EventHandler(this.btnBrowseKeyFile_Click);
            // 
            // ckSaveCredentials
            // 
            resources.ApplyResources(this.ckSaveCredentials, "ckSaveCredentials");
            this.ckSaveCredentials.Name = "ckSaveCredentials";
            this.ckSaveCredentials.UseVisualStyleBackColor = true;
            this.ckSaveCredentials.CheckedChanged += new System.EventHandler(this.ckSaveCredentials_CheckedChanged);
            // 
            // edPassword
            // 
            this.edPassword.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.edPassword, "edPassword");
            this.edPassword.Name = "edPassword";
            this.edPassword.TextChanged += new System.EventHandler(this.edPassword_TextChanged);
            // 
            // ckUseComputerProfiles
            // 
            resources.ApplyResources(this.ckUseComputerProfiles, "ckUseComputerProfiles");
            this.ckUseComputerProfiles.Name = "ckUseComputerProfiles";
            this.ckUseComputerProfiles.UseVisualStyleBackColor = true;
            this.ckUseComputerProfiles.CheckedChanged += new System.EventHandler(this.ckUseComputerProfiles_CheckedChanged);
            // 
            // lbPassword
            // 
            resources.ApplyResources(this.lbPassword, "lbPassword");
            this.lbPassword.Name = "lbPassword";
            // 
            // edUsername
            // 
            this.edUsername.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.edUsername, "edUsername");
            this.edUsername.Name = "edUsername";
            this.edUsername.TextChanged += new System.EventHandler(this.edUsername_TextChanged);
            // 
            // lbUserName
            // 
            resources.ApplyResources(this.lbUserName, "lbUserName");
            this.lbUserName.Name = "lbUserName";
            // 
            // lbEditComputerProfiles
            // 
            resources.ApplyResources(this.lbEditComputerProfiles, "lbEditComputerProfiles");
            this.lbEditComputerProfiles.LinkColor = System.Drawing.Color.RoyalBlue;
            this.lbEditComputerProfiles.Name = "lbEditComputerProfiles";
            this.lbEditComputerProfiles.TabStop = true;
            this.lbEditComputerProfiles.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lbEditComputerProfiles_LinkClicked);
            // 
            // treeNavigationPanelEx1
            // 
            this.treeNavigationPanelEx1.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this.treeNavigationPanelEx1, "treeNavigationPanelEx1");
            this.treeNavigationPanelEx1.HotTracking = true;
            this.treeNavigationPanelEx1.Images = null;
            this.treeNavigationPanelEx1.LabelEdit = false;
            this.treeNavigationPanelEx1.Name = "treeNavigationPanelEx1";
            this.treeNavigationPanelEx1.NodeSorter = null;
            this.treeNavigationPanelEx1.SelectedNode = null;
            this.treeNavigationPanelEx1.ShowLines = true;
            this.treeNavigationPanelEx1.ShowRootLines = false;
            this.treeNavigationPanelEx1.TreeContextMenu = null;
            this.treeNavigationPanelEx1.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeNavigationPanelEx1_AfterSelect);
            // 
            // treeNavigationPanelEx2
            // 
            this.treeNavigationPanelEx2.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this.treeNavigationPanelEx2, "treeNavigationPanelEx2");
            this.treeNavigationPanelEx2.HotTracking = true;
            this.treeNavigationPanelEx2.Images = null;
            this.treeNavigationPanelEx2.LabelEdit = false;
            this.treeNavigationPanelEx2.Name = "treeNavigationPanelEx2";
            this.treeNavigationPanelEx2.NodeSorter = null;
            this.treeNavigationPanelEx2.SelectedNode = null;
            this.treeNavigationPanelEx2.ShowLines = true;
            this.treeNavigationPanelEx2.ShowRootLines = false;
            this.treeNavigationPanelEx2.TreeContextMenu = null;
            this.treeNavigationPanelEx2.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeNavigationPanelEx2_AfterSelect);
            // 
            // treeNavigationPanelEx3
            // 
            this.treeNavigationPanelEx3.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this.treeNavigationPanelEx3, "treeNavigationPanelEx3");
            this.treeNavigationPanelEx3.HotTracking = true;
            this.treeNavigationPanelEx3.Images = null;
            this.treeNavigationPanelEx3.LabelEdit = false;
            this.treeNavigationPanelEx3.Name = "treeNavigationPanelEx3";
            this.treeNavigationPanelEx3.NodeSorter = null;
            this.treeNavigationPanelEx3.SelectedNode = null;
            this.treeNavigationPanelEx3.ShowLines = true;
            this.treeNavigationPanelEx3.ShowRootLines = false;
            this.treeNavigationPanelEx3.TreeContextMenu = null;
            this.treeNavigationPanelEx3.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeNavigationPanelEx3_AfterSelect);
            // 
            // webBrowserLiteEdition
            // 
            resources.ApplyResources(this.webBrowserLiteEdition, "webBrowserLiteEdition");
            this.webBrowserLiteEdition.MinimumSize = new System.Drawing.Size(20, 20);
            this.webBrowserLiteEdition.Name = "webBrowserLiteEdition";
            this.webBrowserLiteEdition.Navigating += new System.Windows.Forms.WebBrowserNavigatingEventHandler(this.webBrowserLiteEdition_Navigating);
            // 
            // CompositeProxy
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Name = "CompositeProxy";
            resources.ApplyResources(this, "$this");
            this.SplitterPosition = 260;
            this.Load += new System.EventHandler(this.CompositeProxy_Load);
            this.navigationControl.ResumeLayout(false);
            this.panelPageContent.ResumeLayout(false);
            this.pnlCredentials.ResumeLayout(false);
            this.pnlCredentials.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
        #region "Public Methods"
        
		/// <summary>
		/// Builds the controls, then wires in the image list the designer left null and creates the
		/// string loader before Load needs it.
		/// </summary>
		public CompositeProxy()
		{
			// Has to run first because every line below uses controls it creates.
			InitializeComponent();
			treeNavigationPanelEx1.Images = imageList;
			treeNavigationPanelEx2.Images = imageList;
			treeNavigationPanelEx3.Images = imageList;
			// Must exist before CompositeProxy_Load calls BuildPagePartsTree, which clears and
			// fills it.
			nodes = new Dictionary<string, TreeNode>();
			GFILog.InitializeLogging("CompositeProxy", "framework");
            LSAPI = new LsapiDotnet.LoadStringsLsapi();
            // Later strings are looked up by IDS_ keys from the library set up for this
            // component's name.
            LSAPI.Initialize("cproxy");
			InitialNavigationControlWidth = navigationControl.Width;
		}
      
        /// <summary>
        /// Selects the node for a part ID in whichever panel holds it; setting SelectedNode raises
        /// that panel's AfterSelect, which activates the part. An ID not in nodes does nothing
        /// apart from logging.
        /// </summary>
        public override void SelectPagePart(string id)
        {
            GFILog.LogInfo(">> {0}", id);

            if (nodes.ContainsKey(id))
            {
                // Nodes.Find searches by node Name, which AddNode sets to the ID, and true makes
                // it search child nodes too.
                if (treeNavigationPanelEx1.Nodes.Find(id, true).Length > 0)
                {
                    treeNavigationPanelEx1.Focus();
                    treeNavigationPanelEx2.SelectedNode = null;
                    treeNavigationPanelEx3.SelectedNode = null;
                    treeNavigationPanelEx1.SelectedNode = nodes[id];
                }
                else if (treeNavigationPanelEx2.Nodes.Find(id, true).Length > 0)
                {
                    treeNavigationPanelEx2.Focus();
                    treeNavigationPanelEx1.SelectedNode = null;
                    treeNavigationPanelEx3.SelectedNode = null;
                    treeNavigationPanelEx2.SelectedNode = nodes[id];
                }
                else if (treeNavigationPanelEx3.Nodes.Find(id, true).Length > 0)
                {
                    treeNavigationPanelEx3.Focus();
                    treeNavigationPanelEx1.SelectedNode = null;
                    treeNavigationPanelEx2.SelectedNode = null;
                    treeNavigationPanelEx3.SelectedNode = nodes[id];
                }
            }

            GFILog.LogInfo("<< {0}", id);

        }

        /// <summary>
        /// Handles framework requests by name; only UpdateCredentials has an effect, reloading the
        /// credential controls from storage, and every request returns null.
        /// </summary>
        public override object OnRequest(string senderId, string method, params object[] list)
        {
            switch (method)
            {
                case "UpdateCredentials":
                    LoadCredentials();
                    SetControlsState();
                    return null;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Runs when the page is shown: refreshes credentials, re-activates the current part,
        /// applies licensing, then gives focus to the tree that holds the active part.
        /// </summary>
        public override void OnSelect()
        {
            GFILog.LogInfo(">> {0}", this.ID);

            Framework.SetStatusBar("", -1, false);

            LoadCredentials();
            SetControlsState();

            // Setting null and then the same part makes the assignment a change from nothing, so
            // the part is set afresh instead of as an unchanged value.
            PageControl activePagePart = ActivePagePart;
            ActivePagePart = null;
            ActivePagePart = activePagePart;

            //
            // Check licensing info to determine Lite edition
            //
            RefreshLicensingInfo();

            // Null after the Remediate Lite path, so no tree gets focus then.
            if (null != ActivePagePart)
            {
                if (treeNavigationPanelEx1.Nodes.Find(ActivePagePart.ID, true).Length > 0)
                {
                    if (!treeNavigationPanelEx1.Focused)
                        treeNavigationPanelEx1.Focus();
                }
                else if (treeNavigationPanelEx2.Nodes.Find(ActivePagePart.ID, true).Length > 0)
                {
                    if (!treeNavigationPanelEx2.Focused)
                        treeNavigationPanelEx2.Focus();
                }
                else if (treeNavigationPanelEx3.Nodes.Find(ActivePagePart.ID, true).Length > 0)
                {
                    if (!treeNavigationPanelEx3.Focused)
                        treeNavigationPanelEx3.Focus();
                }
            }
            
            isActive = true;

            GFILog.LogInfo("<< {0}", this.ID);
        }

        /// <summary>
        /// Passes the leave on to the active part before marking the page inactive.
        /// </summary>
        public override void OnLeave()
        {
            if (null != ActivePagePart)
                ActivePagePart.OnLeave();
            isActive = false;
        }

        /// <summary>
        /// Node Tag holds the part ID set by AddNode; the part becomes active and its context menu
        /// is attached to this tree, or removed when the framework has no such part.
        /// </summary>
        private void treeNavigationPanelEx1_AfterSelect(object sender, TreeViewEventArgs e)
        {
            GFILog.LogInfo(">> {0}", e.Node.Tag);
            string id = (string)e.Node.Tag;
            PageControl page = Framework.GetPagePart(id);
            // Null first so even the same part is assigned as a change.
            ActivePagePart = null;
            ActivePagePart = page;

            if (null == page)
                treeNavigationPanelEx1.ContextMenuStrip = null;
            else
                treeNavigationPanelEx1.ContextMenuStrip = page.ContextMenuStrip;

            // Shows the credentials panel only on pages where DisplayCredentials allows it.
            pnlCredentials.Visible = DisplayCredentials();

            // Clears and un-bolds the other two trees so only one selection shows on the page.
            treeNavigationPanelEx2.SelectedNode = null;
            treeNavigationPanelEx2.UnBoldAll();

            treeNavigationPanelEx3.SelectedNode = null;
            treeNavigationPanelEx3.UnBoldAll();

            GFILog.LogInfo("<<");
        }

        /// <summary>
        /// Same steps as the first tree's handler, applied to the second tree and clearing the
        /// first and third.
        /// </summary>
        private void treeNavigationPanelEx2_AfterSelect(object sender, TreeViewEventArgs e)
        {
            GFILog.LogInfo(">> {0}", e.Node.Tag);
            string id = (string)e.Node.Tag;
            PageControl page = Framework.GetPagePart(id);
            ActivePagePart = null;
            ActivePagePart = page;

            if (null == page)
                treeNavigationPanelEx2.ContextMenuStrip = null;
            else
                treeNavigationPanelEx2.ContextMenuStrip = page.ContextMenuStrip;

            pnlCredentials.Visible = DisplayCredentials();

            treeNavigationPanelEx1.SelectedNode = null;
            treeNavigationPanelEx1.UnBoldAll();

            treeNavigationPanelEx3.SelectedNode = null;
            treeNavigationPanelEx3.UnBoldAll();

            GFILog.LogInfo("<<");
        }

        /// <summary>
        /// Same steps as the first tree's handler, applied to the third tree and clearing the first
        /// and second.
        /// </summary>
        private void treeNavigationPanelEx3_AfterSelect(object sender, TreeViewEventArgs e)
        {
            GFILog.LogInfo(">> {0}", e.Node.Tag);
            string id = (string)e.Node.Tag;
            PageControl page = Framework.GetPagePart(id);
            ActivePagePart = null;
            ActivePagePart = page;

            if (null == page)
                treeNavigationPanelEx3.ContextMenuStrip = null;
            else
                treeNavigationPanelEx3.ContextMenuStrip = page.ContextMenuStrip;

            pnlCredentials.Visible = DisplayCredentials();

            treeNavigationPanelEx1.SelectedNode = null;
            treeNavigationPanelEx1.UnBoldAll();

            treeNavigationPanelEx2.SelectedNode = null;
            treeNavigationPanelEx2.UnBoldAll();

            GFILog.LogInfo("<<");
        }

        #endregion
        #region "Private Methods"

		[DllImport("dproxy.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
		private static extern IntPtr SetToolParent(IntPtr hParent, IntPtr hMessageTarget, string p_strLibrary);

		[DllImport("dproxy.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
		private static extern void ModuleCommToPlugin(String p_strXML);

        /// <summary>
        /// Order matters: the tree must exist for later selection, and the combo items must be
        /// refilled before LoadCredentials sets SelectedIndex, since clearing the items resets the
        /// index.
        /// </summary>
        private void CompositeProxy_Load(object sender, EventArgs e)
        {
            BuildPagePartsTree();
            LoadLocalizedText();
            LoadCredentials();
            SetControlsState();
        }

        /// <summary>
        /// Clears all three trees and the ID map, then fills them for this page ID; clearing nodes
        /// first stops Dictionary.Add throwing on repeated IDs when Configuration rebuilds.
        /// </summary>
        private void BuildPagePartsTree()
        {
            GFILog.LogInfo(">> {0}", this.ID);

            treeNavigationPanelEx1.Nodes.Clear();
            treeNavigationPanelEx2.Nodes.Clear();
            treeNavigationPanelEx3.Nodes.Clear();
            nodes.Clear();

            switch (this.ID)
            {
                case "idRemediate":
                    AddNode(null, LSAPI.LoadStringFromLSAPI("IDS_DeployMicrosoftPatches"), 0, "deploypatchesui");
                    AddNode(null, LSAPI.LoadStringFromLSAPI("IDS_DeployMicrosoftServicePacks"), 0, "deployspsui");
                    AddNode(null, LSAPI.LoadStringFromLSAPI("IDS_DeployNonMicrosoftPatches"), 25, "deploytppatches");
                    AddNode(null, LSAPI.LoadStringFromLSAPI("IDS_UninstallMicrosoftPatches"), 17, "uninstpatchesui");
                    AddNode(null, LSAPI.LoadStringFromLSAPI("IDS_UninstallMicrosoftServicePacks"), 17, "uninstspsui");
                    treeNavigationPanelEx1.Title = LSAPI.LoadStringFromLSAPI("IDS_PatchManagement");
                    // Panel heights are fixed pixel values sized to the number of rows added
                    // above.
                    treeNavigationPanelEx1.Height = 110;

                    AddNodeEx(treeNavigationPanelEx2, null, LSAPI.LoadStringFromLSAPI("IDS_DeployCustomSoftware"), 25, "custompatchesui");
                    AddNodeEx(treeNavigationPanelEx2, null, LSAPI.LoadStringFromLSAPI("IDS_UninstallApplications"), 26, "uninstappsui");
                    treeNavigationPanelEx2.Title = LSAPI.LoadStringFromLSAPI("IDS_ApplicationManagement");
                    treeNavigationPanelEx2.Height = 65;

                    AddNodeEx(treeNavigationPanelEx3, null, LSAPI.LoadStringFromLSAPI("IDS_RemoteDesktopConnections"), 15, "idRemoteDesktopConnections");
                    treeNavigationPanelEx3.Title = LSAPI.LoadStringFromLSAPI("IDS_RemoteRemediation");
                    treeNavigationPanelEx3.Height = 50;
                    break;

                // Reads the Lite flag itself, so the first build from Load already matches the
                // edition before RefreshLicensingInfo runs.
                case "idConfiguration":
                    {
                        bool bLiteFlagOn = false;
                        Licensing.IsLiteFlagOn(ref bLiteFlagOn);

                        TreeNode node = AddNode(null, LSAPI.LoadStringFromLSAPI("IDS_ScanningProfiles"), 2, "idScanProfiles");
                        AddNode(node, LSAPI.LoadStringFromLSAPI("IDS_CompleteCombinationScans"), 20, "idScanProfiles_Complete");
                        AddNode(node, LSAPI.LoadStringFromLSAPI("IDS_VulnerabilityAssessment"), 21, "idScanProfiles_Vulnerability");
                        AddNode(node, LSAPI.LoadStringFromLSAPI("IDS_NetworkSoftwareAudit"), 22, "idScanProfiles_NSAudit");
                        AddNode(null, LSAPI.LoadStringFromLSAPI("IDS_ScheduledScans"), 27, "ScheduleScanUI");
                        AddNode(null, LSAPI.LoadStringFromLSAPI("IDS_ComputerProfiles"), 28, "ComputerProfilesUI");

                        node = AddNode(null, LSAPI.LoadStringFromLSAPI("IDS_ApplicationsInventory"), 29, "idAppsInventory");
                        // With the flag on, Applications Inventory keeps no child, and the
                        // Microsoft Updates branch below is skipped entirely; that gives 7 root
                        // nodes instead of 8.
                        if (!bLiteFlagOn)
                            AddNode(node, LSAPI.LoadStringFromLSAPI("IDS_AutoUninstallValidation"), 31, "idAutoUninstallValidation");
                        node.Expand();

                        if (!bLiteFlagOn)
                        {
                            node = AddNode(null, LSAPI.LoadStringFromLSAPI("IDS_MicrosoftUpdates"), 24, "idRemediationMsUpdates");
                            AddNode(node, LSAPI.LoadStringFromLSAPI("IDS_PatchAutoDeployment"), 19, "idRemediationDeployment");
                            AddNode(node, LSAPI.LoadStringFromLSAPI("IDS_PatchAutoDownload"), 18, "PatchAutodownloadUI");
                            node.Expand();
                        }

                        // Root lines are turned on here because this is the only tree with nested
                        // nodes.
                        treeNavigationPanelEx1.ShowRootLines = true;
                        AddNode(null, LSAPI.LoadStringFromLSAPI("IDS_AlertingOptions"), 5, "AlerterOptionsUI");
                        AddNode(null, LSAPI.LoadStringFromLSAPI("IDS_DatabaseMaintenanceOptions"), 7, "MaintenanceUI");
                        AddNode(null, LSAPI.LoadStringFromLSAPI("IDS_ProgramUpdates"), 9, "ProgramUpdatesUI");
                        treeNavigationPanelEx1.Title = LSAPI.LoadStringFromLSAPI("IDS_Configurations");
                        treeNavigationPanelEx1.Height = 270;

                        // Configuration uses one panel, so the other two are taken off the
                        // navigation control; on a rebuild they are already gone.
                        navigationControl.Controls.Remove(treeNavigationPanelEx2);
                        navigationControl.Controls.Remove(treeNavigationPanelEx3);
                    }
                    break;

                case "idTools":
                    AddNode(null, LSAPI.LoadStringFromLSAPI("IDS_DNSLookup"), 8, "DNSLookUpUI");
                    AddNode(null, LSAPI.LoadStringFromLSAPI("IDS_Traceroute"), 8, "TraceRouteUI");
                    AddNode(null, LSAPI.LoadStringFromLSAPI("IDS_Whois"), 8, "WhoIsClientUI");
                    AddNode(null, LSAPI.LoadStringFromLSAPI("IDS_EnumerateComputers"), 8, "EnumerateComputersUI");
                    AddNode(null, LSAPI.LoadStringFromLSAPI("IDS_EnumerateUsers"), 8, "EnumerateUsersUI");
                    AddNode(null, LSAPI.LoadStringFromLSAPI("IDS_SNMPAudit"), 8, "SNMPAuditUI");
                    AddNode(null, LSAPI.LoadStringFromLSAPI("IDS_SNMPWalk"), 8, "SNMPWALK_UI");
                    AddNode(null, LSAPI.LoadStringFromLSAPI("IDS_SQLServerAudit"), 8, "SQLAuditUI");
                    treeNavigationPanelEx1.Title = LSAPI.LoadStringFromLSAPI("IDS_Tools");
                    treeNavigationPanelEx1.Height = 160;

                    navigationControl.Controls.Remove(treeNavigationPanelEx2);
                    navigationControl.Controls.Remove(treeNavigationPanelEx3);
                    break;

                case "idGeneral":
                    AddNode(null, LSAPI.LoadStringFromLSAPI("IDS_VersionInformation"), 10, "LNSSVersion");
                    AddNode(null, LSAPI.LoadStringFromLSAPI("IDS_Licensing"), 11, "LNSSLicense");
                    treeNavigationPanelEx1.Title = LSAPI.LoadStringFromLSAPI("IDS_General");
                    treeNavigationPanelEx1.Height = 65;

                    AddNodeEx(treeNavigationPanelEx2, null, LSAPI.LoadStringFromLSAPI("IDS_SupportCenter"), 12, "idXploreSupport");
                    AddNodeEx(treeNavigationPanelEx2, null, LSAPI.LoadStringFromLSAPI("IDS_KnowledgeBase"), 12, "idXploreKB");
                    AddNodeEx(treeNavigationPanelEx2, null, LSAPI.LoadStringFromLSAPI("IDS_GFIForums"), 12, "idXploreForums");
                    AddNodeEx(treeNavigationPanelEx2, null, LSAPI.LoadStringFromLSAPI("IDS_SubmitFeedback"), 12, "idXploreFeedback");
                    treeNavigationPanelEx2.Title = LSAPI.LoadStringFromLSAPI("IDS_Support");
                    treeNavigationPanelEx2.Height = 95;

                    AddNodeEx(treeNavigationPanelEx3, null, LSAPI.LoadStringFromLSAPI("IDS_HomePage"), 12, "idXploreHome");
                    AddNodeEx(treeNavigationPanelEx3, null, LSAPI.LoadStringFromLSAPI("IDS_HowtoPurchase"), 12, "idXplorePurchase");
                    AddNodeEx(treeNavigationPanelEx3, null, LSAPI.LoadStringFromLSAPI("IDS_OtherGFIProducts"), 12, "idXploreOther");
                    treeNavigationPanelEx3.Title = LSAPI.LoadStringFromLSAPI("IDS_Links");
                    treeNavigationPanelEx3.Height = 80;
                    break;
            }

            GFILog.LogInfo("<< {0}", this.ID);
        }

		/// <summary>
		/// Adds a node to the first tree, or under parent when one is given; the ID becomes both
		/// the node Name used by Nodes.Find and the Tag read by AfterSelect.
		/// </summary>
		TreeNode AddNode(TreeNode parent, string text, int imageIdx, string id)
        {
            TreeNode node;
            if (null == parent)
                node = treeNavigationPanelEx1.Nodes.Add(id, text);
            else
                node = parent.Nodes.Add(id, text);
            node.ImageIndex = imageIdx;
            // Using the same image when selected keeps the icon from changing on selection.
            node.SelectedImageIndex = node.ImageIndex;
            node.Tag = id;
            // Throws ArgumentException if the ID is already present anywhere on the page.
            nodes.Add(id, node);
            return node;
        }

		/// <summary>
		/// Same as AddNode but targets a given panel for root nodes, which is how the second and
		/// third trees are filled.
		/// </summary>
		TreeNode AddNodeEx(TreeNavigationPanelEx navPanel, TreeNode parent, string text, int imageIdx, string id)
		{
			TreeNode node;
			if (null == parent)
				node = navPanel.Nodes.Add(id, text);
			else
				node = parent.Nodes.Add(id, text);
			node.ImageIndex = imageIdx;
			node.SelectedImageIndex = node.ImageIndex;
			node.Tag = id;
			nodes.Add(id, node);
			return node;
		}

        /// <summary>
        /// Returns false for Configuration, Reporting and General and true for any other ID, such
        /// as idRemediate or idTools.
        /// </summary>
        private bool DisplayCredentials()
        {
            if (this.ID == "idConfiguration" ||
                this.ID == "idReporting" ||
                this.ID == "idGeneral")
                return false;
            else
                return true;
        }

        /// <summary>
        /// Fills the credential controls from storage; the Password option holds a key, and the
        /// password store returns the secret for that key, which is a key file path when the logon
        /// type is 3.
        /// </summary>
        private void LoadCredentials()
        {
            CRMIMODULELib.PasswordStorageConfig passwordConfig = new CRMIMODULELib.PasswordStorageConfigClass();
            passwordConfig.Connect("7C5B7940-3BC4-4888-A8E4-F948A163BD20");

            CRMIMODULELib.OptionConfig optionConfig = new CRMIMODULELib.OptionConfigClass();
            optionConfig.ConnectToSnapshot("");
            string username;
            optionConfig.GetString("User", out username);
            string userkey;
            optionConfig.GetString("Password", out userkey);

            string password;
            passwordConfig.Get(userkey, out password);
            // Setting Text raises the TextChanged handlers, so loading also writes these values
            // back and sends ChangeCredentials requests.
            edUsername.Text = username;

            if (passwordConfig.LogonType == 3)
            {
                edKeyFile.Text = password;
            }
            else
            {
                edPassword.Text = password;
            }
            
            // The stored logon type is used directly as the combo index, so it has to be 0 to 3
            // and match the item order in LoadLocalizedText; a change also fires
            // cbUsing_SelectedIndexChanged.
            cbUsing.SelectedIndex = passwordConfig.LogonType;

            string SaveCredentials;
            optionConfig.GetString("SaveCredentials", out SaveCredentials);
            // Stored as the string "1" for checked; any other value reads as unchecked.
            ckSaveCredentials.Checked = SaveCredentials == "1";

            int UseGlbCredentials;
            optionConfig.GetInteger("UIScanUseGlbCredentials", out UseGlbCredentials);
            // The stored value is inverted: 0 checks the box and any other number clears it,
            // matching ckUseComputerProfiles_CheckedChanged.
            ckUseComputerProfiles.Checked = UseGlbCredentials == 0;
            optionConfig.DisconnectSnapshot();
        }

        /// <summary>
        /// Sets enabled state, label and visibility from the combo index alone; for example index 2
        /// (null session) disables the fields and leaves the password box shown but disabled.
        /// </summary>
        private void SetControlsState()
        {
            // Only alternative credentials (1) and key file (3) need a user name and a secret.
            bool alternateCredentials = cbUsing.SelectedIndex == 1 || cbUsing.SelectedIndex == 3;

            if (alternateCredentials)
            {
                edUsername.Enabled = true;
                lbUserName.Enabled = true;
                edPassword.Enabled = true;
                lbPassword.Enabled = true;
                ckSaveCredentials.Enabled = true;
            }
            else
            {
                edUsername.Enabled = false;
                lbUserName.Enabled = false;
                edPassword.Enabled = false;
                lbPassword.Enabled = false;
                ckSaveCredentials.Enabled = false;
            }

            if (cbUsing.SelectedIndex == 3)
            {
                lbPassword.Text = LSAPI.LoadStringFromLSAPI("IDS_Keyfile");
            }
            else
            {
                lbPassword.Text = LSAPI.LoadStringFromLSAPI("IDS_Password");
            }

            // Index 3 swaps the password box for the key file box and its browse button.
            edKeyFile.Visible = (cbUsing.SelectedIndex == 3);
            edPassword.Visible = (cbUsing.SelectedIndex != 3);
            btnBrowseKeyFile.Visible = (cbUsing.SelectedIndex == 3);
        }

        /// <summary>
        /// Saves the field now shown as the secret, stores the new logon type and notifies the
        /// scanner page.
        /// </summary>
        private void cbUsing_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cbUsing.SelectedIndex == 3)
            {
                lbPassword.Text = LSAPI.LoadStringFromLSAPI("IDS_Keyfile");
                // Both fields share the one Password key, so re-saving the visible field makes the
                // stored secret match the chosen type, e.g. switching to 3 stores the key file
                // path.
                edKeyFile_TextChanged(this, null);
            }
            else
            {
                lbPassword.Text = LSAPI.LoadStringFromLSAPI("IDS_Password");
                edPassword_TextChanged(this, null);
            }

            edKeyFile.Visible = (cbUsing.SelectedIndex == 3);
            edPassword.Visible = (cbUsing.SelectedIndex != 3);
            btnBrowseKeyFile.Visible = (cbUsing.SelectedIndex == 3);

            CRMIMODULELib.PasswordStorageConfig passwordConfig = new CRMIMODULELib.PasswordStorageConfigClass();
            passwordConfig.Connect("7C5B7940-3BC4-4888-A8E4-F948A163BD20");
            // The combo index is stored as the logon type, the same mapping LoadCredentials reads
            // back.
            passwordConfig.LogonType = cbUsing.SelectedIndex;
            passwordConfig.SaveUpdates("7C5B7940-3BC4-4888-A8E4-F948A163BD20");

            SetControlsState();

            string requestText = "<module><call caller=\"framework\" module=\"SecurityScannerUI\" run_in_background=\"1\" method=\"ChangeCredentials\"></call></module>";
            Framework.SendRequest(ID, "idSecurityScanner", "ChangeCredentials", false, requestText);
        }

        /// <summary>
        /// Writes the user name to options on every text change, including each keystroke, and
        /// tells the scanner page.
        /// </summary>
        private void edUsername_TextChanged(object sender, EventArgs e)
        {
            CRMIMODULELib.OptionConfig optionConfig = new CRMIMODULELib.OptionConfigClass();
            optionConfig.ConnectToSnapshot("");
            optionConfig.SetString("User", edUsername.Text);
            optionConfig.DisconnectSnapshot();

            string requestText = "<module><call caller=\"framework\" module=\"SecurityScannerUI\" run_in_background=\"1\" method=\"ChangeCredentials\"></call></module>";
            Framework.SendRequest(ID, "idSecurityScanner", "ChangeCredentials", false, requestText);
        }

        /// <summary>
        /// Looks up the storage key from the options, then replaces the secret under that key with
        /// the typed password.
        /// </summary>
        private void edPassword_TextChanged(object sender, EventArgs e)
        {
            string userkey;

            CRMIMODULELib.OptionConfig optionConfig = new CRMIMODULELib.OptionConfigClass();
            optionConfig.ConnectToSnapshot("");
            optionConfig.GetString("Password", out userkey);
            optionConfig.DisconnectSnapshot();

            CRMIMODULELib.PasswordStorageConfig passwordConfig = new CRMIMODULELib.PasswordStorageConfigClass();
            passwordConfig.Connect("7C5B7940-3BC4-4888-A8E4-F948A163BD20");
            passwordConfig.Modify(userkey, edPassword.Text);
            passwordConfig.SaveUpdates("7C5B7940-3BC4-4888-A8E4-F948A163BD20");

            string requestText = "<module><call caller=\"framework\" module=\"SecurityScannerUI\" run_in_background=\"1\" method=\"ChangeCredentials\"></call></module>";
            Framework.SendRequest(ID, "idSecurityScanner", "ChangeCredentials", false, requestText);
        }

        /// <summary>
        /// Stores "1" or "0", the values LoadCredentials compares against.
        /// </summary>
        private void ckSaveCredentials_CheckedChanged(object sender, EventArgs e)
        {
            CRMIMODULELib.OptionConfig optionConfig = new CRMIMODULELib.OptionConfigClass();
            optionConfig.ConnectToSnapshot("");
            if (ckSaveCredentials.Checked)
                optionConfig.SetString("SaveCredentials", "1");
            else
                optionConfig.SetString("SaveCredentials", "0");
            optionConfig.DisconnectSnapshot();

            string requestText = "<module><call caller=\"framework\" module=\"SecurityScannerUI\" run_in_background=\"1\" method=\"ChangeCredentials\"></call></module>";
            Framework.SendRequest(ID, "idSecurityScanner", "ChangeCredentials", false, requestText);
        }

        /// <summary>
        /// Stores the inverse of the check state: checked is 0, unchecked is 1.
        /// </summary>
        private void ckUseComputerProfiles_CheckedChanged(object sender, EventArgs e)
        {
            CRMIMODULELib.OptionConfig optionConfig = new CRMIMODULELib.OptionConfigClass();
            optionConfig.ConnectToSnapshot("");
            if (ckUseComputerProfiles.Checked)
                optionConfig.SetInteger("UIScanUseGlbCredentials", 0);
            else
                optionConfig.SetInteger("UIScanUseGlbCredentials", 1);
            optionConfig.DisconnectSnapshot();

            string requestText = "<module><call caller=\"framework\" module=\"SecurityScannerUI\" run_in_background=\"1\" method=\"ChangeCredentials\"></call></module>";
            Framework.SendRequest(ID, "idSecurityScanner", "ChangeCredentials", false, requestText);
        }

        /// <summary>
        /// Asks the framework to go to the ComputerProfilesUI part.
        /// </summary>
        private void lbEditComputerProfiles_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Framework.SendRequest(ID, "ComputerProfilesUI", "", true, true);
        }

        /// <summary>
        /// Only an OK result changes the path; setting Text then runs edKeyFile_TextChanged, which
        /// saves it as the secret.
        /// </summary>
        private void btnBrowseKeyFile_Click(object sender, EventArgs e)
        {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Filter = "All files|*.*";

            if (ofd.ShowDialog() == DialogResult.OK)
            {
                edKeyFile.Text = ofd.FileName;
            }
            ofd.Dispose();
        }

        /// <summary>
        /// Same save path as edPassword_TextChanged, but stores the key file path under the shared
        /// Password key.
        /// </summary>
        private void edKeyFile_TextChanged(object sender, EventArgs e)
        {
            string userkey;

            CRMIMODULELib.OptionConfig optionConfig = new CRMIMODULELib.OptionConfigClass();
            optionConfig.ConnectToSnapshot("");
            optionConfig.GetString("Password", out userkey);
            optionConfig.DisconnectSnapshot();

            CRMIMODULELib.PasswordStorageConfig passwordConfig = new CRMIMODULELib.PasswordStorageConfigClass();
            passwordConfig.Connect("7C5B7940-3BC4-4888-A8E4-F948A163BD20");
            passwordConfig.Modify(userkey, edKeyFile.Text);
            passwordConfig.SaveUpdates("7C5B7940-3BC4-4888-A8E4-F948A163BD20");

            string requestText = "<module><call caller=\"framework\" module=\"SecurityScannerUI\" run_in_background=\"1\" method=\"ChangeCredentials\"></call></module>";
            Framework.SendRequest(ID, "idSecurityScanner", "ChangeCredentials", false, requestText);
        }

        /// <summary>
        /// Item order has to stay 0 logged-on user, 1 alternative, 2 null session, 3 key file,
        /// because the index is stored as the logon type.
        /// </summary>
        private void LoadLocalizedText()
        {
            pnlCredentials.Title = LSAPI.LoadStringFromLSAPI("IDS_pnlCredentials.Title");
            lbAuthenticateUsing.Text = LSAPI.LoadStringFromLSAPI("IDS_lbAuthenticateUsing.Text");

            cbUsing.Items.Clear();
            cbUsing.Items.Add(LSAPI.LoadStringFromLSAPI("IDS_CurrentlyLoggedOnUser"));
            cbUsing.Items.Add(LSAPI.LoadStringFromLSAPI("IDS_AlternativeCredentials"));
            cbUsing.Items.Add(LSAPI.LoadStringFromLSAPI("IDS_ANullSession"));
            cbUsing.Items.Add(LSAPI.LoadStringFromLSAPI("IDS_APrivateKeyFile"));

            lbUserName.Text = LSAPI.LoadStringFromLSAPI("IDS_lbUsername.Text");            
            ckSaveCredentials.Text = LSAPI.LoadStringFromLSAPI("IDS_ckSaveCredentials.Text");          
            ckUseComputerProfiles.Text = LSAPI.LoadStringFromLSAPI("IDS_ckUseComputerProfiles.Text");
            lbEditComputerProfiles.Text = LSAPI.LoadStringFromLSAPI("IDS_lbEditComputerProfiles.Text");
        }

        //----------------------------------------------------------------
        // Check licensing info to determine Lite edition.
        //
        // Display Lite edition screen for Remediation,
        // and rebuild the Configuration tree to match
        // the edition in use
        //----------------------------------------------------------------

        private void RefreshLicensingInfo()
        {
            // Remediate: with the Lite flag on, the trees give way to an HTML notice; otherwise
            // the trees come back and a first part is selected.
            if (ID == "idRemediate")
            {
                bool bLiteFlagOn = false;

                Licensing.IsLiteFlagOn(ref bLiteFlagOn);
                if (bLiteFlagOn == true)
                {
                    //
                    // Remove the treeview and splitter, 
                    // then load the web browser control
                    //
                    GFILog.LogInfo("idRemediate: Lite edition in use");

                    // Hiding the navigation and splitter leaves the browser as the only visible
                    // content.
                    navigationControl.Visible = false;                    
                    splitter.Visible = false;

                    // Blank current page
                    ActivePagePart = null;

                    // Display Lite Edition page
                    webBrowserLiteEdition.Visible = true;                    
                    webBrowserLiteEdition.Dock = DockStyle.Fill;

                    // Navigate to the excerpt file to indicate the remediation 
                    //  functionality is not supported in Lite edition.
                    String sTemplatePath = "";

                    // The notice path is built from the executable's folder: X:\Dir\host.exe loses
                    // host.exe, giving X:\Dir\Data\Templates\template_lite_remediate.xml.
                    sTemplatePath = System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName;

                    // Strip off filename and append filepath
                    sTemplatePath = sTemplatePath.Replace(System.Diagnostics.Process.GetCurrentProcess().MainModule.ModuleName, "");
                    sTemplatePath += @"Data\Templates\";

                    webBrowserLiteEdition.Navigate(sTemplatePath + "template_lite_remediate.xml");
                }
                else
                {
                    //
                    // Full Edition
                    //
                    GFILog.LogInfo("idRemediate: Full edition in use");

                    // Display the treeview and splitter
                    navigationControl.Visible = true;                    
                    splitter.Visible = true;

                    // View Deployment Patches when displaying Remediation
                    if (ActivePagePart == null)
                    {
                        // Clearing first ensures that selecting the first node is a change, so its
                        // AfterSelect runs and activates deploypatchesui.
                        treeNavigationPanelEx1.SelectedNode = null;
                        if (treeNavigationPanelEx1.Nodes.Count > 0)
                            treeNavigationPanelEx1.SelectedNode = treeNavigationPanelEx1.Nodes[0];
                    }
                    
                    // Hide lite edition page
                    webBrowserLiteEdition.Visible = false;
                    // Undocking stops the hidden browser from taking layout space.
                    webBrowserLiteEdition.Dock = DockStyle.None;
                }
            }

            // Configuration acts only when the licensing call returns true; otherwise the tree and
            // the remembered flag stay as they are.
            if (ID == "idConfiguration")
            {
                bool bLiteFlagOn = false;

                if (true == Licensing.IsLiteFlagOn(ref bLiteFlagOn))
                {
                    if (bLiteFlagOn == true)
                    {
                        //
                        // Lite edition
                        //
                        GFILog.LogInfo("idConfiguration: Lite flag on - rebuilding pagepartstree");

                        //
                        // Rebuild tree to leave out the items not available in Lite editions
                        //                                                     
                        LastSelectLiteFlagOn = true;
                        // Rebuilding on every Lite selection means a cleared part and the current
                        // tree always match the edition.
                        BuildPagePartsTree();

                    }
                    else
                    {
                        // Rebuilds once when moving from Lite to full so the removed items return;
                        // on later full selections the tree is kept.
                        if (LastSelectLiteFlagOn == true)
                        {
                            //
                            // Previously in Lite Edition, now in Full Edition:
                            //  rebuild the tree with all items
                            //
                            BuildPagePartsTree();
                        }

                        LastSelectLiteFlagOn = false;
                    }
                }
            }
        }


        /// <summary>
        /// Catches links in the notice page that contain the marker, cancels them inside the
        /// browser and opens the configured address with the shell instead.
        /// </summary>
        private void webBrowserLiteEdition_Navigating(object sender, WebBrowserNavigatingEventArgs e)
        {
            if (e.Url.ToString().Contains("LINKID_InformationAboutFullVersion"))
            {
                e.Cancel = true;
                //
                // Retrieve the full edition information URL
                //
                CRMIMODULELib.InternalConfig configIW = new CRMIMODULELib.InternalConfigClass();
                String  url = "";

                // The address comes from the LearnAboutFullEditionLink update option, not from the
                // clicked link.
                configIW.GetUpdateOption("LearnAboutFullEditionLink", out url);
                System.Diagnostics.Process.Start( url);

            }
        }


        #endregion
    }
}
