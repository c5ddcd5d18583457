/*
 * Extends WebClient so each request it builds carries the ContentType set on the instance;
 * GetWebRequest takes the base request, sets its content type and returns it.
 */
using System;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace Quadezo.WindowsPhone.Framework
{
    public class WebClientEx : WebClient
    {
        // content type
        public string ContentType
        {
            get;
            set;
        }

        // web timeout
        public int? Timeout
        {
            get;
            set;
        }

        public WebClientEx()
        {
            Timeout = null;
        }

        protected override WebRequest  GetWebRequest(Uri address)
        {
            // The request as an HttpWebRequest
            HttpWebRequest req = base.GetWebRequest(address) as HttpWebRequest;

            // ContentType is read each time a request is created, so changing it affects only
            // later requests.
            req.ContentType = ContentType;


            return req;
            
        }


    }
}
