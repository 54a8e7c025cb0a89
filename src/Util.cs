using UnityEngine;

public static class Util
{
	/// <summary>
	/// Picks an index at random, each in proportion to its weight
	/// </summary>
	public static int Choosefloat(float[] weights)
	{
		float total = 0f;
		for(int i = 0; i < weights.Length; i++)
		{
			total += weights[i];
		}

		float point = Random.value * total;
		for(int i = 0; i < weights.Length; i++)
		{
			if(point < weights[i])
			{
				return i;
			}
			point -= weights[i];
		}
		return weights.Length - 1;
	}
}
