/*
 * Struct carrying only an image_sid string, which is null in a default instance.
 */
namespace PRIDALOR.PRIDALOR.Objects.Images
{
    public struct ImageSidRestObject
    {
        public string image_sid { get; set; }
    }
}
