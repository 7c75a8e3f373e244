// Part of the engine stand-in (UnityEngine): renderers and materials, state only (nothing is drawn).
namespace UnityEngine.Rendering
{
	public enum ShadowCastingMode
	{
		Off = 0,
		On = 1,
		TwoSided = 2,
		ShadowsOnly = 3
	}
}

namespace UnityEngine
{
	using UnityEngine.Rendering;

	public class Material : Object
	{
		public Material() { color = Color.white; }
		public Material(Material source)
		{
			if (source == null) return;
			color = source.color;
			renderQueue = source.renderQueue;
			name = source.name;
		}

		public Color color { get; set; }
		public int renderQueue { get; set; } = -1;
	}

	/// <summary>
	/// A renderer counts as visible while it is enabled and its object is active in the hierarchy
	/// (there is no camera to cull it).
	/// </summary>
	public class Renderer : Component
	{
		private Material m_Material;
		private Material m_SharedMaterial;

		public bool enabled { get; set; } = true;
		public bool isVisible { get { return enabled && gameObject != null && gameObject.activeInHierarchy; } }
		public int sortingOrder { get; set; }

		public Material sharedMaterial
		{
			get { return m_SharedMaterial; }
			set { m_SharedMaterial = value; m_Material = null; }
		}

		/// <summary>The renderer's own copy of the shared material, made on first use as in Unity.</summary>
		public Material material
		{
			get
			{
				if (m_Material == null)
				{
					m_Material = m_SharedMaterial != null ? new Material(m_SharedMaterial) : new Material();
					if (m_SharedMaterial == null) m_SharedMaterial = m_Material;
				}
				return m_Material;
			}
			set { m_Material = value; m_SharedMaterial = value; }
		}

		public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;
		public bool receiveShadows { get; set; } = true;
	}

	public class MeshRenderer : Renderer { }

	public class TrailRenderer : Renderer
	{
		/// <summary>Number of times Clear was called (the trail has no points to remove).</summary>
		public int clearCount { get; private set; }
		public float time { get; set; } = 5f;

		public void Clear() { clearCount++; }
	}
}
