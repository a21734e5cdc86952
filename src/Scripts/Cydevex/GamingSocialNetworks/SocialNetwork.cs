/*
 * Initialize maps each Achievements value to the id in its AchievementIdAttribute and must run
 * before ReportAchievement. A value without the attribute throws there. Reports always send 100
 * percent progress, and the success results of reporting and authentication are ignored.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace peldador.Cydevex.GamingSocialNetwork
{
	public static class SocialNetwork
	{
		private const double COMPLETED_ACHIEVEMENT_PROGRESS = 100.0;

		private static Dictionary<Achievements, string> sAchievementIds;

		public static void Initialize()
		{
			sAchievementIds = new Dictionary<Achievements, string>();

			foreach (Achievements achievement in Enum.GetValues(typeof(Achievements)))
			{
				// Looks the field up by the value's name, because attributes sit on the enum's
				// fields.
				var field = typeof(Achievements).GetField(achievement.ToString());
				var attribute = (AchievementIdAttribute)Attribute.GetCustomAttribute(field, typeof(AchievementIdAttribute));
				sAchievementIds[achievement] = attribute.Id;
			}
		}

		public static void Authenticate()
		{
			Social.localUser.Authenticate(success => { });
		}

		public static void ReportAchievement(Achievements achievement)
		{
			Social.ReportProgress(sAchievementIds[achievement], COMPLETED_ACHIEVEMENT_PROGRESS, success => { });
		}

		public static void ShowAchievementsDialog()
		{
			Social.ShowAchievementsUI();
		}
	}
}
