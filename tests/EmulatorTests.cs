/*
 * Checks the scripts that sit beside emulators: sending analog input, loading a savestate sample,
 * looping an intro, capturing and switching screens, mixing and strobing textures, and reading
 * values the game reports through host calls. RunningEmulator loads the bytes 1, 2, 3. It reports
 * running at frame 0 at the end of the first frame and counts one per later frame. CallMethod
 * throws for a name nobody registered, so each script is activated before the test calls into it.
 */
using Plundertools;
using UnityEngine;
using UnityEngine.UI;
using UnityHawk;
using Xunit;

public class EmulatorTests : SceneTest
{
    [Fact]
    public void AnalogInputIsHeldOnP1EachFrame()
    {
        var emulator = RunningEmulator();
        var sender = Add<AnalogInputTest>();
        sender.inputProvider = emulator.inputProvider;
        sender.value = -70;
        Activate(sender);
        // The sender queues its event during the frame and the emulator's LateUpdate moves it into
        // heldInputs, so one frame is expected to be enough.
        Engine.Frame();
        Assert.Equal(-70, emulator.heldInputs[(Controller.P1, "Left Stick Left / Right")]);
        sender.value = 30;
        // heldInputs is keyed by controller and name, so the newer value replaces -70.
        Engine.Frame();
        Assert.Equal(30, emulator.heldInputs[(Controller.P1, "Left Stick Left / Right")]);
    }

    [Fact]
    public void SampleLoadsSavestateAndHandsOnItsParts()
    {
        // With no ROM path yet, this emulator's LateUpdate returns early until the sample hands it
        // the savestate file.
        var emulator = Add<Emulator>();
        var capture = emulator.gameObject.AddComponent<CaptureTexture>();
        var loop = emulator.gameObject.AddComponent<LoopIntro>();
        loop.emulator = emulator;
        Activate(emulator);
        var sample = Add<Apr03Sample>();
        sample.emulator = emulator;
        // Rom(42) writes a one-byte temp file, so memory[0] being 42 shows this file was loaded,
        // not the usual 1, 2, 3.
        sample.savestatePath = Rom(42);
        sample.inputProvider = new GameObject().AddComponent<InputProvider>();
        sample.blitMaterial = Mat("blit");
        Activate(sample);
        Engine.Frame();
        Assert.True(emulator.IsRunning);
        Assert.Equal(42, emulator.memory[0]);
        Assert.Same(sample.inputProvider, emulator.inputProvider);
        Assert.Same(sample.blitMaterial, capture.blitMaterial);
        Assert.False(loop.enabled);
    }

    [Fact]
    public void IntroLoopsBackToTheStartOnlyWhileEnabled()
    {
        var emulator = RunningEmulator();
        var loop = emulator.gameObject.AddComponent<LoopIntro>();
        loop.emulator = emulator;
        loop.loopAtFrame = 5;
        // Frame one marks the emulator running at frame 0, and the next five each add one,
        // reaching loopAtFrame 5.
        Engine.Frames(6);
        Assert.Equal(5, emulator.CurrentFrame);
        emulator.memory[0] = 99;
        Engine.Frame();
        // Restart writes the bytes 1, 2, 3 over the 99 and sets frame 0, and the emulator's
        // LateUpdate then counts it to 1.
        Assert.Equal(1, emulator.CurrentFrame);
        Assert.Equal(1, emulator.memory[0]);
        loop.enabled = false;
        Engine.Frames(10);
        Assert.Equal(11, emulator.CurrentFrame);
    }

    [Fact]
    public void CaptureDrawsTheScreenEachFrameOnlyWhileEnabled()
    {
        var emulator = RunningEmulator("game");
        var capture = emulator.gameObject.AddComponent<CaptureTexture>();
        capture.blitMaterial = Mat("blit");
        capture.target = new RenderTexture();
        Engine.Frames(3);
        // The emulator writes game@0, game@1 and game@2 at the ends of frames 1 to 3. So the
        // capture taken in frame 3 holds the screen from the end of frame 2.
        Assert.Equal("blit(game@1)", capture.target.contents);
        capture.enabled = false;
        Engine.Frames(2);
        Assert.Equal("blit(game@1)", capture.target.contents);
    }

