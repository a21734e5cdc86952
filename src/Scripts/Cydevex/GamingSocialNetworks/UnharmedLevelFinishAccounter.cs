/*
 * Keeps the saved list of levels finished unharmed. TryRegisterLevel adds a new level, saves the
 * whole list, and reports Achievement21 at the moment the count equals the required quantity.
 */
using System.Collections.Generic;
using peldador.Cydevex.LevelManagement;

namespace peldador.Cydevex.GamingSocialNetwork
{
	public static class UnharmedLevelFinishAccounter
	{
		private static List<LevelIdentification> sLevelsFinishedUnharmed;

		public static void Initialize()
		{
			sLevelsFinishedUnharmed = new List<LevelIdentification>(SaveManager.GetLevelsFinishedUnharmed());
		}

		public static void TryRegisterLevel(LevelIdentification levelIdentification)
		{
			// Duplicates are caught by the type's equality, so a replayed level is neither saved
			// nor counted again.
			if (sLevelsFinishedUnharmed.Contains(levelIdentification))
			{
				return;
			}

			sLevelsFinishedUnharmed.Add(levelIdentification);
			SaveManager.SetLevelsFinishedUnharmed(sLevelsFinishedUnharmed.ToArray());

			if (sLevelsFinishedUnharmed.Count == Constants.ACHIEVEMENT_UNHARMED_LEVEL_FINISH_QUANTITY)
			{
				SocialNetwork.ReportAchievement(Achievements.Achievement21);
			}
		}
	}
}
