using System;
using System.Collections.Generic;
using ixtaTro.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ixtaTro.Helpers;
using ixtaTro.DataModels;

namespace ixtaTro.Views
{
	public class DetailPage : ContentPage
	{
		RecordModel record;
		CirculationModel rcm;

		public DetailPage (RecordModel r)
		{
			InitializeComponent ();

            // Titolo
            this.Title = ixtaTro.Resx.Localization.DetailPage_Title;

			record = r;

            BindingContext = new DetailPageViewModel(r);

			NavigationPage.SetHasNavigationBar (this, true);


            if (App.debug)
            {
                this.Title = r.id + " | "+r.titolo;
            }
            else
            {
                this.Title = r.titolo ;
            }



            btnReserve.Text = ixtaTro.Resx.Localization.DetailPage_Button_Reserve;

            if (App.um.logged)
            {
                // Utente Loggato

                // Carica dati copie
                getItemCirculation();


                // Reload (Only Debug)
                if (App.debug)
                {
                    btnReloadCrc.IsVisible = true;
                    btnReloadCrc.Clicked += delegate
                    {
                        gridStack.Children.Clear();
                        getItemCirculation();
                    };
                }
            }

			btnReserve.Clicked += async delegate {

                // ISTANZA COPIE
                if (App.monoLibrary)
                {
                    /*
                     * Situazione prenotazione: BIBLIOTECA CORRENTE.
                     * Il codrit e codbib sono uguali.
                     */

                    string mDescription = "";

                    mDescription += ixtaTro.Resx.Localization.DetailPage_Dialog_Reserve_Description_Confirm0 + " \n";

                    if (App.debug)
                    {
                        mDescription += "Condition: MONO BIB \n";
                        mDescription += "Record id:  " + record.id + "\n";
                        mDescription += "Library [CODBIB]: " + App.web + "\n";
                        mDescription += "User Library [CODRIT]: " + App.web;
                    }

                    bool proceed = await customDisplayAlert(ixtaTro.Resx.Localization.DetailPage_Dialog_Reserve_Title, mDescription, ixtaTro.Resx.Localization.Dialog_Button_OK, ixtaTro.Resx.Localization.Dialog_Button_Cancel);

                    if (proceed)
                    {
                        requestItemMonoLibrary(App.um.username, App.um.password, record.id, App.monoLibraryCodbib, App.monoLibraryCodbib);
                    }
                }
                else
                {
                    ReserveItemActionEvaluationModel riae = evaluateReserve(rcm, App.um.preferredLibrary.codbib);

                    switch (riae.condition)
                    {
                        case 1:
                            // Richiedi prenotazione a biblioteca di preferenza se codbib corrisponde a codbib di utente      
                            {
                                string description = ixtaTro.Resx.Localization.DetailPage_Dialog_Reserve_Description_Confirm1 + "\n";

                                description = description.Replace("BIB_NAME", riae.libraries[0].descrizione);


                                if (App.debug)
                                {
                                    description += "Condition: " + riae.condition + "\n";
                                    description += "Record id:  " + record.id + "\n";
                                    description += "Library [CODBIB]: " + riae.libraries[0].codbib + "\n";
                                    description += "User Library [CODRIT]: " + App.um.preferredLibrary.codbib;
                                }

                                // Dialogo di conferma

                                bool proceed = await customDisplayAlert(ixtaTro.Resx.Localization.DetailPage_Dialog_Reserve_Title, description, ixtaTro.Resx.Localization.Dialog_Button_OK, ixtaTro.Resx.Localization.Dialog_Button_Cancel);

                                if (proceed)
                                {
                                    requestItemMultiLibrary(riae.condition, App.um.username, App.um.password, record.id, riae.libraries[0], App.um.preferredLibrary);
                                }
                            }
                            break;
                        case 2:

                            // Richiedi prenotazione a biblioteca corrente: unica biblioteca trovata, senza copie disponibili ora.
                            {
                                string description = ixtaTro.Resx.Localization.DetailPage_Dialog_Reserve_Description_Confirm1 + " \n";

                                description = description.Replace("BIB_NAME", riae.libraries[0].descrizione);


                                if (App.debug)
                                {
                                    description += "Condition: " + riae.condition + "\n";
                                    description += "Record id:  " + record.id + "\n";
                                    description += "Library [CODBIB]: " + riae.libraries[0].codbib + "\n";
                                    description += "User Library [CODRIT]: " + App.um.preferredLibrary.codbib;
                                }

                                // Dialogo di conferma

                                bool proceed = await customDisplayAlert(ixtaTro.Resx.Localization.DetailPage_Dialog_Reserve_Title, description, ixtaTro.Resx.Localization.Dialog_Button_OK, ixtaTro.Resx.Localization.Dialog_Button_Cancel);

                                if (proceed)
                                {
                                    requestItemMultiLibrary(riae.condition, App.um.username, App.um.password, record.id, riae.libraries[0], App.um.preferredLibrary);
                                }
                            }
                            break;
                        case 3: 
                            // Richiedi prenotazione a biblioteca di maggior localizzazione
                            {
                                string description = ixtaTro.Resx.Localization.DetailPage_Dialog_Reserve_Description_Confirm1 + " \n";

                                description = description.Replace("BIB_NAME", App.um.preferredLibrary.descrizione);


                                if (App.debug)
                                {
                                    description += "Condition: " + riae.condition + "\n";
                                    description += "Record id:  " + record.id + "\n";
                                    description += "Library [CODBIB]: " + riae.libraries[0].codbib + "\n";
                                    description += "User Library [CODRIT]: " + App.um.preferredLibrary.codbib;
                                }

                                // Dialogo di conferma

                                bool proceed = await customDisplayAlert(ixtaTro.Resx.Localization.DetailPage_Dialog_Reserve_Title, description, ixtaTro.Resx.Localization.Dialog_Button_OK, ixtaTro.Resx.Localization.Dialog_Button_Cancel);

                                if (proceed)
                                {
                                    requestItemMultiLibrary(riae.condition, App.um.username, App.um.password, record.id, riae.libraries[0], App.um.preferredLibrary);
                                }
                            }
                            break;
                        case 4:
                            {
                                string description = ixtaTro.Resx.Localization.DetailPage_Dialog_Reserve_Description_Confirm1 + " \n";

                                description = description.Replace("BIB_NAME", App.um.preferredLibrary.descrizione);


                                if (App.debug)
                                {
                                    description += "Condition: " + riae.condition + "\n";
                                    description += "Record id:  " + record.id + "\n";
                                    description += "Library [CODBIB]: " + riae.libraries[0].codbib + "\n";
                                    description += "User Library [CODRIT]: " + App.um.preferredLibrary.codbib;
                                }

                                // Dialogo di conferma

                                bool proceed = await customDisplayAlert(ixtaTro.Resx.Localization.DetailPage_Dialog_Reserve_Title, description, ixtaTro.Resx.Localization.Dialog_Button_OK, ixtaTro.Resx.Localization.Dialog_Button_Cancel);

                                if (proceed)
                                {
                                    requestItemMultiLibrary(riae.condition, App.um.username, App.um.password, record.id, riae.libraries[0], App.um.preferredLibrary);
                                }
                            }
                            break;
                        case 5:                             

                            // Richiedi prenotazione a biblioteca scelta dall utente
                            {
                                string[] libs = new string[riae.libraries.Count];


                                string description = ixtaTro.Resx.Localization.DetailPage_Dialog_Reserve_Description_Confirm2_0;
                                
                               bool proceed = await this.DisplayAlert(ixtaTro.Resx.Localization.DetailPage_Dialog_Reserve_Title, description, ixtaTro.Resx.Localization.DetailPage_Dialog_ReserveAction_ChooseButton, ixtaTro.Resx.Localization.Dialog_Button_Cancel);

                                if (proceed)
                                {
                                    for (int i = 0; i < riae.libraries.Count; i++)
                                    {
                                        libs[i] = (i + 1) + ". " + riae.libraries[i].biblioteca_breve;
                                    }

                                    description = ixtaTro.Resx.Localization.DetailPage_Dialog_Reserve_Description_Confirm2_1;

                                    string resultData = await DisplayActionSheet(description, ixtaTro.Resx.Localization.Dialog_Button_Cancel, null, libs);
                                    // Check
                                    if(resultData != null && resultData.IndexOf('.') != -1)
                                    {
                                        string[] parts = resultData.Split('.');

                                        int index = -1;

                                        if (int.TryParse(parts[0], out index))
                                        {
                                            index = index - 1;

                                            LibraryModel chosenLibrary = riae.libraries[index];

                                            description = ixtaTro.Resx.Localization.DetailPage_Dialog_Reserve_Description_Confirm2_2 + " \n";
                                            description = description.Replace("BIB_NAME", chosenLibrary.descrizione);

                                            if (App.debug)
                                            {
                                                description += "Condition: " + riae.condition + "\n";
                                                description += "Record id:  " + record.id + "\n";
                                                description += "Library [CODBIB]: " + chosenLibrary.codbib + "\n";
                                                description += "User Library [CODRIT]: " + chosenLibrary.codbib;
                                            }

                                            // Dialogo di conferma

                                            proceed = await customDisplayAlert(ixtaTro.Resx.Localization.DetailPage_Dialog_Reserve_Title, description, ixtaTro.Resx.Localization.Dialog_Button_OK, ixtaTro.Resx.Localization.Dialog_Button_Cancel);

                                            if (proceed)
                                            {
                                                requestItemMultiLibrary(riae.condition, App.um.username, App.um.password, record.id, chosenLibrary, chosenLibrary);
                                            }
                                        }
                                    }
                                }
                            }
                            break;
                        // Errori di valutazione
                        default:
                            await this.DisplayAlert(ixtaTro.Resx.Localization.Dialog_Title_Error, ixtaTro.Resx.Localization.DetailPage_Dialog_ReserveAction_ReserveEvaluationError, ixtaTro.Resx.Localization.Dialog_Button_OK);
                            break;                   
                    }
                }
             };

            if (r.abstractTxtTrimmed.Length == 0 && r.abstractTxt.Length == 0)
            {
                st_abstract.IsVisible = false;
                st_abstractTrimmed.IsVisible = false;
            }

            if (r.abstractTxtTrimmed.Length == 0 && r.abstractTxt.Length > 0)
            {
                st_abstractTrimmed.IsVisible = false;
                st_abstract.IsVisible = true;
            }

            if (r.abstractTxtTrimmed.Length > 0)
            {
                st_abstractTrimmed.IsVisible = true;
                st_abstract.IsVisible = false;

                // Tap per mostrare l abstract completo
                st_abstractTrimmed.GestureRecognizers.Add(new TapGestureRecognizer()
                {
                    Command = new Command((o) =>
                    {
                        st_abstractTrimmed.IsVisible = false;
                        st_abstract.IsVisible = true;
                    }),
                    NumberOfTapsRequired = 1
                });
            }
        }


