/*
 * Tests the upload from Friends.dat rows to the Gmail side that Agent keeps, which the tests read
 * back as XML through Agent.Gmail using the Atom, gd and gContact names. Each test calls NewWorld,
 * writes bookmarks and FriendsList rows with Book, and signs in. It then runs Agent.Upload,
 * optionally passing the names of check boxes to tick, and checks both the log lines it returns
 * and the contacts, groups and photos in the feed. The lookup helpers use Single, so a missing or
 * duplicated title fails the test.
 */
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Xunit;

namespace GoogleGMailAgent.Tests
{
    /// <summary>飞翔通讯录 → Gmail, from rows written into Friends.dat by hand.</summary>
    public class UploadTests
    {
        /// <summary>The root bookmark, a bookmark 武林 under it, and rows that the upload's join finds.</summary>
        private static void Book(params string[] names)
        {
            // The root bookmark is inserted first and takes id 1, which is the parent given to 武林.
            // That makes 武林 id 2, the id the tests link friends to and query.
            Agent.Sql("INSERT INTO Bookmarks (bBookmarkName, bBookmarkParent, bBookmarkGoogleID) VALUES ('Google Contacts', 0, 'Google Contacts')");
            Agent.Sql("INSERT INTO Bookmarks (bBookmarkName, bBookmarkParent, bBookmarkUpdateDateTime) VALUES ('武林', 1, '2026-12-14 10:00:00')");
            foreach (string name in names)
            {
                // @p0 is bound to the name. Every row gets the same phone, job and update time,
                // and the tests move uUpdateTime earlier or later than this value to decide
                // whether Gmail is updated.
                Agent.Sql("INSERT INTO FriendsList (uName, uSex, uGroupRootID, uGroupSubID, uRecordStatus, uPicExt, uUpdateTime, uMobilePhone, uJob) " +
                    "VALUES (@p0, 2, 0, 1, 1, '*', '2026-12-14 10:00:00', '13900000000', '华山派')", name);
            }
        }

        private static XElement GmailContact(string title)
        {
            // Single throws unless exactly one contact has this title, so an upload that
            // duplicates a contact fails here.
            return Agent.Gmail("contacts").Elements().Single(e => (string)e.Element(Agent.Atom + "title") == title);
        }

        private static string GmailGroupId(string title)
        {
            // Returns the group's Atom id, the value that a contact's groupMembershipInfo href
            // carries.
            return (string)Agent.Gmail("groups").Elements().Single(e => (string)e.Element(Agent.Atom + "title") == title).Element(Agent.Atom + "id");
        }

        private static string[] GroupsOf(XElement contact)
        {
            return contact.Elements(Agent.GContact + "groupMembershipInfo").Select(m => (string)m.Attribute("href")).ToArray();
        }

        [Fact]
        public void UploadMakesGroupsAndContactsForTheAccountTypedIntoTheWindow()
        {
            Agent.NewWorld();
            Book("令狐冲");
            // Links friend 1 to bookmark 2 (武林), so the contact should join that group and not the
            // default one.
            Agent.Sql("INSERT INTO BookmarkFriLst (bBookmarkID, bFriendsID) VALUES (2, 1)");
            using (var form = Agent.SignIn())
            {
                var log = Agent.Upload(form);
                Assert.Contains("  新建 分组 武林 成功。", log);
                Assert.Contains("更新 0 个，新增 1 个。", log);
            }
            XElement contact = GmailContact("令狐冲");
            Assert.Equal("13900000000", (string)contact.Element(Agent.Gd + "phoneNumber"));
            Assert.Equal("华山派", (string)contact.Element(Agent.Gd + "organization").Element(Agent.Gd + "orgName"));
            Assert.Equal(new[] { GmailGroupId("武林") }, GroupsOf(contact));
            // The Google IDs stored in the book are the last path segment of the Gmail ids, so the
            // rows now point at what the upload created.
            Assert.EndsWith("/" + Agent.Sql("SELECT bBookmarkGoogleID FROM Bookmarks WHERE bBookmarkID = 2").Rows[0][0], GmailGroupId("武林"));
            Assert.EndsWith("/" + Agent.Sql("SELECT uGoogleContactID FROM FriendsList").Rows[0][0], (string)contact.Element(Agent.Atom + "id"));
        }

