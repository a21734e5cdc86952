/*
 * A ScriptedBox that stays upright and at its starting height: every physics step clears its
 * velocity and rotation and moves the rigidbody back to the Y recorded in Awake. Its separate
 * tilemap collider is off while it is being pulled. It has no intermediate positions and an empty
 * arrival handler, so it stays attachable.
 */
using UnityEngine;

namespace peldador.Cydevex.HookPullable
{
	public class PushableBox : ScriptedBox
	{
		[SerializeField]
		private GameObject _tilemapColliderObj;

		private Rigidbody mRigidBody;
		private Collider mTilemapCollider;
		private float mOriginalRigidBodyYPosition;

		protected override void Awake()
		{
			// Calls base first so that the box's own collider is cached before it is used.
			base.Awake();

			mTilemapCollider = _tilemapColliderObj.GetComponent<Collider>();
			mRigidBody = GetComponent<Rigidbody>();
			mOriginalRigidBodyYPosition = mRigidBody.position.y;
		}

		protected override void FixedUpdate()
		{
			base.FixedUpdate();
			mRigidBody.velocity = Vector3.zero;
			mRigidBody.rotation = Quaternion.identity;
			mRigidBody.MovePosition( new Vector3( mRigidBody.position.x, mOriginalRigidBodyYPosition, mRigidBody.position.z ) );
		}

		public override void OnBeganPulling()
		{
			base.OnBeganPulling();

			mTilemapCollider.enabled = false;
		}

		public override void OnEndedPulling( float stunDuration )
		{
			base.OnEndedPulling( stunDuration );

			mTilemapCollider.enabled = true;
		}

		public override void ArrivedOnIntermediatePosition( int index )
		{

		}

		protected override Vector3[] GetIntermediatePositions()
		{
			return null;
		}
	}
}
