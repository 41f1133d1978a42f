/*
 * Lets a user log in or out and choose a withdrawal library from a list fetched from the remote
 * service, keeping the form and the chosen library in step with the shared App.um. When the page
 * appears it takes its parent UserPage, redraws the form from App.um.logged and starts
 * loadLibraries, which fills the picker and preselects the library stored in App.um. Login needs
 * connectivity, non-blank fields and a picked library, and attempLogin saves that library in the
 * new App.um. While logged in, a new pick is saved to local storage at once.
 */
using System;
using ixtaTro.DataModels;
using ixtaTro.Helpers;
using Xamarin.Forms;
using ixtaTro.Resx;
using System.Collections.Generic;

namespace ixtaTro.Views
{
	public partial class UserLoginMultiLibraryPage : ContentPage
	{
		/// <summary>
		/// The library currently picked; set by the picker handler and, when logged in, from App.um
		/// in toggleUserLoggedFields, and copied into the new UserModel on a successful login.
		/// </summary>
		LibraryModel preferredLibrary;
		UserPage userPage;
		List<LibraryModel> libraries = new List<LibraryModel>();

		public UserLoginMultiLibraryPage()
		{
			InitializeComponent();

			NavigationPage.SetHasNavigationBar(this, true);
			Title = Localization.UserLoginPage_Title;

			lblUsername.Text = Localization.UserLoginPage_Label_Username;
			lblPassword.Text = Localization.UserLoginPage_Label_Password;
			lblWithdrawalLibrary.Text = Localization.UserLoginPage_Label_WithdrawalLibrary;
			buttonLogin.Text = Localization.UserLoginPage_Button_Login;
			buttonLogout.Text = Localization.UserLoginPage_Button_Logout;

			btnReloadLibraries.Text = Localization.UserLoginPage_Button_ReloadLibraries;
			btnReloadLibraries.Clicked += (sender, e) =>
			{
				loadLibraries();
			};

			// logout button event
			buttonLogout.Clicked += async (sender, e) => {

				//clean userModel
				App.um = new UserModel();
				//clean local storage
				await App.localStorageService.deleteUser();

				//set user logged fields
				toggleUserLoggedFields(false);
			};

			// login button event
			buttonLogin.Clicked += async (sender, e) => {

				var username = entryUsername.Text != null ? entryUsername.Text : "";
				var password = entryPassword.Text != null ? entryPassword.Text : "";

				if (!NetworkHelper.checkInternetConnectionDS())
				{
					await DisplayAlert(Localization.Dialog_Title_Error, Localization.Dialog_NoInternet, Localization.Dialog_Button_OK);
					return;
				}

				if (username.Trim() != "" && password.Trim() != "" && pickerLibraries.SelectedIndex != -1)
				{
					attempLogin(username, password);
				}
				else
				{
					await DisplayAlert(Localization.Dialog_Title_Error, Localization.Dialog_EmptyFields, Localization.Dialog_Button_OK);
				}
			};
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();

			// userPage must be set here before toggleUserLoggedFields, which calls
			// toggleLoggedTabs on it.
			userPage = Parent as UserPage;

			//set login fields
			toggleUserLoggedFields(App.um.logged);

			//load libraries list
			loadLibraries();
		}

		/// <summary>
		/// Shows either the reload button or the picker, never both: true after a failed load,
		/// false after a successful one.
		/// </summary>
		void toggleReloadLibrariesButton(bool toggle)
		{
			btnReloadLibraries.IsVisible = toggle;
			pickerLibraries.IsVisible = !toggle;
		}

