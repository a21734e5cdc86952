/*
 * Defers actions to a later frame. Schedule records each action with the current Unity frame
 * count, and the per-frame Update runs and drops every entry whose recorded frame differs from the
 * current one.
 */
namespace peldador.Utils
{
	using System;
	using System.Collections.Generic;
	using UnityEngine;

	public class NextFrameSchedulePayload
	{
		private Action _mAction;
		private Int32 _mRegisteredFrameCount;

		public NextFrameSchedulePayload(Action action, Int32 registeredFrameCount)
		{
			_mAction = action;
			_mRegisteredFrameCount = registeredFrameCount;
		}

		public Action Action
		{
			get
			{
				return _mAction;
			}
		}

		public Int32 RegisteredFrameCount
		{
			get
			{
				return _mRegisteredFrameCount;
			}
		}
	}

	public static class NextFrameScheduler
	{
		private static GameObjectBridgeBehaviour sGameTimeBridge;
		private static List<NextFrameSchedulePayload> sSchedules = new List<NextFrameSchedulePayload>();

		public static void Create()
		{
			GameObject lGameObject = new GameObject("NextFrameScheduler");

			lGameObject.isStatic = true;
			UnityEngine.Object.DontDestroyOnLoad(lGameObject);

			sGameTimeBridge = lGameObject.AddComponent<GameObjectBridgeBehaviour>();
			// Only an Update callback is handed to the bridge.
			sGameTimeBridge.Initialize(Update);
		}

		private static void Update(Single aTime)
		{
			// We should not change the list during iteration.
			List<NextFrameSchedulePayload> lPayload = new List<NextFrameSchedulePayload>();
			Int32 lCurrentFrame = Time.frameCount;

			// An action scheduled from inside another action during this pass does not run now: it
			// is missing from the copy, and its frame count equals the current frame anyway.
			foreach (NextFrameSchedulePayload kvp in new List<NextFrameSchedulePayload>(sSchedules))
			{
				// We want to guarantee Action is only called in next frame, function was registered on current frame.
				if (lCurrentFrame != kvp.RegisteredFrameCount)
				{
					kvp.Action();

					// Remove item.
					lPayload.Add(kvp);
				}
			}

			foreach (NextFrameSchedulePayload lKVP in lPayload)
			{
				sSchedules.Remove(lKVP);
			}
		}

		public static void Schedule(Action action)
		{
			sSchedules.Add(new NextFrameSchedulePayload(action, Time.frameCount));
		}
	}
}
