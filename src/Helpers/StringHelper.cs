/*
 * Removes HTML markup from a string in two ways: an HtmlAgilityPack parse that keeps the
 * document's inner text, and a regex pass.
 */
using System;
using HtmlAgilityPack;

namespace ixtaTro.Helpers
{
    class StringHelper
    {
        public static String stripHtmlTags (String s){
            var htmlDoc = new HtmlDocument();
            htmlDoc.LoadHtml (s);
            return htmlDoc.DocumentNode.InnerText;
        }

        public static String stripaHtmlTags(string htmlString){
            // Lazily matches from each '<' to the next '>', newlines included, so "a<b>c</b>"
            // becomes "ac".
            var pattern = @"<(.|\n)*?>";
            return System.Text.RegularExpressions.Regex.Replace (htmlString, pattern, string.Empty);
        }
    }
}
