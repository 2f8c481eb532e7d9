/*
 * Audio categories with NONE as zero, followed by Music, Effect, Ambient and Global.
 */
using UnityEngine;

using LanleVan.Extensions;


namespace LanleVan.Framework.Sound
{
	public enum AudioTypes
	{
		NONE = 0,
		Music,
		Effect,
		Ambient,
		Global,
	}
}
