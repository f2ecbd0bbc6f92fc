// Stand-in for the phone SDK: the Silverlight controls, brushes and images that the app's pages use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.IO;
using System.Windows.Media;

namespace System.Windows.Controls
{
    public class Panel : FrameworkElement
    {
        public Brush Background { get; set; }
    }

    public class Grid : Panel { }
    public class StackPanel : Panel { }

    public class Control : FrameworkElement
    {
        public Control() { IsEnabled = true; }
        public bool IsEnabled { get; set; }
        public Thickness BorderThickness { get; set; }
    }

    /// <summary>
    /// Border derives from Control here and so gains IsEnabled; in Silverlight, Border derives
    /// directly from FrameworkElement.
    /// </summary>
    public class Border : Control { }

    public class TextBlock : FrameworkElement
    {
        /// <summary>
        /// Text starts as null here, whereas a Silverlight TextBlock starts with an empty string.
        /// </summary>
        public string Text { get; set; }
    }

    public class Image : FrameworkElement
    {
        public ImageSource Source { get; set; }
    }

    public class Button : Control
    {
        public object Content { get; set; }
        public event RoutedEventHandler Click;

        internal void OnClick()
        {
            if (Click != null)
                Click(this, new RoutedEventArgs());
        }
    }

    /// <summary>
    /// Only Single and Multiple exist here; Silverlight's SelectionMode also has Extended.
    /// </summary>
    public enum SelectionMode { Single, Multiple }

    public class SelectionChangedEventArgs : RoutedEventArgs
    {
        public SelectionChangedEventArgs(IList removedItems, IList addedItems)
        {
            RemovedItems = removedItems;
            AddedItems = addedItems;
        }

        public IList AddedItems { get; private set; }
        public IList RemovedItems { get; private set; }
    }

    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);

    public class ListBox : Control
    {
        private IEnumerable itemsSource;
        private readonly Selection selection;
        internal readonly Dictionary<object, FrameworkElement> Containers = new Dictionary<object, FrameworkElement>();

        public ListBox() { selection = new Selection(this); }

        public SelectionMode SelectionMode { get; set; }
        public DataTemplate ItemTemplate { get; set; }
        public IList SelectedItems { get { return selection; } }
        public event SelectionChangedEventHandler SelectionChanged;

        public IEnumerable ItemsSource
        {
            get { return itemsSource; }
            set
            {
                if (value == itemsSource)
                    return;
                if (itemsSource is INotifyCollectionChanged)
                    ((INotifyCollectionChanged)itemsSource).CollectionChanged -= ItemsChanged;
                itemsSource = value;
                if (value is INotifyCollectionChanged)
                    ((INotifyCollectionChanged)value).CollectionChanged += ItemsChanged;
                selection.Clear();
            }
        }

        // A view of ItemsSource as it is now.
        public IList Items
        {
            get
            {
                List<object> items = new List<object>();
                if (itemsSource != null)
                    foreach (object item in itemsSource)
                        items.Add(item);
                return items;
            }
        }

        public object SelectedItem { get { return selection.Count > 0 ? selection[0] : null; } }

        public int SelectedIndex
        {
            get { return Items.IndexOf(SelectedItem); }
            set
            {
                if (value < 0)
                    selection.Clear();
                else
                    selection.SelectOnly(Items[value]);
            }
        }

        // A tap on an item: Single selects it, Multiple toggles it.
        internal void Tap(int index)
        {
            object item = Items[index];
            if (SelectionMode == SelectionMode.Single)
                SelectedIndex = index;
            else if (selection.Contains(item))
                selection.Remove(item);
            else
                selection.Add(item);
        }

        private void ItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
                foreach (object item in e.OldItems)
                    selection.Remove(item);
        }

        private void Raise(IList removed, IList added)
        {
            if (SelectionChanged != null)
                SelectionChanged(this, new SelectionChangedEventArgs(removed, added));
        }

        private class Selection : Collection<object>
        {
            private readonly ListBox owner;

            public Selection(ListBox owner) { this.owner = owner; }

            public void SelectOnly(object item)
            {
                if (item.Equals(owner.SelectedItem))
                    return;
                object[] removed = new object[Count];
                CopyTo(removed, 0);
                Items.Clear();
                Items.Add(item);
                owner.Raise(removed, new[] { item });
            }

            protected override void InsertItem(int index, object item)
            {
                if (owner.SelectionMode == SelectionMode.Single)
                    throw new InvalidOperationException("SelectedItems can be changed only in Multiple selection mode.");
                base.InsertItem(index, item);
                owner.Raise(new object[0], new[] { item });
            }

            protected override void RemoveItem(int index)
            {
                object item = this[index];
                base.RemoveItem(index);
                owner.Raise(new[] { item }, new object[0]);
            }

            protected override void ClearItems()
            {
                object[] removed = new object[Count];
                CopyTo(removed, 0);
                base.ClearItems();
                if (removed.Length > 0)
                    owner.Raise(removed, new object[0]);
            }
        }
    }
}

namespace System.Windows.Media
{
    public class Brush { }
    public class ImageSource { }

    /// <summary>
    /// Only Fill and UniformToFill exist here; Silverlight's Stretch also has None and Uniform.
    /// </summary>
    public enum Stretch { Fill, UniformToFill }

    public class ImageBrush : Brush
    {
        public ImageSource ImageSource { get; set; }
        /// <summary>
        /// Opacity starts at 0 here, while a Silverlight brush starts at 1.
        /// </summary>
        public double Opacity { get; set; }
        public Stretch Stretch { get; set; }
    }
}

namespace System.Windows.Media.Imaging
{
    // Reads the picture's stream but decodes nothing: there is no renderer here.
    public class BitmapImage : ImageSource
    {
        public int DecodePixelHeight { get; set; }
        public int DecodePixelWidth { get; set; }
        internal string Name;

        public void SetSource(Stream streamSource)
        {
            FileStream file = streamSource as FileStream;
            Name = file != null ? Path.GetFileName(file.Name) : "picture";
            // As on the phone, the stream is read now and left open for the caller to close.
            streamSource.CopyTo(Stream.Null);
        }
    }
}
