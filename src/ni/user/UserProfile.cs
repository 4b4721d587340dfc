/*
 * Holds the list of player profiles and the data of one loaded player, and stores both as JSON
 * files in the saves folder. Methods that change the list load it on demand through
 * ensureUserProfilesInfoLoaded. Creating, switching and deleting players rewrite the info file.
 * The loaded player's data lives in myData and reaches disk through save, or through changePlayer
 * before a switch. Every write goes through writeFile, which writes a temporary file first.
 */
namespace ni.user
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using ni.exceptions;
	using ni.io.file;
	using ni.serialization;

	//! Профили игроков.
	//! <saves>/UserProfilesInfo.json - список игроков: { "currentPlayer": i, "players": [ { "name", "file", "data": {...} } ] }
	//! <saves>/UserProfile_<id>.json - данные игрока: { "name", "data": {...} }
	public class UserProfile
	{
		public const string USER_PROFILES_INFO_FILE = "UserProfilesInfo.json";
		public const string USER_PROFILE_FILE_PREFIX = "UserProfile_";
		public const string USER_PROFILE_FILE_EXTENSION = ".json";

		private class PlayerInfo
		{
			public readonly string name;
			public readonly string fileName;
			public readonly JsonSerializer data;

			public PlayerInfo(string name, string fileName, JsonSerializer data)
			{
				this.name = name;
				this.fileName = fileName;
				this.data = data;
			}
		}

		private readonly List<PlayerInfo> myPlayers = new List<PlayerInfo>();
		private int myCurrentPlayerIndex = -1;
		/// <summary>
		/// Set only when a load or create completes; ensureUserProfilesInfoLoaded loads again while
		/// it is false.
		/// </summary>
		private bool myUserProfilesInfoLoaded = false;

		/// <summary>
		/// A null value means no player is loaded: save then does nothing, and myData is a fresh
		/// empty object whose getters return defaults.
		/// </summary>
		private PlayerInfo myLoadedPlayer = null;
		private JsonSerializer myData = new JsonSerializer();
		private bool myDataChanged = false;

		public UserProfile()
		{
		}

		#region profiles info

		public bool isUserProfilesInfoLoaded()
		{
			return myUserProfilesInfoLoaded;
		}

		//! Нет файла - нет игроков; испорченный файл - IllegalStateException
		public void loadUserProfilesInfo()
		{
			string path = getSavePath(USER_PROFILES_INFO_FILE);

			// State is cleared before reading, so a load that throws leaves an empty list with the
			// flag false, and the next ensure call tries again.
			myUserProfilesInfoLoaded = false;
			myPlayers.Clear();
			myCurrentPlayerIndex = -1;
			unloadPlayer();

			if (!File.Exists(path))
			{
				myUserProfilesInfoLoaded = true;
				log.i("blue", "UserProfile", "No user profiles yet: " + path);
				return;
			}

			// Entries go into a local list and are published only after the whole file has been
			// validated.
			List<PlayerInfo> players = new List<PlayerInfo>();
			int currentPlayerIndex;
			try
			{
				JsonSerializer info = JsonSerializer.create(path);
				if (!info.validate())
				{
					throw new IllegalStateException("empty file");
				}

				JsonSerializer.Array playersArray = info.getArray("players");
				if (playersArray == null)
				{
					throw new IllegalStateException("no \"players\"");
				}

				for (int i = 0; i < playersArray.size(); i++)
				{
					JsonSerializer item = playersArray.getItem(i);
					string name = item.getString("name", null);
					string fileName = item.getString("file", null);
					// A name that is not its own file name, such as "sub/x.json", is rejected, so
					// player files stay directly in the saves folder.
					if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(fileName) || Path.GetFileName(fileName) != fileName)
					{
						throw new IllegalStateException("player " + i + " has no valid name or file");
					}
					// findPlayer ignores case, so "Player" and "player" count as the same name.
					if (findPlayer(players, name) >= 0)
					{
						throw new IllegalStateException("player \"" + name + "\" is listed twice");
					}

					JsonSerializer data = item.getObject("data");
					players.Add(new PlayerInfo(name, fileName, data != null ? data : new JsonSerializer()));
				}

				// currentPlayer defaults to 0. It is then set to -1 for an empty list, and set to
				// 0 when out of range, e.g. 5 with 3 players.
				currentPlayerIndex = info.getInt("currentPlayer", 0);
			}
			catch (Exception e)
			{
				// Exceptions thrown inside the try are wrapped here too, giving messages like "...
				// (player 2 has no valid name or file)".
				throw new IllegalStateException("User profiles info file is invalid: " + path + " (" + e.Message + ")");
			}

			if (players.Count == 0)
			{
				currentPlayerIndex = -1;
			}
			else if (currentPlayerIndex < 0 || currentPlayerIndex >= players.Count)
			{
				currentPlayerIndex = 0;
			}

			myPlayers.AddRange(players);
			myCurrentPlayerIndex = currentPlayerIndex;
			myUserProfilesInfoLoaded = true;
			log.i("blue", "UserProfile", "User profiles info loaded: " + myPlayers.Count + " player(s)");
		}

		//! Новый пустой список игроков (вместо отсутствующего или испорченного)
		public void createUserProfilesInfo()
		{
			myPlayers.Clear();
			myCurrentPlayerIndex = -1;
			unloadPlayer();
			myUserProfilesInfoLoaded = true;

			// Writes an info file with currentPlayer -1 and an empty players array.
			saveUserProfilesInfo();
		}

		public void saveUserProfilesInfo()
		{
			JsonSerializer info = new JsonSerializer();
			info.add("currentPlayer", myCurrentPlayerIndex);

			JsonSerializer.Array playersArray = info.addArray("players");
			for (int i = 0; i < myPlayers.Count; i++)
			{
				PlayerInfo player = myPlayers[i];
				JsonSerializer item = playersArray.addItem();
				item.add("name", player.name);
				item.add("file", player.fileName);
				item.addObject("data", player.data);
			}

			// The info file is rebuilt from memory each time, so it includes per-player data
			// changed by setPlayerFloatData.
			writeFile(USER_PROFILES_INFO_FILE, info.serialize());
		}

		private void ensureUserProfilesInfoLoaded()
		{
			if (!myUserProfilesInfoLoaded)
			{
				loadUserProfilesInfo();
			}
		}

		#endregion

		#region players

		public int getPlayersCount()
		{
			return myPlayers.Count;
		}

		public string getPlayerName(int index)
		{
			if (index < 0 || index >= myPlayers.Count)
			{
				return string.Empty;
			}
			return myPlayers[index].name;
		}

		public int getCurrentPlayerIndex()
		{
			return myCurrentPlayerIndex;
		}

		public string getCurrentPlayerName()
		{
			return getPlayerName(myCurrentPlayerIndex);
		}

		//! false - игрок с таким именем уже есть
		public bool createUserProfile(string name)
		{
			ensureUserProfilesInfoLoaded();

			// Null or empty names are refused as well as duplicates.
			if (string.IsNullOrEmpty(name) || findPlayer(myPlayers, name) >= 0)
			{
				return false;
			}

			PlayerInfo player = new PlayerInfo(name, createPlayerFileName(), new JsonSerializer());
			// The player's file is written before the player is listed; if the write throws, the
			// list and the info file stay unchanged.
			writePlayerFile(player, new JsonSerializer());
			myPlayers.Add(player);
			saveUserProfilesInfo();

			log.i("blue", "UserProfile", "Player created: " + name);
			return true;
		}

		//! Загружает данные игрока; нет файла или он испорчен - IllegalStateException
		public void changePlayer(int index)
		{
			ensureUserProfilesInfoLoaded();

			if (index < 0 || index >= myPlayers.Count)
			{
				throw new IllegalStateException("No player with index " + index + " (players: " + myPlayers.Count + ")");
			}

			// Writes the previous player's unsaved changes before myData is replaced; without this
			// they would be lost.
			save(false);

			PlayerInfo player = myPlayers[index];
			// Read before any field changes, so if it throws, the previous player stays loaded.
			JsonSerializer data = readPlayerFile(player);

			myLoadedPlayer = player;
			myData = data;
			myDataChanged = false;
			myCurrentPlayerIndex = index;
			saveUserProfilesInfo();

			log.i("blue", "UserProfile", "Player changed: " + player.name);
			Core.eventRouter.fireEvent(new ChangePlayerEvent(index));
		}

		public void deletePlayer(int index)
		{
			ensureUserProfilesInfoLoaded();

			if (index < 0 || index >= myPlayers.Count)
			{
				log.w("red", "UserProfile", "Cannot delete player " + index + ": no such player");
				return;
			}

			PlayerInfo player = myPlayers[index];
			myPlayers.RemoveAt(index);

			string path = getSavePath(player.fileName);
			try
			{
				if (File.Exists(path))
				{
					// A failed delete is only logged; the player has already left the list.
					File.Delete(path);
				}
			}
			catch (Exception e)
			{
				log.w("red", "UserProfile", "Cannot delete file " + path + ": " + e.Message);
			}

			if (player == myLoadedPlayer)
			{
				unloadPlayer();
			}

			// Keeps the index on the same player: with current 3, deleting 1 gives 2. Deleting the
			// current player selects the first remaining player, or -1 if none is left.
			if (index < myCurrentPlayerIndex)
			{
				myCurrentPlayerIndex--;
			}
			else if (index == myCurrentPlayerIndex)
			{
				myCurrentPlayerIndex = myPlayers.Count > 0 ? 0 : -1;
			}
			saveUserProfilesInfo();

			log.i("blue", "UserProfile", "Player deleted: " + player.name);
			// The event carries the index the player had before removal.
			Core.eventRouter.fireEvent(new DeletePlayerEvent(index));
		}

		private void unloadPlayer()
		{
			myLoadedPlayer = null;
			myData = new JsonSerializer();
			myDataChanged = false;
		}

		private static int findPlayer(List<PlayerInfo> players, string name)
		{
			for (int i = 0; i < players.Count; i++)
			{
				if (string.Equals(players[i].name, name, StringComparison.OrdinalIgnoreCase))
				{
					return i;
				}
			}
			return -1;
		}

		#endregion

		#region current player's data

		public int getInt(string key, int defaultValue = 0)
		{
			return myData.getInt(key, defaultValue);
		}

		public void setInt(string key, int value)
		{
			// Setters change only memory and mark the data dirty; nothing reaches disk until save
			// or a player switch.
			myData.add(key, value);
			myDataChanged = true;
		}

		public bool getBool(string key, bool defaultValue = false)
		{
			return myData.getBool(key, defaultValue);
		}

		public void setBool(string key, bool value)
		{
			myData.add(key, value);
			myDataChanged = true;
		}

		public float getFloat(string key, float defaultValue = 0f)
		{
			return myData.getFloat(key, defaultValue);
		}

		public void setFloat(string key, float value)
		{
			myData.add(key, value);
			myDataChanged = true;
		}

		public string getString(string key, string defaultValue = "")
		{
			return myData.getString(key, defaultValue);
		}

		public void setString(string key, string value)
		{
			// A null value removes the key, so getString then returns its default.
			if (value == null)
			{
				myData.remove(key);
			}
			else
			{
				myData.add(key, value);
			}
			myDataChanged = true;
		}

		//! Пишет файл текущего игрока: force - всегда, иначе только если данные менялись
		public void save(bool force)
		{
			if (myLoadedPlayer == null)
			{
				return;
			}
			// force writes even unchanged data; otherwise a clean state is skipped.
			if (!force && !myDataChanged)
			{
				return;
			}

			writePlayerFile(myLoadedPlayer, myData);
			myDataChanged = false;
		}

		#endregion

		#region per-player data in profiles info

		public float getPlayerFloatData(int index, string key, float defaultValue = 0f)
		{
			if (index < 0 || index >= myPlayers.Count)
			{
				return defaultValue;
			}
			return myPlayers[index].data.getFloat(key, defaultValue);
		}

		public void setPlayerFloatData(int index, string key, float value)
		{
			if (index < 0 || index >= myPlayers.Count)
			{
				log.w("red", "UserProfile", "Cannot set \"" + key + "\" of player " + index + ": no such player");
				return;
			}
			// Changes only memory; the value is written with the next saveUserProfilesInfo call.
			myPlayers[index].data.add(key, value);
		}

		#endregion

		#region files

		private static string getSavePath(string fileName)
		{
			return Path.Combine(Core.APPLICATION_SAVES_PATH, fileName);
		}

		private string createPlayerFileName()
		{
			// Starts from a unique id and counts up until no file on disk and no listed player
			// uses the name: if UserProfile_42.json exists, 43 is tried next.
			long id = Core.createUniqueId();
			while (true)
			{
				string fileName = USER_PROFILE_FILE_PREFIX + id + USER_PROFILE_FILE_EXTENSION;
				bool used = File.Exists(getSavePath(fileName));
				for (int i = 0; i < myPlayers.Count && !used; i++)
				{
					used = myPlayers[i].fileName == fileName;
				}
				if (!used)
				{
					return fileName;
				}
				id++;
			}
		}

		private static JsonSerializer readPlayerFile(PlayerInfo player)
		{
			string path = getSavePath(player.fileName);
			if (!File.Exists(path))
			{
				throw new IllegalStateException("Player profile file not found: " + path);
			}

			JsonSerializer data;
			try
			{
				JsonSerializer file = JsonSerializer.create(path);
				if (!file.validate())
				{
					throw new IllegalStateException("empty file");
				}
				// Exact, case-sensitive match against the listed name, unlike findPlayer, so a
				// file holding another player's name is rejected.
				if (file.getString("name", null) != player.name)
				{
					throw new IllegalStateException("the file belongs to another player");
				}
				data = file.getObject("data");
			}
			catch (Exception e)
			{
				throw new IllegalStateException("Player profile file is invalid: " + path + " (" + e.Message + ")");
			}

			// Checked outside the try so this message is not wrapped a second time.
			if (data == null)
			{
				throw new IllegalStateException("Player profile file is invalid: " + path + " (no \"data\")");
			}
			return data;
		}

		private static void writePlayerFile(PlayerInfo player, JsonSerializer data)
		{
			JsonSerializer file = new JsonSerializer();
			file.add("name", player.name);
			file.addObject("data", data);
			writeFile(player.fileName, file.serialize());
		}

		//! Через временный файл, чтобы прерванная запись не портила сохранение
		private static void writeFile(string fileName, string text)
		{
			string path = getSavePath(fileName);
			string tempPath = path + ".tmp";
			new TextFile(tempPath).write(text);
			// Overwrites any existing target; the .tmp file is deleted only after the copy
			// succeeds.
			File.Copy(tempPath, path, true);
			File.Delete(tempPath);
		}

		#endregion
	}
}
