// Stand-in for Unity's UI module (UnityEngine.UI): no rendering; a dirty Graphic rebuilds a plain vertex list on the next frame.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.UI
{
    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
    }

    public class VertexHelper
    {
        readonly List<UIVertex> verts;
        internal VertexHelper(List<UIVertex> v) { verts = v; }
        public int currentVertCount => verts.Count;
        public void PopulateUIVertex(ref UIVertex vertex, int i) => vertex = verts[i];
        public void SetUIVertex(UIVertex vertex, int i) => verts[i] = vertex;
    }

    public abstract class BaseMeshEffect : MonoBehaviour
    {
        public abstract void ModifyMesh(VertexHelper vh);
    }

    // Not abstract, so that a host can add one for a `Graphic` field.
    public class Graphic : MonoBehaviour
    {
        bool dirty = true;
        Color col = Color.white;

        // The mesh of the last rebuild, after the mesh effects ran (stand-in only, for tests).
        public List<UIVertex> LastMesh = new List<UIVertex>();

        public Color color { get => col; set { col = value; SetVerticesDirty(); } }

        // The mesh is rebuilt at the end of the frame (after Update), while the Graphic is active and enabled.
        public void SetVerticesDirty() => dirty = true;

        internal override void EngineLateUpdate()
        {
            if (!dirty) return;
            dirty = false;
            var verts = new List<UIVertex>();
            PopulateMesh(verts);
            var vh = new VertexHelper(verts);
            foreach (var e in go.comps.OfType<BaseMeshEffect>().ToArray()) e.ModifyMesh(vh);
            LastMesh = verts;
        }

        protected virtual void PopulateMesh(List<UIVertex> verts) { }
    }

    public class Text : Graphic
    {
        string t = "";
        public string text { get => t; set { t = value ?? ""; SetVerticesDirty(); } }

        // One quad a character, at x = its index, corners in UIGradientUtils.VerticePositions order.
        protected override void PopulateMesh(List<UIVertex> verts)
        {
            for (int k = 0; k < t.Length; k++)
                foreach (Vector2 p in UIGradientUtils.VerticePositions)
                    verts.Add(new UIVertex { position = new Vector3(k + p.x, p.y, 0f), color = color });
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent
        {
            Action calls;
            public void AddListener(Action call) => calls += call;
            public void Invoke() => calls?.Invoke();
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class InputField : Selectable
    {
        public string text = "";
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent
        {
            Action<bool> calls;
            public void AddListener(Action<bool> call) => calls += call;
            public void Invoke(bool value) => calls?.Invoke(value);
        }

        bool on;
        public ToggleEvent onValueChanged = new ToggleEvent();

        public bool isOn
        {
            get => on;
            set { if (on == value) return; on = value; onValueChanged.Invoke(value); }
        }
    }
}
