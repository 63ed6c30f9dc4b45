/*
 * Test base that opens a shown host window with four composite pages and a scanner page that
 * counts ChangeCredentials requests, after deleting the store snapshot file. Helpers read and
 * write options and password entries through the config objects and select tree nodes on a page.
 * Dispose closes the window and resets the static full-edition flag, and test parallelization is
 * turned off for the assembly.
 */
using System;
using System.IO;
using System.Windows.Forms;
using CRMIMODULELib;
using gfiappframeworkex;
using GfiAppFramework;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace cproxy.Tests
{
    /// <summary>
    /// The four pages in a shown host window, as the example joins them, over an empty store, with a
    /// page of the tests' own under idSecurityScanner that counts the ChangeCredentials requests.
    /// </summary>
    public abstract class Pages : IDisposable
    {
        protected class ScannerPage : PageControl
        {
            public int ChangeCredentials;

            /// <summary>
            /// Answers every request with null and only counts the exact, case-sensitive method
            /// name ChangeCredentials.
            /// </summary>
            public override object OnRequest(string senderId, string method, params object[] list)
            {
                if (method == "ChangeCredentials")
                    ChangeCredentials++;
                return null;
            }
        }

        protected readonly CompositeProxy remediate, configuration, tools, general;
        protected readonly ScannerPage scanner = new ScannerPage { ID = "idSecurityScanner" };
        protected readonly HostWindow host;

        protected Pages()
        {
            // Runs before the pages are built so each test starts with no saved snapshot;
            // File.Delete does nothing when the file is absent.
            File.Delete(StoreSnapshot.FilePath);
            remediate = new CompositeProxy { ID = "idRemediate" };
            configuration = new CompositeProxy { ID = "idConfiguration" };
            tools = new CompositeProxy { ID = "idTools" };
            general = new CompositeProxy { ID = "idGeneral" };
            host = Open(remediate, configuration, tools, general, scanner);
        }

        protected HostWindow Open(params PageControl[] pages)
        {
            HostWindow window = new HostWindow(pages);
            window.Show();
            // Pumps pending messages so the newly shown window finishes its own handling before a
            // test touches its controls.
            Application.DoEvents();
            return window;
        }

        public void Dispose()
        {
            host.Dispose();
            // Licensing.FullEdition is static, so it is cleared here to stop one test's edition
            // leaking into the next.
            Licensing.FullEdition = false;
        }

        protected const string StoreId = "7C5B7940-3BC4-4888-A8E4-F948A163BD20";

        protected static string Option(string name)
        {
            OptionConfig options = new OptionConfigClass();
            // Each call opens and closes its own snapshot connection, so a value written by
            // SetOption is read back over a fresh one.
            options.ConnectToSnapshot("");
            string value;
            options.GetString(name, out value);
            options.DisconnectSnapshot();
            return value;
        }

        protected static void SetOption(string name, string value)
        {
            OptionConfig options = new OptionConfigClass();
            options.ConnectToSnapshot("");
            options.SetString(name, value);
            options.DisconnectSnapshot();
        }

        protected static PasswordStorageConfig PasswordStore()
        {
            PasswordStorageConfig passwords = new PasswordStorageConfigClass();
            // Returned still connected to StoreId for the caller to use.
            passwords.Connect(StoreId);
            return passwords;
        }

        protected static string PasswordEntry(string key)
        {
            string value;
            PasswordStore().Get(key, out value);
            return value;
        }

        protected static T Find<T>(Control page, string name) where T : Control
        {
            // Searches all nested controls and takes the first match; it throws
            // IndexOutOfRangeException when no control has the name, and InvalidCastException when
            // the match is not a T.
            return (T)page.Controls.Find(name, true)[0];
        }

        protected static TreeNavigationPanelEx Tree(Control page, int number)
        {
            // For example, number 2 looks up treeNavigationPanelEx2.
            return Find<TreeNavigationPanelEx>(page, "treeNavigationPanelEx" + number);
        }

        protected void Choose(CompositeProxy page, int tree, string id)
        {
            // The page is shown first; the node search is recursive and takes the first match, and
            // DoEvents lets the selection handlers run before the test continues.
            host.ShowPage(page);
            Tree(page, tree).SelectedNode = Tree(page, tree).Nodes.Find(id, true)[0];
            Application.DoEvents();
        }
    }
}