        public async System.Threading.Tasks.Task<bool> customDisplayAlert (string title, string description, string ok, string cancel)
        {
            bool resBool;

            if (Device.OS == TargetPlatform.Windows && Device.Idiom == TargetIdiom.Tablet)
            {
                resBool = !await this.DisplayAlert(title, description, cancel, ok);
            }
            else
            {
                resBool = await this.DisplayAlert(title, description, ok, cancel);
            }

            return resBool;
        }

        /*
         * Handling per prenotazioni mono-library.
         */
        private async void requestItemMonoLibrary (string username, string password, string itemId, string codbib, string codrit)
        {
            if (!NetworkHelper.checkInternetConnectionDS())
            {
                await this.DisplayAlert(ixtaTro.Resx.Localization.Dialog_Title_Error, ixtaTro.Resx.Localization.Dialog_NoInternet, ixtaTro.Resx.Localization.Dialog_Button_OK);
                return;
            }

            loader.IsVisible = true;

            RestServiceModel rsm = await App.restService.getReserveItem(username, password, itemId, codbib, codbib);

            loader.IsVisible = false;


            if (!rsm.httpRequestSuccess)
            {
                // Handle network error
                await this.DisplayAlert(ixtaTro.Resx.Localization.Dialog_Title_Error, ixtaTro.Resx.Localization.Dialog_NetworkError, ixtaTro.Resx.Localization.Dialog_Button_OK);
            }
            else if (!rsm.parsingSuccess)
            {
                // Handle failure for data parsing
                await this.DisplayAlert(ixtaTro.Resx.Localization.Dialog_Title_Error, ixtaTro.Resx.Localization.Dialog_ParsingError, ixtaTro.Resx.Localization.Dialog_Button_OK);
            }
            else
            {
                // Process data 
                ReserveItemActionModel reserve = (ReserveItemActionModel) rsm.data;

                if(reserve.reserved)
                {
                    await this.DisplayAlert(ixtaTro.Resx.Localization.DetailPage_Dialog_ReserveAction_Title, ixtaTro.Resx.Localization.DetailPage_Dialog_Reserve_Description_Success0, ixtaTro.Resx.Localization.DetailPage_Dialog_ReserveAction_Ok);
                }
                else
                {
                    if(reserve.errorCode == "550")
                    {
                        await this.DisplayAlert(ixtaTro.Resx.Localization.DetailPage_Dialog_ReserveAction_Title, ixtaTro.Resx.Localization.DetailPage_Dialog_ReserveAction_AlreadyReserved, ixtaTro.Resx.Localization.DetailPage_Dialog_ReserveAction_Ok);
                    }
                    else
                    {
                        await this.DisplayAlert(ixtaTro.Resx.Localization.DetailPage_Dialog_ReserveAction_Title, ixtaTro.Resx.Localization.DetailPage_Dialog_ReserveAction_Fail, ixtaTro.Resx.Localization.DetailPage_Dialog_ReserveAction_Ok);
                    }

                }


            }
        }


