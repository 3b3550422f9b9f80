/*
 * In-place Fisher–Yates shuffle. Walking n down from the length, each step swaps the element at
 * n-1 with a random index in [0, n), so every order is equally likely.
 */
using System;
using System.Collections.Generic;

static class RandomExtension
{
	public static void Shuffle<T>(this Random rng, T[] array)
	{
		int n = array.Length;
		while (n > 1) 
		{
			// Next(n) is taken before the decrement, so k can equal the new n, leaving that
			// element in place.
			int k = rng.Next(n--);
			T temp = array[n];
			array[n] = array[k];
			array[k] = temp;
		}
	}

	public static void Shuffle<T>(this Random rng, List<T> list)
	{
		int n = list.Count;
		while (n > 1) 
		{
			int k = rng.Next(n--);
			T temp = list[n];
			list[n] = list[k];
			list[k] = temp;
		}
	}
}
