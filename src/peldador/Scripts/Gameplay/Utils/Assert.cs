/*
 * ShouldNeverHappen logs its message as an error to the Unity console; calls to AssertTrue are
 * compiled in only when UNITY_EDITOR is defined.
 */
using System.Diagnostics;

namespace peldador.Utils
{
    public static class Assert
    {
        [Conditional ("UNITY_EDITOR")]
        public static void AssertTrue (bool condition, string msg)
        {
        }

        public static void ShouldNeverHappen (string msg)
        {
            UnityEngine.Debug.LogError (msg);
        }
    }
}
