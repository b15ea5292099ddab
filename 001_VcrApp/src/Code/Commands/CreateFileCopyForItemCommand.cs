/*
 * Command that makes sure an image item has a JPEG at its Destination and then points the item's
 * Source there. An existing Destination is left untouched. A jpg or jpeg source is copied as is;
 * any other format is decoded, flattened onto white by ReplaceTransparency because JPEG keeps no
 * alpha, and encoded at the quality held by the static encoder.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using VcrApp.Code.Configs;
using VcrApp.Code.Containers;
using VcrUtilsLib.Helpers.Optimization;

namespace VcrApp.Code.Commands
{
    class CreateFileCopyForItemCommand : ICommand
    {
        /// <summary>
        /// Only its QualityLevel of 100 is read. Execute builds a new encoder for each file because
        /// a WPF BitmapEncoder can be saved only once.
        /// </summary>
        static private JpegBitmapEncoder staticEncoder;
        ImagePreviewItem _item;

        public object Owner { get; set; }


        static CreateFileCopyForItemCommand()
        {
            staticEncoder = new JpegBitmapEncoder();
            staticEncoder.QualityLevel = 100;
        }


        public CreateFileCopyForItemCommand(ImagePreviewItem item, object owner)
        {
            _item = item;
            Owner = owner;
        }

        public void Execute()
        {
            if (!System.IO.File.Exists(_item.Destination))
            {
                if (StringsHelper.GetExtension(_item.Source) != "jpg" && StringsHelper.GetExtension(_item.Source) != "jpeg")
                {
                    BitmapSource source = new WriteableBitmap((BitmapSource)new BitmapImage(new Uri(_item.Source)));
                    BitmapSource newBitmapSource = ReplaceTransparency(source, Colors.White);

                    JpegBitmapEncoder encoder = new JpegBitmapEncoder();
                    encoder.QualityLevel = staticEncoder.QualityLevel;
                    encoder.Frames.Add(BitmapFrame.Create(newBitmapSource));

                    using (var fileStream = System.IO.File.Create(_item.Destination))
                    {
                        encoder.Save(fileStream);
                    }
                }
                else
                {
                    System.IO.File.Copy(_item.Source, _item.Destination);
                }
            }

            // Runs even when Destination already existed, so Source is redirected either way.
            _item.Source = _item.Destination;
        }

        public static BitmapSource ReplaceTransparency(BitmapSource bitmap, Color color)
        {
            // The white fill is drawn first and the image over it, both on the full pixel
            // rectangle. At 96 DPI one unit is one pixel, so a 640x480 image yields a 640x480
            // opaque target.
            var rect = new Rect(0, 0, bitmap.PixelWidth, bitmap.PixelHeight);
            var group = new DrawingVisual();
            var context = group.RenderOpen();
            context.DrawRectangle(new SolidColorBrush(color), null, rect);
            context.DrawImage(bitmap, rect);
            context.Close();

            var target = new RenderTargetBitmap(bitmap.PixelWidth, bitmap.PixelHeight, 96, 96, PixelFormats.Pbgra32);
            target.Render(group);
            return target;
        }

    }
}