        /*
         * Handling per prenotazioni multi-library
         */
        private async void requestItemMultiLibrary(int condition ,string username, string password, string itemId, LibraryModel library, LibraryModel pickupLibrary)
        {
            if (!NetworkHelper.checkInternetConnectionDS())
            {
                await this.DisplayAlert(ixtaTro.Resx.Localization.Dialog_Title_Error, ixtaTro.Resx.Localization.Dialog_NoInternet, ixtaTro.Resx.Localization.Dialog_Button_OK);
                return;
            }

            loader.IsVisible = true;

            RestServiceModel rsm = await App.restService.getReserveItem(username, password, itemId, library.codbib, pickupLibrary.codbib);

            loader.IsVisible = false;

            if (!rsm.httpRequestSuccess)
            {
                // Handle network error
                await this.DisplayAlert(ixtaTro.Resx.Localization.Dialog_Title_Error, ixtaTro.Resx.Localization.Dialog_NetworkError, ixtaTro.Resx.Localization.Dialog_Button_OK);
            }
            else if (!rsm.parsingSuccess)
            {
                // Handle failure for data parsing
                await this.DisplayAlert(ixtaTro.Resx.Localization.Dialog_Title_Error, ixtaTro.Resx.Localization.Dialog_ParsingError, ixtaTro.Resx.Localization.Dialog_Button_OK);
            }
            else
            {
                // Process data 
                ReserveItemActionModel reserve = (ReserveItemActionModel)rsm.data;

                if (reserve.reserved)
                {
                    string resMessage = "";

                    if (condition == 5)
                    {
                        resMessage = ixtaTro.Resx.Localization.DetailPage_Dialog_Reserve_Description_Success2;
                        resMessage = resMessage.Replace("BIB_NAME", pickupLibrary.descrizione);
                    }
                    else
                    {
                        resMessage = ixtaTro.Resx.Localization.DetailPage_Dialog_Reserve_Description_Success1;
                        resMessage = resMessage.Replace("BIB_NAME", pickupLibrary.descrizione);
                    }


                    

                    await this.DisplayAlert(ixtaTro.Resx.Localization.DetailPage_Dialog_ReserveAction_Title, resMessage, ixtaTro.Resx.Localization.DetailPage_Dialog_ReserveAction_Ok);
                }
                else
                {
                    if (reserve.errorCode == "550")
                    {
                        await this.DisplayAlert(ixtaTro.Resx.Localization.DetailPage_Dialog_ReserveAction_Title, ixtaTro.Resx.Localization.DetailPage_Dialog_ReserveAction_AlreadyReserved, ixtaTro.Resx.Localization.DetailPage_Dialog_ReserveAction_Ok);
                    }
                    else
                    {
                        await this.DisplayAlert(ixtaTro.Resx.Localization.DetailPage_Dialog_ReserveAction_Title, ixtaTro.Resx.Localization.DetailPage_Dialog_ReserveAction_Fail, ixtaTro.Resx.Localization.DetailPage_Dialog_ReserveAction_Ok);
                    }


                }


            }
        }

