// Stand-in for the Unity engine (not rebuilt): UnityEvent and the UI components the scripts use.
// Nothing is drawn: a Graphic only keeps its colour and fills a VertexHelper when asked; a Button
// is clicked by invoking its onClick.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    /// <summary>
    /// UnityEvent keeps its listeners in one multicast delegate and runs them in the order they
    /// were added; SetVerticesDirty has an empty body here, while Unity queues a mesh rebuild.
    /// </summary>
    public delegate void UnityAction();

    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public class UnityEvent
    {
        private UnityAction m_Calls;

        public void AddListener(UnityAction call)
        {
            m_Calls += call;
        }

        public void Invoke()
        {
            m_Calls?.Invoke();
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake()
        {
        }

        protected virtual void OnEnable()
        {
        }

        protected virtual void OnDisable()
        {
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.EventSystems;
    using UnityEngine.Events;

    public class VertexHelper
    {
        private readonly List<Vector3> m_Positions = new List<Vector3>();

        public int currentVertCount
        {
            get { return m_Positions.Count; }
        }

        public void AddVert(Vector3 position)
        {
            m_Positions.Add(position);
        }

        public void Clear()
        {
            m_Positions.Clear();
        }
    }

    public class Graphic : UIBehaviour
    {
        public Color color = new Color(1, 1, 1);

        protected bool useLegacyMeshGeneration { get; set; }

        public virtual void SetVerticesDirty()
        {
        }

        public virtual void SetLayoutDirty()
        {
        }

        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
        }
    }

    public class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        protected string m_Text = string.Empty;

        public virtual string text
        {
            get { return m_Text; }
            set
            {
                m_Text = value;
                SetVerticesDirty();
            }
        }
    }

    public class Button : UIBehaviour
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();
    }
}
