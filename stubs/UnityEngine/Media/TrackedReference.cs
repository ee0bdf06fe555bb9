// Stand-in for UnityEngine.TrackedReference (Unity's engine can't be had here): the base of AnimationState, with
// Unity's null rules (a reference whose owner is gone equals null and is false).
namespace UnityEngine
{
	public class TrackedReference
	{
		internal virtual bool IsGone()
		{
			return false;
		}

		static bool IsNull(TrackedReference r)
		{
			return ReferenceEquals(r, null) || r.IsGone();
		}

		public static bool operator ==(TrackedReference x, TrackedReference y)
		{
			bool bXNull = IsNull(x);
			bool bYNull = IsNull(y);
			if (bXNull || bYNull)
			{
				return bXNull && bYNull;
			}
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(TrackedReference x, TrackedReference y)
		{
			return !(x == y);
		}

		public static implicit operator bool(TrackedReference exists)
		{
			return !IsNull(exists);
		}

		public override bool Equals(object o)
		{
			return o is TrackedReference && this == (TrackedReference)o;
		}

		public override int GetHashCode()
		{
			return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
		}
	}
}
