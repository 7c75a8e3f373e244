// Part of the engine stand-in (UnityEngine): textures (a size only, no pixels are kept).
namespace UnityEngine
{
	public class Texture : Object
	{
		private int m_Width;
		private int m_Height;

		protected Texture() { }
		protected Texture(int width, int height) { m_Width = width; m_Height = height; }

		public virtual int width { get { return m_Width; } set { m_Width = value; } }
		public virtual int height { get { return m_Height; } set { m_Height = value; } }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) : base(width, height) { }

		public void Apply() { }
	}
}
