// Stand-in for the Unity engine: Graphic, the base of the drawn UI elements (nothing is drawn here).
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField]
        protected Material m_Material;

        [SerializeField]
        private Color m_Color = Color.white;

        [SerializeField]
        private bool m_RaycastTarget = true;

        public virtual Color color
        {
            get { return m_Color; }
            set
            {
                if (m_Color == value)
                    return;
                m_Color = value;
                SetVerticesDirty();
            }
        }

        public virtual bool raycastTarget
        {
            get { return m_RaycastTarget; }
            set { m_RaycastTarget = value; }
        }

        public virtual Material material
        {
            get { return m_Material; }
            set { m_Material = value; }
        }

        // No canvas renderer draws here; a graphic under a canvas counts as drawn.
        public int depth => canvas != null ? 0 : -1;

        public RectTransform rectTransform => transform as RectTransform ?? GetComponent<RectTransform>();

        public Canvas canvas => GetComponentInParent<Canvas>();

        public virtual void SetAllDirty()
        {
            SetLayoutDirty();
            SetVerticesDirty();
            SetMaterialDirty();
        }

        public virtual void SetLayoutDirty()
        {
        }

        public virtual void SetVerticesDirty()
        {
        }

        public virtual void SetMaterialDirty()
        {
        }

        /// <summary>
        /// Checks only that the graphic is active and enabled; Unity's version also asks parent
        /// raycast filters and CanvasGroups, which can reject the point.
        /// </summary>
        public virtual bool Raycast(Vector2 sp, Camera eventCamera) => isActiveAndEnabled;

        [Obsolete("Use OnPopulateMesh instead.")]
        protected virtual void OnFillVBO(List<UIVertex> vbo)
        {
        }

        [Obsolete("Use OnPopulateMesh(VertexHelper vh) instead.")]
        protected virtual void OnPopulateMesh(Mesh m)
        {
            using (VertexHelper vh = new VertexHelper())
            {
                OnPopulateMesh(vh);
                vh.FillMesh(m);
            }
        }

        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            SetAllDirty();
        }

        protected override void OnDisable()
        {
            base.OnDisable();
        }
    }
}
