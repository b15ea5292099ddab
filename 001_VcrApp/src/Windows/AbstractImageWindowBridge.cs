/*
 * Base for adapters that pair a data item with an ItemImagesWindow: subclasses supply Open,
 * SaveImages and PrepareStrings, and can reuse internal_prepare_strings to localise the window's
 * shared buttons, labels and child panels. The item is kept untyped and read back with a cast.
 */
using VcrApp.UC.Panels;
using VcrLocalization.Localization;

namespace VcrApp.Windows
{
    public abstract class AbstractImageWindowBridge
    {
        public object Item { get; set; }

        protected ItemImagesWindow window { get; set; }


        protected AbstractImageWindowBridge( object item )
        {
            Item = item;
        }

        /// <summary>
        /// Casts the stored item directly, so a wrong type argument throws InvalidCastException.
        /// </summary>
        public T GetItem<T>()
        {
            return (T)Item;
        }

        public abstract void PrepareStrings();
   
        public abstract void Open();

        public abstract void SaveImages(ResponsiveImagesContainer imagesContainer);
        
        /// <summary>
        /// Uses the window property, so a subclass must assign it before calling this.
        /// </summary>
        protected void internal_prepare_strings()
        {
            window.CancelButton.Content = LocalizationController.Translate( LocalizedContentConfig.CancelString );
            window.OkButton.Content = LocalizationController.Translate( LocalizedContentConfig.OkString );
            window.ShotButton.Content = LocalizationController.Translate( LocalizedContentConfig.CameraShotButton );
            window.AssignedImagesLabel.Content = LocalizationController.Translate( LocalizedContentConfig.DescriptionEditorAssignImagesLabel );
            window.ImagesGalleryLabel.Content = LocalizationController.Translate( LocalizedContentConfig.DescriptionEditorGalleryLabel );

            window.ImagesContainer.LocalizeStrings();
            window.DeleteImagePanel.LocalizeStrings();
            window.Gallery.LocalizeStrings();
        }
    }
}
