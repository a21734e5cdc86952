using System.Collections.Generic;
using UnityEngine;
using System;
using System.IO;

namespace peldador.Utils
{
    /// <summary>
    /// Factories build a new item when a pool has no free match; the parameter is the same filter
    /// that was passed to Acquire.
    /// </summary>
    public abstract class AbstractReusableFactory
    {
        public abstract IReusable Create(object parameter);
    }

    /// <summary>
    /// Keeps every item it has created in mPool, whether in use or free, while subclasses decide
    /// through IsMatch which free items satisfy a filter.
    /// </summary>
    public abstract class AbstractReusablePool
    {
        private List<IReusable> mPool = new List<IReusable>();
        private AbstractReusableFactory mFactory;

        protected AbstractReusablePool(AbstractReusableFactory factory)
        {
            if (factory == null)
            {
                throw new ArgumentNullException("factory");
            }

            mFactory = factory;
        }

        protected abstract bool IsMatch(IReusable reusable, object filter);

        public IReusable Find(Predicate<IReusable> predicate)
        {
            return mPool.Find(predicate);
        }

        /// <summary>
        /// Scans items in insertion order and hands out the first one that is Available and
        /// matches, flagging it busy. Otherwise it asks the factory for a new item, which comes
        /// back already in use because the implementations here start with Available false.
        /// </summary>
        public IReusable Acquire(object filter)
        {
            foreach (IReusable reusable in mPool)
            {
                if (reusable.Available && IsMatch(reusable, filter))
                {
                    reusable.Available = false;
                    return reusable;
                }
            }

            IReusable instance = mFactory.Create(filter);

            // When an item reports its destruction it is removed from the list, so it can never be
            // handed out again.
            instance.Destroyed += delegate(object sender, EventArgs e)
            {
                mPool.Remove(sender as IReusable);
            };

            mPool.Add(instance);

            return instance;
        }
    }
    /// <summary>
    /// Wraps an instantiated GameObject and keeps its original name; a new wrapper starts with
    /// Available false, which marks it as in use.
    /// </summary>
    public class ReusablePrefab : IDisposable, IReusable
    {
        public string Name { get; private set; }

        public GameObject Value { get; private set; }

        public ReusablePrefab(GameObject value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("reusable");
            }

            this.Value = value;
            this.Name = value.name;
        }

        public event EventHandler<EventArgs> Destroyed;

        /// <summary>
        /// Dispose only flags the item as free, so a using block returns it to the pool for the
        /// next Acquire without destroying the GameObject.
        /// </summary>
        public void Dispose()
        {
            Available = true;
        }

        /// <summary>
        /// Clearing Available first keeps the item from being reacquired even when no handler is
        /// attached to Destroyed.
        /// </summary>
        public void Destroy()
        {
            Available = false;

            if (Destroyed != null)
            {
                Destroyed(this, EventArgs.Empty);
            }
        }

        private bool mAvailable = false;
        public bool Available
        {
            get { return mAvailable; }
            set { mAvailable = value; }
        }