        [Fact]
        public void ARowWithoutBookmarksJoinsTheDefaultGroup()
        {
            Agent.NewWorld();
            // No BookmarkFriLst row is written, so the friend has no bookmark and goes to the
            // 飞翔通讯录 group.
            Book("任盈盈");
            using (var form = Agent.SignIn())
            {
                Agent.Upload(form);
            }
            Assert.Equal(new[] { GmailGroupId("飞翔通讯录") }, GroupsOf(GmailContact("任盈盈")));
        }

        [Fact]
        public void GmailIsUpdatedOnlyWhenTheRowIsNewer()
        {
            Agent.NewWorld();
            Book("令狐冲");
            using (var form = Agent.SignIn())
            {
                // The runs go to the signed-in account, whatever the account box holds later.
                Agent.Get<TextBox>(form, "txtBxUsername").Text = "";
                Agent.Upload(form);
                // The second run finds the row no newer than Gmail's copy, so it only logs a
                // check.
                Assert.Contains("检查 令狐冲 ，不需要更新。", Agent.Upload(form));

                // The row is renamed but dated 2000, older than Gmail's copy, so nothing is sent
                // and Gmail keeps the old title.
                Agent.Sql("UPDATE FriendsList SET uName = '令狐大侠', uUpdateTime = '2000-01-01 00:00:00'");
                Assert.Contains("更新 0 个，新增 0 个。", Agent.Upload(form));
                Assert.NotNull(GmailContact("令狐冲"));

                // Dated 2100 the row is newer, so the existing contact is updated in place and
                // takes the new name.
                Agent.Sql("UPDATE FriendsList SET uUpdateTime = '2100-01-01 00:00:00'");
                Assert.Contains("更新 1 个，新增 0 个。", Agent.Upload(form));
            }
            Assert.Equal("13900000000", (string)GmailContact("令狐大侠").Element(Agent.Gd + "phoneNumber"));
        }

        [Fact]
        public void DeleteUpDeletesGmailContactsAndGroupsThatTheBookDoesNotHold()
        {
            // Gmail starts with 东方不败, whom no row holds, so ticking delete-up must remove that
            // contact.
            Agent.NewWorld(Agent.Contact("东方不败"));
            Book("令狐冲");
            using (var form = Agent.SignIn())
            {
                var log = Agent.Upload(form, "chkBoxSyncDeleteUp");
                Assert.Contains("从 Gmail 成功删除不一致联系人 东方不败(5) ！", log);
                Assert.Contains("更新 0 个，新增 1 个，删除 1 个。", log);
            }
            Assert.Equal(new[] { "令狐冲" }, Agent.Gmail("contacts").Elements().Select(e => (string)e.Element(Agent.Atom + "title")));
            // Only the group the book uses and the default group remain, in this order.
            Assert.Equal(new[] { "武林", "飞翔通讯录" }, Agent.Gmail("groups").Elements().Select(e => (string)e.Element(Agent.Atom + "title")));
        }

        [Fact]
        public void PhotoUpUploadsPicturesAndWithDeleteUpRemovesGmailOnes()
        {
            byte[] photo = { 0xFF, 0xD8, 0xFF, 0xE0, 4, 5, 6 };
            Agent.NewWorld();
            Book("令狐冲");
            // The bytes stored as uPicture must come back unchanged, base64-decoded from the photo
            // feed.
            Agent.Sql("UPDATE FriendsList SET uPicture = @p0, uPicExt = 'jpg'", photo);
            using (var form = Agent.SignIn())
            {
                Assert.Contains("  更新图片成功。", Agent.Upload(form, "chkBoxSyncPhotoUp"));
                Assert.Equal(photo, System.Convert.FromBase64String(Agent.Gmail("photos").Elements().Single().Value));

                // The picture is cleared and the row dated later, so uploading with photo-up and
                // delete-up removes the Gmail photo.
                Agent.Sql("UPDATE FriendsList SET uPicture = NULL, uPicExt = '*', uUpdateTime = '2100-01-01 00:00:00'");
                Assert.Contains("  删除图片成功。", Agent.Upload(form, "chkBoxSyncPhotoUp", "chkBoxSyncDeleteUp"));
            }
            Assert.Empty(Agent.Gmail("photos").Elements());
        }
    }
}
