namespace GoogleGMailAgent
{
    partial class FormGMail
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormGMail));
            this.btnSync = new System.Windows.Forms.Button();
            this.listBoxLogs = new System.Windows.Forms.ListBox();
            this.rdBtnGmailToFriends = new System.Windows.Forms.RadioButton();
            this.rdBtnFriendsToGmail = new System.Windows.Forms.RadioButton();
            this.lblUsername = new System.Windows.Forms.Label();
            this.lblPassword = new System.Windows.Forms.Label();
            this.txtBxUsername = new System.Windows.Forms.TextBox();
            this.txtBxPassword = new System.Windows.Forms.TextBox();
            this.btnLogin = new System.Windows.Forms.Button();
            this.notifyIconMain = new System.Windows.Forms.NotifyIcon(this.components);
            this.chkBoxSyncDeleteDown = new System.Windows.Forms.CheckBox();
            this.chkBoxSyncPhotoDown = new System.Windows.Forms.CheckBox();
            this.chkBoxSyncDeleteUp = new System.Windows.Forms.CheckBox();
            this.chkBoxSyncPhotoUp = new System.Windows.Forms.CheckBox();
            this.tmrMain = new System.Windows.Forms.Timer(this.components);
            this.tmrSync = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // btnSync
            // 
            this.btnSync.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSync.Location = new System.Drawing.Point(205, 439);
            this.btnSync.Name = "btnSync";
            this.btnSync.Size = new System.Drawing.Size(75, 23);
            this.btnSync.TabIndex = 0;
            this.btnSync.Text = "同步";
            this.btnSync.UseVisualStyleBackColor = true;
            this.btnSync.Click += new System.EventHandler(this.btnSync_Click);
            // 
            // listBoxLogs
            // 
            this.listBoxLogs.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.listBoxLogs.FormattingEnabled = true;
            this.listBoxLogs.ItemHeight = 12;
            this.listBoxLogs.Location = new System.Drawing.Point(12, 104);
            this.listBoxLogs.Name = "listBoxLogs";
            this.listBoxLogs.Size = new System.Drawing.Size(268, 232);
            this.listBoxLogs.TabIndex = 1;
            // 
            // rdBtnGmailToFriends
            // 
            this.rdBtnGmailToFriends.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.rdBtnGmailToFriends.AutoSize = true;
            this.rdBtnGmailToFriends.Location = new System.Drawing.Point(12, 354);
            this.rdBtnGmailToFriends.Name = "rdBtnGmailToFriends";
            this.rdBtnGmailToFriends.Size = new System.Drawing.Size(221, 16);
            this.rdBtnGmailToFriends.TabIndex = 2;
            this.rdBtnGmailToFriends.TabStop = true;
            this.rdBtnGmailToFriends.Text = "从 Google Gmail 同步到 飞翔通讯录";
            this.rdBtnGmailToFriends.UseVisualStyleBackColor = true;
            this.rdBtnGmailToFriends.CheckedChanged += new System.EventHandler(this.rdBtnGmailToFriends_CheckedChanged);
            // 
            // rdBtnFriendsToGmail
            // 
            this.rdBtnFriendsToGmail.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.rdBtnFriendsToGmail.AutoSize = true;
            this.rdBtnFriendsToGmail.Location = new System.Drawing.Point(12, 376);
            this.rdBtnFriendsToGmail.Name = "rdBtnFriendsToGmail";
            this.rdBtnFriendsToGmail.Size = new System.Drawing.Size(221, 16);
            this.rdBtnFriendsToGmail.TabIndex = 3;
            this.rdBtnFriendsToGmail.TabStop = true;
            this.rdBtnFriendsToGmail.Text = "从 飞翔通讯录 同步到 Google Gmail";
            this.rdBtnFriendsToGmail.UseVisualStyleBackColor = true;
            this.rdBtnFriendsToGmail.CheckedChanged += new System.EventHandler(this.rdBtnFriendsToGmail_CheckedChanged);
            // 
            // lblUsername
            // 
            this.lblUsername.AutoSize = true;
            this.lblUsername.Location = new System.Drawing.Point(12, 13);
            this.lblUsername.Name = "lblUsername";
            this.lblUsername.Size = new System.Drawing.Size(71, 12);
            this.lblUsername.TabIndex = 4;
            this.lblUsername.Text = "Gmail账号：";
            // 
            // lblPassword
            // 
            this.lblPassword.AutoSize = true;
            this.lblPassword.Location = new System.Drawing.Point(12, 39);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.Size = new System.Drawing.Size(41, 12);
            this.lblPassword.TabIndex = 5;
            this.lblPassword.Text = "密码：";
            // 
            // txtBxUsername
            // 
            this.txtBxUsername.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtBxUsername.Location = new System.Drawing.Point(89, 10);
            this.txtBxUsername.Name = "txtBxUsername";
            this.txtBxUsername.Size = new System.Drawing.Size(191, 21);
            this.txtBxUsername.TabIndex = 6;
            // 
            // txtBxPassword
            // 
            this.txtBxPassword.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtBxPassword.Location = new System.Drawing.Point(89, 36);
            this.txtBxPassword.Name = "txtBxPassword";
            this.txtBxPassword.PasswordChar = '*';
            this.txtBxPassword.Size = new System.Drawing.Size(191, 21);
            this.txtBxPassword.TabIndex = 7;
            // 
            // btnLogin
            // 
            this.btnLogin.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnLogin.Location = new System.Drawing.Point(205, 63);
            this.btnLogin.Name = "btnLogin";
            this.btnLogin.Size = new System.Drawing.Size(75, 23);
            this.btnLogin.TabIndex = 8;
            this.btnLogin.Text = "登陆";
            this.btnLogin.UseVisualStyleBackColor = true;
            this.btnLogin.Click += new System.EventHandler(this.btnLogin_Click);
            // 
            // notifyIconMain
            // 
            this.notifyIconMain.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIconMain.Icon")));
            this.notifyIconMain.Text = "notifyIcon1";
            this.notifyIconMain.Visible = true;
            this.notifyIconMain.BalloonTipClicked += new System.EventHandler(this.notifyIconMain_BalloonTipClicked);
            // 
            // chkBoxSyncDeleteDown
            // 
            this.chkBoxSyncDeleteDown.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.chkBoxSyncDeleteDown.AutoSize = true;
            this.chkBoxSyncDeleteDown.Location = new System.Drawing.Point(12, 398);
            this.chkBoxSyncDeleteDown.Name = "chkBoxSyncDeleteDown";
            this.chkBoxSyncDeleteDown.Size = new System.Drawing.Size(120, 16);
            this.chkBoxSyncDeleteDown.TabIndex = 9;
            this.chkBoxSyncDeleteDown.Text = "同步删除（下行）";
            this.chkBoxSyncDeleteDown.UseVisualStyleBackColor = true;
            // 
            // chkBoxSyncPhotoDown
            // 
            this.chkBoxSyncPhotoDown.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.chkBoxSyncPhotoDown.AutoSize = true;
            this.chkBoxSyncPhotoDown.Location = new System.Drawing.Point(12, 417);
            this.chkBoxSyncPhotoDown.Name = "chkBoxSyncPhotoDown";
            this.chkBoxSyncPhotoDown.Size = new System.Drawing.Size(120, 16);
            this.chkBoxSyncPhotoDown.TabIndex = 10;
            this.chkBoxSyncPhotoDown.Text = "同步照片（下行）";
            this.chkBoxSyncPhotoDown.UseVisualStyleBackColor = true;
            // 
            // chkBoxSyncDeleteUp
            // 
            this.chkBoxSyncDeleteUp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.chkBoxSyncDeleteUp.AutoSize = true;
            this.chkBoxSyncDeleteUp.Location = new System.Drawing.Point(138, 398);
            this.chkBoxSyncDeleteUp.Name = "chkBoxSyncDeleteUp";
            this.chkBoxSyncDeleteUp.Size = new System.Drawing.Size(120, 16);
            this.chkBoxSyncDeleteUp.TabIndex = 11;
            this.chkBoxSyncDeleteUp.Text = "同步删除（上行）";
            this.chkBoxSyncDeleteUp.UseVisualStyleBackColor = true;
            // 
            // chkBoxSyncPhotoUp
            // 
            this.chkBoxSyncPhotoUp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.chkBoxSyncPhotoUp.AutoSize = true;
            this.chkBoxSyncPhotoUp.Location = new System.Drawing.Point(138, 417);
            this.chkBoxSyncPhotoUp.Name = "chkBoxSyncPhotoUp";
            this.chkBoxSyncPhotoUp.Size = new System.Drawing.Size(120, 16);
            this.chkBoxSyncPhotoUp.TabIndex = 12;
            this.chkBoxSyncPhotoUp.Text = "同步照片（上行）";
            this.chkBoxSyncPhotoUp.UseVisualStyleBackColor = true;
            // 
            // tmrMain
            // 
            this.tmrMain.Interval = 1000;
            this.tmrMain.Tick += new System.EventHandler(this.tmrMain_Tick);
            // 
            // tmrSync
            // 
            this.tmrSync.Interval = 500;
            this.tmrSync.Tick += new System.EventHandler(this.tmrSync_Tick);
            // 
            // FormGMail
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(292, 474);
            this.Controls.Add(this.chkBoxSyncPhotoUp);
            this.Controls.Add(this.chkBoxSyncDeleteUp);
            this.Controls.Add(this.chkBoxSyncPhotoDown);
            this.Controls.Add(this.chkBoxSyncDeleteDown);
            this.Controls.Add(this.btnLogin);
            this.Controls.Add(this.txtBxPassword);
            this.Controls.Add(this.txtBxUsername);
            this.Controls.Add(this.lblPassword);
            this.Controls.Add(this.lblUsername);
            this.Controls.Add(this.rdBtnFriendsToGmail);
            this.Controls.Add(this.rdBtnGmailToFriends);
            this.Controls.Add(this.listBoxLogs);
            this.Controls.Add(this.btnSync);
            this.Name = "FormGMail";
            this.Text = "Google Gmail Agent";
            this.Shown += new System.EventHandler(this.FormGMail_Shown);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FormGMail_FormClosed);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button btnSync;
        private System.Windows.Forms.ListBox listBoxLogs;
        private System.Windows.Forms.RadioButton rdBtnGmailToFriends;
        private System.Windows.Forms.RadioButton rdBtnFriendsToGmail;
        private System.Windows.Forms.Label lblUsername;
        private System.Windows.Forms.Label lblPassword;
        private System.Windows.Forms.TextBox txtBxUsername;
        private System.Windows.Forms.TextBox txtBxPassword;
        private System.Windows.Forms.Button btnLogin;
        private System.Windows.Forms.NotifyIcon notifyIconMain;
        private System.Windows.Forms.CheckBox chkBoxSyncDeleteDown;
        private System.Windows.Forms.CheckBox chkBoxSyncPhotoDown;
        private System.Windows.Forms.CheckBox chkBoxSyncDeleteUp;
        private System.Windows.Forms.CheckBox chkBoxSyncPhotoUp;
        private System.Windows.Forms.Timer tmrMain;
        private System.Windows.Forms.Timer tmrSync;

    }
}
