/*
 * Turns the JSON text returned by the catalogue service into the app's models, and most methods
 * also store the result in shared App state besides returning it. Every public method parses the
 * text, takes the top-level "action" object and reads from it. The private converters each map one
 * JSON object to one model, and the two cleanNullValue overloads turn null, or the literal "null",
 * into "" or 0. A list may arrive as an array or, when it holds a single entry, as a bare object,
 * so each list is read both ways. Parse and cast errors are not caught here; RestService catches
 * them and sets parsingSuccess to false.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ixtaTro.DataModels;
using ixtaTro.Helpers;


namespace ixtaTro.Service
{
	class JsonParser
	{
		/// <summary>
		/// Reads a search or showcase response: the status, the paging counts and each record. The
		/// model is stored in App.sm, which replaces the previous result.
		/// </summary>
		public static SearchModel getRecords (string json)
		{	
			JObject jsonObject = JObject.Parse (json);
			JObject action = (JObject)jsonObject ["action"];
			JObject searchResults = (JObject)action ["records"];

			SearchModel searchModel = new SearchModel (); 
			searchModel.state = cleanNullValue ((string)action ["status"] );
			// These casts are to int, not int?, so a missing count, from or to throws before
			// cleanNullValue sees it, and the caller reports that as a parsing failure.
			searchModel.totalCount = cleanNullValue((int)searchResults ["count"]);
			searchModel.from = cleanNullValue((int)searchResults ["from"]);
			searchModel.to = cleanNullValue((int)searchResults ["to"]);

			// A response with one record carries it as a single object, not an array. If "record"
			// is absent or of another kind, neither branch runs and nothing is added.
			if (searchResults ["record"] is JArray) {
				JArray records = (JArray)searchResults ["record"];
				for (int i = 0; i < records.Count (); i++) {
					RecordModel recordModel = recordJsonObjectConverter ((JObject)records [i]);						
					searchModel.records.Add (recordModel);					
				}

			} else if (searchResults ["record"] is JObject) {
				RecordModel recordModel = recordJsonObjectConverter ((JObject)searchResults ["record"]);				
				searchModel.records.Add (recordModel);				
			}

				// recordCount counts the records parsed from this response, while totalCount keeps
				// the server's "count" value, so the two can differ.
				searchModel.recordCount = searchModel.records.Count;


			App.sm = searchModel;
			return searchModel;
		}

		/// <summary>
		/// Fills the shared App.cm in place instead of building a new model, so App.cm must already
		/// exist before the call. The same object is returned.
		/// </summary>
		public static CirculationModel getCirculation (string json)
		{	
			List<LibraryModel> localizationLibraries = new List<LibraryModel>(); 
			JObject jsonObject = JObject.Parse (json);
			JObject action = (JObject)jsonObject ["action"];

			App.cm.state = cleanNullValue((string)action["status"]);
			App.cm.operation = cleanNullValue ((string)action ["op"]);
			// The int? casts let a missing count become 0 through cleanNullValue instead of
			// throwing.
			App.cm.copie = cleanNullValue ((int?)action ["copie"]);
			App.cm.inprestito = cleanNullValue ((int?)action ["inprestito"]);
			App.cm.prenotazioni = cleanNullValue ((int?)action ["prenotazioni"]);
			App.cm.prenotabili = cleanNullValue ((int?)action ["prenotabili"]);
			App.cm.riservabili = cleanNullValue ((int?)action ["riservabili"]);
			App.cm.prestabili = cleanNullValue ((int?)action ["prestabili"]);
			App.cm.semaforo = cleanNullValue ((string)action ["semaforo"]);
			// For example, prenotabili 5, prenotazioni 1 and inprestito 2 give 5 - (1 + 2) = 2, so
			// hasDisponibiliOra is true. With prenotazioni 3 the result is -0 or below, and the
			// flag is false, because the value can go negative.
			App.cm.disponibiliOra = App.cm.prenotabili - (App.cm.prenotazioni + App.cm.inprestito );
			App.cm.hasDisponibiliOra = App.cm.disponibiliOra > 0;

			if (action ["biblioteca"] is JArray) {
				JArray libraries = (JArray)action ["biblioteca"];
				for (int i = 0; i < libraries.Count (); i++) {
					LibraryModel library = libraryJsonObjectConverter ((JObject)libraries [i]);
					localizationLibraries.Add (library);
				}

			} else if (action ["biblioteca"] is JObject) {
				LibraryModel library = libraryJsonObjectConverter ((JObject)action ["biblioteca"]);
				localizationLibraries.Add (library);
			}

			if (localizationLibraries.Count > 1)
			{
				localizationLibraries = CirculationModel.orderLocalizationLibraries (localizationLibraries);
			}

			localizationLibraries = CirculationModel.orderLocalizationLibraries (localizationLibraries);

			App.cm.libraries.Clear ();
			App.cm.libraries = localizationLibraries;

			// App.lms gets its own copy, so a later library list fetch, which clears and refills
			// App.lms, leaves the circulation's libraries as they are.
			App.lms.Clear ();
			App.lms = new List<LibraryModel> (localizationLibraries);



			return App.cm;
		}


		/// <summary>
		/// Returns true only when status is exactly "OK". "KO" or any other value gives false, and
		/// the error details read by actionObjectConverter are discarded.
		/// </summary>
		public static bool getLogin (string json)
		{	
			bool loginComplete = false;

			JObject jsonObject = JObject.Parse (json);
			JObject actionObject = (JObject)jsonObject ["action"];
			ConnectionModel connectionModel = actionObjectConverter (actionObject);

			if (connectionModel.status == "OK") {
				loginComplete = true;
			}

			return loginComplete;
		}

		/// <summary>
		/// Reads the single "biblioteca" object of a library detail response and keeps it in
		/// App.lm. If that key is missing, the cast yields null, the converter throws, and the
		/// caller reports a parsing failure.
		/// </summary>
		public static LibraryModel getLibrary (string json)
		{	

			JObject jsonObject = JObject.Parse (json);
			JObject actionObject = (JObject)jsonObject ["action"];
			actionObjectConverter (actionObject);

			LibraryModel library = libraryJsonObjectConverter ((JObject)actionObject ["biblioteca"]);
			App.lm = library;

			return library;
		}


		/// <summary>
		/// Method to parse the JSON returned by the User Rent and Reserve items
		/// </summary>
		/// <returns>The user rent reserve items.</returns>
		/// <param name="json">Json.</param>
		public static UserModel getUserRentReserveItems (string json)
		{	
			// Both lists are emptied before parsing starts. If parsing throws partway, App.um
			// keeps only the items added up to that point.
			App.um.reserveList.Clear ();
			App.um.rentList.Clear ();

			JObject jsonObject = JObject.Parse (json);
			JObject actionObject = (JObject)jsonObject ["action"];

			JObject recObject = (JObject)actionObject ["records"];
			JObject rentObject = (JObject)recObject ["prestiti"];
			JObject reserveObject = (JObject)recObject ["prenotazioni"];

			#region Rents parser
			// Either section may have no entries. In that case the item key is missing, and that
			// list stays empty.
			if (rentObject ["prestito"] != null) {

				if (rentObject ["prestito"] is JArray) {
					JArray rentItems = (JArray)rentObject ["prestito"];

					for (int i = 0; i < rentItems.Count (); i++) {
						RentModel rentModel = rentJsonObjectConverter ((JObject)rentItems [i]);						
						App.um.rentList.Add (rentModel);					
					}

				} else if (rentObject ["prestito"] is JObject) {
					RentModel rentModel = rentJsonObjectConverter ((JObject)rentObject ["prestito"]);					
					App.um.rentList.Add (rentModel);				
				}
			}
			#endregion

			#region Reserve parser
			if (reserveObject ["prenotazione"] != null) {
				
				if (reserveObject ["prenotazione"] is JArray) {
					JArray reserveItems = (JArray)reserveObject ["prenotazione"];
					
					for (int i = 0; i < reserveItems.Count (); i++) {
						ReserveModel reserveModel = reserveJsonObjectConverter ((JObject)reserveItems [i]);						
						App.um.reserveList.Add (reserveModel);					
					}
					
				} else if (reserveObject ["prenotazione"] is JObject) {
					ReserveModel reserveModel = reserveJsonObjectConverter ((JObject)reserveObject ["prenotazione"]);					
					App.um.reserveList.Add (reserveModel);				
				}
				
			} 
			#endregion

			// Logs the reservation count first, then the loan count.
			DebugHelper.writeline (App.um.reserveList.Count() + "  RENT = " + App.um.rentList.Count());
			return App.um;
		}

		/// <summary>
		/// Gets the list libraries.
		/// </summary>
		/// <returns>The list libraries.</returns>
		/// <param name="json">Json.</param>
		public static List<LibraryModel> getListLibraries (string json)
		{	
			// Cleared first, so after a successful call App.lms holds only the libraries from this
			// response.
			App.lms.Clear ();

			JObject jsonObject = JObject.Parse (json);
			JObject actionObject = (JObject)jsonObject ["action"];
			actionObjectConverter (actionObject);

			JObject librariesObject = (JObject)actionObject ["biblioteche"];

			// "bib" holds an array for several libraries and a single object for one, just like
			// the other lists.
			if (librariesObject ["bib"] != null) {
				
				if (librariesObject ["bib"] is JArray) {
					JArray libraries = (JArray)librariesObject ["bib"];
					
					for (int i = 0; i < libraries.Count (); i++) {
						LibraryModel library = libraryJsonObjectConverter ((JObject)libraries [i]);						
						App.lms.Add (library);					
					}
					
				} else if (librariesObject ["bib"] is JObject) {
					LibraryModel library = libraryJsonObjectConverter ((JObject)librariesObject ["bib"]);					
					App.lms.Add (library);				
				}
				
			} 

			return App.lms;
		}

		/// <summary>
		/// reserved is true only for status "OK". Otherwise the error code and text are copied;
		/// both are empty strings unless the status was "KO".
		/// </summary>
		public static ReserveItemActionModel reserveItem (string json)
		{	

			JObject jsonObject = JObject.Parse (json);
			JObject actionObject = (JObject)jsonObject ["action"];

			ConnectionModel connectionModel = actionObjectConverter (actionObject);

			ReserveItemActionModel reserveItemActionModel = new ReserveItemActionModel ();

			if (connectionModel.status == "OK") {
				reserveItemActionModel.reserved = true;
			} else {
				reserveItemActionModel.reserved = false;
				reserveItemActionModel.errorCode = connectionModel.errorCode;
				reserveItemActionModel.errorDescription = connectionModel.errorDescription;
			}

			return reserveItemActionModel;
		}

		/// <summary>
		/// Reads the status and, only when it is "KO", the error's "code" and its "$" text. For any
		/// other status, including a missing one, both stay "". A "KO" without an "error" object
		/// throws.
		/// </summary>
		private static ConnectionModel actionObjectConverter (JObject actionObject)
		{	

			ConnectionModel connectionModel = new ConnectionModel ();

			string status = (string)actionObject ["status"] ;
			string errorCode = "";
			string errorDescription = "";

			if (status == "KO") {
				JObject error = (JObject)actionObject ["error"];	
				errorCode = (string)error ["code"];
				errorDescription = (string)error ["$"];			
			}

			connectionModel.status = status;
			connectionModel.errorCode = errorCode;
			connectionModel.errorDescription = errorDescription;

			return connectionModel;
		}

		/// <summary>
		/// Maps one record. Each string goes through cleanNullValue, so a missing field or one
		/// holding "null" becomes "" and never null.
		/// </summary>
		private static RecordModel recordJsonObjectConverter (JObject recordJObject)
		{	
			RecordModel recordModel = new RecordModel ();

			recordModel.id = cleanNullValue ((string)recordJObject ["id"]);
			recordModel.titolo = cleanNullValue ((string)recordJObject ["titolo"]);
			recordModel.autore = cleanNullValue ((string)recordJObject ["autore"]);
			recordModel.autoreord = cleanNullValue ((string)recordJObject ["autoreord"]);

			recordModel.editore = cleanNullValue ((string)recordJObject ["editore"]);
			recordModel.edizione = cleanNullValue ((string)recordJObject ["edizione"]);
			recordModel.descrizione_fisica = cleanNullValue ((string)recordJObject ["descrizione_fisica"]);
			recordModel.abstractTxt = cleanNullValue ((string)recordJObject ["abstract"]);

			// An abstract longer than 200 characters gets a preview made of its first 199
			// characters plus " ...", so a 250-character abstract gives 199 + 4 = 203 characters.
			// An abstract of 200 characters or fewer leaves abstractTxtTrimmed as "".
			if (recordModel.abstractTxt.Length > 200) {
				recordModel.abstractTxtTrimmed = recordModel.abstractTxt.Substring (0, 199) + " ...";
			} else {
				recordModel.abstractTxtTrimmed = "";
			}

			recordModel.data1 = cleanNullValue ((string)recordJObject ["data1"]);
			recordModel.resto = cleanNullValue ((string)recordJObject ["resto"]);
			recordModel.ordinetitolo = cleanNullValue ((string)recordJObject ["ordinetitolo"]);

			recordModel.isbn = cleanNullValue ((string)recordJObject ["isbn"]);
			recordModel.copertina = cleanNullValue ((string)recordJObject ["copertina"]);
	

			return recordModel;
		}

		/// <summary>
		/// Sets each field only when its key is present, so absent keys leave the LibraryModel
		/// values untouched. This lets the same code read the library objects from the list, detail
		/// and circulation responses, whichever keys each one carries.
		/// </summary>
		private static LibraryModel libraryJsonObjectConverter (JObject libraryJObject)
		{
			LibraryModel libraryModel = new LibraryModel ();

			if (libraryJObject ["codbib"] != null)
				libraryModel.codbib = cleanNullValue ((string)libraryJObject ["codbib"]);
			
			if (libraryJObject ["descrizione"] != null)
				libraryModel.descrizione = cleanNullValue ((string)libraryJObject ["descrizione"]);

			if (libraryJObject ["biblioteca_breve"] != null)
				libraryModel.biblioteca_breve = cleanNullValue ((string)libraryJObject ["biblioteca_breve"]);

			if (libraryJObject ["biblioteca"] != null)
				libraryModel.biblioteca = cleanNullValue ((string)libraryJObject ["biblioteca"]);

			if (libraryJObject ["citta"] != null)
				libraryModel.citta = cleanNullValue ((string)libraryJObject ["citta"]);
				
			if (libraryJObject ["indirizzo"] != null)
				libraryModel.indirizzo = cleanNullValue ((string)libraryJObject ["indirizzo"]);
				
			if (libraryJObject ["cap"] != null)
				libraryModel.cap = cleanNullValue ((string)libraryJObject ["cap"]);
				
			if (libraryJObject ["provincia"] != null)
				libraryModel.provincia = cleanNullValue ((string)libraryJObject ["provincia"]);

			// lat and lng fall back to 0.0 when a key is missing or null, because the double? cast
			// yields null there instead of throwing.
			if (libraryJObject ["location"] != null && libraryJObject ["location"].HasValues) {				
				JObject location = (JObject)libraryJObject ["location"];
				libraryModel.lat = ((double?)location ["lat"]).HasValue?(double)location ["lat"]:0.0;
				libraryModel.lng = ((double?)location ["lng"]).HasValue?(double)location ["lng"]:0.0;
			}

			if (libraryJObject ["telefono"] != null)
				libraryModel.telefono = cleanNullValue ((string)libraryJObject ["telefono"]);

			if (libraryJObject ["fax"] != null)
				libraryModel.fax = cleanNullValue ((string)libraryJObject ["fax"]);
			
			if (libraryJObject ["email"] != null)
				libraryModel.email = cleanNullValue ((string)libraryJObject ["email"]);
			
			if (libraryJObject ["internet"] != null)
				libraryModel.internet = cleanNullValue ((string)libraryJObject ["internet"]);

			// Opening hours are read one day at a time. A day that is missing keeps its existing
			// value.
			if (libraryJObject ["orari"] != null) {				
				JObject orari = (JObject)libraryJObject ["orari"];
				if (orari ["lun"] != null)
					libraryModel.lun = cleanNullValue ((string)orari ["lun"]);

				if (orari ["mar"] != null)
					libraryModel.mar = cleanNullValue ((string)orari ["mar"]);

				if (orari ["mer"] != null)
					libraryModel.mer = cleanNullValue ((string)orari ["mer"]);

				if (orari ["gio"] != null)
					libraryModel.gio = cleanNullValue ((string)orari ["gio"]);

				if (orari ["ven"] != null)
					libraryModel.ven = cleanNullValue ((string)orari ["ven"]);

				if (orari ["sab"] != null)
					libraryModel.sab = cleanNullValue ((string)orari ["sab"]);

				if (orari ["dom"] != null)
					libraryModel.dom = cleanNullValue ((string)orari ["dom"]);
			}

			// hasOpenings becomes true as soon as any day's hours differ from "". Hours that
			// arrived as null or "null" were already turned into "" and do not count.
			if ( libraryModel.lun != "" || libraryModel.mar != "" || 
				libraryModel.mer != "" || libraryModel.gio != "" || 
				libraryModel.ven != "" || libraryModel.sab != "" ||
				libraryModel.dom != ""){
				libraryModel.hasOpenings = true;
			}


			if (libraryJObject ["immagine"] != null)
				libraryModel.immagine = cleanNullValue ((string)libraryJObject ["immagine"]);
				
			// Only copie goes through cleanNullValue. The other counts are cast straight to int
			// after their presence check.
			if (libraryJObject ["copie"] != null)
				libraryModel.copie = cleanNullValue ((int)libraryJObject ["copie"]);
				
			if (libraryJObject ["inprestito"] != null)
				libraryModel.inprestito = (int)libraryJObject ["inprestito"];
				
			if (libraryJObject ["prenotazioni"] != null)
				libraryModel.prenotazioni = (int)libraryJObject ["prenotazioni"];
				
			if (libraryJObject ["prenotabili"] != null)
				libraryModel.prenotabili = (int)libraryJObject ["prenotabili"];
				
			if (libraryJObject ["prestabili"] != null)
				libraryModel.prestabili = (int)libraryJObject ["prestabili"];

			if (libraryJObject ["riservabili"] != null)
				libraryModel.riservabili = (int)libraryJObject ["riservabili"];
				
			// This is the same availability formula as the circulation total, applied per library.
			// For example, prenotabili 3, prenotazioni 2 and inprestito 2 give -1, so
			// hasDisponibiliOra is false. Missing counts keep the model's values.
			libraryModel.disponibiliOra = libraryModel.prenotabili - (libraryModel.prenotazioni + libraryModel.inprestito);
			libraryModel.hasDisponibiliOra = libraryModel.disponibiliOra > 0;

			if (libraryJObject ["semaforo"] != null) {
				libraryModel.semaforo = cleanNullValue((string) libraryJObject ["semaforo"]);
			}

			return libraryModel;
		}


		/// <summary>
		/// Maps one loan. Every string is cleaned, so dataRestituzione is "" when there is no due
		/// date, and the overdue check is then skipped.
		/// </summary>
		private static RentModel rentJsonObjectConverter (JObject rentJObject)
		{	
			RentModel rentModel = new RentModel ();

			rentModel.titolo = cleanNullValue ((string)rentJObject ["titolo"]);
			rentModel.dataRestituzione = cleanNullValue ((string)rentJObject ["datarestituzione"]);
			rentModel.codbib = cleanNullValue ((string)rentJObject ["codbib"]);
			rentModel.biblioteca = cleanNullValue((string)rentJObject["biblioteca"]);
			rentModel.ritardo= cleanNullValue((string)rentJObject["ritardo"]);
			rentModel.copertina = cleanNullValue ((string)rentJObject["copertina"]);

			// The due date is parsed as day/month/year at midnight. Since any moment later that
			// day is after midnight, a loan counts as overdue (scaduto) from the start of its due
			// day. Text in any other format is logged and leaves scaduto unchanged.
			if (rentModel.dataRestituzione != "") {
				
				try {
					DateTime deliveryDate = DateTime.ParseExact (rentModel.dataRestituzione, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
					DateTime now = DateTime.Now;
					if (now > deliveryDate) {
						rentModel.scaduto = true;
					}
				} catch (Exception e) {
					
					DebugHelper.writeline ("ERROR " + e.Message);
				}
					
			}
			return rentModel;
		}

		/// <summary>
		/// Maps one reservation. Each field becomes "" when it is missing or holds "null".
		/// </summary>
		private static ReserveModel reserveJsonObjectConverter (JObject reserveJObject)
		{		
			ReserveModel reserveModel = new ReserveModel ();

			reserveModel.titolo = cleanNullValue ((string)reserveJObject ["titolo"]);
			reserveModel.inizio = cleanNullValue ((string)reserveJObject ["inizio"]);
			reserveModel.scadenza = cleanNullValue ((string)reserveJObject ["scadenza"]);
			reserveModel.codbib = cleanNullValue ((string)reserveJObject ["codbib"]);
			reserveModel.coda = cleanNullValue ((string)reserveJObject ["coda"]);
			reserveModel.biblioteca = cleanNullValue ((string)reserveJObject ["biblioteca"]);
			reserveModel.biblioteca_breve = cleanNullValue ((string)reserveJObject ["biblioteca_breve"]);
			reserveModel.copertina = cleanNullValue ((string)reserveJObject ["copertina"]);

			return reserveModel;
		}

	
		/// <summary>
		/// Treats the literal text "null" the same as a missing value, and both become "". Any
		/// other string, including "", is returned unchanged.
		/// </summary>
		private static string cleanNullValue (string s)
		{
			if (s == null) {
				s = "";
			} else if (s == "null") {
				s = "";
			}
			return s;
		}

		/// <summary>
		/// A null from an int? cast becomes 0. Any other value passes through unchanged.
		/// </summary>
		private static int cleanNullValue (int? i)
		{
			if (i == null) {
				return 0;
			} else {
				return (int)i;
			}
		}


	}
}
