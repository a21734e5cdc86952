// Stand-in for FMOD Studio (1.x API) and FMODUnity's RuntimeManager: banks load at once, instances keep state, buses keep levels; no audio.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FMOD
{
    public enum RESULT { OK }

    public struct ATTRIBUTES_3D { public Vector3 position; }
}

namespace FMOD.Studio
{
    public enum PLAYBACK_STATE { PLAYING, STOPPED, STARTING }
    public enum STOP_MODE { ALLOWFADEOUT, IMMEDIATE }
    public enum LOADING_STATE { UNLOADED, LOADED }

    public class Bank
    {
        public readonly string name;
        public Bank(string name) { this.name = name; }
        /// <summary>
        /// Always reports LOADED, unlike FMOD, where sample data is LOADED only after it has been
        /// loaded.
        /// </summary>
        public RESULT getSampleLoadingState(out LOADING_STATE state) { state = LOADING_STATE.LOADED; return RESULT.OK; }
    }

    public class Bus
    {
        public readonly string path;
        public float faderLevel { get; private set; } = 1f;
        public Bus(string path) { this.path = path; }
        public RESULT setFaderLevel(float level) { faderLevel = level; return RESULT.OK; }
    }

    public class ParameterInstance
    {
        public float value { get; private set; }
        public RESULT setValue(float value) { this.value = value; return RESULT.OK; }
    }

    public class EventInstance
    {
        // What the host can check: which event this is, where it was placed, whether it was released.
        public readonly string path;
        public readonly Guid guid;
        public Vector3 position { get; private set; }
        public bool released { get; private set; }
        PLAYBACK_STATE mState = PLAYBACK_STATE.STOPPED;
        bool mPaused;
        readonly Dictionary<string, ParameterInstance> mParameters = new Dictionary<string, ParameterInstance>();

        public EventInstance(string path, Guid guid) { this.path = path; this.guid = guid; }

        public RESULT start() { mState = PLAYBACK_STATE.PLAYING; return RESULT.OK; }
        /// <summary>
        /// The mode is ignored and the state goes straight to STOPPED, whereas FMOD lets
        /// ALLOWFADEOUT pass through a STOPPING state.
        /// </summary>
        public RESULT stop(STOP_MODE mode) { mState = PLAYBACK_STATE.STOPPED; return RESULT.OK; }
        public RESULT release() { released = true; return RESULT.OK; }
        public RESULT setPaused(bool paused) { mPaused = paused; return RESULT.OK; }
        public RESULT getPaused(out bool paused) { paused = mPaused; return RESULT.OK; }
        public RESULT getPlaybackState(out PLAYBACK_STATE state) { state = mState; return RESULT.OK; }
        public RESULT set3DAttributes(ATTRIBUTES_3D attributes) { position = attributes.position; return RESULT.OK; }

        public RESULT getParameter(string name, out ParameterInstance instance)
        {
            // Any name yields a parameter here, while FMOD returns an error for a name the event
            // does not define.
            if (!mParameters.TryGetValue(name, out instance)) mParameters[name] = instance = new ParameterInstance();
            return RESULT.OK;
        }

        public RESULT setParameterValue(string name, float value)
        {
            getParameter(name, out ParameterInstance instance);
            return instance.setValue(value);
        }
    }
}

namespace FMODUnity
{
    using FMOD.Studio;

    public class LoadedBank { public Bank Bank; }

    public class RuntimeManager
    {
        static RuntimeManager sInstance;
        public static RuntimeManager Instance { get { return sInstance ?? (sInstance = new RuntimeManager()); } }

        // Stand-in's own: every instance created (one-shots too, started and released), newest last; the host reads it.
        public static readonly List<EventInstance> CreatedInstances = new List<EventInstance>();

        public readonly Dictionary<string, LoadedBank> loadedBanks = new Dictionary<string, LoadedBank>();
        readonly Dictionary<string, Bus> mBuses = new Dictionary<string, Bus>();

        public static void LoadBank(string bankName, bool loadSamples = false)
        {
            // loadSamples is ignored and no file is read; the bank just counts as loaded.
            if (!Instance.loadedBanks.ContainsKey(bankName)) Instance.loadedBanks[bankName] = new LoadedBank { Bank = new Bank(bankName) };
        }

        public static EventInstance CreateInstance(Guid guid) { return Created(new EventInstance(null, guid)); }
        public static EventInstance CreateInstance(string path) { return Created(new EventInstance(path, Guid.Empty)); }

        public static void PlayOneShot(Guid guid, Vector3 position = default(Vector3))
        {
            var instance = CreateInstance(guid);
            instance.set3DAttributes(RuntimeUtils.To3DAttributes(position));
            instance.start();
            instance.release();
        }

        public static Bus GetBus(string path)
        {
            if (!Instance.mBuses.TryGetValue(path, out Bus bus)) Instance.mBuses[path] = bus = new Bus(path);
            return bus;
        }

        // Stand-in's own: unload everything and forget the created instances (between tests).
        public static void Reset() { sInstance = null; CreatedInstances.Clear(); }

        static EventInstance Created(EventInstance instance)
        {
            if (CreatedInstances.Count >= 1000) CreatedInstances.RemoveAt(0);
            CreatedInstances.Add(instance);
            return instance;
        }
    }

    public static class RuntimeUtils
    {
        public static FMOD.ATTRIBUTES_3D To3DAttributes(Vector3 position) { return new FMOD.ATTRIBUTES_3D { position = position }; }
    }
}
