using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using ixtaTro.DataModels;
using ixtaTro.DependecyServices;
using ixtaTro.Service;
using Xamarin.Forms;
using Xunit;

namespace ixtaTro.Tests;

/// <summary>One test a job of the app, run through App in the stand-in phone against the OPAC stand-in.</summary>
public class JobTests : PhoneSession
{
    [Fact]
    public void StartShowsTheSplashThenHomeWithSixTiles()
    {
        // With no input, the output holds only start-up. Index 0 is the text before the first
        // header, so index 1 must be the splash and index 2 Home.
        var screens = Phone().Split("\n== ");

        Assert.Contains("[loading…]", screens[1]);
        Assert.StartsWith("Home ==", screens[2]);
        // Each tile shows as an image with a tap marker, two spaces apart, so a seventh tappable
        // image on Home fails this count.
        Assert.Equal(6, Regex.Matches(screens[2], @"\[image\]  \(tap\)").Count);
    }

    [Fact]
    public void SearchListsTheMatchesOrdersThemAndAlertsOnEmptyOrNoResult()
    {
        // The first search runs with the field empty and must raise the alert, which "1" answers.
        // Then "mare" is searched, and "tap 4" followed by "1" re-sorts the results.
        var output = Phone("tap 1", "tap 1", "1", "type 1 mare", "tap 1", "tap 4", "1");
        Assert.Contains("Scrivi che cosa cercare.", output);
        var ordered = Last(output);
        Assert.Contains("# 3/3", ordered);
        Assert.Contains("- ordinati per: titolo", ordered);
        // Title order puts "Il mare d'inverno" before "Il mare e la memoria", because the
        // apostrophe sorts before "e". Each [^\n]* skips the rest of a line, so only the order of
        // the three titles is fixed.
        Assert.Matches(@"1\) Il mare d'inverno[^\n]*\n\s+2\) Il mare e la memoria[^\n]*\n\s+3\) Storia della città di mare", ordered);

        // This is a fresh session. Changing the second picker's option decides the outcome: option
        // 2 finds nothing for Lombardo and alerts, while option 3 finds two matches.
        output = Phone("tap 1", "pick 2 2", "type 1 Lombardo", "tap 1", "1", "pick 2 3", "tap 1");
        Assert.Contains("Nessun documento corrisponde alla ricerca.", output);
        Assert.Contains("# 2/2", Last(output));
    }

    [Fact]
    public void RecordDetailShowsItsFieldsAndExpandsALongAbstract()
    {
        var output = Phone("tap 1", "type 1 giardino arance", "tap 1", "select 4 1");
        var detail = Last(output);
        Assert.StartsWith("\n== Il giardino delle arance ==", detail);
        Assert.Contains("Editore: Sellerio", detail);
        Assert.Contains("Edizione: 1. ed.", detail);
        Assert.Contains("Descrizione fisica: 312 p. ; 21 cm", detail);
        // A long abstract shows only its first part, followed by the parser's " ..." and a
        // tappable expand link.
        Assert.Contains("la nipote più g ... [mostra tutto]  (tap)", detail);
        Assert.DoesNotContain("Prenota", detail);

        // "tap 4" expands the abstract and redraws the giardino screen. The later search opens
        // Manuale di cucina siciliana twice, so the final screen shows whether anything from the
        // expanded record carries over to a record without an abstract.
        output = Phone("tap 1", "type 1 giardino arance", "tap 1", "select 4 1", "tap 4", "back", "type 1 cucina siciliana", "tap 1", "select 4 1", "back", "select 4 1");
        // The last screen titled Il giardino delle arance is the one redrawn after "tap 4".
        var expanded = output.Split("\n== ").Last(s => s.StartsWith("Il giardino delle arance =="));
        Assert.Contains("nessuno in famiglia aveva mai raccontato.", expanded);
        Assert.DoesNotContain("[mostra tutto]", expanded);
        Assert.StartsWith("\n== Manuale di cucina siciliana ==", Last(output));
        Assert.DoesNotContain("Abstract", Last(output));
    }

