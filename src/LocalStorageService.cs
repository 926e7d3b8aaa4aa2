/*
 * Each getter reads and deserializes its whole file, and each setter serializes and overwrites it
 * whole, with the file name as the only key. SetGuid chains the two as read, change, write, so it
 * needs the config it reads to be non-null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Cheesesquare
{
	/// <summary>
	/// Keeps the config and the favorite ids as JSON files in the app's personal folder.
	/// </summary>
	public class LocalStorageService
	{
		public Task<Config> GetConfig ()
		{
			return Read<Config> ("config.json");
		}

		public Task SetConfig (Config config)
		{
			return Write ("config.json", config);
		}

		public async Task SetGuid (Guid guid)
		{
			var config = await GetConfig ();
			config.Guid = guid;
			await SetConfig (config);
		}

		public Task<List<string>> GetFavorites ()
		{
			return Read<List<string>> ("favorites.json");
		}

		public Task SetFavorites (List<string> favorites)
		{
			return Write ("favorites.json", favorites);
		}

		static string PathOf (string name)
		{
			return Path.Combine (Environment.GetFolderPath (Environment.SpecialFolder.Personal), name);
		}

		static async Task<T> Read<T> (string name) where T : new()
		{
			var path = PathOf (name);
			// A missing file gives new T(), such as an empty favorites list or a Config with
			// default values, while a file holding JSON null gives null.
			return File.Exists (path) ? JsonConvert.DeserializeObject<T> (await File.ReadAllTextAsync (path)) : new T ();
		}

		static Task Write (string name, object value)
		{
			return File.WriteAllTextAsync (PathOf (name), JsonConvert.SerializeObject (value));
		}
	}
}
