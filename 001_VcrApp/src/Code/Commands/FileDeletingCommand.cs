/*
 * Command that deletes an item's Source file, but only when the path starts with
 * PathConfigs.ImagesDirectory, so files elsewhere are never removed; a file that does not exist is
 * skipped.
 */
using VcrApp.Code.Configs;
using VcrApp.Code.Containers;

namespace VcrApp.Code.Commands
{
    public class FileDeletingCommand : ICommand
    {
        ImagePreviewItem _item;

        public object Owner { get; set; }

        public FileDeletingCommand(ImagePreviewItem item, object owner)
        {
            _item = item;
            Owner = owner;
        }

        public void Execute()
        {
            if (!_item.Source.StartsWith(PathConfigs.ImagesDirectory)) return;

            if (System.IO.File.Exists(_item.Source))
            {
                System.IO.File.Delete(_item.Source);
            }
        }
    }
}
