using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using ixtaTro.DataModels;
using ixtaTro.Helpers;

namespace ixtaTro.Service
{
	/// <summary>
	/// Sends one request and keeps its answer in a RestServiceModel; it never throws, a server
	/// that can't be reached gives a model with httpRequestSuccess false.
	/// </summary>
	public class HttpRetriver
	{
		static readonly HttpClient client = new HttpClient ();

		public static async Task<RestServiceModel> load (string url, string method, Dictionary<string, string> parameters)
		{
			RestServiceModel restServiceModel = new RestServiceModel ();
			restServiceModel.httpRequestMethod = method;
			restServiceModel.httpRequestParams = parameters;

			try {
				HttpResponseMessage response;
				if (method == "POST") {
					response = await client.PostAsync (url, new FormUrlEncodedContent (parameters));
				} else {
					string query = string.Join ("&", parameters.Select (p => Uri.EscapeDataString (p.Key) + "=" + Uri.EscapeDataString (p.Value ?? "")));
					response = await client.GetAsync (query == "" ? url : url + "?" + query);
				}
				restServiceModel.response = await response.Content.ReadAsStringAsync ();
				restServiceModel.httpRequestSuccess = response.IsSuccessStatusCode;
			} catch (Exception e) {
				DebugHelper.writeline ("HTTP " + method + " " + url + " failed: " + e.Message);
			}

			return restServiceModel;
		}
	}
}
