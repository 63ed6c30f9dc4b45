/*
 * Tests the credentials panel on the tools page. Each test drives the panel's controls directly,
 * then reads back what reached the option and password store and how many credential-change
 * requests the scanner counted. xUnit creates a new instance of the class for every test, so the
 * constructor's node choice and control lookups run again before each one. Tests that read a
 * password entry first set the Password option to "scanner" and then read the entry under that
 * same key.
 */
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CRMIMODULELib;
using GfiAppFramework;
using Xunit;

namespace cproxy.Tests
{
    public class CredentialsTests : Pages
    {
        /// <summary>
        /// Controls of the credentials panel, found by control name on the tools page. The combo
        /// box's selected index is the logon type that ends up in the password store.
        /// </summary>
        private readonly ComboBox logonType;
        private readonly TextBox user, password, keyFile;
        private readonly CheckBox saveCredentials, useComputerProfiles;

        public CredentialsTests()
        {
            // A node in the first tree is chosen before the lookups, so every test starts with a
            // part active on the tools page.
            Choose(tools, 1, "DNSLookUpUI");
            logonType = Find<ComboBox>(tools, "cbUsing");
            user = Find<TextBox>(tools, "edUsername");
            password = Find<TextBox>(tools, "edPassword");
            keyFile = Find<TextBox>(tools, "edKeyFile");
            saveCredentials = Find<CheckBox>(tools, "ckSaveCredentials");
            useComputerProfiles = Find<CheckBox>(tools, "ckUseComputerProfiles");
        }

        /// <summary>
        /// Index 1 (alternative credentials) enables the user box, the password box and the save
        /// box, and index 2 (a null session) disables all three. Both changes are written to the
        /// store as LogonType.
        /// </summary>
        [Fact]
        public void LogonTypeIsStoredAndEnablesTheFieldsForAlternativeCredentialsOnly()
        {
            // Only growth of the request count is checked, so the test passes whether the index
            // change raises one request or more.
            int requests = scanner.ChangeCredentials;
            logonType.SelectedIndex = 1;

            Assert.Equal(1, PasswordStore().LogonType);
            Assert.True(user.Enabled && password.Enabled && saveCredentials.Enabled);
            Assert.True(password.Visible);
            Assert.True(scanner.ChangeCredentials > requests);

            logonType.SelectedIndex = 2;

            Assert.Equal(2, PasswordStore().LogonType);
            Assert.False(user.Enabled || password.Enabled || saveCredentials.Enabled);
        }

        /// <summary>
        /// With logon type 3 the password box gives way to the key file box and its browse button,
        /// and the password label reads "Key file:". The password entry then holds the key file
        /// text, not the "secret" typed earlier.
        /// </summary>
        [Fact]
        public void APrivateKeyFileShowsTheKeyFileBoxAndItsTextReplacesThePassword()
        {
            SetOption("Password", "scanner");
            logonType.SelectedIndex = 1;
            // Both boxes are filled while the index is 1, so the last assertion shows that
            // switching to index 3 is what rewrites the entry.
            keyFile.Text = "/home/admin/id_rsa";
            password.Text = "secret";

            logonType.SelectedIndex = 3;

            Assert.True(keyFile.Visible && Find<Button>(tools, "btnBrowseKeyFile").Visible);
            Assert.False(password.Visible);
            Assert.Equal("Key file:", Find<Label>(tools, "lbPassword").Text);
            Assert.True(user.Enabled && saveCredentials.Enabled);
            Assert.Equal("/home/admin/id_rsa", PasswordEntry("scanner"));
        }

        /// <summary>
        /// Under index 1, setting the user text stores the User option and setting the password
        /// text stores the entry. Each edit raises exactly one request, which makes requests + 2.
        /// </summary>
        [Fact]
        public void TypedUserAndPasswordAreSavedAndReported()
        {
            SetOption("Password", "scanner");
            logonType.SelectedIndex = 1;
            int requests = scanner.ChangeCredentials;

            user.Text = "admin";
            password.Text = "secret";

            Assert.Equal("admin", Option("User"));
            Assert.Equal("secret", PasswordEntry("scanner"));
            Assert.Equal(requests + 2, scanner.ChangeCredentials);
        }

        /// <summary>
        /// Answers the next file dialog from a WinForms timer, because PerformClick on browse does
        /// not return until the dialog closes; the tick runs inside the dialog's message loop about
        /// 200 ms later. The timer stops first, so it fires only once. The last open form is taken
        /// as the dialog. With a name, the test types it and clicks Open; with null, it clicks
        /// Cancel.
        /// </summary>
        private static void AnswerFileDialog(string fileName)
        {
            Timer timer = new Timer { Interval = 200 };
            timer.Tick += delegate
            {
                timer.Stop();
                Form dialog = Application.OpenForms[Application.OpenForms.Count - 1];
                if (null != fileName)
                    dialog.Controls.OfType<ComboBox>().First(box => box.GetType() == typeof(ComboBox) && box.DropDownStyle == ComboBoxStyle.DropDown).Text = fileName;
                dialog.Controls.OfType<Button>().First(button => button.Text == (null == fileName ? "Cancel" : "Open")).PerformClick();
            };
            timer.Start();
        }

