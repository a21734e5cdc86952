/*
 * Draws the hook's rope with a LineRenderer. While the hook is going out or returning empty, it
 * spaces mNumberOfSegments vertices evenly from start to end. It pushes each vertex sideways along
 * the rope direction turned -90 degrees about Y, by a sine wave that fades along the rope.
 * Returning with something gives a straight two-point line, and any other mode leaves the line as
 * it was. CurrentMode and TargetPosition must be set before SetPositions, which redraws at once.
 */
using UnityEngine;

namespace peldador.Cydevex
{
	[DisallowMultipleComponent]
	[RequireComponent(typeof(LineRenderer))]
	public class HookLineRenderer : MonoBehaviour
	{
		public HookMode CurrentMode { get; set; }

		public Vector3 TargetPosition { get; set; }

		private Vector3 mInitialPos = Vector3.zero;
		private Vector3 mFinalPos = Vector3.zero;
		private LineRenderer mLineRenderer = null;

		[SerializeField]
		[Range( 0f, 1f )]
		private float mDistanceMaxDecay;

		[SerializeField]
		[Range( 2, 500 )]
		private int mNumberOfSegments;

		[SerializeField]
		[Range( 0f, 200f )]
		private float _maximumWaveWidth;

		[SerializeField]
		[Range( 0f, 200f )]
		private float mWaveLength;

		[SerializeField]
		[Range( -0.2f, 0.2f )]
		private float mWaveDecayRate;

		private void Awake()
		{
			mLineRenderer = GetComponent<LineRenderer>();
		}

		public void SetPositions( Vector3 from, Vector3 to )
		{
			mInitialPos = from;
			mFinalPos = to;

			OnPositionsSet();
		}

		public void Clear()
		{
			// With zero vertices the line is hidden until the next SetPositions.
			mLineRenderer.SetVertexCount( 0 );
		}

		private void OnPositionsSet()
		{
			if ( CurrentMode == HookMode.Going || CurrentMode == HookMode.ReturningEmpty )
			{
				Vector3 direction = ( mFinalPos - mInitialPos ).normalized;
				Vector3 yFactor = ( Quaternion.Euler( 0f, -90f, 0f ) * direction );
				// With at least 2 segments the divisor is at least 1; a rope 300 long with 4
				// segments gives a step of 100.
				float step = ( mFinalPos - mInitialPos ).magnitude / ( mNumberOfSegments - 1 ) ;

				mLineRenderer.SetVertexCount( mNumberOfSegments );

				for ( int i = 0 ; i < mNumberOfSegments ; i++ )
				{
					float x = mInitialPos.x + ( i * step ) ;
					// x minus the start x is just i * step, so the phase runs from 0 at the start
					// to PI times the half-wave count at the end, where the sine is 0.
					float normalizedX = ConvertXToZeroBasedTwoPiInterval( x );
					Vector3 pos = mInitialPos + i * step * direction;
					float y = GetY( normalizedX );
					y = ApplyWaveDecayOnY( y, normalizedX );

					if ( CurrentMode == HookMode.Going )
					{
						y = ApplyDistanceDecay( y );
					}
					else if ( CurrentMode == HookMode.ReturningEmpty )
					{
						y = ApplyFixedDistanceDecay( y );
					}
					
					pos += y * yFactor;
					mLineRenderer.SetPosition( i, pos );
				}
			}
			else if ( CurrentMode == HookMode.ReturningWithSomething )
			{
				mLineRenderer.SetVertexCount( 2 );
				mLineRenderer.SetPosition( 0, mInitialPos );
				mLineRenderer.SetPosition( 1, mFinalPos );
			}
		}

		private float GetPiBasedIntervalMaxValue()
		{
			return Mathf.PI * GetNumberOfHalfWaves();
		}

		private float ConvertXToZeroBasedTwoPiInterval( float x )
		{
			float xWithStartAtZero = x - mInitialPos.x;
			float multipliedByTwoPi = xWithStartAtZero * GetPiBasedIntervalMaxValue() / ( mFinalPos - mInitialPos ).magnitude;
			return multipliedByTwoPi;
		}

		private float ApplyWaveDecayOnY( float y, float normalizedX )
		{
			int normalizedXInHalfWaves = Mathf.RoundToInt( normalizedX / Mathf.PI );
			// The amplitude scale is mWaveLength reduced per half-wave: length 20, rate 0.1 and
			// half-wave index 2 give 20 - 4 = 16. Min caps the reduction at mWaveLength, so a
			// positive rate never flips the wave.
			float totalWaveDecay = Mathf.Min( mWaveLength, mWaveLength * mWaveDecayRate * normalizedXInHalfWaves );
			return y * ( mWaveLength - totalWaveDecay );
		}

		private float ApplyDistanceDecay( float y )
		{
			float distanceBetweenPoints = ( mFinalPos - mInitialPos ).magnitude;
			float currentToTargetDistance = ( TargetPosition - mInitialPos ).magnitude;

			// Lerp clamps its factor to 0..1: with a max decay of 0.5, a rope halfway to the
			// target scales y by 0.75, and a rope at or past the target scales it by 0.5.
			return y - y * Mathf.Lerp( 0f, mDistanceMaxDecay, distanceBetweenPoints / currentToTargetDistance );
		}

		private float ApplyFixedDistanceDecay( float y )
		{
			float distanceBetweenPoints = ( mFinalPos - mInitialPos ).magnitude;
			float currentToTargetDistance = ( TargetPosition - mInitialPos ).magnitude;

			// Always applies the full decay; 0.5 halves y.
			return y - y * mDistanceMaxDecay;
		}

		private int GetNumberOfHalfWaves()
		{
			// Rope length divided by the half-wave width, rounded: 300 / 100 gives 3, and a rope
			// shorter than half a width gives 0, which draws a straight line.
			int numberOfWaves = Mathf.RoundToInt( ( mFinalPos - mInitialPos ).magnitude / _maximumWaveWidth );
			return numberOfWaves;
		}

		private float GetY( float x )
		{
			// An odd number of half-waves negates the sine.
			if ( GetNumberOfHalfWaves() % 2 == 0 )
			{
				return Mathf.Sin( x );
			}

			return -Mathf.Sin( x ) ;
		}
	}
}
