/*
 * Picture browser page bound to App.PictureViewModel that feeds the shared slideshow in
 * App.appSetting. In single selection mode, a tap stores the picture in
 * App.appSetting.selectedPicture and opens SinglePicture. In multiple mode, the handler mirrors
 * the selection into each picture's IsSelected flag and enables the add button. Adding copies the
 * selected pictures into the slideshow, saves it, returns to MainPage and clears the selection.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using DynamicWallpaper.ViewModels;
using Microsoft.Phone.Shell;
using System.IO.IsolatedStorage;
using DynamicWallpaper.Common;

namespace DynamicWallpaper
{
    public partial class PictureSelect : PhoneApplicationPage
    {
        private IsoStore isoStore; //Store for iso data

        public PictureSelect()
        {
            InitializeComponent();

            this.DataContext = App.PictureViewModel;
            this.Loaded += new RoutedEventHandler(PicturePage_Loaded);
        }

            //When page is loaded, load in pictures if not updated,
            //else show already retreived pictures
        private void PicturePage_Loaded(object sender, RoutedEventArgs e)
        {
            // LoadData runs on every load; the add button is disabled only when the list is empty
            // and isn't re-enabled here.
            App.PictureViewModel.LoadData();

            // Disable add to slideshow button if there are no pictures to show
            if (App.PictureViewModel.Pictures.Count == 0)
            {
                ApplicationBarIconButton addButton = (ApplicationBarIconButton)ApplicationBar.Buttons[0];
                addButton.IsEnabled = false;
            }
        }

        //set selected picture and navigate to single picture view
        private void Picture_Selection_Changed(object sender, SelectionChangedEventArgs e)
        {
            //Single select
            if (PictureListBox.SelectedIndex >= 0 && PictureListBox.SelectionMode == System.Windows.Controls.SelectionMode.Single)
            {
                // SelectedIndex >= 0 filters out the change raised when the selection is cleared
                // to -1, so no navigation happens with a null item.
                PictureViewModel picture = (PictureViewModel)PictureListBox.SelectedItem;
                App.appSetting.selectedPicture = picture;
                this.NavigationService.Navigate(new Uri("/SinglePicture.xaml", UriKind.Relative));
            }
            //Multi select
            else if (PictureListBox.SelectionMode == System.Windows.Controls.SelectionMode.Multiple)
            {
                foreach (Object added in e.AddedItems)
                {
                    PictureViewModel picture = (PictureViewModel)added;
                    picture.IsSelected = true;
                }
                foreach (Object removed in e.RemovedItems)
                {
                    PictureViewModel picture = (PictureViewModel)removed;
                    picture.IsSelected = false;
                }

                //Only enable add-button when atleast 1 picture is selected
                ApplicationBarIconButton addButton = (ApplicationBarIconButton)ApplicationBar.Buttons[0];
                // Buttons[0] is the add button by application bar order; it tracks whether any
                // picture remains selected.
                if (PictureListBox.SelectedItems.Count > 0)
                {
                    addButton.IsEnabled = true;
                }
                else
                {
                    addButton.IsEnabled = false;
                }
            }
        }

        //Add selected pictures
        private void Add_Button_Handler(object sender, EventArgs e)
        {
            Add_Selected_Pictures();

            //Navigate to main page in multiselect
            this.NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));

            // The selection is cleared after navigating so the pictures' IsSelected flags don't
            // stay set.
            SelectionClearer.ClearPictureSelections(PictureListBox);
        }

        //Add all selected pictures to slideshow
        private void Add_Selected_Pictures()
        {
            System.Collections.ObjectModel.ObservableCollection<PictureViewModel> slideshow = App.appSetting.slideshow;

            foreach (PictureViewModel picture in PictureListBox.SelectedItems)
            {
                // Pictures already in the slideshow are skipped, so adding twice doesn't duplicate
                // them; the slideshow is saved once after the loop.
                if (!(slideshow.Contains(picture)))
                {
                    slideshow.Add(picture);
                }
            }
            App.appSetting.WriteSlideshowToIsoStore();
        }

        //Select all pictures
        private void Select_All_Handler(object sender, EventArgs e) 
        {
            // The mode is switched to multiple first so each SelectedItems.Add takes the
            // multi-select branch of Picture_Selection_Changed instead of navigating.
            PictureListBox.SelectionMode = System.Windows.Controls.SelectionMode.Multiple;
            foreach (Object picture in PictureListBox.Items)
            {
                PictureListBox.SelectedItems.Add(picture);
                ((PictureViewModel)picture).IsSelected = true;
                ApplicationBarIconButton addButton = (ApplicationBarIconButton)ApplicationBar.Buttons[0];
                // The button is enabled inside the loop, so an empty list leaves it as it was.
                addButton.IsEnabled = true;
            }

        }

    }
}
