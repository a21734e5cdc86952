using System;
using System.Collections.Generic;
using UnityEngine;

namespace peldador.Utils
{
    ///<summary>
    /// Class used to set some objects positions according to another pre-set positions.
    //  Used in cut scenes with the same audio that can have small differences in the audio itself.
    /*
        How to Use:
            MultiplePositionsSetter
                PositionSetter (name suffix <target>)
                    "A B C" group
                        A
                        B
                        C
                    "BIG" group
                        1
                        2
                        3
                        4
                        5
                        6

    call SetPositionsOfGroup(<string groupName>);*/
    ///</summary>
    public class MultiplePositionsSetter : MonoBehaviour
    {
        private Dictionary<string, PositionSetterGroup> mGroups = new Dictionary<string, PositionSetterGroup>();

        /// <summary>
        /// GetComponentsInChildren skips inactive objects, so inactive groups are not registered.
        /// Group names must be unique; a repeat makes Add throw.
        /// </summary>
        void Awake()
        {
            // loop trough the groups and get all setters
            var groups = GetComponentsInChildren<PositionSetterGroup>();
            foreach (var group in groups)
            {
                string key = group.name; // name of the group
                mGroups.Add(key, group);
            }
        }

        public void SetPositionsOfGroup(string groupName)
        {
            // An unknown name throws KeyNotFoundException.
            mGroups[groupName].SetObjectPositions();
        }
    }
    ///<summary>
    /// Each group of objects (A, B & C or 1,2,3,4,5&6) should be controlled by one PositionSetterGroup object. (see class MultiplePositionsSetter for more details).
    ///</summary>
    [Serializable]
    public class ObjectAndPosition
    {
        [SerializeField]
        private GameObject _object;

        /// <summary>
        /// Local to the group's ReferenceTransform, not world space.
        /// </summary>
        [SerializeField]
        private Vector3 _position;

        public GameObject GameObject { get { return _object; } }

        public Vector3 Position { get { return _position; } set { _position = value; } }
    }

    /// <summary>
    /// Places each listed object at its stored position relative to ReferenceTransform.
    /// </summary>
    public class PositionSetterGroup : MonoBehaviour
    {
        [SerializeField]
        private ObjectAndPosition[] _objectAndPositions;

        public ObjectAndPosition[] ObjectAndPositions { get { return _objectAndPositions; } }

        public Transform ReferenceTransform
        {
            get
            {
                // The group must have a parent. The grandparent is used when present, otherwise
                // the parent.
                Transform reference = transform.parent; // parent that groups all setters
                if (reference.parent != null)
                    reference = reference.parent;//parent of that group

                return reference;
            }
        }

        public void SetObjectPositions() // re-set positions of all objects
        {
            if (ObjectAndPositions != null)
            {
                foreach (ObjectAndPosition osp in ObjectAndPositions)
                {
                    // Converts the stored local position to world space, e.g. a reference at
                    // (10,0,0) with no rotation or scale and position (1,2,0) gives (11,2,0).
                    osp.GameObject.transform.position = ReferenceTransform.TransformPoint(osp.Position);
                }
            }
        }
    }
}
