/*
 * Holds the controller command names as string constants.
 */
using UnityEngine;

namespace peldador.Cydevex.Controllers
{
	/// <summary>
	/// These values are const, so the compiler copies each one into every piece of code that reads
	/// it. Changing a string means rebuilding every caller that uses it.
	/// </summary>
	public static class Commands
	{
		public const string ATTACK_COMMAND = "ATTACK";
		public const string AIM_COMMAND = "AIM";
		public const string SETTINGS_COMMAND = "SETTINGS";
		public const string PAUSE_COMMAND = "PAUSE";
		public const string BACK_COMMAND = "BACK";
		public const string COMMIT_COMMAND = "COMMIT";
		public const string UP_COMMAND = "UP";
		public const string DOWN_COMMAND = "DOWN";
		public const string RIGHT_COMMAND = "RIGHT";
		public const string LEFT_COMMAND = "LEFT";
		public const string TAB_NEXT = "TAB_NEXT";
		public const string TAB_BACK = "TAB_BACK";
		public const string X_TO_PLAY = "X_TO_PLAY";
	}
}
