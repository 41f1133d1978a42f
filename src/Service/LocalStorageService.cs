using System;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using ixtaTro.DataModels;
using ixtaTro.Helpers;

namespace ixtaTro.Service
{
	/// <summary>
	/// Keeps the logged user as JSON in the app's local data folder, with the password encrypted
	/// by CryptoHelper.
	/// </summary>
	public class LocalStorageService
	{
		private const string KEY = "ixtaTro#UserKey#";

		private static string userFile ()
		{
			return Path.Combine (Environment.GetFolderPath (Environment.SpecialFolder.LocalApplicationData), "ixtaTro", "user.json");
		}

		public Task saveUser (UserModel user)
		{
			JObject json = JObject.FromObject (user);
			json ["password"] = CryptoHelper.Encrypt (user.password, KEY);
			json.Remove ("rentList");
			json.Remove ("reserveList");

			Directory.CreateDirectory (Path.GetDirectoryName (userFile ()));
			File.WriteAllText (userFile (), json.ToString ());
			return Task.CompletedTask;
		}

		public Task deleteUser ()
		{
			File.Delete (userFile ());
			return Task.CompletedTask;
		}

		/// <summary>
		/// The saved user, or null when none is saved or the file can't be read.
		/// </summary>
		public UserModel getUser ()
		{
			try {
				JObject json = JObject.Parse (File.ReadAllText (userFile ()));
				json ["password"] = CryptoHelper.Decrypt ((string)json ["password"], KEY);
				return json.ToObject<UserModel> ();
			} catch (Exception e) {
				DebugHelper.writeline ("no saved user: " + e.Message);
				return null;
			}
		}
	}
}
