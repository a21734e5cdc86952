/*
 * A layer view that introduces a boss fight. Its datapack carries the boss's type name and how
 * long the intro stays up. From the uppercased name it builds localization keys, writes the
 * localized name and description into text meshes following templates captured in Awake, and sizes
 * a separator to the name. OnDataPackReceived must run before OnStart, which schedules Close after
 * the appearance time. Closed is raised once the removal layer effect has finished.
 */
using UnityEngine;
using peldador.tk2d;
using peldador.Utils;
using peldador.Utils.LayerSystem;
using peldador.Utils.Text;

namespace peldador.Cydevex.Views.LayerSystemViews
{
	public class BossFightIntroView : IInputReceivable
	{
		public delegate void BossFightIntroViewHandler(BossFightIntroView view);

		const string BOSS_NAME_LOCALIZED_KEY_FORMAT = "{0}_NAME";
		const string BOSS_DESCRIPTION_LOCALIZED_KEY_FORMAT = "{0}_DESCRIPTION";
		const float BOSS_NAME_SEPARATOR_X_PADDING = 25;

		[SerializeField] tk2dTextMesh _bossNameTextMesh;
		[SerializeField] tk2dTextMesh _bossDescriptionTextMesh;
		[SerializeField] tk2dSlicedSprite _separator;

		peldador.tk2d.Tk2dTextMeshContainer mBossNameTextMeshContainer;
		peldador.tk2d.Tk2dTextMeshContainer mBossDescriptionTextMeshContainer;
		TextMeshFormatTemplate mBossNameTextMeshTemplate;
		TextMeshFormatTemplate mBossDescriptionTextMeshTemplate;
		BossFightIntroViewDatapack mDatapack;

		void Awake()
		{
			mBossNameTextMeshContainer = new peldador.tk2d.Tk2dTextMeshContainer(_bossNameTextMesh);
			mBossDescriptionTextMeshContainer = new peldador.tk2d.Tk2dTextMeshContainer(_bossDescriptionTextMesh);
			// Templates are taken from the text meshes as authored, before any localized text is
			// written into them.
			mBossNameTextMeshTemplate = TextMeshFormatter.GetTemplate(mBossNameTextMeshContainer);
			mBossDescriptionTextMeshTemplate = TextMeshFormatter.GetTemplate(mBossDescriptionTextMeshContainer);
		}

		#region Events
		public event BossFightIntroViewHandler Closed;
		#endregion

		void Close()
		{
			LayerManager.Instance.RemoveLayer(gameObject, false, true);
		}

		public override void OnLayerEffectFinished(bool removing)
		{
			// Closed is raised only when the effect finished was a removal, not when the view
			// appears.
			if (removing)
			{
				if (Closed != null)
				{
					Closed(this);
				}
			}
		}

		public override void OnDataPackReceived(object dataPack)
		{
			mDatapack = (BossFightIntroViewDatapack)dataPack;
			var upperBossName = mDatapack.BossName.ToUpperInvariant();
			// For example, a boss class named Kraken produces the keys KRAKEN_NAME and
			// KRAKEN_DESCRIPTION.
			var localizedBossNameKey = string.Format(BOSS_NAME_LOCALIZED_KEY_FORMAT, upperBossName);
			var localizedBossDescriptionKey = string.Format(BOSS_DESCRIPTION_LOCALIZED_KEY_FORMAT, upperBossName);

			var localizedBossName = LocalizationManager.GetText("BOSSES", localizedBossNameKey);
			var localizedBossDescription = LocalizationManager.GetText("BOSSES", localizedBossDescriptionKey);

			TextMeshFormatter.FormatTextMeshFollowingTemplate(mBossNameTextMeshContainer, localizedBossName, mBossNameTextMeshTemplate);
			TextMeshFormatter.FormatTextMeshFollowingTemplate(mBossDescriptionTextMeshContainer, localizedBossDescription, mBossDescriptionTextMeshTemplate);

            // Measured after formatting, so the separator fits the localized name.
            var bossNameTextMeshSize = _bossNameTextMesh.gameObject.GetSize();

			// expensive :(
			_separator.SetWorldDimensionWidth(bossNameTextMeshSize.x + BOSS_NAME_SEPARATOR_X_PADDING * 2);
		}

		public override void OnStart()
		{
            // Reads mDatapack, which is only set by OnDataPackReceived.
            GameTimeScheduler.Schedule(GameTimeScheduler.ScheduleType.Normal, Close, 1, mDatapack.AppearanceTime);
		}
	}

	#region DataPack
	public class BossFightIntroViewDatapack
	{
		string _mBossName;
		float _mAppearanceTime;

		public string BossName
		{
			get { return _mBossName; }
		}
		public float AppearanceTime
		{
			get { return _mAppearanceTime; }
		}

		/// <summary>
		/// The constructor is private, so instances come only from Create.
		/// </summary>
		BossFightIntroViewDatapack(string bossName, float appearanceTime)
		{
			_mBossName = bossName;
			_mAppearanceTime = appearanceTime;
		}

		public static BossFightIntroViewDatapack Create(peldador.Cydevex.Characters.Bosses.BaseBoss boss, float appearanceTime)
		{
			// Uses the runtime type, so a boss subclass supplies its own class name.
			var bossName = boss.GetType().Name;
			return new BossFightIntroViewDatapack(bossName, appearanceTime);
		}
	}
	#endregion
}
