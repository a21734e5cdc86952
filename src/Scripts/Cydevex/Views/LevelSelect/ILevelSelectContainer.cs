/*
 * Describes the level select owner. It exposes the shortcut database and the selected index, opens
 * a level or a campaign's level select, and raises events when the selection changes or the whale
 * arrives on a level.
 */
using System;
using peldador.Utils;

namespace peldador.Cydevex.Views.LevelSelect
{
	public interface ILevelSelectContainer
	{
		event Action SelectedLevelIndexChanged;
        event Action<int> WhaleArrivedOnLevel;
		LevelShortcutDatabase LevelShortcutDatabase{get;}
		int SelectedLevelIndex{get;}
		void OpenLevel(int levelIndex);
		void OpenLevelSelect(int campaignIndex);
	}
}
