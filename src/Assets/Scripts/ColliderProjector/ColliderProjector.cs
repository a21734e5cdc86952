/*
 * Builds a flattened copy of this object's BoxCollider on a new child object and disables the
 * original collider. Awake creates the child on the same layer and sets its position to the
 * parent's position with the height moved into Z. If the parent's X rotation is exactly zero, the
 * child is also tilted 90 degrees about X. Size, center and trigger flag are copied from the
 * original. Whenever the transform reports a change, Update places the child again and copies the
 * dimensions again.
 */
using System;
using UnityEngine;

/// <summary>
/// Collider projector is used to project the BoxCollider to the XZ plane, setting it up on a different GameObject for 
/// that task.
/// </summary>
public class ColliderProjector : MonoBehaviour
{
    public BoxCollider CreatedCollider
    {
        get { return _mCreatedCollider; }
    }
    
    private void Awake()
    {
        mReferenceCollider = GetComponent<BoxCollider> ();
        GameObject newObject = new GameObject("ProjectedCollider");
        newObject.layer = gameObject.layer;
        mProjectedTransform = newObject.transform;
        mProjectedTransform.parent = transform;
        mProjectedTransform.rotation = transform.rotation;

        // Height is moved into Z: a parent at (2, 3, 5) puts the child at (2, 0, 8).
        mProjectedTransform.position = transform.position + new Vector3 (0.0f, -transform.position.y, transform.position.y);
        mIncrement = Vector3.zero;

        Quaternion rotation = transform.rotation;
        Vector3 rotationAngles = rotation.eulerAngles;
        // eulerAngles reports angles from 0 to 360, so only an exact zero matches, not a value
        // such as 359.99.
        if (rotationAngles.x.CompareTo (0.0f) == 0)
        {
            mProjectedTransform.Rotate (new Vector3 (90f, 0f, 0f));
        }

        // mIncrement is still zero at this point, because it is only set by
        // UpdateColliderDimensions, which runs below.
        mProjectedTransform.position += mIncrement;
        _mCreatedCollider = newObject.AddComponent<BoxCollider> ();
        _mCreatedCollider.isTrigger = mReferenceCollider.isTrigger;

        UpdateColliderDimensions ();

        // Only the projected collider stays active, but its size and center are still read from
        // this disabled one on later updates.
        mReferenceCollider.enabled = false;
    }

    private void UpdateColliderDimensions()
    {
        // Only differing values are written, so unchanged dimensions are left untouched.
        if (mReferenceCollider.size != _mCreatedCollider.size)
        {
            _mCreatedCollider.size = mReferenceCollider.size;
        }

        if (mReferenceCollider.center != _mCreatedCollider.center)
        {
            _mCreatedCollider.center = mReferenceCollider.center;
        }

        Quaternion rotation = transform.rotation;
        Vector3 rotationAngles = rotation.eulerAngles;
        if (rotationAngles.x.CompareTo (0.0f) == 0)
        {
            // The Z shift equals minus the Z size of the original's world bounds, and Update adds
            // it to the projected position.
            mIncrement = new Vector3 (0.0f, 0.0f, -mReferenceCollider.bounds.size.z);
        }
    }
    
    private void Update()
    {
        if (transform.hasChanged)
        {
            // Same height-to-Z mapping as in Awake, plus the offset that UpdateColliderDimensions
            // last computed.
            mProjectedTransform.position = transform.position + new Vector3 (0.0f, -transform.position.y, transform.position.y) + mIncrement;
            UpdateColliderDimensions ();
        }
    }
    
    private Transform mProjectedTransform;
	private Vector3 mIncrement;
    private BoxCollider mReferenceCollider;
    private BoxCollider _mCreatedCollider;
}
