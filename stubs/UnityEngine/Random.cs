// Part of the engine stand-in (UnityEngine): the global random generator, seedable with InitState.
using System;

namespace UnityEngine
{
	public static class Random
	{
		private static System.Random s_Random = new System.Random();

		public static void InitState(int seed) { s_Random = new System.Random(seed); }

		/// <summary>An int in [min, max), or min when max is not above min.</summary>
		public static int Range(int minInclusive, int maxExclusive)
		{
			if (maxExclusive <= minInclusive) return minInclusive;
			return s_Random.Next(minInclusive, maxExclusive);
		}

		/// <summary>A float in [min, max], both ends included as in Unity.</summary>
		public static float Range(float minInclusive, float maxInclusive)
		{
			return minInclusive + (maxInclusive - minInclusive) * value;
		}

		/// <summary>A float in [0, 1], both ends included as in Unity.</summary>
		public static float value { get { return (float)(s_Random.Next(0, 0x1000001) / (double)0x1000000); } }

		public static Vector2 insideUnitCircle
		{
			get
			{
				double ang = s_Random.NextDouble() * 2 * Math.PI, r = Math.Sqrt(s_Random.NextDouble());
				return new Vector2((float)(Math.Cos(ang) * r), (float)(Math.Sin(ang) * r));
			}
		}
	}
}
