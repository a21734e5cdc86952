/*
 * Tracks kills per enemy index for each campaign. Initialize loads the counts from SaveManager and
 * must run before Account. Each count stops at the campaign's threshold, and the achievement is
 * reported when the last enemy reaches it. A campaign missing from the constants throws
 * KeyNotFoundException.
 */
using System.Collections.Generic;

namespace peldador.Cydevex.GamingSocialNetwork
{
	public static class EnemiesKillsAccounter
	{
		private static Dictionary<int, int[]> sKillsByCampaign;

		public static void Initialize()
		{
			sKillsByCampaign = new Dictionary<int, int[]>();

			foreach (int campaign in Constants.ACHIEVEMENT_CAMPAIGN_KILLS.Keys)
			{
				int[] kills = new int[Constants.ACHIEVEMENT_CAMPAIGN_KILLS_NUMBER_OF_ENEMIES];

				for (int enemy = 0; enemy < kills.Length; enemy++)
				{
					kills[enemy] = SaveManager.GetNumberOfKilledEnemiesInCampaign(campaign, enemy);
				}

				sKillsByCampaign[campaign] = kills;
			}
		}

		public static void Account(int campaign, int enemy)
		{
			int[] kills = sKillsByCampaign[campaign];
			int killsToAchieve = Constants.ACHIEVEMENT_CAMPAIGN_KILLS[campaign];

			// For example, with threshold 3 and kills [3, 3, 2], killing enemy 2 gives [3, 3, 3]
			// and reports the achievement. Later kills stop here, so it is not reported again.
			if (kills[enemy] >= killsToAchieve)
			{
				return;
			}

			kills[enemy]++;
			SaveManager.SetNumberOfKilledEnemiesInCampaign(campaign, enemy, kills[enemy]);

			foreach (int enemyKills in kills)
			{
				if (enemyKills < killsToAchieve)
				{
					return;
				}
			}

			SocialNetwork.ReportAchievement(Constants.ACHIEVEMENT_CAMPAIGN_KILLS_IDS[campaign]);
		}
	}
}
