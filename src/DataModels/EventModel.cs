/*
 * Carries one event item as text fields: title, link, description, author, category, guid,
 * publication data, image and a when/where line.
 */
using System;

namespace ixtaTro.DataModels
{
    public class EventModel
    {
        public String title { get; set; }
        public String link { get; set; }
        public String description { get; set; }
        public String author { get; set; }
        public String category { get; set; }
        public String guid { get; set; }
        public String pubData { get; set; }
        public String image { get; set; }
        public String whenWhere { get; set; }

        /// <summary>
        /// Every field starts as an empty string, so readers never get null from an unfilled event.
        /// </summary>
        public EventModel(){
            title = "";
            link = "";
            description = "";
            author = "";
            category = "";
            guid = "";
            pubData = "";
            image = "";
            whenWhere = "";
        }        
    }
}