		/**
		 * Load libraries
		 */
		async void loadLibraries()
		{
			//show loading
			toggleLoader(true);

			// Each failure path hides the loader, shows an alert and swaps the picker for the
			// reload button so loadLibraries can be retried.
			if (!NetworkHelper.checkInternetConnectionDS())
			{
				//hide loading
				toggleLoader(false);
				await DisplayAlert(Localization.Dialog_Title_Error, Localization.Dialog_NoInternet, Localization.Dialog_Button_OK);
				toggleReloadLibrariesButton(true);
				return;
			}

			RestServiceModel rsm = await App.restService.getLibraries();

			//hide loading
			toggleLoader(false);

			if (!rsm.httpRequestSuccess)
			{
				// Download page error
				await DisplayAlert(Localization.Dialog_Title_Error, Localization.Dialog_NetworkError, Localization.Dialog_Button_OK);
				toggleReloadLibrariesButton(true);
			}
			else if (!rsm.parsingSuccess)
			{
				// Missing data error
				await DisplayAlert(Localization.Dialog_Title_Error, Localization.Dialog_ParsingError, Localization.Dialog_Button_OK);
				toggleReloadLibrariesButton(true);
			}
			else
			{
				toggleReloadLibrariesButton(false);
				List<LibraryModel> items = (List<LibraryModel>)rsm.data;
				// App.lms gets its own list copy, while the libraries field keeps the returned
				// list itself.
				App.lms = new List<LibraryModel>(items);
				libraries = items;
			}

			//refresh list of libraries
			pickerLibraries.Items.Clear();
			// Runs on failure too: the picker is rebuilt from whatever libraries last held, which
			// is empty until a load succeeds.
			for (int i = 0; i < libraries.Count; i++)
			{
				pickerLibraries.Items.Add(libraries[i].biblioteca_breve);
			}
			var libIndex = -1;
			// Matches on codbib against App.um.preferredLibrary; the loop does not stop at a
			// match, so if codes repeat the last one wins, and with no stored preference the index
			// stays -1 and nothing is preselected.
			for (int i = 0; i < libraries.Count; i++) {
				if (App.um.preferredLibrary != null && libraries[i].codbib == App.um.preferredLibrary.codbib) {
					libIndex = i;
				}
			}

			//set preference
			if (libIndex != -1)
			{
				pickerLibraries.SelectedIndex = libIndex;
			}

			// Keeps preferredLibrary in step with the picker: clearing the selection, as logging
			// out does, sets it to null, and a pick while logged in is also written to App.um and
			// saved at once.
			pickerLibraries.SelectedIndexChanged += async (object sender, EventArgs args) => {
				if(pickerLibraries.SelectedIndex == -1){
					preferredLibrary = null;
				}
				else
				{
					preferredLibrary = libraries[pickerLibraries.SelectedIndex];

					//if we are in a initialized user, save the changes in local storage
					if (App.um.logged)
					{
						App.um.preferredLibrary = preferredLibrary;
						await App.localStorageService.saveUser(App.um);
					}
				}
			};
		}

		/**
		 * login user
		 */
		async void attempLogin(string username, string password)
		{
			//show loading
			toggleLoader(true);

			RestServiceModel rsm = await App.restService.login(username, password);

			//hide loading
			toggleLoader(false);

			if (!rsm.httpRequestSuccess)
			{
				// Download page error
				await DisplayAlert(Localization.Dialog_Title_Error, Localization.Dialog_NetworkError, Localization.Dialog_Button_OK);
			}
			else if (!rsm.parsingSuccess)
			{
				// Missing data error
				await DisplayAlert(Localization.Dialog_Title_Error, Localization.Dialog_ParsingError, Localization.Dialog_Button_OK);
			}
			else if((bool)rsm.data)
			{
				// Login success
				await DisplayAlert(Localization.UserLoginPage_Dialog_Title,Localization.UserLoginPage_Dialog_LoginSuccess, Localization.Dialog_Button_OK);

				//udpate userModel
				UserModel um = new UserModel();
				um.username = username;
				um.password = password;
				um.logged = true;
				// Carries the picked library into the saved user, so a later loadLibraries can
				// preselect it by codbib.
				um.preferredLibrary = preferredLibrary;
				App.um = um;

				//save user login to local storage
				await App.localStorageService.saveUser(um);

				//set user logged fields
				toggleUserLoggedFields(App.um.logged);
			}
			else
			{
				// Login failed
				await DisplayAlert(Localization.UserLoginPage_Dialog_Title, Localization.UserLoginPage_Dialog_LoginFailed, Localization.Dialog_Button_OK);
			}

		}

		void toggleLoader(bool toggle)
		{
			loader.IsVisible = toggle;
		}

		void toggleUserLoggedFields(bool logged)
		{
			if (logged)
			{
				buttonLogin.IsVisible = false;
				buttonLogout.IsVisible = true;
				entryUsername.Text = App.um.username;
				entryPassword.Text = App.um.password;
				preferredLibrary = App.um.preferredLibrary;
				userPage.toggleLoggedTabs(true);
			}
			else
			{
				buttonLogin.IsVisible = true;
				buttonLogout.IsVisible = false;
				entryUsername.Text = "";
				entryPassword.Text = "";
				// Clearing the picker also resets preferredLibrary through the
				// SelectedIndexChanged handler, once loadLibraries has attached it.
				pickerLibraries.SelectedIndex = -1;
				userPage.toggleLoggedTabs(false);
			}
		}
	}
}
