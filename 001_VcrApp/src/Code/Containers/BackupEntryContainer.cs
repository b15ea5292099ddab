/*
 * Wraps one backup file on disk. The constructor derives an id and a creation time from the file,
 * Recover replaces the domain's current inventory database with that file, and ToString gives a
 * localized label followed by the time in brackets.
 */
using System;
using System.IO;
using VcrApp.Code.Controllers;
using VcrApp.Code.Helpers;
using VcrUtilsLib.Helpers;

namespace VcrApp.Code.Containers
{
	/// <summary>
	/// Контейнер, представляющий запись резервной копии
	/// </summary>
	public class BackupEntryContainer
	{
		/// <summary>
		/// UID
		/// </summary>
		public string Id { get; set; } 

		/// <summary>
		/// Путь к резервной копии
		/// </summary>
		public string PathToBackUp { get; set; } 

		/// <summary>
		/// Время создания резервной копии
		/// </summary>
		public string DateTime { get; set; } 

		public BackupEntryContainer(string fileName)
		{
		    // Id drops the folder and the extension, e.g. a file named inv_01.db gives inv_01.
		    Id = Path.GetFileNameWithoutExtension(fileName);
			PathToBackUp = fileName;
		    // File.GetCreationTime does not throw for a missing file; it returns a fixed default
		    // time instead.
		    var created = File.GetCreationTime(fileName);
		    DateTime = created.ToVcrTimeString();
		}

	    /// <summary>
		/// Восстановление к данному состоянию
		/// </summary>
		public void Recover(string domain)
		{
		    BackupsController.PrepareInventoryBackUp(domain);
			string currentInventory = DatabasesController.GetInventoryDbDestination(domain);

			// A missing backup file throws before the current inventory file is touched.
			if (!File.Exists(PathToBackUp))
			{
				throw new Exception("Listed backup not found: " + PathToBackUp);
			}
			if (File.Exists(currentInventory))
			{
				File.Delete(currentInventory);
			}
			// File.Copy does not overwrite, so the delete above is what lets this succeed when an
			// inventory file already existed.
			File.Copy(PathToBackUp, currentInventory);
		}

		public override string ToString()
		{
			var path = new System.Text.StringBuilder(
                VcrLocalization.Localization.LocalizationController.
                Translate(VcrLocalization.Localization.LocalizedContentConfig.InventoryBackupString)).
                    Append(' ').Append('[').Append(DateTime).Append(']').ToString();
			return path;
		}
	}
}
