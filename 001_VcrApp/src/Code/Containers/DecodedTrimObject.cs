/*
 * Wraps a decoded trim result for listing, and ToString shows its ymm text. A base instance is an
 * inert entry whose Accept does nothing. Instances from Create are the concrete subtype, whose
 * Accept passes the entry to VinController.AcceptAvaliableTrim.
 */
using VcrApp.Code.Controllers.ContentControllers;
using PRIDALOR.PRIDALOR.Objects.VIN;

namespace VcrApp.Code.Containers
{
    public class DecodedTrimObject
    {
        public VinDecodeTrimRestObject VinDecodeTrimRestObject { get; set; }

        /// <summary>
        /// Builds a prompt entry with only ymm set. It is a base instance, so calling Accept on it
        /// has no effect.
        /// </summary>
        public static DecodedTrimObject SelectTrimFromList()
        {
            VinDecodeTrimRestObject obj = new VinDecodeTrimRestObject
                                      {
                                          ymm = "Select Available Trim"
                                      };
            return new DecodedTrimObject(obj);
        }

        public DecodedTrimObject(VinDecodeTrimRestObject vinDecodeTrimRestObject)
        {
            VinDecodeTrimRestObject = vinDecodeTrimRestObject;
        }

        public static ConcreteDecodedTrimObject Create(VinDecodeTrimRestObject vinDecodeTrimRestObject)
        {
            return new ConcreteDecodedTrimObject(vinDecodeTrimRestObject);
        }

        public override string ToString()
        {
            // The constructor does not check for null, so this throws if the wrapped object is
            // null.
            return VinDecodeTrimRestObject.ymm;
        }

        public virtual void Accept()
        {
        }
    }

    public class ConcreteDecodedTrimObject : DecodedTrimObject
    {
        public ConcreteDecodedTrimObject(VinDecodeTrimRestObject vinDecodeTrimRestObject) : base(vinDecodeTrimRestObject)
        {
        }

        public override void Accept()
        {
            VinController.AcceptAvaliableTrim(this);
        }
    }
}
