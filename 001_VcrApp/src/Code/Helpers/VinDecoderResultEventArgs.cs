/*
 * Event data carrying a VIN decoder's result string and a Msecs value.
 */
using System;

namespace VcrApp.Code.Helpers
{
	public class VinDecoderResultEventArgs : EventArgs
	{
		public String ResultString { get; set; }
		public long Msecs { get; set; }
	}
}
