// Stand-in for the Unity engine: a plain replacement written from the game's own calls, so that its
// scripts build and run without the engine. Object: names, destroyed objects equal to null,
// Instantiate and Destroy.
namespace UnityEngine
{
	public class Object
	{
		string sName;
		internal bool bDestroyed;

		public virtual string name { get { return sName; } set { sName = value; } }

		internal virtual bool IsGone() { return bDestroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool bANull = a is null || a.IsGone();
			bool bBNull = b is null || b.IsGone();
			if (bANull || bBNull) {
				return bANull && bBNull;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public override bool Equals(object other) { return ReferenceEquals(this, other); }

		public override int GetHashCode() { return base.GetHashCode(); }

		public override string ToString() { return name; }

		public static Object Instantiate(Object original) { return Host.Clone((GameObject)original); }

		public static void Destroy(Object obj) { Host.DestroyAfter(obj, 0f); }

		public static void Destroy(Object obj, float t) { Host.DestroyAfter(obj, t); }
	}

	public class HideInInspector : System.Attribute {}
}
