/*
 * Builds the request for each catalogue operation, sends it through HttpRetriver.load, and passes
 * the response text to JsonParser, or to XmlParser for the events feed. The catalogue methods all
 * follow one path: fill a parameter dictionary that includes output=JSON and App.web, load it,
 * replace a null result with a new RestServiceModel, and parse only when httpRequestSuccess is
 * set. A parsing exception is caught and turned into parsingSuccess false, so callers check both
 * flags instead of catching errors. Because the JSON parsers also write shared App state such as
 * App.sm, App.cm, App.lms and App.um, a successful call can replace data other code reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using HtmlAgilityPack;
using ixtaTro.DataModels;
using ixtaTro.Helpers;

namespace ixtaTro.Service
{
	/// <summary>
	/// Gives all the needed functions to get data from the Opac
	/// </summary>
	public class RestService
	{
		/// <summary>
		/// Example HTTP://203.0.113.10:21083/opac/iphone?action=RCH&authority=N&WEB=CLO&lookfor=michael&type='QS'&output=JSON&No_records=15&base=PALERMO&Sort_by=archivio_desc
		/// </summary>
		/// <param name="type"></param>
		/// <param name="query"></param>
		/// <returns></returns>
		public async Task<RestServiceModel> getSearchResults (string type, string query)
		{
			Dictionary<string, string> parameters = new Dictionary<string, string> ();
			// The caller's type becomes the parameter name and query its value. A type equal to
			// "WEB" or "output" makes a later Add throw ArgumentException, because dictionary keys
			// must be unique.
			parameters.Add (type, query);
			parameters.Add ("WEB", App.web);
			parameters.Add ("output", "JSON");
			RestServiceModel webServiceModel = await HttpRetriver.load (App.webservice_url, "POST", parameters);

			// HttpRetriver.load can return null. Substituting a new model keeps the returned
			// result non-null, so callers can always read its flags.
			if (webServiceModel == null) {
				webServiceModel = new RestServiceModel ();				 
			}

			// parsingSuccess is set only after a successful request. On an HTTP failure it keeps
			// whatever value the loaded model had.
			if (webServiceModel.httpRequestSuccess) {
				try {
					// getRecords also stores the parsed result in App.sm.
					webServiceModel.data = JsonParser.getRecords (webServiceModel.response);
					webServiceModel.parsingSuccess = true;
				} catch (Exception e) {
					webServiceModel.parsingSuccess = false;
				}
			}

			return webServiceModel;
		}

		/// <summary>
		/// Gets the showcase results.
		/// </summary>
		/// <returns>The showcase results.</returns>
		/// <param name="showcaseType">Showcase type.</param>
		public async Task<RestServiceModel> getShowcaseResults (string showcaseType)
		{
			Dictionary<string, string> parameters = new Dictionary<string, string> ();
			parameters.Add ("action", "NOV");
			// NOVT carries the showcase type. The response has the same shape as a search, so
			// getRecords reads it and App.sm is replaced.
			parameters.Add ("NOVT", showcaseType);
			parameters.Add ("WEB", App.web);
			parameters.Add ("output", "JSON");
			RestServiceModel webServiceModel = await HttpRetriver.load (App.webservice_url, "POST", parameters);

			if (webServiceModel == null) {
				webServiceModel = new RestServiceModel ();				 
			}

			if (webServiceModel.httpRequestSuccess) {
				try {
					webServiceModel.data = JsonParser.getRecords (webServiceModel.response);
					webServiceModel.parsingSuccess = true;
				} catch (Exception e) {
					webServiceModel.parsingSuccess = false;
				}
			}

			return webServiceModel;
		}

		/// <summary>
		/// Http POST Request to Opac to get a single item circulation with libraries list
		/// </summary>
		/// <returns>Return the circulation JSON object</returns>
		/// <param name="id_item">Identifier item.</param>
		public async Task<RestServiceModel> getItemCirculation (string id_item)
		{
			Dictionary<string, string> parameters = new Dictionary<string, string> ();
			parameters.Add ("action", "CRC");
			// ids names a single item. getCirculation refills App.cm and also replaces App.lms
			// with that item's libraries.
			parameters.Add ("ids", id_item);
			parameters.Add ("WEB", App.web);
			parameters.Add ("output", "JSON");
			RestServiceModel webServiceModel = await HttpRetriver.load (App.webservice_url, "POST", parameters);

			if (webServiceModel == null) {
				webServiceModel = new RestServiceModel ();				 
			}

			if (webServiceModel.httpRequestSuccess) {
				try {
					webServiceModel.data = JsonParser.getCirculation (webServiceModel.response);
					webServiceModel.parsingSuccess = true;
				} catch (Exception e) {
					webServiceModel.parsingSuccess = false;
				}
			}

			return webServiceModel;
		}


		/// <summary>
		/// Gets all libraries 
		/// Example HTTP://203.0.113.10:21083/opac/iphone?action=BIB&WEB=CLO
		/// </summary>
		/// <returns>The libraries.</returns>
		public async Task<RestServiceModel> getLibraries ()
		{
			Dictionary<string, string> parameters = new Dictionary<string, string> ();
			parameters.Add ("action", "BIB");
			parameters.Add ("WEB", App.web);
			parameters.Add ("output", "JSON");
			// Unlike the other catalogue calls, this one is sent as GET. On success,
			// getListLibraries clears App.lms and refills it.
			RestServiceModel webServiceModel = await HttpRetriver.load (App.webservice_url, "GET", parameters);

			if (webServiceModel == null) {
				webServiceModel = new RestServiceModel ();				 
			}

			if (webServiceModel.httpRequestSuccess) {
				try {
					webServiceModel.data = JsonParser.getListLibraries (webServiceModel.response);
					webServiceModel.parsingSuccess = true;
				} catch (Exception e) {
					webServiceModel.parsingSuccess = false;
				}
			}

			return webServiceModel;
		}

		/// <summary>
		/// Gets a library information
		/// Example HTTP://203.0.113.10:21083/opac/iphone?action=DBI&codbib=ANPA7&WEB=CLO&output=JSON
		/// </summary>
		/// <returns>The library.</returns>
		public async Task<RestServiceModel> getLibrary (string codbib)
		{
			Dictionary<string, string> parameters = new Dictionary<string, string> ();
			parameters.Add ("action", "DBI");
			// codbib selects the library whose details are returned. On success, the parsed model
			// is also kept in App.lm.
			parameters.Add ("codbib", codbib);
			parameters.Add ("WEB", App.web);
			parameters.Add ("output", "JSON");
			RestServiceModel webServiceModel = await HttpRetriver.load (App.webservice_url, "POST", parameters);

			if (webServiceModel == null) {
				webServiceModel = new RestServiceModel ();				 
			}

			if (webServiceModel.httpRequestSuccess) {
				try {
					webServiceModel.data = JsonParser.getLibrary (webServiceModel.response);
					webServiceModel.parsingSuccess = true;
				} catch (Exception e) {
					webServiceModel.parsingSuccess = false;
				}
			}

			return webServiceModel;
		}

		/// <summary>
		/// Logins the specified username and password
		/// Example http://203.0.113.10:21083/opac/iphone?&WEB=CLO&action=LGN&output=JSON&uid=USERNAME&pwd=PASSWORD
		/// </summary>
		/// <returns>The login.</returns>
		/// <param name="username">Username.</param>
		/// <param name="password">Password.</param>
		public async Task<RestServiceModel> login (string username, string password)
		{
			Dictionary<string, string> parameters = new Dictionary<string, string> ();
			parameters.Add ("uid", username);
			parameters.Add ("pwd", password);
			parameters.Add ("action", "LGN");
			parameters.Add ("WEB", App.web);
			parameters.Add ("output", "JSON");
			// On success, data holds a bool. A rejected login still parses, so parsingSuccess is
			// true while data is false, and callers must check data to know whether the login
			// worked.
			RestServiceModel webServiceModel = await HttpRetriver.load (App.webservice_url, "POST", parameters);

			if (webServiceModel == null) {
				webServiceModel = new RestServiceModel ();				 
			}

			if (webServiceModel.httpRequestSuccess) {
				try {
					webServiceModel.data = JsonParser.getLogin (webServiceModel.response);
					webServiceModel.parsingSuccess = true;
				} catch (Exception e) {
					webServiceModel.parsingSuccess = false;
				}
			}

			return webServiceModel;
		}


		/// <summary>
		/// Gets the User Rent and Reserve items
		/// Example: http://203.0.113.10:21083/opac/iphone?action=PRS&output=JSON&WEB=CLO&uid=USERNAME&pwd=PASSWORD
		/// </summary>
		/// <returns>The user rent reserve.</returns>
		public async Task<RestServiceModel> getUserRentReserve ()
		{
			Dictionary<string, string> parameters = new Dictionary<string, string> ();
			parameters.Add ("action", "PRS");
			// Credentials come from App.um, so they must be stored there before this call. The
			// parser empties and refills App.um's loan and reservation lists.
			parameters.Add ("uid", App.um.username);
			parameters.Add ("pwd", App.um.password);
			parameters.Add ("WEB", App.web);
			parameters.Add ("output", "JSON");

			RestServiceModel webServiceModel = await HttpRetriver.load (App.webservice_url, "POST", parameters);

			if (webServiceModel == null) {
				webServiceModel = new RestServiceModel ();				 
			}

			if (webServiceModel.httpRequestSuccess) {
				try {
					webServiceModel.data = JsonParser.getUserRentReserveItems (webServiceModel.response);
					webServiceModel.parsingSuccess = true;
				} catch (Exception e) {
					webServiceModel.parsingSuccess = false;
				}
			}

			return webServiceModel;
		}

		/// <summary>
		/// Reserves the item.
		/// Example HTTP://203.0.113.10:21083/opac/iphone?action=PRT&output=JSON&uid=USERNAME&pwd=PASSWORD&ids=PAL0000054&codbib=ANPA7&codrit=R04
		/// </summary>
		/// <returns>The reserve item.</returns>
		/// <param name="username">Username.</param>
		/// <param name="password">Password.</param>
		/// <param name="itemId">Item identifier.</param>
		/// <param name="codbib">Codbib.</param>
		/// <param name="codrit">Codrit.</param>
		public async Task<RestServiceModel> getReserveItem (string username, string password, string itemId, string codbib, string codrit)
		{
			Dictionary<string, string> parameters = new Dictionary<string, string> ();
			// Credentials are passed in here rather than taken from App.um. On success, data is a
			// ReserveItemActionModel whose reserved flag and error fields tell the caller the
			// outcome.
			parameters.Add ("action", "PRT");
			parameters.Add ("web", App.web);
			parameters.Add ("uid", username);
			parameters.Add ("pwd", password);
			parameters.Add ("codbib", codbib);
			parameters.Add ("codrit", codrit);
			parameters.Add ("ids", itemId);	
			parameters.Add ("output", "JSON");
			RestServiceModel webServiceModel = await HttpRetriver.load (App.webservice_url, "POST", parameters);

			if (webServiceModel == null) {
				webServiceModel = new RestServiceModel ();				 
			}

			if (webServiceModel.httpRequestSuccess) {
				try {
					webServiceModel.data = JsonParser.reserveItem (webServiceModel.response);
					webServiceModel.parsingSuccess = true;
				} catch (Exception e) {
					webServiceModel.parsingSuccess = false;
				}
			}

			return webServiceModel;
		}
			

		/// <summary>
		/// Gets the events from Rss Feed.
		/// </summary>
		public async Task<RestServiceModel> getEvents ()
		{
			Dictionary<string, string> parameters = new Dictionary<string, string> ();

			// Sends no parameters and reads the feed at App.rss_url. The text goes to XmlParser
			// instead of JsonParser.
			RestServiceModel webServiceModel = await HttpRetriver.load (App.rss_url, "GET", parameters);

			if (webServiceModel == null) {
				webServiceModel = new RestServiceModel ();				 
			}

			if (webServiceModel.httpRequestSuccess) {
				try {
					webServiceModel.data = XmlParser.getEvents (webServiceModel.response);
					webServiceModel.parsingSuccess = true;
				} catch (Exception e) {
					webServiceModel.parsingSuccess = false;
				}
			}

			return webServiceModel;
		}

	}





}
