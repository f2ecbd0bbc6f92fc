// Stand-in for the phone itself: its state, and the driving code that the host and the tests use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml.Linq;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Scheduler;
using Microsoft.Phone.Shell;

namespace WindowsPhone
{
    public static class Device
    {
        private static string appName;
        private static XElement manifest;
        private static XElement agent;
        internal static string PicturesFolder;
        internal static PhoneApplicationFrame Frame;
        internal static bool IsProvider;
        internal static Uri LockScreenImage;
        internal static string TileTitle;
        internal static Uri TileImage;
        internal static Dictionary<string, ScheduledTask> Tasks;
        internal static List<string> Shown = new List<string>();

        internal static IsolatedStorageFile Store { get { return IsolatedStorageFile.GetUserStoreForApplication(); } }

        // A new phone with the app installed and its pictures library in picturesFolder; the app is launched.
        public static void Start(string app, string picturesFolder)
        {
            Store.Remove();
            appName = app;
            manifest = XElement.Load(Path.Combine(AppContext.BaseDirectory, "WMAppManifest.xml"));
            agent = manifest.Descendants("BackgroundServiceAgent").First();
            PicturesFolder = picturesFolder;
            IsProvider = false;
            LockScreenImage = null;
            TileTitle = null;
            TileImage = null;
            Tasks = new Dictionary<string, ScheduledTask>();
            Shown.Clear();
            Frame = null;
            Launch();
        }

        // A tap on the app's tile: a new process runs the app and the frame opens the manifest's page.
        public static void Launch()
        {
            if (Frame != null)
                throw new InvalidOperationException("The app is running.");
            Assembly app = new PhoneProcess().LoadFromAssemblyName(new AssemblyName(appName));
            string page = (string)manifest.Descendants("DefaultTask").First().Attribute("NavigationPage");
            Dispatch(delegate
            {
                Type appType = app.GetTypes().First(t => t.IsSubclassOf(typeof(Application)));
                Activator.CreateInstance(appType);
                PhoneApplicationService.Current.RaiseLaunching();
                Frame.NavigationService.Navigate(new Uri("/" + page, UriKind.Relative));
            });
        }

        public static void Tap(string name)
        {
            Button button = Visible(Page()).OfType<Button>()
                .FirstOrDefault(b => b.IsEnabled && (b.Name == name || Convert.ToString(b.Content) == name));
            if (button != null)
            {
                Dispatch(button.OnClick);
                return;
            }
            ApplicationBar bar = Page().ApplicationBar;
            ApplicationBarIconButton barButton = bar == null || !bar.IsVisible ? null
                : bar.Buttons.OfType<ApplicationBarIconButton>().FirstOrDefault(b => b.IsEnabled && b.Text == name);
            if (barButton == null)
                throw new ArgumentException("No enabled button " + name);
            Dispatch(barButton.OnClick);
        }

        public static void Select(string name, int index)
        {
            object list = Page().FindName(name);
            IEnumerable items = list is ListBox ? ((ListBox)list).Items : list is ListPicker ? ((ListPicker)list).ItemsSource : null;
            if (items == null || index < 0 || index >= items.Cast<object>().Count())
                throw new ArgumentException("No item " + index + " in a list " + name);
            if (list is ListBox)
                Dispatch(delegate { ((ListBox)list).Tap(index); });
            else
                Dispatch(delegate { ((ListPicker)list).SelectedIndex = index; });
        }

        // The hardware Back key: back one page, or on the first page the app closes.
        public static void Back()
        {
            Page();
            Dispatch(delegate
            {
                if (Frame.NavigationService.CanGoBack)
                    Frame.NavigationService.GoBack();
                else
                {
                    PhoneApplicationService.Current.RaiseClosing();
                    Frame = null;
                }
            });
        }

        // The scheduler runs the background agent once in a process of its own, if its task is scheduled.
        public static void RunAgent()
        {
            // Only the first PeriodicTask runs, and only when this method is called; the phone's
            // scheduler runs a periodic agent by itself, roughly every 30 minutes, under time and
            // memory limits that are not applied here.
            ScheduledTask task = Tasks.Values.OfType<PeriodicTask>().FirstOrDefault();
            if (task == null)
            {
                Shown.Add("agent: not scheduled");
                return;
            }
            Assembly assembly = new PhoneProcess().LoadFromAssemblyName(new AssemblyName((string)agent.Attribute("Source")));
            ScheduledTaskAgent instance = (ScheduledTaskAgent)Activator.CreateInstance(assembly.GetType((string)agent.Attribute("Type"), true));
            instance.Invoke(task);
            Shown.Add(instance.Completed ? "agent: run completed" : "agent: run not completed");
        }

        // The user picks another lock screen provider in the phone's settings.
        public static void ProviderOff()
        {
            // Only the flag changes: LockScreenImage keeps this app's last picture, where the
            // phone would show the other provider's picture.
            IsProvider = false;
        }

        public static void Run(string line)
        {
            string[] words = line.Trim().Split(' ');
            string rest = string.Join(" ", words.Skip(1));
            switch (words[0])
            {
                case "tap": Tap(rest); break;
                case "select": Select(string.Join(" ", words.Skip(1).Take(words.Length - 2)), int.Parse(words.Last())); break;
                case "back": Back(); break;
                case "launch": Launch(); break;
                case "agent": RunAgent(); break;
                case "provider": ProviderOff(); break;
                default: throw new ArgumentException("Unknown command " + line);
            }
        }

