// Stand-in for the Unity engine's renderer, which draws nothing here. As there are no pixels, a texture
// records in `contents` what was last drawn into it: a blit writes "material(source's contents)", so a
// chain of draws can be read back. Cameras do the real projection maths.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Texture : Object
    {
        public string contents;
    }

    public class RenderTexture : Texture
    {
        public RenderTexture() { }
        public RenderTexture(RenderTexture other) => name = other.name;
    }

    public class Shader : Object
    {
        public static Shader Find(string name) => new() { name = name };
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> properties = new();

        public Material(Shader shader) => name = shader.name;

        public Material(Material source)
        {
            name = source.name;
            properties = new(source.properties);
        }

        public void SetFloat(string property, float value) => properties[property] = value;
        public float GetFloat(string property) => properties.TryGetValue(property, out var v) ? (float)v : 0;
        public void SetInt(string property, int value) => SetFloat(property, value);
        public int GetInt(string property) => (int)GetFloat(property);
        public void SetTexture(string property, Texture value) => properties[property] = value;
        public Texture GetTexture(string property) => properties.TryGetValue(property, out var v) ? (Texture)v : null;
    }

    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass = -1) =>
            dest.contents = $"{mat.name}{(pass < 0 ? "" : "#" + pass)}({source.contents})";

        public static void CopyTexture(Texture src, Texture dst) => dst.contents = src.contents;
    }

    public class LineRenderer : Component
    {
        Vector3[] positions = { };
        public float startWidth, endWidth;
        public Material material;

        public void SetPositions(Vector3[] positions) => this.positions = positions;
        public Vector3 GetPosition(int index) => positions[index];
    }

    /// <summary>A perspective camera looking along its +Z; screen (0, 0) is the bottom left.</summary>
    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public int pixelWidth = 1920, pixelHeight = 1080;
        public float aspect => (float)pixelWidth / pixelHeight;

        public static Camera main => GameObject.scene.Where(g => g.activeInHierarchy)
            .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c && c.enabled);

        float HalfHeight => Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2);

        /// <summary>z is the distance in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var view = transform.InverseTransformPoint(position);
            return new((view.x / (view.z * HalfHeight * aspect) + 1) / 2 * pixelWidth,
                (view.y / (view.z * HalfHeight) + 1) / 2 * pixelHeight, view.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position) => transform.TransformPoint(ViewDirection(position) * position.z);

        public Ray ScreenPointToRay(Vector3 position) => new(transform.position, transform.rotation * ViewDirection(position));

        Vector3 ViewDirection(Vector3 screen) =>
            new((screen.x / pixelWidth * 2 - 1) * HalfHeight * aspect, (screen.y / pixelHeight * 2 - 1) * HalfHeight, 1);
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera;
    }

    public static class RectTransformUtility
    {
        /// <summary>With no camera (a screen-space canvas) the point's x and y are its screen position.</summary>
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) => cam ? cam.WorldToScreenPoint(worldPoint) : worldPoint;
    }
}

namespace UnityEngine.Rendering
{
    public enum CompareFunction { Disabled, Never, Less, Equal, LessEqual, Greater, NotEqual, GreaterEqual, Always }

    public class CommandBuffer { }

    public struct RenderTargetIdentifier
    {
        public RenderTexture texture;
        public static implicit operator RenderTargetIdentifier(RenderTexture texture) => new() { texture = texture };
    }
}
