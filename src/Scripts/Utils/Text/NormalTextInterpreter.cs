/*
 * Hands out a text one character per call: Begin resets the position, and the size is the number
 * of fragments.
 */
namespace peldador.Utils.Text
{
	public class NormalTextInterpreter : ITextInterpreter
	{
		private string mText;
		
		private int mIndex;
		
		public void Begin(string text)
		{
			mText = text;
			mIndex = 0;
		}
		
		public int GetTextSize()
		{
			return mText.Length;
		}
		
		public string GetNextFragmentToWrite()
		{
			return mText[mIndex++].ToString();
		}
	}
}
