using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace game
{
	//player profiles: int properties per difficulty, kept in files; game-wide keys in PlayerPrefs
	public static class CProfileManager
	{
		const string current_key = "current_profile";

		//the current profile (null: none), loaded under path
		static string profile_name;
		static DIFFICULTY_NAMES difficulty;
		static Dictionary<DIFFICULTY_NAMES, Dictionary<string, int>> sets;
		static string path;

		//the current profile's properties; a new persistentDataPath starts with the profile remembered there
		static Dictionary<string, int> properties
		{
			get
			{
				// Path starts null, so the first read also loads. Without this check, after a
				// folder switch the old folder's profile would still be read and saved into the
				// new one.
				if (path != Application.persistentDataPath)
				{
					path = Application.persistentDataPath;
					// Cleared first, so when the remembered file is missing or fails its hash, no
					// profile is current.
					profile_name = null;
					string name = PlayerPrefs.GetString(current_key, "");
					if (name != "") loadProfile(name);
				}
				if (profile_name == null) return null;
				// Each difficulty keeps its own property set, created empty on first use.
				if (!sets.ContainsKey(difficulty)) sets[difficulty] = new Dictionary<string, int>();
				return sets[difficulty];
			}
		}

		//the current profile's difficulty; setting it switches to that difficulty's properties
		public static DIFFICULTY_NAMES Difficulty
		{
			get { return properties != null ? difficulty : DIFFICULTY_NAMES.NORMAL; }
			set { if (properties != null) difficulty = value; }
		}

		//0 for a property never set
		public static int getProperty(string name)
		{
			int value;
			var p = properties;
			return p != null && p.TryGetValue(name, out value) ? value : 0;
		}

		public static void setProperty(string name, int value)
		{
			var p = properties;
			if (p != null) p[name] = value;
		}

		public static void createProfile(string name)
		{
			makeCurrent(name, DIFFICULTY_NAMES.NORMAL, new Dictionary<DIFFICULTY_NAMES, Dictionary<string, int>>());
		}

		//difficulty line, a "DIFFICULTY key=value" line a property, then the hash of all that
		public static void saveProfile()
		{
			if (properties == null) return;
			// NORMAL with coins 5 saves as "difficulty=NORMAL\nNORMAL coins=5\nhash=" plus the
			// hash of the text before it. A property name must hold no newline; reading splits at
			// the first space and the last '='.
			var text = new StringBuilder("difficulty=" + difficulty);
			foreach (var set in sets)
				foreach (var p in set.Value)
					text.Append("\n" + set.Key + " " + p.Key + "=" + p.Value);
			Directory.CreateDirectory(Path.GetDirectoryName(fileName(profile_name)));
			File.WriteAllText(fileName(profile_name), text + "\nhash=" + hash(text.ToString()));
		}

		//with one argument: at the difficulty it was saved with; with make_current false only checks the profile
		public static LOAD_COMPLETENESS loadProfile(string name, DIFFICULTY_NAMES difficulty = (DIFFICULTY_NAMES)(-1), bool make_current = true)
		{
			DIFFICULTY_NAMES saved;
			Dictionary<DIFFICULTY_NAMES, Dictionary<string, int>> read_sets;
			var result = readProfile(name, out saved, out read_sets);
			if (result == READ_PROFILE_RESULT.READ_SUCCESS && make_current)
				makeCurrent(name, difficulty < 0 ? saved : difficulty, read_sets);
			return (LOAD_COMPLETENESS)result; //the same order, READ_SUCCESS as OK
		}

		static READ_PROFILE_RESULT readProfile(string name, out DIFFICULTY_NAMES saved, out Dictionary<DIFFICULTY_NAMES, Dictionary<string, int>> read_sets)
		{
			saved = DIFFICULTY_NAMES.NORMAL;
			read_sets = new Dictionary<DIFFICULTY_NAMES, Dictionary<string, int>>();
			if (!File.Exists(fileName(name))) return READ_PROFILE_RESULT.FILE_NOT_FOUND;
			string text = File.ReadAllText(fileName(name));
			// The last "\nhash=" is taken and the stored hash is trimmed, so a trailing newline or
			// "\r" still matches.
			int i = text.LastIndexOf("\nhash=");
			if (i < 0) return READ_PROFILE_RESULT.HASH_NOT_FOUND;
			if (text.Substring(i + 6).Trim() != hash(text.Substring(0, i))) return READ_PROFILE_RESULT.HASH_DOES_NOT_MATCH;
			var lines = text.Substring(0, i).Split('\n');
			// Once the hash matches, some lines still throw instead of giving a result: an unknown
			// difficulty name, a line without a space or '=', or a value that is not an int.
			saved = (DIFFICULTY_NAMES)Enum.Parse(typeof(DIFFICULTY_NAMES), lines[0].Substring(lines[0].IndexOf('=') + 1));
			for (int n = 1; n < lines.Length; n++)
			{
				int space = lines[n].IndexOf(' '), eq = lines[n].LastIndexOf('=');
				var d = (DIFFICULTY_NAMES)Enum.Parse(typeof(DIFFICULTY_NAMES), lines[n].Substring(0, space));
				if (!read_sets.ContainsKey(d)) read_sets[d] = new Dictionary<string, int>();
				read_sets[d][lines[n].Substring(space + 1, eq - space - 1)] = int.Parse(lines[n].Substring(eq + 1));
			}
			return READ_PROFILE_RESULT.READ_SUCCESS;
		}

		static void makeCurrent(string name, DIFFICULTY_NAMES d, Dictionary<DIFFICULTY_NAMES, Dictionary<string, int>> s)
		{
			path = Application.persistentDataPath;
			profile_name = name;
			difficulty = d;
			sets = s;
			PlayerPrefs.SetString(current_key, name);
		}

		//the file goes; a deleted current profile stays in memory until another is chosen, but is not remembered
		public static void deleteProfile(string name)
		{
			File.Delete(fileName(name));
			if (PlayerPrefs.GetString(current_key, "") == name) PlayerPrefs.DeleteKey(current_key);
		}

		//a profile is current
		public static bool isExist()
		{
			return properties != null;
		}

		public static string getCurentProfileName()
		{
			return properties != null ? profile_name : null;
		}

		public static string GetString(string key, string default_value)
		{
			return PlayerPrefs.GetString(key, default_value);
		}

		public static void SetString(string key, string value)
		{
			PlayerPrefs.SetString(key, value);
		}

		public static void DeleteKey(string key)
		{
			PlayerPrefs.DeleteKey(key);
		}

		static string fileName(string name)
		{
			// The profile name becomes a file name, so it must be valid as one; "a" is kept as
			// profiles/a.txt.
			return Path.Combine(Application.persistentDataPath, "profiles", name + ".txt");
		}

		static string hash(string text)
		{
			// 32 hash bytes give 64 uppercase hex digits once the dashes are removed.
			return BitConverter.ToString(SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes(text))).Replace("-", "");
		}
	}
}
