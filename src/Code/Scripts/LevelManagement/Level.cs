/*
 * Runs one level scene. Awake resolves the level's identity from the active scene name, records it
 * as last played, spawns the main character and subscribes to every Totem found. It also loads the
 * intro view hidden. Start places the character at the area's spawn point, picks the music and
 * shows the intro as a layer. When the last totem is destroyed, the level is marked beaten and the
 * next one unlocked. When a destroy animation ends after that, the end celebration is scheduled,
 * followed by a white fade or a direct scene load. Virtual hooks let subclasses change the next
 * level, the next scene and its parameters.
 */
using peldador.Cydevex.AreaManagement;
using peldador.Cydevex.CameraManagement;
using peldador.Cydevex.Characters;
using peldador.Cydevex.Characters.Bosses;
using peldador.Cydevex.Controllers;
using peldador.Cydevex.GamingSocialNetwork;
using peldador.Cydevex.Inventory;
using peldador.Cydevex.Objects;
using peldador.Cydevex.Views;
using peldador.Utils;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using LayerSystemViews = peldador.Cydevex.Views.LayerSystemViews;

namespace peldador.Cydevex.LevelManagement
{
    public class Level : MonoBehaviour
    {
        
        /// <summary>
        /// Resources path of the main character prefab that Awake instantiates.
        /// </summary>
        private const string PREFAB_PATH = "Prefabs/MainCharacter";
        private LevelIdentification _mLevelIdentification;
        private MainCharacter mMainCharacter;
        private SchedulePayload mCommemorationEndSchedulePayload;
        /// <summary>
        /// Set when the last totem is destroyed, then read when a totem's destroy animation ends,
        /// to decide whether the white fade plays.
        /// </summary>
        private bool mHasBeatenThisLevel;
        /// <summary>
        /// Becomes true on any damage after Awake, and decides whether the level is registered as
        /// finished unharmed.
        /// </summary>
        private bool mCharacterTookDamage;
        private LayerSystemViews.LevelIntroView mLevelIntroView;
        private RewiredController mRewiredController;
        private int _mNumberOfDestroyedTotems;
        /// <summary>
        /// Counted once in Awake, so totems created later are neither counted nor subscribed.
        /// </summary>
        private int _mNumberOfTotems;

        /// <summary>
        /// Raised with the destroyed count and the total after each totem is destroyed, for example
        /// (2, 3).
        /// </summary>
        public event Level.TotemDestroyedHandler TotemDestroyed;

        public int NumberOfDestroyedTotems
        {
            get
            {
                return this._mNumberOfDestroyedTotems;
            }
        }

        public int NumberOfTotems
        {
            get
            {
                return this._mNumberOfTotems;
            }
        }

        protected LevelIdentification LevelIdentification
        {
            get
            {
                return _mLevelIdentification;
            }
        }

        protected virtual void Awake()
        {
            // Runs first because the save call below and every later step read
            // LevelIdentification.
            _mLevelIdentification = LevelNameManager.GetLevelIdentificationFromSceneName(SceneManager.GetActiveScene().name);
            
            SaveManager.SetLastPlayedLevel(this.LevelIdentification);
            this.mMainCharacter = UnityEngine.Object.Instantiate<MainCharacter>(Resources.Load<MainCharacter>(PREFAB_PATH));
            this.mMainCharacter.DamageTook += new Character.CharacterHandler(this.OnDamageTook);
            this.mCharacterTookDamage = false;
            // FindObjectsOfType returns only active objects, so inactive totems are not part of
            // the total.
            Totem[] objectsOfType = UnityEngine.Object.FindObjectsOfType<Totem>();
            foreach (Totem totem in objectsOfType)
            {
                totem.Destroyed += new Totem.TotemHandler(this.OnTotemDestroyed);
                totem.DestroyedAnimationEnded += new Totem.TotemHandler(this.OnTotemDestroyedAnimationEnded);
            }
            this._mNumberOfDestroyedTotems = 0;
            this._mNumberOfTotems = objectsOfType.Length;
            this.mLevelIntroView = ViewLoader.Instance.LoadView(ViewsNames.LevelIntroView).GetComponent<LayerSystemViews.LevelIntroView>();
            this.mLevelIntroView.Closed += new LayerSystemViews.LevelIntroView.LevelIntroViewHandler(this.OnLevelIntroViewClosed);
            this.mLevelIntroView.ClosedAnimationEnded += new LayerSystemViews.LevelIntroView.LevelIntroViewHandler(this.OnLevelIntroViewClosedAnimationEnded);
            // Hidden here and shown in Start, once the character is placed and the music has
            // started.
            this.mLevelIntroView.gameObject.SetActive(false);
            this.mRewiredController = ControllerManager.GetController<RewiredController>();
        }

