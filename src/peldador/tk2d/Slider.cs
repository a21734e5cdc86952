/*
 * A horizontal slider whose thumb moves along local x between _minX and _maxX. SelectedValue stays
 * in 0..1 and places the thumb. OnTouch follows one finger that began on the slider's collider and
 * turns its x position into a value until it lifts.
 */
using System;
using peldador.Utils.LayerSystem;
using UnityEngine;

namespace peldador.tk2d
{
	public class Slider : MonoBehaviour
	{
		[SerializeField]
		private Transform _thumb;
		
		[SerializeField]
		private float _minX;
		
		[SerializeField]
		private float _maxX;
		
		private float mSelectedValue;
		
		/// <summary>
		/// The finger whose touch began on the collider; null while no drag is active.
		/// </summary>
		private int? mFingerId;
		
		public event Action<Slider> ValueChanged;
		
		public float SelectedValue
		{
			get { return mSelectedValue; }
			set
			{
				// Clamps the value and raises ValueChanged on every set, even when the value is
				// unchanged. For example, _minX -2, _maxX 2 and a value of 0.75 put the thumb at x
				// 1.
				mSelectedValue = Mathf.Clamp01(value);
				_thumb.localPosition = new Vector3(Mathf.Lerp(_minX, _maxX, mSelectedValue), _thumb.localPosition.y, _thumb.localPosition.z);
				
				if (ValueChanged != null)
				{
					ValueChanged(this);
				}
			}
		}
		
		public void OnTouch(Vector3 screenPosition, InputManager.TouchPhases touchPhase, int fingerId)
		{
			Camera camera = GetComponentInParent<Camera>() ?? Camera.main;
			RaycastHit hit;
			
			if (touchPhase == InputManager.TouchPhases.Began && GetComponent<Collider>().Raycast(camera.ScreenPointToRay(screenPosition), out hit, Mathf.Infinity))
			{
				mFingerId = fingerId;
			}
			
			// Other fingers are ignored, and so is any touch when no drag began on the collider.
			if (mFingerId != fingerId)
			{
				return;
			}
			
			float localX = transform.InverseTransformPoint(camera.ScreenToWorldPoint(screenPosition)).x;
			// InverseLerp clamps, so dragging past either end pins the value at 0 or 1. A Began
			// hit jumps the value straight to the touch point.
			SelectedValue = Mathf.InverseLerp(_minX, _maxX, localX);
			
			if (touchPhase == InputManager.TouchPhases.Ended || touchPhase == InputManager.TouchPhases.Canceled)
			{
				mFingerId = null;
			}
		}
	}
}
