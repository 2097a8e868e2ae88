/*
 * Turns a Google contact's organizations, phone numbers, emails, postal addresses and IM addresses
 * into semicolon-joined strings filtered by a type name, and resolves its group memberships to
 * titles. Each getter appends every matching value plus ';' and then drops the final semicolon, so
 * no match yields an empty string. Phone, email and postal types are matched against the text
 * after the first '#' in Rel, with an exact Label match used only when Rel is null.
 */
using System;
using System.Collections.Generic;
using Google.GData.Contacts;
using Google.GData.Extensions;
using Google.Contacts;
using Google.GData.Client;
using System.Windows.Forms;

namespace GoogleGMailAgent
{
    class MyContact
    {
        #region Methods

        /// <summary>
        /// Only "Name" and "Title" select a field; any other strType returns an empty string, and
        /// two organizations named A and B give "A;B".
        /// </summary>
        public static string GetOrganization(Google.Contacts.Contact contact, string strType)
        {
            string strRet = "";


            foreach (Organization organization in contact.Organizations)
            {
                if (strType == "Name")
                {
                    strRet += organization.Name + ";";
                }
                else if (strType == "Title")
                {
                    strRet += organization.Title + ";";
                }

            }
            if (strRet != "")
            {
                // Cuts the trailing separator, so "x;y;" becomes "x;y".
                strRet = strRet.Substring(0, strRet.Length - 1);
            }
            return strRet;

        }

        public static string GetPhoneNumber(Google.Contacts.Contact contact, string strType)
        {
            string strRet = "";
            string strValue;

            foreach (PhoneNumber phone in contact.Phonenumbers)
            {

                if (phone.Rel != null)
                {
                    // When Rel has no '#', IndexOf returns -1 and the whole Rel is compared; a Rel
                    // ending in "#mobile" yields "mobile".
                    strValue = phone.Rel.Substring(phone.Rel.IndexOf('#') + 1);
                    // Comparison is ordinal and case-sensitive, so "Mobile" does not match
                    // "mobile".
                    if (strValue == strType)
                    {
                        strRet += phone.Value + ";";
                    }
                }
                else if (phone.Label != null && phone.Label == strType)
                {
                    // A phone carrying both Rel and Label is judged by Rel alone.
                    strRet += phone.Value + ";";
                }
            }
            if (strRet != "")
            {
                strRet = strRet.Substring(0, strRet.Length - 1);
            }

            return strRet;
        }

        public static string GetEmail(Google.Contacts.Contact contact, string strType)
        {
            string strRet = "";
            string strValue;

            foreach (EMail email in contact.Emails)
            {
                if (email.Rel != null)
                {
                    // Same Rel parsing as for phone numbers: the suffix after the first '#' is the
                    // type.
                    strValue = email.Rel.Substring(email.Rel.IndexOf('#') + 1);
                    if (strValue == strType)
                    {
                        strRet += email.Address + ";";
                    }
                }
                else if (email.Label != null && email.Label == strType)
                {
                    strRet += email.Address + ";";
                }                
            }
            if (strRet != "")
            {
                strRet = strRet.Substring(0, strRet.Length - 1);
            }
            return strRet;

        }

        public static string GetPostalAddress(Google.Contacts.Contact contact, string strType)
        {
            string strRet = "";
            string strValue;
            foreach (StructuredPostalAddress postAdr in contact.PostalAddresses)
            {
                if (postAdr.Rel != null)
                {
                    strValue = postAdr.Rel.Substring(postAdr.Rel.IndexOf('#') + 1);
                    if (strValue == strType)
                    {
                        strRet += postAdr.FormattedAddress + ";";
                    }
                }
                else if (postAdr.Label != null && postAdr.Label == strType)
                {
                    strRet += postAdr.FormattedAddress + ";";
                }
            }

            if (strRet != "")
            {
                strRet = strRet.Substring(0, strRet.Length - 1);
            }
            return strRet;
        }

        public static string GetIMAddress(Google.Contacts.Contact contact, string strType)
        {
            string strRet = "";
            string strValue;

            foreach (IMAddress imAddr in contact.IMs)
            {
                // Protocol is the only thing matched here; IM labels and Rel are ignored, and an
                // IM with only a label matches no type.
                strValue = (imAddr.Protocol ?? "").Substring((imAddr.Protocol ?? "").IndexOf('#') + 1);
                // A null Protocol becomes an empty string, which matches only an empty strType.
                if (strValue == strType)
                {
                    strRet += imAddr.Address + ";";
                }
            }
            if (strRet != "")
            {
                strRet = strRet.Substring(0, strRet.Length - 1);
            }
            return strRet;
        }

        /// <summary>
        /// Returns group titles in membership order and appends each group's id to gpIDs without
        /// clearing it, so the list accumulates across calls.
        /// </summary>
        public static string[] GetGroupNames(ContactsRequest cr, Contact contact, ref List<string> gpIDs)
        {
            string[] groups = new string[contact.GroupMembership.Count];
            int idx = 0;
            foreach (GroupMembership gm in contact.GroupMembership)
            {
                // One retrieval per membership; HRef must be an absolute URI or the Uri
                // constructor throws.
                Google.Contacts.Group gp = cr.Retrieve<Google.Contacts.Group>(new Uri(gm.HRef));
                groups[idx] = gp.Title;
                // The id is the text after the last '/' of HRef, so gpIDs[i] lines up with
                // groups[i] only when gpIDs starts empty.
                gpIDs.Add(gm.HRef.Substring(gm.HRef.LastIndexOf('/') + 1));
                idx++;
            }

            return groups;
        }

        #endregion

    }
}
