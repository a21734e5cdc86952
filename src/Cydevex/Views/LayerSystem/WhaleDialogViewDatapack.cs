/*
 * Holds the localized talk keys for one dialog and hands them back one at a time, in the order
 * they were added.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using peldador.Cydevex.Views;
using peldador.Utils.LayerSystem;
using UnityEngine;

namespace peldador.Cydevex.Views.LayerSystemViews
{
	public class WhaleDialogViewDatapack
	{
		private Queue<String> mLocalizedTalkKeys = new Queue<string>();
		
		public int NumberOfRemainingTalkKeys { get { return mLocalizedTalkKeys.Count; } }
		public bool HasMoreTalks { get { return NumberOfRemainingTalkKeys > 0; } }
		
		public void AddTalkKey(string key)
		{
			mLocalizedTalkKeys.Enqueue(key);
		}
		
		public string GetNextTalkKey()
		{
			// Queue.Dequeue throws on an empty queue, so callers check HasMoreTalks first.
			return mLocalizedTalkKeys.Dequeue();
		}
	}
}
