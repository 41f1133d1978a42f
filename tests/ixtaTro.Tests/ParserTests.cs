/*
 * Calls JsonParser, XmlParser and CryptoHelper directly on hand-built answers and checks the
 * shapes and derived values the app relies on. Some parsers work with the static App models, so
 * every test starts from fresh ones. Test 568 shows that parsing a library list after a
 * circulation answer must leave the circulation's libraries and their order untouched.
 */
using ixtaTro.DataModels;
using ixtaTro.Helpers;
using ixtaTro.Service;
using Xunit;

namespace ixtaTro.Tests;

/// <summary>The rules of the parsers that every job's data passes through.</summary>
public class ParserTests
{
    /// <summary>
    /// xUnit builds a new instance for every test, so each test gets new App.cm, App.lms and
    /// App.um.
    /// </summary>
    public ParserTests()
    {
        App.cm = new CirculationModel();
        App.lms = new List<LibraryModel>();
        App.um = new UserModel();
    }

    /// <summary>
    /// Wraps a record fragment in an OK answer that claims 40 records. The fragment must start with
    /// a comma, and an empty string leaves out the record key.
    /// </summary>
    static string Records(string record) =>
        "{\"action\":{\"status\":\"OK\",\"records\":{\"count\":40,\"from\":1,\"to\":15" + record + "}}}";

    [Fact]
    public void OneRecordOrLibraryMayComeAsAnObjectSeveralAsAListAndNoneAsAMissingKey()
    {
        // A single record comes as an object rather than a list. Its "null" string title must come
        // back as an empty string.
        var one = JsonParser.getRecords(Records(",\"record\":{\"id\":\"A\",\"titolo\":\"null\"}"));
        Assert.Equal("A", Assert.Single(one.records).id);
        Assert.Equal("", one.records[0].titolo);
        Assert.Equal(40, one.totalCount);

        var two = JsonParser.getRecords(Records(",\"record\":[{\"id\":\"A\"},{\"id\":\"B\"}]"));
        Assert.Equal(new[] { "A", "B" }, two.records.Select(r => r.id));
        // recordCount counts the records parsed, here 2, while totalCount is the answer's count,
        // 40.
        Assert.Equal(2, two.recordCount);

        Assert.Empty(JsonParser.getRecords(Records("")).records);

        Assert.Equal("CEN", Assert.Single(JsonParser.getListLibraries("{\"action\":{\"biblioteche\":{\"bib\":{\"codbib\":\"CEN\"}}}}")).codbib);
        Assert.Equal(2, JsonParser.getListLibraries("{\"action\":{\"biblioteche\":{\"bib\":[{\"codbib\":\"A\"},{\"codbib\":\"B\"}]}}}").Count);
        Assert.Empty(JsonParser.getListLibraries("{\"action\":{\"biblioteche\":{}}}"));
    }

    [Fact]
    public void AnAbstractOver200CharactersIsTrimmedAndOneOf200IsNot()
    {
        string Trimmed(int length) => JsonParser.getRecords(Records(
            ",\"record\":{\"id\":\"A\",\"abstract\":\"" + new string('x', length) + "\"}")).records[0].abstractTxtTrimmed;

        // A 201-character abstract becomes 199 characters plus " ...". At exactly 200 characters
        // the trimmed field stays empty.
        Assert.Equal(new string('x', 199) + " ...", Trimmed(201));
        Assert.Equal("", Trimmed(200));
    }

    [Fact]
    public void CirculationWorksOutWhatIsAvailableNowAndOrdersTheLibraries()
    {
        // Per library, available now is prenotabili minus inprestito minus prenotazioni: B is
        // 2-2-1=-1, A is 1-0-0=1 and C is 1-1-0=0. The totals give 3-2-1=0. C, the only library
        // with riservabili 1, must come first.
        var cm = JsonParser.getCirculation("{\"action\":{\"status\":\"OK\",\"copie\":6,\"inprestito\":2,\"prenotazioni\":1,\"prenotabili\":3,\"biblioteca\":[" +
            "{\"codbib\":\"B\",\"prenotabili\":2,\"inprestito\":2,\"prenotazioni\":1,\"riservabili\":0}," +
            "{\"codbib\":\"A\",\"prenotabili\":1,\"inprestito\":0,\"prenotazioni\":0,\"riservabili\":0}," +
            "{\"codbib\":\"C\",\"prenotabili\":1,\"inprestito\":1,\"prenotazioni\":0,\"riservabili\":1}]}}");

        Assert.Equal(0, cm.disponibiliOra);
        Assert.False(cm.hasDisponibiliOra);
        Assert.Equal(new[] { "C", "A", "B" }, cm.libraries.Select(l => l.codbib));
        Assert.Equal(new[] { 0, 1, -1 }, cm.libraries.Select(l => l.disponibiliOra));
        Assert.True(cm.libraries[1].hasDisponibiliOra);

        // Parsing a library list afterwards must not reorder or replace the circulation's
        // libraries.
        JsonParser.getListLibraries("{\"action\":{\"biblioteche\":{\"bib\":{\"codbib\":\"D\"}}}}");
        Assert.Equal(new[] { "C", "A", "B" }, cm.libraries.Select(l => l.codbib));
    }

