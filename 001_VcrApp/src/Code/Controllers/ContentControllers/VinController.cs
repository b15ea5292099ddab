/*
 * Decodes a VIN through the API proxy and applies the decoded data to the report editor. DecodeVin
 * fetches the raw response through getInfo, which throws when the response reports an error. It
 * parses the response into result objects and uses only the first one: that result's main options
 * are selected, its main info is set, and if it lists alternative trims a trim selection dialog is
 * opened. AcceptAvaliableTrim applies one DecodedTrimObject, the type that dialog is given, by
 * setting its first interior and exterior colors and its main and other options. The extract
 * helpers read single values from a loosely typed dictionary and fall back to empty or zero when a
 * key is absent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VcrApp.Code.Controllers.ServiceControllers;
using VcrApp.Code.Containers;
using VcrApp.Code.Configs;
using JsonKeys = VcrApp.Code.Configs.JsonKeys;
using PRIDALOR.PRIDALOR.Helpers;
using PRIDALOR.PRIDALOR.Objects.VIN;

namespace VcrApp.Code.Controllers.ContentControllers
{
    public class VinController
    {
        /// <summary>
        /// Set to true as the first step of DecodeVin, before the request is sent.
        /// </summary>
        public static bool DecodeIsInProcess { get; set; }

        public static void DecodeVin(string VIN)
        {

            DecodeIsInProcess = true;
            // getInfo throws on an error response, so in that case no options, info or trim dialog
            // are applied.
            var result = getInfo(VIN);
            var vinResponse = JsonHelper.GetVinDecodeResultRestObject(result);
            if (vinResponse.Count > 0)
            {
                // Only the first decoded result is used, and any further entries are ignored.
                var vindecode = vinResponse.FirstOrDefault();
                // Each more_trim value becomes one DecodedTrimObject, and an empty more_trim means
                // no trim choice is offered.
                var avaliableTrim = vindecode.more_trim.Select(x => DecodedTrimObject.Create(x.Value)).ToList();
                // Options are applied before the main info, and both are applied before the trim
                // dialog opens.
                SetOptions(vindecode);
                SetMainInfo(vindecode);
                if (avaliableTrim.Count > 0)
                {
                    ServiceDialogsController.SelectTrimWindow(avaliableTrim.Cast<DecodedTrimObject>().ToList());
                }
            }
        }

        public static string getInfo(string VIN)
        {
            var result = ServiceController.UsersController.ApiProxy.DecodeVin(VIN);

            // Any response containing the text "error_code" counts as a failure, whether or not it
            // is JSON.
            if (result.Contains("error_code")){
                var reason = "unknown reason";
                var code = "unknown code";
                // Only a body starting with "{" is parsed for the message and code, and any other
                // error body keeps both "unknown" placeholders.
                if (result.StartsWith("{"))
                {
                    var hash = JsonHelper.GetJsonDictionary(result);
                    reason = hash["error_message"].ToString();
                    code = hash["error_code"].ToString();
                }
                // For example, error_message "Invalid VIN" with error_code 5 gives "...cant decode
                // vin: Invalid VIN (5)".
                throw new Exception("Bad response from server, cant decode vin: " + reason + " (" + code + ")"); 
            }
            return result;
        }

        private static string extractString(Dictionary<string, object> currentTrimDict, string key)
        {
            var result = currentTrimDict.ContainsKey(key) ? currentTrimDict[key].ToString() : string.Empty;
            return result;
        }

        private static long extractLong(Dictionary<string, object> currentTrimDict, string key)
        {
            // The value must be a list, and its first element is converted. For example, [5, 7]
            // gives 5, while a missing key or a null value gives 0.
            var result = currentTrimDict.ContainsKey(key) && currentTrimDict[key] != null ? Convert.ToInt64((currentTrimDict[key] as List<object>).FirstOrDefault()) : 0L;
            return result;
        }

        private static string[] extractArray(Dictionary<string, object> currentTrimDict, string key)
        {
            // Returns the values of a nested dictionary as strings, in the dictionary's
            // enumeration order, or an empty array when the key is missing.
            return currentTrimDict.ContainsKey(key)
                                       ? (currentTrimDict[key] as Dictionary<string, object>).Values.Select(x => x.ToString()).ToArray()
                                       : new string[0];
        }

        public static void SetMainInfo(Dictionary<string, object> dictionary)
        {
            WindowsController.ReportEditor.SetMainInfo(dictionary);
        }

        public static void SetMainInfo(VinDecodeResultRestObject vindecode)
        {
            WindowsController.ReportEditor.SetMainInfo(vindecode);
        }

        public static void SetOptions(Dictionary<string, object> dictionary)
        {
            // Does nothing when the main options key is absent; otherwise the values of that
            // dictionary, not its keys, are selected.
            if (dictionary.ContainsKey(JsonKeys.VinDecoderConfig.MainOptionsKey))
            {
                var mainOptionsDictionary = dictionary[JsonKeys.VinDecoderConfig.MainOptionsKey] as Dictionary<string, string>;
                WindowsController.ReportEditor.Options.SelectOptions(mainOptionsDictionary.Values.ToArray());
            }
        }

        public static void SetOptions(VinDecodeResultRestObject vindecode)
        {
            // Unlike the dictionary overload, this one reads decoded.mainOptions with no presence
            // check.
            var mainOptionsDictionary = vindecode.decoded.mainOptions;
            WindowsController.ReportEditor.Options.SelectOptions(mainOptionsDictionary.Values.ToArray());
        }

        public static void AcceptAvaliableTrim(DecodedTrimObject decodedTrim)
        {
            var currentTrimObject = decodedTrim.VinDecodeTrimRestObject;
            // Uses the first listed color code, or 0 when the list is empty, for both interior and
            // exterior.
            var colorInt = currentTrimObject.interior.Length > 0 ? currentTrimObject.interior.FirstOrDefault() : 0;
            var colorExt = currentTrimObject.exterior.Length > 0 ? currentTrimObject.exterior.FirstOrDefault() : 0;
            WindowsController.ReportEditor.SetEdmundsInfo(
                        colorInt,
                        colorExt);

            // Main option values are selected first, and then the other options are passed on as
            // they stand.
            var main = currentTrimObject.options.main.Values.ToArray();
            WindowsController.ReportEditor.Options.SelectOptions(main);

            WindowsController.ReportEditor.Options.SelectOtherOptions(currentTrimObject.options.other);
        }
    }
}
