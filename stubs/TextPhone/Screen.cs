// Stand-in for the phone's screen and touch (a device is not rebuilt): after each command it prints
// the page on top as text, and it takes the user's touches as commands, one a line.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Octane.Xam.VideoPlayer;
using Xamarin.Forms;

namespace TextPhone
{
    public class Screen
    {
        /// <summary>A command that the screen can't carry out: it says why, and the app goes on.</summary>
        private class Refused : Exception
        {
            public Refused(string message) : base(message)
            {
            }
        }

        private const string Help = "commands: menu | menu N | row N | tool N | search TEXT | refresh | pick N | link URL | back | quit";

        private static readonly UiLoop Loop = new UiLoop();
        private static readonly TimeSpan Wait = TimeSpan.FromSeconds(30);
        private readonly Page _main;
        private Page _shown;

        private Screen(Page main) => _main = main;

        /// <summary>Sets up the platform on this thread, which becomes the UI thread. Call first.</summary>
        public static void Start()
        {
            // Unlike a phone, whose UI thread keeps running posted work, the app's await
            // continuations queue on Loop here and run only when Show calls Settle, so nothing
            // moves between commands while input is read.
            SynchronizationContext.SetSynchronizationContext(Loop);
            Device.PlatformServices = new PlatformServices(Loop);
            Device.SetIdiom(TargetIdiom.Phone);
        }

        /// <summary>Shows the page, then runs the commands until quit or the end of the input.</summary>
        public static void Run(Page main, TextReader input)
        {
            var screen = new Screen(main);
            screen.Show();
            string line;
            while ((line = input.ReadLine()) != null && line.Trim() != "quit")
            {
                Console.WriteLine("> " + line);
                try
                {
                    screen.Do(line.Trim());
                }
                catch (Refused e)
                {
                    Console.WriteLine(e.Message);
                }
                screen.Show();
            }
        }

        /// <summary>The app's main page: a menu beside the pages.</summary>
        private MasterDetailPage Master => (MasterDetailPage)_main;

        private bool MenuShown => Master.IsPresented;

        /// <summary>The page the user sees: the menu when it is shown, else the top of the navigation.</summary>
        private Page Top => MenuShown ? Master.Master : Current;

        private Page Current
        {
            get
            {
                var page = Master.Detail;
                // The last page of the stack is on top, as a renderer shows it: a page pushed before its
                // navigation page was built lies above the one that CurrentPage names.
                while (page is NavigationPage navigation)
                {
                    page = navigation.Navigation.NavigationStack.Last();
                }
                return page;
            }
        }

        private void Do(string line)
        {
            var space = line.IndexOf(' ');
            var verb = space < 0 ? line : line.Substring(0, space);
            var rest = space < 0 ? "" : line.Substring(space + 1).Trim();
            switch (verb)
            {
                case "menu":
                    Master.IsPresented = true;
                    if (rest != "")
                    {
                        TapRow(rest);
                    }
                    break;
                case "row":
                    TapRow(rest);
                    break;
                case "tool":
                    var tools = Top.ToolbarItems;
                    ((IMenuItemController)tools[Index(tools.Count, rest, "toolbar item")]).Activate();
                    break;
                case "search":
                    var bar = Find<SearchBar>(Top) ?? throw new Refused("no search bar shown");
                    bar.Text = rest;
                    break;
                case "refresh":
                    var list = Find<ListView>(Top);
                    if (list == null || !list.IsPullToRefreshEnabled)
                    {
                        throw new Refused("nothing to refresh");
                    }
                    list.BeginRefresh();
                    break;
                case "pick":
                    var picker = Find<Picker>(Top) ?? throw new Refused("no picker shown");
                    picker.SelectedIndex = Index(picker.Items.Count, rest, "picker entry");
                    break;
                case "link":
                    var web = Find<WebView>(Top) ?? throw new Refused("no web view shown");
                    var navigating = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, web.Source, rest);
                    // A real WebView's renderer raises Navigating when a link is followed and then
                    // loads the page itself; here the command raises it by hand and, unless the
                    // app cancels, only sets Source, so the next screen prints the address instead
                    // of a page.
                    web.SendNavigating(navigating);
                    if (!navigating.Cancel)
                    {
                        web.Source = rest;
                    }
                    break;
                case "back":
                    if (MenuShown)
                    {
                        Master.IsPresented = false;
                    }
                    else if (!_main.SendBackButtonPressed())
                    {
                        Console.WriteLine("nothing to go back to");
                    }
                    break;
                default:
                    throw new Refused(Help);
            }
        }