    [Fact]
    public void ALibraryReadsItsCityHoursAndANullCoordinateAsZero()
    {
        // A null lng must read as 0.0. Hours given only as "null" or empty count as no openings,
        // while the single real hour below counts.
        var library = JsonParser.getLibrary("{\"action\":{\"status\":\"OK\",\"biblioteca\":{\"codbib\":\"RAG\",\"descrizione\":\"Ragazzi\"," +
            "\"citta\":\"Monreale\",\"location\":{\"lat\":38.1,\"lng\":null},\"orari\":{\"lun\":\"null\",\"dom\":\"\"}}}}");
        Assert.Equal("Monreale", library.citta);
        Assert.Equal(38.1, library.lat);
        Assert.Equal(0.0, library.lng);
        Assert.False(library.hasOpenings);

        library = JsonParser.getLibrary("{\"action\":{\"biblioteca\":{\"codbib\":\"CEN\",\"orari\":{\"sab\":\"09:00-13:00\"}}}}");
        Assert.True(library.hasOpenings);
    }

    [Fact]
    public void AKoAnswerCarriesItsErrorCodeAndText()
    {
        // A KO answer keeps its code and the text under the "$" key, and reserved stays false.
        var refused = JsonParser.reserveItem("{\"action\":{\"status\":\"KO\",\"error\":{\"code\":\"550\",\"$\":\"Documento già prenotato\"}}}");
        Assert.False(refused.reserved);
        Assert.Equal("550", refused.errorCode);
        Assert.Equal("Documento già prenotato", refused.errorDescription);

        Assert.False(JsonParser.getLogin("{\"action\":{\"status\":\"KO\",\"error\":{\"code\":\"100\",\"$\":\"no\"}}}"));
        Assert.True(JsonParser.getLogin("{\"action\":{\"status\":\"OK\"}}"));
    }

    [Fact]
    public void ALoanIsOverdueAfterItsDueDateAndADateThatDoesNotParseLeavesItNot()
    {
        // Due dates are built relative to today: yesterday is overdue and tomorrow is not. The
        // ISO-style string does not parse as dd/MM/yyyy, so it must leave the loan not overdue.
        // The single reservation comes as an object and still gives one item.
        string Loan(string date) => "{\"titolo\":\"L\",\"datarestituzione\":\"" + date + "\"}";
        var user = JsonParser.getUserRentReserveItems("{\"action\":{\"records\":{\"prestiti\":{\"prestito\":[" +
            Loan(DateTime.Today.AddDays(-1).ToString("dd/MM/yyyy")) + "," + Loan(DateTime.Today.AddDays(1).ToString("dd/MM/yyyy")) + "," +
            Loan("2026-01-31") + "]},\"prenotazioni\":{\"prenotazione\":{\"titolo\":\"R\",\"inizio\":\"01/12/2026\"}}}}}");

        Assert.Equal(new[] { true, false, false }, user.rentList.Select(r => r.scaduto));
        Assert.Equal("R", Assert.Single(user.reserveList).titolo);
    }

    [Fact]
    public void AnRssItemGivesItsEventWithTheDescriptionAsTextAndTheEnclosureAsImage()
    {
        // The description is escaped HTML. Once decoded, its tags are stripped to "Ogni sabato";
        // the enclosure URL becomes the image, and pubDate is kept exactly as written.
        var events = XmlParser.getEvents("<rss version=\"2.0\"><channel><item><title>Letture</title><link>http://e/1</link>" +
            "<description>&lt;p&gt;Ogni &lt;b&gt;sabato&lt;/b&gt;&lt;/p&gt;</description><pubDate>Mon, 07 Dec 2026</pubDate>" +
            "<enclosure url=\"http://e/1.jpg\" type=\"image/jpeg\"/></item></channel></rss>");

        var item = Assert.Single(events);
        Assert.Equal("Letture", item.title);
        Assert.Equal("Ogni sabato", item.description);
        Assert.Equal("http://e/1.jpg", item.image);
        Assert.Equal("Mon, 07 Dec 2026", item.pubData);
    }

    [Fact]
    public void TheStoredPasswordComesBackWithItsKeyAndNotWithAnother()
    {
        // Decrypting with the same key must give back the password, while decrypting with a
        // different key of the same length must throw rather than return other text.
        var cipher = CryptoHelper.Encrypt("libro2026", "ixtaTro#UserKey#");

        Assert.NotEqual("libro2026", cipher);
        Assert.Equal("libro2026", CryptoHelper.Decrypt(cipher, "ixtaTro#UserKey#"));
        Assert.ThrowsAny<Exception>(() => CryptoHelper.Decrypt(cipher, "another#Key#0000"));
    }
}
