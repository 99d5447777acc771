/*
 * Bloom screen-blend mode and HDR on/off/auto choices, each with explicit values.
 */
using UnityEngine;


namespace UnityStandardAssets.ImageEffects
{
	public enum BloomScreenBlendMode
	{
		Screen = 0,
		Add = 1,
	}


	public enum HDRBloomMode
	{
		Auto = 0,
		On = 1,
		Off = 2,
	}

}
