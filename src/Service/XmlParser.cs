/*
 * Walks every item element anywhere in the document, in document order, and copies its child texts
 * into one EventModel each; an absent child becomes "" through elementValue.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using ixtaTro.DataModels;
using ixtaTro.Helpers;

namespace ixtaTro.Service
{
	/// <summary>
	/// Converts the RSS 2.0 events feed into models; exceptions propagate to RestService.
	/// </summary>
	class XmlParser
	{
		public static List<EventModel> getEvents (string rss)
		{
			List<EventModel> events = new List<EventModel> ();
			XDocument document = XDocument.Parse (rss);

			foreach (XElement item in document.Descendants ("item")) {
				EventModel eventModel = new EventModel ();
				eventModel.title = elementValue (item, "title");
				eventModel.link = elementValue (item, "link");
				// Only the description goes through StringHelper.stripHtmlTags; the other fields
				// keep any markup they carry.
				eventModel.description = StringHelper.stripHtmlTags (elementValue (item, "description"));
				eventModel.author = elementValue (item, "author");
				eventModel.category = elementValue (item, "category");
				eventModel.guid = elementValue (item, "guid");
				eventModel.pubData = elementValue (item, "pubDate");

				XElement enclosure = item.Element ("enclosure");
				// An item without an enclosure, or with one lacking a url attribute, leaves image
				// at whatever EventModel starts with.
				if (enclosure != null && enclosure.Attribute ("url") != null)
					eventModel.image = enclosure.Attribute ("url").Value;

				events.Add (eventModel);
			}

			return events;
		}

		private static string elementValue (XElement item, string name)
		{
			XElement element = item.Element (name);
			// Takes only the first child of that name and trims its text.
			return element == null ? "" : element.Value.Trim ();
		}
	}
}