    [Fact]
    public void SwitcherRunsAndShowsOnlyTheCurrentEmulator()
    {
        var emulators = new[] { RunningEmulator(), RunningEmulator() };
        foreach (var emulator in emulators) emulator.gameObject.AddComponent<CaptureTexture>().target = new RenderTexture();
        var switcher = Add<CrossFaceChickenWing>();
        switcher.emulators = emulators;
        switcher.texts = new[] { new GameObject(), new GameObject() };
        Activate(switcher);
        Engine.Frame();
        // Both emulators are at frame 0 after the first frame; from here only the current one is
        // expected to advance.
        switcher.OnEmulatorsReady();
        Engine.Frames(3);
        Assert.Equal((3, 0), (emulators[0].CurrentFrame, emulators[1].CurrentFrame));
        Assert.Equal((true, false), (switcher.texts[0].activeSelf, switcher.texts[1].activeSelf));
        Assert.False(emulators[1].GetComponent<CaptureTexture>().enabled);
        switcher.currentI = 1;
        Engine.Frames(2);
        Assert.Equal((3, 2), (emulators[0].CurrentFrame, emulators[1].CurrentFrame));
        Assert.Equal((false, true), (switcher.texts[0].activeSelf, switcher.texts[1].activeSelf));
        Assert.True(emulators[1].GetComponent<CaptureTexture>().enabled);
    }

    [Fact]
    public void MixerHandsEveryEmulatorsTextureAndScaleToTheMaterial()
    {
        var emulators = new[] { RunningEmulator(), RunningEmulator() };
        var mixer = Add<EmulatorTextureMixer>();
        mixer.emulators = new[]
        {
            new EmulatorTextureMixer.CxEmulator { EmulatorHost = emulators[0], scale = 2 },
            new EmulatorTextureMixer.CxEmulator { EmulatorHost = emulators[1], scale = 3 },
        };
        mixer.mat = Mat("mix");
        mixer.threshold = 0.4f;
        Activate(mixer);
        Engine.Frame();
        Assert.Equal(2, mixer.mat.GetFloat("_NTextures"));
        Assert.Same(emulators[1].Texture, mixer.mat.GetTexture("_Tex1"));
        Assert.Equal(3, mixer.mat.GetFloat("_Scale1"));
        Assert.Equal(0.4f, mixer.mat.GetFloat("_Threshold"));
    }

    [Fact]
    public void StrobeStepsToTheNextEmulatorEachFrameAndWraps()
    {
        var emulators = new[] { RunningEmulator(), RunningEmulator(), RunningEmulator() };
        var strobe = Add<EmulatorTextureStrobe>();
        strobe.emulators = emulators;
        strobe.cxMaterial = Mat("strobe");
        Activate(strobe);
        Engine.Frame();
        // The first frame already shows index 1 and the next two show 2, then 0, so the index
        // wraps after the last emulator.
        Assert.Same(emulators[1].Texture, strobe.cxMaterial.GetTexture("_Tex0"));
        Engine.Frames(2);
        Assert.Same(emulators[0].Texture, strobe.cxMaterial.GetTexture("_Tex0"));
    }

    [Fact]
    public void OgreStoreShowsTheItemTheGameSelects()
    {
        var emulator = RunningEmulator();
        var store = Add<Jul17OgreStore>();
        store.emulator = emulator;
        store.targetImage = new GameObject().AddComponent<RawImage>();
        store.itemImages = new() { [0] = new Texture(), [3] = new Texture() };
        Activate(store);
        // The id arrives as text. After a frame, the image should show the texture stored under
        // key 3.
        emulator.CallMethod("SetItemId", "3");
        Engine.Frame();
        Assert.Same(store.itemImages[3], store.targetImage.texture);
    }

    [Fact]
    public void PlayerHeightIsTakenFromTheGame()
    {
        var emulator = RunningEmulator();
        var monitor = Add<PlayerYMonitor>();
        monitor.Emulator = emulator;
        Activate(monitor);
        emulator.CallMethod("SetPlayerY", "-120.5");
        // No frame runs here, so the value is expected to reach playerY during the call itself.
        Assert.Equal(-120.5f, monitor.playerY);
    }

    [Fact]
    public void TextScrollsByThePlayersHeight()
    {
        var emulator = RunningEmulator();
        var scroller = Add<PlayerYTextScroller>();
        scroller.Emulator = emulator;
        scroller.container = (RectTransform)new GameObject("container", typeof(RectTransform)).transform;
        scroller.container.rect = new Rect(0, 0, 100, 100);
        scroller.text = (RectTransform)new GameObject("text", typeof(RectTransform)).transform;
        scroller.text.rect = new Rect(0, 0, 100, 1100);
        Activate(scroller);
        emulator.CallMethod("SetPlayerY", "-4300");
        Engine.Frame();
        // The text is 1000 taller than its container, so the expected 500 is halfway through that
        // scroll room for a height of -4300.
        Assert.Equal(500, scroller.text.anchoredPosition.y, 3);
    }
}
