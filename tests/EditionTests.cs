/*
 * Tests how the pages follow the edition. The licensing lookup reports lite unless a test sets
 * Licensing.FullEdition. In lite, the remediation page hides its navigation and splitter, shows a
 * notice in a web browser, and the configuration tree lacks the full-edition parts. Showing a page
 * again after the flag is set is enough for it to rebuild.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CRMIMODULELib;
using GfiAppFramework;
using Xunit;

namespace cproxy.Tests
{
    public class EditionTests : Pages
    {
        /// <summary>
        /// Node ids added to the configuration tree only in the full edition. The lite test asserts
        /// that none of them is present, and the full test asserts that all of them are.
        /// </summary>
        private static readonly string[] FullEditionParts = { "idAutoUninstallValidation", "idRemediationMsUpdates", "idRemediationDeployment", "PatchAutodownloadUI" };

        /// <summary>
        /// Searches the first tree's nodes by node name at every depth.
        /// </summary>
        private static bool Holds(CompositeProxy page, string id)
        {
            return Tree(page, 1).Nodes.Find(id, true).Length > 0;
        }

        [Fact]
        public void LiteEditionShowsTheNoticeInsteadOfRemediationAndLeavesPartsOutOfConfiguration()
        {
            Assert.Same(remediate, host.CurrentPage);
            // The tree's container is checked, since hiding it hides the tree along with it.
            Assert.False(Tree(remediate, 1).Parent.Visible);
            Assert.False(remediate.Controls.OfType<Splitter>().Single().Visible);
            Assert.Null(remediate.ActivePagePart);
            Assert.True(Find<WebBrowser>(remediate, "webBrowserLiteEdition").Visible);

            // The notice's link opens the address from the update options, and the browser stays on the notice.
            File.WriteAllText(StoreSnapshot.FilePath, "UpdateOptions/LearnAboutFullEditionLink=/bin/true\n");
            // The event carries a file URL ending in the notice's link id. The protected
            // OnNavigating is called through reflection, as the browser would call it when the
            // link is followed.
            WebBrowserNavigatingEventArgs link = new WebBrowserNavigatingEventArgs(new Uri("file:///Data/Templates/LINKID_InformationAboutFullVersion"), "");
            typeof(WebBrowser).GetMethod("OnNavigating", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Find<WebBrowser>(remediate, "webBrowserLiteEdition"), new object[] { link });
            Assert.True(link.Cancel);

            host.ShowPage(configuration);
            Assert.True(Holds(configuration, "idAppsInventory"));
            Assert.DoesNotContain(FullEditionParts, id => Holds(configuration, id));
        }

        /// <summary>
        /// Configuration is shown once in lite and shown again after the switch, so its tree must
        /// be rebuilt on showing rather than kept from the first build.
        /// </summary>
        [Fact]
        public void FullEditionShowsRemediationAndRebuildsConfiguration()
        {
            host.ShowPage(configuration);
            Licensing.FullEdition = true;
            host.ShowPage(remediate);

            Assert.True(Tree(remediate, 1).Parent.Visible);
            Assert.True(remediate.Controls.OfType<Splitter>().Single().Visible);
            // In the full edition, remediation makes deploypatchesui its active part.
            Assert.Equal("deploypatchesui", remediate.ActivePagePart.ID);
            Assert.False(Find<WebBrowser>(remediate, "webBrowserLiteEdition").Visible);

            host.ShowPage(configuration);
            Assert.All(FullEditionParts, id => Assert.True(Holds(configuration, id)));
        }
    }
}
