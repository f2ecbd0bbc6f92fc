// Stand-in for the phone SDK: pages, navigation, the app bar, tiles, the scheduler and the lock screen.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Xml.Linq;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Scheduler;
using Microsoft.Phone.Shell;
using WindowsPhone;

namespace Microsoft.Phone.Controls
{
    public class PhoneApplicationPage : FrameworkElement
    {
        public ApplicationBar ApplicationBar { get; set; }
        public NavigationService NavigationService { get; internal set; }

        protected virtual void OnNavigatedFrom(NavigationEventArgs e) { }

        internal void NavigatedFrom(NavigationEventArgs e) { OnNavigatedFrom(e); }
    }

    public class PhoneApplicationFrame : FrameworkElement
    {
        public PhoneApplicationFrame()
        {
            NavigationService = new NavigationService(this);
            Device.Frame = this;
        }

        internal NavigationService NavigationService;
        public event EventHandler<NavigationEventArgs> Navigated;
        public event EventHandler<NavigationFailedEventArgs> NavigationFailed;

        internal void RaiseNavigated(NavigationEventArgs e)
        {
            if (Navigated != null)
                Navigated(this, e);
        }

        internal void RaiseNavigationFailed(Exception e)
        {
            if (NavigationFailed != null)
                NavigationFailed(this, new NavigationFailedEventArgs(e));
        }
    }

    // The toolkit's picker: a tap picks an item.
    public class ListPicker : Control
    {
        private int selectedIndex = -1;

        public string Header { get; set; }
        public IEnumerable ItemsSource { get; set; }
        public event SelectionChangedEventHandler SelectionChanged;

        public int SelectedIndex
        {
            get { return selectedIndex; }
            set
            {
                if (value == selectedIndex)
                    return;
                // As on the phone, an index past the picker's items is refused.
                if (value < -1 || value >= (ItemsSource == null ? 0 : ItemsSource.Cast<object>().Count()))
                    throw new ArgumentOutOfRangeException("SelectedIndex");
                selectedIndex = value;
                // The toolkit's ListPicker passes the removed and added items in these arguments;
                // this stub always passes two empty arrays, so only SelectedIndex tells a handler
                // what was picked.
                if (SelectionChanged != null)
                    SelectionChanged(this, new SelectionChangedEventArgs(new object[0], new object[0]));
            }
        }
    }
}

namespace System.Windows.Navigation
{
    public class NavigationEventArgs : EventArgs
    {
        public NavigationEventArgs(Uri uri) { Uri = uri; }
        public Uri Uri { get; private set; }
    }

    public class NavigationFailedEventArgs : EventArgs
    {
        public NavigationFailedEventArgs(Exception exception) { Exception = exception; }
        public Exception Exception { get; private set; }
    }

    public sealed class NavigationService
    {
        private readonly PhoneApplicationFrame frame;
        private readonly Stack<PhoneApplicationPage> backStack = new Stack<PhoneApplicationPage>();
        internal PhoneApplicationPage Page;
        internal Uri Pending;

        internal NavigationService(PhoneApplicationFrame frame) { this.frame = frame; }

        public bool CanGoBack { get { return backStack.Count > 0; } }

        // As on the phone, the navigation happens after the running handler returns.
        public bool Navigate(Uri source)
        {
            Pending = source;
            return true;
        }

        public void GoBack()
        {
            Show(backStack.Pop(), null, false);
        }

        public void RemoveBackEntry()
        {
            // Returns nothing here, unlike the phone's RemoveBackEntry, which returns the removed
            // JournalEntry.
            backStack.Pop();
        }

        // Makes the page that the XAML's x:Class names.
        internal void NavigateNow()
        {
            Uri uri = Pending;
            Pending = null;
            PhoneApplicationPage page;
            try
            {
                Assembly app = Application.Current.GetType().Assembly;
                XElement xaml = XElement.Load(app.GetManifestResourceStream(uri.OriginalString.TrimStart('/')));
                string type = (string)xaml.Attribute(XName.Get("Class", Xaml.XamlNamespace));
                page = (PhoneApplicationPage)Activator.CreateInstance(app.GetType(type, true));
            }
            catch (Exception e)
            {
                frame.RaiseNavigationFailed(e);
                throw;
            }
            Show(page, uri, true);
        }

        private void Show(PhoneApplicationPage page, Uri uri, bool forward)
        {
            NavigationEventArgs e = new NavigationEventArgs(uri);
            if (Page != null)
            {
                Page.NavigatedFrom(e);
                if (forward)
                    backStack.Push(Page);
            }
            Page = page;
            page.NavigationService = this;
            frame.RaiseNavigated(e);
            page.RaiseLoaded();
        }
    }
}