    [Fact]
    public void ScanSearchesTheCodeAndACancelledScanFreesTheTiles()
    {
        // The line after "tap 3" is the scanned code, so the search must find exactly one record,
        // the one with that code.
        var output = Phone("tap 3", "9788893571234");
        Assert.Contains("# 1/1", Last(output));
        Assert.Contains("1) Il codice delle biblioteche — Ricci, Andrea", Last(output));

        // An empty line cancels the scan. The next "tap 1" must still open Cerca, which shows that
        // the tiles work again after a cancelled scan.
        output = Phone("tap 3", "", "tap 1");
        Assert.StartsWith("\n== Cerca ==", Last(output));
    }

    [Fact]
    public void ScanWithoutAutofocusGivesItsAlert()
    {
        // Runs Phone's static constructor now, so anything it registers is in place before the
        // replacement below rather than arriving after it.
        RuntimeHelpers.RunClassConstructor(typeof(PhoneHost.Phone).TypeHandle);
        // DependencyService is process-wide, so this registration lasts until the finally block
        // restores PhoneHost.AutoFocus. Otherwise later tests would also scan without autofocus.
        DependencyService.RegisterSingleton<IAutoFocus>(new NoAutoFocus());
        try
        {
            // "1" answers the autofocus alert. The camera must never prompt, and "tap 1" then
            // checks that the tiles still respond.
            var output = Phone("tap 3", "1", "tap 1");
            Assert.Contains("** alert: Autofocus assente", output);
            Assert.DoesNotContain("[camera]", output);
            Assert.StartsWith("\n== Cerca ==", Last(output));
        }
        finally
        {
            DependencyService.Register<IAutoFocus, PhoneHost.AutoFocus>();
        }
    }

    /// <summary>
    /// checkAutoFocus does nothing, so hasAutoFocus stays false.
    /// </summary>
    sealed class NoAutoFocus : IAutoFocus
    {
        public bool hasAutoFocus => false;
        public void checkAutoFocus() { }
    }

    [Fact]
    public void ShowcaseListsTheNewItemsOfAKindAndOpensTheirDetail()
    {
        // Trace: Vetrina opens Libri, which opens its first item. Back, the same item opens again;
        // back twice returns to Vetrina. Film gives the no-result alert, answered by "1", and
        // opening Film again gives it a second time. That makes two detail screens, two alerts,
        // and Novità - Film as the final screen.
        var output = Phone("tap 5", "select 1 1", "select 1 1", "back", "select 1 1", "back", "back", "select 1 3", "1", "back", "select 1 3", "1");
        var screens = output.Split("\n== ");
        Assert.Equal(2, screens.Count(s => s.StartsWith("Il codice delle biblioteche ==")));
        Assert.Equal(2, Regex.Matches(output, "Nessun risultato trovato").Count);
        Assert.Contains(screens, s => s.StartsWith("Vetrina ==") && s.Contains("1) Libri") && s.Contains("2) Musica") && s.Contains("3) Film"));
        Assert.Contains(screens, s => s.StartsWith("Novità - Libri ==\n1. [list]\n     1) Il codice delle biblioteche"));
        Assert.Contains(screens, s => s.StartsWith("Il codice delle biblioteche ==\n1. Editore: Editrice Bibliografica"));
        Assert.Contains("** alert: Vetrina\n   Nessun risultato trovato.", output);
        Assert.StartsWith("\n== Novità - Film ==", Last(output));
    }

