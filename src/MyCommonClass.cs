/*
 * Declares an empty class and three integer sync-direction constants, with zero meaning no sync.
 */
using Google.Contacts;
using Google.GData.Contacts;
using Google.GData.Client;
using System.Windows.Forms;
using Google.GData.Extensions;
using System.Data.OleDb;

namespace GoogleGMailAgent
{
    class MyCommonClass
    {
     
       }

    /// <summary>
    /// Plain int codes rather than an enum.
    /// </summary>
    public class SyncDirection
    {
        public const int sdNone = 0;
        public const int sdGmailToFriends = 1;
        public const int sdFriendsToGmail = 2;
        
    }

}
