/*
 * Pool whose model is a GameObject supplied at construction; every new element is an Instantiate
 * copy of that same object, so it must carry a PoolElement.
 */
using UnityEngine;

using System;

namespace peldador.Utils
{
    public class ObjectPool : BasePool
    {
        #region members

        private GameObject mModel;
        #endregion
    
        #region constructors

        public ObjectPool(GameObject model, string poolName, int initialSize)
            :base(poolName, initialSize)
        {
            mModel = model;
        }

        #endregion

        #region Overrides of BasePool

        protected override UnityEngine.Object GetModelObject()
        {
            return mModel;
        }

        #endregion
    }
}
