// Stand-in for the phone: it does the platform's part (see Platform.cs), starts ixtaTro.App, shows
// the page on top as numbered text and takes commands, one a line:
//   tap N | type N text | pick N I | select N I | tab I | back | show
// Alerts and action sheets are printed and answered by the next line (a button's number or text).
using System.Text.RegularExpressions;
using ixtaTro;
using ixtaTro.DependecyServices;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Maps;

namespace PhoneHost;

public sealed class Phone
{
    // The device services, registered once; a test may register its own afterwards.
    static Phone()
    {
        DependencyService.Register<ISystemResourcesProvider, SystemResources>();
        DependencyService.Register<INetworkConnection, NetworkConnection>();
        DependencyService.Register<IAutoFocus, AutoFocus>();
    }

    readonly List<Element> elements = new();
    List<Page> shown = new();

    /// <summary>Runs the app on this thread with the given input and output, until the input ends.</summary>
    public static void Run(TextReader input, TextWriter output)
    {
        var (oldIn, oldOut, oldContext) = (Console.In, Console.Out, SynchronizationContext.Current);
        Console.SetIn(input);
        Console.SetOut(output);
        var context = new PhoneContext();
        SynchronizationContext.SetSynchronizationContext(context);
        var phone = new Phone();
        try
        {
            phone.Start(context);
        }
        finally
        {
            MessagingCenter.Unsubscribe<Page, AlertArguments>(phone, Page.AlertSignalName);
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(phone, Page.ActionSheetSignalName);
            SynchronizationContext.SetSynchronizationContext(oldContext);
            Console.SetIn(oldIn);
            Console.SetOut(oldOut);
        }
    }

