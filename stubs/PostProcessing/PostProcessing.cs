// Stand-in for the Post-processing Stack v2: the settings/renderer pair of an effect, the render context
// the stack hands a renderer, and a fullscreen draw that records as Graphics.Blit does.
using System;

namespace UnityEngine.Rendering.PostProcessing
{
    public enum PostProcessEvent { BeforeTransparent, BeforeStack, AfterStack }

    /// <summary>Ties an effect's settings to the renderer type the stack creates for it.</summary>
    public class PostProcessAttribute : Attribute
    {
        public readonly Type renderer;

        public PostProcessAttribute(Type renderer, PostProcessEvent eventType, string menuItem, bool allowInSceneView = true) =>
            this.renderer = renderer;
    }

    public abstract class PostProcessEffectSettings : ScriptableObject { }

    public abstract class PostProcessEffectRenderer<T> where T : PostProcessEffectSettings
    {
        public abstract void Render(PostProcessRenderContext context);
    }

    public class PostProcessRenderContext
    {
        public CommandBuffer command = new();
        public RenderTargetIdentifier source, destination;
        public PropertySheetFactory propertySheets = new();
    }

    public class PropertySheetFactory
    {
        public PropertySheet Get(Shader shader) => new(new Material(shader));
    }

    public class PropertySheet
    {
        public PropertySheet(Material material) => this.material = material;
        public Material material { get; }
    }

    public static class RuntimeUtilities
    {
        public static void BlitFullscreenTriangle(CommandBuffer cmd, RenderTargetIdentifier source, RenderTargetIdentifier destination,
            PropertySheet propertySheet, int pass, bool clear = false, Rect? viewport = null, bool preserveDepth = false) =>
            Graphics.Blit(source.texture, destination.texture, propertySheet.material, pass);
    }
}
