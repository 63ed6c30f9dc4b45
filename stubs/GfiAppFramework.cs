// Plain stand-in for the console host's framework (GfiAppFramework): the page attribute, the page
// and composite page base classes, the Framework calls the page makes, the edition lookup, and a
// plain host window. It is not the host program; it only lets the page run.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using GFILoggingUtils;

namespace GfiAppFramework
{
    [AttributeUsage(AttributeTargets.Class)]
    public class PageAttribute : Attribute
    {
    }

    public class PageControl : UserControl
    {
        protected bool isActive;

        public string ID { get; set; }

        public virtual void OnSelect()
        {
        }

        public virtual void OnLeave()
        {
        }

        public virtual object OnRequest(string senderId, string method, params object[] list)
        {
            return null;
        }
    }

    /// <summary>
    /// A page with a navigation area on the left, a splitter, and the active page part on the right.
    /// </summary>
    public class CompositePageControl : PageControl
    {
        protected Panel navigationControl = new Panel();
        protected Panel panelPlaceHolder = new Panel();
        protected Splitter splitter = new Splitter();
        protected Panel panelPageContent = new Panel();
        private PageControl activePagePart;

        public CompositePageControl()
        {
            navigationControl.Dock = DockStyle.Left;
            navigationControl.Controls.Add(panelPlaceHolder);
            panelPageContent.Dock = DockStyle.Fill;
            Controls.Add(panelPageContent);
            Controls.Add(splitter);
            Controls.Add(navigationControl);
        }

        public int SplitterPosition
        {
            get { return navigationControl.Width; }
            set { navigationControl.Width = value; }
        }

        public virtual void SelectPagePart(string id)
        {
        }

        public PageControl ActivePagePart
        {
            get { return activePagePart; }
            set
            {
                if (value == activePagePart)
                    return;
                if (null != activePagePart)
                    panelPageContent.Controls.Remove(activePagePart);
                activePagePart = value;
                if (null != value)
                {
                    value.Dock = DockStyle.Fill;
                    panelPageContent.Controls.Add(value);
                    value.BringToFront();
                }
            }
        }
    }

    public static class Framework
    {
        internal static HostWindow Host;

        public static PageControl GetPagePart(string id)
        {
            return null == Host ? null : Host.GetPagePart(id);
        }

        public static object SendRequest(string senderId, string targetId, string method, bool select, params object[] list)
        {
            GFILog.LogInfo("request from {0} to {1}: {2} (select {3}) {4}", senderId, targetId, method, select, string.Join(" ", list));
            return null == Host ? null : Host.Request(senderId, targetId, method, select, list);
        }

        public static void SetStatusBar(string text, int image, bool busy)
        {
            if (null != Host)
                Host.StatusText = text;
        }
    }

    /// <summary>
    /// Stand-in for the licence lookup. It answers as for an unpaid install: the lookup succeeds and
    /// the lite flag is on. Only a test's own call sets FullEdition.
    /// </summary>
    public static class Licensing
    {
        internal static bool FullEdition;

        public static bool IsLiteFlagOn(ref bool liteFlagOn)
        {
            liteFlagOn = !FullEdition;
            return true;
        }
    }

    /// <summary>
    /// A plain host window: the pages it was handed, one shown at a time, a button for each, and a status bar.
    /// </summary>
    public class HostWindow : Form
    {
        private readonly List<PageControl> pages;
        private readonly Dictionary<string, PageControl> parts = new Dictionary<string, PageControl>();
        private readonly ToolStripStatusLabel status = new ToolStripStatusLabel();
        private PageControl currentPage;

        public HostWindow(params PageControl[] pages)
        {
            Framework.Host = this;
            this.pages = new List<PageControl>(pages);
            Text = "Console";
            Size = new Size(900, 600);
            ToolStrip pageBar = new ToolStrip();
            foreach (PageControl page in pages)
            {
                PageControl target = page;
                page.Dock = DockStyle.Fill;
                Controls.Add(page);
                pageBar.Items.Add(page.ID, null, delegate { ShowPage(target); });
            }
            StatusStrip statusBar = new StatusStrip();
            statusBar.Items.Add(status);
            Controls.Add(pageBar);
            Controls.Add(statusBar);
        }

        /// <summary>
        /// The part held for an id: a plain placeholder showing the id, made the first time it is asked for.
        /// </summary>
        internal PageControl GetPagePart(string id)
        {
            PageControl part;
            if (!parts.TryGetValue(id, out part))
            {
                part = new PageControl();
                part.ID = id;
                part.Name = id;
                Label label = new Label();
                label.Text = id;
                label.Dock = DockStyle.Fill;
                label.TextAlign = ContentAlignment.MiddleCenter;
                part.Controls.Add(label);
                parts.Add(id, part);
            }
            return part;
        }

        public PageControl CurrentPage
        {
            get { return currentPage; }
        }

        public string StatusText
        {
            get { return status.Text; }
            set { status.Text = value; }
        }

        /// <summary>
        /// Every page was created, and so loaded, with the window; the first one is shown.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            foreach (PageControl page in pages)
                page.Visible = false;
            if (pages.Count > 0)
                ShowPage(pages[0]);
        }

        public void ShowPage(PageControl page)
        {
            if (page == currentPage)
                return;
            if (null != currentPage)
            {
                currentPage.OnLeave();
                currentPage.Visible = false;
            }
            currentPage = page;
            page.Visible = true;
            page.OnSelect();
        }

        /// <summary>
        /// Hands the request to the page held under targetId. With select, shows that page or, for a
        /// part's id, the page whose tree holds the part, with the part selected.
        /// </summary>
        internal object Request(string senderId, string targetId, string method, bool select, object[] list)
        {
            PageControl target = pages.Find(delegate (PageControl page) { return page.ID == targetId; });
            if (select && null != target)
                ShowPage(target);
            else if (select)
            {
                CompositePageControl owner = pages.Find(delegate (PageControl page) { return HoldsPart(page, targetId); }) as CompositePageControl;
                if (null != owner)
                {
                    ShowPage(owner);
                    owner.SelectPagePart(targetId);
                }
            }
            return null == target ? null : target.OnRequest(senderId, method, list);
        }

        private static bool HoldsPart(Control control, string id)
        {
            TreeView tree = control as TreeView;
            if (null != tree && tree.Nodes.Find(id, true).Length > 0)
                return true;
            foreach (Control child in control.Controls)
                if (HoldsPart(child, id))
                    return true;
            return false;
        }
    }
}

namespace GfiAppFramework.UI
{
    /// <summary>
    /// A panel with a caption.
    /// </summary>
    public class NavigationPanel : Panel
    {
        private readonly Label caption = new Label();

        public NavigationPanel()
        {
            caption.Dock = DockStyle.Top;
            caption.Font = new Font(Font, FontStyle.Bold);
            Controls.Add(caption);
        }

        public string Title
        {
            get { return caption.Text; }
            set { caption.Text = value; }
        }
    }
}