        private void OnDamageTook(Character character)
        {
            this.mCharacterTookDamage = true;
        }

        private void OnTotemDestroyed(Totem totem)
        {
            // Unsubscribing after the first call stops the same totem from being counted twice.
            totem.Destroyed -= new Totem.TotemHandler(this.OnTotemDestroyed);
            ++this._mNumberOfDestroyedTotems;
            if (this.TotemDestroyed != null)
                this.TotemDestroyed(this._mNumberOfDestroyedTotems, this._mNumberOfTotems);
            // With 3 totems, the first two destructions only raise the event. The third makes the
            // count equal the total, so controls are hidden, the level is beaten and the next
            // level is unlocked.
            if (this._mNumberOfDestroyedTotems != this._mNumberOfTotems)
                return;
            OnScreenController.Hide();
            this.mHasBeatenThisLevel = this.TryBeatLevel();
            this.TryUnlockNextLevel();
        }

        private void OnTotemDestroyedAnimationEnded(Totem totem)
        {
            // A destroy animation that ends before every totem is destroyed does nothing.
            if (this._mNumberOfDestroyedTotems != this._mNumberOfTotems)
                return;
            // The white fade is requested, so it plays only when mHasBeatenThisLevel is true.
            this.CommemorateLevelEnd(this.mHasBeatenThisLevel, true);
        }

        /// <summary>
        /// The fade ends in the white loading transition.
        /// </summary>
        private void OnFadeEnded()
        {
            this.GoToNextScene(true);
        }

        /// <summary>
        /// Stops a pending end-of-level callback, so it cannot load a scene after this level is
        /// gone.
        /// </summary>
        private void OnDestroy()
        {
            OnScreenController.Remove();
            if (this.mCommemorationEndSchedulePayload == null)
                return;
            this.mCommemorationEndSchedulePayload.Stop();
        }

        protected virtual void Start()
        {
            AreaManager objectOfType = UnityEngine.Object.FindObjectOfType<AreaManager>();
            objectOfType.InitializeInCurrentSpawnPoint();
            Area currentArea = objectOfType.CurrentArea;
            Vector3 position = currentArea.GetCurrentSpawnPoint().NormalizePosition(currentArea);
            this.mMainCharacter.transform.position = position;
            // A level with no totems plays ambient sound instead of the level's background music.
            if (this._mNumberOfTotems != 0)
                SoundManager.PlayLevelBGM(this.LevelIdentification.LevelId);
            else
                SoundManager.PlayAmbient();

            // Only campaign 1, level 1, without a checkpoint, starts with the attack and cast
            // buttons off and the movement tutorial on.
            if (this.LevelIdentification != null && this.LevelIdentification.LevelId == 1 && this.LevelIdentification.CampaignId == 1)
            {
                if (!LoadingManager.Checkpoint.HasValue)
                {
                    Debug.Log(LoadingManager.Checkpoint);
                    OnScreenController.SetAttackButtonActivation(false, false);
                    OnScreenController.SetCastButtonActivation(false, false);
                    OnScreenController.SetMovementTutorialActivation(true);
                }
            }

            this.mLevelIntroView.gameObject.SetActive(true);
            // Puts the intro view on the layer stack and passes the level identity with it.
            peldador.Utils.LayerSystem.LayerManager.Instance.AddLayerOnTop(this.mLevelIntroView.gameObject, true, this.LevelIdentification);
        }

        /// <summary>
        /// Defaults to the next level in the same campaign, for example (2, 3) gives (2, 4).
        /// </summary>
        protected virtual LevelIdentification GetNextLevelToUnlock()
        {
            return new LevelIdentification(this.LevelIdentification.CampaignId, this.LevelIdentification.LevelId + 1);
        }

