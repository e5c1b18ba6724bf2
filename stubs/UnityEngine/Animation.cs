// Stand-in for the Unity engine: the Animator (parameters, named states and their
// StateMachineBehaviours) and audio (clips with a length, sources that play them for that long).
// Not the engine itself: no clips, blending, animation events or sound output.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
    }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }

    public class Animator : Behaviour
    {
        public bool applyRootMotion;
        public float speed = 1;
        public string currentState = "Empty";
        readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();
        readonly Dictionary<string, List<StateMachineBehaviour>> stateBehaviours = new Dictionary<string, List<StateMachineBehaviour>>();

        public static int StringToHash(string name) => name.GetHashCode();

        public bool GetBool(string name) => bools.TryGetValue(StringToHash(name), out bool value) && value;

        public void SetBool(string name, bool value)
        {
            bools[StringToHash(name)] = value;
        }

        public float GetFloat(string name) => floats.TryGetValue(StringToHash(name), out float value) ? value : 0;

        /// <summary>
        /// With a damp time the parameter moves toward its target, a share of deltaTime / dampTime
        /// of the way each call.
        /// </summary>
        public void SetFloat(int id, float value, float dampTime, float deltaTime)
        {
            floats.TryGetValue(id, out float current);
            floats[id] = dampTime > 0 ? current + (value - current) * Mathf.Clamp01(deltaTime / dampTime) : value;
        }

        /// <summary>
        /// The named state becomes the current one at once, and its behaviours' OnStateEnter run.
        /// </summary>
        public void CrossFade(string stateName, float normalizedTransitionDuration)
        {
            currentState = stateName;
            if (stateBehaviours.TryGetValue(stateName, out List<StateMachineBehaviour> behaviours))
            {
                behaviours.ForEach(b => b.OnStateEnter(this, new AnimatorStateInfo(), 0));
            }
        }

        /// <summary>
        /// For the host: attaches a behaviour to a state, as the animator controller does.
        /// </summary>
        public void AddStateBehaviour(string stateName, StateMachineBehaviour behaviour)
        {
            if (!stateBehaviours.ContainsKey(stateName))
            {
                stateBehaviours[stateName] = new List<StateMachineBehaviour>();
            }
            stateBehaviours[stateName].Add(behaviour);
        }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1;
        float playingUntil = -1;

        /// <summary>
        /// The last clip given to PlayOneShot, kept for the host to show.
        /// </summary>
        public AudioClip lastOneShot;

        public bool isPlaying => clip != null && Time.time < playingUntil;

        public void Play()
        {
            playingUntil = Time.time + (clip != null ? clip.length : 0);
        }

        public void PlayOneShot(AudioClip oneShot, float volumeScale)
        {
            lastOneShot = oneShot;
        }
    }
}
