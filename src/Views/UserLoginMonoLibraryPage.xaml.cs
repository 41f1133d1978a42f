/*
 * Lets a user log in or out and keeps the form in step with the shared App.um. The login button
 * checks connectivity and non-blank fields, then attempLogin calls App.restService.login. On a
 * true result it replaces App.um, saves it through App.localStorageService and switches the form
 * to its logged-in view. Logout resets App.um and deletes the stored user. Each time the page
 * appears it takes its parent UserPage and redraws the form from App.um.logged.
 */
using System;
using ixtaTro.DataModels;
using ixtaTro.Helpers;
using Xamarin.Forms;
using ixtaTro.Resx;
using System.Collections.Generic;

namespace ixtaTro.Views
{
	public partial class UserLoginMonoLibraryPage : ContentPage
	{
		/// <summary>
		/// Set in OnAppearing from Parent; toggleUserLoggedFields calls toggleLoggedTabs on it, so
		/// both buttons depend on the page having appeared inside a UserPage.
		/// </summary>
		UserPage userPage;
		List<LibraryModel> libraries = new List<LibraryModel>();

		public UserLoginMonoLibraryPage()
		{
			InitializeComponent();

			NavigationPage.SetHasNavigationBar(this, true);
			Title = Localization.UserLoginPage_Title;

			lblUsername.Text = Localization.UserLoginPage_Label_Username;
			lblPassword.Text = Localization.UserLoginPage_Label_Password;
			buttonLogin.Text = Localization.UserLoginPage_Button_Login;
			buttonLogout.Text = Localization.UserLoginPage_Button_Logout;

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

				// Null entry text becomes an empty string so the Trim calls below cannot throw.
				var username = entryUsername.Text != null ? entryUsername.Text : "";
				var password = entryPassword.Text != null ? entryPassword.Text : "";

				if (!NetworkHelper.checkInternetConnectionDS())
				{
					await DisplayAlert(Localization.Dialog_Title_Error, Localization.Dialog_NoInternet, Localization.Dialog_Button_OK);
					return;
				}

				// Blank checks use trimmed copies, but the untrimmed values are what get sent;
				// e.g. " bob " passes and is sent with its spaces, while "   " is rejected.
				if (username.Trim() != "" && password.Trim() != "")
				{
					// Started without await: the handler returns while the request runs, and
					// attempLogin shows its own loader and dialogs.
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

			userPage = Parent as UserPage;

			//set login fields
			toggleUserLoggedFields(App.um.logged);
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

			// Transport failure is checked first, then parse failure, and only then is data cast
			// to bool as the login verdict.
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
			else if ((bool)rsm.data)
			{
				// Login success
				await DisplayAlert(Localization.UserLoginPage_Dialog_Title,Localization.UserLoginPage_Dialog_LoginSuccess, Localization.Dialog_Button_OK);

				//udpate userModel
				UserModel um = new UserModel();
				um.username = username;
				um.password = password;
				um.logged = true;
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
				userPage.toggleLoggedTabs(true);
			}
			else{
				buttonLogin.IsVisible = true;
				buttonLogout.IsVisible = false;
				entryUsername.Text = "";
				entryPassword.Text = "";
				userPage.toggleLoggedTabs(false);
			}
		}
	}
}
