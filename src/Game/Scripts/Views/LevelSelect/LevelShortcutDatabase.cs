/*
 * Indexes level shortcuts by LevelIndex, so they can be looked up by level number and also
 * enumerated.
 */
using System.Collections.Generic;
using UnityEngine;

namespace peldador.Cydevex.Views.LevelSelect
{
	public class LevelShortcutDatabase
	{
		private Dictionary<int, LevelShortcut> mLevelShortcuts;
		
		public LevelShortcutDatabase(IEnumerable<LevelShortcut> levelShortcuts)
		{
			mLevelShortcuts = new Dictionary<int, LevelShortcut>();
			foreach(var shortcut in levelShortcuts)
			{
				// Assigning instead of calling Add means a repeated LevelIndex keeps the last
				// shortcut seen rather than throwing.
				mLevelShortcuts[shortcut.LevelIndex] = shortcut;
			}
		}

		public LevelShortcut this[int levelIndex]
		{
			get
			{
				// An index with no shortcut throws KeyNotFoundException.
				return mLevelShortcuts[levelIndex];
			}
		}
		
		public IEnumerable<LevelShortcut> Levels
		{
			get
			{
				return mLevelShortcuts.Values;
			}
		}
	}
}
