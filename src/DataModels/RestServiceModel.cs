/*
 * Records one REST call: request method and parameters, raw response, parsed data, and separate
 * success flags for transport and parsing.
 */
using System;
using System.Collections.Generic;

namespace ixtaTro.DataModels
{
    public class RestServiceModel	{

        public Boolean httpRequestSuccess { get; set; }

        public String httpRequestMethod { get; set; }

        public Dictionary<string, string> httpRequestParams { get; set; }

        public String response { get; set; }

        public Boolean parsingSuccess { get; set; }

        public object data {get;set;}


        /// <summary>
        /// Both flags start false, so a model counts as failed until each stage sets its flag.
        /// </summary>
        public RestServiceModel (){
            httpRequestSuccess = false;
            parsingSuccess = false;
        }
    }
}
