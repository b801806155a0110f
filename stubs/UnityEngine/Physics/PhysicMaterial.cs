// Stand-in for Unity's UnityEngine.PhysicMaterial: the bounciness a collider's contacts use.
namespace UnityEngine
{
	public class PhysicMaterial : Object
	{
		[SerializeField] float m_Bounciness;

		public PhysicMaterial() { }
		public PhysicMaterial(string name) { this.name = name; }

		public float bounciness { get { return m_Bounciness; } set { m_Bounciness = value; } }
	}
}
