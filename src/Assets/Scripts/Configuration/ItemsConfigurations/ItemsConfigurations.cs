/*
 * Builds two fixed lookup tables that map each listed main character skin and each listed hook
 * skin to a StatConfiguration. Each StatConfiguration wraps a lambda that sets fields on the stat
 * changer it is handed. The static constructor fills both tables once, before either
 * GetStatConfiguration overload can read them. The two overloads then index the table that matches
 * the enum type they are given.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using peldador.Cydevex.Configurations;

namespace peldador.Cydevex
{
	public static class ItemsConfigurations
	{
		#region Static initialization

		static ItemsConfigurations()
		{
			Dictionary<MainCharacterSkins, StatConfiguration> mainCharacterSkinsConfigurations =
				new Dictionary<MainCharacterSkins, StatConfiguration> ();

			// The Default entries wrap empty lambdas, so choosing either Default skin leaves every
			// stat as it is.
			mainCharacterSkinsConfigurations.Add (MainCharacterSkins.Default, 
				new StatConfiguration((statChanger) => {}));

			mainCharacterSkinsConfigurations.Add (MainCharacterSkins.Armor,
				new StatConfiguration((statChanger) =>
				{
					statChanger.MainCharLifeIncrement = 1;
				})
			);

			mainCharacterSkinsConfigurations.Add (MainCharacterSkins.Disguise,
				new StatConfiguration((statChanger) =>
				{
					statChanger.EnemyRangeMultiplier = 0.75f;
				})
			);

			mainCharacterSkinsConfigurations.Add (MainCharacterSkins.Speed,
				new StatConfiguration((statChanger) =>
				{
					statChanger.MainCharVelocityMultiplier = 1.2f;
				})
			);

			// The static field is assigned only after all four entries are added, so a lookup
			// never sees a half-built table.
			sMainCharacterSkinsConfigurations = mainCharacterSkinsConfigurations;


			Dictionary<HookSkins, StatConfiguration> hookSkinsConfigurations = new Dictionary<HookSkins, StatConfiguration> ();

			hookSkinsConfigurations.Add (HookSkins.Default,
				new StatConfiguration((statChanger) =>
					{
					})
			);

			hookSkinsConfigurations.Add (HookSkins.Area,
				new StatConfiguration((statChanger) =>
					{
						statChanger.HookColliderSizeMultiplier = new Vector2(1.8f, 2.1f);
					})
			);

			hookSkinsConfigurations.Add (HookSkins.Range,
				new StatConfiguration((statChanger) =>
					{
						statChanger.HookDistanceMultiplier = 1.25f;
					})
			);

			hookSkinsConfigurations.Add (HookSkins.Speed,
				new StatConfiguration((statChanger) =>
					{
						statChanger.HookTravelTimeMultiplier = 0.75f;
					})
			);

			sHookSkinsConfigurations = hookSkinsConfigurations;
		}

		#endregion


		#region Static fields

		private static Dictionary<MainCharacterSkins, StatConfiguration> sMainCharacterSkinsConfigurations;

		private static Dictionary<HookSkins, StatConfiguration> sHookSkinsConfigurations;

		#endregion


		#region Static methods

		/// <summary>
		/// The dictionary indexer throws KeyNotFoundException for any skin value that the static
		/// constructor did not add.
		/// </summary>
		public static StatConfiguration GetStatConfiguration(MainCharacterSkins mainCharacterSkin)
		{
			return sMainCharacterSkinsConfigurations [mainCharacterSkin];
		}

		public static StatConfiguration GetStatConfiguration(HookSkins hookSkin)
		{
			return sHookSkinsConfigurations [hookSkin];
		}

		#endregion
	}
}
