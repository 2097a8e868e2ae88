using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Google.Contacts;
using Google.GData.Contacts;
using Google.GData.Client;
using Google.GData.Extensions;
using Google.GData.Extensions.MediaRss;
using System.Net;
using System.IO;
using System.Runtime.InteropServices;
using System.Drawing.Imaging;

namespace GoogleGMailAgent
{
    public partial class FormGMail : Form
    {
        /// <summary>
        /// The root bookmark stores this text both as its name and as its bBookmarkGoogleID, with
        /// parent 0, so FriendsBookmarkExists(GCBookmarkName, 0) finds it through the Google ID
        /// column; every group bookmark hangs directly below that root.
        /// </summary>
        private const string GCBookmarkName = "Google Contacts";
        /// <summary>
        /// Filled by btnLogin_Click from QueryAuthenticationToken; only the photo fallback in
        /// SyncContactPhotoToFriendsPic reads it, to send a GoogleLogin Authorization header on a
        /// plain HTTP request.
        /// </summary>
        private string AuthToken = "";  // Auth token
        /// <summary>
        /// Comes from the /U: switch and is then overwritten from the text box on each login
        /// attempt; it is spliced into the group and contact feed URIs, so it must hold the account
        /// name those feeds are addressed by.
        /// </summary>
        private string strUsername="";
        /// <summary>
        /// Only the /P: switch sets this; Shown copies it into the password box, and login reads
        /// the box rather than this field.
        /// </summary>
        private string strPassword="";
        /// <summary>
        /// tmrMain decrements this once per 1000 ms tick and closes the form once it drops below
        /// zero; starting from 5 that happens on the sixth tick, about six seconds after the
        /// auto-sync path starts the timer.
        /// </summary>
        private int closeCounter = 5;
        /// <summary>
        /// Opened once in FormGMail_Shown and shared by every query and command in the class until
        /// FormGMail_FormClosed closes it; no method opens its own connection.
        /// </summary>
        private OleDbConnection conn;
        /// <summary>
        /// Used only at login to obtain AuthToken; contact and group operations all go through cr
        /// instead.
        /// </summary>
        private ContactsService cs;
        /// <summary>
        /// Created with AutoPaging on, which lets the GetContacts and GetGroups feeds enumerate
        /// every result page instead of only the first.
        /// </summary>
        private RequestSettings rs;
        /// <summary>
        /// Assigned only on the success path of btnLogin_Click; every sync method is reached
        /// through btnSync_Click, which returns early unless IsLogin is true.
        /// </summary>
        private ContactsRequest cr;
        /// <summary>
        /// True only after btnLogin_Click finished its try block without an exception;
        /// btnSync_Click does nothing while it is false, and the auto-sync path in Shown checks it
        /// before syncing.
        /// </summary>
        private bool IsLogin;
        /// <summary>
        /// A SyncDirection value: sdGmailToFriends for /GmailToFriends, sdFriendsToGmail for
        /// /FriendsToGmail, sdNone when neither switch was given.
        /// </summary>
        private int syncDirection;
        /// <summary>
        /// Set by /AutoSync; Shown needs it together with a username, a password and a direction to
        /// run hidden, and the balloon click handler opens the log file only when it is set.
        /// </summary>
        private bool IsAutoSync;
        /// <summary>
        /// Raised by btnSync_Click around the sync call so that a balloon click during the run does
        /// not launch the log viewer.
        /// </summary>
        private bool IsSyncWorking;
        /// <summary>
        /// Toggled between 0 and 1 on each tmrSync tick to pick which of two tray icons is shown
        /// next.
        /// </summary>
        private int iconCounter;
        /// <summary>
        /// Absolute path beside the executable, set in the constructor; the auto-sync path in Shown
        /// overwrites this file with the list box lines after a run.
        /// </summary>
        private string SyncLogFileName;

        /// <summary>
        /// ANSI marshalling converts instr to a narrow string; the native routine writes its result
        /// into the StringBuilder, whose text becomes uNamePyHead or uJobPyHead. If Hz2Py.dll
        /// cannot be loaded, the first call throws DllNotFoundException.
        /// </summary>
        [DllImport("Hz2Py.dll", CharSet = CharSet.Ansi, EntryPoint = "_PyHeadOfHz")]
        public static extern void _PyHeadOfHz(string instr, StringBuilder outstr);

        /// <summary>
        /// Marshalled the same way as _PyHeadOfHz; the text it writes into outstr is stored in
        /// uNamePyAll on both insert and update.
        /// </summary>
        [DllImport("Hz2Py.dll", CharSet = CharSet.Ansi, EntryPoint = "_PyOfHz")]
        public static extern void _PyOfHz(string instr, StringBuilder outstr);

        public FormGMail()
        {
            InitializeComponent();
            // BaseDirectory ends with a directory separator, so plain concatenation yields the
            // executable's folder followed by SyncLog.log.
            SyncLogFileName = AppDomain.CurrentDomain.BaseDirectory + "SyncLog.log";
            // The tray tooltip shows the product name, and Icon_01 is also the resting frame that
            // tmrSync alternates with while a sync runs.
            notifyIconMain.Text = Application.ProductName;
            notifyIconMain.Icon =Properties.Resources.Icon_01;
        }

