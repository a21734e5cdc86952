/*
 * Carries the id string that SocialNetwork.Initialize reads from each Achievements field.
 */
using System;

namespace peldador.Cydevex.GamingSocialNetwork
{
	[AttributeUsage(AttributeTargets.Field)]
	public class AchievementIdAttribute : Attribute
	{
		public string Id { get; private set; }

		public AchievementIdAttribute(string id)
		{
			Id = id;
		}
	}
}
