/*
 * Types text out over time. Begin hands the text to the interpreter, raises StartedTyping and
 * starts a coroutine that waits the delay before each fragment and passes its characters to the
 * typing method. Reaching the end calls End(false). End stops the coroutine, has the typing method
 * type the whole string unless canceled, and raises FinishedTyping.
 */
using System;
using System.Collections;
using peldador.Utils.Text;
using UnityEngine;

namespace peldador.Utils.Typing
{
	public class TypingBehaviour : MonoBehaviour
	{
		public ITypingMethod TypingMethod { get; set; }
		
		public ITextInterpreter TextInterpreter { get; set; }
		
		public bool IsTyping { get; private set; }
		
		public event Action StartedTyping;
		
		public event Action<bool> FinishedTyping;
		
		private string mText;
		
		public void Begin(string text, float delay)
		{
			mText = text;
			TextInterpreter.Begin(text);
			IsTyping = true;
			
			if (StartedTyping != null)
			{
				StartedTyping();
			}
			
			StartCoroutine(Type(delay));
		}
		
		public void End(bool canceled)
		{
			StopAllCoroutines();
			
			if (!canceled)
			{
				TypingMethod.TypeAllString(mText);
			}
			
			IsTyping = false;
			
			if (FinishedTyping != null)
			{
				FinishedTyping(canceled);
			}
		}
		
		private IEnumerator Type(float delay)
		{
			int size = TextInterpreter.GetTextSize();
			
			for (int i = 0; i < size; i++)
			{
				yield return new WaitForSeconds(delay);
				
				foreach (char charToType in TextInterpreter.GetNextFragmentToWrite())
				{
					TypingMethod.Type(charToType);
				}
			}
			
			End(false);
		}
	}
}
