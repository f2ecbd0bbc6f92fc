/*
 * Shows App.appSetting.selectedPicture through the shared SinglePictureViewModel; the Select
 * button adds that picture to the slideshow through AddPictureView and returns to the main page.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using System.Windows.Navigation;
using DynamicWallpaper.ViewModels;
using Microsoft.Xna.Framework.Media;

namespace DynamicWallpaper
{
    public partial class SinglePicture : PhoneApplicationPage
    {
        public SinglePicture()
        {
            InitializeComponent();
            
            this.DataContext = App.SinglePictureViewModel;

        }

        private void Select_Button_Handler(object sender, EventArgs e)
        {
            App.appSetting.AddPictureView(App.appSetting.selectedPicture);
            NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
        }
    }
}
