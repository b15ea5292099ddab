/*
 * Holds the upload session id and a map from each image's local id to the id the server generated.
 */
using System.Collections.Generic;

namespace VcrApp.Code.Controllers.ContentControllers.InventorySynchronizationController.Strategies
{
    public class ImagesUploadingResult
    {
        public string Sid { get; set; }
        public Dictionary<string, string> Images { get; set; }
        public ImagesUploadingResult()
        {
            Images = new Dictionary<string, string>();
        }
    }
}