    [Fact]
    public void LibrariesOpenTheirInfoAndWhereTheyHaveCoordinatesTheirMap()
    {
        // The first library is opened, its Mappa tab shown and its map tapped, which opens the geo
        // URI. The fourth library, which has no coordinates, is opened twice, and the second
        // opening is the final screen.
        var output = Phone("tap 4", "select 1 1", "tab 2", "tap 2", "back", "select 1 4", "back", "select 1 4");
        var screens = output.Split("\n== ");
        var info = screens.First(s => s.Contains("Indirizzo: Via Roma 12"));
        Assert.Contains("tabs: [1) Biblioteca]  2) Mappa", info);
        Assert.Contains("Città: Palermo", info);
        Assert.Contains("Orari di apertura", info);
        Assert.Contains("Sabato: 09:00-13:00", info);
        Assert.Contains(screens, s => s.StartsWith("Mappa ==") && s.Contains("[map] centre 38.1157, 13.3615; pin Centrale at 38.1157, 13.3615"));
        Assert.Contains("** the phone opens geo:38.1157,13.3615?q=38.1157,13.3615", output);
        var noMap = Last(output);
        Assert.Contains("Città: Monreale", noMap);
        // The newline straight after the first tab shows that no Mappa tab is offered without
        // coordinates.
        Assert.Contains("tabs: [1) Biblioteca]\n", noMap);
        Assert.DoesNotContain("Orari di apertura", noMap);
    }

    [Fact]
    public void EventsListTheFeedItems()
    {
        var events = Last(Phone("tap 6"));

        Assert.Contains("1) Letture ad alta voce per bambini | Mon, 07 Dec 2026 09:00:00 +0100", events);
        Assert.Contains("2) Presentazione: Il giardino delle arance", events);
        Assert.Contains("3) Cinema sul mare: La strada dei limoni", events);
    }

    [Fact]
    public void LoginIsRememberedWithItsPickupLibraryUntilLogout()
    {
        // After login, Tessera is visited and Accesso shown again. The second option of picker 6
        // then becomes the pickup library.
        var output = Phone(Login("mario.rossi", "libro2026").Concat(new[] { "tab 2", "tab 1", "pick 6 2" }).ToArray());
        Assert.Contains("Accesso effettuato.", output);
        var logged = Last(output);
        Assert.Contains("tabs: [1) Accesso]  2) Tessera  3) Prestiti  4) Prenotazioni\n", logged);
        Assert.Contains("[picker: Nord] 1) Centrale  2) Nord  3) Mare  4) Ragazzi\n", logged);
        // The saved user file must name the user but must not hold the password as plain text.
        var saved = File.ReadAllText(Path.Combine(DataFolder, "ixtaTro", "user.json"));
        Assert.Contains("mario.rossi", saved);
        Assert.DoesNotContain("libro2026", saved);

        // A new session must restore the login from that file, and "tap 7" then logs out. The
        // session at the end shows Accedi, so the logout also cleared what was saved.
        output = Phone("tap 2", "tap 7");
        var restarted = output.Split("\n== ").First(s => s.StartsWith("Accesso =="));
        Assert.Contains("[entry] mario.rossi", restarted);
        Assert.Contains("[picker: Nord]", restarted);
        Assert.Contains("[button] Esci", restarted);
        Assert.Contains("tabs: [1) Accesso]\n", Last(output));
        Assert.Contains("[button] Accedi", Phone("tap 2"));
    }

    [Fact]
    public void LoginRefusesEmptyFieldsAndAWrongPassword()
    {
        // The first "tap 7" comes before the pickup picker is set, so it must alert on empty
        // fields. The second comes with a wrong password. Neither may write the user file.
        var output = Phone("tap 2", "type 2 mario.rossi", "type 4 libro2026", "tap 7", "1",
            "pick 6 1", "type 4 sbagliata", "tap 7", "1");

        Assert.Contains("** alert: Errore\n   Compila tutti i campi.", output);
        Assert.Contains("** alert: Area utente\n   Accesso non riuscito: nome utente o password errati.", output);
        Assert.Contains("tabs: [1) Accesso]\n", Last(output));
        Assert.False(File.Exists(Path.Combine(DataFolder, "ixtaTro", "user.json")));
    }

    [Fact]
    public void LoginInMonoLibraryModeTakesUsernameAndPasswordAlone()
    {
        // In single-library mode the form has no picker, and the login button becomes element 5
        // instead of 7.
        Environment.SetEnvironmentVariable("MONO_LIBRARY", "CEN");
        var output = Phone("tap 2", "type 2 anna.bianchi", "type 4 lettura", "tap 5", "1");

        Assert.DoesNotContain("[picker", output);
        Assert.Contains("Accesso effettuato.", output);
        Assert.Contains("tabs: [1) Accesso]  2) Tessera  3) Prestiti  4) Prenotazioni", Last(output));
    }

