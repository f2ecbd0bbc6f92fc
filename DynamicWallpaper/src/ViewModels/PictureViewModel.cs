/*
 * Represents one picture or album in a bindable list: a name, a decoded image and a selection
 * flag. IsSelected and Image raise PropertyChanged only when the new value differs, and equality
 * between two instances rests on Name alone.
 */
using System;
using System.ComponentModel;
using System.Windows.Media.Imaging;
using System.IO.IsolatedStorage;

namespace DynamicWallpaper.ViewModels
{
    public class PictureViewModel : INotifyPropertyChanged
    {
        private Boolean _isSelected;
        private BitmapImage _image;

        /// <summary>
        /// Raises no change event; the other view models set it in object initializers before
        /// adding the item.
        /// </summary>
        public String Name { get; set; }

        public Boolean IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                if (value != _isSelected)
                {
                    _isSelected = value;
                    NotifyPropertyChanged("IsSelected");
                }
            }
        }

        public BitmapImage Image
        {
            get
            {
                return _image;
            }
            set
            {
                // Compared by reference, so a different BitmapImage of the same picture still
                // counts as a change.
                if (value != _image)
                {
                    _image = value;
                    NotifyPropertyChanged("Image");
                }
            }
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        // Used to notify Silverlight that a property has changed.
        private void NotifyPropertyChanged(String propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (null != handler)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        public override bool Equals(object obj)
        {
            // Two instances with the same Name are equal even if their images differ, so List
            // lookups such as Contains or Remove match by name; any other object, including null,
            // compares unequal.
            if (obj is PictureViewModel)
            {
                PictureViewModel other = (PictureViewModel)obj;

                return other.Name.Equals(this.Name);
            }
            else
            {
                return base.Equals(obj);
            }
        }


        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        ~PictureViewModel()
        {
            _image = null;
            Name = null;
            PropertyChanged = null;
        }
    }
}
