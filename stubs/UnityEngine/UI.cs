// Stand-in for the Unity engine: the UI components, text and materials the scripts touch, as plain
// values the host reads. Not the engine itself: nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public void SetColor(string name, Color value)
        {
            colors[name] = value;
        }

        public Color GetColor(string name) => colors.TryGetValue(name, out Color value) ? value : default;

        // Nothing is drawn, so a shader keyword changes nothing here.
        public void EnableKeyword(string keyword)
        {
        }
    }

    public class Renderer : Component
    {
        Material instance;

        /// <summary>
        /// Unity copies the renderer's shared material here; this stub returns a new, empty
        /// Material instead.
        /// </summary>
        public Material material => instance ??= new Material { name = name + " (Instance)" };
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
    }
}

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        readonly List<Action> listeners = new List<Action>();

        public void AddListener(Action call)
        {
            listeners.Add(call);
        }

        public void Invoke()
        {
            foreach (Action call in listeners.ToArray())
            {
                try
                {
                    call();
                }
                catch (Exception e)
                {
                    Engine.LogException(e);
                }
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Slider : Behaviour
    {
        public float maxValue = 1;
        float current;

        public float value
        {
            get => current;
            // Values are clamped to 0 and maxValue, because this stub has no minValue; Unity's
            // Slider clamps between minValue and maxValue.
            set => current = Mathf.Clamp(value, 0, maxValue);
        }
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
    }

    public class Button : Behaviour
    {
        public UnityEvent onClick = new UnityEvent();
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.Behaviour
    {
        public string text;

        public void SetText(string sourceText)
        {
            text = sourceText;
        }
    }
}