    [Fact]
    public void LibraryCardShowsTheUsernameAsItsBarcode()
    {
        var output = Phone(Login("mario.rossi", "libro2026").Append("tab 2").ToArray());

        Assert.Contains("== Tessera ==", output);
        Assert.Contains("1. [web page] mario.rossi\n", Last(output));
    }

    [Fact]
    public void LoansListTheUsersItemsAndWarnOnceOfAnOverdueOne()
    {
        // The "1" answers the overdue alert. Exactly one match proves it is raised once, and dates
        // are relative to today so the loan stays overdue.
        var output = Phone(Login("mario.rossi", "libro2026").Concat(new[] { "tab 3", "1" }).ToArray());

        Assert.Single(Regex.Matches(output, "Hai prestiti scaduti"));
        var due = DateTime.Today.AddDays(-5).ToString("dd/MM/yyyy");
        Assert.Contains("1) Il mare d'inverno — " + due, Last(output));
        Assert.Contains("2) Poesie del mattino — " + DateTime.Today.AddDays(20).ToString("dd/MM/yyyy"), Last(output));
    }

    [Fact]
    public void AUserWithNoLoansGetsTheNoRecordAlert()
    {
        var output = Phone(Login("anna.bianchi", "lettura").Concat(new[] { "tab 3", "1" }).ToArray());

        Assert.Contains("** alert: Prestiti\n   Nessun risultato trovato.", output);
        Assert.DoesNotContain("Hai prestiti scaduti", output);
    }

    [Fact]
    public void ReservationsListTheUsersItemsWithStartAndEnd()
    {
        var output = Phone(Login("mario.rossi", "libro2026").Append("tab 4").ToArray());

        var start = DateTime.Today.AddDays(-3);
        // The reservation started three days ago and its end is shown thirty days after its start.
        Assert.Contains("1) La strada dei limoni — " + start.ToString("dd/MM/yyyy") + " - " + start.AddDays(30).ToString("dd/MM/yyyy"), Last(output));
    }

    [Fact]
    public void ReserveFromTheDetailIsListedUnderReservationsAndNotTwice()
    {
        // Trace: after login the detail's "tap 5" asks to reserve; "1" confirms and "1" answers
        // the success alert. A second attempt is confirmed the same way and must get the
        // already-reserved alert. Prenotazioni is then checked, and a record that must offer no
        // reserve button is opened.
        var output = Phone(Login("anna.bianchi", "lettura").Concat(new[]
        {
            "back", "tap 1", "type 1 giardino arance", "tap 1", "select 4 1",
            "tap 5", "1", "1", "tap 5", "1", "1",
            "back", "back", "tap 2", "tab 4", "tab 1", "back", "tap 1", "type 1 cucina siciliana", "tap 1", "select 4 1"
        }).ToArray());

        Assert.Contains("Vuoi prenotare questo documento con ritiro presso Biblioteca Centrale?", output);
        Assert.Contains("Prenotazione effettuata: ritiro presso Biblioteca Centrale.", output);
        Assert.Contains("Hai già una prenotazione per questo documento.", output);
        Assert.Contains(output.Split("\n== "), s => s.StartsWith("Prenotazioni ==") &&
            s.Contains("1) Il giardino delle arance — " + DateTime.Today.ToString("dd/MM/yyyy")));
        Assert.StartsWith("\n== Manuale di cucina siciliana ==", Last(output));
        Assert.DoesNotContain("Prenota", Last(output));

        // RestService is called here outside the phone session, so the shared App models are first
        // given fresh instances.
        App.cm = new CirculationModel();
        App.lms = new List<LibraryModel>();
        var holdings = (CirculationModel)new RestService().getItemCirculation("PAL0000001").Result.data;
        Assert.Equal(1, holdings.libraries.Single(l => l.codbib == "CEN").prenotazioni);
    }
}
