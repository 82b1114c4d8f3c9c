// Stand-in for the Unity engine: Random numbers, seeded so runs repeat. Not the real engine.

namespace UnityEngine
{
	public static class Random
	{
		static int s_Seed = 0;
		static System.Random s_Rng = new System.Random(0);

		// Setting it restarts the sequence.
		public static int seed
		{
			get { return s_Seed; }
			set { s_Seed = value; s_Rng = new System.Random(value); }
		}

		// 0 <= value < 1.
		public static float value { get { return (float)s_Rng.NextDouble(); } }

		// max excluded.
		public static int Range(int min, int max) { return max <= min ? min : s_Rng.Next(min, max); }

		// max included.
		public static float Range(float min, float max)
		{
			float t = s_Rng.Next(0x1000001) / (float)0x1000000;
			return min + (max - min) * t;
		}

		public static Vector3 insideUnitSphere
		{
			get
			{
				Vector3 p;
				do p = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
				while (p.sqrMagnitude > 1f);
				return p;
			}
		}
	}
}
