// Stand-ins for Unity's UnityEngine.Events and UnityEngine.UI, TextMesh Pro (TMPro) and the Spine
// runtime (Spine.Unity): only the members that the game's scripts and the example call.
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            listeners.Remove(call);
        }

        /// <summary>Calls the listeners held when it starts, so one may remove itself.</summary>
        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray())
            {
                call();
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
        public Color color;
        internal override string Shown { get { return text; } }
    }

    public class Image : Component
    {
        public Sprite sprite;
        internal override string Shown { get { return sprite == null ? null : "[" + sprite.name + "]"; } }
    }

    /// <summary>A tap invokes onClick.</summary>
    public class Button : MonoBehaviour
    {
        public Events.UnityEvent onClick = new Events.UnityEvent();

        private void OnMouseUpAsButton()
        {
            onClick.Invoke();
        }
    }
}

namespace TMPro
{
    public class TextMeshPro : Component
    {
        public string text;
        internal override string Shown { get { return text; } }
    }
}

namespace Spine
{
    public class Skeleton
    {
        internal string skin;

        public void SetSkin(string skinName)
        {
            skin = skinName;
        }
    }
}

namespace Spine.Unity
{
    public class SkeletonAnimator : Component
    {
        public Skeleton skeleton = new Skeleton();
        internal override string Shown { get { return skeleton.skin == null ? null : "skin " + skeleton.skin; } }
    }
}
