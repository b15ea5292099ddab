/*
 * Defines a main-window validation exception and three subclasses for an empty domain, login and
 * password. Each subclass takes its message from LocalizationController at construction. Catching
 * MainWindowValidationException covers all three.
 */
using System;
using VcrLocalization;
using VcrLocalization.Localization;

namespace VcrApp.Code.Exceptions
{
	public class MainWindowValidationException : Exception
	{
		/// <summary>
		/// Takes an already prepared message.
		/// </summary>
		public MainWindowValidationException(string message)
			: base(message)
		{

		}
	}

	public class DomainIsEmptyException : MainWindowValidationException
	{
		public DomainIsEmptyException()
			: base(LocalizationController.Translate(LocalizedContentConfig.Exception_DomainIsEmpty))
		{
			
		}
	}

	public class LoginIsEmptyException : MainWindowValidationException
	{
		public LoginIsEmptyException()
			: base(LocalizationController.Translate(LocalizedContentConfig.Exception_LoginIsEmpty))
		{
			
		}
	}

	public class PasswordIsEmptyException : MainWindowValidationException
	{
		public PasswordIsEmptyException()
			: base(LocalizationController.Translate(LocalizedContentConfig.Exception_PasswordIsEmpty))
		{
			
		}
	}


}
