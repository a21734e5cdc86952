/*
 * Passes this object's physics callbacks on as C# events, so that other components can react to
 * collisions and triggers without being attached to this object. Each of the six enter, stay and
 * exit callbacks for collisions and triggers raises its matching event with the same argument.
 */
using UnityEngine;

namespace peldador.Cydevex
{
	public class ColliderBroadcaster : MonoBehaviour
	{
		public delegate void OnCollisionEnterHandler(Collision collision);
		/// <summary>
		/// Each event is raised from its Unity message; the null check in the handler skips the
		/// call when no subscriber is attached.
		/// </summary>
		public event OnCollisionEnterHandler CollisionEnter;
		public delegate void OnCollisionStayHandler(Collision collision);
		public event OnCollisionStayHandler CollisionStay;
		public delegate void OnCollisionExitHandler(Collision collision);
		public event OnCollisionExitHandler CollisionExit;
		public delegate void OnTriggerEnterHandler (Collider collider);
        public event OnTriggerEnterHandler TriggerEnter;
		public delegate void OnTriggerStayHandler (Collider collider);
		public event OnTriggerStayHandler TriggerStay;
		public delegate void OnTriggerExitHandler (Collider collider);
		public event OnTriggerExitHandler TriggerExit;

		void OnCollisionEnter(Collision collision) 
		{
            // With no subscribers the event is null, so invoking it without this check would
            // throw.
            if(CollisionEnter != null)
			{
				CollisionEnter(collision);
			}
        }
  
        void OnCollisionStay(Collision collision) 
        {
			if(CollisionStay != null)
			{
				CollisionStay(collision);
			}
        }
		
		void OnCollisionExit(Collision collision) 
		{
			if(CollisionExit != null)
			{
				CollisionExit(collision);
			}
		}
			
		void OnTriggerEnter(Collider collider) 
		{
            // The trigger callbacks pass the other collider, while the collision callbacks pass
            // the full Collision data.
            if(TriggerEnter != null)
			{
				TriggerEnter(collider);
			}
        }
  
        void OnTriggerStay(Collider collider) 
        {
			if(TriggerStay != null)
			{
				TriggerStay(collider);
			}
        }
		
		void OnTriggerExit(Collider collider) 
		{
			if(TriggerExit != null)
			{
				TriggerExit(collider);
			}
		}
	}
}
