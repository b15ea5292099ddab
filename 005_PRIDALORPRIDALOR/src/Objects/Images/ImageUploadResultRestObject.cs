/*
 * Class pairing an image_sid with an id, both held as strings rather than numbers.
 */
namespace PRIDALOR.PRIDALOR.Objects.Images
{
    public class ImageUploadResultRestObject
    {
        #region Public Properties

        public string image_sid { get; set; }
        public string id { get; set; }

        #endregion Public Properties
    }
}
