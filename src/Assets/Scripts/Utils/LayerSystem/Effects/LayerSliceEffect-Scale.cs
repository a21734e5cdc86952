/*
 * Animates a layer slice's scale through configured keyframes, applied either to this object or to
 * each of its children. Each keyframe is tagged for showing, removing or both, and removing plays
 * the matching scales in reverse order. OnLayerPositionSet records the starting scales that Reset
 * restores. CustomUpdate hands each frame to the scale animation until it reports completion.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using peldador.Utils.Animations;

namespace peldador.Utils.LayerSystem
{
    [System.Serializable]
    public struct TimeAndScaleWithMarker 
    {
        public enum UseModes
        {
            Showing,
            Removing,
            Both
        }

        [SerializeField]
        private float _time;

        [SerializeField]
        private Vector3 _scale;

        [SerializeField]
        private UseModes _useMode;

        public TimeAndScaleWithMarker(float time, Vector3 scale, UseModes useMode)
        {
            _time = time;
            _scale = scale;
            _useMode = useMode;
        }

        public float Time
        {
            get { return _time; }
        }

        public Vector3 Scale
        {
            get { return _scale; }
        }

        public UseModes UseMode
        {
            get { return _useMode; }
        }
    }

    public class LayerSliceEffectScale : LayerSliceEffect 
    {
        [SerializeField]
        private bool _scaleAll = true;

        [SerializeField]
        private TimeAndScaleWithMarker[] _timeAndScales;

        private GameobjectRelativeScaleAnimation mAnimation;
        private Dictionary<Transform, Vector3> mInitialChildrenScales = new Dictionary<Transform, Vector3>();
        private Vector3 mInitialRootScale;

        public override void OnLayerPositionSet()
        {
            base.OnLayerPositionSet();

            if (_scaleAll)
            {
                foreach (var child in transform.GetChildren())
                {
                    // Reset later looks up this dictionary by child, so it expects the same
                    // children that exist at this point.
                    mInitialChildrenScales.Add(child, child.localScale);
                }
            }
            else
            {
                mInitialRootScale = transform.localScale;
            }
        }

        protected override void CustomInit(bool removing)
        {
            // Keeps entries marked Both plus those matching the current phase, in array order.
            var timeAndScales = _timeAndScales
                                .Where(timeAndScale => timeAndScale.UseMode == TimeAndScaleWithMarker.UseModes.Both || (removing && timeAndScale.UseMode == TimeAndScaleWithMarker.UseModes.Removing) ||
                                      (!removing && timeAndScale.UseMode == TimeAndScaleWithMarker.UseModes.Showing));

            var times = timeAndScales
                    .Select(timeAndScale => timeAndScale.Time)
                    .ToArray();

            System.ValueType[] scales;
            // Only the scales are reversed and the times keep their order. Removing with scales A,
            // B, C at times 0, 0.5, 1 therefore gives C at 0, B at 0.5 and A at 1.
            if (removing)
            {
                scales = timeAndScales
                        .Select(timeAndScale => (System.ValueType)timeAndScale.Scale)
                        .Reverse()
                        .ToArray();
            }
            else
            {
                scales = timeAndScales
                        .Select(timeAndScale => (System.ValueType)timeAndScale.Scale)
                        .ToArray();
            }

            // Scales are boxed to ValueType for the animation's constructor. scales[0] is the
            // starting value, so at least one keyframe must match this phase or the index throws.
            mAnimation = new GameobjectRelativeScaleAnimation(times, scales, scales[0], false);
            object[] objectsToAnimate = null;
            if (_scaleAll)
            {
                // Animates the same set of children that OnLayerPositionSet recorded.
                objectsToAnimate = transform.GetChildren()
                                            .Select(lTransform => lTransform.gameObject)
                                            .ToArray();
            }
            else
            {
                objectsToAnimate = new GameObject[] { gameObject };
            }

            mAnimation.ActivateAnimation(objectsToAnimate, 1f);
        }

        public override void Reset()
        {
            if (_scaleAll)
            {
                foreach (var child in transform.GetChildren())
                {
                    child.localScale = mInitialChildrenScales[child];
                }
            }
            else
            {
                transform.localScale = mInitialRootScale;
            }
        }

        protected override bool CustomUpdate(float deltaTime)
        {
            return mAnimation.Update(deltaTime);
        }
    }
}