namespace Microsoft.Phone.Shell
{
    public class ApplicationBar
    {
        public ApplicationBar()
        {
            IsVisible = true;
            Buttons = new List<object>();
        }

        public bool IsVisible { get; set; }
        public IList Buttons { get; private set; }
    }

    public class ApplicationBarIconButton
    {
        public ApplicationBarIconButton() { IsEnabled = true; }
        public string Text { get; set; }
        public bool IsEnabled { get; set; }
        public event EventHandler Click;

        internal void OnClick()
        {
            if (Click != null)
                Click(this, EventArgs.Empty);
        }
    }

    public enum IdleDetectionMode { Enabled, Disabled }

    public class LaunchingEventArgs : EventArgs { }
    public class ClosingEventArgs : EventArgs { }
    public class ActivatedEventArgs : EventArgs { }
    public class DeactivatedEventArgs : EventArgs { }

    public class PhoneApplicationService
    {
        public PhoneApplicationService() { Current = this; }

        public static PhoneApplicationService Current { get; private set; }
        public IdleDetectionMode UserIdleDetectionMode { get; set; }
        public event EventHandler<LaunchingEventArgs> Launching;
        public event EventHandler<ClosingEventArgs> Closing;
        /// <summary>
        /// Nothing in this stub raises Activated or Deactivated, unlike the phone, which raises
        /// Deactivated when the user leaves the app and Activated when it comes back.
        /// </summary>
        public event EventHandler<ActivatedEventArgs> Activated;
        public event EventHandler<DeactivatedEventArgs> Deactivated;

        internal void RaiseLaunching()
        {
            if (Launching != null)
                Launching(this, new LaunchingEventArgs());
        }

        internal void RaiseClosing()
        {
            if (Closing != null)
                Closing(this, new ClosingEventArgs());
        }
    }

    public class StandardTileData
    {
        public string Title { get; set; }
        public Uri BackgroundImage { get; set; }
    }

    // Only the app's primary tile.
    public class ShellTile
    {
        public static IEnumerable<ShellTile> ActiveTiles { get { return new[] { new ShellTile() }; } }

        public void Update(StandardTileData data)
        {
            if (data.Title != null)
                Device.TileTitle = data.Title;
            if (data.BackgroundImage != null)
                Device.TileImage = data.BackgroundImage;
        }
    }
}

namespace Microsoft.Phone.Scheduler
{
    public class ScheduledTask
    {
        public ScheduledTask(string name) { Name = name; }
        public string Name { get; private set; }
        public string Description { get; set; }
    }

    public sealed class PeriodicTask : ScheduledTask
    {
        public PeriodicTask(string name) : base(name) { }
    }

    public static class ScheduledActionService
    {
        public static void Add(ScheduledTask action)
        {
            if (Device.Tasks.ContainsKey(action.Name))
                throw new InvalidOperationException("A scheduled action named " + action.Name + " already exists.");
            Device.Tasks.Add(action.Name, action);
        }

        public static ScheduledTask Find(string name)
        {
            ScheduledTask task;
            Device.Tasks.TryGetValue(name, out task);
            return task;
        }

        public static void Remove(string name)
        {
            // A name with no scheduled action is quietly ignored here, unlike the phone's
            // ScheduledActionService.Remove, which throws InvalidOperationException.
            Device.Tasks.Remove(name);
        }
    }

    public abstract class ScheduledTaskAgent
    {
        private ScheduledTask task;
        internal bool Completed;

        protected abstract void OnInvoke(ScheduledTask task);

        // The phone's call of one run.
        internal void Invoke(ScheduledTask task)
        {
            this.task = task;
            OnInvoke(task);
        }

        protected void NotifyComplete() { Completed = true; }

        // Unschedules the agent until the app schedules it again.
        protected void Abort() { ScheduledActionService.Remove(task.Name); }
    }
}

namespace Windows.Phone.System.UserProfile
{
    public enum LockScreenRequestResult { Denied, Granted }

    public static class LockScreenManager
    {
        public static bool IsProvidedByCurrentApplication { get { return Device.IsProvider; } }

        // The phone's user accepts the app as provider.
        public static Task<LockScreenRequestResult> RequestAccessAsync()
        {
            Device.IsProvider = true;
            return Task.FromResult(LockScreenRequestResult.Granted);
        }
    }

    public static class LockScreen
    {
        private const string Local = "ms-appdata:///Local/";

        public static void SetImageUri(Uri uri)
        {
            string path = uri.OriginalString;
            if (!path.StartsWith(Local) || !Device.Store.FileExists(path.Substring(Local.Length)))
                throw new ArgumentException("No file for the lock screen: " + path);
            Device.LockScreenImage = uri;
        }

        public static Uri GetImageUri() { return Device.LockScreenImage; }
    }
}
