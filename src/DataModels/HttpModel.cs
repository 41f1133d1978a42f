/*
 * Pairs an HTTP status code, kept as text, with the response body.
 */
using System;
using System.Net.Http;

namespace ixtaTro.DataModels
{
    public class HttpModel
    {
        public String statusCode="";
        public String content;
    }
}