        // The screen as text, then the phone's state; messages are shown once.
        public static string Screen()
        {
            StringBuilder screen = new StringBuilder();
            if (Frame == null)
                screen.AppendLine("== app closed ==");
            else
            {
                PhoneApplicationPage page = Page();
                screen.AppendLine("== " + page.GetType().Name + " ==");
                foreach (string line in Describe(page))
                    screen.AppendLine(line);
                if (page.ApplicationBar != null && page.ApplicationBar.IsVisible)
                    screen.AppendLine("app bar: " + string.Join(", ", page.ApplicationBar.Buttons.OfType<ApplicationBarIconButton>()
                        .Select(b => b.Text + (b.IsEnabled ? "" : " (disabled)"))));
            }
            screen.AppendLine("-- phone --");
            screen.AppendLine("lock screen: " + LockScreenImage + (IsProvider ? " (this app)" : " (another app)"));
            screen.AppendLine("tile: " + TileTitle + ", " + TileImage);
            screen.AppendLine("scheduled: " + string.Join(", ", Tasks.Keys));
            foreach (string shown in Shown)
                screen.AppendLine(shown);
            Shown.Clear();
            return screen.ToString();
        }

        private static PhoneApplicationPage Page()
        {
            if (Frame == null)
                throw new InvalidOperationException("The app is not running.");
            return Frame.NavigationService.Page;
        }

        private static IEnumerable<FrameworkElement> Visible(FrameworkElement element)
        {
            if (element.Visibility == Visibility.Collapsed)
                return new FrameworkElement[0];
            return new[] { element }.Concat(element.Children.SelectMany(Visible));
        }

        private static IEnumerable<string> Describe(FrameworkElement root)
        {
            foreach (FrameworkElement element in Visible(root))
            {
                if (element is TextBlock && !string.IsNullOrEmpty(((TextBlock)element).Text))
                    yield return "text: " + ((TextBlock)element).Text;
                else if (element is Button)
                    yield return "button: " + ((Button)element).Content + (((Button)element).IsEnabled ? "" : " (disabled)");
                else if (element is Image && ((Image)element).Source is BitmapImage)
                    yield return "image: " + ((BitmapImage)((Image)element).Source).Name;
                else if (element is Panel && ((Panel)element).Background is ImageBrush)
                    yield return "background: " + ((BitmapImage)((ImageBrush)((Panel)element).Background).ImageSource).Name;
                else if (element is ListPicker)
                {
                    ListPicker picker = (ListPicker)element;
                    List<object> items = picker.ItemsSource == null ? new List<object>() : picker.ItemsSource.Cast<object>().ToList();
                    yield return "picker " + picker.Name + ": " + string.Join(", ", items.Select((item, i) => (i == picker.SelectedIndex ? "*" : "") + item));
                }
                else if (element is ListBox)
                {
                    ListBox list = (ListBox)element;
                    yield return "list " + list.Name + ":";
                    foreach (object item in list.Items)
                        yield return "  " + (list.SelectedItems.Contains(item) ? "[x] " : "[ ] ") + string.Join(" ", Describe(Container(list, item)));
                }
            }
        }

        // The item as its list's template shows it.
        private static FrameworkElement Container(ListBox list, object item)
        {
            FrameworkElement container;
            if (!list.Containers.TryGetValue(item, out container))
            {
                container = (FrameworkElement)Xaml.Create(list.ItemTemplate.Content.Elements().First(), list.ItemTemplate.Component, list);
                container.DataContext = item;
                list.Containers[item] = container;
            }
            return container;
        }

        // Runs what the user did on the UI thread, then the navigation it asked for. An exception that
        // escapes goes to Application.UnhandledException and, not handled there, ends the app.
        private static void Dispatch(Action action)
        {
            try
            {
                action();
                // Navigation requested during the action completes here, before Dispatch returns;
                // in Silverlight, NavigationService.Navigate only starts a navigation that
                // completes later.
                while (Frame != null && Frame.NavigationService.Pending != null)
                    Frame.NavigationService.NavigateNow();
            }
            catch (Exception e)
            {
                Exception exception = e is TargetInvocationException ? e.InnerException : e;
                ApplicationUnhandledExceptionEventArgs args = new ApplicationUnhandledExceptionEventArgs(exception);
                if (Application.Current != null)
                    Application.Current.RaiseUnhandledException(args);
                if (!args.Handled)
                {
                    Shown.Add("the app stopped: " + exception);
                    Frame = null;
                }
            }
        }

        // Each launch or agent run gets the app's own assemblies afresh, as a new process would.
        private class PhoneProcess : AssemblyLoadContext
        {
            protected override Assembly Load(AssemblyName assemblyName)
            {
                string path = Path.Combine(AppContext.BaseDirectory, assemblyName.Name + ".dll");
                bool own = assemblyName.Name == appName
                    || assemblyName.Name == (string)agent.Attribute("Source");
                return own ? LoadFromAssemblyPath(path) : null;
            }
        }
    }
}
