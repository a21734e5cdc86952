/*
 * Keeps pre-instantiated, inactive copies of a model object under a holder GameObject that
 * survives scene loads, and hands them out on request. A popped element moves from the idle list
 * to the out list, and when it raises its finish event it is reparented to the holder, its
 * transform restored, it is deactivated and it moves back. Subclasses only decide where the model
 * comes from.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace peldador.Utils
{
    public abstract class BasePool
    {
        #region members

        /// <summary>
        /// Idle, inactive elements ready for Pop, which takes from the front.
        /// </summary>
        private List<PoolElement> mPool_In = new List<PoolElement>();
        /// <summary>
        /// Handed-out elements; the pool is subscribed to each one's finish event while it sits
        /// here.
        /// </summary>
        private List<PoolElement> mPool_Out = new List<PoolElement>();
        private GameObject mPoolObject;
        private string mPoolName;
        private int mInitialSize;
        private bool mIsInitialized;
        #endregion

        #region constructors

        public BasePool(string poolName, int initialSize)
        {
            mPoolName = poolName;
            mInitialSize = initialSize;    
        }

        #endregion

        #region abstract methods

        protected abstract UnityEngine.Object GetModelObject();

        #endregion

        #region public methods

        public void Initialize()
        {
            if (!mIsInitialized)
            {
                mIsInitialized = true;

                mPoolObject = new GameObject(mPoolName);
                UnityEngine.Object.DontDestroyOnLoad(mPoolObject);

                for (int i = 0; i < this.mInitialSize; i++)
                {
                    CreateElementAndIncPool();
                }
            }
        }

        private void CreateElementAndIncPool()
        {
            UnityEngine.Object mModel = GetModelObject();

            UnityEngine.Object reference = UnityEngine.Object.Instantiate(mModel);
            GameObject componentObj = reference as GameObject;

            // The model must be a GameObject carrying a PoolElement, otherwise the cast or
            // GetComponent yields null here.
            PoolElement component = componentObj.GetComponent<PoolElement>();
            this.Push(component, true);
            this.AddInQueue(component);
        }

        private void Push(PoolElement poolElement, bool justCreated)
        {
            // Unsubscribing pairs with the subscription in Pop, so each element has at most one
            // pool handler attached.
            poolElement.PoolElementActionFinished -= HandlePoolElementActionFinished;
            poolElement.transform.parent = mPoolObject.transform;
            poolElement.RestoreOriginalSettings();
        }

        private void AddInQueue(PoolElement poolElement)
        {
            this.mPool_In.Add(poolElement);
            this.mPool_Out.Remove(poolElement);
            poolElement.gameObject.SetActive(false);
        }

        public PoolElement Pop()
        {
            if (this.mPool_In.Count == 0)
            {
                Debug.LogWarning("Pool (" + this.mPoolName + ") had no ready pre-instantiated element and had to create one. " +
                                 "Consider increasing the pool's initial size.");
                // The target size grows by one per such miss, so Recharge afterwards refills to
                // the larger count.
                CreateElementAndIncPool();
                this.mInitialSize++;
            }

            var component = mPool_In[0];

            mPool_In.RemoveAt(0);
            mPool_Out.Add(component);

            component.PoolElementActionFinished += HandlePoolElementActionFinished;

            // The element stays parented under the pool holder; callers reparent it if needed.
            component.gameObject.SetActive(true);

            return component;
        }

        private void HandlePoolElementActionFinished(PoolElement poolElement)
        {
            this.Push(poolElement, false);
            this.AddInQueue(poolElement);
        }

        public void Recharge()
        {
            // Example: initial size 5 with 3 popped leaves 2 idle, so 3 more are created, for 8
            // elements in total.
            while (this.mPool_In.Count < this.mInitialSize)
            {
                CreateElementAndIncPool();
            }
        }

        public void PushAll()
        {
            // Copied first because each finish event removes the element from mPool_Out during the
            // loop; elements with CanBePushed false stay out.
            var poolElements = mPool_Out.ToArray();
            foreach (var element in poolElements)
            {
                if (element.CanBePushed)
                {
                    element.OnPoolElementActionFinished();
                }
            }
        }

        #endregion
    }
}
