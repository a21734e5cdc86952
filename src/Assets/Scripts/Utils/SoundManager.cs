/*
 * Plays every game sound through FMOD Studio from one static class: callers use named Play and
 * Stop methods, which either fire one-shots or drive long-lived event instances. Most one-shots
 * and music are found by looking up an event path in a path-to-GUID table built at startup. The
 * first touch of the class runs Initialize, which fills that table, requests the master bank,
 * subscribes both pause managers to one handler and sets the SFX and BGM bus faders from saved
 * volumes. Loading a bank also creates the looping instances registered for it, so a bank's
 * looping sounds work only after LoadBank has been called for that bank. On pause and resume,
 * tracked boss one-shots, looping instances and per-object trap and platform instances change
 * state together.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using FMOD.Studio;
using FMODUnity;
using peldador.Utils;
using peldador.Utils.Pause;
using UnityEngine;
using Rewired;
using System.Timers;
using peldador.Cydevex.Cinematic;

namespace peldador.Cydevex
{
	public static class SoundManager
	{
		/// <summary>
		/// Each value's Description is the bank name passed to RuntimeManager.LoadBank, read back
		/// through GetEnumDescription; for example Chapter2 becomes "Chapter2 Bank". A new value
		/// also needs an entry in mBankAndLoopingSoundsDictionary, because LoadBank indexes that
		/// dictionary with the id and throws KeyNotFoundException when the key is missing.
		/// </summary>
		public enum eBankIDs
		{
			[Description(SoundManager.MASTER_BANK_STRING)]
			Master,

			[Description(SoundManager.LEVEL_SELECT_BANK_STRING)]
			LevelSelect,

			[Description(SoundManager.SHARED_BANK_STRING)]
			SharedGameplay,

			[Description(SoundManager.CHAPTER_1_BANK_STRING)]
			Chapter1,

			[Description(SoundManager.CHAPTER_2_BANK_STRING)]
			Chapter2,

			[Description(SoundManager.CHAPTER_3_BANK_STRING)]
			Chapter3
		}

		/// <summary>
		/// Ties each bank to the looping sounds whose instances are created when that bank is
		/// loaded. Master has an empty list, so loading it creates no instances. If one looping ID
		/// were listed under two banks, it would get two tuples, and GetEventInstance would return
		/// whichever it meets first in dictionary enumeration order.
		/// </summary>
		private static Dictionary<eBankIDs, List<LoopingSoundIDAndEventInstanceTuple>> mBankAndLoopingSoundsDictionary = new Dictionary<eBankIDs, List<LoopingSoundIDAndEventInstanceTuple>>()
		{
			{
				eBankIDs.Master,
				new List<LoopingSoundIDAndEventInstanceTuple>()
			},
			{
				eBankIDs.LevelSelect,
				new List<LoopingSoundIDAndEventInstanceTuple>()
				{
					new LoopingSoundIDAndEventInstanceTuple(eLoopingSoundsIDs.WhaleLoop)
				}
			},
			{
				eBankIDs.SharedGameplay,
				new List<LoopingSoundIDAndEventInstanceTuple>()
				{
					new LoopingSoundIDAndEventInstanceTuple(eLoopingSoundsIDs.HookLoop),
					new LoopingSoundIDAndEventInstanceTuple(eLoopingSoundsIDs.SwitchLoop),
					new LoopingSoundIDAndEventInstanceTuple(eLoopingSoundsIDs.PetLoop)
				}
			},
			{
				eBankIDs.Chapter1,
				new List<LoopingSoundIDAndEventInstanceTuple>()
				{
					new LoopingSoundIDAndEventInstanceTuple(eLoopingSoundsIDs.BlwBossRun),
					new LoopingSoundIDAndEventInstanceTuple(eLoopingSoundsIDs.BlwBossLoop),
					new LoopingSoundIDAndEventInstanceTuple(eLoopingSoundsIDs.BlwBossIdle),
					new LoopingSoundIDAndEventInstanceTuple(eLoopingSoundsIDs.StatueMove)
				}
			},
			{
				eBankIDs.Chapter2,
				new List<LoopingSoundIDAndEventInstanceTuple>()
				{
					new LoopingSoundIDAndEventInstanceTuple(eLoopingSoundsIDs.ShmBossMove),
					new LoopingSoundIDAndEventInstanceTuple(eLoopingSoundsIDs.ShmBossLoop),
				}
			},
			{
				eBankIDs.Chapter3,
				new List<LoopingSoundIDAndEventInstanceTuple>()
				{
					new LoopingSoundIDAndEventInstanceTuple(eLoopingSoundsIDs.SkyWingFlap),
				}
			}
		};

		/// <summary>
		/// Pairs a looping-sound ID with its event instance. The instance stays unset, which the
		/// callers test as null, until InstanciateEvent runs during LoadBank for the owning bank.
		/// </summary>
		private class LoopingSoundIDAndEventInstanceTuple
		{
			public LoopingSoundIDAndEventInstanceTuple(eLoopingSoundsIDs id)
			{
				ID = id;
			}

			public eLoopingSoundsIDs ID { get; private set; }

			public EventInstance EventInstance { get; private set; }

			public void InstanciateEvent()
			{
				// Goes from ID to event path through the enum Description, then from path to GUID
				// through mEventGUIDList; for example HookLoop gives "event:/CHAR/CHR_HOOK_LOOP"
				// and that path's GUID. A path missing from the table throws KeyNotFoundException.
				// LoadBank's guard means this runs at most once per bank.
				EventInstance = RuntimeManager.CreateInstance(mEventGUIDList[SoundManager.GetEnumDescription(ID)]);
			}
		}

		/// <summary>
		/// The getter reads the saved setting rather than the bus, so it reports the stored value
		/// even if the bus fader was changed some other way.
		/// </summary>
		public static float SoundEffectVolume
		{
			get
			{
				return SaveManager.GetSoundEffectVolume();
			}
			set
			{
				// The setter saves first, then applies the value to the SFX bus fader, then plays
				// the hook-connect one-shot, so every assignment makes that sound at the new
				// level. The value is not clamped here.
				SaveManager.SetSoundEffectVolume(value);
				mSFXBus.setFaderLevel(value);
				PlayHookConnect();
			}
		}

		public static float MusicVolume
		{
			get
			{
				return SaveManager.GetMusicVolume();
			}
			set
			{
				// Same save-then-apply order as SoundEffectVolume, but on the BGM bus and with no
				// sample sound.
				SaveManager.SetMusicVolume(value);
				mBGMBus.setFaderLevel(value);
			}
		}

		/// <summary>
		/// Bank names as FMOD knows them. They are consts so that the eBankIDs Description
		/// attributes, which need compile-time constants, can refer to them.
		/// </summary>
		private const string MASTER_BANK_STRING = "Master Bank";
		private const string LEVEL_SELECT_BANK_STRING = "LevelSelect Bank";
		private const string SHARED_BANK_STRING = "SharedGame Bank";
		private const string CHAPTER_1_BANK_STRING = "Chapter1 Bank";
		private const string CHAPTER_2_BANK_STRING = "Chapter2 Bank";
		private const string CHAPTER_3_BANK_STRING = "Chapter3 Bank";

		/// <summary>
		/// Each Description is the FMOD event path of a looping sound and must be a key in
		/// mEventGUIDList. PauseLoops and UnpauseLoops walk these values by casting the integers
		/// from zero up to the member count, which works only while members keep implicit,
		/// contiguous values starting at zero. Some names differ from their paths: WhaleLoop uses
		/// the map move-start event and PetLoop uses the pet arrive event.
		/// </summary>
		private enum eLoopingSoundsIDs
		{
			[Description("event:/CHAR/CHR_HOOK_LOOP")]
			HookLoop,

			[Description("event:/PUZZLE/PZ_TIMED_SWITCH_LOOP")]
			SwitchLoop,

			[Description("event:/INTERFACE/MAP_LEVEL_MOVE_ANIMATION_START")]
			WhaleLoop,

			[Description("event:/BLOWFISHBOSS/BS_BLW_ATK_03_RUN")]
			BlwBossRun,

			[Description("event:/BLOWFISHBOSS/BS_BLW_SFXLOOP")]
			BlwBossLoop,

			[Description("event:/BLOWFISHBOSS/BS_BLW_IDLE")]
			BlwBossIdle,

			[Description("event:/SHAMANBOSS/BS_SHM_MOVE_LOOP")]
			ShmBossMove,

			[Description("event:/SHAMANBOSS/BS_SHM_SFXLOOP")]
			ShmBossLoop,

			[Description("event:/ELEMENT/EL_STATUE_SLIDE")]
			StatueMove,

			[Description("event:/CYDEVEXBOSS/BS_SKY_WING_FLAP")]
			SkyWingFlap,

			[Description("event:/PET/PET_POI_ARRIVE")]
			PetLoop
		}

		/// <summary>
		/// A bank sits in mLoadingBanks from LoadBank until CheckBanksLoadState sees its samples as
		/// LOADED, then it moves to mLoadedBanks. LoadBank checks both dictionaries, so each bank
		/// is requested once.
		/// </summary>
		private static Dictionary<eBankIDs, Bank> mLoadingBanks = new Dictionary<eBankIDs, Bank>();
		private static Dictionary<eBankIDs, Bank> mLoadedBanks = new Dictionary<eBankIDs, Bank>();

		/// <summary>
		/// Set at the very start of Initialize, before any other work, so a call that arrives while
		/// initialization is still running returns at once, and an exception partway through still
		/// leaves the flag set.
		/// </summary>
		static bool mInitialized;

		/// <summary>
		/// Cached by ConfigBuses and used by the volume setters. Any access to the class runs the
		/// static constructor, and so Initialize, first, so the setters see these buses already
		/// set.
		/// </summary>
		static Bus mSFXBus;
		static Bus mBGMBus;

		/// <summary>
		/// One-shots started by PlayPausableOneShot, kept so the pause handler can reach them after
		/// they have been released. The list is pruned only when a pause begins.
		/// </summary>
		static List<EventInstance> mPausableEvents = new List<EventInstance>();

		/// <summary>
		/// Current ambience and music instances, replaced by the BGM methods and ended through
		/// StopEventInstance.
		/// </summary>
		static EventInstance mAmbientEventInstance;
		static EventInstance mBGMEventInstance;
		/// <summary>
		/// Shared by every intro and outro voice-over take. It starts as null, so each sequence
		/// must begin with Take01 or Take01Ending.
		/// </summary>
		static EventInstance mVoiceOverEventInstance = null;
		/// <summary>
		/// Handle to the pet loop's "dist" parameter, filled by PlayPetLoop and reused by
		/// UpdatePetLoopDistance.
		/// </summary>
		static ParameterInstance mPetLoopParam;

		/// <summary>
		/// Maps FMOD path strings to GUIDs. Keys carry event:/, bus:/, snapshot:/ or bank:/
		/// prefixes. The table is filled by LoadGuids and read by PlayOneShot, the BGM methods and
		/// looping-instance creation.
		/// </summary>
		static Dictionary<string, Guid> mEventGUIDList = new Dictionary<string, Guid>();

		/// <summary>
		/// Per-object instances keyed by an int id that the caller supplies, one instance per id.
		/// Each is created on its first Play call and kept until StopAllLoopingSounds empties these
		/// dictionaries.
		/// </summary>
		static Dictionary<int, EventInstance> mMovingPlatformsEvents = new Dictionary<int, EventInstance>();
		static Dictionary<int, EventInstance> mRotatoryTrapEvents = new Dictionary<int, EventInstance>();
		static Dictionary<int, EventInstance> mSpikedBlockEventDictionary = new Dictionary<int, EventInstance>();

		/// <summary>
		/// Runs once, before the first access to any static member. C# has already run the static
		/// field initializers above, so the dictionaries that Initialize fills exist by then.
		/// </summary>
		static SoundManager()
		{
			Initialize();
		}

		/// <summary>
		/// Calling this from outside first triggers the static constructor, which already runs the
		/// body, so an explicit call does nothing more than force that setup to happen at a chosen
		/// moment. LoadGuids must come before any LoadBank call for a bank with looping sounds,
		/// because those instances are built from the GUID table.
		/// </summary>
		public static void Initialize()
		{
			if (!mInitialized)
			{
				mInitialized = true;

				//Workaround to guarantee the Runtime manager is properly set
				FMODUnity.RuntimeManager rm = FMODUnity.RuntimeManager.Instance;

				//a dummy operation to make sure that rm is used and not optimized out
				rm.ToString();

				//cache reference to FMOD Studio GUIDs
				LoadGuids();

				//load the master banks
				LoadBank(eBankIDs.Master);

				// So that the sound manager will know when the game is paused/resumed
				PhysicsPauseManager.Instance.PauseStateChanged += HandlePauseStateChanged;
				// Both managers feed the same handler, and no count of pause requests is kept, so
				// whichever event arrives last decides whether sounds are paused.
				TimeScalePauseManager.Instance.PauseStateChanged += HandlePauseStateChanged;

				//Check the bank loading state every 500 milliseconds
				GameTimeScheduler.Schedule(GameTimeScheduler.ScheduleType.TimeScaleIndependent, CheckBanksLoadState, 0.5f);

				// Runs after the master bank load has been requested, since the SFX and BGM buses
				// are looked up by path here.
				ConfigBuses();
			}
		}

		private static void CheckBankAndLoopingSoundsDictionaryCompleteness()
		{
			foreach (eLoopingSoundsIDs loopingSoundID in System.Enum.GetValues(typeof(eLoopingSoundsIDs)))
			{
				bool found = false;

				mBankAndLoopingSoundsDictionary.ForEach(kvp => 
				{
					kvp.Value.ForEach(tuple =>
					{
						if(tuple.ID == loopingSoundID)
						{
							found = true;
						}
					});
				});
			}
		}

		/// <summary>
		/// Requests the bank with sample loading on, caches the Bank handle that FMODUnity stores
		/// under the same name, queues it in mLoadingBanks and creates its looping instances right
		/// away. Repeat calls for a bank that is already queued or loaded do nothing.
		/// IsThereAnyLoadingPending reports whether queued banks are still waiting for their
		/// samples.
		/// </summary>
		public static void LoadBank(eBankIDs bankID)
		{
			if (!mLoadingBanks.ContainsKey(bankID) && !mLoadedBanks.ContainsKey(bankID))
			{
				// For example, eBankIDs.SharedGameplay resolves to "SharedGame Bank". The same
				// string is the key read from RuntimeManager.Instance.loadedBanks just below.
				string bankName = GetEnumDescription(bankID);

				//loads the bank
				RuntimeManager.LoadBank(bankName, true);

				//gets a reference to it in the cache
				Bank loadingBank = RuntimeManager.Instance.loadedBanks[bankName].Bank;

				var result = LOADING_STATE.UNLOADED;
				loadingBank.getSampleLoadingState(out result);

				// Indexer assignment is used here; the guard above already ensures the key is
				// absent.
				mLoadingBanks[bankID] = loadingBank;

				// Builds the instances from mEventGUIDList, so LoadGuids must have run.
				InstantiateBankLoopingSounds(bankID);
			}
		}

		/// <summary>
		/// Walks every eBankIDs value in declaration order. Master has already been loaded by
		/// Initialize, so LoadBank's guard skips it.
		/// </summary>
		public static void LoadAllBanks()
		{
			foreach (eBankIDs bankID in System.Enum.GetValues(typeof(eBankIDs)))
			{
				LoadBank(bankID);
			}
		}

		/// <summary>
		/// Throws KeyNotFoundException for a bank with no entry in mBankAndLoopingSoundsDictionary;
		/// every current eBankIDs value has one.
		/// </summary>
		private static void InstantiateBankLoopingSounds(eBankIDs bankID)
		{
			mBankAndLoopingSoundsDictionary[bankID].ForEach(tuple => tuple.InstanciateEvent());
		}

		private static void ConfigBuses()
		{
			// The buses are found by path and start at the saved levels. After that, the volume
			// setters are the only code here that changes them.
			mSFXBus = RuntimeManager.GetBus("bus:/SFX");
			mSFXBus.setFaderLevel(SaveManager.GetSoundEffectVolume());

			mBGMBus = RuntimeManager.GetBus("bus:/BGM");
			mBGMBus.setFaderLevel(SaveManager.GetMusicVolume());
		}

		/// <summary>
		/// Polls each queued bank's sample loading state. Banks reported as LOADED move into
		/// mLoadedBanks; banks in any other state stay queued for a later check.
		/// </summary>
		static void CheckBanksLoadState()
		{
			for (int i = 0; i < mLoadingBanks.Count; ++i)
			{
				var result = LOADING_STATE.UNLOADED;
				mLoadingBanks.ElementAt(i).Value.getSampleLoadingState(out result);

				if (result == LOADING_STATE.LOADED)
				{
					mLoadedBanks.Add(mLoadingBanks.ElementAt(i).Key, mLoadingBanks.ElementAt(i).Value);
					mLoadingBanks.Remove(mLoadingBanks.ElementAt(i).Key);
				}
			}
		}

		/// <summary>
		/// Searches every bank's list in order and returns the first tuple with that ID. The result
		/// is null when the ID is not registered or when its bank has not been loaded, because
		/// InstanciateEvent has not run yet. Callers that use the result without a null check then
		/// throw NullReferenceException.
		/// </summary>
		static EventInstance GetEventInstance(eLoopingSoundsIDs loopingSoundID) 
		{
			for (int i = 0; i < mBankAndLoopingSoundsDictionary.Count; i++)
			{
				for (int j = 0; j < mBankAndLoopingSoundsDictionary.ElementAt(i).Value.Count; j++)
				{
					if (mBankAndLoopingSoundsDictionary.ElementAt(i).Value[j].ID == loopingSoundID)
					{
						return mBankAndLoopingSoundsDictionary.ElementAt(i).Value[j].EventInstance;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Uses reflection: the enum field named after the value carries the attribute. For
		/// example, eLoopingSoundsIDs.HookLoop returns "event:/CHAR/CHR_HOOK_LOOP", and a member
		/// with no DescriptionAttribute returns its own name. For a number that is not a defined
		/// member, ToString gives digits, GetField returns null and the next line throws.
		/// </summary>
		public static string GetEnumDescription(Enum value)
		{
			var fi = value.GetType().GetField(value.ToString());

			var attributes = (DescriptionAttribute[])fi.GetCustomAttributes(typeof(DescriptionAttribute), false);

			if (attributes != null && attributes.Length > 0)
				return attributes[0].Description;
			else
				return value.ToString();
		}

		/// <summary>
		/// Stops every created looping instance at once but keeps it, so it can be started again;
		/// tuples of banks not yet loaded are skipped by the null check. The per-object platform,
		/// rotary-trap and spiked-block instances are instead stopped, released and forgotten, so
		/// the next Play call for an id creates a fresh instance. Music, ambience and voice-over
		/// are not touched.
		/// </summary>
		public static void StopAllLoopingSounds()
		{
			for (int i = 0; i < mBankAndLoopingSoundsDictionary.Count; i++)
			{
				for (int j = 0; j < mBankAndLoopingSoundsDictionary.ElementAt(i).Value.Count; j++)
				{
					EventInstance loopingEvent = mBankAndLoopingSoundsDictionary.ElementAt(i).Value[j].EventInstance;

					if (loopingEvent != null)
					{
						loopingEvent.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
					}
				}
			}

			ClearSpikedBlockDictionary();
			ClearMovingPlatformDictionary();
			ClearRotatoryTrapDictionary();
		}

		/// <summary>
		/// True while any requested bank still has samples loading. The value changes only as
		/// CheckBanksLoadState moves banks out of the queue.
		/// </summary>
		public static bool IsThereAnyLoadingPending()
		{
			return mLoadingBanks.Count > 0;
		}

		/// <summary>
		/// On pause, the per-object instances are handled first, then the one-shot list is pruned
		/// so finished instances are dropped, then the remaining one-shots and the loops are
		/// paused. On resume, the same groups are unpaused without pruning.
		/// </summary>
		private static void HandlePauseStateChanged(bool isPaused)
		{
			SetUnlistedEventsPauseState(isPaused);
			
			if (isPaused == true)
			{
				UpdateAndClearPausableList();

				PauseOneShots();
				PauseLoops();
			}
			else
			{
				UnpauseOneShots();
				UnpauseLoops();
			}
		}

		// We destroy everything in the event dictionary in an assumption that after sound played we wont need it anymore, if not, please create new dictionary for event you want to keep
		private static void EmptyEventDictionary(ref Dictionary<int, EventInstance> dictionary)
		{
			foreach (KeyValuePair<int, EventInstance> kvp in dictionary) 
			{
				// Stopping before release makes the sound end now rather than when it would finish
				// on its own.
				kvp.Value.stop (STOP_MODE.IMMEDIATE);
				
				kvp.Value.release ();
			}

			dictionary.Clear ();
		}

		#region Load GUIDs

		/// <summary>
		/// Fills the path-to-GUID table used by every GUID lookup in this class. Dictionary.Add
		/// throws ArgumentException on a repeated key, so a second call would fail on the first
		/// entry; Initialize makes the only call. A new event needs a line here before PlayOneShot,
		/// the BGM methods or InstanciateEvent can use it, or the lookup throws
		/// KeyNotFoundException.
		/// </summary>
		public static void LoadGuids()
		{
			#region events/AMBIENT/AMB_BEACH
			mEventGUIDList.Add("event:/AMBIENT/AMB_BEACH", new Guid("{674bf18b-d850-4e72-9f2c-f232f0380dd4}"));
			#endregion
			#region events/BGM/BGM_BOSS
			mEventGUIDList.Add("event:/BGM/BGM_BOSS", new Guid("{0b3740b3-cc2a-4311-bbba-1c5c1ede9c5f}"));
			#endregion
			#region events/BGM/BGM_CUTSCENE
			mEventGUIDList.Add("event:/BGM/BGM_CUTSCENE", new Guid("{4aea9d31-c0dc-4992-b094-7e0ee9a91cc0}"));
			#endregion
			#region events/BGM/BGM_EVEN
			mEventGUIDList.Add("event:/BGM/BGM_EVEN", new Guid("{01dc5699-10c4-4716-82be-913ad5cacd02}"));
			#endregion
			#region events/BGM/BGM_MAP
			mEventGUIDList.Add("event:/BGM/BGM_MAP", new Guid("{cdadd89e-7a99-4f6f-ab85-bef170b66210}"));
			#endregion
			#region events/BGM/BGM_ODD
			mEventGUIDList.Add("event:/BGM/BGM_ODD", new Guid("{53ef3a00-82ac-45a6-b4fd-37013ddc4af8}"));
			#endregion
			#region events/BLOWFISHBOSS/BS_BLW_ATK_01
			mEventGUIDList.Add("event:/BLOWFISHBOSS/BS_BLW_ATK_01", new Guid("{029ac146-742f-4788-bf69-2f4908214b8f}"));
			#endregion
			#region events/BLOWFISHBOSS/BS_BLW_ATK_02_CHARGE
			mEventGUIDList.Add("event:/BLOWFISHBOSS/BS_BLW_ATK_02_CHARGE", new Guid("{37d0bf4e-fada-4ea5-85a7-edfe1891cda1}"));
			#endregion
			#region events/BLOWFISHBOSS/BS_BLW_ATK_02_JUMP
			mEventGUIDList.Add("event:/BLOWFISHBOSS/BS_BLW_ATK_02_JUMP", new Guid("{98713bfb-f930-40e8-a634-3d91505f9510}"));
			#endregion
			#region events/BLOWFISHBOSS/BS_BLW_ATK_02_PRE
			mEventGUIDList.Add("event:/BLOWFISHBOSS/BS_BLW_ATK_02_PRE", new Guid("{54e3bda7-a142-446d-b75f-8e8e494b9f06}"));
			#endregion
			#region events/BLOWFISHBOSS/BS_BLW_ATK_02_STRIKE
			mEventGUIDList.Add("event:/BLOWFISHBOSS/BS_BLW_ATK_02_STRIKE", new Guid("{93d408cc-56ad-450d-be76-9a5a4c28d632}"));
			#endregion
			#region events/BLOWFISHBOSS/BS_BLW_ATK_03_CHARGE
			mEventGUIDList.Add("event:/BLOWFISHBOSS/BS_BLW_ATK_03_CHARGE", new Guid("{ca6e150c-a670-499d-a038-e2f8bc81f6dc}"));
			#endregion
			#region events/BLOWFISHBOSS/BS_BLW_ATK_03_END
			mEventGUIDList.Add("event:/BLOWFISHBOSS/BS_BLW_ATK_03_END", new Guid("{db54574a-336c-4079-aabe-041de0abf5eb}"));
			#endregion
			#region events/BLOWFISHBOSS/BS_BLW_ATK_03_RUN
			mEventGUIDList.Add("event:/BLOWFISHBOSS/BS_BLW_ATK_03_RUN", new Guid("{55fa2906-6024-4932-b1dd-941e1dd2f1a8}"));
			#endregion
			#region events/BLOWFISHBOSS/BS_BLW_ATK_05
			mEventGUIDList.Add("event:/BLOWFISHBOSS/BS_BLW_ATK_05", new Guid("{551e5c8b-11b2-4c8c-8ba6-4b0794b3944c}"));
			#endregion
			#region events/BLOWFISHBOSS/BS_BLW_DMG
			mEventGUIDList.Add("event:/BLOWFISHBOSS/BS_BLW_DMG", new Guid("{973fdff0-eb71-4d9c-ba5b-352e3dc01251}"));
			#endregion
			#region events/BLOWFISHBOSS/BS_BLW_DYING
			mEventGUIDList.Add("event:/BLOWFISHBOSS/BS_BLW_DYING", new Guid("{f894e4f1-4483-4791-9364-cddca77cd75f}"));
			#endregion
			#region events/BLOWFISHBOSS/BS_BLW_IDLE
			mEventGUIDList.Add("event:/BLOWFISHBOSS/BS_BLW_IDLE", new Guid("{21517020-ed7d-4323-b491-182655e639ee}"));
			#endregion
			#region events/BLOWFISHBOSS/BS_BLW_IDLE_MOVEMENT
			mEventGUIDList.Add("event:/BLOWFISHBOSS/BS_BLW_IDLE_MOVEMENT", new Guid("{336b6662-3988-443a-9159-34eb02164396}"));
			#endregion
			#region events/BLOWFISHBOSS/BS_BLW_INTRO_01
			mEventGUIDList.Add("event:/BLOWFISHBOSS/BS_BLW_INTRO_01", new Guid("{93cc6d91-3dbe-47c1-8b62-d79cdbbf5939}"));
			#endregion
			#region events/BLOWFISHBOSS/BS_BLW_INTRO_02
			mEventGUIDList.Add("event:/BLOWFISHBOSS/BS_BLW_INTRO_02", new Guid("{7bbfcc84-12dc-453e-9d9d-9b647cb63255}"));
			#endregion
			#region events/BLOWFISHBOSS/BS_BLW_SFXLOOP
			mEventGUIDList.Add("event:/BLOWFISHBOSS/BS_BLW_SFXLOOP", new Guid("{76c6ff4c-019d-4b64-b664-6dd8b710d71d}"));
			#endregion
			#region events/BLOWFISHBOSS/BS_BLW_WALK
			mEventGUIDList.Add("event:/BLOWFISHBOSS/BS_BLW_WALK", new Guid("{7a866ff1-31ed-4c7a-9e7f-7cf8b8128e11}"));
			#endregion
			#region events/CHAR/CHR_ATK_HIT
			mEventGUIDList.Add("event:/CHAR/CHR_ATK_HIT", new Guid("{3901c588-2cbc-4f6f-8123-58d9a3b3d515}"));
			#endregion
			#region events/CHAR/CHR_ATK_SHOUT
			mEventGUIDList.Add("event:/CHAR/CHR_ATK_SHOUT", new Guid("{4243a393-ce09-4a17-9048-0cbec6da7f52}"));
			#endregion
			#region events/CHAR/CHR_ATK_SWING
			mEventGUIDList.Add("event:/CHAR/CHR_ATK_SWING", new Guid("{c68255f3-a90a-4fbb-ac1f-a367d46c5110}"));
			#endregion
			#region events/CHAR/CHR_BUSH_SHAKE
			mEventGUIDList.Add("event:/CHAR/CHR_BUSH_SHAKE", new Guid("{f4947ebe-3151-4fb7-99c5-6538ffa83491}"));
			#endregion
			#region events/CHAR/CHR_DEATH
			mEventGUIDList.Add("event:/CHAR/CHR_DEATH", new Guid("{468f5db5-4832-41df-9466-eb47b6f19781}"));
			#endregion
			#region events/CHAR/CHR_DMG_TAKEN_SHOUT
			mEventGUIDList.Add("event:/CHAR/CHR_DMG_TAKEN_SHOUT", new Guid("{720c4bc5-9cea-48a0-9fa1-dcad609f9fab}"));
			#endregion
			#region events/CHAR/CHR_HIT_COLLISION
			mEventGUIDList.Add("event:/CHAR/CHR_HIT_COLLISION", new Guid("{91e8d3fd-f308-4da1-b8eb-1628f7e34617}"));
			#endregion
			#region events/CHAR/CHR_HOOK_BLOCK
			mEventGUIDList.Add("event:/CHAR/CHR_HOOK_BLOCK", new Guid("{3c1f64f8-bff3-438d-9d08-9bf78bff5fa7}"));
			#endregion
			#region events/CHAR/CHR_HOOK_CAST_ROD
			mEventGUIDList.Add("event:/CHAR/CHR_HOOK_CAST_ROD", new Guid("{654eb614-1833-4904-9b8f-7f5e9ff58c7a}"));
			#endregion
			#region events/CHAR/CHR_HOOK_CAST_SHOUT
			mEventGUIDList.Add("event:/CHAR/CHR_HOOK_CAST_SHOUT", new Guid("{31fb151e-c8ab-4688-8ca1-fb6529d89bdf}"));
			#endregion
			#region events/CHAR/CHR_HOOK_CONNECT
			mEventGUIDList.Add("event:/CHAR/CHR_HOOK_CONNECT", new Guid("{e30a487e-6cb9-4ddd-95f8-9092f966d208}"));
			#endregion
			#region events/CHAR/CHR_HOOK_LOOP
			mEventGUIDList.Add("event:/CHAR/CHR_HOOK_LOOP", new Guid("{dcb72c14-5447-4be8-a338-c2e36ff41e05}"));
			#endregion
			#region events/CHAR/CHR_HOOK_PULL
			mEventGUIDList.Add("event:/CHAR/CHR_HOOK_PULL", new Guid("{1632d16f-5e1d-43f3-b37a-749d6c929066}"));
			#endregion
			#region events/CHAR/CHR_HOOK_PULL_SHOUT
			mEventGUIDList.Add("event:/CHAR/CHR_HOOK_PULL_SHOUT", new Guid("{5afa88cd-c25d-4b33-80f3-e003744066a8}"));
			#endregion
			#region events/CHAR/CHR_LVL_END_CELEBRATION
			mEventGUIDList.Add("event:/CHAR/CHR_LVL_END_CELEBRATION", new Guid("{e6736fe8-ea60-45dc-a19b-edf9f9398329}"));
			#endregion
			#region events/CHAR/CHR_WALKING_DIRT
			mEventGUIDList.Add("event:/CHAR/CHR_WALKING_DIRT", new Guid("{4ddd79fc-e3a0-481d-b14d-20d91057e29a}"));
			#endregion
			#region events/CHAR/CHR_WALKING_GRASS
			mEventGUIDList.Add("event:/CHAR/CHR_WALKING_GRASS", new Guid("{d0770a9f-cc83-4e6e-8b47-164928be1942}"));
			#endregion
			#region events/CHAR/CHR_WALKING_ROCK
			mEventGUIDList.Add("event:/CHAR/CHR_WALKING_ROCK", new Guid("{dc723430-4b77-474c-88ae-91f1297fb953}"));
			#endregion
			#region events/CHAR/CHR_WALKING_SLIME
			mEventGUIDList.Add("event:/CHAR/CHR_WALKING_SLIME", new Guid("{4cbba783-8fca-4b69-a37b-b8518c1f9064}"));
			#endregion
			#region events/CHAR/CHR_WALKING_WOOD
			mEventGUIDList.Add("event:/CHAR/CHR_WALKING_WOOD", new Guid("{ef3d4870-6b28-4ed7-aa63-0146f09dccd2}"));
			#endregion
			#region events/ELEMENT/EL_HEART_COLLECTED
			mEventGUIDList.Add("event:/ELEMENT/EL_HEART_COLLECTED", new Guid("{80c45517-55e5-4ff5-bfea-f197efd34be9}"));
			#endregion
			#region events/ELEMENT/EL_CHEST_DESTROY
			mEventGUIDList.Add("event:/ELEMENT/EL_CHEST_DESTROY", new Guid("{ac64edb4-7269-4326-bea5-7592c43a7dc1}"));
			#endregion
			#region events/ELEMENT/EL_CHEST_HIT
			mEventGUIDList.Add("event:/ELEMENT/EL_CHEST_HIT", new Guid("{dd301ae7-2575-4a27-b6f3-1f0a69f627a3}"));
			#endregion
			#region events/ELEMENT/EL_CHEST_ITEM_GLOWING
			mEventGUIDList.Add("event:/ELEMENT/EL_CHEST_ITEM_GLOWING", new Guid("{72c0e250-315d-4f94-8331-61254336a909}"));
			#endregion
			#region events/ELEMENT/EL_MOVING_PLATFORM_MOVE
			mEventGUIDList.Add("event:/ELEMENT/EL_MOVING_PLATFORM_MOVE", new Guid("{67903c05-352f-4c81-aced-7a275940046d}"));
			#endregion
			#region events/ELEMENT/EL_MOVING_PLATFORM_STOP
			mEventGUIDList.Add("event:/ELEMENT/EL_MOVING_PLATFORM_STOP", new Guid("{2e3bdc25-9185-480b-9dbb-a2f4d09d0f9a}"));
			#endregion
			#region events/ELEMENT/EL_STATUE_SLIDE
			mEventGUIDList.Add("event:/ELEMENT/EL_STATUE_SLIDE", new Guid("{97e9e897-6137-4625-8ec4-53528ff8789b}"));
			#endregion
			#region events/ELEMENT/EL_TOTEM_DESTROY
			mEventGUIDList.Add("event:/ELEMENT/EL_TOTEM_DESTROY", new Guid("{a692bdf4-facb-4f13-8708-aed761b119a4}"));
			#endregion
			#region events/ELEMENT/EL_TOTEM_HIT
			mEventGUIDList.Add("event:/ELEMENT/EL_TOTEM_HIT", new Guid("{fc7e9351-8eb6-460b-a103-7e30ca12edbf}"));
			#endregion
			#region events/ENEMY/EN_AXE_AGGRO_ON
			mEventGUIDList.Add("event:/ENEMY/EN_AXE_AGGRO_ON", new Guid("{1f2765e6-0737-466c-bc11-8a520793394b}"));
			#endregion
			#region events/ENEMY/EN_AXE_ATK_SHOUT
			mEventGUIDList.Add("event:/ENEMY/EN_AXE_ATK_SHOUT", new Guid("{8d4d0b80-16bd-49a0-9ffc-5c7f0903a629}"));
			#endregion
			#region events/ENEMY/EN_AXE_DEATH
			mEventGUIDList.Add("event:/ENEMY/EN_AXE_DEATH", new Guid("{fb56e134-de98-4057-a87e-f6c4d9e6df5e}"));
			#endregion
			#region events/ENEMY/EN_AXE_DMG_TAKEN_SHOUT
			mEventGUIDList.Add("event:/ENEMY/EN_AXE_DMG_TAKEN_SHOUT", new Guid("{76314b47-0d99-4fee-b8b9-15579c556546}"));
			#endregion
			#region events/ENEMY/EN_AXE_SELF_PULL
			mEventGUIDList.Add("event:/ENEMY/EN_AXE_SELF_PULL", new Guid("{42516fec-a117-4e72-a640-fcfd6bf58d2d}"));
			#endregion
			#region events/ENEMY/EN_BLW_AGGRO_ON
			mEventGUIDList.Add("event:/ENEMY/EN_BLW_AGGRO_ON", new Guid("{d5ef90c6-0c4f-4ddc-b089-0442ad65c9c1}"));
			#endregion
			#region events/ENEMY/EN_BLW_ATK_SHOUT
			mEventGUIDList.Add("event:/ENEMY/EN_BLW_ATK_SHOUT", new Guid("{08f00cdf-7a0f-446b-99c0-d1c237daa415}"));
			#endregion
			#region events/ENEMY/EN_BLW_DEATH
			mEventGUIDList.Add("event:/ENEMY/EN_BLW_DEATH", new Guid("{38edf725-aaef-46a9-a77e-e76977f53dca}"));
			#endregion
			#region events/ENEMY/EN_BLW_DEFLATE
			mEventGUIDList.Add("event:/ENEMY/EN_BLW_DEFLATE", new Guid("{5e82d966-4b71-49a4-aa82-959228aaabef}"));
			#endregion
			#region events/ENEMY/EN_BLW_DEFLECT
			mEventGUIDList.Add("event:/ENEMY/EN_BLW_DEFLECT", new Guid("{7344d816-056a-4813-a4a9-6624db32d7b8}"));
			#endregion
			#region events/ENEMY/EN_BLW_DMG_TAKEN_SHOUT
			mEventGUIDList.Add("event:/ENEMY/EN_BLW_DMG_TAKEN_SHOUT", new Guid("{bed87604-6a93-4673-a03e-46b5ea44c253}"));
			#endregion
			#region events/ENEMY/EN_BLW_INFLATE
			mEventGUIDList.Add("event:/ENEMY/EN_BLW_INFLATE", new Guid("{7b6579c1-6ab0-4b14-a301-ad27f6f808ea}"));
			#endregion
			#region events/ENEMY/EN_BLW_SELF_PULL
			mEventGUIDList.Add("event:/ENEMY/EN_BLW_SELF_PULL", new Guid("{228cce52-0e55-41c0-ae15-19294d40a7d7}"));
			#endregion
			#region events/ENEMY/EN_GENERIC_DEATH
			mEventGUIDList.Add("event:/ENEMY/EN_GENERIC_DEATH", new Guid("{797a8a6f-5e21-46c5-b4ac-b47e04df06de}"));
			#endregion
			#region events/ENEMY/EN_JLY_AGGRO_ON
			mEventGUIDList.Add("event:/ENEMY/EN_JLY_AGGRO_ON", new Guid("{9b6b15af-0ee7-4e86-a65b-7aa2496d6c16}"));
			#endregion
			#region events/ENEMY/EN_JLY_ATTACK
			mEventGUIDList.Add("event:/ENEMY/EN_JLY_ATTACK", new Guid("{004fdc75-0882-4393-99fc-647b42a3c48a}"));
			#endregion
			#region events/ENEMY/EN_JLY_DEATH
			mEventGUIDList.Add("event:/ENEMY/EN_JLY_DEATH", new Guid("{16c39a4a-ff5b-4bee-9f3f-d79b06dd9520}"));
			#endregion
			#region events/ENEMY/EN_JLY_DMG_TAKEN_SHOUT
			mEventGUIDList.Add("event:/ENEMY/EN_JLY_DMG_TAKEN_SHOUT", new Guid("{23a7cd8a-402c-4c37-beb8-ea43a42cf65d}"));
			#endregion
			#region events/ENEMY/EN_JLY_PRE_ATTACK
			mEventGUIDList.Add("event:/ENEMY/EN_JLY_PRE_ATTACK", new Guid("{d7977217-73d0-4eae-9a14-c1cc6bba782d}"));
			#endregion
			#region events/ENEMY/EN_JLY_SELF_PULL
			mEventGUIDList.Add("event:/ENEMY/EN_JLY_SELF_PULL", new Guid("{691039bf-cf9d-4a60-a78d-3a9825381f21}"));
			#endregion
			#region events/ENEMY/EN_JLY_WALK
			mEventGUIDList.Add("event:/ENEMY/EN_JLY_WALK", new Guid("{56a31d49-0c8f-483e-b218-f41e98da9279}"));
			#endregion
			#region events/ENEMY/EN_JLY_WAVE
			mEventGUIDList.Add("event:/ENEMY/EN_JLY_WAVE", new Guid("{9649a36b-fff6-4307-84d5-64cf3ca77791}"));
			#endregion
			#region events/ENEMY/EN_PROJECTILE_HIT
			mEventGUIDList.Add("event:/ENEMY/EN_PROJECTILE_HIT", new Guid("{5e8fa4c4-e0fb-4367-ab47-851b90378d22}"));
			#endregion
			#region events/ENEMY/EN_PUF_SHOOT
			mEventGUIDList.Add("event:/ENEMY/EN_PUF_SHOOT", new Guid("{383ec713-45f9-4bc5-a0ad-35c5bb9fa421}"));
			#endregion
			#region events/ENEMY/EN_RNG_DEATH
			mEventGUIDList.Add("event:/ENEMY/EN_RNG_DEATH", new Guid("{4dc31c64-b12c-44fa-a81e-d5b2174b745a}"));
			#endregion
			#region events/ENEMY/EN_RNG_DMG_TAKEN_SHOUT
			mEventGUIDList.Add("event:/ENEMY/EN_RNG_DMG_TAKEN_SHOUT", new Guid("{0bbd9487-a927-490e-9507-329d23e26570}"));
			#endregion
			#region events/ENEMY/EN_RNG_SELF_PULL
			mEventGUIDList.Add("event:/ENEMY/EN_RNG_SELF_PULL", new Guid("{9293af01-69db-4a18-b5d3-81c83b149c9c}"));
			#endregion
			#region events/ENEMY/EN_RNG_SHOOT
			mEventGUIDList.Add("event:/ENEMY/EN_RNG_SHOOT", new Guid("{7fdab9a9-6586-4b0f-bdb2-3b0dd7eb7f76}"));
			#endregion
			#region events/ENEMY/EN_RNG_WINDUP
			mEventGUIDList.Add("event:/ENEMY/EN_RNG_WINDUP", new Guid("{0dffefee-7015-45c8-af95-f81e9482105f}"));
			#endregion
			#region events/ENEMY/EN_RSH_AGGRO_ON
			mEventGUIDList.Add("event:/ENEMY/EN_RSH_AGGRO_ON", new Guid("{dc4e8074-03fe-48a6-8ded-c140f5b808f0}"));
			#endregion
			#region events/ENEMY/EN_RSH_DEATH
			mEventGUIDList.Add("event:/ENEMY/EN_RSH_DEATH", new Guid("{79dbb0a4-a5ac-487b-af74-a3fa0756c910}"));
			#endregion
			#region events/ENEMY/EN_RSH_DMG_TAKEN_SHOUT
			mEventGUIDList.Add("event:/ENEMY/EN_RSH_DMG_TAKEN_SHOUT", new Guid("{98178720-4eae-4512-ac83-3aac5c0c7311}"));
			#endregion
			#region events/ENEMY/EN_RSH_SELF_PULL
			mEventGUIDList.Add("event:/ENEMY/EN_RSH_SELF_PULL", new Guid("{275957bb-a9d0-4ef0-86b1-06a47fa444a0}"));
			#endregion
			#region events/ENEMY/EN_RSH_SHIELD_OFF
			mEventGUIDList.Add("event:/ENEMY/EN_RSH_SHIELD_OFF", new Guid("{08ea2e75-0192-4599-9949-ab81f8d6eff2}"));
			#endregion
			#region events/ENEMY/EN_RSH_SHIELD_ON
			mEventGUIDList.Add("event:/ENEMY/EN_RSH_SHIELD_ON", new Guid("{a1c2512a-438e-46ae-9e8d-6824f6e46fe6}"));
			#endregion
			#region events/ENEMY/EN_RSH_SHOOT
			mEventGUIDList.Add("event:/ENEMY/EN_RSH_SHOOT", new Guid("{bfedb2fd-5fe9-4dcf-9174-78e9523e97f8}"));
			#endregion
			#region events/ENEMY/EN_SLM_ATK
			mEventGUIDList.Add("event:/ENEMY/EN_SLM_ATK", new Guid("{1bed021b-f68d-4885-bbc8-609757d4ba2a}"));
			#endregion
			#region events/ENEMY/EN_SLM_DEATH
			mEventGUIDList.Add("event:/ENEMY/EN_SLM_DEATH", new Guid("{3a7230b5-3f1d-413e-99b9-08dae1e5adf8}"));
			#endregion
			#region events/ENEMY/EN_SLM_DIVIDE
			mEventGUIDList.Add("event:/ENEMY/EN_SLM_DIVIDE", new Guid("{e0fb1961-d87d-440a-bff7-5ef68f0f1f46}"));
			#endregion
			#region events/ENEMY/EN_SLM_DMG_TAKEN_SHOUT
			mEventGUIDList.Add("event:/ENEMY/EN_SLM_DMG_TAKEN_SHOUT", new Guid("{b0d20698-e92b-4db4-a23a-4340eb5a1283}"));
			#endregion
			#region events/ENEMY/EN_SLM_PRE_ATTACK
			mEventGUIDList.Add("event:/ENEMY/EN_SLM_PRE_ATTACK", new Guid("{30c15fa2-ae2a-442c-9272-d72dc884bc2c}"));
			#endregion
			#region events/ENEMY/EN_SLM_SELF_PULL
			mEventGUIDList.Add("event:/ENEMY/EN_SLM_SELF_PULL", new Guid("{84d9441d-3308-4ad2-955e-b75bfd586957}"));
			#endregion
			#region events/ENEMY/EN_SLM_WALK
			mEventGUIDList.Add("event:/ENEMY/EN_SLM_WALK", new Guid("{3653ff8c-a3a0-4385-99f6-6cfd8759bf03}"));
			#endregion
			#region events/ENEMY/EN_SMP_AGGRO_ON
			mEventGUIDList.Add("event:/ENEMY/EN_SMP_AGGRO_ON", new Guid("{779810f7-730c-46b1-ace4-ea6a46c0ccbb}"));
			#endregion
			#region events/ENEMY/EN_SMP_ATK_HIT
			mEventGUIDList.Add("event:/ENEMY/EN_SMP_ATK_HIT", new Guid("{f955f5d7-5ae0-42de-81b5-e0bab24dfe49}"));
			#endregion
			#region events/ENEMY/EN_SMP_ATK_SHOUT
			mEventGUIDList.Add("event:/ENEMY/EN_SMP_ATK_SHOUT", new Guid("{1e77845c-5754-48c7-9032-f494f75a7c4e}"));
			#endregion
			#region events/ENEMY/EN_SMP_ATK_SWING
			mEventGUIDList.Add("event:/ENEMY/EN_SMP_ATK_SWING", new Guid("{25693ab3-2bc9-4e20-9eca-dce1befb4593}"));
			#endregion
			#region events/ENEMY/EN_SMP_DEATH
			mEventGUIDList.Add("event:/ENEMY/EN_SMP_DEATH", new Guid("{2e2c3faf-8ec4-4ef4-8994-21a6f5c5ed73}"));
			#endregion
			#region events/ENEMY/EN_SMP_DMG_TAKEN_SHOUT
			mEventGUIDList.Add("event:/ENEMY/EN_SMP_DMG_TAKEN_SHOUT", new Guid("{eadaa4a6-e5ea-47ce-a413-e31289762adb}"));
			#endregion
			#region events/ENEMY/EN_SMP_SELF_PULL
			mEventGUIDList.Add("event:/ENEMY/EN_SMP_SELF_PULL", new Guid("{4036a836-6bb4-4cf7-bd19-fcfd181b8eb9}"));
			#endregion
			#region events/ENEMY/EN_ZMB_AGGRO_ON
			mEventGUIDList.Add("event:/ENEMY/EN_ZMB_AGGRO_ON", new Guid("{8244fc4e-78f3-46f8-994c-01e9f68912a5}"));
			#endregion
			#region events/ENEMY/EN_ZMB_ATK_HIT
			mEventGUIDList.Add("event:/ENEMY/EN_ZMB_ATK_HIT", new Guid("{49f8be63-a5ca-439e-abee-74921c16f45c}"));
			#endregion
			#region events/ENEMY/EN_ZMB_ATK_SHOUT
			mEventGUIDList.Add("event:/ENEMY/EN_ZMB_ATK_SHOUT", new Guid("{2bf8a60a-21f2-4c23-a440-95455667e01c}"));
			#endregion
			#region events/ENEMY/EN_ZMB_DEATH
			mEventGUIDList.Add("event:/ENEMY/EN_ZMB_DEATH", new Guid("{d4999f72-7007-4428-b928-21f225171c22}"));
			#endregion
			#region events/ENEMY/EN_ZMB_DMG_TAKEN_SHOUT
			mEventGUIDList.Add("event:/ENEMY/EN_ZMB_DMG_TAKEN_SHOUT", new Guid("{15141bda-fb73-4de9-8b71-26dba016d298}"));
			#endregion
			#region events/ENEMY/EN_ZMB_SELF_PULL
			mEventGUIDList.Add("event:/ENEMY/EN_ZMB_SELF_PULL", new Guid("{1e27e5e4-56b1-41d6-be3f-fd6ec2729cb6}"));
			#endregion
			#region events/INTERFACE/GUI_BACK_BUTTON_UP
			mEventGUIDList.Add("event:/INTERFACE/GUI_BACK_BUTTON_UP", new Guid("{118db26c-8632-47fc-bc73-944012198f5a}"));
			#endregion
			#region events/INTERFACE/GUI_FORWARD_BUTTON_UP
			mEventGUIDList.Add("event:/INTERFACE/GUI_FORWARD_BUTTON_UP", new Guid("{71ee7354-578b-44c9-9c16-00a69ee428cb}"));
			#endregion
			#region events/INTERFACE/GUI_GENERIC_BUTTON_DOWN
			mEventGUIDList.Add("event:/INTERFACE/GUI_GENERIC_BUTTON_DOWN", new Guid("{c2963da3-0aca-4884-801c-6079b938af1d}"));
			#endregion
			#region events/INTERFACE/GUI_WHALE_SPEECH_OPEN
			mEventGUIDList.Add("event:/INTERFACE/GUI_WHALE_SPEECH_OPEN", new Guid("{48bb8ec6-f08d-46ee-9e9a-7996bbcf17ea}"));
			#endregion
			#region events/INTERFACE/GUI_WHALE_SPEECH_TEXT_BEGIN
			mEventGUIDList.Add("event:/INTERFACE/GUI_WHALE_SPEECH_TEXT_BEGIN", new Guid("{2f37937c-f439-46ff-bfb8-c2f46f51145e}"));
			#endregion
			#region events/INTERFACE/LVL_CHECKPOINT
			mEventGUIDList.Add("event:/INTERFACE/LVL_CHECKPOINT", new Guid("{59fdd3ac-9957-49b6-a561-9092b5bfe9e3}"));
			#endregion
			#region events/INTERFACE/LVL_END_JINGLE
			mEventGUIDList.Add("event:/INTERFACE/LVL_END_JINGLE", new Guid("{0cf83019-2fba-45ec-b727-708a7c0f690f}"));
			#endregion
			#region events/INTERFACE/LVL_END_NEXT_LEVEL_APPEAR
			mEventGUIDList.Add("event:/INTERFACE/LVL_END_NEXT_LEVEL_APPEAR", new Guid("{fa7ecab5-b715-42bb-aff0-6633bc72790a}"));
			#endregion
			#region events/INTERFACE/LVL_END_PATH_DOT_APPEAR
			mEventGUIDList.Add("event:/INTERFACE/LVL_END_PATH_DOT_APPEAR", new Guid("{373dc07e-aaa0-4073-88d5-f3f0e7d9739d}"));
			#endregion
			#region events/INTERFACE/LVL_END_TOMEM_BREAK
			mEventGUIDList.Add("event:/INTERFACE/LVL_END_TOMEM_BREAK", new Guid("{ca5d277f-60f7-450e-916f-62369a6ab7ca}"));
			#endregion
			#region events/INTERFACE/LVL_END_WHITE_FADE_IN
			mEventGUIDList.Add("event:/INTERFACE/LVL_END_WHITE_FADE_IN", new Guid("{ceff33df-f85c-49e1-9b72-b3a4aa171bce}"));
			#endregion
			#region events/INTERFACE/LVL_END_WHITE_FADE_OUT
			mEventGUIDList.Add("event:/INTERFACE/LVL_END_WHITE_FADE_OUT", new Guid("{65111105-e2bf-4ffa-b5d0-693a4f085bac}"));
			#endregion
			#region events/INTERFACE/MAP_EQUIP_HOOK_OPEN
			mEventGUIDList.Add("event:/INTERFACE/MAP_EQUIP_HOOK_OPEN", new Guid("{42706db4-8736-47b5-acf1-bf2c96c16ee6}"));
			#endregion
			#region events/INTERFACE/MAP_EQUIP_HOOK_SELECTED
			mEventGUIDList.Add("event:/INTERFACE/MAP_EQUIP_HOOK_SELECTED", new Guid("{653f5de6-48b8-4d78-b466-667f0e746de5}"));
			#endregion
			#region events/INTERFACE/MAP_EQUIP_MENU_CLOSE
			mEventGUIDList.Add("event:/INTERFACE/MAP_EQUIP_MENU_CLOSE", new Guid("{f10b548c-1b67-47bb-bbc4-d7b6795d334d}"));
			#endregion
			#region events/INTERFACE/MAP_EQUIP_MENU_OPEN
			mEventGUIDList.Add("event:/INTERFACE/MAP_EQUIP_MENU_OPEN", new Guid("{317a6b38-f917-4b77-981d-9c2bb3317f39}"));
			#endregion
			#region events/INTERFACE/MAP_EQUIP_OUTFIT_OPEN
			mEventGUIDList.Add("event:/INTERFACE/MAP_EQUIP_OUTFIT_OPEN", new Guid("{86b1e7b5-661a-4b80-8642-a89209456e8f}"));
			#endregion
			#region events/INTERFACE/MAP_EQUIP_OUTFIT_SELECTED
			mEventGUIDList.Add("event:/INTERFACE/MAP_EQUIP_OUTFIT_SELECTED", new Guid("{c50a8799-99ef-435c-9e7d-a906e84f9f6f}"));
			#endregion
			#region events/INTERFACE/MAP_EQUIP_ROD_OPEN
			mEventGUIDList.Add("event:/INTERFACE/MAP_EQUIP_ROD_OPEN", new Guid("{b3883562-49ca-4897-8305-5a4b7630129d}"));
			#endregion
			#region events/INTERFACE/MAP_EQUIP_ROD_SELECTED
			mEventGUIDList.Add("event:/INTERFACE/MAP_EQUIP_ROD_SELECTED", new Guid("{3d4cac92-371c-4c16-82d8-076f8ca4e4af}"));
			#endregion
			#region events/INTERFACE/MAP_LEVEL_BACK
			mEventGUIDList.Add("event:/INTERFACE/MAP_LEVEL_BACK", new Guid("{ae3770f8-048f-46b0-8f3e-d5dca40a5c2b}"));
			#endregion
			#region events/INTERFACE/MAP_LEVEL_CONFIRM
			mEventGUIDList.Add("event:/INTERFACE/MAP_LEVEL_CONFIRM", new Guid("{69dff30b-2a46-4970-8940-5ee71864102c}"));
			#endregion
			#region events/INTERFACE/MAP_LEVEL_ENTER
			mEventGUIDList.Add("event:/INTERFACE/MAP_LEVEL_ENTER", new Guid("{da9187c7-e6e5-4531-b3bd-70f4c145fa33}"));
			#endregion
			#region events/INTERFACE/MAP_LEVEL_MOVE_ANIMATION_END
			mEventGUIDList.Add("event:/INTERFACE/MAP_LEVEL_MOVE_ANIMATION_END", new Guid("{15da4500-0ed0-4e7e-b2b3-c27edc4db4bf}"));
			#endregion
			#region events/INTERFACE/MAP_LEVEL_MOVE_ANIMATION_START
			mEventGUIDList.Add("event:/INTERFACE/MAP_LEVEL_MOVE_ANIMATION_START", new Guid("{4218566b-b2d1-4fb4-be60-97f586078408}"));
			#endregion
			#region events/INTERFACE/MAP_LEVEL_SELECT
			mEventGUIDList.Add("event:/INTERFACE/MAP_LEVEL_SELECT", new Guid("{2c513957-dd3c-49c8-bfab-1e2fac865145}"));
			#endregion
			#region events/PET/PET_POI_ARRIVE
			mEventGUIDList.Add("event:/PET/PET_POI_ARRIVE", new Guid("{61184e2e-1af6-425a-87d2-bedf67cca26f}"));
			#endregion
			#region events/PET/PET_POI_COMPLETED
			mEventGUIDList.Add("event:/PET/PET_POI_COMPLETED", new Guid("{725fec0e-04d2-42a9-b9d1-8260ee69f91c}"));
			#endregion
			#region events/PET/PET_POI_FOUND
			mEventGUIDList.Add("event:/PET/PET_POI_FOUND", new Guid("{15ddd930-ffba-441d-a670-87bcae444758}"));
			#endregion
			#region events/PUZZLE/PZ_BUTTON_DOWN
			mEventGUIDList.Add("event:/PUZZLE/PZ_BUTTON_DOWN", new Guid("{57671eec-9d77-4578-8bd2-9e03ec0983bc}"));
			#endregion
			#region events/PUZZLE/PZ_BUTTON_UP
			mEventGUIDList.Add("event:/PUZZLE/PZ_BUTTON_UP", new Guid("{20349105-362b-497e-925e-84f4c8175c4b}"));
			#endregion
			#region events/PUZZLE/PZ_DOOR_CLOSE
			mEventGUIDList.Add("event:/PUZZLE/PZ_DOOR_CLOSE", new Guid("{47dacd6c-45b1-44e4-89f7-cf98a64bbc68}"));
			#endregion
			#region events/PUZZLE/PZ_DOOR_OPEN
			mEventGUIDList.Add("event:/PUZZLE/PZ_DOOR_OPEN", new Guid("{dc239e28-f256-4afa-b888-a6bec92cbe5b}"));
			#endregion
			#region events/PUZZLE/PZ_SOLVE_CHIME
			mEventGUIDList.Add("event:/PUZZLE/PZ_SOLVE_CHIME", new Guid("{3cae64b0-c0fa-415d-99b2-67d023412a1a}"));
			#endregion
			#region events/PUZZLE/PZ_SWITCH_CHANGED
			mEventGUIDList.Add("event:/PUZZLE/PZ_SWITCH_CHANGED", new Guid("{0032fc6b-c055-4ea1-810c-502d0b2c127a}"));
			#endregion
			#region events/PUZZLE/PZ_TIMED_SWITCH_LOOP
			mEventGUIDList.Add("event:/PUZZLE/PZ_TIMED_SWITCH_LOOP", new Guid("{e3677a03-94e9-4176-958a-fb80fe98f804}"));
			#endregion
			#region events/SHAMANBOSS/BS_SHM_CONJURATION
			mEventGUIDList.Add("event:/SHAMANBOSS/BS_SHM_CONJURATION", new Guid("{c11a87d4-c88d-4496-bfd4-832a621aa899}"));
			#endregion
			#region events/SHAMANBOSS/BS_SHM_DISAPEAR
			mEventGUIDList.Add("event:/SHAMANBOSS/BS_SHM_DISAPEAR", new Guid("{1083ff0a-5b8a-4825-835d-89fbd966f484}"));
			#endregion
			#region events/SHAMANBOSS/BS_SHM_DYING
			mEventGUIDList.Add("event:/SHAMANBOSS/BS_SHM_DYING", new Guid("{ba8e603b-ec03-4315-95be-b120b886811c}"));
			#endregion
			#region events/SHAMANBOSS/BS_SHM_HIT_TOOK
			mEventGUIDList.Add("event:/SHAMANBOSS/BS_SHM_HIT_TOOK", new Guid("{24a4b4a9-cd4e-4bb3-beec-98a7ed466826}"));
			#endregion
			#region events/SHAMANBOSS/BS_SHM_IDLE
			mEventGUIDList.Add("event:/SHAMANBOSS/BS_SHM_IDLE", new Guid("{a81b641d-1fa1-49bd-8f98-001dd49604aa}"));
			#endregion
			#region events/SHAMANBOSS/BS_SHM_INTRO
			mEventGUIDList.Add("event:/SHAMANBOSS/BS_SHM_INTRO", new Guid("{32407f53-f72b-4295-acb4-e091340b0c71}"));
			#endregion
			#region events/SHAMANBOSS/BS_SHM_MOVE_END
			mEventGUIDList.Add("event:/SHAMANBOSS/BS_SHM_MOVE_END", new Guid("{ba60f47c-65cc-45b8-a8d4-21f0f2f23c95}"));
			#endregion
			#region events/SHAMANBOSS/BS_SHM_MOVE_LOOP
			mEventGUIDList.Add("event:/SHAMANBOSS/BS_SHM_MOVE_LOOP", new Guid("{0ff8f093-578d-4f15-be29-91f55541fce3}"));
			#endregion
			#region events/SHAMANBOSS/BS_SHM_MOVE_START
			mEventGUIDList.Add("event:/SHAMANBOSS/BS_SHM_MOVE_START", new Guid("{c7758f37-dc1a-4148-bb53-8507fabb5481}"));
			#endregion
			#region events/SHAMANBOSS/BS_SHM_MULTIPLY
			mEventGUIDList.Add("event:/SHAMANBOSS/BS_SHM_MULTIPLY", new Guid("{333442ca-53c2-45f1-b05e-a74b7038ab70}"));
			#endregion
			#region events/SHAMANBOSS/BS_SHM_RANGED_1
			mEventGUIDList.Add("event:/SHAMANBOSS/BS_SHM_RANGED_1", new Guid("{59a41fa0-3509-4194-9e8e-13252b95b57e}"));
			#endregion
			#region events/SHAMANBOSS/BS_SHM_RANGED_2
			mEventGUIDList.Add("event:/SHAMANBOSS/BS_SHM_RANGED_2", new Guid("{c299636d-7467-4249-847c-4b8028c3f78b}"));
			#endregion
			#region events/SHAMANBOSS/BS_SHM_RANGED_3
			mEventGUIDList.Add("event:/SHAMANBOSS/BS_SHM_RANGED_3", new Guid("{343ec1c1-b613-42f8-bcec-c7107fa18526}"));
			#endregion
			#region events/SHAMANBOSS/BS_SHM_SFXLOOP
			mEventGUIDList.Add("event:/SHAMANBOSS/BS_SHM_SFXLOOP", new Guid("{43624563-a7e3-4c59-b1db-ccc938f6f3dc}"));
			#endregion
			#region events/CYDEVEXBOSS/BS_SKY_DAMAGE_TAKEN
			mEventGUIDList.Add("event:/CYDEVEXBOSS/BS_SKY_DAMAGE_TAKEN", new Guid("{0ca1e2c7-8512-4f2b-af59-0656798c968c}"));
			#endregion
			#region events/CYDEVEXBOSS/BS_SKY_DEATH
			mEventGUIDList.Add("event:/CYDEVEXBOSS/BS_SKY_DEATH", new Guid("{f0b49511-e80b-4826-b981-77b607ef4cdd}"));
			#endregion
			#region events/CYDEVEXBOSS/BS_SKY_IDLE
			mEventGUIDList.Add("event:/CYDEVEXBOSS/BS_SKY_IDLE", new Guid("{33ecbe3a-6d8d-4205-bdb6-9615be23b231}"));
			#endregion
			#region events/CYDEVEXBOSS/BS_SKY_INTRO_01
			mEventGUIDList.Add("event:/CYDEVEXBOSS/BS_SKY_INTRO_01", new Guid("{981a7563-1106-4aca-bab6-aace4056b88b}"));
			#endregion
			#region events/CYDEVEXBOSS/BS_SKY_PONG_BALL_HIT
			mEventGUIDList.Add("event:/CYDEVEXBOSS/BS_SKY_PONG_BALL_HIT", new Guid("{6589107f-f6fc-4cf9-a01c-97599cc7fb21}"));
			#endregion
			#region events/CYDEVEXBOSS/BS_SKY_PONG_CAST
			mEventGUIDList.Add("event:/CYDEVEXBOSS/BS_SKY_PONG_CAST", new Guid("{356186fc-d274-4b27-a740-45980d008afb}"));
			#endregion
			#region events/CYDEVEXBOSS/BS_SKY_PONG_DAMAGE_BOSS_FALL
			mEventGUIDList.Add("event:/CYDEVEXBOSS/BS_SKY_PONG_DAMAGE_BOSS_FALL", new Guid("{f9e83ba4-d8b4-4662-9fd5-e00effaafcd3}"));
			#endregion
			#region events/CYDEVEXBOSS/BS_SKY_PONG_DAMAGE_ENERGY
			mEventGUIDList.Add("event:/CYDEVEXBOSS/BS_SKY_PONG_DAMAGE_ENERGY", new Guid("{b37ef1d6-95ab-4320-bce0-eb688ba9193f}"));
			#endregion
			#region events/CYDEVEXBOSS/BS_SKY_PONG_DAMAGE_PLAYER_LAUGH
			mEventGUIDList.Add("event:/CYDEVEXBOSS/BS_SKY_PONG_DAMAGE_PLAYER_LAUGH", new Guid("{e1e5b3a9-f9ba-4917-8da7-0a7daf474e32}"));
			#endregion
			#region events/CYDEVEXBOSS/BS_SKY_PONG_DMG_TAKEN
			mEventGUIDList.Add("event:/CYDEVEXBOSS/BS_SKY_PONG_DMG_TAKEN", new Guid("{ee5c606b-05b3-4c46-a499-379ed05ed2df}"));
			#endregion
			#region events/CYDEVEXBOSS/BS_SKY_PONG_REFLECTED
			mEventGUIDList.Add("event:/CYDEVEXBOSS/BS_SKY_PONG_REFLECTED", new Guid("{7d8e0412-66ea-4aea-be95-105333c2bdf4}"));
			#endregion
			#region events/CYDEVEXBOSS/BS_SKY_PONG_RISE
			mEventGUIDList.Add("event:/CYDEVEXBOSS/BS_SKY_PONG_RISE", new Guid("{af4a634c-8fea-462b-bc03-d6eec9d9b651}"));
			#endregion
			#region events/CYDEVEXBOSS/BS_SKY_PONG_STUNNED
			mEventGUIDList.Add("event:/CYDEVEXBOSS/BS_SKY_PONG_STUNNED", new Guid("{8378915f-82cb-4ac0-a1f7-412ed7d920fb}"));
			#endregion
			#region events/CYDEVEXBOSS/BS_SKY_RAY_CHARGE
			mEventGUIDList.Add("event:/CYDEVEXBOSS/BS_SKY_RAY_CHARGE", new Guid("{8f53a8be-a801-4b95-b86e-10ed300c74cd}"));
			#endregion
			#region events/CYDEVEXBOSS/BS_SKY_RAY_FIRE
			mEventGUIDList.Add("event:/CYDEVEXBOSS/BS_SKY_RAY_FIRE", new Guid("{77a5cdaf-bf19-46d5-b688-e61b83acdfc1}"));
			#endregion
			#region events/CYDEVEXBOSS/BS_SKY_SHOT_CAST
			mEventGUIDList.Add("event:/CYDEVEXBOSS/BS_SKY_SHOT_CAST", new Guid("{59db9ce7-be03-481c-9a7d-c9519b0550a8}"));
			#endregion
			#region events/CYDEVEXBOSS/BS_SKY_SHOT_FIRE
			mEventGUIDList.Add("event:/CYDEVEXBOSS/BS_SKY_SHOT_FIRE", new Guid("{88ff3dae-7b40-4fc7-9c49-e7f143746982}"));
			#endregion
			#region events/CYDEVEXBOSS/BS_SKY_SHOT_IMPACT
			mEventGUIDList.Add("event:/CYDEVEXBOSS/BS_SKY_SHOT_IMPACT", new Guid("{d9c23d80-7b27-48c9-8d57-95b98f9bc6a1}"));
			#endregion
			#region events/CYDEVEXBOSS/BS_SKY_SPIKE_CHANGE
			mEventGUIDList.Add("event:/CYDEVEXBOSS/BS_SKY_SPIKE_CHANGE", new Guid("{2f94b16f-1832-4918-adb1-f05bb21edd95}"));
			#endregion
			#region events/CYDEVEXBOSS/BS_SKY_WING_FLAP
			mEventGUIDList.Add("event:/CYDEVEXBOSS/BS_SKY_WING_FLAP", new Guid("{3aea21cd-5488-4998-a5d2-7920bc2057fc}"));
			#endregion
			#region events/TRAP/TR_BLW_SHOOT
			mEventGUIDList.Add("event:/TRAP/TR_BLW_SHOOT", new Guid("{0f254aeb-d823-4252-9059-255ca78af9d7}"));
			#endregion
			#region events/TRAP/TR_ENR_ACTIVATE
			mEventGUIDList.Add("event:/TRAP/TR_ENR_ACTIVATE", new Guid("{5aa8e0a9-0e6b-4606-b9fb-edb2aab33b28}"));
			#endregion
			#region events/TRAP/TR_ENR_DEACTIVATE
			mEventGUIDList.Add("event:/TRAP/TR_ENR_DEACTIVATE", new Guid("{0ce784ac-8d54-4ef6-a3e0-8e67dfb0af7a}"));
			#endregion
			#region events/TRAP/TR_ENR_DESTROYED
			mEventGUIDList.Add("event:/TRAP/TR_ENR_DESTROYED", new Guid("{826c1a77-07c2-4000-a04d-de61dd9247d8}"));
			#endregion
			#region events/TRAP/TR_ENR_SPAWN
			mEventGUIDList.Add("event:/TRAP/TR_ENR_SPAWN", new Guid("{43fec408-0678-48b1-b09d-c9aca1c96c42}"));
			#endregion
			#region events/TRAP/TR_FIR_HIT
			mEventGUIDList.Add("event:/TRAP/TR_FIR_HIT", new Guid("{85233b39-0d93-4314-9691-daeb9c011dbf}"));
			#endregion
			#region events/TRAP/TR_FIR_SHOOT
			mEventGUIDList.Add("event:/TRAP/TR_FIR_SHOOT", new Guid("{a5906556-46a3-42b6-ac46-92d22007e305}"));
			#endregion
			#region events/TRAP/TR_ROT_LOOP
			mEventGUIDList.Add("event:/TRAP/TR_ROT_LOOP", new Guid("{a6195f3a-cb9a-4dc5-86a8-86ef9ddcc60b}"));
			#endregion
			#region events/TRAP/TR_SPK_BLOCK_MOVE
			mEventGUIDList.Add("event:/TRAP/TR_SPK_BLOCK_MOVE", new Guid("{3a4743f3-6ae1-4904-89bb-b5b1111c75a2}"));
			#endregion
			#region events/TRAP/TR_SPK_BLOCK_STOP
			mEventGUIDList.Add("event:/TRAP/TR_SPK_BLOCK_STOP", new Guid("{80aa9744-3b3f-48f4-9e36-6cd1bb224105}"));
			#endregion
			#region events/TRAP/TR_SPK_DOWN
			mEventGUIDList.Add("event:/TRAP/TR_SPK_DOWN", new Guid("{2a2dfaf1-75c3-4a85-948a-93925797d4c7}"));
			#endregion
			#region events/TRAP/TR_SPK_UP
			mEventGUIDList.Add("event:/TRAP/TR_SPK_UP", new Guid("{24b9ffdb-e668-46aa-86b0-dbe395a10ec9}"));
			#endregion
			#region events/VO/INTRO_VO_1
			mEventGUIDList.Add("event:/VO/INTRO_VO_1", new Guid("{c231ac54-8123-44f7-ad76-a0364f40f935}"));
			#endregion
			#region events/VO/INTRO_VO_2
			mEventGUIDList.Add("event:/VO/INTRO_VO_2", new Guid("{226de58a-2630-4e4a-b40d-6c9f8b3a150b}"));
			#endregion
			#region events/VO/INTRO_VO_3
			mEventGUIDList.Add("event:/VO/INTRO_VO_3", new Guid("{31967a73-24e5-4fb1-9d60-f0b108dda1f0}"));
			#endregion
			#region events/VO/INTRO_VO_4
			mEventGUIDList.Add("event:/VO/INTRO_VO_4", new Guid("{2cb73c44-8587-4965-b77b-eb981be852e4}"));
			#endregion
			#region events/VO/INTRO_VO_5
			mEventGUIDList.Add("event:/VO/INTRO_VO_5", new Guid("{453b5509-08fa-4f97-8aae-31238b73fa75}"));
			#endregion
			#region events/VO/INTRO_VO_6
			mEventGUIDList.Add("event:/VO/INTRO_VO_6", new Guid("{3f1cb580-10e1-47dc-ad5c-9f91f59353b9}"));
			#endregion
			#region events/VO/INTRO_VO_7
			mEventGUIDList.Add("event:/VO/INTRO_VO_7", new Guid("{29f9417b-14d4-423d-9946-a50383dbcd56}"));
			#endregion
			#region events/VO/OUTRO_VO_1
			mEventGUIDList.Add("event:/VO/OUTRO_VO_1", new Guid("{a902bd90-27b9-4d45-b659-a166e042d647}"));
			#endregion
			#region events/VO/OUTRO_VO_2
			mEventGUIDList.Add("event:/VO/OUTRO_VO_2", new Guid("{401c2480-53f0-4071-8c31-bfe09cad8149}"));
			#endregion
			#region events/VO/OUTRO_VO_3
			mEventGUIDList.Add("event:/VO/OUTRO_VO_3", new Guid("{07c15de7-dad4-49cb-aae8-81c945c9df5a}"));
			#endregion
			#region Buses
			// Bus paths share the table with events. ConfigBuses gets its buses from
			// RuntimeManager.GetBus by path and does not read these entries.
			mEventGUIDList.Add("bus:/", new Guid("{02d459de-03e2-42ae-b844-3b6c19debc43}"));
			mEventGUIDList.Add("bus:/BGM", new Guid("{037ef2a1-221c-42da-95a2-f297b692f17e}"));
			mEventGUIDList.Add("bus:/BGM/BOSS_BGM", new Guid("{aa810b07-bb70-476d-8c9c-049a89b84f7d}"));
			mEventGUIDList.Add("bus:/BGM/STAGE_BGM", new Guid("{d7a42569-c767-4c31-bb24-a2c561a94196}"));
			mEventGUIDList.Add("bus:/SFX", new Guid("{92533097-f2e5-4f4a-9054-7dd1e95f62f3}"));
			mEventGUIDList.Add("bus:/SFX/SFX_IMPACT", new Guid("{3e9b86d4-39e9-4b3a-82e8-426c553471e1}"));
			mEventGUIDList.Add("bus:/SFX/SFX_IMPACT/Blowfish", new Guid("{dff9a9d9-2369-40c7-9359-bf7decc68590}"));
			mEventGUIDList.Add("bus:/SFX/SFX_IMPACT/Shaman", new Guid("{7140fa71-1e3e-4970-8fb7-80fcbd240f96}"));
			mEventGUIDList.Add("bus:/SFX/SFX_IMPACT/cydevex", new Guid("{a516c7ff-9e20-409a-9e54-2e28b509e27e}"));
			mEventGUIDList.Add("bus:/SFX/SUPER_DUCK", new Guid("{af975ff3-5bd2-4916-8973-425601f4dc37}"));
			mEventGUIDList.Add("bus:/VO", new Guid("{bd64fe83-6616-4657-b16a-cb9b697bb2d2}"));
			#endregion
			#region events/    
			mEventGUIDList.Add("snapshot:/Pause", new Guid("{3f862ffa-9f50-400b-b89f-3867d75077dc}"));
			#endregion
			#region events/    
			mEventGUIDList.Add("bank:/Chapter1", new Guid("{adaaaada-7e59-4875-b4d3-4cfbdfa03703}"));
			#endregion
			#region events/    
			mEventGUIDList.Add("bank:/Chapter2", new Guid("{e33d1e7d-3d90-49d6-b4a9-8b7924368bc1}"));
			#endregion
			#region events/    
			mEventGUIDList.Add("bank:/Chapter3", new Guid("{badbbd46-68a8-4b47-88d1-a9d166ac43fd}"));
			#endregion
			#region events/    
			mEventGUIDList.Add("bank:/LevelSelect", new Guid("{60e2a589-a358-4472-bb25-0e01aefcd320}"));
			#endregion
			#region events/    
			mEventGUIDList.Add("bank:/SharedGame", new Guid("{f55da781-9554-4125-a790-46486733a6c9}"));
			#endregion
			#region events/    
			mEventGUIDList.Add("bank:/Master", new Guid("{d68e8c67-e96a-4e66-b074-6ea218417f89}"));
			#endregion
		}
		
		#endregion

		#region Utility
		private static void PlayOneShot(string eventName, Vector3 position)
		{
			// Resolves the path through mEventGUIDList and fires a one-shot at the given position.
			// These one-shots are not added to mPausableEvents, so the pause handler never reaches
			// them.
			FMODUnity.RuntimeManager.PlayOneShot(mEventGUIDList[eventName], position);
		}
		private static void PlayOneShot(string eventName)
		{
			// Same as the overload above, but at the world origin.
			FMODUnity.RuntimeManager.PlayOneShot(mEventGUIDList[eventName], Vector3.zero);
		}

		private static void PlayPausableOneShot(string eventPath)
		{
			// Builds the instance straight from the path string instead of through mEventGUIDList,
			// so paths used this way do not depend on the GUID table.
			EventInstance newInstance = RuntimeManager.CreateInstance(eventPath);

			newInstance.set3DAttributes(RuntimeUtils.To3DAttributes(Vector3.zero));

			// Stored before start so the pause handler can find it while it plays.
			mPausableEvents.Add(newInstance);
			
			mPausableEvents.Last().start();

			// Release lets FMOD free the instance once playback ends. Until then, the stored
			// handle still lets pause and resume reach it.
			mPausableEvents.Last().release();
		}

		/// <summary>
		/// Positioned variant of the overload above; the steps and their order are the same.
		/// </summary>
		private static void PlayPausableOneShot(string eventPath, Vector3 position)
		{
			EventInstance newInstance = RuntimeManager.CreateInstance(eventPath);

			newInstance.set3DAttributes(RuntimeUtils.To3DAttributes(position));

			mPausableEvents.Add(newInstance);

			mPausableEvents.Last().start();

			mPausableEvents.Last().release();
		}

		/// <summary>
		/// Runs when a pause begins, before PauseOneShots. It drops null entries and instances
		/// whose playback state is STOPPED, so the list does not keep growing with one-shots that
		/// have already finished.
		/// </summary>
		private static void UpdateAndClearPausableList()
		{
			// Placeholder only; the out call below overwrites it.
			PLAYBACK_STATE playbackState = PLAYBACK_STATE.STARTING;

			for (int i = 0; i < mPausableEvents.Count; ++i)
			{
				// Remove invalid instances
				if (mPausableEvents[i] == null)
				{
					mPausableEvents.RemoveAt(i);
					continue;
				}

				mPausableEvents[i].getPlaybackState (out playbackState);

				// Remoce stopped instances
				if (playbackState == PLAYBACK_STATE.STOPPED) 
				{
					mPausableEvents.RemoveAt (i);
				}
			}
		}

		private static void PauseOneShots()
		{
			foreach (EventInstance eventInstance in mPausableEvents)
			{
				eventInstance.setPaused(true);
			}
		}

		/// <summary>
		/// Entries are not pruned before resume; one-shots that stopped during the pause stay in
		/// the list until the next pause.
		/// </summary>
		private static void UnpauseOneShots()
		{
			foreach (EventInstance eventInstance in mPausableEvents)
			{
				eventInstance.setPaused(false);
			}
		}

		/// <summary>
		/// Per-object trap and platform instances live outside both mPausableEvents and the looping
		/// table, so they get their own pass here, for pause and resume alike, skipping null
		/// entries.
		/// </summary>
		private static void SetUnlistedEventsPauseState(bool value)
		{
			mSpikedBlockEventDictionary.ForEach(kvp => 
			{
				if(kvp.Value != null)
				{
					kvp.Value.setPaused(value);
				}
			});

			mRotatoryTrapEvents.ForEach(kvp =>
			{
				if(kvp.Value != null)
				{
					kvp.Value.setPaused(value);
				}
			});

			mMovingPlatformsEvents.ForEach(kvp => 
			{
				if(kvp.Value != null)
				{
					kvp.Value.setPaused(value);
				}
			});
		}

		private static void PauseLoops()
		{
			// Counts the enum names and casts each index back to eLoopingSoundsIDs; with the 11
			// current members, that is 0 through 10.
			int eventAmount = Enum.GetNames(typeof(eLoopingSoundsIDs)).Length;

			for (int i = 0; i < eventAmount; ++i)
			{
				if (GetEventInstance((eLoopingSoundsIDs)i) != null)
				{
					PLAYBACK_STATE state;
					GetEventInstance((eLoopingSoundsIDs)i).getPlaybackState(out state);

					// Only loops that are not STOPPED are paused, so an idle loop stays unpaused
					// and can still start normally during the pause.
					if (state != PLAYBACK_STATE.STOPPED)
					{
						GetEventInstance((eLoopingSoundsIDs)i).setPaused(true);
					}
				}
			}
		}

		private static void UnpauseLoops()
		{
			int eventAmount = Enum.GetNames(typeof(eLoopingSoundsIDs)).Length;

			for (int i = 0; i < eventAmount; ++i)
			{
				if (GetEventInstance((eLoopingSoundsIDs)i) != null)
				{
					bool isPaused;
					// Unpauses any loop that reports paused, whatever paused it; no record is kept
					// of which loops PauseLoops touched.
					GetEventInstance((eLoopingSoundsIDs)i).getPaused(out isPaused);

					if (isPaused)
					{
						GetEventInstance((eLoopingSoundsIDs)i).setPaused(false);
					}
				}
			}
		}
		#endregion

		#region Pet
		public static void PlayPetFound()
		{
			PlayOneShot("event:/PET/PET_POI_FOUND", Vector3.zero);
		}

		public static void PlayPetLoop(float normalizedDistance)
		{
			// Fetches the "dist" parameter on each call and caches it in mPetLoopParam for
			// UpdatePetLoopDistance. The value is set before start, so the loop begins at the
			// given distance. PetLoop belongs to the SharedGameplay bank; if that bank is not
			// loaded, the instance is null and this throws.
			GetEventInstance(eLoopingSoundsIDs.PetLoop).getParameter("dist", out mPetLoopParam);
			mPetLoopParam.setValue(normalizedDistance);
			GetEventInstance(eLoopingSoundsIDs.PetLoop).start();
		}

		public static void UpdatePetLoopDistance(float normalizedDistance)
		{
			// The check covers only the event instance. mPetLoopParam is set by PlayPetLoop, so
			// that method must run first.
			if(GetEventInstance(eLoopingSoundsIDs.PetLoop) != null)
			{
				mPetLoopParam.setValue(normalizedDistance);
			}
		}

		public static void StopPetLoop()
		{
			if (GetEventInstance(eLoopingSoundsIDs.PetLoop) != null)
			{
				GetEventInstance(eLoopingSoundsIDs.PetLoop).stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
			}
		}

		public static void PlayPetCompleted()
		{
			// Stops the loop immediately before the completion sound, so the two never overlap.
			StopPetLoop();
			PlayOneShot("event:/PET/PET_POI_COMPLETED", Vector3.zero);
		}
		#endregion

		#region BGM

		/// <summary>
		/// Stops music and ambience with the given mode, IMMEDIATE by default. Voice-over and
		/// looping sounds are left as they are.
		/// </summary>
		public static void StopAllMusic(STOP_MODE stopMode = STOP_MODE.IMMEDIATE)
		{
			StopEventInstance(ref mBGMEventInstance, stopMode);
			StopEventInstance(ref mAmbientEventInstance, stopMode);
		}

		/// <summary>
		/// Skips a null field and an instance that is already STOPPED. Otherwise it stops the
		/// instance with stopMode and releases it; with ALLOWFADEOUT, FMOD lets the fade finish
		/// before freeing the instance.
		/// </summary>
		private static void StopEventInstance(ref EventInstance eventInstance, STOP_MODE stopMode = STOP_MODE.IMMEDIATE)
		{
			if (eventInstance != null)
			{
				PLAYBACK_STATE state;
				eventInstance.getPlaybackState(out state);
				if (state != PLAYBACK_STATE.STOPPED)
				{
					eventInstance.stop(stopMode);
					eventInstance.release();
				}
			}
		}

		/// <summary>
		/// Clears current music and ambience, then, unless MuteMusic is set, picks the track by
		/// level parity. Level 4 gives 4 % 2 == 0 and so BGM_EVEN, level 3 gives BGM_ODD, and a
		/// negative odd level such as -3 gives -1 and also BGM_ODD. The beach ambience then starts
		/// through PlayAmbient.
		/// </summary>
		public static void PlayLevelBGM(int level)
		{
			StopAllMusic();

			if(GameConfigurations.Instance.MuteMusic == false)
			{
				mBGMEventInstance = (level %2 == 0) ? RuntimeManager.CreateInstance(mEventGUIDList["event:/BGM/BGM_EVEN"]) : RuntimeManager.CreateInstance(mEventGUIDList["event:/BGM/BGM_ODD"]);
				mAmbientEventInstance = RuntimeManager.CreateInstance(mEventGUIDList["event:/AMBIENT/AMB_BEACH"]);
				mBGMEventInstance.start();
				PlayAmbient();
			}
		}

		/// <summary>
		/// Creates and starts a fresh beach ambience instance on each call, gated by MuteMusic like
		/// the music methods.
		/// </summary>
		public static void PlayAmbient()
		{
			if (GameConfigurations.Instance.MuteMusic == false)
			{
				mAmbientEventInstance = RuntimeManager.CreateInstance(mEventGUIDList["event:/AMBIENT/AMB_BEACH"]);
				mAmbientEventInstance.start();
			}
		}

		/// <summary>
		/// Stops only the BGM instance, leaving ambience running, then starts the boss track unless
		/// music is muted. The blowfish and shaman intros use it for this reason.
		/// </summary>
		public static void PlayBossBGM()
		{
			StopEventInstance(ref mBGMEventInstance);

			if (GameConfigurations.Instance.MuteMusic == false)
			{
				mBGMEventInstance = RuntimeManager.CreateInstance(mEventGUIDList["event:/BGM/BGM_BOSS"]);
				mBGMEventInstance.start();
			}
		}

		/// <summary>
		/// Unlike PlayBossBGM, this stops ambience as well as music before the cutscene track
		/// starts.
		/// </summary>
		public static void PlayCutsceneBGM()
		{
			StopAllMusic();

			if (GameConfigurations.Instance.MuteMusic == false)
			{
				mBGMEventInstance = RuntimeManager.CreateInstance(mEventGUIDList["event:/BGM/BGM_CUTSCENE"]);
				mBGMEventInstance.start();
			}
		}

		/// <summary>
		/// Same pattern for the map track; ambience is stopped and not started again here.
		/// </summary>
		public static void PlayMapBGM()
		{
			StopAllMusic();

			if (GameConfigurations.Instance.MuteMusic == false)
			{
				mBGMEventInstance = RuntimeManager.CreateInstance(mEventGUIDList["event:/BGM/BGM_MAP"]);
				mBGMEventInstance.start();
			}
		}

		#endregion

		#region Character

		/// <summary>
		/// forceSlime overrides the ground type. Water and Slime share the slime footstep, and any
		/// ground type without a case plays nothing.
		/// </summary>
		public static void PlayGroundWalk(GroundType groundType, bool forceSlime)
		{
			if (forceSlime)
			{
				PlayOneShot("event:/CHAR/CHR_WALKING_SLIME", Vector3.zero);
			}
			else
			{
				switch(groundType)
				{
					case GroundType.Grass:
						PlayOneShot("event:/CHAR/CHR_WALKING_GRASS", Vector3.zero);
						break;
					case GroundType.Wood:
						PlayOneShot("event:/CHAR/CHR_WALKING_WOOD", Vector3.zero);
						break;
					case GroundType.Water:
						PlayOneShot("event:/CHAR/CHR_WALKING_SLIME", Vector3.zero);
						break;
					case GroundType.Rock:
						PlayOneShot("event:/CHAR/CHR_WALKING_ROCK", Vector3.zero);
						break;
					case GroundType.Dirt:
						PlayOneShot("event:/CHAR/CHR_WALKING_DIRT", Vector3.zero);
						break;
					case GroundType.Slime:
						PlayOneShot("event:/CHAR/CHR_WALKING_SLIME", Vector3.zero);
						break;
					default:
						break;
				}
			}
		}

		/// <summary>
		/// Character one-shots that take a Vector3 play at the caller's world position; the
		/// parameterless ones below play at the origin.
		/// </summary>
		public static void PlayBushShake(Vector3 position)
		{
			PlayOneShot("event:/CHAR/CHR_BUSH_SHAKE", position);
		}

		public static void PlayHookCast()
		{
			PlayOneShot("event:/CHAR/CHR_HOOK_CAST_ROD", Vector3.zero);
		}

		public static void PlayHookCastShout()
		{
			PlayOneShot("event:/CHAR/CHR_HOOK_CAST_SHOUT", Vector3.zero);
		}

		public static void PlayHookConnect()
		{
			PlayOneShot("event:/CHAR/CHR_HOOK_CONNECT", Vector3.zero);
		}

		public static void PlayHookPull()
		{
			PlayOneShot("event:/CHAR/CHR_HOOK_PULL", Vector3.zero);
		}

		public static void PlayHookPullShout()
		{
			PlayOneShot("event:/CHAR/CHR_HOOK_PULL_SHOUT", Vector3.zero);
		}

		/// <summary>
		/// One method handles both edges: true starts the hook loop, and false lets it fade out.
		/// HookLoop belongs to the SharedGameplay bank, and there is no null check, so that bank
		/// must be loaded.
		/// </summary>
		public static void PlayHookLoop(bool isCasting)
		{
			if (isCasting)
			{
				GetEventInstance(eLoopingSoundsIDs.HookLoop).start();
			}
			else
			{
				GetEventInstance(eLoopingSoundsIDs.HookLoop).stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
			}
		}

		public static void PlayCharacterDamageTakenShout()
		{
			PlayOneShot("event:/CHAR/CHR_DMG_TAKEN_SHOUT", Vector3.zero);
		}

		public static void PlayAttackHit()
		{
			PlayOneShot("event:/CHAR/CHR_ATK_HIT", Vector3.zero);
		}

		public static void PlayStoneHit(Vector3 position)
		{
			PlayOneShot("event:/CHAR/CHR_HIT_COLLISION", position);
		}

		public static void PlayHookBlock()
		{
			PlayOneShot("event:/CHAR/CHR_HOOK_BLOCK", Vector3.zero);
		}

		public static void PlayAttackShout()
		{
			PlayOneShot("event:/CHAR/CHR_ATK_SHOUT", Vector3.zero);
		}

		public static void PlayAttackSwing()
		{
			PlayOneShot("event:/CHAR/CHR_ATK_SWING", Vector3.zero);
		}

		public static void PlayCharacterDeath(Vector3 position)
		{
			PlayOneShot("event:/CHAR/CHR_DEATH", position);
		}

		public static void PlayCharacterLevelEndCelebration(Vector3 position)
		{
			PlayOneShot("event:/CHAR/CHR_LVL_END_CELEBRATION", Vector3.zero);
		}
		#endregion

		#region Enemy

		public static void PlayEnemyGenericDeath(Vector3 position)
		{
			PlayOneShot("event:/ENEMY/EN_GENERIC_DEATH", position);
		}

		public static void PlayArmoredFishWalk(Vector3 position)
		{
		}

		/// <summary>
		/// Plays only when entering aggro; passing false is silent. The zombie, piranha and jelly
		/// variants below follow the same rule.
		/// </summary>
		public static void PlayArmoredFishAggroChanged(Vector3 position, bool isInAggro)
		{
			if (isInAggro)
				PlayOneShot ("event:/ENEMY/EN_SMP_AGGRO_ON", position);
		}

		public static void PlayArmoredFishAttackShout(Vector3 position)
		{
			PlayOneShot ("event:/ENEMY/EN_SMP_ATK_SHOUT", position);
		}

		public static void PlayArmoredFishAttackSwing(Vector3 position)
		{
			PlayOneShot ("event:/ENEMY/EN_SMP_ATK_SWING", position);
		}

		public static void PlayArmoredFishAttackHit(Vector3 position)
		{
			PlayOneShot ("event:/ENEMY/EN_SMP_ATK_HIT", position);
		}

		public static void PlayArmoredFishDamageTaken(Vector3 position)
		{
			PlayOneShot ("event:/ENEMY/EN_SMP_DMG_TAKEN_SHOUT", position);
		}

		public static void PlayArmoredFishPull(Vector3 position)
		{
			PlayOneShot ("event:/ENEMY/EN_SMP_SELF_PULL", position);
		}

		public static void PlayArmoredFishDeath(Vector3 position)
		{
			PlayOneShot ("event:/ENEMY/EN_SMP_DEATH", position);
		}

		public static void PlayRangedShot(Vector3 position)
		{
			PlayOneShot ("event:/ENEMY/EN_RNG_SHOOT", position);
		}

		public static void PlayRangedDamageTaken(Vector3 position)
		{
			PlayOneShot ("event:/ENEMY/EN_RNG_DMG_TAKEN_SHOUT", position);
		}

		public static void PlayRangedSelfPull(Vector3 position)
		{
			PlayOneShot ("event:/ENEMY/EN_RNG_SELF_PULL", position);
		}

		public static void PlayRangedWindUp(Vector3 position)
		{
			PlayOneShot ("event:/ENEMY/EN_RNG_WINDUP", position);
		}

		public static void PlayRangedDeath(Vector3 position)
		{
			PlayOneShot ("event:/ENEMY/EN_RNG_DEATH", position);
		}

		/// <summary>
		/// One entry point for both changes: true plays the inflate sound and false plays the
		/// deflate sound.
		/// </summary>
		public static void PlayBlowfishDimensionChange(Vector3 position, bool isInflated)
		{
			if (isInflated)
				PlayOneShot ("event:/ENEMY/EN_BLW_INFLATE", position);
			else
				PlayOneShot ("event:/ENEMY/EN_BLW_DEFLATE", position);
		}

		public static void PlayBlowfishDeflect(Vector3 position)
		{
			PlayOneShot ("event:/ENEMY/EN_BLW_DEFLECT", position);
		}

		public static void PlayBlowfishPull(Vector3 position)
		{
			PlayOneShot ("event:/ENEMY/EN_BLW_SELF_PULL", position);
		}

		public static void PlayBlowfishDamageTaken(Vector3 position)
		{
			PlayOneShot ("event:/ENEMY/EN_BLW_DMG_TAKEN_SHOUT", position);
		}

		public static void PlayBlowfishDeath(Vector3 position)
		{
			PlayOneShot ("event:/ENEMY/EN_BLW_DEATH", position);
		}

		public static void PlayBlowfishAggroOn(Vector3 position)
		{
			PlayOneShot ("event:/ENEMY/EN_BLW_AGGRO_ON", position);
		}

		public static void PlayZombieFishAggroChanged(Vector3 position, bool isInAggro)
		{
			if (isInAggro)
				PlayOneShot ("event:/ENEMY/EN_ZMB_AGGRO_ON", position);
		}

		public static void PlayZombieFishAttackShout(Vector3 position)
		{
			PlayOneShot ("event:/ENEMY/EN_ZMB_ATK_SHOUT", position);
		}

		/// <summary>
		/// Uses the armored fish swing event; the GUID table has no zombie swing entry.
		/// </summary>
		public static void PlayZombieFishAttackSwing(Vector3 position)
		{
			PlayOneShot ("event:/ENEMY/EN_SMP_ATK_SWING", position);
		}

		public static void PlayZombieFishAttackHit(Vector3 position)
		{
			PlayOneShot ("event:/ENEMY/EN_ZMB_ATK_HIT", position);
		}

		public static void PlayZombieFishDamageTaken(Vector3 position)
		{
			PlayOneShot ("event:/ENEMY/EN_ZMB_DMG_TAKEN_SHOUT", position);
		}

		public static void PlayZombieFishPull(Vector3 position)
		{
			PlayOneShot ("event:/ENEMY/EN_ZMB_SELF_PULL", position);
		}

		public static void PlayZombieFishDeath(Vector3 position)
		{
			PlayOneShot ("event:/ENEMY/EN_ZMB_DEATH", position);
		}
		
		public static void PlaySlimePreAttack(Vector3 position)
		{
			PlayOneShot ("event:/ENEMY/EN_SLM_PRE_ATTACK", position);
		}

		public static void PlaySlimeAttack(Vector3 position)
		{
			PlayOneShot ("event:/ENEMY/EN_SLM_ATK", position);
		}
		
		public static void PlaySlimeWalk(Vector3 position)
		{
			PlayOneShot ("event:/ENEMY/EN_SLM_WALK", position);
		}

		public static void PlaySlimeDeath(Vector3 position)
		{
			PlayOneShot ("event:/ENEMY/EN_SLM_DEATH", position);
		}

		public static void PlaySlimeDivide(Vector3 position)
		{
			PlayOneShot ("event:/ENEMY/EN_SLM_DIVIDE", position);
		}

		public static void PlaySlimeDamageTaken(Vector3 position)
		{
			PlayOneShot ("event:/ENEMY/EN_SLM_DMG_TAKEN_SHOUT", position);
		}

		public static void PlaySlimeHit(Vector3 position)
		{
		}

		public static void PlaySlimeSelfPull(Vector3 position)
		{
			PlayOneShot ("event:/ENEMY/EN_SLM_SELF_PULL", position);
		}

		public static void PlayRangedShieldShoot(Vector3 position)
		{
			PlayOneShot ("event:/ENEMY/EN_RSH_SHOOT", position);
		}

		public static void PlayRangedShieldShieldOn(Vector3 position)
		{
			PlayOneShot ("event:/ENEMY/EN_RSH_SHIELD_ON", position);
		}

		public static void PlayRangedShieldShieldOff(Vector3 position)
		{
			PlayOneShot ("event:/ENEMY/EN_RSH_SHIELD_OFF", position);
		}

		public static void PlayRangedShieldDamageTaken(Vector3 position)
		{
			PlayOneShot ("event:/ENEMY/EN_RSH_DMG_TAKEN_SHOUT", position);
		}

		public static void PlayRangedShieldSelfPull(Vector3 position)
		{
			PlayOneShot ("event:/ENEMY/EN_RSH_SELF_PULL", position);
		}

		public static void PlayRangedShieldDeath(Vector3 position)
		{
			PlayOneShot ("event:/ENEMY/EN_RSH_DEATH", position);
		}

		public static void PlayRangedShieldAggroOn(Vector3 position)
		{
			PlayOneShot ("event:/ENEMY/EN_RSH_AGGRO_ON", position);
		}
		
		public static void PlayPiranhaFishAggroChanged(Vector3 position, bool isInAggro)
		{
			if (isInAggro)
				PlayOneShot ("event:/ENEMY/EN_AXE_AGGRO_ON", position);
		}

		public static void PlayPiranhaFishAttackShout(Vector3 position)
		{
			PlayOneShot ("event:/ENEMY/EN_AXE_ATK_SHOUT", position);
		}

		/// <summary>
		/// Also uses the armored fish swing event; the table has no swing entry under the piranha's
		/// prefix.
		/// </summary>
		public static void PlayPiranhaFishAttackSwing(Vector3 position)
		{
			PlayOneShot ("event:/ENEMY/EN_SMP_ATK_SWING", position);
		}

		public static void PlayPiranhaFishAttackHit(Vector3 position)
		{
			PlayOneShot ("event:/ENEMY/EN_SMP_ATK_SWING", position);
		}

		public static void PlayPiranhaFishDamageTaken(Vector3 position)
		{
			PlayOneShot ("event:/ENEMY/EN_AXE_DMG_TAKEN_SHOUT", position);
		}

		public static void PlayPiranhaFishPull(Vector3 position)
		{
			PlayOneShot ("event:/ENEMY/EN_AXE_SELF_PULL", position);
		}

		public static void PlayPiranhaFishDeath(Vector3 position)
		{
			PlayOneShot ("event:/ENEMY/EN_AXE_DEATH", position);
		}

		public static void PlayJellyWalk(Vector3 position)
		{
			PlayOneShot ("event:/ENEMY/EN_JLY_WALK", position);
		}

		public static void PlayJellyDmgTakenShout(Vector3 position)
		{
			PlayOneShot ("event:/ENEMY/EN_JLY_DMG_TAKEN_SHOUT", position);
		}

		public static void PlayJellyPreAttack(Vector3 position)
		{
			PlayOneShot ("event:/ENEMY/EN_JLY_PRE_ATTACK", position);
		}

		/// <summary>
		/// Attack and wave are two separate one-shots started together at the same position.
		/// </summary>
		public static void PlayJellyAttack(Vector3 position)
		{
			PlayOneShot ("event:/ENEMY/EN_JLY_ATTACK", position);
            PlayOneShot("event:/ENEMY/EN_JLY_WAVE", position);
        }

		public static void PlayJellyDeath(Vector3 position)
		{
			PlayOneShot ("event:/ENEMY/EN_JLY_DEATH", position);
		}

		public static void PlayJellyAggroChanged(Vector3 position, bool isInAggro)
		{
			if (isInAggro)
				PlayOneShot ("event:/ENEMY/EN_JLY_AGGRO_ON", position);
		}

		public static void PlayJellySelfPull(Vector3 position)
		{
			PlayOneShot ("event:/ENEMY/EN_JLY_SELF_PULL", position);
		}

		public static void PlaySpikeFishShoot(Vector3 position)
		{
			PlayOneShot ("event:/ENEMY/EN_PUF_SHOOT");
		}
		#endregion

		#region Boss
		#region Blowfish
		/// <summary>
		/// Moves the Chapter1 idle loop to the given position and then starts it. No other method
		/// moves this instance, so it keeps the position given at start.
		/// </summary>
		public static void BlwIdle(Vector3 position)
		{
			GetEventInstance(eLoopingSoundsIDs.BlwBossIdle).set3DAttributes(RuntimeUtils.To3DAttributes(position));
			GetEventInstance(eLoopingSoundsIDs.BlwBossIdle).start();
		}

		public static void BlwIdleStop()
		{
			GetEventInstance(eLoopingSoundsIDs.BlwBossIdle).stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
		}

		/// <summary>
		/// Boss sounds go through PlayPausableOneShot so they freeze when the game pauses, unlike
		/// the character and enemy one-shots above.
		/// </summary>
		public static void BlwAttack01(Vector3 position)
		{
			PlayPausableOneShot("event:/BLOWFISHBOSS/BS_BLW_ATK_01", position);
		}

		public static void BlwDamage(Vector3 position)
		{
			PlayOneShot("event:/BLOWFISHBOSS/BS_BLW_DMG", position);
		}

		/// <summary>
		/// Ends the fight's audio: the dying sound starts while the boss loop and the BGM fade out.
		/// Ambience keeps playing.
		/// </summary>
		public static void BlwDying(Vector3 position)
		{
			PlayOneShot("event:/BLOWFISHBOSS/BS_BLW_DYING", position);

			GetEventInstance(eLoopingSoundsIDs.BlwBossLoop).stop(STOP_MODE.ALLOWFADEOUT);
			StopEventInstance(ref mBGMEventInstance, STOP_MODE.ALLOWFADEOUT);
		}

		public static void BlwAttack02Pre(Vector3 position)
		{
			PlayPausableOneShot("event:/BLOWFISHBOSS/BS_BLW_ATK_02_PRE", position);
		}

		public static void BlwAttack02Charge(Vector3 position)
		{
			PlayPausableOneShot("event:/BLOWFISHBOSS/BS_BLW_ATK_02_CHARGE", position);
		}

		public static void BlwAttack02Jump(Vector3 position)
		{
			PlayPausableOneShot("event:/BLOWFISHBOSS/BS_BLW_ATK_02_JUMP", position);
		}

		public static void BlwAttack02Strike(Vector3 position)
		{
			PlayPausableOneShot("event:/BLOWFISHBOSS/BS_BLW_ATK_02_STRIKE", position);
		}

		public static void BlwAttack03Charge(Vector3 position)
		{
			PlayPausableOneShot("event:/BLOWFISHBOSS/BS_BLW_ATK_03_CHARGE", position);
		}

		/// <summary>
		/// Uses the same position-then-start pattern as BlwIdle, but for the run loop;
		/// BlwAttack03RunStop cuts it off immediately.
		/// </summary>
		public static void BlwAttack03Run(Vector3 position) 
		{
			GetEventInstance(eLoopingSoundsIDs.BlwBossRun).set3DAttributes(RuntimeUtils.To3DAttributes(position));
			GetEventInstance(eLoopingSoundsIDs.BlwBossRun).start();
		}

		public static void BlwAttack03RunStop()
		{
			GetEventInstance(eLoopingSoundsIDs.BlwBossRun).stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
		}

		public static void BlwAttack03End(Vector3 position)
		{
			PlayPausableOneShot("event:/BLOWFISHBOSS/BS_BLW_ATK_03_END", position);
		}

		public static void BlwAttack05(Vector3 position)
		{
			PlayPausableOneShot("event:/BLOWFISHBOSS/BS_BLW_ATK_05", position);
		}

		/// <summary>
		/// Starts the boss loop that BlwDying later fades out. That loop's position is never set
		/// here.
		/// </summary>
		public static void BlwIntro01(Vector3 position)
		{
			PlayPausableOneShot("event:/BLOWFISHBOSS/BS_BLW_INTRO_01", position);
			GetEventInstance(eLoopingSoundsIDs.BlwBossLoop).start();
		}

		public static void BlwIntro02(Vector3 position)
		{
			// Switches to boss music before the second intro sound.
			PlayBossBGM();
			PlayPausableOneShot("event:/BLOWFISHBOSS/BS_BLW_INTRO_02", position);
		}

		public static void BlwWalk(Vector3 position)
		{
			PlayPausableOneShot("event:/BLOWFISHBOSS/BS_BLW_WALK", position);
		}
		#endregion
		#region Shaman
		/// <summary>
		/// Plays the intro sound first, then boss music through PlayBossBGM, which keeps ambience
		/// running.
		/// </summary>
		public static void ShmIntro(Vector3 position)
		{
			PlayPausableOneShot("event:/SHAMANBOSS/BS_SHM_INTRO", position);
			PlayBossBGM();
		}

		public static void ShmDisapear(Vector3 position)
		{
			PlayPausableOneShot("event:/SHAMANBOSS/BS_SHM_DISAPEAR", position);
		}

		public static void ShmMultiply(Vector3 position)
		{
			PlayPausableOneShot("event:/SHAMANBOSS/BS_SHM_MULTIPLY", position);
		}

		public static void ShmMoveStart(Vector3 position)
		{
			PlayPausableOneShot("event:/SHAMANBOSS/BS_SHM_MOVE_START", position);
		}

		public static void ShmMoveEnd(Vector3 position)
		{
			PlayPausableOneShot("event:/SHAMANBOSS/BS_SHM_MOVE_END", position);
		}

		/// <summary>
		/// Positions and starts the Chapter2 move loop. ShmUpdateMovePosition keeps it at the
		/// boss's location, and ShmMoveLoopStop fades it out.
		/// </summary>
		public static void ShmMoveLoopPlay(Vector3 position)
		{
			GetEventInstance(eLoopingSoundsIDs.ShmBossMove).set3DAttributes(RuntimeUtils.To3DAttributes(position));
			GetEventInstance(eLoopingSoundsIDs.ShmBossMove).start();
		}

		/// <summary>
		/// Only moves the instance; if the loop is stopped, nothing is heard.
		/// </summary>
		public static void ShmUpdateMovePosition(Vector3 position)
		{
			GetEventInstance(eLoopingSoundsIDs.ShmBossMove).set3DAttributes(RuntimeUtils.To3DAttributes(position));
		}

		public static void ShmMoveLoopStop()
		{
			GetEventInstance(eLoopingSoundsIDs.ShmBossMove).stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
		}

		public static void ShmIdle(Vector3 position)
		{
			PlayPausableOneShot("event:/SHAMANBOSS/BS_SHM_IDLE", position);
		}

		public static void ShmSfxLoopPlay(Vector3 position)
		{
			GetEventInstance(eLoopingSoundsIDs.ShmBossLoop).set3DAttributes(RuntimeUtils.To3DAttributes(position));
			GetEventInstance(eLoopingSoundsIDs.ShmBossLoop).start();
		}

		public static void ShmSfxLoopStop()
		{
			GetEventInstance(eLoopingSoundsIDs.ShmBossLoop).stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
		}

		public static void ShmRanged1(Vector3 position)
		{
			PlayPausableOneShot("event:/SHAMANBOSS/BS_SHM_RANGED_1", position);
		}

		public static void ShmRanged2(Vector3 position)
		{
			PlayPausableOneShot("event:/SHAMANBOSS/BS_SHM_RANGED_2", position);
		}

		public static void ShmRanged3(Vector3 position)
		{
			PlayPausableOneShot("event:/SHAMANBOSS/BS_SHM_RANGED_3", position);
		}

		public static void ShmConjuration(Vector3 position)
		{
			PlayPausableOneShot("event:/SHAMANBOSS/BS_SHM_CONJURATION", position);
		}

		public static void ShmOnHitTook(Vector3 position)
		{
			PlayPausableOneShot("event:/SHAMANBOSS/BS_SHM_HIT_TOOK", position);
		}

		/// <summary>
		/// Fades the BGM and both shaman loops, and leaves the dying one-shot to play out.
		/// </summary>
		public static void ShmDying(Vector3 position)
		{
			PlayPausableOneShot("event:/SHAMANBOSS/BS_SHM_DYING", position);
			StopEventInstance(ref mBGMEventInstance, STOP_MODE.ALLOWFADEOUT);
			GetEventInstance(eLoopingSoundsIDs.ShmBossLoop).stop(STOP_MODE.ALLOWFADEOUT);
			GetEventInstance(eLoopingSoundsIDs.ShmBossMove).stop(STOP_MODE.ALLOWFADEOUT);
		}
		#endregion
		#region Sky
		/// <summary>
		/// Each call creates a fresh pausable one-shot instead of using the SkyWingFlap looping
		/// instance made with the Chapter3 bank for the same path, so every flap gets its own
		/// instance.
		/// </summary>
		public static void SkyWingFlap(Vector3 position)
		{
			PlayPausableOneShot("event:/CYDEVEXBOSS/BS_SKY_WING_FLAP", position);
		}

		/// <summary>
		/// The sky boss sounds take no position; the parameterless PlayPausableOneShot places them
		/// at the origin.
		/// </summary>
		public static void SkyIntro01()
		{
			PlayPausableOneShot("event:/CYDEVEXBOSS/BS_SKY_INTRO_01");
		}

		public static void SkyIdle()
		{
			PlayPausableOneShot("event:/CYDEVEXBOSS/BS_SKY_IDLE");
		}

		public static void SkyPongCast()
		{
			PlayPausableOneShot("event:/CYDEVEXBOSS/BS_SKY_PONG_CAST");
		}

		public static void SkyPongBallHit()
		{
			PlayPausableOneShot("event:/CYDEVEXBOSS/BS_SKY_PONG_BALL_HIT");
		}

		public static void SkyPongReflected()
		{
			PlayPausableOneShot("event:/CYDEVEXBOSS/BS_SKY_PONG_REFLECTED");
		}

		public static void SkyPongDamageEnergy()
		{
			PlayPausableOneShot("event:/CYDEVEXBOSS/BS_SKY_PONG_DAMAGE_ENERGY");
		}

		public static void SkyPongDamagePlayerLaugh()
		{
			PlayPausableOneShot("event:/CYDEVEXBOSS/BS_SKY_PONG_DAMAGE_PLAYER_LAUGH");
		}

		public static void SkyPongDmgTaken()
		{
			PlayPausableOneShot("event:/CYDEVEXBOSS/BS_SKY_PONG_DMG_TAKEN");
		}

		public static void SkyPongBossFall()
		{
			PlayPausableOneShot("event:/CYDEVEXBOSS/BS_SKY_PONG_DAMAGE_BOSS_FALL");
		}

		public static void SkyPongRise()
		{
			PlayPausableOneShot("event:/CYDEVEXBOSS/BS_SKY_PONG_RISE");
		}
		public static void SkyPongBossStunned() 
		{
			PlayPausableOneShot("event:/CYDEVEXBOSS/BS_SKY_PONG_STUNNED");
		}

		public static void SkySpikeChange() 
		{
			PlayPausableOneShot("event:/CYDEVEXBOSS/BS_SKY_SPIKE_CHANGE");
		}

		public static void SkyRayCharge()
		{
			PlayPausableOneShot("event:/CYDEVEXBOSS/BS_SKY_RAY_CHARGE");
		}

		public static void SkyRayFire()
		{
			PlayPausableOneShot("event:/CYDEVEXBOSS/BS_SKY_RAY_FIRE");
		}

		public static void SkyShotCast()
		{
			PlayPausableOneShot("event:/CYDEVEXBOSS/BS_SKY_SHOT_CAST");
		}

		public static void SkyShotFire()
		{
			PlayPausableOneShot("event:/CYDEVEXBOSS/BS_SKY_SHOT_FIRE");
		}

		public static void SkyShotImpact()
		{
			PlayPausableOneShot("event:/CYDEVEXBOSS/BS_SKY_SHOT_IMPACT");
		}

		public static void SkyDamageTaken()
		{
			PlayPausableOneShot("event:/CYDEVEXBOSS/BS_SKY_DAMAGE_TAKEN");
		}

		/// <summary>
		/// The music fade starts before the death sound.
		/// </summary>
		public static void SkyDeath()
		{
			StopEventInstance(ref mBGMEventInstance, STOP_MODE.ALLOWFADEOUT);
			PlayPausableOneShot("event:/CYDEVEXBOSS/BS_SKY_DEATH");
		}
		#endregion
		#endregion

		#region Interface
		/// <summary>
		/// Looked up through the GUID table and played at the origin. The pause handler does not
		/// reach it.
		/// </summary>
		public static void PlayCheckpoint()
		{
			PlayOneShot("event:/INTERFACE/LVL_CHECKPOINT");
		}
		#endregion

		#region Puzzle

		/// <summary>
		/// Starts the instance first and positions it afterwards, the reverse order of the boss
		/// loops. StatueMove is registered under the Chapter1 bank, which must be loaded.
		/// </summary>
		public static void PlayStatueMove(Vector3 position)
		{
			GetEventInstance(eLoopingSoundsIDs.StatueMove).start();
			GetEventInstance(eLoopingSoundsIDs.StatueMove).set3DAttributes(RuntimeUtils.To3DAttributes(position));
		}

		public static void StopStatueMove()
		{
			GetEventInstance(eLoopingSoundsIDs.StatueMove).stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
		}

		public static void PlayChimeSolved()
		{
			PlayOneShot("event:/PUZZLE/PZ_SOLVE_CHIME", Vector3.zero);
		}

		public static void PlaySpikeTurretShot(Vector3 position)
		{
			PlayOneShot("event:/TRAP/TR_BLW_SHOOT", position);
		}

		public static void PlaySpikeShotHit(Vector3 position)
		{
			PlayOneShot("event:/ENEMY/EN_PROJECTILE_HIT", position);
		}
		public static void PlaySpikesUp(Vector3 position)
		{
			PlayOneShot("event:/TRAP/TR_SPK_UP", position);
		}

		public static void PlaySpikesDown(Vector3 position)
		{
			PlayOneShot("event:/TRAP/TR_SPK_DOWN", position);
		}

		public static void PlayDoorClose(Vector3 position)
		{
			PlayOneShot("event:/PUZZLE/PZ_DOOR_CLOSE", position);
		}

		public static void PlayDoorOpen(Vector3 position)
		{
			PlayOneShot("event:/PUZZLE/PZ_DOOR_OPEN", position);
		}

		public static void PlayButtonUp(Vector3 position)
		{
			PlayOneShot("event:/PUZZLE/PZ_BUTTON_UP", position);
		}

		public static void PlayButtonDown(Vector3 position)
		{
			PlayOneShot("event:/PUZZLE/PZ_BUTTON_DOWN", position);
		}

		/// <summary>
		/// Resets the "double" parameter to 0 on every call, and starts the shared switch loop only
		/// when it is not PLAYING, so repeated presses keep one running loop. For example, a second
		/// press while the loop plays sets 0 and returns, while a press after StopTimedSwitchLoop
		/// starts it again. SwitchLoop belongs to the SharedGameplay bank.
		/// </summary>
		public static void PlayTimedSwitchLoop()
		{
			EventInstance timedSwitchInstance = GetEventInstance(eLoopingSoundsIDs.SwitchLoop);
			timedSwitchInstance.setParameterValue("double", 0);

			FMOD.Studio.PLAYBACK_STATE state;
			timedSwitchInstance.getPlaybackState(out state);
			if (state != PLAYBACK_STATE.PLAYING)
			{
				timedSwitchInstance.start();
			}
		}

		/// <summary>
		/// Sets "double" to 1 on the loop; the next PlayTimedSwitchLoop or StopTimedSwitchLoop sets
		/// it back to 0.
		/// </summary>
		public static void PlayDoubleTimeSwitch()
		{
			GetEventInstance(eLoopingSoundsIDs.SwitchLoop).setParameterValue("double", 1);
		}

		public static void StopTimedSwitchLoop()
		{
			// Stops the loop at once and resets the parameter, so a later start begins with
			// "double" at 0.
			GetEventInstance(eLoopingSoundsIDs.SwitchLoop).stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
			GetEventInstance(eLoopingSoundsIDs.SwitchLoop).setParameterValue("double", 0);
		}

		public static void PlayFireballTurretShot(Vector3 position)
		{
			PlayOneShot("event:/TRAP/TR_FIR_SHOOT", position);
		}

		public static void PlayFireballHit(Vector3 position)
		{
			PlayOneShot("event:/TRAP/TR_FIR_HIT", position);
		}

		public static void PlayTimedSwitchPressed(Vector3 position)
		{
			PlayOneShot("event:/PUZZLE/PZ_SWITCH_CHANGED", position);
		}

		/// <summary>
		/// Timed and colored switches share the switch-changed event.
		/// </summary>
		public static void PlayColoredSwitchPressed(Vector3 position)
		{
			PlayOneShot("event:/PUZZLE/PZ_SWITCH_CHANGED", position);
		}

		public static void PlayEnergyTurretActivate(Vector3 position)
		{
			PlayOneShot("event:/TRAP/TR_ENR_ACTIVATE", position);
		}

		public static void PlayEnergyTurretDeactivate(Vector3 position)
		{
			PlayOneShot("event:/TRAP/TR_ENR_DEACTIVATE", position);
		}

		public static void PlayEnergyTurretOrbSpawn(Vector3 position)
		{
			PlayOneShot("event:/TRAP/TR_ENR_SPAWN", position);
		}

		/// <summary>
		/// Orb cast and orb reflect both use the sky boss pong ball-hit event.
		/// </summary>
		public static void PlayEnergyTurretOrbCast(Vector3 position)
		{
			PlayOneShot("event:/CYDEVEXBOSS/BS_SKY_PONG_BALL_HIT", position);
		}

		public static void PlayEnergyTurretOrbReflect(Vector3 position)
		{
			PlayOneShot("event:/CYDEVEXBOSS/BS_SKY_PONG_BALL_HIT", position);
		}

		public static void PlayEnergyTurretDestroyed(Vector3 position)
		{
			PlayOneShot("event:/TRAP/TR_ENR_DESTROYED", position);
		}

		/// <summary>
		/// Creates the instance for an id from the event path on first use and reuses it
		/// afterwards, so a platform that starts and stops many times keeps one instance. The
		/// position is set before start.
		/// </summary>
		public static void PlayMovingPlatform(int id, Vector3 position)
		{
			if (!mMovingPlatformsEvents.ContainsKey (id)) {
				mMovingPlatformsEvents[id] = RuntimeManager.CreateInstance ("event:/ELEMENT/EL_MOVING_PLATFORM_MOVE");
			}
			
			UpdateMovingPlatformPosition (id, position);

			mMovingPlatformsEvents[id].start ();
		}

		/// <summary>
		/// Indexes the dictionary directly, so it throws KeyNotFoundException for an id
		/// PlayMovingPlatform has not registered, including an id removed when StopAllLoopingSounds
		/// cleared the dictionary.
		/// </summary>
		public static void UpdateMovingPlatformPosition(int id, Vector3 position)
		{
            mMovingPlatformsEvents[id].set3DAttributes(RuntimeUtils.To3DAttributes(position));
		}

		/// <summary>
		/// Stops without releasing, which keeps the instance for the next PlayMovingPlatform with
		/// this id, then plays the stop one-shot at the given position. An unknown id throws, as in
		/// UpdateMovingPlatformPosition.
		/// </summary>
		public static void StopMovingPlatform(int id, Vector3 position)
		{
			mMovingPlatformsEvents[id].stop(STOP_MODE.IMMEDIATE);

			PlayOneShot ("event:/ELEMENT/EL_MOVING_PLATFORM_STOP", position);
		}

		private static void ClearMovingPlatformDictionary()
		{
			EmptyEventDictionary(ref mMovingPlatformsEvents);
		}

		/// <summary>
		/// Uses the same lazy per-id pattern. The position is set on each start, and no method
		/// moves it while it plays.
		/// </summary>
		public static void PlayRotatoryTrap(int id, Vector3 position)
		{
			if (!mRotatoryTrapEvents.ContainsKey (id)) {
				mRotatoryTrapEvents[id] = RuntimeManager.CreateInstance ("event:/TRAP/TR_ROT_LOOP");
			}
			
            mRotatoryTrapEvents[id].set3DAttributes(RuntimeUtils.To3DAttributes(position));
			mRotatoryTrapEvents[id].start ();
		}

		/// <summary>
		/// Unlike StopMovingPlatform, this ignores an unknown id and plays no stop one-shot.
		/// </summary>
		public static void StopRotatoryTrap(int id)
		{
			if(mRotatoryTrapEvents.ContainsKey (id))
				mRotatoryTrapEvents [id].stop (STOP_MODE.IMMEDIATE);
		}

		private static void ClearRotatoryTrapDictionary()
		{
			EmptyEventDictionary(ref mRotatoryTrapEvents);
		}

		/// <summary>
		/// Uses the same per-id pattern as PlayMovingPlatform, with the spiked block move event.
		/// </summary>
		public static void PlaySpikedBlock(int id, Vector3 position)
		{
			if (!mSpikedBlockEventDictionary.ContainsKey (id))
				mSpikedBlockEventDictionary [id] = RuntimeManager.CreateInstance ("event:/TRAP/TR_SPK_BLOCK_MOVE");
			
			UpdateSpikedBlockPosition (id, position);

			mSpikedBlockEventDictionary[id].start ();
		}

		public static void UpdateSpikedBlockPosition(int id, Vector3 position)
		{
            mSpikedBlockEventDictionary[id].set3DAttributes(RuntimeUtils.To3DAttributes(position));
		}

		/// <summary>
		/// Stops without releasing, then plays the stop sound at the given position; an unknown id
		/// throws.
		/// </summary>
		public static void StopSpikedBlock(int id, Vector3 position)
		{
			mSpikedBlockEventDictionary [id].stop (STOP_MODE.IMMEDIATE);

			PlayOneShot ("event:/TRAP/TR_SPK_BLOCK_STOP", position);
		}

		private static void ClearSpikedBlockDictionary()
		{
			EmptyEventDictionary(ref mSpikedBlockEventDictionary);
		}
		#endregion

		#region Element
		public static void PlayTotemHit(Vector3 position)
		{
			PlayOneShot("event:/ELEMENT/EL_TOTEM_HIT", position);
		}

		/// <summary>
		/// Also fades out the BGM, leaving ambience playing.
		/// </summary>
		public static void PlayTotemDestroyed(Vector3 position)
		{
			PlayOneShot("event:/ELEMENT/EL_TOTEM_DESTROY", position);
			StopEventInstance(ref mBGMEventInstance, STOP_MODE.ALLOWFADEOUT);
		}

		public static void PlayChestHit(Vector3 position)
		{
			PlayOneShot("event:/ELEMENT/EL_CHEST_HIT", position);
		}

		public static void PlayChestDestroyed(Vector3 position)
		{
			PlayOneShot("event:/ELEMENT/EL_CHEST_DESTROY", position);
		}

		public static void PlayChestGlow(Vector3 position)
		{
			PlayOneShot("event:/ELEMENT/EL_CHEST_ITEM_GLOWING", position);
		}
		#endregion
		#region Interface

		public static void PlayLevelEndJingle()
		{
			PlayOneShot("event:/INTERFACE/LVL_END_JINGLE", Vector3.zero);
		}

		public static void PlayLevelEndWhiteFadeIn()
		{
			PlayOneShot("event:/INTERFACE/LVL_END_WHITE_FADE_IN", Vector3.zero);
		}

		public static void PlayLevelEndWhiteFadeOut()
		{
			PlayOneShot("event:/INTERFACE/LVL_END_WHITE_FADE_OUT", Vector3.zero);
		}

		public static void PlayLevelSelectMiniTotemBroken()
		{
			PlayOneShot("event:/INTERFACE/LVL_END_TOMEM_BREAK", Vector3.zero);
		}

		public static void PlayLevelSelectPathDotAppear()
		{
			PlayOneShot("event:/INTERFACE/LVL_END_PATH_DOT_APPEAR", Vector3.zero);
		}

		public static void PlayLevelSelectNextLevelAppear()
		{
			PlayOneShot("event:/INTERFACE/LVL_END_NEXT_LEVEL_APPEAR", Vector3.zero);
		}

		/// <summary>
		/// Starts the LevelSelect bank's whale loop; that bank must be loaded, or the instance is
		/// null.
		/// </summary>
		public static void PlayLevelSelectWhaleMoveStarted()
		{
			GetEventInstance (eLoopingSoundsIDs.WhaleLoop).start ();
		}

		/// <summary>
		/// Fades the loop out and plays the move-end one-shot at the same time.
		/// </summary>
		public static void PlayLevelSelectWhaleMoveEnded()
		{
			GetEventInstance (eLoopingSoundsIDs.WhaleLoop).stop (STOP_MODE.ALLOWFADEOUT);
			PlayOneShot("event:/INTERFACE/MAP_LEVEL_MOVE_ANIMATION_END", Vector3.zero);
		}

		public static void PlayLevelSelectLevelSelected()
		{
			PlayOneShot("event:/INTERFACE/MAP_LEVEL_SELECT", Vector3.zero);
		}

		public static void PlayLevelSelectLevelConfirmed()
		{
		}

		public static void PlayLevelSelectLevelEnter()
		{
			PlayOneShot("event:/INTERFACE/MAP_LEVEL_ENTER", Vector3.zero);
		}

		public static void PlayWhaleSpeechOpen()
		{
			PlayOneShot("event:/INTERFACE/GUI_WHALE_SPEECH_OPEN", Vector3.zero);
		}

		public static void PlayWhaleSpeechTextBegin()
		{
			PlayOneShot("event:/INTERFACE/GUI_WHALE_SPEECH_TEXT_BEGIN", Vector3.zero);
		}

		/// <summary>
		/// Closing the speech, settings and item windows all use the map back event, and opening
		/// the settings or item windows uses the map confirm event.
		/// </summary>
		public static void PlayWhaleSpeechClose()
		{
			PlayOneShot("event:/INTERFACE/MAP_LEVEL_BACK", Vector3.zero);
		}

		public static void PlaySettingsOpen()
		{
			PlayOneShot("event:/INTERFACE/MAP_LEVEL_CONFIRM", Vector3.zero);
		}

		public static void PlaySettingsClose()
		{
			PlayOneShot("event:/INTERFACE/MAP_LEVEL_BACK", Vector3.zero);
		}

		public static void PlayItemCategoriesWindowOpened()
		{
			PlayOneShot("event:/INTERFACE/MAP_LEVEL_CONFIRM", Vector3.zero);
		}

		public static void PlayItemCategoriesWindowClosed()
		{
			PlayOneShot("event:/INTERFACE/MAP_LEVEL_BACK", Vector3.zero);
		}

		/// <summary>
		/// Plays the window's own open sound together with the shared menu-open sound; the rod and
		/// hook windows below do the same.
		/// </summary>
		public static void PlayOutfitSelectionWindowOpened()
		{
			PlayOneShot("event:/INTERFACE/MAP_EQUIP_OUTFIT_OPEN", Vector3.zero);
			PlayOneShot("event:/INTERFACE/MAP_EQUIP_MENU_OPEN", Vector3.zero);
		}

		public static void PlayOutfitSelectionWindowClosed()
		{
			PlayOneShot("event:/INTERFACE/MAP_EQUIP_MENU_CLOSE", Vector3.zero);
		}

		public static void PlayOutfitSelected()
		{
			PlayOneShot("event:/INTERFACE/MAP_EQUIP_OUTFIT_SELECTED", Vector3.zero);
		}

		public static void PlayRodSelectionWindowOpened()
		{
			PlayOneShot("event:/INTERFACE/MAP_EQUIP_ROD_OPEN", Vector3.zero);
			PlayOneShot("event:/INTERFACE/MAP_EQUIP_MENU_OPEN", Vector3.zero);
		}

		public static void PlayRodSelectionWindowClosed()
		{
			PlayOneShot("event:/INTERFACE/MAP_EQUIP_MENU_CLOSE", Vector3.zero);
		}

		public static void PlayRodSelected()
		{
			PlayOneShot("event:/INTERFACE/MAP_EQUIP_ROD_SELECTED", Vector3.zero);
		}

		public static void PlayHookSelectionWindowOpened()
		{
			PlayOneShot("event:/INTERFACE/MAP_EQUIP_HOOK_OPEN", Vector3.zero);
			PlayOneShot("event:/INTERFACE/MAP_EQUIP_MENU_OPEN", Vector3.zero);
		}

		public static void PlayHookSelectionWindowClosed()
		{
			PlayOneShot("event:/INTERFACE/MAP_EQUIP_MENU_CLOSE", Vector3.zero);
		}

		public static void PlayHookSelected()
		{
			PlayOneShot("event:/INTERFACE/MAP_EQUIP_HOOK_SELECTED", Vector3.zero);
		}

		public static void PlayGenericButtonDown()
		{
			PlayOneShot("event:/INTERFACE/GUI_GENERIC_BUTTON_DOWN", Vector3.zero);
		}

		/// <summary>
		/// Button up uses the forward button-up event.
		/// </summary>
		public static void PlayGenericButtonUp()
		{
			PlayOneShot("event:/INTERFACE/GUI_FORWARD_BUTTON_UP", Vector3.zero);
		}
		#endregion

		#region VoiceOver
		// Intro and Outro share the same voiceOverEvent object
		public static void PlayIntroCinematicVoiceOver(CinematicController.eSubtitles subtitleID)
		{
			// Take01 and Take01Ending begin a sequence by creating a fresh instance without
			// touching the field's previous value. Every later take stops and releases the current
			// take before creating its own. Starting with a later take while the field is still
			// null throws NullReferenceException. Subtitle IDs without a case leave the voice-over
			// as it is.
			switch (subtitleID)
			{
				case CinematicController.eSubtitles.Take01:
					mVoiceOverEventInstance = RuntimeManager.CreateInstance("event:/VO/INTRO_VO_1");
					mVoiceOverEventInstance.start();
					break;
				case CinematicController.eSubtitles.Take02:
					mVoiceOverEventInstance.stop(STOP_MODE.IMMEDIATE);
					mVoiceOverEventInstance.release();
					mVoiceOverEventInstance = RuntimeManager.CreateInstance("event:/VO/INTRO_VO_2");
					mVoiceOverEventInstance.start();
					break;
				case CinematicController.eSubtitles.Take03:
					mVoiceOverEventInstance.stop(STOP_MODE.IMMEDIATE);
					mVoiceOverEventInstance.release();
					mVoiceOverEventInstance = RuntimeManager.CreateInstance("event:/VO/INTRO_VO_3");
					mVoiceOverEventInstance.start();
					break;
				case CinematicController.eSubtitles.Take04:
					mVoiceOverEventInstance.stop(STOP_MODE.IMMEDIATE);
					mVoiceOverEventInstance.release();
					mVoiceOverEventInstance = RuntimeManager.CreateInstance("event:/VO/INTRO_VO_4");
					mVoiceOverEventInstance.start();
					break;
				case CinematicController.eSubtitles.Take05:
					mVoiceOverEventInstance.stop(STOP_MODE.IMMEDIATE);
					mVoiceOverEventInstance.release();
					mVoiceOverEventInstance = RuntimeManager.CreateInstance("event:/VO/INTRO_VO_5");
					mVoiceOverEventInstance.start();
					break;
				case CinematicController.eSubtitles.Take06:
					mVoiceOverEventInstance.stop(STOP_MODE.IMMEDIATE);
					mVoiceOverEventInstance.release();
					mVoiceOverEventInstance = RuntimeManager.CreateInstance("event:/VO/INTRO_VO_6");
					mVoiceOverEventInstance.start();
					break;
				case CinematicController.eSubtitles.Take07:
					mVoiceOverEventInstance.stop(STOP_MODE.IMMEDIATE);
					mVoiceOverEventInstance.release();
					mVoiceOverEventInstance = RuntimeManager.CreateInstance("event:/VO/INTRO_VO_7");
					mVoiceOverEventInstance.start();
					break;
				case CinematicController.eSubtitles.Take01Ending:
					mVoiceOverEventInstance = RuntimeManager.CreateInstance("event:/VO/OUTRO_VO_1");
					mVoiceOverEventInstance.start();
					break;
				case CinematicController.eSubtitles.Take02Ending:
					mVoiceOverEventInstance.stop(STOP_MODE.IMMEDIATE);
					mVoiceOverEventInstance.release();
					mVoiceOverEventInstance = RuntimeManager.CreateInstance("event:/VO/OUTRO_VO_2");
					mVoiceOverEventInstance.start();
					break;
				case CinematicController.eSubtitles.Take03Ending:
					mVoiceOverEventInstance.stop(STOP_MODE.IMMEDIATE);
					mVoiceOverEventInstance.release();
					mVoiceOverEventInstance = RuntimeManager.CreateInstance("event:/VO/OUTRO_VO_3");
					mVoiceOverEventInstance.start();
					break;
			}
		}

		/// <summary>
		/// Fades out and releases whichever take is current, intro or outro; a null field, before
		/// any take has played, is skipped.
		/// </summary>
		public static void OnIntroCinematicEnded()
		{
			if (mVoiceOverEventInstance != null)
			{
				mVoiceOverEventInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
				mVoiceOverEventInstance.release();
			}
		}
		#endregion
		/// <summary>
		/// Played at the origin through the GUID table, like the other element one-shots.
		/// </summary>
		public static void PlayHeartCollected()
		{
			PlayOneShot("event:/ELEMENT/EL_HEART_COLLECTED", Vector3.zero);
		}
	}
}
