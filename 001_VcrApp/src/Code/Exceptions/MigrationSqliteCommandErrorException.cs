/*
 * Exception whose message is the failing SQLite command prefixed with "SQLITE ERROR: ".
 */
using System;

namespace VcrApp.Code.Exceptions
{
	public class MigrationSqliteCommandErrorException : Exception
	{
		public MigrationSqliteCommandErrorException(string command)
			: base(PrepareMessage(command))
		{
			
		}

		private static string PrepareMessage(string command)
		{
			return "SQLITE ERROR: " + command;
		}
	}
}