        /// <summary>
        /// Choosing a file through browse fills the key file box and the password entry. A
        /// cancelled dialog leaves the box as it was. The test assembly's own path serves as a file
        /// that is sure to exist.
        /// </summary>
        [Fact]
        public void BrowseFillsTheKeyFileBoxAndACancelledDialogLeavesIt()
        {
            SetOption("Password", "scanner");
            logonType.SelectedIndex = 3;
            Button browse = Find<Button>(tools, "btnBrowseKeyFile");

            // The answer is set up before the click, since the click blocks until the dialog is
            // closed.
            AnswerFileDialog(typeof(Pages).Assembly.Location);
            browse.PerformClick();
            Assert.Equal(typeof(Pages).Assembly.Location, keyFile.Text);
            Assert.Equal(keyFile.Text, PasswordEntry("scanner"));

            AnswerFileDialog(null);
            browse.PerformClick();
            Assert.Equal(typeof(Pages).Assembly.Location, keyFile.Text);
        }

        /// <summary>
        /// SaveCredentials stores the check box as "1" or "0". UIScanUseGlbCredentials stores the
        /// opposite of the computer-profiles box, so unchecking that box gives "1". Each of the two
        /// changes counts one request.
        /// </summary>
        [Fact]
        public void CheckBoxesStoreSaveCredentialsAndTheInvertedComputerProfilesFlag()
        {
            logonType.SelectedIndex = 1;
            int requests = scanner.ChangeCredentials;

            saveCredentials.Checked = true;
            useComputerProfiles.Checked = false;

            Assert.Equal("1", Option("SaveCredentials"));
            Assert.Equal("1", Option("UIScanUseGlbCredentials"));
            Assert.Equal(requests + 2, scanner.ChangeCredentials);

            useComputerProfiles.Checked = true;
            saveCredentials.Checked = false;

            Assert.Equal("0", Option("UIScanUseGlbCredentials"));
            Assert.Equal("0", Option("SaveCredentials"));
        }

        [Fact]
        public void UpdateCredentialsRequestReloadsThePanelFromTheStore()
        {
            SetOption("User", "operator");
            PasswordStorageConfig passwords = PasswordStore();
            passwords.LogonType = 1;
            passwords.SaveUpdates(StoreId);

            // The request goes through the framework with select false, so the host only calls the
            // tools page's OnRequest and stays on the current page. The request answers null.
            Assert.Null(Framework.SendRequest("idScanner", "idTools", "UpdateCredentials", false));

            Assert.Equal(1, logonType.SelectedIndex);
            Assert.Equal("operator", user.Text);
            Assert.True(user.Enabled);
        }

        /// <summary>
        /// Values entered under index 3 must survive both a reload of the running page and a second
        /// page built from nothing in its own window.
        /// </summary>
        [Fact]
        public void AReloadAndARestartKeepEachValue()
        {
            SetOption("Password", "scanner");
            logonType.SelectedIndex = 3;
            user.Text = "admin";
            keyFile.Text = "/home/admin/id_rsa";
            saveCredentials.Checked = true;
            useComputerProfiles.Checked = false;

            tools.OnRequest("idScanner", "UpdateCredentials");
            // The second page is built fresh under the same id, so the values it shows must come
            // from the store and not from the first page's controls.
            CompositeProxy restarted = new CompositeProxy { ID = "idTools" };
            // The using block disposes the second window once the checks are done.
            using (HostWindow again = Open(restarted))
            {
                // Choosing the new page's first node gives it an active part, as the constructor
                // does for the tools page, before any visibility is checked.
                Tree(restarted, 1).SelectedNode = Tree(restarted, 1).Nodes[0];
                Assert.True(Find<TextBox>(restarted, "edKeyFile").Visible && Find<Button>(restarted, "btnBrowseKeyFile").Visible);
                Assert.False(Find<TextBox>(restarted, "edPassword").Visible);
                foreach (CompositeProxy page in new[] { tools, restarted })
                {
                    Assert.Equal(3, Find<ComboBox>(page, "cbUsing").SelectedIndex);
                    Assert.Equal("admin", Find<TextBox>(page, "edUsername").Text);
                    Assert.Equal("/home/admin/id_rsa", Find<TextBox>(page, "edKeyFile").Text);
                    Assert.True(Find<CheckBox>(page, "ckSaveCredentials").Checked);
                    Assert.False(Find<CheckBox>(page, "ckUseComputerProfiles").Checked);
                }
            }
            Assert.Equal("/home/admin/id_rsa", PasswordEntry("scanner"));
        }

        /// <summary>
        /// The link click is raised by calling LinkLabel's protected OnLinkClicked through
        /// reflection, which is what a user click does. DoEvents then runs any messages the handler
        /// posted. The configuration page must become current, with ComputerProfilesUI both active
        /// and selected in its first tree.
        /// </summary>
        [Fact]
        public void EditComputerProfilesOpensThatPartOnTheConfigurationPage()
        {
            LinkLabel link = Find<LinkLabel>(tools, "lbEditComputerProfiles");
            typeof(LinkLabel).GetMethod("OnLinkClicked", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(link, new object[] { new LinkLabelLinkClickedEventArgs(link.Links[0]) });
            Application.DoEvents();

            Assert.Same(configuration, host.CurrentPage);
            Assert.Equal("ComputerProfilesUI", configuration.ActivePagePart.ID);
            Assert.Equal("ComputerProfilesUI", Tree(configuration, 1).SelectedNode.Name);
        }
    }
}
