/*
 * Registers an empty settings type that runs NegativeRenderer after the post-process stack.
 */
using System;
using UnityEngine.Rendering.PostProcessing;

[Serializable]
[PostProcess(typeof(NegativeRenderer), PostProcessEvent.AfterStack, "Custom/Negative", true)]
public sealed class Negative : PostProcessEffectSettings
{
	
}
