using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Xunit;

namespace GoogleGMailAgent.Tests
{
    /// <summary>Gmail → 飞翔通讯录. The stand-in's system groups have ids 1 to 4 (2 is Friends).</summary>
    public class DownloadTests
    {
        private static readonly XNamespace Gd = Agent.Gd;

        /// <summary>
        /// Placed first in each data file, this contact gets id 5. It carries one of each mapped
        /// field, and Member("2") puts it in the Friends system group.
        /// </summary>
        private static XElement ZhangSanfeng()
        {
            return Agent.Contact("张三丰",
                new XElement(Agent.Atom + "content", "武当派"),
                new XElement(Gd + "organization", new XAttribute("rel", "http://schemas.google.com/g/2005#work"),
                    new XElement(Gd + "orgName", "飞翔科技"), new XElement(Gd + "orgTitle", "掌门")),
                new XElement(Gd + "email", new XAttribute("rel", "http://schemas.google.com/g/2005#work"), new XAttribute("address", "zsf@wudang.cn")),
                new XElement(Gd + "email", new XAttribute("rel", "http://schemas.google.com/g/2005#home"), new XAttribute("address", "zsf@home.cn")),
                new XElement(Gd + "phoneNumber", new XAttribute("rel", "http://schemas.google.com/g/2005#mobile"), "13800000000"),
                new XElement(Gd + "phoneNumber", new XAttribute("rel", "http://schemas.google.com/g/2005#work_fax"), "010-1"),
                new XElement(Gd + "phoneNumber", new XAttribute("label", "smart"), "13900000000"),
                new XElement(Gd + "structuredPostalAddress", new XAttribute("rel", "http://schemas.google.com/g/2005#home"),
                    new XElement(Gd + "formattedAddress", "武当山")),
                new XElement(Gd + "im", new XAttribute("protocol", "QQ"), new XAttribute("address", "10001")),
                new XElement(Gd + "im", new XAttribute("label", "飞信"), new XAttribute("address", "20002")),
                Agent.Member("2"));
        }

        private static DataRow Row(string name)
        {
            // Rows[0] throws IndexOutOfRangeException when no row has that name.
            return Agent.Sql("SELECT * FROM FriendsList WHERE uName = @p0", name).Rows[0];
        }

        private static string[] BookmarksOf(string name)
        {
            return Agent.Sql("SELECT b.bBookmarkName FROM Bookmarks b, BookmarkFriLst l, FriendsList f " +
                "WHERE b.bBookmarkID = l.bBookmarkID AND l.bFriendsID = f.uID AND f.uName = @p0", name)
                .Rows.Cast<DataRow>().Select(r => (string)r[0]).ToArray();
        }

        [Fact]
        public void DownloadInsertsContactsWithTheirFieldsPinyinAndGroups()
        {
            Agent.NewWorld(ZhangSanfeng());
            using (var form = Agent.SignIn())
            {
                var log = Agent.Download(form);
                // The number in brackets is the contact's Gmail id, which is also stored in
                // uGoogleContactID.
                Assert.Contains("新增 张三丰(5) 到 飞翔通讯录 成功！", log);
                Assert.Contains("更新 0 个，添加 1 个。", log);
            }
            DataRow row = Row("张三丰");
            Assert.Equal("5", row["uGoogleContactID"]);
            // SQLite gives integers back as long, hence 1L.
            Assert.Equal(1L, row["uRecordStatus"]);
            Assert.Equal("13800000000", row["uMobilePhone"]);
            Assert.Equal("010-1", row["uWorkFax"]);
            Assert.Equal("13900000000", row["uSmartPhone"]);
            Assert.Equal("zsf@wudang.cn", row["uEmail"]);
            Assert.Equal("zsf@home.cn", row["uPersonalEmail"]);
            Assert.Equal("武当山", row["uPersonalStreet"]);
            Assert.Equal("10001", row["uQQNum"]);
            Assert.Equal("飞翔科技", row["uJob"]);
            Assert.Equal("掌门", row["uDuty"]);
            Assert.Equal("武当派", row["uMark"]);
            // Full pinyin of 张三丰, followed by the initials of the name and of uJob.
            Assert.Equal("zhangsanfeng", row["uNamePyAll"]);
            Assert.Equal("zsf", row["uNamePyHead"]);
            Assert.Equal("fxkj", row["uJobPyHead"]);
            Assert.Equal(new[] { "朋友" }, BookmarksOf("张三丰"));
            // The four system groups become bookmarks under Google Contacts, in id order: My
            // Contacts, Friends, Family, Coworkers.
            Assert.Equal(new[] { "通讯录", "朋友", "家人", "同事" }, Agent.Sql(
                "SELECT bBookmarkName FROM Bookmarks WHERE bBookmarkParent = " +
                "(SELECT bBookmarkID FROM Bookmarks WHERE bBookmarkName = 'Google Contacts') ORDER BY bBookmarkID")
                .Rows.Cast<DataRow>().Select(r => (string)r[0]));
        }

