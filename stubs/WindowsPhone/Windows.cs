// Stand-in for the phone SDK: the Silverlight application model (System.Windows and beside it).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml.Linq;
using System.Windows.Resources;
using System.Windows.Threading;
using WindowsPhone;

namespace System.Windows
{
    public class Application
    {
        public Application()
        {
            Current = this;
            Host = new SilverlightHost();
            ApplicationLifetimeObjects = new List<object>();
        }

        public static Application Current { get; private set; }
        public SilverlightHost Host { get; private set; }
        public FrameworkElement RootVisual { get; set; }
        public IList ApplicationLifetimeObjects { get; private set; }
        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        internal void RaiseUnhandledException(ApplicationUnhandledExceptionEventArgs e)
        {
            if (UnhandledException != null)
                UnhandledException(this, e);
        }

        // Builds the XAML embedded in the component's assembly onto the component.
        public static void LoadComponent(object component, Uri resourceLocator)
        {
            string uri = resourceLocator.OriginalString;
            string name = uri.Substring(uri.IndexOf(";component/") + ";component/".Length);
            using (Stream stream = component.GetType().Assembly.GetManifestResourceStream(name))
                Xaml.Load(component, XElement.Load(stream));
        }

        // Opens a content file that ships beside the app.
        public static StreamResourceInfo GetResourceStream(Uri uriResource)
        {
            // A missing file makes File.OpenRead throw FileNotFoundException here, where the
            // phone's Application.GetResourceStream returns null.
            return new StreamResourceInfo(File.OpenRead(Path.Combine(AppContext.BaseDirectory, uriResource.OriginalString)));
        }
    }

    public class SilverlightHost
    {
        public SilverlightHost() { Settings = new Settings(); }
        public Settings Settings { get; private set; }
    }

    public class Settings
    {
        public bool EnableFrameRateCounter { get; set; }
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public ApplicationUnhandledExceptionEventArgs(Exception ex) { ExceptionObject = ex; }
        public Exception ExceptionObject { get; private set; }
        public bool Handled { get; set; }
    }

    public class Deployment
    {
        private static readonly Deployment current = new Deployment();
        public static Deployment Current { get { return current; } }
        public Dispatcher Dispatcher { get { return new Dispatcher(); } }
    }

    public static class MessageBox
    {
        /// <summary>
        /// Records the text in Device.Shown and returns at once, unlike the phone's
        /// MessageBox.Show, which shows a modal box and returns a MessageBoxResult.
        /// </summary>
        public static void Show(string messageBoxText)
        {
            Device.Shown.Add("message: " + messageBoxText);
        }
    }

    public class RoutedEventArgs : EventArgs { }
    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public enum Visibility { Visible, Collapsed }

    public struct Thickness
    {
        private double uniformLength;
        public Thickness(double uniformLength) { this.uniformLength = uniformLength; }
    }

    // Holds the template's XAML; the list builds it once for each item.
    public class DataTemplate
    {
        internal XElement Content;
        internal object Component;
    }

    public class FrameworkElement
    {
        private object dataContext;
        internal FrameworkElement Parent;
        internal readonly List<FrameworkElement> Children = new List<FrameworkElement>();
        internal readonly List<Xaml.BindingExpression> Bindings = new List<Xaml.BindingExpression>();

        public FrameworkElement() { Resources = new Dictionary<object, object>(); }

        public string Name { get; set; }
        public Visibility Visibility { get; set; }
        public Dictionary<object, object> Resources { get; private set; }
        public event RoutedEventHandler Loaded;

        // Inherited from the parent unless set here; setting it reads this part's bindings again.
        public object DataContext
        {
            get { return dataContext ?? (Parent == null ? null : Parent.DataContext); }
            set { dataContext = value; Refresh(); }
        }

        public object FindName(string name)
        {
            foreach (FrameworkElement child in Children)
            {
                object found = child.Name == name ? child : child.FindName(name);
                if (found != null)
                    return found;
            }
            return null;
        }

        internal void Refresh()
        {
            foreach (Xaml.BindingExpression binding in Bindings)
                binding.Update();
            foreach (FrameworkElement child in Children)
                child.Refresh();
        }

        internal void RaiseLoaded()
        {
            if (Loaded != null)
                Loaded(this, new RoutedEventArgs());
        }
    }
}

namespace System.Windows.Resources
{
    public class StreamResourceInfo
    {
        public StreamResourceInfo(Stream stream) { Stream = stream; }
        public Stream Stream { get; private set; }
    }
}

namespace System.Windows.Threading
{
    public class Dispatcher
    {
        // The phone has one thread here, so the UI thread's work runs at once.
        public void BeginInvoke(Action a) { a(); }
    }
}

namespace System.Windows.Data
{
    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);
        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }
}

namespace System.Windows.Ink
{
    public class Stroke { }
}

namespace System.Windows.Media.Animation
{
    public class Storyboard { }
}
