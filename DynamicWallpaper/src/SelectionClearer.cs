namespace DynamicWallpaper
{
    using System;
    using System.Windows.Controls;
    using DynamicWallpaper.ViewModels;

 
    internal class SelectionClearer
    {
        public static void ClearPictureSelections(ListBox listBox)
        {
            // IsSelected flags are reset before the selection is cleared, because afterwards
            // SelectedItems is empty.
            foreach(Object eo in listBox.SelectedItems)
            {
                PictureViewModel tmp = (PictureViewModel)eo;
                tmp.IsSelected = false;
            }
            listBox.SelectedIndex = -1;
        }
    }
}
