using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace peldador.Utils
{
    /// <summary>
    /// Raises a subclass's delegate fields by name through reflection. The constructor maps each
    /// non-public instance field of the runtime type whose type derives from Delegate, keyed by
    /// field name. RaiseEvent reads the current value and invokes each subscriber in turn.
    /// </summary>
    public abstract class EventCentral
    {
        private Dictionary<string, FieldInfo> events;

        public EventCentral ()
        {
            LoadEvents ();
        }

        private void LoadEvents ()
        {
            events = new Dictionary<string, FieldInfo> ();

            var type = this.GetType ();
            var fieldInfos = type.GetFields (BindingFlags.NonPublic | BindingFlags.Instance);
            foreach (var fieldInfo in fieldInfos.Where(fieldInfo => fieldInfo.FieldType.IsSubclassOf(typeof(Delegate))))
            {
                events.Add (fieldInfo.Name, fieldInfo);
            }
        }

        public void RaiseEvent (string eventName, params object[] parameters)
        {
            // An unknown name throws KeyNotFoundException.
            var fieldInfo = events [eventName];
            var eventAction = fieldInfo.GetValue (this);
            var eventDelegate = eventAction as MulticastDelegate;
            if (eventDelegate != null)
            {
                Delegate[] delegateList = eventDelegate.GetInvocationList ();
                foreach (Delegate subdelegate in delegateList)
                {
                    // The parameters must match the delegate's signature; an exception from a
                    // subscriber arrives wrapped in TargetInvocationException and stops the
                    // remaining ones.
                    subdelegate.Method.Invoke (subdelegate.Target, parameters);
                }
            }

        }
    }
}