    void Start(PhoneContext context)
    {
        Device.PlatformServices = new PlatformServices(context);
        Device.Info = new PhoneInfo();
        Device.SetIdiom(TargetIdiom.Phone);
        MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (_, alert) => ShowAlert(alert));
        MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (_, sheet) => ShowActionSheet(sheet));

        App.webservice_url = Environment.GetEnvironmentVariable("OPAC_URL") ?? App.webservice_url;
        App.rss_url = Environment.GetEnvironmentVariable("RSS_URL") ?? App.rss_url;
        App.monoLibraryCodbib = Environment.GetEnvironmentVariable("MONO_LIBRARY") ?? "";
        App.monoLibrary = App.monoLibraryCodbib != "";

        new App();
        Sync();
        Print();
        context.Settle(Sync);
        Print();
        string line;
        while ((line = Console.In.ReadLine()) != null)
        {
            Console.Out.WriteLine("> " + line);
            try { Execute(line.Trim()); }
            catch (Exception e) { PhoneContext.Report(e); }
            Sync();
            context.Settle(Sync);
            Print();
        }
    }

    /// <summary>The pages on screen, from the main page down to the tab in front.</summary>
    static List<Page> ShownPages()
    {
        var pages = new List<Page>();
        for (Page page = Application.Current.MainPage; page != null; )
        {
            pages.Add(page);
            page = page switch
            {
                NavigationPage navigation => navigation.CurrentPage,
                MultiPage<Page> tabs => tabs.CurrentPage,
                _ => null
            };
        }
        return pages;
    }

    /// <summary>What the platform does when the screen changes: pages that leave disappear, new ones appear.</summary>
    void Sync()
    {
        // Appearing and Disappearing are raised only when Sync runs, which Start does after
        // start-up and after each input line, whereas a device raises them as each navigation
        // happens.
        var now = ShownPages();
        foreach (var page in Enumerable.Reverse(shown).Where(p => !now.Contains(p)))
            page.SendDisappearing();
        foreach (var page in now)
            page.IsPlatformEnabled = true;
        var before = shown;
        shown = now;
        foreach (var page in now.Where(p => !before.Contains(p)))
            page.SendAppearing();
    }

    void Execute(string line)
    {
        var words = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        int Number(int i) => int.Parse(words[i]);
        Element Target() => elements[Number(1) - 1];
        switch (words.FirstOrDefault())
        {
            case "tap": Tap(Target()); break;
            case "type": ((InputView)Target()).Text = words.Length > 2 ? words[2] : ""; break;
            case "pick": ((Picker)Target()).SelectedIndex = Number(2) - 1; break;
            case "select":
                var list = (ListView)Target();
                list.SelectedItem = list.ItemsSource.Cast<object>().ElementAt(Number(2) - 1);
                break;
            case "tab":
                var tabs = (MultiPage<Page>)shown.Last(p => p is MultiPage<Page>);
                tabs.CurrentPage = tabs.Children[Number(1) - 1];
                break;
            case "back":
                var navigation = (NavigationPage)shown.Last(p => p is NavigationPage);
                // Back pops only inside the innermost navigation stack and does nothing on its
                // first page, where an Android back button would close the app.
                if (navigation.Navigation.NavigationStack.Count > 1) navigation.PopAsync();
                break;
            case "show": break;
            default: Console.Out.WriteLine("?? commands: tap N, type N text, pick N I, select N I, tab I, back, show"); break;
        }
    }

    static void Tap(Element element)
    {
        switch (element)
        {
            case Button button: button.SendClicked(); return;
            case SearchBar searchBar: searchBar.OnSearchButtonPressed(); return;
        }
        var view = TapTarget(element) ?? throw new InvalidOperationException("nothing to tap there");
        // Fires every TapGestureRecognizer on the nearest ancestor that has one, whatever its
        // NumberOfTapsRequired, while a device hit-tests a screen point and counts taps.
        foreach (var gesture in view.GestureRecognizers.OfType<TapGestureRecognizer>())
            gesture.SendTapped(view);
    }

    static View TapTarget(Element element)
    {
        for (; element != null; element = element.Parent)
            if (element is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().Any())
                return view;
        return null;
    }

    void Print()
    {
        var output = Console.Out;
        elements.Clear();
        output.WriteLine();
        output.WriteLine("== " + (shown.LastOrDefault(p => p is not NavigationPage)?.Title ?? "") + " ==");
        if (shown.LastOrDefault(p => p is MultiPage<Page>) is MultiPage<Page> tabs && tabs.Children.Count > 0)
            output.WriteLine("tabs: " + string.Join("  ", tabs.Children.Select((c, i) =>
                (c == tabs.CurrentPage ? "[" : "") + (i + 1) + ") " + c.Title + (c == tabs.CurrentPage ? "]" : ""))));
        if (shown.Last() is ContentPage content && content.Content != null)
            Walk(content.Content, output);
        output.WriteLine();
        output.Flush();
    }

    void Walk(Element element, TextWriter output)
    {
        if (element is VisualElement visual && !visual.IsVisible)
            return;
        string text = Describe(element);
        if (text != null)
        {
            elements.Add(element);
            output.WriteLine(elements.Count + ". " + text + (element is not Button && TapTarget(element) != null ? "  (tap)" : ""));
            if (element is ListView list && list.ItemsSource != null)
            {
                int row = 0;
                foreach (var item in list.ItemsSource)
                    output.WriteLine("     " + ++row + ") " + Row(list, item));
            }
        }
        if (element is not ListView)
            foreach (var child in ((IElementController)element).LogicalChildren)
                Walk(child, output);
    }

    static string Describe(Element element) => element switch
    {
        Label label => Blank(LabelText(label)),
        Button button => "[button] " + button.Text,
        Entry entry => "[entry] " + (entry.IsPassword ? new string('*', entry.Text?.Length ?? 0) : entry.Text),
        SearchBar searchBar => "[search bar] " + searchBar.Text,
        Picker picker => "[picker: " + (picker.SelectedIndex >= 0 ? picker.Items[picker.SelectedIndex] : "") + "] " +
                         string.Join("  ", picker.Items.Select((item, i) => (i + 1) + ") " + item)),
        ListView => "[list]",
        Image image when image.Source != null => "[image" + image.Source switch
        {
            UriImageSource uri => " " + uri.Uri,
            FileImageSource file when !string.IsNullOrEmpty(file.File) => " " + file.File,
            _ => ""
        } + "]",
        WebView web => "[web page] " + (web.Source is HtmlWebViewSource html ? HtmlText(html.Html) : (web.Source as UrlWebViewSource)?.Url),
        Map map => "[map] centre " + Place(map.VisibleRegion?.Center) +
                   string.Concat(map.Pins.Select(pin => "; pin " + pin.Label + " at " + Place(pin.Position))),
        ActivityIndicator indicator when indicator.IsRunning => "[loading…]",
        _ => null
    };

    static string Row(ListView list, object item)
    {
        var template = list.ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, list) : list.ItemTemplate;
        if (template == null)
            return item.ToString();
        // A new cell is built from the template for every row on every print, so cell constructors
        // and bindings run again each time, whereas a device builds a row's cell when shown and
        // keeps it.
        var cell = (Cell)template.CreateContent();
        cell.BindingContext = item;
        return cell switch
        {
            TextCell textCell => textCell.Text + (string.IsNullOrEmpty(textCell.Detail) ? "" : " — " + textCell.Detail),
            ViewCell viewCell => string.Join(" | ", Texts(viewCell.View)),
            _ => item.ToString()
        };
    }

    static IEnumerable<string> Texts(Element element)
    {
        if (element is VisualElement { IsVisible: false })
            return Enumerable.Empty<string>();
        var own = element is Label label && Blank(LabelText(label)) is string text ? new[] { text } : Array.Empty<string>();
        return own.Concat(((IElementController)element).LogicalChildren.SelectMany(Texts));
    }

    static string LabelText(Label label) =>
        label.FormattedText != null ? string.Concat(label.FormattedText.Spans.Select(s => s.Text)) : label.Text;

    static string Blank(string text) => string.IsNullOrWhiteSpace(text) ? null : text;

    static string HtmlText(string html)
    {
        var text = Regex.Replace(html ?? "", "<(script|style)[^>]*>.*?</\\1>", " ", RegexOptions.Singleline | RegexOptions.IgnoreCase);
        return Regex.Replace(Regex.Replace(text, "<[^>]*>", " "), "\\s+", " ").Trim();
    }

    static string Place(Position? position) =>
        position is Position p ? FormattableString.Invariant($"{p.Latitude}, {p.Longitude}") : "none";

    void ShowAlert(AlertArguments alert)
    {
        var buttons = new[] { alert.Accept, alert.Cancel }.Where(b => b != null).ToList();
        string answer = Ask("alert: " + alert.Title, alert.Message, buttons);
        // A device waits until a button is pressed; here the next line answers, and one matching
        // neither button gives false.
        alert.SetResult(answer != null && answer == alert.Accept);
    }

    void ShowActionSheet(ActionSheetArguments sheet)
    {
        var buttons = new[] { sheet.Destruction }.Concat(sheet.Buttons).Append(sheet.Cancel).Where(b => b != null).ToList();
        sheet.SetResult(Ask("choose: " + sheet.Title, null, buttons) ?? sheet.Cancel);
    }

    /// <summary>Prints a dialog and takes the next input line as its button, by number or text.</summary>
    static string Ask(string title, string message, List<string> buttons)
    {
        var output = Console.Out;
        output.WriteLine("** " + title);
        if (!string.IsNullOrEmpty(message))
            output.WriteLine("   " + message.Replace("\n", "\n   ").TrimEnd());
        output.WriteLine("   " + string.Join("  ", buttons.Select((b, i) => "[" + (i + 1) + "] " + b)));
        string line = Console.In.ReadLine()?.Trim();
        string answer = int.TryParse(line, out int n) && n >= 1 && n <= buttons.Count
            ? buttons[n - 1]
            : buttons.FirstOrDefault(b => string.Equals(b, line, StringComparison.OrdinalIgnoreCase));
        output.WriteLine("   > " + line + " -> " + (answer ?? "(none)"));
        return answer;
    }
}
