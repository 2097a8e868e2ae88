using System;
using System.IO;
using Xunit;

namespace GoogleGMailAgent.Tests
{
    /// <summary>The command line, through Program.Main: sign in, sync with the window hidden, log, close.</summary>
    public class UnattendedTests
    {
        // Where the form writes it (the test runner's base directory may lack the trailing '/').
        private static readonly string SyncLog = AppDomain.CurrentDomain.BaseDirectory + "SyncLog.log";

        private static void Main(params string[] args)
        {
            File.Delete(SyncLog);
            try
            {
                // Returns when the form has closed itself.
                Agent.Program.GetMethod("Main", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic)
                    .Invoke(null, new object[] { args });
            }
            finally
            {
                Agent.Args.Clear();
            }
        }

        [Fact]
        public void AnUnattendedRunSyncsWritesSyncLogAndCloses()
        {
            Agent.NewWorld(Agent.Contact("张三丰"));
            Main("/U:" + Agent.Account, "/P:" + Agent.Password, "/GmailToFriends", "/AutoSync");
            string[] log = File.ReadAllLines(SyncLog);
            Assert.Contains("更新 0 个，添加 1 个。", log);
            Assert.Equal("从 Gmail 到 飞翔通讯录 同步完成！", log[log.Length - 1]);
            Assert.Single(Agent.Sql("SELECT * FROM FriendsList WHERE uName = '张三丰'").Rows);
        }

        [Fact]
        public void AnUnattendedRunWithAWrongPasswordClosesWithoutALog()
        {
            Agent.NewWorld(Agent.Contact("张三丰"));
            Main("/U:" + Agent.Account, "/P:wrong", "/FriendsToGmail", "/AutoSync");
            Assert.False(File.Exists(SyncLog));
        }
    }
}
