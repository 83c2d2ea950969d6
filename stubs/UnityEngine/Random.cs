// Stand-in for the engine's UnityEngine.Random (a generator; the int Range excludes its maximum).
namespace UnityEngine
{
	public static class Random
	{
		static System.Random s_Random = new System.Random();

		/// <summary>A number in [0,1].</summary>
		public static float value
		{
			get { return (float)s_Random.NextDouble(); }
		}

		/// <summary>A number in [min,max].</summary>
		public static float Range(float min, float max)
		{
			return min + (max - min) * (float)s_Random.NextDouble();
		}

		/// <summary>A whole number in [min,max): max is never returned.</summary>
		public static int Range(int min, int max)
		{
			return min < max ? s_Random.Next(min, max) : min;
		}
	}
}