        [Fact]
        public void ARowIsUpdatedOnlyWhenGmailIsNewerAndItsLinksFollowItsGroups()
        {
            Agent.NewWorld(ZhangSanfeng());
            using (var form = Agent.SignIn())
            {
                Agent.Download(form);
                // A second download with nothing changed only checks the row.
                Assert.Contains("检查 张三丰(5) ，不需要更新。", Agent.Download(form));

                var changed = ZhangSanfeng();
                changed.Element(Agent.Atom + "title").Value = "张君宝";
                changed.Element(Agent.GContact + "groupMembershipInfo").Remove();
                changed.Add(Agent.Member("3"));
                Agent.ChangeGmail("PUT", "/m8/feeds/contacts/default/full/5", Encoding.UTF8.GetBytes(changed.ToString()));

                // The local row is dated later than any Gmail time, so nothing is updated and the
                // old name stays.
                Agent.Sql("UPDATE FriendsList SET uUpdateTime = '2100-01-01 00:00:00'");
                Assert.Contains("更新 0 个，添加 0 个。", Agent.Download(form));
                Assert.Equal("张三丰", Row("张三丰")["uName"]);

                // Now the local row is older, so Gmail wins and the row is found under its new
                // name afterwards.
                Agent.Sql("UPDATE FriendsList SET uUpdateTime = '2000-01-01 00:00:00'");
                Assert.Contains("更新 1 个，添加 0 个。", Agent.Download(form));
            }
            Assert.Equal("zhangjunbao", Row("张君宝")["uNamePyAll"]);
            Assert.Equal(new[] { "家人" }, BookmarksOf("张君宝"));
        }

        [Fact]
        public void DeleteDownRetiresRowsAndBookmarksThatGmailNoLongerHolds()
        {
            // Groups take ids 1 to 4 and the contacts 5 and 6. The group posted next, 武林, gets 7,
            // which the deletes below name.
            Agent.NewWorld(ZhangSanfeng(), Agent.Contact("令狐冲"));
            Agent.ChangeGmail("POST", "/m8/feeds/groups/default/full",
                Encoding.UTF8.GetBytes(new XElement(Agent.Atom + "entry", new XElement(Agent.Atom + "title", "武林")).ToString()));
            using (var form = Agent.SignIn())
            {
                Agent.Download(form);
                Agent.ChangeGmail("DELETE", "/m8/feeds/contacts/default/full/6");
                Agent.ChangeGmail("DELETE", "/m8/feeds/groups/default/full/7");
                // Deletions are carried down only with chkBoxSyncDeleteDown ticked.
                Assert.Contains("更新 0 个，添加 0 个，删除 1 个。", Agent.Download(form, "chkBoxSyncDeleteDown"));
            }
            // The retired row is kept, with status 0, and is not removed.
            Assert.Equal(0L, Row("令狐冲")["uRecordStatus"]);
            Assert.Equal(1L, Row("张三丰")["uRecordStatus"]);
            Assert.Empty(Agent.Sql("SELECT * FROM Bookmarks WHERE bBookmarkName = '武林'").Rows);
            // The Friends bookmark still exists once, after two downloads.
            Assert.Single(Agent.Sql("SELECT * FROM Bookmarks WHERE bBookmarkName = '朋友'").Rows);
        }

        [Fact]
        public void PhotoDownCopiesGmailPhotosAndClearsTheOnesGmailDropped()
        {
            byte[] photo = { 0xFF, 0xD8, 0xFF, 0xE0, 1, 2, 3 };
            Agent.NewWorld(ZhangSanfeng());
            // The photo is put before sign-in, for contact 5.
            Agent.ChangeGmail("PUT", "/m8/feeds/photos/media/default/5", photo);
            using (var form = Agent.SignIn())
            {
                Agent.Download(form, "chkBoxSyncPhotoDown");
                Assert.Equal("jpg", Row("张三丰")["uPicExt"]);
                Assert.Equal(photo, (byte[])Row("张三丰")["uPicture"]);

                Agent.ChangeGmail("DELETE", "/m8/feeds/photos/media/default/5");
                // Ageing the row makes the next download update it. chkBoxSyncPhotoDown is still
                // ticked from the first call.
                Agent.Sql("UPDATE FriendsList SET uUpdateTime = '2000-01-01 00:00:00'");
                Assert.Contains("  删除图片成功。", Agent.Download(form));
            }
            Assert.Equal("*", Row("张三丰")["uPicExt"]);
            Assert.Equal(DBNull.Value, Row("张三丰")["uPicture"]);
        }

        [Fact]
        public void ABookmarkIsRenamedOnlyWhenItsStoredTimeIsOlder()
        {
            // A fixed time keeps the comparisons below exact.
            DateTime time = new DateTime(2026, 12, 14, 10, 0, 0);
            Agent.NewWorld();
            using (var form = Agent.Start())
            {
                // Creates bookmark 武林 under parent 1 with Google id g1. FriendsBookmarkExists then
                // gives back its row id.
                Agent.Call(form, "CreateFriendsBookmarks", "武林", 1, time, "g1");
                int id = (int)Agent.Call(form, "FriendsBookmarkExists", "g1", 1);
                // The same time and an earlier time are both refused, and the name stays 武林.
                Assert.False((bool)Agent.Call(form, "UpdateFriendsBookmarks", id, "江湖", time));
                Assert.False((bool)Agent.Call(form, "UpdateFriendsBookmarks", id, "江湖", time.AddHours(-1)));
                Assert.Equal("武林", Agent.Sql("SELECT bBookmarkName FROM Bookmarks").Rows[0][0]);
                // One second later is the smallest step that still counts when dates are kept to
                // the second.
                Assert.True((bool)Agent.Call(form, "UpdateFriendsBookmarks", id, "江湖", time.AddSeconds(1)));
                Assert.Equal("江湖", Agent.Sql("SELECT bBookmarkName FROM Bookmarks").Rows[0][0]);
            }
        }
    }
}