        private void TapRow(string number)
        {
            var list = Find<ListView>(Top) ?? throw new Refused("no list shown");
            var index = Index(list.TemplatedItems.Count, number, "row");
            list.NotifyRowTapped(index, list.TemplatedItems[index]);
        }

        /// <summary>The index of the entry that the user numbered from 1.</summary>
        private static int Index(int count, string number, string what)
        {
            if (!int.TryParse(number, out var index) || --index < 0 || index >= count)
            {
                throw new Refused($"no {what} {number}");
            }
            return index;
        }

        /// <summary>Lets pending work settle, raises appearing and disappearing, then prints the page on top.</summary>
        private void Show()
        {
            Loop.Settle(Wait);
            if (Current != _shown)
            {
                _shown?.SendDisappearing();
                _shown = Current;
                _shown.SendAppearing();
                Loop.Settle(Wait);
            }
            var top = Top;
            Console.WriteLine($"== {top.Title} ==");
            if (top.ToolbarItems.Count > 0)
            {
                Console.WriteLine(string.Join("  ", top.ToolbarItems.Select((t, i) => $"[{i + 1}] {Name(t)}")));
            }
            Print(top);
            Console.WriteLine();
            // Loads that the rows shown have started run while the user reads.
            Loop.Settle(Wait);
        }

        private static string Name(ToolbarItem item)
        {
            var icon = (item.IconImageSource as FileImageSource)?.File;
            if (string.IsNullOrEmpty(item.Text))
            {
                return icon;
            }
            return icon == null ? item.Text : $"{item.Text} ({icon})";
        }

        private static void Print(Element element)
        {
            if (element is VisualElement visual && !visual.IsVisible)
            {
                return;
            }
            switch (element)
            {
                case Label label:
                    Console.WriteLine(label.Text);
                    return;
                case Image image:
                    var source = (image.Source as UriImageSource)?.Uri?.ToString() ?? (image.Source as FileImageSource)?.File;
                    Console.WriteLine("image " + source);
                    return;
                case SearchBar bar:
                    Console.WriteLine($"search: {bar.Text}");
                    return;
                case Picker picker:
                    var entries = picker.Items.Select((e, i) => $"{i + 1}. {e}{(i == picker.SelectedIndex ? " *" : "")}");
                    Console.WriteLine($"picker: {string.Join("  ", entries)}");
                    return;
                case WebView web:
                    Console.WriteLine("web: " + ((web.Source as HtmlWebViewSource)?.Html ?? (web.Source as UrlWebViewSource)?.Url));
                    return;
                case VideoPlayer player:
                    Console.WriteLine($"video {player.Source} {(player.IsPlaying ? "playing" : "paused")}");
                    return;
                case ListView list:
                    var cells = list.TemplatedItems;
                    for (var i = 0; i < cells.Count; i++)
                    {
                        Console.WriteLine($"{i + 1}. {string.Join(" | ", Labels(cells[i]))}");
                        // A real ListView raises ItemAppearing only for rows as they scroll into
                        // view; here every printed row appears on each print, so loading tied to a
                        // row's appearing starts for the whole list, and Show's last Settle lets
                        // it finish before the next command.
                        list.SendCellAppearing(cells[i]);
                    }
                    return;
            }
            foreach (var child in ((IElementController)element).LogicalChildren)
            {
                Print(child);
            }
        }

        /// <summary>The texts of a row's labels, as its template binds them.</summary>
        private static IEnumerable<string> Labels(Element element)
        {
            if (element is ViewCell cell)
            {
                return Labels(cell.View);
            }
            if (element is Label label)
            {
                return new[] { label.Text };
            }
            return ((IElementController)element).LogicalChildren.SelectMany(Labels);
        }

        private static T Find<T>(Element element) where T : Element
        {
            if (element is VisualElement visual && !visual.IsVisible)
            {
                return null;
            }
            if (element is T found)
            {
                return found;
            }
            if (element is ListView)
            {
                return null;
            }
            return ((IElementController)element).LogicalChildren.Select(Find<T>).FirstOrDefault(e => e != null);
        }
    }
}
