// Stand-in for the Unity engine's navigation, UI and post-processing modules, with only what the game's scripts call.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.AI
{
    public class NavMeshAgent : Component
    {
        public Vector3 destination;
        public float speed = 3.5f;
        /// <summary>
        /// angularSpeed has no effect here because Move never turns the agent, while Unity's agent
        /// turns at this rate.
        /// </summary>
        public float angularSpeed = 120;

        // No navigation mesh: the agent goes straight toward its destination.
        internal void Move()
        {
            var gap = destination - transform.position;
            // The agent moves at full speed from the first frame, whereas Unity's agent speeds up
            // by its acceleration.
            var step = speed * Time.deltaTime;
            transform.position = gap.magnitude <= step ? destination : transform.position + gap * (step / gap.magnitude);
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
    }

    public class Image : Component
    {
        public float fillAmount = 1;
    }
}

namespace UnityEngine.Rendering.PostProcessing
{
    public class PostProcessVolume : Component
    {
        public PostProcessProfile profile;
    }

    public class PostProcessProfile
    {
        readonly List<PostProcessEffectSettings> settings = new List<PostProcessEffectSettings>();

        public T AddSettings<T>() where T : PostProcessEffectSettings, new()
        {
            var added = new T();
            settings.Add(added);
            return added;
        }

        public bool TryGetSettings<T>(out T outSetting) where T : PostProcessEffectSettings
        {
            outSetting = settings.OfType<T>().FirstOrDefault();
            return outSetting != null;
        }
    }

    public class PostProcessEffectSettings
    {
        public bool active = true;
    }

    public class FloatParameter
    {
        public float value;
    }

    public class AmbientOcclusion : PostProcessEffectSettings
    {
        public FloatParameter intensity = new FloatParameter();
    }

    public class ChromaticAberration : PostProcessEffectSettings
    {
        public FloatParameter intensity = new FloatParameter();
    }
}