        /// <summary>
        /// Unwraps to the GameObject; a null wrapper throws NullReferenceException.
        /// </summary>
        public static explicit operator GameObject(ReusablePrefab value)
        {
            return value.Value;
        }
    }
    public class ReusablePrefabFactory : AbstractReusableFactory
    {
        public override IReusable Create(object parameter)
        {
            return Create((string)parameter);
        }

        public ReusablePrefab Create(string name)
        {
            GameObject go;

            // Resources.Load gives null for a missing path, and the as cast gives null when the
            // asset is not a GameObject.
            if ((go = Resources.Load(name) as GameObject) == null)
            {
                throw new ArgumentException("Prefab \"" + name + "\" not found in Resources", "name");
            }

            if ((go = UnityEngine.Object.Instantiate(go)) == null)
            {
                throw new InvalidOperationException("Prefab \"" + name + "\" could not be instantiated");
            }

            // Unity names a clone with a "(Clone)" suffix, so "Enemy" would become "Enemy(Clone)"
            // and never satisfy IsMatch, which compares names against the filter; renaming keeps
            // lookups working.
            go.name = name;

            ReusablePrefab instance = new ReusablePrefab(go);

            // The wrapper ties Unity's destruction of the GameObject to instance.Destroy, which
            // raises Destroyed and so removes the item from the pool.
            ReusableWrapper wrapper = go.AddComponent<ReusableWrapper>();

            wrapper.OnDestroyForwarder = instance.Destroy;

            return instance;
        }
    }

    public class ReusablePrefabPool : AbstractReusablePool
    {
        protected ReusablePrefabPool(AbstractReusableFactory factory)
            : base(factory)
        {
        }

        private static ReusablePrefabPool sInstance = null;
        /// <summary>
        /// Created lazily on first access and then shared by all callers.
        /// </summary>
        public static ReusablePrefabPool Instance
        {
            get
            {
                if (sInstance == null)
                {
                    sInstance = new ReusablePrefabPool(new ReusablePrefabFactory());
                }

                return sInstance;
            }
        }

        public ReusablePrefab Acquire(object parameter)
        {
            // A non-string filter throws InvalidCastException here, before any scan or creation.
            string name = (string)parameter;

            return (ReusablePrefab)base.Acquire(name);
        }

        protected override bool IsMatch(IReusable reusable, object filter)
        {
            string name = (string)filter;
            ReusablePrefab reusablePrefab = (ReusablePrefab)reusable;

            // Compares the live GameObject name, so an instance renamed after creation no longer
            // matches this filter.
            return reusablePrefab.Value.name == name;
        }
    }

    /// <summary>
    /// Same free/in-use protocol as ReusablePrefab, applied to a plain class instance.
    /// </summary>
    public class GenericReusable<T> : IDisposable, IReusable where T : class, new()
    {
        public GenericReusable(T value)
        {
            Value = value;
        }

        public event EventHandler<EventArgs> Destroyed;

        public T Value { get; set; }

        public void Dispose()
        {
            Available = true;
        }

        public void Destroy()
        {
            Available = false;

            if (Destroyed != null)
            {
                Destroyed(this, EventArgs.Empty);
            }
        }

        private bool mAvailable = false;
        public bool Available
        {
            get { return mAvailable; }
            set { mAvailable = value; }
        }

        public static explicit operator T(GenericReusable<T> value)
        {
            return value.Value;
        }
    }

    public class GenericReusableFactory<T> : AbstractReusableFactory where T : class, new()
    {
        public override IReusable Create(object parameter)
        {
            return Create();
        }

        public GenericReusable<T> Create()
        {
            // The new() constraint guarantees the parameterless constructor that Activator needs.
            return new GenericReusable<T>(Activator.CreateInstance<T>());
        }
    }
    public class GenericReusablePool<T> : AbstractReusablePool where T : class, new()
    {
        protected GenericReusablePool(AbstractReusableFactory factory)
            : base(factory)
        {
        }

        private static GenericReusablePool<T> sInstance = null;
        public static GenericReusablePool<T> Instance
        {
            get
            {
                if (sInstance == null)
                {
                    sInstance = new GenericReusablePool<T>(new GenericReusableFactory<T>());
                }

                return sInstance;
            }
        }

        /// <summary>
        /// The parameter is ignored; each type T has one shared pool, and any free wrapper in it
        /// will do.
        /// </summary>
        public GenericReusable<T> Acquire(object parameter)
        {
            return (GenericReusable<T>)base.Acquire(null);
        }

        public GenericReusable<T> Acquire()
        {
            return Acquire(null);
        }

        /// <summary>
        /// Matches by reference identity, not Equals, and returns null when no wrapper holds this
        /// exact object.
        /// </summary>
        public GenericReusable<T> Find(T value)
        {
            return (GenericReusable<T>)Find(delegate(IReusable reusable)
           {
               return object.ReferenceEquals((reusable as GenericReusable<T>).Value, value);
           });
        }

        /// <summary>
        /// Always true, so Acquire reuses the first free wrapper it finds.
        /// </summary>
        protected override bool IsMatch(IReusable reusable, object filter)
        {
            return true;
        }
    }

    public class ReusableWrapper : MonoBehaviour
    {
        public Action OnDestroyForwarder { get; set; }

        /// <summary>
        /// Throws when no forwarder was assigned; the factory sets one right after adding the
        /// component.
        /// </summary>
        void OnDestroy()
        {
            if (OnDestroyForwarder == null)
            {
                throw new InvalidOperationException("OnDestroyForwarder must be non-null");
            }

            OnDestroyForwarder();
        }
    }
}
