/*
 * Exception whose message is the localized text for a broken lookups database, translated when
 * each instance is created.
 */
using System;
using VcrLocalization;
using VcrLocalization.Localization;

namespace VcrApp.Code.Exceptions
{
	public class BadLookUpsDatabaseException : Exception
	{
		public BadLookUpsDatabaseException()
			: base(getMessage())
		{

		}

		private static string getMessage()
		{
			var exceptionText = LocalizationController.Translate(LocalizedContentConfig.Exception_LookUpsDatabaseBroken);

			return exceptionText;
		}

	}
}