        /// <summary>
        /// Runs the selected direction synchronously on the UI thread. tmrSync is enabled only for
        /// the duration of the call, and its ticks are serviced because every contact iteration
        /// calls Application.DoEvents; with neither radio button checked nothing happens at all.
        /// </summary>
        private void btnSync_Click(object sender, EventArgs e)
        {
            // Before a successful login cr is null, so this guard keeps every sync path from
            // running.
            if (!IsLogin) return;
            if (rdBtnGmailToFriends.Checked)
            {
                // Timer and flag are raised before the sync and lowered after it, so the icon
                // animates and balloon clicks are ignored only while the sync call is in progress.
                tmrSync.Enabled = true;
                IsSyncWorking = true;
                SyncFromGmailToFriends();
                IsSyncWorking = false;
                tmrSync.Enabled = false;
            }
            else
            {
                if (rdBtnFriendsToGmail.Checked)
                {
                    tmrSync.Enabled = true;
                    IsSyncWorking = true;
                    SyncFromFriendsToGmail();
                    IsSyncWorking = false;
                    tmrSync.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Download direction. Bookmarks are reconciled first because each contact's group links
        /// are looked up among the child bookmarks of the root ID that step returns. Then each
        /// Gmail contact is updated, skipped or inserted locally, and finally, with the down-delete
        /// box checked, local rows missing from Gmail are deactivated. Counters i (updates), j
        /// (inserts) and k (deactivations) build the summary.
        /// </summary>
        private void SyncFromGmailToFriends()
        {
            int i = 0, j = 0, k = 0;
            // Each run starts from an empty log; in auto mode these lines are exactly what ends up
            // in SyncLog.log.
            listBoxLogs.Items.Clear();
            listBoxLogs.Items.Add("=========================================");
            listBoxLogs.Items.Add("正在从 Gmail 同步到 飞翔通讯录，请稍后...");
            notifyIconMain.ShowBalloonTip(3000, Application.ProductName, "正在从 Gmail 同步到 飞翔通讯录，请稍后...", ToolTipIcon.Info);
            listBoxLogs.Items.Add("正在同步书签...");
            // If the root bookmark cannot be created this is -1, and lookups under parent -1 find
            // nothing, so no group links get added in this run.
            int BookmarkRootID = CheckFriendsBookmarks();
            listBoxLogs.Items.Add("同步书签完成。");
            listBoxLogs.Items.Add("正在同步联系人...");
            
            // currNum counts processed contacts and drives the percentage shown in the progress
            // balloon.
            int currNum = 0;
            //获取 Gmail 的联系人
            List<string> listContactIDs = new List<string>();    // 全部联系人的ID列表，用于更新不同步 
            // With AutoPaging set at login the entries enumerate across all result pages; the feed
            // is fetched once and walked in order.
            Feed<Contact> feed = cr.GetContacts();
            foreach (Google.Contacts.Contact c in feed.Entries)
            {
                // Contact Ids are URIs and only the text after the last '/' is kept and stored in
                // uGoogleContactID, e.g. ".../full/1a2b" gives "1a2b"; an Id without '/' makes
                // LastIndexOf return -1 and is kept whole.
                string cid = c.Id.Substring(c.Id.LastIndexOf('/') + 1);
                listContactIDs.Add(cid);

                // 检查 飞翔通讯录 里是否存在 Gmail 的联系人
                string strChkQuery = @"SELECT * FROM FriendsList WHERE uGoogleContactID = @uGoogleContactID";
                // The lookup ignores uRecordStatus, so a row deactivated earlier is found and
                // updated in place rather than reinserted, and its status is left as it is.
                OleDbDataAdapter da = new OleDbDataAdapter(strChkQuery, conn);
                da.SelectCommand.Parameters.Add("@uGoogleContactID", OleDbType.VarWChar, 255);
                da.SelectCommand.Parameters["@uGoogleContactID"].Value = cid;
                DataSet ds = new DataSet();
                // Only Rows[0] is used later, so if several rows carry the same Google ID the
                // first one returned is the one compared and updated.
                da.Fill(ds, "FriendsList");
                int ContactCount = ds.Tables["FriendsList"].Rows.Count;
                if (ContactCount > 0)
                {
                    // 同步 飞翔通讯录 已存在的 Gmail 联系人
                    if (DateTime.Parse(c.Updated.ToString()) >
                        DateTime.Parse(ds.Tables["FriendsList"].Rows[0]["uUpdateTime"].ToString()))
                    {
                        // Gmail 需要更新
                        string strUID = ds.Tables["FriendsList"].Rows[0]["uID"].ToString();
                        // OleDb binds these parameters by position, not by name, so the 21 Add
                        // calls below must follow the placeholder order in this statement, ending
                        // with @uID and then @uGoogleContactID.
                        string strSQL = @"UPDATE FriendsList SET uName = @uName, uMobilePhone = @uMobilePhone, uHomePhone = @uHomePhone, uWorkPhone = @uWorkPhone, uWorkFax = @uWorkFax, 
                                                                       uQQNum = @uQQNum, uMSN = @uMSN, uEmail = @uEmail, uJob = @uJob, uDuty = @uDuty, uMark = @uMark, 
                                                                       uUpdateTime = @uUpdateTime, uAddress = @uAddress, uSmartPhone = @uSmartPhone, 
                                                                       uPersonalEmail = @uPersonalEmail, uPersonalStreet = @uPersonalStreet, 
                                                                       uNamePyAll = @uNamePyAll, uNamePyHead = @uNamePyHead, uJobPyHead = @uJobPyHead  
                                                                 WHERE uID = @uID AND uGoogleContactID = @uGoogleContactID
                                                                       ";
                        OleDbCommand cmdU = new OleDbCommand(strSQL, conn);
                        // The declared size is the parameter's maximum; the text comes straight
                        // from the contact's Title.
                        cmdU.Parameters.Add("@uName", OleDbType.VarWChar, 20);
                        cmdU.Parameters["@uName"].Value = c.Title;
                        cmdU.Parameters.Add("@uMobilePhone", OleDbType.VarWChar, 255);
                        // MyContact helpers pick each value by a rel or label key; the insert
                        // branch uses the same keys, so both paths fill the same columns from the
                        // same Gmail fields.
                        cmdU.Parameters["@uMobilePhone"].Value = MyContact.GetPhoneNumber(c, "mobile");
                        cmdU.Parameters.Add("@uHomePhone", OleDbType.VarWChar, 255);
                        cmdU.Parameters["@uHomePhone"].Value = MyContact.GetPhoneNumber(c, "home");
                        cmdU.Parameters.Add("@uWorkPhone", OleDbType.VarWChar, 255);
                        cmdU.Parameters["@uWorkPhone"].Value = MyContact.GetPhoneNumber(c, "work");
                        cmdU.Parameters.Add("@uWorkFax", OleDbType.VarWChar, 255);
                        cmdU.Parameters["@uWorkFax"].Value = MyContact.GetPhoneNumber(c, "work_fax");
                        cmdU.Parameters.Add("@uQQNum", OleDbType.VarWChar, 255);
                        cmdU.Parameters["@uQQNum"].Value = MyContact.GetIMAddress(c, "QQ");
                        cmdU.Parameters.Add("@uMSN", OleDbType.VarWChar, 255);
                        cmdU.Parameters["@uMSN"].Value = MyContact.GetIMAddress(c, "MSN");
                        cmdU.Parameters.Add("@uEmail", OleDbType.VarWChar, 255);
                        cmdU.Parameters["@uEmail"].Value = MyContact.GetEmail(c, "work");
                        cmdU.Parameters.Add("@uJob", OleDbType.VarWChar, 50);
                        cmdU.Parameters["@uJob"].Value = MyContact.GetOrganization(c, "Name");
                        cmdU.Parameters.Add("@uDuty", OleDbType.VarWChar, 20);
                        cmdU.Parameters["@uDuty"].Value = MyContact.GetOrganization(c, "Title");
                        cmdU.Parameters.Add("@uMark", OleDbType.LongVarWChar);
                        // SqlNull turns a null Content into DBNull.Value, so a contact without
                        // notes stores NULL in uMark rather than failing the command.
                        cmdU.Parameters["@uMark"].Value = SqlNull(c.Content);
                        cmdU.Parameters.Add("@uUpdateTime", OleDbType.Date); 
                        // Gmail's timestamp is stored instead of the local clock, which is what
                        // makes this comparison and the upload-side comparison see the row as
                        // current on the next run.
                        cmdU.Parameters["@uUpdateTime"].Value = c.Updated;
                        cmdU.Parameters.Add("@uAddress", OleDbType.VarWChar, 255);
                        cmdU.Parameters["@uAddress"].Value = MyContact.GetPostalAddress(c, "work");
                        cmdU.Parameters.Add("@uSmartPhone", OleDbType.VarWChar, 255);
                        cmdU.Parameters["@uSmartPhone"].Value = MyContact.GetPhoneNumber(c, "smart");
                        cmdU.Parameters.Add("@uPersonalEmail", OleDbType.VarWChar, 255);
                        cmdU.Parameters["@uPersonalEmail"].Value = MyContact.GetEmail(c, "home");
                        cmdU.Parameters.Add("@uPersonalStreet", OleDbType.VarWChar, 255);
                        cmdU.Parameters["@uPersonalStreet"].Value = MyContact.GetPostalAddress(c, "home");
                        //根据uName获拼音
                        cmdU.Parameters.Add("@uNamePyAll", OleDbType.VarWChar, 255);
                        // The native call fills the builder; an empty result stays an empty string
                        // because SqlNull replaces only null.
                        StringBuilder strPyAll = new StringBuilder();
                        _PyOfHz(c.Title, strPyAll);
                        cmdU.Parameters["@uNamePyAll"].Value = SqlNull(strPyAll.ToString());
                        cmdU.Parameters.Add("@uNamePyHead", OleDbType.VarWChar, 255);
                        StringBuilder strPyHead = new StringBuilder();
                        _PyHeadOfHz(c.Title, strPyHead);
                        cmdU.Parameters["@uNamePyHead"].Value = SqlNull(strPyHead.ToString());
                        cmdU.Parameters.Add("@uJobPyHead", OleDbType.VarWChar, 255);
                        // The job header is derived from the organization name, the same value
                        // written to uJob above.
                        StringBuilder strJobPyHead = new StringBuilder();
                        _PyHeadOfHz(MyContact.GetOrganization(c, "Name"), strJobPyHead);
                        cmdU.Parameters["@uJobPyHead"].Value = SqlNull(strJobPyHead.ToString());
                        cmdU.Parameters.Add("@uID", OleDbType.Integer);
                        // strUID comes from the row just read, so the WHERE clause hits that row
                        // only while its Google ID still equals cid.
                        cmdU.Parameters["@uID"].Value = Convert.ToInt32(strUID);
                        cmdU.Parameters.Add("@uGoogleContactID", OleDbType.VarWChar, 255);
                        cmdU.Parameters["@uGoogleContactID"].Value = cid;
                        try
                        {
                            // Zero affected rows means no row matched both uID and the Google ID;
                            // that case is logged as a failure and neither photos nor groups are
                            // touched.
                            if (cmdU.ExecuteNonQuery() > 0)
                            {
                                listBoxLogs.Items.Add("更新 " + c.Title+"("+cid+") 到 飞翔通讯录 成功！");
                                // The photo is copied only after a successful update; an exception
                                // thrown inside SyncContactPhotoToFriendsPic lands in the catch
                                // below and is logged as an error line.
                                if (chkBoxSyncPhotoDown.Checked)
                                {
                                    SyncContactPhotoToFriendsPic(c, strUID);
                                }
                                //更新联系人组
                                List<String> glists = new List<String>();
                                // GetGroupNames returns an array and also fills glists through
                                // ref; the loop runs for the array's length and reads the names
                                // from glists at the same index.
                                String[] grps = MyContact.GetGroupNames(cr, c, ref glists);
                                List<int> bkIDs = new List<int>();
                                // Resolves to the first local uID carrying cid, which is the row
                                // strUID came from whenever the Google ID is unique.
                                int fID = GoogleContactIDtoFrindsID(cid);
                                for (int z = 0; z < grps.Length; z++)
                                {
                                    // Looks for the child bookmark under the root whose
                                    // bBookmarkGoogleID equals this glists entry; entries without
                                    // such a bookmark are skipped, so they neither get a link nor
                                    // protect one from removal.
                                    int bkID = FriendsBookmarkExists(glists[z], BookmarkRootID);
                                    if (bkID!=-1)
                                    {
                                        // AddBookmarkFriLst checks for an existing link first, so
                                        // repeated runs do not create duplicate rows.
                                        AddBookmarkFriLst(bkID, fID);
                                        bkIDs.Add(bkID);
                                    }
                                }
                                // Removes each link of this friend whose bookmark is not in bkIDs,
                                // so afterwards the links equal the matched Gmail groups; a
                                // contact with no matched group loses all its links, including any
                                // to bookmarks outside the root.
                                DelBookmarkFriLstBatch(bkIDs, fID);
                            }
                            else
                            {
                                listBoxLogs.Items.Add("更新 " + c.Title + "(" + cid + ") 到 飞翔通讯录 失败！");
                            }
                        }
                        catch (Exception ex)
                        {
                            // Exceptions from the update command, the photo copy or the group
                            // steps all end here; the contact is still counted in i.
                            listBoxLogs.Items.Add("  错误信息:" + ex.Message);
                        }
                        // i counts every contact that needed an update, whether or not the write
                        // succeeded.
                        i++;
                    }
                    else
                    {
                        // Reached when Gmail's time is equal to or earlier than the stored
                        // uUpdateTime.
                        listBoxLogs.Items.Add("检查 " + c.Title+"(" +cid+ ") ，不需要更新。");
                    }
                }
                else
                {
                    //插入新的 Gmail 联系人到 飞翔通讯录
                    string strPQuery = @"INSERT INTO FriendsList( uSerial, uName, uSex, uBirth, uMobilePhone, uHomePhone, uWorkPhone, uWorkFax, 
                                                                     uQQNum, uMSN, uEmail, uJob, uDuty, uGroupRootID, uGroupSubID, uMark, uPicExt,
                                                                     uRecordStatus, uCreateTime, uUpdateTime, uNamePyAll, uNamePyHead, uAddress, uZipCode, uNickName, uSmartPhone, 
                                                                     uPersonalEmail, uPersonalCountry, uPersonalProvince, uPersonalCity, uPersonalStreet, uPersonalZipCode, uPersonalWebsite, uPersonalSpouse, uPersonalChildren, 
                                                                     uAnniversary, uDepartment, uWorkCountry, uWorkProvince, uWorkCity, uWorkWebsite, uVisitCount, uJobPyHead, uBirthLunar, uAnniversaryLunar, uViewLevel, 
                                                                     uGoogleContactID ) 
                                                            VALUES( @uSerial,@uName, @uSex, @uBirth, @uMobilePhone, @uHomePhone, @uWorkPhone, @uWorkFax, 
                                                                     @uQQNum, @uMSN, @uEmail, @uJob, @uDuty, @uGroupRootID, @uGroupSubID, @uMark, @uPicExt,
                                                                     @uRecordStatus, @uCreateTime, @uUpdateTime, @uNamePyAll, @uNamePyHead, @uAddress, @uZipCode, @uNickName, @uSmartPhone, 
                                                                     @uPersonalEmail, @uPersonalCountry, @uPersonalProvince, @uPersonalCity, @uPersonalStreet, @uPersonalZipCode, @uPersonalWebsite, @uPersonalSpouse, @uPersonalChildren, 
                                                                     @uAnniversary, @uDepartment, @uWorkCountry, @uWorkProvince, @uWorkCity, @uWorkWebsite, @uVisitCount, @uJobPyHead, @uBirthLunar, @uAnniversaryLunar, @uViewLevel, 
                                                                     @uGoogleContactID )";
                    // The same positional binding applies here: the 47 Add calls below must follow
                    // the column order of the VALUES list exactly.
                    OleDbCommand cmdP = new OleDbCommand(strPQuery, conn);
                    cmdP.Parameters.Add("@uSerial", OleDbType.VarWChar, 20); 
                    cmdP.Parameters["@uSerial"].Value = cid;
                    cmdP.Parameters.Add("@uName", OleDbType.VarWChar, 20); 
                    cmdP.Parameters["@uName"].Value = c.Title;
                    cmdP.Parameters.Add("@uSex", OleDbType.Integer); 
                    cmdP.Parameters["@uSex"].Value = 2;
                    cmdP.Parameters.Add("@uBirth", OleDbType.Date); 
                    // Date columns with no Gmail source receive NULL through SqlNull, while text
                    // columns without a source below get empty strings.
                    cmdP.Parameters["@uBirth"].Value = SqlNull(null);
                    cmdP.Parameters.Add("@uMobilePhone", OleDbType.VarWChar, 255);
                    cmdP.Parameters["@uMobilePhone"].Value = MyContact.GetPhoneNumber(c, "mobile");
                    cmdP.Parameters.Add("@uHomePhone", OleDbType.VarWChar, 255);
                    cmdP.Parameters["@uHomePhone"].Value = MyContact.GetPhoneNumber(c, "home");
                    cmdP.Parameters.Add("@uWorkPhone", OleDbType.VarWChar, 255);
                    cmdP.Parameters["@uWorkPhone"].Value = MyContact.GetPhoneNumber(c, "work");
                    cmdP.Parameters.Add("@uWorkFax", OleDbType.VarWChar, 255);
                    cmdP.Parameters["@uWorkFax"].Value = MyContact.GetPhoneNumber(c, "work_fax");
                    cmdP.Parameters.Add("@uQQNum", OleDbType.VarWChar, 255);
                    cmdP.Parameters["@uQQNum"].Value = MyContact.GetIMAddress(c, "QQ");
                    cmdP.Parameters.Add("@uMSN", OleDbType.VarWChar, 255);
                    cmdP.Parameters["@uMSN"].Value = MyContact.GetIMAddress(c, "MSN");
                    cmdP.Parameters.Add("@uEmail", OleDbType.VarWChar, 255);
                    cmdP.Parameters["@uEmail"].Value = MyContact.GetEmail(c, "work");
                    cmdP.Parameters.Add("@uJob", OleDbType.VarWChar, 50);
                    cmdP.Parameters["@uJob"].Value = MyContact.GetOrganization(c, "Name");
                    cmdP.Parameters.Add("@uDuty", OleDbType.VarWChar, 20);
                    cmdP.Parameters["@uDuty"].Value = MyContact.GetOrganization(c, "Title");
                    cmdP.Parameters.Add("@uGroupRootID", OleDbType.Integer);
                    cmdP.Parameters["@uGroupRootID"].Value = 0;
                    cmdP.Parameters.Add("@uGroupSubID", OleDbType.Integer);
                    cmdP.Parameters["@uGroupSubID"].Value = 1;
                    cmdP.Parameters.Add("@uMark", OleDbType.LongVarWChar);
                    cmdP.Parameters["@uMark"].Value = SqlNull(c.Content);
                    cmdP.Parameters.Add("@uPicExt", OleDbType.VarWChar, 20);
                    // "*" is the marker both photo methods treat as "no picture stored"; a
                    // downloaded photo later replaces it with "jpg".
                    cmdP.Parameters["@uPicExt"].Value = "*";
                    cmdP.Parameters.Add("@uRecordStatus", OleDbType.Integer);
                    // Rows inserted here are active; DelFromFriendsBaseGmail sets 0 to deactivate,
                    // and the upload query reads only status 1.
                    cmdP.Parameters["@uRecordStatus"].Value = 1;
                    cmdP.Parameters.Add("@uCreateTime", OleDbType.Date); 
                    cmdP.Parameters["@uCreateTime"].Value = c.Updated;
                    cmdP.Parameters.Add("@uUpdateTime", OleDbType.Date); 
                    cmdP.Parameters["@uUpdateTime"].Value = c.Updated;
                    cmdP.Parameters.Add("@uNamePyAll", OleDbType.VarWChar, 255);
                    StringBuilder strPyAll = new StringBuilder();
                    _PyOfHz(c.Title, strPyAll);
                    cmdP.Parameters["@uNamePyAll"].Value = SqlNull(strPyAll.ToString());
                    cmdP.Parameters.Add("@uNamePyHead", OleDbType.VarWChar, 255);
                    StringBuilder strPyHead = new StringBuilder();
                    _PyHeadOfHz(c.Title, strPyHead);
                    cmdP.Parameters["@uNamePyHead"].Value = SqlNull(strPyHead.ToString());
                    cmdP.Parameters.Add("@uAddress", OleDbType.VarWChar, 255);
                    cmdP.Parameters["@uAddress"].Value = MyContact.GetPostalAddress(c, "work");
                    cmdP.Parameters.Add("@uZipCode", OleDbType.VarWChar, 50);
                    cmdP.Parameters["@uZipCode"].Value = "";
                    cmdP.Parameters.Add("@uNickName", OleDbType.VarWChar, 20);
                    cmdP.Parameters["@uNickName"].Value = "";
                    cmdP.Parameters.Add("@uSmartPhone", OleDbType.VarWChar, 255);
                    cmdP.Parameters["@uSmartPhone"].Value = MyContact.GetPhoneNumber(c, "smart");
                    cmdP.Parameters.Add("@uPersonalEmail", OleDbType.VarWChar, 255);
                    cmdP.Parameters["@uPersonalEmail"].Value = MyContact.GetEmail(c, "home");
                    cmdP.Parameters.Add("@uPersonalCountry", OleDbType.VarWChar, 255);
                    cmdP.Parameters["@uPersonalCountry"].Value = "";
                    cmdP.Parameters.Add("@uPersonalProvince", OleDbType.VarWChar, 255);
                    cmdP.Parameters["@uPersonalProvince"].Value = "";
                    cmdP.Parameters.Add("@uPersonalCity", OleDbType.VarWChar, 255);
                    cmdP.Parameters["@uPersonalCity"].Value = "";
                    cmdP.Parameters.Add("@uPersonalStreet", OleDbType.VarWChar, 255);
                    cmdP.Parameters["@uPersonalStreet"].Value = MyContact.GetPostalAddress(c, "home");
                    cmdP.Parameters.Add("@uPersonalZipCode", OleDbType.VarWChar, 255);
                    cmdP.Parameters["@uPersonalZipCode"].Value = "";
                    cmdP.Parameters.Add("@uPersonalWebsite", OleDbType.VarWChar, 255);
                    cmdP.Parameters["@uPersonalWebsite"].Value = "";
                    cmdP.Parameters.Add("@uPersonalSpouse", OleDbType.VarWChar, 255);
                    cmdP.Parameters["@uPersonalSpouse"].Value = "";
                    cmdP.Parameters.Add("@uPersonalChildren", OleDbType.VarWChar, 255);
                    cmdP.Parameters["@uPersonalChildren"].Value = "";
                    cmdP.Parameters.Add("@uAnniversary", OleDbType.Date);
                    cmdP.Parameters["@uAnniversary"].Value = SqlNull(null);
                    cmdP.Parameters.Add("@uDepartment", OleDbType.VarWChar, 255);
                    cmdP.Parameters["@uDepartment"].Value = "";
                    cmdP.Parameters.Add("@uWorkCountry", OleDbType.VarWChar, 255);
                    cmdP.Parameters["@uWorkCountry"].Value = "";
                    cmdP.Parameters.Add("@uWorkProvince", OleDbType.VarWChar, 255);
                    cmdP.Parameters["@uWorkProvince"].Value = "";
                    cmdP.Parameters.Add("@uWorkCity", OleDbType.VarWChar, 255);
                    cmdP.Parameters["@uWorkCity"].Value = "";
                    cmdP.Parameters.Add("@uWorkWebsite", OleDbType.VarWChar, 255);
                    cmdP.Parameters["@uWorkWebsite"].Value = "";
                    cmdP.Parameters.Add("@uVisitCount", OleDbType.Integer);
                    cmdP.Parameters["@uVisitCount"].Value = 0;
                    cmdP.Parameters.Add("@uJobPyHead", OleDbType.VarWChar, 255);
                    StringBuilder strJobPyHead = new StringBuilder();
                    _PyHeadOfHz(MyContact.GetOrganization(c, "Name"), strJobPyHead);
                    cmdP.Parameters["@uJobPyHead"].Value = SqlNull(strJobPyHead.ToString());
                    cmdP.Parameters.Add("@uBirthLunar", OleDbType.Date);
                    cmdP.Parameters["@uBirthLunar"].Value = SqlNull(null);
                    cmdP.Parameters.Add("@uAnniversaryLunar", OleDbType.Date);
                    cmdP.Parameters["@uAnniversaryLunar"].Value = SqlNull(null);
                    cmdP.Parameters.Add("@uViewLevel", OleDbType.Integer);
                    cmdP.Parameters["@uViewLevel"].Value = 0;
                    cmdP.Parameters.Add("@uGoogleContactID", OleDbType.VarWChar, 255); 
                    cmdP.Parameters["@uGoogleContactID"].Value = cid;
                    try
                    {
                        if (cmdP.ExecuteNonQuery() > 0)
                        {
                            listBoxLogs.Items.Add("新增 " + c.Title + "(" + cid + ") 到 飞翔通讯录 成功！");
                            if (chkBoxSyncPhotoDown.Checked)
                            {
                                // The new uID is assigned by the database, so it is looked up
                                // again through the Google ID just stored.
                                SyncContactPhotoToFriendsPic(c, GoogleContactIDtoFrindsID(cid).ToString());
                            }
                            //检查联系人组
                            List<String> glists = new List<String>();
                            String[] grps = MyContact.GetGroupNames(cr, c, ref glists);
                            int fID = GoogleContactIDtoFrindsID(cid);
                            // A freshly inserted row has no links yet, so only additions are
                            // needed and no batch removal follows.
                            for (int z = 0; z < grps.Length; z++)
                            {
                                int bkID = FriendsBookmarkExists(glists[z], BookmarkRootID);
                                if (bkID != -1)
                                {
                                    AddBookmarkFriLst(bkID, fID);
                                }
                            }
                        }
                        else
                        {
                            listBoxLogs.Items.Add("新增 " + c.Title + "(" + cid + ") 到 飞翔通讯录 失败！");
                        }
                    }
                    catch (Exception ex)
                    {
                        listBoxLogs.Items.Add("  错误信息:" + ex.Message);
                    }
                    // j counts insert attempts, successful or not.
                    j++;
                }
                // Keeps the newest log line in view, and Update repaints the list box immediately
                // rather than waiting for the message loop.
                listBoxLogs.SelectedIndex = listBoxLogs.Items.Count - 1;
                listBoxLogs.Update();
                currNum++;
                // Integer division: contact 37 of 200 gives 3700 / 200 = 18, shown as "18%". The
                // denominator is the TotalResults the feed reports.
                string curPer = (100 * currNum) / feed.TotalResults + "%";
                notifyIconMain.ShowBalloonTip(100, Application.ProductName, "正在从 Gmail 同步到 飞翔通讯录，请稍后(" + curPer + ")...", ToolTipIcon.Info);
                // DoEvents lets tmrSync ticks and repaints run between contacts; any other queued
                // input, clicks included, is processed at this point too.
                Application.DoEvents();
            }

            string strMsg = "更新 " + i + " 个，添加 " + j + " 个";
            // The deletion pass runs only with the down-delete box checked and only after every
            // Gmail contact has been seen, so listContactIDs is complete.
            if (chkBoxSyncDeleteDown.Checked)
            {
                listBoxLogs.Items.Add("正在检查 飞翔通讯录 的数据一致性...");
                k = DelFromFriendsBaseGmail(listContactIDs);
                listBoxLogs.Items.Add("飞翔通讯录 的数据一致性检查完毕。");
                strMsg += "，删除 " + k + " 个";
            }
            strMsg += "。";
            listBoxLogs.Items.Add(strMsg);
            listBoxLogs.SelectedIndex = listBoxLogs.Items.Count - 1;
            notifyIconMain.ShowBalloonTip(3000, Application.ProductName, "从 Gmail 到 飞翔通讯录 同步完成！\r\n" + strMsg, ToolTipIcon.Info);
            listBoxLogs.Items.Add("从 Gmail 到 飞翔通讯录 同步完成！");

        }

        /// <summary>
        /// Soft delete: every active row whose uGoogleContactID is not in the list is set to
        /// uRecordStatus 0 and counted. Rows never linked to Gmail read their ID as an empty string
        /// and are handled the same way. An empty list returns 0 at once, so an empty Gmail feed
        /// deactivates nothing.
        /// </summary>
        private int DelFromFriendsBaseGmail(List<string> ListContactIDs)
        {
            if (ListContactIDs.Count == 0) return 0;
            List<string> ListFriendsIDs = new List<string>();    // 全部飞翔联系人的ID列表，用于更新不同步 
            string strDQuery = @"SELECT * FROM FriendsList WHERE uRecordStatus = 1";
            OleDbCommand cmd = new OleDbCommand(strDQuery, conn);
            // The reader is drained and closed before any UPDATE runs; the IDs to change are
            // gathered first.
            OleDbDataReader reader = cmd.ExecuteReader();
            while (reader.Read())
            {
                string cid = reader["uGoogleContactID"].ToString();
                // IndexOf is a linear scan, so this check costs one pass over the Gmail ID list
                // for each active local row.
                if (ListContactIDs.IndexOf(cid) < 0)
                {
                    ListFriendsIDs.Add(reader["uID"].ToString());
                }
            }
            reader.Close();
            int c = 0;
            for (int i = 0; i < ListFriendsIDs.Count; i++)
            {
                string strDQuery2 = @"UPDATE FriendsList SET uRecordStatus = 0 WHERE uID = " + ListFriendsIDs[i];
                OleDbCommand cmdD = new OleDbCommand(strDQuery2, conn);
                try
                {
                    if (cmdD.ExecuteNonQuery() > 0)
                    {
                        listBoxLogs.Items.Add("从 飞翔通讯录 成功删除不一致联系人 (ID:" + ListFriendsIDs[i] + ") ！");
                        c++;
                    }
                    else
                    {
                        listBoxLogs.Items.Add("从 飞翔通讯录 删除不一致联系人 (ID:" + ListFriendsIDs[i] + ") 失败！");
                    }
                }
                catch (Exception ex)
                {
                    listBoxLogs.Items.Add("从 飞翔通讯录 删除不一致联系人 (ID:" + ListFriendsIDs[i] + ") 失败！");
                    listBoxLogs.Items.Add("  错误信息:" + ex.Message);
                }
            }
            // Only updates that affected a row are counted; the rows stay in the table with status
            // 0, and queries filtering on status 1 skip them.
            return c;//停用，并且不再考虑彻底删除的问题
        }

        /// <summary>
        /// Upload direction. Groups go first so bookmarks carry Google group IDs before contacts
        /// reference them. Each active joined row is then matched to a Gmail contact by
        /// uGoogleContactID and updated, skipped or inserted, and finally, with the up-delete box
        /// checked, Gmail contacts not matched by this run are deleted. i counts updates, j
        /// inserts, k deletions.
        /// </summary>
        private void SyncFromFriendsToGmail()
        {
            int i = 0, j = 0, k = 0;
            listBoxLogs.Items.Clear();
            listBoxLogs.Items.Add("=========================================");
            listBoxLogs.Items.Add("正在从 飞翔通讯录 同步到 Gmail，请稍后...");
            notifyIconMain.ShowBalloonTip(3000, Application.ProductName, "正在从 飞翔通讯录 同步到 Gmail，请稍后...", ToolTipIcon.Info);
            listBoxLogs.Items.Add("正在同步分组...");
            // CheckGoogleGroups creates missing Gmail groups and writes their IDs into Bookmarks,
            // which GetGoogleContactGroups reads for every contact below.
            CheckGoogleGroups();
            listBoxLogs.Items.Add("同步分组完成。");
            listBoxLogs.Items.Add("正在同步联系人...");
            // A null result from CreateFriendsDefaultContactGroup becomes "", which the insert
            // path treats as having no default group.
            string DefaultContactGroup = CreateFriendsDefaultContactGroup()?.Id ?? "";
            // Google IDs of active rows that exist in Gmail after this run, both retrieved and
            // newly inserted; DelFromGmailBaseFriends deletes every Gmail contact outside this
            // list.
            List<string> listGoogleContactIDs = new List<string>();
            int currNum = 0;
            // The inner join means an active row whose uSex or group codes have no match in Sex,
            // GroupsRoot or GroupsSub is not uploaded, and its Gmail contact then stays outside
            // listGoogleContactIDs.
            string query = @"SELECT * FROM FriendsList, GroupsRoot, GroupsSub, Sex 
                              WHERE Sex.sSexID=FriendsList.uSex AND FriendsList.uGroupRootID=GroupsRoot.gGroupRootID AND GroupsRoot.gGroupRootID=GroupsSub.gGroupRootID AND GroupsSub.gGroupSubID=FriendsList.uGroupSubID 
                               AND uRecordStatus = 1";
            // Create an OleDbDataAdapter object to hold the result of a database query.
            OleDbDataAdapter da = new OleDbDataAdapter(query, conn);

            // Create a Dataset object to hold the data in the OleDbDataAdapter object.
            DataSet ds = new DataSet();

            // Use the Fill method of the OleDbDataAdapter object to populate the Dataset object.
            da.Fill(ds, "FriendsList");

            // Counted from a separate fill of the same query and used only as the progress
            // denominator; the loop itself re-runs the query through a reader.
            int FriendsCount = ds.Tables["FriendsList"].Rows.Count;
            OleDbCommand cmd = new OleDbCommand(query, conn);
            OleDbDataReader reader = cmd.ExecuteReader();
            while (reader.Read())
            {
                string drtName = reader["uName"].ToString();
                bool GmailNotExists = false; // 判断 Gamil 里是否存在匹配联系人
                int FID = Convert.ToInt32(reader["uID"]);
                string GID = reader["uGoogleContactID"].ToString();
                // A NULL uGoogleContactID reads as an empty string, so an unlinked row goes
                // straight to the insert path.
                if (GID != null && GID.Length >0)
                {
                    // 如果 飞翔通讯录 有对应 Gmail 的联系人ID
                    Google.Contacts.Contact entry = null;
                    try
                    {
                        //读取 GoogleContact
                        entry = cr.Retrieve<Google.Contacts.Contact>(new Uri("https://www.google.com/m8/feeds/contacts/" + strUsername + "/full/" + GID));
                    }
                    catch
                    {
                        GmailNotExists = true;
                    }
                    // 检查 Gamil 是否已经更新
                    if (!GmailNotExists)
                    {
                        // The mirror of the download test: Gmail is overwritten only when its
                        // Updated time is strictly earlier than the local uUpdateTime. Equal
                        // times, as left by either direction's write-back, mean no update.
                        if (DateTime.Parse(entry.Updated.ToString()) < DateTime.Parse(reader["uUpdateTime"].ToString()))
                        {
                            //如果Gmail联系人时间更早 则更新Gmail联系人
                            Google.Contacts.Contact contact = entry;
                            contact.Title = reader["uName"].ToString();
                            // Each collection is cleared and rebuilt from the local columns, so a
                            // value emptied locally also disappears from Gmail, and Gmail-only
                            // entries of these kinds are dropped.
                            contact.Organizations.Clear();
                            if (reader["uJob"].ToString() != "" || reader["uDuty"].ToString() != "")
                            {
                                Organization org = new Organization();
                                org.Primary = true;
                                org.Name = reader["uJob"].ToString();
                                org.Title = reader["uDuty"].ToString();
                                org.Rel = ContactsRelationships.IsWork;
                                contact.Organizations.Add(org);
                            }
                            contact.Emails.Clear();
                            // bPrimary marks only the first non-empty value of each kind as
                            // primary. Example: an empty uMobilePhone and uHomePhone "123" make
                            // the home number primary, and every later number non-primary.
                            bool bPrimary = true;
                            if (reader["uEmail"].ToString() != "")
                            {
                                EMail eMail1 = new EMail(reader["uEmail"].ToString());
                                eMail1.Primary = bPrimary;
                                eMail1.Rel = ContactsRelationships.IsWork;
                                contact.Emails.Add(eMail1);
                                bPrimary = false;
                            }
                            if (reader["uPersonalEmail"].ToString() != "")
                            {
                                EMail eMail2 = new EMail(reader["uPersonalEmail"].ToString());
                                eMail2.Primary = bPrimary;
                                eMail2.Rel = ContactsRelationships.IsHome;
                                contact.Emails.Add(eMail2);
                            }
                            contact.Phonenumbers.Clear();
                            bPrimary = true;
                            if (reader["uMobilePhone"].ToString() != "")
                            {
                                PhoneNumber pNumber1 = new PhoneNumber(reader["uMobilePhone"].ToString());
                                pNumber1.Primary = bPrimary;
                                pNumber1.Rel = ContactsRelationships.IsMobile;
                                contact.Phonenumbers.Add(pNumber1);
                                bPrimary = false;
                            }
                            if (reader["uHomePhone"].ToString() != "")
                            {
                                PhoneNumber pNumber2 = new PhoneNumber(reader["uHomePhone"].ToString());
                                pNumber2.Primary = bPrimary;
                                pNumber2.Rel = ContactsRelationships.IsHome;
                                contact.Phonenumbers.Add(pNumber2);
                                bPrimary = false;
                            }
                            if (reader["uWorkPhone"].ToString() != "")
                            {
                                PhoneNumber pNumber3 = new PhoneNumber(reader["uWorkPhone"].ToString());
                                pNumber3.Primary = bPrimary;
                                pNumber3.Rel = ContactsRelationships.IsWork;
                                contact.Phonenumbers.Add(pNumber3);
                                bPrimary = false;
                            }
                            if (reader["uWorkFax"].ToString() != "")
                            {
                                PhoneNumber pNumber4 = new PhoneNumber(reader["uWorkFax"].ToString());
                                pNumber4.Primary = bPrimary;
                                pNumber4.Rel = ContactsRelationships.IsWorkFax;
                                contact.Phonenumbers.Add(pNumber4);
                                bPrimary = false;
                            }
                            if (reader["uSmartPhone"].ToString() != "")
                            {
                                PhoneNumber pNumber5 = new PhoneNumber(reader["uSmartPhone"].ToString());
                                pNumber5.Primary = bPrimary;
                                // The smart phone carries a Label instead of a Rel, using the same
                                // "smart" key the download side passes to
                                // MyContact.GetPhoneNumber.
                                pNumber5.Label = "smart";
                                contact.Phonenumbers.Add(pNumber5);
                                bPrimary = false;
                            }
                            contact.PostalAddresses.Clear();
                            bPrimary = true;
                            if (reader["uAddress"].ToString() != "")
                            {
                                // Only FormattedAddress is filled; the other structured address
                                // parts are left empty.
                                StructuredPostalAddress nAddress1 = new StructuredPostalAddress();
                                nAddress1.FormattedAddress = reader["uAddress"].ToString();
                                nAddress1.Primary = bPrimary;
                                nAddress1.Rel = ContactsRelationships.IsWork;
                                contact.PostalAddresses.Add(nAddress1);
                                bPrimary = false;
                            }
                            if (reader["uPersonalStreet"].ToString() != "")
                            {
                                StructuredPostalAddress nAddress2 = new StructuredPostalAddress();
                                nAddress2.FormattedAddress = reader["uPersonalStreet"].ToString();
                                nAddress2.Primary = bPrimary;
                                nAddress2.Rel = ContactsRelationships.IsHome;
                                contact.PostalAddresses.Add(nAddress2);
                                bPrimary = false;
                            }
                            contact.IMs.Clear();
                            bPrimary = true;
                            if (reader["uQQNum"].ToString() != "")
                            {
                                IMAddress im1 = new IMAddress();
                                im1.Primary = bPrimary;
                                im1.Address = reader["uQQNum"].ToString();
                                // Label and Protocol both carry the key string the download side
                                // passes to MyContact.GetIMAddress, so the value reads back into
                                // the same column.
                                im1.Label = "QQ";
                                im1.Protocol = "QQ";
                                contact.IMs.Add(im1);
                                bPrimary = false;
                            }
                            if (reader["uMSN"].ToString() != "")
                            {
                                IMAddress im2 = new IMAddress();
                                im2.Primary = bPrimary;
                                im2.Address = reader["uMSN"].ToString();
                                im2.Label = "MSN";
                                im2.Protocol = "MSN";
                                contact.IMs.Add(im2);
                            }
                            // The local note goes back as Content, mirroring the download side
                            // that stores Content into uMark.
                            contact.Content = reader["uMark"].ToString();
                            //更新联系人组
                            List<Google.Contacts.Group> gglist = GetGoogleContactGroups(Convert.ToInt32(reader["uID"]));
                            // Memberships are replaced only when at least one linked group could
                            // be loaded; with none, Gmail's existing memberships stay as they are.
                            if (gglist.Count > 0)
                            {
                                //添加新的group
                                contact.GroupMembership.Clear();
                                for (int z = 0; z < gglist.Count; z++)
                                {
                                    GroupMembership gm = new GroupMembership();
                                    gm.HRef = gglist[z].Id;
                                    contact.GroupMembership.Add(gm);
                                }
                            }

                            bool UpdateOk = true;
                            Google.Contacts.Contact updatedGContact = null;
                            try
                            {
                                // Update sends the edited entry and returns the server's copy; any
                                // exception is reported below as a network problem without further
                                // detail.
                                updatedGContact = cr.Update(contact);
                            }
                            catch
                            {
                                UpdateOk = false;
                            }
                            if (UpdateOk)
                            {
                                // The short ID is derived from the returned entry only for the log
                                // lines.
                                string strGogleID = updatedGContact.Id.Substring(updatedGContact.Id.LastIndexOf('/') + 1);

                                //更新Friends表
                                string strUQuery = @"UPDATE FriendsList SET uUpdateTime = @uUpdateTime
                                                         WHERE uID = @uID";
                                OleDbCommand cmdU = new OleDbCommand(strUQuery, conn);
                                cmdU.Parameters.Add("@uUpdateTime", OleDbType.Date);
                                cmdU.Parameters["@uUpdateTime"].Value = updatedGContact.Updated;
                                cmdU.Parameters.Add("@uID", OleDbType.Integer);
                                cmdU.Parameters["@uID"].Value = Convert.ToInt32(reader["uID"]);
                                try
                                {
                                    if (cmdU.ExecuteNonQuery() > 0)
                                    {
                                        listBoxLogs.Items.Add("更新 " + updatedGContact.Title + "(" + strGogleID + ") 到 Gamil 成功！");
                                        //发布图片
                                        if (chkBoxSyncPhotoUp.Checked)
                                        {
                                            // The photo is pushed only after the local timestamp
                                            // was saved and only with the up-photo box checked.
                                            SyncFriendsPicToContactPhote(updatedGContact, FID);
                                        }
                                    }
                                    else
                                    {
                                        listBoxLogs.Items.Add("更新 " + updatedGContact.Title + "(" + strGogleID + ") 到 Gmail 失败！");
                                    }
                                }
                                catch (Exception ex)
                                {
                                    listBoxLogs.Items.Add("  错误信息:" + ex.Message);
                                }
                            }
                            else
                            {
                                listBoxLogs.Items.Add("更新 " + contact.Title + " 到 Gmail 失败！");
                                listBoxLogs.Items.Add("  错误信息:网络问题！");
                            }
                            // i counts every contact that needed an update, successful or not.
                            i++;
                        }
                        else
                        {
                            listBoxLogs.Items.Add("检查 " + entry.Title + " ，不需要更新。");
                        }
                        // Recorded even when no update was needed, so the deletion pass keeps this
                        // Gmail contact.
                        listGoogleContactIDs.Add(GID);
                    }
                }
                else
                {
                    GmailNotExists = true;
                }
                // Built field by field exactly like the update path, but on a fresh Contact, so
                // both paths give the same Gmail shape for the same row.
                if (GmailNotExists)
                {
                    // 如果是新增的联系人，则 Update ID 同时 Insert 到 Gmail
                    Google.Contacts.Contact newContact = new Google.Contacts.Contact();
                    newContact.Title = reader["uName"].ToString();
                    if (reader["uJob"].ToString() != "" || reader["uDuty"].ToString() != "")
                    {
                        Organization org = new Organization();
                        org.Primary = true;
                        org.Name = reader["uJob"].ToString();
                        org.Title = reader["uDuty"].ToString();
                        org.Rel = ContactsRelationships.IsWork;
                        newContact.Organizations.Add(org);
                    }
                    bool bPrimary = true;
                    if (reader["uEmail"].ToString() != "")
                    {
                        EMail eMail1 = new EMail(reader["uEmail"].ToString());
                        eMail1.Primary = bPrimary;
                        eMail1.Rel = ContactsRelationships.IsWork;
                        newContact.Emails.Add(eMail1);
                        bPrimary = false;
                    }
                    if (reader["uPersonalEmail"].ToString() != "")
                    {
                        EMail eMail2 = new EMail(reader["uPersonalEmail"].ToString());
                        eMail2.Primary = bPrimary;
                        eMail2.Rel = ContactsRelationships.IsHome;
                        newContact.Emails.Add(eMail2);
                    }
                    bPrimary = true;
                    if (reader["uMobilePhone"].ToString() != "")
                    {
                        PhoneNumber pNumber1 = new PhoneNumber(reader["uMobilePhone"].ToString());
                        pNumber1.Primary = bPrimary;
                        pNumber1.Rel = ContactsRelationships.IsMobile;
                        newContact.Phonenumbers.Add(pNumber1);
                        bPrimary = false;
                    }
                    if (reader["uHomePhone"].ToString() != "")
                    {
                        PhoneNumber pNumber2 = new PhoneNumber(reader["uHomePhone"].ToString());
                        pNumber2.Primary = bPrimary;
                        pNumber2.Rel = ContactsRelationships.IsHome;
                        newContact.Phonenumbers.Add(pNumber2);
                        bPrimary = false;
                    }
                    if (reader["uWorkPhone"].ToString() != "")
                    {
                        PhoneNumber pNumber3 = new PhoneNumber(reader["uWorkPhone"].ToString());
                        pNumber3.Primary = bPrimary;
                        pNumber3.Rel = ContactsRelationships.IsWork;
                        newContact.Phonenumbers.Add(pNumber3);
                        bPrimary = false;
                    }
                    if (reader["uWorkFax"].ToString() != "")
                    {
                        PhoneNumber pNumber4 = new PhoneNumber(reader["uWorkFax"].ToString());
                        pNumber4.Primary = bPrimary;
                        pNumber4.Rel = ContactsRelationships.IsWorkFax;
                        newContact.Phonenumbers.Add(pNumber4);
                        bPrimary = false;
                    }
                    if (reader["uSmartPhone"].ToString() != "")
                    {
                        PhoneNumber pNumber5 = new PhoneNumber(reader["uSmartPhone"].ToString());
                        pNumber5.Primary = bPrimary;
                        pNumber5.Label = "smart";
                        newContact.Phonenumbers.Add(pNumber5);
                        bPrimary = false;
                    }
                    bPrimary = true;
                    if (reader["uAddress"].ToString() != "")
                    {
                        StructuredPostalAddress nAddress1 = new StructuredPostalAddress();
                        nAddress1.FormattedAddress = reader["uAddress"].ToString();
                        nAddress1.Primary = bPrimary;
                        nAddress1.Rel = ContactsRelationships.IsWork;
                        newContact.PostalAddresses.Add(nAddress1);
                        bPrimary = false;
                    }
                    if (reader["uPersonalStreet"].ToString() != "")
                    {
                        StructuredPostalAddress nAddress2 = new StructuredPostalAddress();
                        nAddress2.FormattedAddress = reader["uPersonalStreet"].ToString();
                        nAddress2.Primary = bPrimary;
                        nAddress2.Rel = ContactsRelationships.IsHome;
                        newContact.PostalAddresses.Add(nAddress2);
                        bPrimary = false;
                    }
                    bPrimary = true;
                    if (reader["uQQNum"].ToString() != "")
                    {
                        IMAddress im1 = new IMAddress();
                        im1.Primary = bPrimary;
                        im1.Address = reader["uQQNum"].ToString();
                        im1.Label = "QQ";
                        im1.Protocol = "QQ";
                        newContact.IMs.Add(im1);
                        bPrimary = false;
                    }
                    if (reader["uMSN"].ToString() != "")
                    {
                        IMAddress im2 = new IMAddress();
                        im2.Primary = bPrimary;
                        im2.Address = reader["uMSN"].ToString();
                        im2.Label = "MSN";
                        im2.Protocol = "MSN";
                        newContact.IMs.Add(im2);
                    }
                    newContact.Content = reader["uMark"].ToString();
                    //更新联系人组

                    List<Google.Contacts.Group> gglist = GetGoogleContactGroups(Convert.ToInt32(reader["uID"]));
                    // A contact with no local groups joins the default group from
                    // CreateFriendsDefaultContactGroup, when that group was found or created.
                    if (gglist.Count > 0)
                    {
                        for (int z = 0; z < gglist.Count; z++)
                        {
                            GroupMembership gm = new GroupMembership();
                            gm.HRef = gglist[z].Id;
                            newContact.GroupMembership.Add(gm);
                        }
                    }
                    else
                    {
                        if (DefaultContactGroup!="")
                        {
                            GroupMembership gm = new GroupMembership();
                            gm.HRef = DefaultContactGroup;
                            newContact.GroupMembership.Add(gm);
                        }
                    }


                    // "default" in the contacts feed URI addresses the signed-in account.
                    Uri newUri = new Uri(Google.GData.Contacts.ContactsQuery.CreateContactsUri("default"));
                    bool InsertOk = true;
                    Google.Contacts.Contact insertedGContact=null;
                    try
                    {
                        // An exception from the insert or from the photo upload inside this try
                        // marks the whole insert as failed.
                        insertedGContact = cr.Insert(newUri, newContact);
                        if (chkBoxSyncPhotoUp.Checked)
                        {
                            //generate photo for new contact .... 
                            SyncFriendsPicToContactPhote(insertedGContact, FID);
                        }
                    }
                    catch
                    {
                        InsertOk = false;
                    }                    
                    if (InsertOk)
                    {
                        // The new ID and Gmail's Updated time are written back so the next upload
                        // takes the retrieve-and-compare path and the next download recognizes the
                        // row.
                        string newGID = insertedGContact.Id.Substring(insertedGContact.Id.LastIndexOf('/') + 1);
                        listGoogleContactIDs.Add(newGID);
                        //更新飞翔通讯录表
                        string strNUpDate = @"UPDATE FriendsList SET uUpdateTime = @uUpdateTime, uGoogleContactID = @uGoogleContactID 
                                                         WHERE uID = @uID";
                        OleDbCommand cmdUN = new OleDbCommand(strNUpDate, conn);
                        cmdUN.Parameters.Add("@uUpdateTime", OleDbType.Date);
                        cmdUN.Parameters["@uUpdateTime"].Value = insertedGContact.Updated;
                        cmdUN.Parameters.Add("@uGoogleContactID", OleDbType.VarWChar, 255);
                        cmdUN.Parameters["@uGoogleContactID"].Value = newGID;
                        cmdUN.Parameters.Add("@uID", OleDbType.Integer);
                        cmdUN.Parameters["@uID"].Value = FID;
                        try
                        {
                            // If this write-back affects no row or throws, the row stays without a
                            // Google ID, so the next upload inserts another Gmail contact for it.
                            if (cmdUN.ExecuteNonQuery() > 0)
                            {
                                listBoxLogs.Items.Add("新增 " + insertedGContact.Title + "(" + newGID + ") 到 Gamil 成功！");
                            }
                            else
                            {
                                listBoxLogs.Items.Add("新增 " + insertedGContact.Title + "(" + newGID + ") 到 Gmail 失败！");
                            }
                        }
                        catch (Exception ex)
                        {
                            listBoxLogs.Items.Add("  错误信息:" + ex.Message);
                        }
                    }
                    else
                    {
                        listBoxLogs.Items.Add("新增 " + newContact.Title + " 到 Gmail 失败！");
                        listBoxLogs.Items.Add("  错误信息:网络故障！");
                    }
                    // j counts insert attempts, successful or not.
                    j++;
                }
                listBoxLogs.SelectedIndex = listBoxLogs.Items.Count - 1;
                listBoxLogs.Update();
                currNum++;
                // Integer division again: row 5 of 8 gives 500 / 8 = 62, shown as "62%".
                string curPer = (100 * currNum) / FriendsCount + "%";
                notifyIconMain.ShowBalloonTip(100, Application.ProductName, "正在从 飞翔通讯录 同步到 Gmail，请稍后(" + curPer + ")...", ToolTipIcon.Info);
                Application.DoEvents();
            }
            string strMsg = "更新 " + i + " 个，新增 " + j + " 个";
            // The deletion pass runs only with the up-delete box checked, after every local row
            // has been processed.
            if (chkBoxSyncDeleteUp.Checked)
            {
                listBoxLogs.Items.Add("正在检查 Gmail 的数据一致性...");
                k = DelFromGmailBaseFriends(listGoogleContactIDs);
                listBoxLogs.Items.Add("Gmail 的数据一致性检查完毕。");
                strMsg += "，删除 " + k + " 个";
            }
            strMsg += "。";
            listBoxLogs.Items.Add(strMsg);
            listBoxLogs.SelectedIndex = listBoxLogs.Items.Count - 1;
            notifyIconMain.ShowBalloonTip(3000, Application.ProductName, "从 飞翔通讯录 到 Gmail 同步完成！\r\n" + strMsg, ToolTipIcon.Info);
            listBoxLogs.Items.Add("从 飞翔通讯录 到 Gmail 同步完成！");
            // The reader stays open for the whole loop while other commands run on the same
            // connection, and is closed only here.
            reader.Close();
        }
        /// <summary>
        /// Fetches the full contact feed again and deletes each contact whose short ID is not in
        /// the list, returning the number of successful deletes. There is no empty-list check, so
        /// when no local row reached Gmail the list is empty and every contact in the feed is
        /// deleted.
        /// </summary>
        private int DelFromGmailBaseFriends(List<string> ListContactIDs)
        {
            int k = 0;
            Feed<Google.Contacts.Contact> feed1 = cr.GetContacts();
            foreach (Google.Contacts.Contact c in feed1.Entries)
            {
                string cid = c.Id.Substring(c.Id.LastIndexOf('/') + 1);
                string title = c.Title;
                if (ListContactIDs.IndexOf(cid) < 0)
                {
                    try
                    {
                        // A failed delete is logged and not counted, and the loop continues with
                        // the next contact.
                        cr.Delete(c);
                        listBoxLogs.Items.Add("从 Gmail 成功删除不一致联系人 " + title + "(" + cid + ") ！");
                        k++;
                    }
                    catch
                    {
                        listBoxLogs.Items.Add("从 Gmail 删除不一致联系人 " + title + "(" + cid + ") 失败！");
                    }
                }
            }
            return k;
        }

        /// <summary>
        /// ADO.NET parameters need DBNull.Value rather than null to send SQL NULL; every other
        /// value, empty strings included, passes through unchanged.
        /// </summary>
        private object SqlNull(object obj)
        {
            if (obj == null) return DBNull.Value;
            return obj;
        }

        private void FormGMail_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Releases the shared connection when the form closes, including the automatic close
            // started by tmrMain.
            conn.Close();
        }

        /// <summary>
        /// Parses the switches, disables every option until login, opens the database, and then
        /// either shows the window or runs an unattended login, sync and log write.
        /// </summary>
        private void FormGMail_Shown(object sender, EventArgs e)
        {
            for (int i = 0; i < Program.argsList.Count; i++)
            {
                string strArg = Program.argsList[i];
                // /U: and /P: must start the argument, and the value is everything after the
                // three-character prefix, e.g. "/U:name" gives "name". The other switches must
                // match exactly, and unknown arguments are ignored.
                if (strArg.IndexOf("/U:") == 0)
                {
                    strUsername = strArg.Substring(3);
                }
                else if (strArg.IndexOf("/P:") == 0)
                {
                    strPassword = strArg.Substring(3);
                }
                else if (strArg == "/GmailToFriends")
                {
                    // If both direction switches appear, the later one wins for syncDirection, and
                    // checking its radio button clears the other because both sit directly on the
                    // form.
                    syncDirection = SyncDirection.sdGmailToFriends;
                    rdBtnGmailToFriends.Checked = true;
                }
                else if (strArg == "/FriendsToGmail")
                {
                    syncDirection = SyncDirection.sdFriendsToGmail;
                    rdBtnFriendsToGmail.Checked = true;
                }
                else if (strArg == "/SyncDeleteDown")
                {
                    chkBoxSyncDeleteDown.Checked = true;
                }
                else if (strArg == "/SyncDeleteUp")
                {
                    chkBoxSyncDeleteUp.Checked = true;
                }
                else if (strArg == "/SyncPhotoDown")
                {
                    chkBoxSyncPhotoDown.Checked = true;
                }
                else if (strArg == "/SyncPhotoUp")
                {
                    chkBoxSyncPhotoUp.Checked = true;
                }
                else if (strArg == "/AutoSync")
                {
                    IsAutoSync = true;
                }
            }
            txtBxUsername.Text = strUsername;
            txtBxPassword.Text = strPassword;
            // Setting Checked above fired the CheckedChanged handlers that enabled the matching
            // check boxes; these lines disable them again, and after login they come back only
            // when a radio button's checked state changes.
            rdBtnGmailToFriends.Enabled = false;
            rdBtnFriendsToGmail.Enabled = false;
            chkBoxSyncDeleteDown.Enabled = false;
            chkBoxSyncDeleteUp.Enabled = false;
            chkBoxSyncPhotoDown.Enabled = false;
            chkBoxSyncPhotoUp.Enabled = false;
            btnSync.Enabled = false;

            // Data Source is a relative path, so Friends.dat is resolved against the process's
            // current directory, not necessarily the executable's folder that SyncLogFileName
            // uses.
            string connectionStr = 
                            @"Provider=Microsoft.Jet.OLEDB.4.0;" + 
                            @"Data Source=Friends.dat;" + 
                            @"Jet OLEDB:Database Password=DB_PASSWORD_PLACEHOLDER;" +
                            @"Persist Security Info=False";  

            conn =new OleDbConnection(connectionStr);
            try
            {
                // A failed open ends the message loop through Application.ExitThread, and the
                // return keeps the rest of this handler from running without a connection.
                conn.Open();
            }
            catch
            {
                MessageBox.Show("数据库文件连接错误！请重新安装本程序。", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                Application.ExitThread();
                return;
            }

            //面板显示
            if (strUsername != "" && strPassword != "" && syncDirection > SyncDirection.sdNone && IsAutoSync)
            {
                // The form stays hidden while login and sync run from here; tray balloons still
                // report progress.
                Visible = false;
                btnLogin_Click(sender, e);
                if (IsLogin)
                {
                    btnSync_Click(sender, e);
                    // The log is overwritten on each run, and only when the login succeeded.
                    StreamWriter sw = new StreamWriter(SyncLogFileName, false);
                    for (int i = 0; i < listBoxLogs.Items.Count; i++)
                    {
                        sw.WriteLine(listBoxLogs.Items[i].ToString());
                    }
                    sw.Close();
                }
                // The close countdown starts whether or not the login succeeded, so an automatic
                // run always ends on its own.
                tmrMain.Enabled = true;
            }
            else
            {
                Visible = true;
            }

        }

        /// <summary>
        /// Validates the two boxes, then builds the service objects from them. IsLogin is raised
        /// first and lowered only in the catch, so it ends true only when every step in the try ran
        /// without an exception; only then are the direction buttons and btnSync enabled.
        /// </summary>
        private void btnLogin_Click(object sender, EventArgs e)
        {
            if (txtBxUsername.Text == "")
            {
                MessageBox.Show("账号不能为空！", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            if (txtBxPassword.Text == "")
            {
                MessageBox.Show("密码不能为空！", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            IsLogin = true;
            strUsername = txtBxUsername.Text;
            try
            {
                notifyIconMain.ShowBalloonTip(3000, Application.ProductName, txtBxUsername.Text + " 正在登陆 Gmail ...", ToolTipIcon.Info);
                cs = new ContactsService("Cymetor GoogleGMailAgent");           // define a service
                cs.setUserCredentials(txtBxUsername.Text, txtBxPassword.Text);   // set permission = this username and password
                // The token request is the network call that actually checks the credentials; a
                // wrong password or a missing connection throws here.
                AuthToken = cs.QueryAuthenticationToken();                       // get authentication token
                // cr is built from its own RequestSettings with the same credentials; AutoPaging
                // makes every feed it returns span all pages.
                rs = new RequestSettings("Cymetor GoogleGMailAgent", txtBxUsername.Text, txtBxPassword.Text);
                rs.AutoPaging = true;
                cr = new ContactsRequest(rs);
                notifyIconMain.ShowBalloonTip(3000, Application.ProductName, txtBxUsername.Text + " 登陆 Gmail 成功！", ToolTipIcon.Info);

            }
            catch
            {
                IsLogin = false;
                notifyIconMain.ShowBalloonTip(3000, Application.ProductName, txtBxUsername.Text + " 登陆 Gmail 失败！", ToolTipIcon.Error);
            }
            // A failed attempt does not disable controls enabled by an earlier login, but IsLogin
            // is now false, so btnSync_Click returns at once.
            if (IsLogin)
            {
                rdBtnGmailToFriends.Enabled = true;
                rdBtnFriendsToGmail.Enabled = true;
                btnSync.Enabled = true;
            }
        }

        private void rdBtnGmailToFriends_CheckedChanged(object sender, EventArgs e)
        {
            // The down boxes apply only to Gmail-to-local syncs; because both radios share the
            // form, this runs for the button being checked and for the one being cleared.
            chkBoxSyncDeleteDown.Enabled = rdBtnGmailToFriends.Checked;
            chkBoxSyncPhotoDown.Enabled = rdBtnGmailToFriends.Checked;
        }

        private void rdBtnFriendsToGmail_CheckedChanged(object sender, EventArgs e)
        {
            // The up boxes apply only to local-to-Gmail syncs, enabled and disabled the same way
            // as the down boxes.
            chkBoxSyncDeleteUp.Enabled = rdBtnFriendsToGmail.Checked;
            chkBoxSyncPhotoUp.Enabled = rdBtnFriendsToGmail.Checked;
        }

        #region Friend Methods
        /// <summary>
        /// Returns the Gmail group whose title equals the fixed name below. The scan has no break,
        /// so with duplicate titles the last match wins. When none exists a group with that title
        /// is inserted; if the insert throws, the exception is swallowed and null is returned.
        /// </summary>
        private Google.Contacts.Group CreateFriendsDefaultContactGroup()
        {
            Google.Contacts.Group DefaultContactGroup = null;

            bool isExisted = false;
            // The whole group feed is read, across all pages, for this one title check.
            Feed<Google.Contacts.Group> feed = cr.GetGroups();
            foreach (Google.Contacts.Group glist in feed.Entries)
            {
                if (glist.Title == "飞翔通讯录")
                {
                    isExisted = true;
                    DefaultContactGroup = glist;
                }
            }
            if (!isExisted)
            {
                //新建默认联系人组
                Google.Contacts.Group newCG = new Google.Contacts.Group();
                newCG.Title = "飞翔通讯录";
                try
                {
                    // New groups go into the account's full groups feed built from strUsername.
                    Google.Contacts.Group nCG = cr.Insert(new Uri("https://www.google.com/m8/feeds/groups/" + strUsername + "/full"), newCG);
                    DefaultContactGroup = nCG;
                }
                catch
                {
                }
            }
            return DefaultContactGroup;
        }

        #region Bookmark Methods
        /// <summary>
        /// 创建本地书签
        /// </summary>
        /// <returns>根书签ID</returns>
        private int CheckFriendsBookmarks()
        {
            int BookmarkRootID = FriendsBookmarkExists( GCBookmarkName, 0);
            bool InsertReturn = false;
            if (BookmarkRootID == -1 )
            {
                // The root gets the current time as its update time and the same text as name and
                // Google ID.
                InsertReturn = CreateFriendsBookmarks(GCBookmarkName, 0, DateTime.Now, GCBookmarkName);
                listBoxLogs.Items.Add("新建 书签 Google Contacts "+ (InsertReturn?"成功":"失败")+"。");
            }
            else
            {
                InsertReturn = true;
            }
            if (InsertReturn)
            {
                // The insert does not return the new ID, so the root is looked up again before its
                // children are handled.
                BookmarkRootID = FriendsBookmarkExists( GCBookmarkName, 0);
                List<int> BookmarkIDs = new List<int>();
                Feed<Google.Contacts.Group> feed1 = cr.GetGroups();
                foreach (Google.Contacts.Group gp in feed1.Entries)
                {
                    // System group titles are stored under their local names; all other titles are
                    // kept as they are.
                    string GroupName = TranslateGroupName(gp.Title, true);
                    // 分组的GUID
                    string GroupGUID = gp.Self.Substring(gp.Self.LastIndexOf('/') + 1);
                    // Bookmarks are matched by group ID, not by title, so renaming a group in
                    // Gmail updates its existing bookmark instead of adding a new one.
                    int GroupID = FriendsBookmarkExists(GroupGUID, BookmarkRootID);
                    if (GroupID == -1)
                    {
                        CreateFriendsBookmarks(GroupName, BookmarkRootID, gp.Updated, GroupGUID);
                        // InsertReturn still holds the root result, which is true on this branch,
                        // so the lookup result is added after every create attempt; a failed
                        // create adds -1.
                        if (InsertReturn)
                        {
                            BookmarkIDs.Add(FriendsBookmarkExists(GroupGUID, BookmarkRootID));
                        }
                    }
                    else
                    {
                        // UpdateFriendsBookmarks changes the row only when its stored time is
                        // older than Gmail's; the ID is kept either way so the deletion step
                        // spares it.
                        UpdateFriendsBookmarks(GroupID, GroupName, gp.Updated);
                        BookmarkIDs.Add(GroupID);
                    }
                }
                if (chkBoxSyncDeleteDown.Checked)
                {
                    // Runs only after every group was matched, so bookmarks just created or
                    // refreshed are already in BookmarkIDs.
                    DelFriendsBookmarksBatch(BookmarkIDs, BookmarkRootID);
                }
            }
            return BookmarkRootID;
        }

        /// <summary>
        /// Returns the bBookmarkID of the first bookmark with that bBookmarkGoogleID under parent
        /// bkParent, or -1 when there is none. Callers pass a group ID, the root constant, or the
        /// glists entries filled by MyContact.GetGroupNames.
        /// </summary>
        private int FriendsBookmarkExists(string bkGoogleID, int bkParent)
        {
            string strQuery;
            // bkParent is an int and is concatenated as a number; only the Google ID goes through
            // a parameter.
            strQuery = "SELECT * FROM Bookmarks WHERE bBookmarkGoogleID = @bBookmarkGoogleID AND bBookmarkParent = " + bkParent;
            OleDbCommand cmd1 = new OleDbCommand(strQuery, conn);
            cmd1.Parameters.Add("@bBookmarkGoogleID", OleDbType.VarWChar, 255);
            cmd1.Parameters["@bBookmarkGoogleID"].Value = bkGoogleID;
            OleDbDataReader read1 = cmd1.ExecuteReader();
            int Rint = -1;
            if (read1.Read())
            {
                Rint = Convert.ToInt32(read1["bBookmarkID"]);
            }
            read1.Close();
            return Rint;
        }
        /// <summary>
        /// 批量删除本地bookmark
        /// </summary>
        /// <param name="bkIDs"></param>
        /// <returns></returns>
        private bool DelFriendsBookmarksBatch(List<int> bkIDs, int bkRootID)
        {
            bool flag = true;
            List<int> bkIDs1 = new List<int>();
            string strQuery = "SELECT * FROM Bookmarks WHERE bBookmarkParent = " + bkRootID;
            OleDbCommand cmd = new OleDbCommand(strQuery, conn);
            OleDbDataReader reader = cmd.ExecuteReader();
            while (reader.Read())
            {
                int bkid = Convert.ToInt32(reader["bBookmarkID"]);
                bool IsRefreshed = false;
                for (int i = 0; i < bkIDs.Count; i++)
                {
                    if (bkid == bkIDs[i])
                    {
                        IsRefreshed = true;
                        break;
                    }
                }
                if (!IsRefreshed)
                {
                    bkIDs1.Add(bkid);
                }
            }
            // The IDs to remove are collected first and the reader is closed before any DELETE
            // runs.
            reader.Close();
            for (int i = 0; i < bkIDs1.Count; i++)
            {
                bool delRInt = DelFriendsBookmark(bkIDs1[i]);
                // flag is AND-combined, so one failed delete makes the whole batch report false
                // while the remaining deletes still run.
                flag &= delRInt;
                listBoxLogs.Items.Add( "删除 书签 (ID:" + bkIDs1[i] + ") " + (delRInt ? "成功" : "失败") + "。");
            }
            return flag;
        }
        /// <summary>
        /// Link rows in BookmarkFriLst go first so none is left pointing at a removed bookmark, and
        /// the bookmark itself is deleted only if that step did not throw. Returns false when the
        /// bookmark row was not found.
        /// </summary>
        private bool DelFriendsBookmark(int bkID)
        {
            bool flag;
            string strQueryDel1 = @"DELETE FROM BookmarkFriLst WHERE bBookmarkID = " + bkID;
            OleDbCommand cmdD = new OleDbCommand(strQueryDel1, conn);
            try
            {
                cmdD.ExecuteNonQuery();
                flag = true;
            }
            catch (Exception)
            {
                flag = false;
            }
            if (flag)
            {
                string strQueryDel2 = @"DELETE FROM Bookmarks WHERE bBookmarkID = " + bkID;
                // The same command object is reused with the second statement.
                cmdD.CommandText = strQueryDel2;
                try
                {
                    if (cmdD.ExecuteNonQuery() > 0)
                    {
                        flag = true;
                    }
                    else
                    {
                        flag = false;
                    }
                }
                catch (Exception)
                {
                    flag = false;
                }
            }
            return flag;
        }
        /// <summary>
        /// 创建本地书签
        /// </summary>
        /// <param name="bkName"></param>
        /// <param name="bkParent"></param>
        /// <param name="UpdateDate"></param>
        /// <param name="bkGoogleID"></param>
        /// <returns></returns>
        private bool CreateFriendsBookmarks(string bkName, int bkParent, DateTime UpdateDate, string bkGoogleID)
        {
            bool flag = false;
            string InsertString;
            InsertString = @"INSERT INTO Bookmarks(bBookmarkName, bBookmarkParent, bBookmarkCreateDateTime, bBookmarkUpdateDateTime, bBookmarkGoogleID) 
                                            VALUES(@bBookmarkName, @bBookmarkParent, @bBookmarkCreateDateTime, @bBookmarkUpdateDateTime, @bBookmarkGoogleID)";
            OleDbCommand myCommandI = new OleDbCommand(InsertString, conn);
            myCommandI.Parameters.Add("@bBookmarkName", OleDbType.VarWChar, 255);
            myCommandI.Parameters["@bBookmarkName"].Value = bkName;
            myCommandI.Parameters.Add("@bBookmarkParent", OleDbType.Integer);
            myCommandI.Parameters["@bBookmarkParent"].Value = bkParent;
            myCommandI.Parameters.Add("@bBookmarkCreateDateTime", OleDbType.Date);
            myCommandI.Parameters["@bBookmarkCreateDateTime"].Value = DateTime.Now;
            myCommandI.Parameters.Add("@bBookmarkUpdateDateTime", OleDbType.Date); 
            myCommandI.Parameters["@bBookmarkUpdateDateTime"].Value = UpdateDate;
            myCommandI.Parameters.Add("@bBookmarkGoogleID", OleDbType.VarWChar, 255); 
            myCommandI.Parameters["@bBookmarkGoogleID"].Value = bkGoogleID;
            try
            {
                if (myCommandI.ExecuteNonQuery() > 0)
                {
                    flag = true;
                    listBoxLogs.Items.Add("新建 书签 " + bkName + " 成功。");
                }
                else { flag = false; }
            }
            catch (Exception)
            {
                flag = false;
                listBoxLogs.Items.Add("新建 书签 " + bkName + " 失败。");
            }
            return flag;
        }
        /// <summary>
        /// Renames the bookmark and stamps UpdateDate only when its stored update time is earlier,
        /// so an unchanged Gmail group leaves the row alone and the method returns false without a
        /// log line.
        /// </summary>
        private bool UpdateFriendsBookmarks(int bkID, string bkName, DateTime UpdateDate)
        {
            bool flag;
            string UpdateString;
            // UpdateDate is turned into text by DateTime.ToString and placed between # marks as a
            // Jet date literal; the name is the only parameter, so positional binding has just one
            // slot.
            UpdateString = "UPDATE Bookmarks SET bBookmarkName = @bBookmarkName, bBookmarkUpdateDateTime = #" + UpdateDate + "# WHERE bBookmarkID = " + bkID + " AND bBookmarkUpdateDateTime < #" + UpdateDate + "#";
            OleDbCommand myCommandU = new OleDbCommand(UpdateString, conn);
            myCommandU.Parameters.Add("@bBookmarkName", OleDbType.VarWChar, 255);
            myCommandU.Parameters["@bBookmarkName"].Value = bkName;
            try
            {
                if (myCommandU.ExecuteNonQuery() > 0)
                {
                    flag = true;
                    listBoxLogs.Items.Add("更新 书签 " + bkName + " 成功。");
                }
                else { flag = false; }
            }
            catch (Exception)
            {
                flag = false;
                listBoxLogs.Items.Add("更新 书签 " + bkName + " 失败。");
            }
            return flag;
        }
        /// <summary>
        /// 中英文分组名转换
        /// </summary>
        /// <param name="oldName"></param>
        /// <param name="EntoCn"></param>
        /// <returns></returns>
        private string TranslateGroupName(string oldName, bool EntoCn)
        {
            string[] enName = new string[4] { "System Group: My Contacts", "System Group: Friends", "System Group: Family", "System Group: Coworkers" };
            string[] cnName = new string[4] { "通讯录", "朋友", "家人", "同事" };
            string gName = oldName;
            for (int i = 0; i < 4; i++)
            {
                if (EntoCn && enName[i] == oldName)
                {
                    gName = cnName[i];
                    break;
                }
                if (!EntoCn && cnName[i] == oldName)
                {
                    gName = enName[i];
                    break;
                }
            }
            return gName;
        }
        #endregion FriendsBookmarkMethods

        #region FriendsBookmarkFriLstMethods
        /// <summary>
        /// 同步联系人组与标签关系
        /// </summary>
        private bool AddBookmarkFriLst(int bBookmarkID, int bFriendsID)
        {
            bool flag;
            string strQuery;
            // Both IDs are ints and are concatenated as numbers into the query.
            strQuery = "SELECT * FROM BookmarkFriLst WHERE bBookmarkID = " + bBookmarkID + " AND bFriendsID =" + bFriendsID;
            OleDbCommand cmd = new OleDbCommand(strQuery, conn);
            OleDbDataReader reader = cmd.ExecuteReader();
            bool IsRefreshed = false;
            if (reader.Read())
            {
                IsRefreshed = true;
            }
            reader.Close();
            if (!IsRefreshed)
            {
                strQuery = "INSERT INTO BookmarkFriLst(bBookmarkID, bFriendsID) VALUES (" + bBookmarkID + ", " + bFriendsID + ")";
                OleDbCommand cmdI = new OleDbCommand(strQuery, conn);
                try
                {
                    if (cmdI.ExecuteNonQuery() > 0)
                    {
                        flag = true;
                        listBoxLogs.Items.Add("  新建 书签关系 (ID:" + bBookmarkID + ") 成功。");
                    }
                    else { flag = false; }
                }
                catch (Exception)
                {
                    flag = false;
                    listBoxLogs.Items.Add("  新建 书签关系 (ID:" + bBookmarkID + ") 失败。");
                }
            }
            else
            {
                flag = false;
            }
            return flag;
        }
        /// <summary>
        /// 批量删除本地bookmarkfrilst
        /// </summary>
        /// <param name="bBookmarkIDs"></param>
        /// <param name="bFriendsID"></param>
        /// <returns></returns>
        private bool DelBookmarkFriLstBatch(List<int> bBookmarkIDs, int bFriendsID)
        {
            bool flag = true;
            string strQuery1 = "SELECT * FROM BookmarkFriLst WHERE bFriendsID = " + bFriendsID;
            OleDbCommand cmd1 = new OleDbCommand(strQuery1, conn);
            OleDbDataReader reader1 = cmd1.ExecuteReader();
            while (reader1.Read())
            {
                int bkid=Convert.ToInt32(reader1["bBookmarkID"]);
                bool HasDeleted = false;
                for (int i = 0; i < bBookmarkIDs.Count; i++)
                {
                    if (bkid == bBookmarkIDs[i])
                    {
                        HasDeleted = true;
                        break;
                    }
                }
                if (!HasDeleted)
                {
                    // The deletes run while reader1 is still open on the same connection.
                    bool tReturn = DelBookmarkFriLst(bkid, bFriendsID);
                    flag &= tReturn;
                    listBoxLogs.Items.Add("  删除 书签关系 (ID:" + bkid + ") " + (tReturn ? "成功" : "失败，可能是本地该书签关系已经不存在了") + "。");
                }
            }
            reader1.Close();
            return flag;
        }
        /// <summary>
        /// Returns true only when a matching link row was actually deleted.
        /// </summary>
        private bool DelBookmarkFriLst(int bBookmarkID, int bFriendsID)
        {
            bool flag;
            string strQuery1;
            strQuery1 = "DELETE FROM BookmarkFriLst WHERE bBookmarkID = " + bBookmarkID + " AND bFriendsID = " + bFriendsID;
            OleDbCommand cmdR = new OleDbCommand(strQuery1, conn);
            try
            {
                if (cmdR.ExecuteNonQuery() > 0)
                {
                    flag = true;
                }
                else 
                { 
                    flag = false; 
                }
            }
            catch (Exception)
            {
                flag = false; 
            }
            return flag;
        }
        #endregion FriendsBookmarkFriLstMethods

        #region GoogleContactMethods
        /// <summary>
        /// Returns the first uID whose uGoogleContactID matches, or -1; rows in any record status
        /// match.
        /// </summary>
        private int GoogleContactIDtoFrindsID(string GoogleContactID)
        {
            string strQuery = "SELECT uID, uGoogleContactID FROM FriendsList WHERE uGoogleContactID = @uGoogleContactID";
            OleDbCommand cmd = new OleDbCommand(strQuery, conn);
            cmd.Parameters.Add("@uGoogleContactID", OleDbType.VarWChar, 255);
            cmd.Parameters["@uGoogleContactID"].Value = GoogleContactID;
            OleDbDataReader reader = cmd.ExecuteReader();
            int Rint = -1;
            if (reader.Read())
            {
                Rint = Convert.ToInt32(reader["uID"]);
            }
            reader.Close();
            return Rint;
        }
        #endregion GoogleContactMethods

        #region GoogleGroupsMethods
        //根据本地书签，同步到服务器的分组
        private int CheckGoogleGroups()
        {
            // Without a root bookmark this is -1 and the queries below return no rows, so nothing
            // is created and, with the up-delete box checked, every Gmail group becomes a deletion
            // candidate.
            int BookmarkRootID = FriendsBookmarkExists(GCBookmarkName, 0);
            string strQuery = "SELECT * FROM Bookmarks WHERE bBookmarkParent = " + BookmarkRootID;
            OleDbCommand cmd = new OleDbCommand(strQuery, conn);
            OleDbDataReader reader = cmd.ExecuteReader();
            while (reader.Read())
            {
                string gName = Convert.ToString(reader["bBookmarkName"]);
                int gBID = Convert.ToInt32(reader["bBookmarkID"]);
                string gGID = reader["bBookmarkGoogleID"].ToString();
                if (string.IsNullOrEmpty(gGID))
                {
                    bool tReturn = CreateGoogleGroup(gName, gBID);
                    listBoxLogs.Items.Add("  新建 分组 " + Convert.ToString(reader["bBookmarkName"]) + " " + (tReturn ? "成功" : "失败") + "。");
                }
                else
                {
                    Google.Contacts.Group group = null;
                    try
                    {
                        // Groups are read from the base feed; any failure, including one raised
                        // inside UpdateGoogleGroup, falls into the catch below and creates a new
                        // group whose ID replaces the stored one.
                        group = cr.Retrieve<Google.Contacts.Group>(new Uri("https://www.google.com/m8/feeds/groups/" + strUsername + "/base/" + gGID));
                        // Gmail is renamed only when its Updated time is strictly earlier than the
                        // bookmark's update time; CreateGoogleGroup and UpdateGoogleGroup copy
                        // Gmail's time onto the bookmark so the times start out equal.
                        if (DateTime.Parse(group.Updated.ToString()) < DateTime.Parse(reader["bBookmarkUpdateDateTime"].ToString()))
                        {
                            bool UpdateGroup = UpdateGoogleGroup(gName, gGID, gBID);
                            listBoxLogs.Items.Add("  更新 分组 " + Convert.ToString(reader["bBookmarkName"]) + " " + (UpdateGroup ? "成功" : "失败") + "。");
                        }
                    }
                    catch
                    {
                        bool CreateGroup = CreateGoogleGroup(gName, gBID);
                        listBoxLogs.Items.Add("  新建 分组 " + Convert.ToString(reader["bBookmarkName"]) + " " + (CreateGroup ? "成功" : "失败") + "。");
                    }
                }
            }
            reader.Close();
            //同步删除
            List<string> bkGIDs = new List<string>();
            // The query is run again because CreateGoogleGroup may have filled in Google IDs
            // during the first loop.
            OleDbCommand cmd2 = new OleDbCommand(strQuery, conn);
            OleDbDataReader reader2 = cmd2.ExecuteReader();
            while (reader2.Read())
            {
                string bkGID = reader2["bBookmarkGoogleID"].ToString();
                bkGIDs.Add(bkGID);
            }
            reader2.Close();
            if (chkBoxSyncDeleteUp.Checked)
            {
                Feed<Google.Contacts.Group> glists = cr.GetGroups();
                List<Google.Contacts.Group> RefreshedGLists = new List<Google.Contacts.Group>();
                foreach (Google.Contacts.Group glist in glists.Entries)
                {
                    // 分组的GUID
                    string GroupGUID = glist.Self.Substring(glist.Self.LastIndexOf('/') + 1);
                    // Gmail groups are identified by the last segment of Self, the same form
                    // CreateGoogleGroup and CheckFriendsBookmarks store.
                    if (bkGIDs.IndexOf(GroupGUID) < 0)
                    {
                        RefreshedGLists.Add(glist);
                    }
                }
                for (int i = 0; i < RefreshedGLists.Count; i++)
                {
                    // The title is captured before the delete so the log line can show it.
                    string lstTitle = "";
                    bool dReturn = true;
                    try
                    {
                        lstTitle = RefreshedGLists[i].Title;
                        cr.Delete(RefreshedGLists[i]);
                    }
                    catch
                    {
                        dReturn = false;
                    }
                    listBoxLogs.Items.Add("  删除 分组 " +  lstTitle + " " + (dReturn ? "成功" : "失败，可能 Gmail 中已经不存在该分组了") + "。");
                }
            }
            return 1;
        }
        /// <summary>
        /// 同步联系人组与书签
        /// </summary>
        private bool CreateGoogleGroup(string ggpName, int bkID)
        {
            //record new Google group ID
            bool flag = true;
            Google.Contacts.Group newgroup = new Google.Contacts.Group();
            newgroup.Title = ggpName;
            Google.Contacts.Group updatedGContact = null;
            try
            {
                updatedGContact = cr.Insert<Google.Contacts.Group>(new Uri("https://www.google.com/m8/feeds/groups/" + strUsername + "/full"), newgroup);
            }
            catch
            {
                flag = false;
            }
            if (flag)
            {
                string strNewGID = updatedGContact.Self.Substring(updatedGContact.Self.LastIndexOf('/') + 1);
                // Gmail's timestamp is embedded as a # date literal through ToString; the group ID
                // is the only parameter.
                string UpdateString = "UPDATE Bookmarks SET bBookmarkGoogleID = @bBookmarkGoogleID, bBookmarkUpdateDateTime = #" + updatedGContact.Updated + "# WHERE bBookmarkID = " + bkID;
                OleDbCommand myCommandU = new OleDbCommand(UpdateString, conn);
                myCommandU.Parameters.Add("@bBookmarkGoogleID", OleDbType.VarWChar, 255);
                myCommandU.Parameters["@bBookmarkGoogleID"].Value = strNewGID;
                try
                {
                    if (myCommandU.ExecuteNonQuery() > 0)
                    {
                        flag = true;
                    }
                    else { flag = false; }
                }
                catch (Exception)
                {
                    flag = false;
                }
            }
            return flag;
        }
        /// <summary>
        /// Renames the Gmail group and copies its new Updated time onto the bookmark. Retrieve sits
        /// outside the try, so a failure to load the group propagates to CheckGoogleGroups, which
        /// then creates a fresh group.
        /// </summary>
        private bool UpdateGoogleGroup(string ggpName, string bkGoogleID, int bkID)
        {
            bool flag = true;
            Google.Contacts.Group group = cr.Retrieve<Google.Contacts.Group>(new Uri("https://www.google.com/m8/feeds/groups/" + strUsername + "/base/" + bkGoogleID));
            group.Title = ggpName;
            Google.Contacts.Group updatedGContact = null;
            try
            {
                updatedGContact = cr.Update(group);
            }
            catch
            {
                flag = false;
            }
            if (flag)
            {
                string UpdateString = "UPDATE Bookmarks SET bBookmarkUpdateDateTime = #" + updatedGContact.Updated + "# WHERE bBookmarkID = " + bkID;
                OleDbCommand myCommandU = new OleDbCommand(UpdateString, conn);
                try
                {
                    if (myCommandU.ExecuteNonQuery() > 0)
                    {
                        flag = true;
                    }
                    else { flag = false; }
                }
                catch (Exception)
                {
                    flag = false;
                }
            }
            return flag;
        }
        /// <summary>
        /// Joins the friend's links with bookmarks under the root and loads each linked Gmail
        /// group. Groups that fail to load are skipped silently, so the result can be shorter than
        /// the link list; an empty result keeps existing memberships on update and selects the
        /// default group on insert.
        /// </summary>
        private List<Google.Contacts.Group> GetGoogleContactGroups(int uID)
        {
            List<Google.Contacts.Group> rs = new List<Google.Contacts.Group>();
            int BookmarkRootID = FriendsBookmarkExists(GCBookmarkName, 0);
            string strQuery = "SELECT * FROM Bookmarks, BookmarkFriLst WHERE Bookmarks.bBookmarkID = BookmarkFriLst.bBookmarkID AND Bookmarks.bBookmarkParent = " + BookmarkRootID + " AND bFriendsID = " + uID;
            OleDbCommand cmd = new OleDbCommand(strQuery, conn);
            OleDbDataReader reader = cmd.ExecuteReader();
            while (reader.Read())
            {
                string gky = reader["bBookmarkGoogleID"].ToString();
                try
                {
                    Google.Contacts.Group gattr = cr.Retrieve<Google.Contacts.Group>(new Uri("https://www.google.com/m8/feeds/groups/" + strUsername + "/base/" + gky));
                    rs.Add(gattr);
                }
                catch { }
            }
            reader.Close();
            return rs;
        }
        #endregion GoogleGroupsMethods

        #region GoogleContactPhotoMethods
        /// <summary>
        /// Uploads the stored picture when uPicExt is anything other than "*". When it is "*" and
        /// the up-delete box is checked, the contact's Gmail photo, if it has one, is deleted
        /// together with its ETag. Returns true when nothing had to change or the row was not
        /// found.
        /// </summary>
        public bool SyncFriendsPicToContactPhote(Google.Contacts.Contact contact, int FriendID)
        {
            bool flag = true;
            string strQuery = "SELECT * FROM FriendsList WHERE uID = " + FriendID;
            OleDbCommand cmd = new OleDbCommand(strQuery, conn);
            OleDbDataReader reader = cmd.ExecuteReader();
            if (reader.Read())
            {
                string TempString = reader["uPicExt"].ToString();
                // A NULL uPicExt reads as an empty string, which counts as having a picture here.
                if (TempString != null && TempString != "*")
                {
                    // uPicture is read as a byte array and wrapped in a stream for the upload.
                    MemoryStream pstream = new MemoryStream((byte[])reader["uPicture"]);
                    flag = AddContactPhoto(contact, pstream);
                    listBoxLogs.Items.Add("  更新图片" + (flag ? "成功" : "失败") + "。");
                }
                else
                {
                    if (chkBoxSyncDeleteUp.Checked)
                    {
                        if (contact.PhotoUri!=null)
                        {
                            try
                            {
                                // The delete request goes through the underlying service,
                                // addressed by PhotoUri and PhotoEtag.
                                cr.Service.Delete(contact.PhotoUri, contact.PhotoEtag);
                                listBoxLogs.Items.Add("  删除图片成功。"); 
                            }
                            catch
                            {
                                flag = false;
                                listBoxLogs.Items.Add("  删除图片失败。");
                            }
                        }
                    }
                }
            }
            reader.Close();
            return flag;
        }
        #region AddGoogleContactPhoto
        /// <summary>
        /// 将照片上传至服务器
        /// </summary>
        /// <param name="contact">此联系人</param>
        /// <param name="photoStream">照片流</param>
        /// <returns></returns>
        public bool AddContactPhoto(Google.Contacts.Contact contact, Stream photoStream)
        {
            bool flag = true;
            try
            {
                cr.SetPhoto(contact, photoStream);
            }
            catch
            {
                flag = false;
            }
            return flag;
        }
        #endregion AddGoogleContactPhoto
        /// <summary>
        /// Downloads the contact's photo into uPicture with uPicExt "jpg". GetPhoto is tried first;
        /// on GDataNotModifiedException the photo is fetched by a plain HTTP request authorized
        /// with AuthToken. Other exceptions are not caught here and reach the caller's try. With no
        /// photo bytes the picture is cleared and the row marked "*".
        /// </summary>
        public bool SyncContactPhotoToFriendsPic(Google.Contacts.Contact contact, string FriendID)
        {
            bool flag = false;
            string strUp = @"UPDATE FriendsList SET uPicture = @uPicture, uPicExt = @uPicExt WHERE uID = @uID";
            Stream imgStream = null;
            byte[] bs = null;
            try
            {
                imgStream = cr.GetPhoto(contact);
                if (imgStream != null)
                {
                    // A zero-length stream leaves bs null, which sends the method to the clearing
                    // branch below.
                    int image_length = Convert.ToInt32(imgStream.Length);
                    if (image_length > 0)
                    {
                        bs = new byte[image_length];
                        imgStream.Read(bs, 0, image_length);
                    }
                    imgStream.Close();
                }
            }
            catch (Google.GData.Client.GDataNotModifiedException)
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create( contact.PhotoUri);
                // The fallback request is authorized with the token from login rather than through
                // cr.
                string requestHeader = "GoogleLogin auth=" + this.AuthToken;
                request.Headers.Add("Authorization", requestHeader);
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                Stream instream = response.GetResponseStream();
                bs = new byte[1024];
                List<byte> mbs = new List<byte>();
                int byteread = 0;
                do//read
                {
                    // Full 1024-byte chunks are appended whole, and a shorter read is first copied
                    // into an exact-size array. Example: reads of 1024, 1024, 452 and 0 bytes give
                    // 2500 bytes; the final read of 0 appends nothing and ends the loop.
                    byteread = instream.Read(bs, 0, bs.Length);
                    if (byteread == 1024)
                    {
                        mbs.AddRange(bs);
                    }
                    else
                    {
                        byte[] newbyte = new byte[byteread];
                        Array.Copy(bs, newbyte, byteread);
                        mbs.AddRange(newbyte);
                    }
                } while (byteread > 0);
                response.Close();
                bs = mbs.ToArray();
            }
            if (bs != null)
            {
                OleDbCommand cmdU = new OleDbCommand(strUp, conn);
                // The binary parameter is sized to the downloaded array.
                cmdU.Parameters.Add("@uPicture", OleDbType.VarBinary, bs.Length);
                cmdU.Parameters["@uPicture"].Value = bs;
                cmdU.Parameters.Add("@uPicExt", OleDbType.VarWChar, 20);
                // The stored extension is always "jpg", whatever format the downloaded bytes are
                // in.
                cmdU.Parameters["@uPicExt"].Value = "jpg";
                cmdU.Parameters.Add("@uID", OleDbType.Integer);
                cmdU.Parameters["@uID"].Value = Convert.ToInt32(FriendID);
                try
                {
                    if (cmdU.ExecuteNonQuery() > 0)
                    {
                        flag = true;
                        listBoxLogs.Items.Add("  更新图片成功。");
                    }
                    else { flag = false; }
                }
                catch
                {
                    flag = false;
                    listBoxLogs.Items.Add("  更新图片失败。");
                }
            }
            else
            {
                // Both call sites already require this box, so the clear runs whenever no photo
                // bytes were obtained.
                if (chkBoxSyncPhotoDown.Checked)
                {
                    // The extra condition skips rows already marked "*", so a photo that stays
                    // missing is not rewritten and no log line appears.
                    strUp = @"UPDATE FriendsList SET uPicture = @uPicture, uPicExt = @uPicExt WHERE uID = @uID AND uPicExt <> '*'"; //不用每次都更新
                    OleDbCommand cmdU = new OleDbCommand(strUp, conn);
                    cmdU.Parameters.Add("@uPicture", OleDbType.VarBinary);
                    cmdU.Parameters["@uPicture"].Value = SqlNull(null);
                    cmdU.Parameters.Add("@uPicExt", OleDbType.VarWChar, 20);
                    cmdU.Parameters["@uPicExt"].Value = "*";
                    cmdU.Parameters.Add("@uID", OleDbType.Integer);
                    cmdU.Parameters["@uID"].Value = Convert.ToInt32(FriendID);
                    try
                    {
                        if (cmdU.ExecuteNonQuery() > 0)
                        {
                            flag = true;
                            listBoxLogs.Items.Add("  删除图片成功。");
                        }
                        else { flag = false; }
                    }
                    catch
                    {
                        flag = false;
                        listBoxLogs.Items.Add("  删除图片失败。");
                    }
                }
            }
            return flag;
        }
        #endregion GoogleContactPhotoMethods
        #endregion Friend Methods

        private void notifyIconMain_BalloonTipClicked(object sender, EventArgs e)
        {
            // In auto mode, clicking a balloon once the sync has finished opens SyncLog.log in
            // Notepad.
            if (IsAutoSync && !IsSyncWorking)
            {
                System.Diagnostics.Process.Start("notepad.exe", SyncLogFileName);
            }
        }

        private void tmrMain_Tick(object sender, EventArgs e)
        {
            // Each tick moves the countdown toward closing; only the auto-sync path in Shown
            // enables this timer.
            closeCounter--;
            if (closeCounter < 0)
            {
                Close();
            }
        }

        private void tmrSync_Tick(object sender, EventArgs e)
        {
            // Alternates Icon_01 with Icon_02 during downloads and with Icon_03 during uploads;
            // with neither radio checked the icon is left as it is.
            if (rdBtnGmailToFriends.Checked)
            {
                if (iconCounter == 0)
                {
                    notifyIconMain.Icon = Properties.Resources.Icon_01;
                    iconCounter = 1;
                }
                else
                {
                    notifyIconMain.Icon = Properties.Resources.Icon_02;
                    iconCounter = 0;
                }
            }
            else 
            {
                if (rdBtnFriendsToGmail.Checked)
                {
                    if (iconCounter == 0)
                    {
                        notifyIconMain.Icon = GoogleGMailAgent.Properties.Resources.Icon_01;
                        iconCounter = 1;
                    }
                    else
                    {
                        notifyIconMain.Icon = GoogleGMailAgent.Properties.Resources.Icon_03;
                        iconCounter = 0;
                    }
                }            
            }
        }




    }

}
