/*
 * Checks the reservation and search rules in two ways: by calling DetailPage's private
 * evaluateReserve directly, and by scripting whole phone sessions through the base class's Phone
 * helper and matching the alert texts in the output. Holding builds the LibraryModel rows, and
 * every evaluateReserve case uses "CEN" as the pickup. Session tests change the environment or the
 * server first, and only then call Phone, so that run sees the change.
 */
using System.Reflection;
using System.Runtime.CompilerServices;
using ixtaTro.DataModels;
using ixtaTro.Views;
using Xunit;

namespace ixtaTro.Tests;

/// <summary>The rules and branches that the reservation and search jobs rest on.</summary>
public class RuleTests : PhoneSession
{
    /// <summary>
    /// disponibiliOra is derived as prenotabili minus inprestito: Holding("NOR", 1, 1) gives 0 with
    /// hasDisponibiliOra false, and Holding("CEN", 2, 0) gives 2 with true.
    /// </summary>
    static LibraryModel Holding(string codbib, int prenotabili, int inprestito, int riservabili = 0) => new()
    {
        codbib = codbib, prenotabili = prenotabili, inprestito = inprestito, riservabili = riservabili,
        disponibiliOra = prenotabili - inprestito, hasDisponibiliOra = prenotabili - inprestito > 0
    };

    static ReserveItemActionEvaluationModel Evaluate(string pickup, params LibraryModel[] libraries)
    {
        // Skipping the constructor leaves every field of DetailPage at its default, so this only
        // works while evaluateReserve reads nothing but its arguments.
        var page = RuntimeHelpers.GetUninitializedObject(typeof(DetailPage));
        // The method is looked up by name, so renaming it or making it static leaves evaluate null
        // and the Invoke call fails.
        var evaluate = typeof(DetailPage).GetMethod("evaluateReserve", BindingFlags.Instance | BindingFlags.NonPublic);
        return (ReserveItemActionEvaluationModel)evaluate.Invoke(page, new object[] { new CirculationModel { libraries = libraries.ToList() }, pickup });
    }

    /// <summary>
    /// Each row holds the expected condition, the expected library codes in order, and the
    /// holdings; the last row checks that empty holdings give condition 6 with no libraries.
    /// </summary>
    public static TheoryData<int, string[], LibraryModel[]> Conditions => new()
    {
        { 1, new[] { "CEN" }, new[] { Holding("NOR", 1, 1), Holding("CEN", 2, 0) } },
        { 2, new[] { "CEN" }, new[] { Holding("CEN", 1, 1) } },
        { 3, new[] { "MAR", "NOR" }, new[] { Holding("CEN", 1, 1), Holding("NOR", 2, 2, 1), Holding("MAR", 1, 1, 2) } },
        { 4, new[] { "CEN" }, new[] { Holding("NOR", 1, 1), Holding("CEN", 1, 1) } },
        { 5, new[] { "MAR", "NOR" }, new[] { Holding("NOR", 1, 1), Holding("MAR", 2, 1) } },
        { 6, new string[0], new LibraryModel[0] },
    };

    [Theory]
    [MemberData(nameof(Conditions))]
    public void EvaluateReserveFindsItsConditionAndLibraries(int condition, string[] libraries, LibraryModel[] holdings)
    {
        var evaluation = Evaluate("CEN", holdings);

        Assert.Equal(condition, evaluation.condition);
        Assert.Equal(libraries, evaluation.libraries.Select(l => l.codbib));
    }

    [Fact]
    public void LibrariesAreOrderedByReservableThenAvailableNowThenCode()
    {
        // D comes first as the only one with riservabili 1, C next with disponibiliOra 2 against 1
        // for A and B, and A precedes B by code.
        var ordered = CirculationModel.orderLocalizationLibraries(new List<LibraryModel>
        {
            Holding("B", 1, 0), Holding("C", 2, 0), Holding("A", 1, 0), Holding("D", 1, 1, 1)
        });

        Assert.Equal(new[] { "D", "C", "A", "B" }, ordered.Select(l => l.codbib));
    }

    [Fact]
    public void MonoLibraryReserveConfirmsThenReservedAlreadyReservedAndFailed()
    {
        // The base constructor clears this variable for every test, so only this test runs with it
        // set; that is why the login lines here have no "pick 6".
        Environment.SetEnvironmentVariable("MONO_LIBRARY", "CEN");
        var output = Phone("tap 2", "type 2 anna.bianchi", "type 4 lettura", "tap 5", "1", "back",
            "tap 1", "type 1 giardino arance", "tap 1", "select 4 1", "tap 5", "1", "1", "tap 5", "1", "1",
            "back", "type 1 stelle del sud", "tap 1", "select 4 1", "tap 5", "1", "1");

        Assert.Contains("** alert: Prenota\n   Vuoi prenotare questo documento?", output);
        Assert.Contains("Prenotazione effettuata.\n", output);
        Assert.Contains("Hai già una prenotazione per questo documento.", output);
        Assert.Contains("Non è stato possibile prenotare il documento.", output);
    }

    [Fact]
    public void ChoosingTheLibraryThenCancelReservesNothing()
    {
        // Answering "3" picks Annulla from the three options asserted below, so the reservations
        // tab should then show no results.
        var output = Phone(Login("anna.bianchi", "lettura").Concat(new[]
        {
            "back", "tap 1", "type 1 stelle del sud", "tap 1", "select 4 1", "tap 5", "1", "3",
            "back", "back", "tap 2", "tab 4", "1"
        }).ToArray());

        Assert.Contains("[1] 1. Mare  [2] 2. Nord  [3] Annulla", output);
        Assert.DoesNotContain("Prenotazione effettuata", output);
        Assert.Contains("** alert: Prenotazioni\n   Nessun risultato trovato.", output);
    }

    [Fact]
    public void OrderingByDateCountsADateThatIsNotANumberAsZero()
    {
        var output = Phone("tap 1", "pick 2 3", "type 1 Lombardo", "tap 1", "tap 4", "4", "tap 5", "3");
        // Splitting on the screen marker lets one earlier screen be checked for the descending
        // order, while Last checks the final ascending one.
        var screens = output.Split("\n== ");

        Assert.Contains(screens, s => s.Contains("- ordinati per: data decrescente") &&
            s.Contains("1) Ricette della nonna") && s.Contains("2) Manuale di cucina siciliana"));
        Assert.Contains("- ordinati per: data crescente", Last(output));
        Assert.Matches(@"1\) Manuale di cucina siciliana[^\n]*\n\s+2\) Ricette della nonna", Last(output));
    }

    [Fact]
    public void AServerThatCannotBeReachedGivesTheNetworkErrorAlert()
    {
        // With the server shut before the run, the search gets no reply, so the network error
        // alert is expected and no list on the last screen.
        Opac.Dispose();
        var output = Phone("tap 1", "type 1 mare", "tap 1", "1");

        Assert.Contains("** alert: Errore\n   Errore di rete: il servizio non risponde.", output);
        Assert.DoesNotContain("[list]", Last(output));
    }
}
