// Part of the stand-in for Google's servers. GoogleGMailAgent.exe.config (in stubs/) registers this
// creator for https://www.google.com/ and http://www.google.com/, so the program's requests,
// and the Google Data library's, reach the stand-in at the address that the appSettings key
// GoogleStandInUrl names. The program's own URLs stay as they are.
using System;
using System.Configuration;
using System.Net;

namespace GoogleStub
{
    public class GoogleRequestCreator : IWebRequestCreate
    {
        private readonly Uri standIn;

        public GoogleRequestCreator() : this(new Uri(ConfigurationManager.AppSettings["GoogleStandInUrl"]))
        {
        }

        public GoogleRequestCreator(Uri standIn)
        {
            this.standIn = standIn;
        }

        /// <summary>
        /// An ordinary HttpWebRequest for the same path and query on the stand-in.
        /// </summary>
        public WebRequest Create(Uri uri)
        {
            return WebRequest.Create(new Uri(standIn, uri.PathAndQuery));
        }
    }
}
