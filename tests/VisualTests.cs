/*
 * xUnit scene tests for visual components. Each test follows one sequence: add a component, set
 * its fields, then activate it. It then advances one or more engine frames and asserts on the
 * materials, transforms, render textures or rigidbody the component changed. Fields are always
 * assigned before Activate. Assertions always come after a frame, except for the mask and
 * post-process tests, which call their targets directly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using StarterAssets;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.PostProcessing;
using Xunit;

public class VisualTests : SceneTest
{
    [Fact]
    public void ColoursDriftWithTimeAroundTheirBase()
    {
        var visual = Add<Apr09Visual>();
        visual.TargetMaterial = Mat("colour");
        Activate(visual);
        // A set of distinct hue values. More than 20 distinct values across 30 frames shows that
        // the hue changes on most frames instead of holding still.
        var hues = new HashSet<float>();
        for (var i = 0; i < 30; i++)
        {
            Engine.Frame();
            hues.Add(visual.TargetMaterial.GetFloat("_HueShift"));
            // Saturation and contrast may drift, but only within ±0.05 of a base of 1.
            Assert.InRange(visual.TargetMaterial.GetFloat("_Saturation"), 0.95f, 1.05f);
            Assert.InRange(visual.TargetMaterial.GetFloat("_Contrast"), 0.95f, 1.05f);
        }
        Assert.All(hues, hue => Assert.InRange(hue, 0, 1));
        Assert.True(hues.Count > 20);
    }

    [Fact]
    public void BillboardFacesTheCameraAndStaysPutWithoutOne()
    {
        var board = Add<Billboard>();
        board.cameraTransform = new GameObject("camera").transform;
        board.cameraTransform.position = new Vector3(10, 0, 0);
        Activate(board);
        Engine.Frame();
        // With the camera at x = 10, the board's forward vector must turn to +x, toward the
        // camera.
        Assert.Equal(1, (board.transform.rotation * Vector3.forward).x, 3);
        // With the camera cleared and the rotation reset, a frame must leave the identity rotation
        // alone, so forward stays +z.
        board.cameraTransform = null;
        board.transform.rotation = Quaternion.identity;
        Engine.Frame();
        Assert.Equal(1, (board.transform.rotation * Vector3.forward).z, 3);
    }

    [Fact]
    public void PipelineDrawsThroughEveryMaterialIntoTarget()
    {
        var pipeline = Add<BlitPipeline>();
        pipeline.source = new RenderTexture { contents = "source" };
        pipeline.target = new RenderTexture();
        Activate(pipeline);
        // Each pair gives the material names and the nesting expected in the target. "AB" yields
        // "B(A(source))", so the materials are applied in array order, each wrapping the previous
        // result, and the last one writes the target.
        foreach (var (names, drawn) in new[] { ("A", "A(source)"), ("AB", "B(A(source))"), ("ABC", "C(B(A(source)))") })
        {
            pipeline.materials = Array.ConvertAll(names.ToCharArray(), name => Mat(name.ToString()));
            Engine.Frame();
            Assert.Equal(drawn, pipeline.target.contents);
        }
    }

    [Fact]
    public void ActiveBonesEaseTowardTheirPose()
    {
        var root = new GameObject("root").transform;
        var bone = new GameObject("bone").transform;
        var hidden = new GameObject("hidden").transform;
        bone.parent = hidden.parent = root;
        hidden.gameObject.SetActive(false);
        var smoother = Add<BoneSmoother>();
        (smoother.rootBone, smoother.smoothingFactor) = (root, 0.5f);
        Activate(smoother);
        // This first frame runs while both children are still at the origin, before they are
        // moved.
        Engine.Frame();
        bone.localPosition = hidden.localPosition = new Vector3(2, 0, 0);
        bone.localRotation = Quaternion.Euler(new Vector3(0, 90, 0));
        Engine.Frame();
        // With a smoothing factor of 0.5, the active bone moves from 0 halfway to 2, which gives
        // 1. The inactive child keeps its 2, so it is skipped.
        Assert.Equal((1, 2), (bone.localPosition.x, hidden.localPosition.x));
        // Half of the 90° turn is 45°, so forward.x is sin 45° = √0.5.
        Assert.Equal(MathF.Sqrt(0.5f), (bone.localRotation * Vector3.forward).x, 3);
    }

    [Fact]
    public void SphereIsLargeOnlyInAFrameItIsHovered()
    {
        var sphere = Activate(Add<ClickableSphere>());
        sphere.Hover();
        Engine.Frame();
        // Hovering before the frame gives scale 0.18. The next frame has no hover, so the scale
        // falls back to 0.17.
        Assert.Equal(0.18f, sphere.transform.localScale.x);
        Engine.Frame();
        Assert.Equal(0.17f, sphere.transform.localScale.x);
    }

    [Fact]
    public void LineRendererRunsFromStartToEnd()
    {
        var drawer = Add<LineDrawer>();
        var line = new LineDrawer.Line { start = new GameObject().transform, end = new GameObject().transform };
        line.end.position = new Vector3(0, 2, 0);
        drawer.lines.Add(line);
        (drawer.lineWidth, drawer.lineMaterial) = (0.3f, Mat("line"));
        Activate(drawer);
        Engine.Frame();
        // The LineRenderer is looked up on the line's start object. Its second point must reach
        // the end's y of 2.
        var renderer = line.start.GetComponent<LineRenderer>();
        Assert.Equal(2, renderer.GetPosition(1).y);
        Assert.Equal((0.3f, 0.3f), (renderer.startWidth, renderer.endWidth));
        Assert.Same(drawer.lineMaterial, renderer.material);
    }

    [Fact]
    public void NegativeDrawsThroughItsShadersFirstPass()
    {
        // The renderer type comes from the Negative effect's PostProcess attribute and is created
        // by reflection.
        var renderer = (PostProcessEffectRenderer<Negative>)Activator.CreateInstance(typeof(Negative).GetCustomAttribute<PostProcessAttribute>().renderer);
        var context = new PostProcessRenderContext { source = new RenderTexture { contents = "frame" }, destination = new RenderTexture() };
        renderer.Render(context);
        // The expected contents name the shader and pass 0, wrapped around the source frame.
        Assert.Equal("Hidden/Custom/Negative#0(frame)", context.destination.texture.contents);
        Assert.Contains("Shader \"Hidden/Custom/Negative\"", File.ReadAllText("Negative.shader"));
    }

    [Fact]
    public void MaskMaterialIsACopyWithTheStencilTurned()
    {
        var image = new GameObject().AddComponent<InvertibleMaskRawImage>();
        image.material = Mat("mask");
        // The default invert setting yields NotEqual. Reading the property twice must return the
        // same cached instance.
        Assert.Equal((int)CompareFunction.NotEqual, image.materialForRendering.GetInt("_StencilComp"));
        Assert.Same(image.materialForRendering, image.materialForRendering);
        image.invert = false;
        Assert.Equal((int)CompareFunction.Equal, image.materialForRendering.GetInt("_StencilComp"));
        // The assigned material keeps a stencil value of 0, so the rendering material is a
        // separate copy.
        Assert.Equal(0, image.material.GetInt("_StencilComp"));
    }

    [Fact]
    public void MoveAddsTorqueAndDragFollowsSpeed()
    {
        var torque = Add<TorqueController>();
        torque.rigidBody = new GameObject().AddComponent<Rigidbody>();
        torque.inputs = new GameObject().AddComponent<StarterAssetsInputs>();
        torque.inputs.move = new Vector2(1, 0);
        Activate(torque);
        Engine.Frame(0.1f);
        Assert.Equal(1, torque.rigidBody.angularDrag);
        // The expected spin is -100 × 0.1 × 0.02 = -0.2, where 0.1 is the value passed to this
        // frame. A positive move.x gives negative y spin.
        Assert.Equal(-100 * 0.1f * 0.02f, torque.rigidBody.angularVelocity.y, 4);
        torque.rigidBody.angularVelocity = new Vector3(50, 0, 0);
        Engine.Frame();
        // Setting the angular speed to 50 changes the drag from 1 to 0.6.
        Assert.Equal(0.6f, torque.rigidBody.angularDrag, 4);
    }

    /// <summary>
    /// Builds a projector with a new camera and target, with the projector placed at local z = 10,
    /// and returns it already activated.
    /// </summary>
    ViewportProjector Projector(Vector3 target)
    {
        var projector = Add<ViewportProjector>();
        projector.cameraTransform = new GameObject("camera").AddComponent<Camera>().transform;
        projector.target = new GameObject("target").transform;
        projector.target.position = target;
        projector.transform.localPosition = new Vector3(0, 0, 10);
        return Activate(projector);
    }

    [Fact]
    public void ProjectorSitsAtTheTargetsViewportPosition()
    {
        var projector = Projector(new Vector3(0.7696f, -0.57735f, 1));
        Engine.Frame();
        // x and y are rounded to 3 places and must land at (1, -1), while z keeps the projector's
        // 10.
        Assert.Equal((1, -1, 10), (MathF.Round(projector.transform.localPosition.x, 3), MathF.Round(projector.transform.localPosition.y, 3), projector.transform.localPosition.z));
    }

    [Fact]
    public void ProjectorIsClampedInsideItsRect()
    {
        var projector = Projector(new Vector3(5, 0, 1));
        projector.clampInside = (RectTransform)new GameObject("clamp", typeof(RectTransform)).transform;
        // The rect spans x from -2 to 2 and y from -1 to 1. The target at x = 5 must clamp to the
        // right edge, x = 2.
        projector.clampInside.rect = new Rect(-2, -1, 4, 2);
        projector.clampInside.localPosition = new Vector3(0, 0, 10);
        Engine.Frame();
        var position = projector.transform.position;
        Assert.Equal((2, 0, 10), (MathF.Round(position.x, 3), MathF.Round(position.y, 3), MathF.Round(position.z, 3)));
    }
}
