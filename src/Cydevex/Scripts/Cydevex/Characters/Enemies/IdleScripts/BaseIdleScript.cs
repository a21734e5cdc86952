/*
 * Base for enemy idle behaviours. On Awake it caches the enemy and subscribes the subclass hooks
 * to the pause behaviour and to the lifetime controller's activate and sleep events; OnDestroy
 * removes those subscriptions. The RequireComponent attributes ensure the GetComponent lookups
 * find their targets.
 */
using peldador.Utils.Pause;
using UnityEngine;

namespace peldador.Cydevex.Characters.Enemies.IdleScripts
{
	[RequireComponent(typeof(PausableBehaviour))]
	[RequireComponent(typeof(BaseEnemy))]
	[RequireComponent(typeof(BaseObjectLifetimeController))]
	public abstract class BaseIdleScript : MonoBehaviour
	{
		#region Variables

		PausableBehaviour mPausableBehaviour;
		private BaseObjectLifetimeController mLifeTimeController;
        BaseEnemy _mEnemy;

        #endregion
		
		#region Properties

		protected BaseEnemy Enemy
		{
			get
			{
				return _mEnemy;
			}
		}

		#endregion

		#region Main Methods

		protected virtual void Awake()
		{
            _mEnemy = GetComponent<BaseEnemy>();
			mPausableBehaviour = GetComponent<PausableBehaviour>();
			mPausableBehaviour.PauseStateChanged += OnPauseStateChanged;

			mLifeTimeController = GetComponent<BaseObjectLifetimeController>();
			mLifeTimeController.OnActivate += OnActivate;
			mLifeTimeController.OnSleep += OnSleep;
		}

		/// <summary>
		/// Subclasses that override Awake or OnDestroy must call base, or the handlers are never
		/// attached or never removed.
		/// </summary>
		protected virtual void OnDestroy()
		{
			mPausableBehaviour.PauseStateChanged -= OnPauseStateChanged;

			mLifeTimeController.OnActivate -= OnActivate;
			mLifeTimeController.OnSleep -= OnSleep;
		}

		#endregion

		#region Abstract Methods

		protected abstract void OnActivate();

		protected abstract void OnSleep();

		protected abstract void OnPauseStateChanged(PausableBehaviour pausableBehaviour);

		#endregion
	}
}
