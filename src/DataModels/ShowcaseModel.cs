/*
 * A pair of strings, title and type, both "" when constructed.
 */
using System;

namespace ixtaTro.DataModels
{
    public class ShowcaseModel
    {
        public String title { get; set; }
        public String type { get; set; }

        public ShowcaseModel(){
            title = "";
            type = "";
        }
    }
}