        /// <summary>
        /// On-screen controls are created only when the intro view closes.
        /// </summary>
        protected virtual void OnLevelIntroViewClosed(LayerSystemViews.LevelIntroView levelIntroView)
        {
            OnScreenController.Create();
        }

        protected virtual string GetNextScene()
        {
            return LevelNameManager.GetLevelSelectSceneName(this.LevelIdentification);
        }

        protected virtual object GetNextSceneParameters()
        {
            return null;
        }

        private void OnLevelIntroViewClosedAnimationEnded(LayerSystemViews.LevelIntroView levelIntroView)
        {
            this.mLevelIntroView = null;
        }

        /// <summary>
        /// Registers an unharmed finish only if no damage was taken since Awake. It returns
        /// LevelUnlockManager.BeatLevel's result, which decides whether the white fade is shown.
        /// </summary>
        protected bool TryBeatLevel()
        {
            if (!this.mCharacterTookDamage)
                UnharmedLevelFinishAccounter.TryRegisterLevel(this.LevelIdentification);
            return LevelUnlockManager.BeatLevel(this._mLevelIdentification);
        }

        /// <summary>
        /// An override that returns null means no level is unlocked.
        /// </summary>
        protected void TryUnlockNextLevel()
        {

            LevelIdentification nextLevelToUnlock = this.GetNextLevelToUnlock();
            if (nextLevelToUnlock == null)
            {
                return;
            }
			LevelUnlockManager.UnlockLevel(nextLevelToUnlock);
        }
        
        /// <summary>
        /// Commemorates the end of the level by tell the animation/behaviour 
        /// that reaction time is about to end. Also may fade to white layer 
        /// if deserve and always wait the animation time to call next scene.
        /// </summary>
        /// <param name="hasBeatenThisLevelNow">
        /// Flag that decides if the white fade view must be shown.
        /// If so, the next scene will be called by the event handler of the
        /// fade layer view animation call.
        /// Otherwise, no fade will be shown.
        /// </param>
        protected void CommemorateLevelEnd(bool hasBeatenThisLevelNow, bool showWhiteFade)
        {
            // The scheduled payload is kept, so OnDestroy can stop it if the level is destroyed
            // first.
            MainCharacter.Instance.CommemorateLevelEnd();
            mCommemorationEndSchedulePayload 
			= GameTimeScheduler.Schedule(
				GameTimeScheduler.ScheduleType.Normal,
				() => 
				{
					// The white fade needs both flags. Otherwise the next scene loads directly,
					// without white loading.
					if (hasBeatenThisLevelNow && showWhiteFade)
					{
						ShowWhiteFade();
					}
					else
					{
						GoToNextScene(false);
					}
				},
				1u,
				MainCharacter.Instance.Configuration.LevelFinishedAnimationTime);			
        }

		protected void ShowWhiteFade()
        {
			var whiteFadeView = WhiteFadeView.CreateAndShow(WhiteFadeView.Mode.FadeIn);
			// The end of the fade leads to OnFadeEnded, which loads the next scene with white
			// loading.
			whiteFadeView.FadeEnded += OnFadeEnded;
        }
        
        /// <summary>
        /// Goes to next scene. May be with white loading or not, the
        /// parameters returned by GetNextSceneParameters will be set.
        /// </summary>
        /// <param name="withWhiteLoading">
        /// If set to <c>true</c> with white loading, otherwise without.
        /// </param>
        protected void GoToNextScene(bool withWhiteLoading)
        {
            string levelSelectSceneName = this.GetNextScene();

            // Get next scene parameters
            object parameters = this.GetNextSceneParameters();
            
            // Both branches pass the same scene name and parameters. Only the transition differs.
            if (withWhiteLoading)
            {
                LoadingManager.LoadAnotherSceneWithAlias("WhiteLoadingView", levelSelectSceneName, null, parameters);
            }
            else
            {
                LoadingManager.LoadAnotherScene(levelSelectSceneName, (Action)null, parameters);

            }
        }

        public delegate void TotemDestroyedHandler(int numberOfDestroyedTotems, int numberOfTotems);
    }
}
