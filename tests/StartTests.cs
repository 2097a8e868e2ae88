/*
 * Checks the main form's state right after it starts and after sign-in, using Agent helpers that
 * read and set named controls and fields on the form and call its named methods. Every test calls
 * Agent.NewWorld before it makes a form, and the using block disposes the form. Signing in with
 * SignIn's defaults should set IsLogin and enable sync and both direction radio buttons, while a
 * wrong password leaves them off. Each direction radio button enables its own set of check boxes.
 */
using System;
using System.Windows.Forms;
using Xunit;

namespace GoogleGMailAgent.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartShowsTheWindowWithItsIconsAndOpensFriendsDat()
        {
            Agent.NewWorld();
            using (var form = Agent.Start())
            {
                Assert.True(form.Visible);
                Assert.NotNull(Agent.Get<NotifyIcon>(form, "notifyIconMain").Icon);
                // Sync starts disabled; only a successful sign-in turns it on, as the next test
                // checks.
                Assert.False(Agent.Get<Button>(form, "btnSync").Enabled);
                // The database is open: the root bookmark is looked up in it, and is not there yet.
                Assert.Equal(-1, Agent.Call(form, "FriendsBookmarkExists", "Google Contacts", 0));
            }
        }

        [Fact]
        public void SignInWithTheRightPasswordEnablesSync()
        {
            Agent.NewWorld();
            using (var form = Agent.SignIn())
            {
                Assert.True(Agent.Get<bool>(form, "IsLogin"));
                Assert.True(Agent.Get<Button>(form, "btnSync").Enabled);
                Assert.True(Agent.Get<RadioButton>(form, "rdBtnGmailToFriends").Enabled);
                Assert.True(Agent.Get<RadioButton>(form, "rdBtnFriendsToGmail").Enabled);
            }
        }

        [Fact]
        public void SignInWithAWrongPasswordLeavesSyncDisabled()
        {
            Agent.NewWorld();
            // Same account, but a password other than the one SignIn uses when called with no
            // arguments.
            using (var form = Agent.SignIn(Agent.Account, "wrong"))
            {
                Assert.False(Agent.Get<bool>(form, "IsLogin"));
                Assert.False(Agent.Get<Button>(form, "btnSync").Enabled);
                Assert.False(Agent.Get<RadioButton>(form, "rdBtnGmailToFriends").Enabled);
            }
        }

        [Fact]
        public void EachDirectionEnablesItsOwnCheckBoxes()
        {
            Agent.NewWorld();
            using (var form = Agent.SignIn())
            {
                // Setting Checked runs the form's own change handling, so the check boxes' Enabled
                // follows the chosen direction and delete-up stays off.
                Agent.Get<RadioButton>(form, "rdBtnGmailToFriends").Checked = true;
                Assert.True(Agent.Get<CheckBox>(form, "chkBoxSyncDeleteDown").Enabled);
                Assert.True(Agent.Get<CheckBox>(form, "chkBoxSyncPhotoDown").Enabled);
                Assert.False(Agent.Get<CheckBox>(form, "chkBoxSyncDeleteUp").Enabled);

                // Switching direction turns photo-down off and both up boxes on.
                Agent.Get<RadioButton>(form, "rdBtnFriendsToGmail").Checked = true;
                Assert.False(Agent.Get<CheckBox>(form, "chkBoxSyncPhotoDown").Enabled);
                Assert.True(Agent.Get<CheckBox>(form, "chkBoxSyncDeleteUp").Enabled);
                Assert.True(Agent.Get<CheckBox>(form, "chkBoxSyncPhotoUp").Enabled);
            }
        }
    }
}
