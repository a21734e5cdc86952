/*
 * Lists twenty-one achievements, and each one carries an AchievementId attribute holding its
 * identifier string.
 */
using UnityEngine;

namespace peldador.Cydevex.GamingSocialNetwork
{
	/// <summary>
	/// The members keep their default underlying values, so Achievement01 is 0 and Achievement21 is
	/// 20. Inserting a member in the middle shifts the value of every member after it.
	/// </summary>
	public enum Achievements
	{
		[AchievementId ("")]
		Achievement01,
		[AchievementId ("")]
		Achievement02,
		[AchievementId ("")]
		Achievement03,
		[AchievementId ("")]
		Achievement04,
		[AchievementId ("")]
		Achievement05,
		[AchievementId ("")]
		Achievement06,
		[AchievementId ("")]
		Achievement07,
		[AchievementId ("")]
		Achievement08,
		[AchievementId ("")]
		Achievement09,
		[AchievementId ("")]
		Achievement10,
		[AchievementId ("")]
		Achievement11,
		[AchievementId ("")]
		Achievement12,
		[AchievementId ("")]
		Achievement13,
		[AchievementId ("")]
		Achievement14,
		[AchievementId ("")]
		Achievement15,
		[AchievementId ("")]
		Achievement16,
		[AchievementId ("")]
		Achievement17,
		[AchievementId ("")]
		Achievement18,
		[AchievementId ("")]
		Achievement19,
		[AchievementId ("")]
		Achievement20,
		[AchievementId ("")]
		Achievement21
	}
}