        /**
         * Valuta la tipologia di prenotazione su bibliteca richiede 2 parametri:
         * - CirculationModel comprendente criticita copie della risorsa selezionata
         * - String con l'id della libreria di prelievo. ["codbib": "XYZ"]
         * Il metodo, sulla base del numero dei documenti trovati, imposta un codice di condizione che
         * comprende la scelta di prenotazione richiesta all utente. 
         * LOGICA:
         *  - [COD 1] Biblioteca corrente con copie trovate e disponibili ora
         *  - [COD 2] Biblioteca corrente unica trovata, senza copie disponibili ora
         *  - [COD 3] Biblioteche con copie riservabili, ordinate per localizzazione
         *  - [COD 4] Libreria di prelievo IN CASO in cui il numero di copie riservabili sia pari a 0
         *  - [COD 5] Biblioteche senza copie riservabili, ordinate per localizzazione, l utente sceglie
         *  - [COD 6] Non prenotabile
         */
        private ReserveItemActionEvaluationModel evaluateReserve(CirculationModel cm, string withDrawalCodbib)
        {
            ReserveItemActionEvaluationModel res = new ReserveItemActionEvaluationModel();
            res.condition = -1;
            res.libraries = new List<LibraryModel>();

            bool found = false;
            bool available = false;
            List<LibraryModel> notReservableLibraries = new List<LibraryModel>();

            List<LibraryModel> reservableLibraries = new List<LibraryModel>();

            for (int i = 0; i < cm.libraries.Count; i++)
            {
                if (cm.libraries[i].codbib == withDrawalCodbib)
                {
                    found = true;
                }

                if (cm.libraries[i].codbib == withDrawalCodbib)
                {
                    if (cm.libraries[i].hasDisponibiliOra)
                    {
                        available = true;
                    }
                    
                }

                // Divisione per possibilita prenotazione
                if(cm.libraries[i].riservabili > 0)
                {
                    reservableLibraries.Add(cm.libraries[i]);
                }
                if(cm.libraries[i].riservabili == 0)
                {
                    notReservableLibraries.Add(cm.libraries[i]);
                }

            }


            /*
             *  QUANDO la biblioteca di prelievo è compresa all'interno dei documenti trovati e ha copie disponibili ora
             *  [COD 1]
             */
            if (found && available)
            {
                res.condition = 1;
                res.libraries.Add(LibrariesModel.getLibraryByCodbib(cm.libraries, withDrawalCodbib));

                return res;
            }

            /*
             *  QUANDO la bib corrente è l 'unica trovata, senza copie disponibili ora
             *  [COD 2]
             */
             if (found && !available && cm.libraries.Count == 1)
            {
                res.condition = 2;
                res.libraries.Add(cm.libraries[0]);

                return res;
            }
            /*
             * Biblioteche con copie riservabili, ordinate per localizzazione
             * [COD 3]
             */
            if (reservableLibraries.Count > 0)
            {
                res.condition = 3;


                res.libraries = reservableLibraries;
                
                if (res.libraries.Count > 1)
                {
                    res.libraries = CirculationModel.orderLocalizationLibraries(res.libraries);
                }

                return res;
            }
            /*
             * Libreria di prelievo IN CASO in cui il numero di copie riservabili sia pari a 0
             * [COD 4]
             */
            if(notReservableLibraries.Count > 0 && LibrariesModel.hasLibrary(notReservableLibraries, withDrawalCodbib))
            {
                res.condition = 4;
                res.libraries.Add(LibrariesModel.getLibraryByCodbib(notReservableLibraries, withDrawalCodbib));

                return res;
            }
            /*
             * In caso nessuna delle precedenti: biblioteche ordinate per localizzazione, l utente sceglie.
             * [COD 5]
             */
            if (notReservableLibraries.Count > 0)
            {
                res.condition = 5;
                res.libraries = notReservableLibraries;

                if (res.libraries.Count > 1)
                {
                    res.libraries = CirculationModel.orderLocalizationLibraries(res.libraries);
                }


                return res;
            }
            else
            {
                /*
                 * Il documento non e prenotabile 
                 */
                res.condition = 6;
            }



            return res;
        }


