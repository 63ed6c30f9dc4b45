/*
 * Tests navigation across the four pages. It covers trees titled and filled from the string table,
 * the credentials panel shown only for scanning parts, selection and bold moving between a page's
 * trees, and SelectPagePart finding the tree that holds an id. It also covers what a page does
 * when the host enters or leaves it. Trees are numbered from 1 within each page.
 */
using System.Windows.Forms;
using CRMIMODULELib;
using GfiAppFramework;
using Xunit;

namespace cproxy.Tests
{
    public class NavigationTests : Pages
    {
        [Fact]
        public void EachPageBuildsItsTreesWithTextsFromTheStringTable()
        {
            Assert.Equal(new[] { "Patch management", "Application management", "Remote remediation" },
                new[] { Tree(remediate, 1).Title, Tree(remediate, 2).Title, Tree(remediate, 3).Title });
            // These are counts of top-level nodes only. Configuration's first node is checked
            // further down for its three children.
            Assert.Equal(new[] { 5, 2, 1 }, new[] { Tree(remediate, 1).Nodes.Count, Tree(remediate, 2).Nodes.Count, Tree(remediate, 3).Nodes.Count });
            Assert.Equal("Remote desktop connections", Tree(remediate, 3).Nodes[0].Text);
            Assert.Equal(15, Tree(remediate, 3).Nodes[0].ImageIndex);

            Assert.Equal("Tools", Tree(tools, 1).Title);
            Assert.Equal(8, Tree(tools, 1).Nodes.Count);
            // The tools page has no control named treeNavigationPanelEx2, so it builds only one
            // tree.
            Assert.Empty(tools.Controls.Find("treeNavigationPanelEx2", true));

            Assert.Equal(new[] { 2, 4, 3 }, new[] { Tree(general, 1).Nodes.Count, Tree(general, 2).Nodes.Count, Tree(general, 3).Nodes.Count });
            Assert.Equal("Scanning profiles", Tree(configuration, 1).Nodes[0].Text);
            Assert.Equal(3, Tree(configuration, 1).Nodes[0].Nodes.Count);

            Assert.Equal("Credentials", Find<GfiAppFramework.UI.NavigationPanel>(tools, "pnlCredentials").Title);
            ComboBox logonTypes = Find<ComboBox>(tools, "cbUsing");
            // The logon type texts are in index order; the credentials tests depend on this order
            // (1 alternative credentials, 2 null session, 3 key file).
            Assert.Equal(new object[] { "Currently logged on user", "Alternative credentials", "A null session", "A private key file" },
                new object[] { logonTypes.Items[0], logonTypes.Items[1], logonTypes.Items[2], logonTypes.Items[3] });
        }

        [Fact]
        public void ChoosingANodeShowsItsPartAndTheCredentialsOnAScanningPage()
        {
            Choose(tools, 1, "TraceRouteUI");

            Assert.Equal("TraceRouteUI", tools.ActivePagePart.ID);
            Assert.True(tools.ActivePagePart.Visible);
            // The part sits two levels under the page, inside the content panel that
            // ActivePagePart adds it to.
            Assert.Same(tools, tools.ActivePagePart.Parent.Parent);
            Assert.True(Find<Control>(tools, "pnlCredentials").Visible);
        }

        [Fact]
        public void PagesThatDoNotScanHideTheCredentials()
        {
            // Schedule and home parts do not scan, so the panel stays hidden on both the
            // configuration page and the general page.
            Choose(configuration, 1, "ScheduleScanUI");
            Assert.False(Find<Control>(configuration, "pnlCredentials").Visible);

            Choose(general, 3, "idXploreHome");
            Assert.False(Find<Control>(general, "pnlCredentials").Visible);
        }

        /// <summary>
        /// A tree panel unbolds only its own nodes, so choosing in the second tree must also clear
        /// the first tree's selection and bold.
        /// </summary>
        [Fact]
        public void ANodeChosenInAnotherTreeClearsTheSelectionAndBoldOfTheFirst()
        {
            Choose(general, 1, "LNSSLicense");
            Assert.NotNull(Tree(general, 1).Nodes[1].NodeFont);

            Choose(general, 2, "idXploreKB");

            Assert.Null(Tree(general, 1).SelectedNode);
            Assert.Null(Tree(general, 1).Nodes[1].NodeFont);
            Assert.True(Tree(general, 2).Nodes[1].NodeFont.Bold);
            Assert.Equal("idXploreKB", general.ActivePagePart.ID);
        }

        [Fact]
        public void SelectPagePartFocusesTheTreeThatHoldsTheId()
        {
            Choose(general, 1, "LNSSVersion");

            general.SelectPagePart("idXploreOther");
            // DoEvents lets pending messages run, so the focus change has landed before
            // ContainsFocus is read.
            Application.DoEvents();

            Assert.True(Tree(general, 3).ContainsFocus);
            Assert.Equal("idXploreOther", Tree(general, 3).SelectedNode.Name);
            Assert.Null(Tree(general, 1).SelectedNode);
            Assert.Equal("idXploreOther", general.ActivePagePart.ID);
        }

        /// <summary>
        /// DNSLookUpUI is built by the tools page, not by general, so the current part and
        /// selection must stay as they are.
        /// </summary>
        [Fact]
        public void SelectPagePartIgnoresAnIdThePageDidNotBuild()
        {
            Choose(general, 1, "LNSSVersion");

            general.SelectPagePart("DNSLookUpUI");

            Assert.Equal("LNSSVersion", general.ActivePagePart.ID);
            Assert.Equal("LNSSVersion", Tree(general, 1).SelectedNode.Name);
        }

        /// <summary>
        /// A part that only counts OnLeave calls, to see whether leaving a page reaches its active
        /// part.
        /// </summary>
        private class RecordingPart : PageControl
        {
            public int Leaves;

            public override void OnLeave()
            {
                Leaves++;
            }
        }

        [Fact]
        public void EnteringAPageRefreshesItAndLeavingTellsTheActivePart()
        {
            RecordingPart part = new RecordingPart { ID = "DNSLookUpUI" };
            Choose(tools, 1, "DNSLookUpUI");
            // The recorder replaces the active part directly, so the host's switch to general
            // reaches it through the page's OnLeave.
            tools.ActivePagePart = part;
            host.ShowPage(general);
            Assert.Equal(1, part.Leaves);

            PasswordStorageConfig passwords = PasswordStore();
            // The logon type is saved while tools is hidden, so index 2 on return can only come
            // from the page reading the store when it is entered.
            passwords.LogonType = 2;
            passwords.SaveUpdates(StoreId);
            // A non-empty status lets the test show that entering the page resets it to "".
            host.StatusText = "busy";
            host.ShowPage(tools);
            Application.DoEvents();

            Assert.Equal("", host.StatusText);
            Assert.Equal(2, Find<ComboBox>(tools, "cbUsing").SelectedIndex);
            Assert.Same(part, tools.ActivePagePart);
            Assert.True(part.Visible);
            Assert.True(Tree(tools, 1).ContainsFocus);
        }
    }
}
