/*
 * Clears a picture list box's selection: each selected PictureViewModel gets IsSelected set to
 * false, then SelectedIndex -1 deselects everything.
 */
namespace DynamicWallpaper
{
    using System;
    using System.Windows.Controls;
    using DynamicWallpaper.ViewModels;

 
    internal class SelectionClearer
    {
        public static void ClearPictureSelections(ListBox listBox)
        {
            foreach(PictureViewModel picture in listBox.SelectedItems)
            {
                picture.IsSelected = false;
            }
            listBox.SelectedIndex = -1;
        }
    }
}
