/*
 * Draws each frame from source to destination through the first pass of a hidden shader, found by
 * name.
 */
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

public sealed class NegativeRenderer : PostProcessEffectRenderer<Negative>
{
	
	public override void Render(PostProcessRenderContext context)
	{
		PropertySheet sheet = context.propertySheets.Get( Shader.Find("Hidden/Custom/Negative") );
		// Pass index 0 selects the shader's first pass.
		RuntimeUtilities.BlitFullscreenTriangle(context.command, context.source, context.destination, sheet, 0, false, null,false);
		

	}
}
