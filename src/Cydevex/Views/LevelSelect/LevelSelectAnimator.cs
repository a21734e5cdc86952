/*
 * Plays a batch of animatable elements one after another. AddElement collects elements, and Play
 * prepares each one, moves them into a queue, empties the collection and starts the first. Each
 * element gets a callback to run when its animation ends. The ended handler may take over and
 * resume later through the hang-up action; otherwise the next element is scheduled after the
 * interval. An empty queue raises AnimationsEnded and clears IsRunning.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using peldador.Utils;
using peldador.Utils.LayerSystem;
using peldador.tk2d;
using UnityEngine;

namespace peldador.Cydevex.Views.LevelSelect
{
	public class LevelSelectAnimator
	{
		/// <summary>
		/// A HashSet keeps each element once, and its enumeration order is not guaranteed, so play
		/// order may differ from add order.
		/// </summary>
		private HashSet<IAnimatableElement> mElements = new HashSet<IAnimatableElement>();
		private Queue<IAnimatableElement> mElementsQueue;
		/// <summary>
		/// Kept so that SetPaused and Stop can reach the step that is currently waiting on the
		/// scheduler.
		/// </summary>
		private peldador.Utils.SchedulePayload mNextAnimationSchedulePayload;
		
		private float mIntervalBetweenAnimations;
		private AnimationEndedHandler mOnAnimationEndedParser;
		
		public LevelSelectAnimator(float intervalBetweenAnimations, AnimationEndedHandler animationEndedParser)
		{
			mIntervalBetweenAnimations = intervalBetweenAnimations;
			mOnAnimationEndedParser = animationEndedParser;
		}
		
		public event Action AnimationsEnded;
		
		private bool _mIsRunning;
		public bool IsRunning { get { return _mIsRunning; } }
		
		private void OnAnimationsEnded()
		{
			_mIsRunning = false;
			Action handler = AnimationsEnded;
			if(handler != null)
				handler();
		}
		
		private void TryScheduleNextAnimation()
		{
			if(mElementsQueue.Count > 0)
			{
				mNextAnimationSchedulePayload = GameTimeScheduler.Schedule(
					GameTimeScheduler.ScheduleType.Normal, TryPlayAnimation,
					1, mIntervalBetweenAnimations
				);
			}
			else
			{
				OnAnimationsEnded();
			}
		}
		
		private void TryPlayAnimation()
		{
			if(mElementsQueue.Count > 0)
			{
				// Measured before the dequeue: with three elements queued, only the third sees a
				// count of 1.
				bool isLast = mElementsQueue.Count == 1;
				IAnimatableElement element = mElementsQueue.Dequeue();
				
				Action callback = ()=>{
					// If the handler returns true, it owns the continuation and must call the
					// hang-up action to keep the sequence going.
					if(!mOnAnimationEndedParser(element, TryScheduleNextAnimation))
						TryScheduleNextAnimation();
				};
				
				// An element that does not animate runs the callback at once, so the sequence
				// never stalls on it.
				if(!element.Animate(callback, mIntervalBetweenAnimations, isLast))
					callback();
			}
		}
		
		public void AddElement(IAnimatableElement element)
		{
			mElements.Add(element);
		}
		
		public void Play()
		{
			// A second Play during a run is ignored. Elements added meanwhile wait in mElements
			// for the next Play.
			if(!_mIsRunning)
			{
				_mIsRunning = true;
				
				mElementsQueue = new Queue<IAnimatableElement>();
				
				foreach(var element in mElements)
				{
					element.Prepare();
					mElementsQueue.Enqueue(element);
				}
				
				mElements.Clear();
				
				TryPlayAnimation();
			}
		}
		
		public void SetPaused(bool paused)
		{
			if(mNextAnimationSchedulePayload != null)
				mNextAnimationSchedulePayload.Paused = paused;
		}
		
		/// <summary>
		/// Cancels only the pending scheduled step. IsRunning stays set and AnimationsEnded is not
		/// raised.
		/// </summary>
		public void Stop()
		{
			if(mNextAnimationSchedulePayload != null)
				mNextAnimationSchedulePayload.Stop();
		}

		public delegate void AnimateElementHandler(IAnimatableElement element);
		public delegate bool AnimationEndedHandler(IAnimatableElement element, Action hangUpAction);
	}
}
