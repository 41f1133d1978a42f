/*
 * Builds a webservice request URL from App.webservice_url plus the given parameters, each value
 * escaped.
 */
using System;
using System.Collections.Generic;

namespace ixtaTro.Helpers
{
    class UrlHelper
    {

        public static String generateUrl(Dictionary<string, string> parameters){
            var url = App.webservice_url;
            url += "?";

            // Add mutates the caller's dictionary and throws if it already has a "WEB" or "output"
            // key, so one dictionary cannot be passed twice.
            parameters.Add("WEB", App.web);
            parameters.Add("output", "JSON");
            foreach(KeyValuePair<string, string> entry in parameters){
                url += "&" + entry.Key + "=" + Uri.EscapeDataString(entry.Value ?? "");
            }
            return url;
        }
    }
}
