/*
 * Unity calls RunPlayerAI after the first scene loads, and its body is empty.
 */
using UnityEngine;

public static class NoxInitializePlayerAI
{
	[RuntimeInitializeOnLoadMethod]
	static void RunPlayerAI()
	{
	}
}