        /*
         * Handling per il caricamento delle copie e inizializzazione campi chiave della pagina di dettaglio.
         * Fetches for 
         * - Disponibilita Ora (Dot view)
         */       
        private async void getItemCirculation()
        {
            

            if (!NetworkHelper.checkInternetConnectionDS())
            {
                await this.DisplayAlert(ixtaTro.Resx.Localization.Dialog_Title_Error, ixtaTro.Resx.Localization.Dialog_NoInternet, ixtaTro.Resx.Localization.Dialog_Button_OK);
                return;
            }

            loader.IsVisible = true;

            RestServiceModel rsm = await App.restService.getItemCirculation(record.id);

            if (!rsm.httpRequestSuccess)
            {
                // Handle network error
                await this.DisplayAlert(ixtaTro.Resx.Localization.Dialog_Title_Error, ixtaTro.Resx.Localization.Dialog_NetworkError, ixtaTro.Resx.Localization.Dialog_Button_OK);
                loader.IsVisible = false;
                btnReserve.IsVisible = false;
            }
            else if (!rsm.parsingSuccess)
            {
                // Handle failure for data parsing
                await this.DisplayAlert(ixtaTro.Resx.Localization.Dialog_Title_Error, ixtaTro.Resx.Localization.Dialog_ParsingError, ixtaTro.Resx.Localization.Dialog_Button_OK);
                loader.IsVisible = false;
                btnReserve.IsVisible = false;
            }
            else
            {
                // Process data 
                rcm = (CirculationModel)rsm.data;

                // GENERAZIONE GRID COPIE:

                // Copie prenotabili, per libreria-sede
                List<LibraryModel> pmLib = new List<LibraryModel>();

                

                for (int i = 0; i < rcm.libraries.Count; i++)
                {
                    if(rcm.libraries[i].prenotabili > 0)
                    {
                        pmLib.Add(rcm.libraries[i]);
                    }
                }

                rcm.libraries = pmLib;

                /*
                 * NUOVA TABELLA COPIE: GRID
                 */
                if (App.debug)
                {
                    Grid dgrid = new Grid();
                    dgrid.VerticalOptions = LayoutOptions.FillAndExpand;
                    dgrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
                    dgrid.ColumnDefinitions.Add(new ColumnDefinition()
                    {
                        Width = GridLength.Auto
                    });
                    dgrid.ColumnDefinitions.Add(new ColumnDefinition()
                    {
                        Width = GridLength.Auto
                    });
                    dgrid.ColumnDefinitions.Add(new ColumnDefinition()
                    {
                        Width = GridLength.Auto
                    });
                    dgrid.ColumnDefinitions.Add(new ColumnDefinition()
                    {
                        Width = GridLength.Auto
                    });
                    dgrid.ColumnDefinitions.Add(new ColumnDefinition()
                    {
                        Width = GridLength.Auto
                    });
                    dgrid.ColumnDefinitions.Add(new ColumnDefinition()
                    {
                        Width = GridLength.Auto
                    });
                    dgrid.ColumnDefinitions.Add(new ColumnDefinition()
                    {
                        Width = GridLength.Auto
                    });
                    dgrid.ColumnDefinitions.Add(new ColumnDefinition()
                    {
                        Width = GridLength.Auto
                    });
                    dgrid.ColumnDefinitions.Add(new ColumnDefinition()
                    {
                        Width = GridLength.Auto
                    });
                    dgrid.ColumnDefinitions.Add(new ColumnDefinition()
                    {
                        Width = GridLength.Auto
                    });
                    dgrid.ColumnDefinitions.Add(new ColumnDefinition()
                    {
                        Width = GridLength.Auto
                    });


                    dgrid.Children.Add(new Label() { Text = "#", FontAttributes = FontAttributes.Bold, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) }, 0, 0);
                    dgrid.Children.Add(new Label() { Text = "Biblioteca", FontAttributes = FontAttributes.Bold, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) }, 1, 0);
                    dgrid.Children.Add(new Label() { Text = "Copie", FontAttributes = FontAttributes.Bold, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) }, 2, 0);
                    dgrid.Children.Add(new Label() { Text = "In Prestito", FontAttributes = FontAttributes.Bold, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) }, 3, 0);
                    dgrid.Children.Add(new Label() { Text = "Prenotazioni", FontAttributes = FontAttributes.Bold, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) }, 4, 0);
                    dgrid.Children.Add(new Label() { Text = "Prenotabili", FontAttributes = FontAttributes.Bold, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) }, 5, 0);
                    dgrid.Children.Add(new Label() { Text = "Prestabili", FontAttributes = FontAttributes.Bold, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) }, 6, 0);
                    dgrid.Children.Add(new Label() { Text = "Riservabili", FontAttributes = FontAttributes.Bold, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) }, 7, 0);
                    dgrid.Children.Add(new Label() { Text = "Disponibili ora", FontAttributes = FontAttributes.Bold, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) }, 8, 0);
                    dgrid.Children.Add(new Label() { Text = "Has Disponibili ora", FontAttributes = FontAttributes.Bold, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) }, 9, 0);
                    dgrid.Children.Add(new Label() { Text = "Semaforo", FontAttributes = FontAttributes.Bold, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) }, 10, 0);


                    for (int i = 0; i < pmLib.Count; i++)
                    {
                        int ic = i + 1;

                        dgrid.Children.Add(new BoxView()
                        {
                            BackgroundColor = pmLib[i].hasDisponibiliOra ? Color.Green : Color.Red
                        },
                            0, 11, ic, ic + 1);

                        dgrid.Children.Add(new Label() { Text = "" + ic, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)), HorizontalOptions = LayoutOptions.Center }, 0, ic);
                        dgrid.Children.Add(new Label() { Text = pmLib[i].codbib + " | " + pmLib[i].biblioteca_breve, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)), HorizontalOptions = LayoutOptions.Center }, 1, ic);
                        dgrid.Children.Add(new Label() { Text = "" + pmLib[i].copie, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)), HorizontalOptions = LayoutOptions.Center }, 2, ic);
                        dgrid.Children.Add(new Label() { Text = "" + pmLib[i].inprestito, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)), HorizontalOptions = LayoutOptions.Center }, 3, ic);
                        dgrid.Children.Add(new Label() { Text = "" + pmLib[i].prenotazioni, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)), HorizontalOptions = LayoutOptions.Center }, 4, ic);
                        dgrid.Children.Add(new Label() { Text = "" + pmLib[i].prenotabili, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)), HorizontalOptions = LayoutOptions.Center }, 5, ic);
                        dgrid.Children.Add(new Label() { Text = "" + pmLib[i].prestabili, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)), HorizontalOptions = LayoutOptions.Center }, 6, ic);
                        dgrid.Children.Add(new Label() { Text = "" + pmLib[i].riservabili, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)), HorizontalOptions = LayoutOptions.Center }, 7, ic);
                        dgrid.Children.Add(new Label() { Text = "" + pmLib[i].disponibiliOra, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)), HorizontalOptions = LayoutOptions.Center }, 8, ic);
                        dgrid.Children.Add(new Label() { Text = "" + pmLib[i].hasDisponibiliOra, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)), HorizontalOptions = LayoutOptions.Center }, 9, ic);
                        dgrid.Children.Add(new Label() { Text = "" + pmLib[i].semaforo, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)), HorizontalOptions = LayoutOptions.Center }, 10, ic);
                    }

                    dgrid.Children.Add(new Label() { Text = "", FontAttributes = FontAttributes.Bold, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) }, 0, pmLib.Count + 1);
                    dgrid.Children.Add(new Label() { Text = "Status globale", FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) }, 1, pmLib.Count + 1);
                    dgrid.Children.Add(new Label() { Text = "" + rcm.copie, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)), HorizontalOptions = LayoutOptions.Center }, 2, pmLib.Count + 1);
                    dgrid.Children.Add(new Label() { Text = "" + rcm.inprestito, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)), HorizontalOptions = LayoutOptions.Center }, 3, pmLib.Count + 1);
                    dgrid.Children.Add(new Label() { Text = "" + rcm.prenotazioni, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)), HorizontalOptions = LayoutOptions.Center }, 4, pmLib.Count + 1);
                    dgrid.Children.Add(new Label() { Text = "" + rcm.prenotabili, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)), HorizontalOptions = LayoutOptions.Center }, 5, pmLib.Count + 1);
                    dgrid.Children.Add(new Label() { Text = "" + rcm.prestabili, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)), HorizontalOptions = LayoutOptions.Center }, 6, pmLib.Count + 1);
                    dgrid.Children.Add(new Label() { Text = "" + rcm.riservabili, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)), HorizontalOptions = LayoutOptions.Center }, 7, pmLib.Count + 1);
                    dgrid.Children.Add(new Label() { Text = "" + rcm.disponibiliOra, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)), HorizontalOptions = LayoutOptions.Center }, 8, pmLib.Count + 1);
                    dgrid.Children.Add(new Label() { Text = "" + rcm.hasDisponibiliOra, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)), HorizontalOptions = LayoutOptions.Center }, 9, pmLib.Count + 1);
                    dgrid.Children.Add(new Label() { Text = "" + rcm.semaforo, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)), HorizontalOptions = LayoutOptions.Center }, 10, pmLib.Count + 1);

                    gridStack.Children.Add(dgrid);
                }

                loader.IsVisible = false;

                if (rcm.prenotabili == 0)
                {
                    btnReserve.IsVisible = false;
                }
                else
                {
                    if (rcm.libraries.Count > 0)
                    {
                        btnReserve.IsVisible = true;
                    }
                }
                


            }
        }






        [System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "0.0.0.0")]
        private Xamarin.Forms.Label lbl_editor_value;
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "0.0.0.0")]
        private Xamarin.Forms.Label lbl_edition_value;
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "0.0.0.0")]
        private Xamarin.Forms.Label lbl_physical_description_value;
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "0.0.0.0")]
        private Xamarin.Forms.StackLayout st_abstractTrimmed;
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "0.0.0.0")]
        private Xamarin.Forms.Label lbl_abstract_trimmed_value;
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "0.0.0.0")]
        private Xamarin.Forms.StackLayout st_abstract;
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "0.0.0.0")]
        private Xamarin.Forms.Label lbl_abstract_value;
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "0.0.0.0")]
        private Xamarin.Forms.Button btnReloadCrc;

        [System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "0.0.0.0")]
        private Xamarin.Forms.Button btnReserve;
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "0.0.0.0")]
        private Xamarin.Forms.StackLayout loader;
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "0.0.0.0")]
        private Xamarin.Forms.StackLayout gridStack;
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "0.0.0.0")]
        private void InitializeComponent() {
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(DetailPage));
            lbl_editor_value = this.FindByName<global::Xamarin.Forms.Label>("lbl_editor_value");
            lbl_edition_value = this.FindByName<global::Xamarin.Forms.Label>("lbl_edition_value");
            lbl_physical_description_value = this.FindByName<global::Xamarin.Forms.Label>("lbl_physical_description_value");
            st_abstractTrimmed = this.FindByName<global::Xamarin.Forms.StackLayout>("st_abstractTrimmed");
            lbl_abstract_trimmed_value = this.FindByName<global::Xamarin.Forms.Label>("lbl_abstract_trimmed_value");
            st_abstract = this.FindByName<global::Xamarin.Forms.StackLayout>("st_abstract");
            lbl_abstract_value = this.FindByName<global::Xamarin.Forms.Label>("lbl_abstract_value");
            btnReloadCrc = this.FindByName<global::Xamarin.Forms.Button>("btnReloadCrc");
            btnReserve = this.FindByName<global::Xamarin.Forms.Button>("btnReserve");
            loader = this.FindByName<global::Xamarin.Forms.StackLayout>("loader");
            gridStack = this.FindByName<global::Xamarin.Forms.StackLayout>("gridStack");
        }
    }
}
