using UnityEngine;

namespace peldador.Cydevex.Snapshots
{
    /// <summary>
    /// This class represents an snapshot module for caching any generic variable and recover this value.
    /// </summary>
    public class GenericModule<T> : ISnapshotModule where T : class
    {
        private T mVariable;
        private T mOriginalValue;

        public GenericModule(T variable, T originalValue)
        {
            mVariable = variable;
            mOriginalValue = originalValue;
        }

        public void Recover()
        {
            // Copies the original's serialized fields onto the existing object, so references to
            // mVariable see the restored values.
            JsonUtility.FromJsonOverwrite(JsonUtility.ToJson(mOriginalValue), mVariable);
        }
    }
}
