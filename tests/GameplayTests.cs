/*
 * Checks gameplay scripts driven by the host's input, time and emulator calls: the mouse-wheel
 * time scale, the pitch walk on an audio mixer, the NPC dialogue panel, the dance meter, the
 * delayed-action helpers, the Oct13 scene's seed and lines, and the fragment sequencer.
 * Engine.Frame and Engine.Frames take an optional frame length in seconds, which the timing tests
 * use to land on deadlines. Helpers build, activate and run the first frames so each test starts
 * settled.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using Xunit;

public class GameplayTests : SceneTest
{
    class Host : MonoBehaviour { }

    [Fact]
    public void MouseWheelStepsTimeScaleAndQuitPutsItBack()
    {
        var label = Add<TextMeshProUGUI>();
        label.gameObject.AddComponent<AdjustTimeScale>();
        Activate(label);
        Input.TurnWheel(-1);
        Engine.Frame();
        // One downward notch takes the scale from 1 to 0.9, and fixedDeltaTime follows at 0.02 ×
        // 0.9 = 0.018.
        Assert.Equal(0.9f, Time.timeScale, 3);
        Assert.Equal(0.018f, Time.fixedDeltaTime, 4);
        Assert.Equal("Time Scale : 0.9", label.text);
        // Quit sends OnApplicationQuit to every live script, and the script is expected to put
        // back 1 and 0.02 then.
        Application.Quit();
        Assert.Equal((1f, 0.02f), (Time.timeScale, Time.fixedDeltaTime));
    }

    [Fact]
    public void TimeScaleStaysBetweenAboutPointOneAndOne()
    {
        Activate(Add<AdjustTimeScale>());
        for (var i = 0; i < 12; i++)
        {
            Input.TurnWheel(-1);
            Engine.Frame();
        }
        // Twelve notches of 0.1 would go below zero, so landing on 0.1 shows a floor; twelve
        // notches up likewise stop at 1.
        Assert.Equal(0.1f, Time.timeScale, 3);
        for (var i = 0; i < 12; i++)
        {
            Input.TurnWheel(1);
            Engine.Frame();
        }
        Assert.Equal((1f, 0.02f), (Time.timeScale, Time.fixedDeltaTime));
    }

    /// <summary>
    /// Builds an audio script with a fresh mixer and action reference, starting from the given
    /// target, and runs one frame so it is ready for Perform.
    /// </summary>
    Apr09Audio PitchWalk(float targetPitch)
    {
        var audio = Add<Apr09Audio>();
        audio.mixer = new AudioMixer();
        audio.action = new InputActionReference();
        audio.targetPitch = targetPitch;
        Activate(audio);
        Engine.Frame();
        return audio;
    }

    [Fact]
    public void EachPressWalksThePitchAndTheMixerEasesToIt()
    {
        var audio = PitchWalk(1);
        audio.action.action.Perform();
        // One press moves the target between 0.1 and 0.3 away from 1, in either direction.
        Assert.InRange(System.Math.Abs(audio.targetPitch - 1), 0.1f, 0.3f);
        Engine.Frames(180);
        audio.mixer.GetFloat("Pitch", out var pitch);
        Assert.Equal(audio.targetPitch, pitch, 2);
    }

    [Fact]
    public void PitchStepIsTurnedBackAtEitherBound()
    {
        var high = PitchWalk(1.95f);
        high.action.action.Perform();
        // From 1.95 the step lands 0.1 to 0.3 lower, and from 0.55 it lands 0.1 to 0.3 higher, so
        // near either end it points inward.
        Assert.InRange(high.targetPitch, 1.65f, 1.85f);
        var low = PitchWalk(0.55f);
        low.action.action.Perform();
        Assert.InRange(low.targetPitch, 0.65f, 0.85f);
    }

    Apr09Dialogue Dialogue(Apr09Dialogue.Language language)
    {
        var dialogue = Add<Apr09Dialogue>();
        dialogue.emulator = RunningEmulator();
        dialogue.script = new TextAsset("{'7': {'english': ['Hello', 'Bye'], 'chinese': ['你好', '再见']}}");
        dialogue.textPanel = new GameObject("panel");
        dialogue.text = new GameObject().AddComponent<TextMeshProUGUI>();
        dialogue.language = language;
        (dialogue.preDelay, dialogue.postDelay) = (1, 2);
        Activate(dialogue);
        Engine.Frame();
        // Debug.LogError writes to Console.Error, so a StringWriter in its place collects whatever
        // the next frame logs.
        var (stderr, errors) = (System.Console.Error, new System.IO.StringWriter());
        System.Console.SetError(errors);
        dialogue.emulator.CallMethod("SetNpcId", "7");
        // No line is active yet, so nothing is looked up.
        Engine.Frame();
        // Put back before the assert, so a failing assert cannot leave later tests writing into
        // this writer.
        System.Console.SetError(stderr);
        Assert.DoesNotContain("Exception", errors.ToString());
        dialogue.emulator.CallMethod("SetCharCount", "40");
        dialogue.emulator.CallMethod("SetCharCount", "3");
        return dialogue;
    }

    [Fact]
    public void DialogueShowsTheNpcsLineAfterThePreDelay()
    {
        var dialogue = Dialogue(Apr09Dialogue.Language.English);
        // With preDelay 1, the panel is still hidden after 1 s of half-second frames and is shown
        // after 1.5 s.
        Engine.Frames(2, 0.5f);
        Assert.False(dialogue.textPanel.activeSelf);
        Engine.Frame(0.5f);
        Assert.True(dialogue.textPanel.activeSelf);
        Assert.Equal(("Hello", 17f), (dialogue.text.text, dialogue.text.fontSize));
        dialogue.emulator.CallMethod("SetCharCount", "1");
        Engine.Frames(5, 0.5f);
        // A drop past the last line hides the panel.
        dialogue.emulator.CallMethod("SetCharCount", "0");
        Engine.Frames(5, 0.5f);
        Assert.False(dialogue.textPanel.activeSelf);
    }

    [Fact]
    public void DialogueKeepsItsSpeakerMidLineAndHidesOnIdZero()
    {
        var dialogue = Dialogue(Apr09Dialogue.Language.Chinese);
        Engine.Frames(3, 0.5f);
        // Id 8 is not in the script, and the test expects NPC 7's speech to carry on, reaching its
        // second Chinese line.
        dialogue.emulator.CallMethod("SetNpcId", "8");
        dialogue.emulator.CallMethod("SetCharCount", "1");
        Engine.Frames(5, 0.5f);
        Assert.Equal(("再见", 20f), (dialogue.text.text, dialogue.text.fontSize));
        dialogue.emulator.CallMethod("SetNpcId", "0");
        Engine.Frames(5, 0.5f);
        Assert.False(dialogue.textPanel.activeSelf);
    }

    [Fact]
    public void DanceMeterIsBumpedAndShownPunched()
    {
        var ui = Add<TextMeshProUGUI>();
        var glover = ui.gameObject.AddComponent<SetGloverUI>();
        Activate(ui);
        var dance = Add<DanceControls>();
        (dance.setGloverUI, dance.gloverUITransform, dance.bumpAmount) = (glover, ui.transform, 3);
        Activate(dance);
        Input.PressKey(KeyCode.LeftArrow);
        // With a bump of 3, the meter reads 2 after 0.2 s and the UI scale is off 1 for the punch,
        // settling back within another second.
        Engine.Frames(2, 0.1f);
        Assert.Equal("2", ui.text);
        Assert.NotEqual(1, ui.transform.localScale.x);
        Engine.Frames(10, 0.1f);
        Assert.Equal(1, ui.transform.localScale.x);
    }

    [Fact]
    public void DanceArrowsMustAlternateAndTheMeterStopsAtZero()
    {
        var dance = Add<DanceControls>();
        (dance.setGloverUI, dance.gloverUITransform) = (new GameObject().AddComponent<SetGloverUI>(), new GameObject().transform);
        Activate(dance);
        // The second LeftArrow and the second RightArrow each repeat the key before them, which
        // the alternation rule refuses.
        foreach (var key in new[] { KeyCode.RightArrow, KeyCode.LeftArrow, KeyCode.LeftArrow, KeyCode.RightArrow, KeyCode.RightArrow })
        {
            Input.PressKey(key);
            Engine.Frame(0.2f);
        }
        Assert.Equal(2 - 4 * 0.1f, dance.value, 4);
        // Ten one-second frames drain the meter, and it is expected to stop at 0, not below.
        Engine.Frames(10, 1);
        Assert.Equal(0, dance.value);
    }

    [Fact]
    public void DelayedActionsRunAfterTheirTimeOrFrames()
    {
        var host = Activate(Add<Host>());
        var done = new List<string>();
        host.DoAfterInterval(1, () => done.Add("interval"));
        host.DoAfterFrames(2, () => done.Add("frames"));
        Engine.Frame(0.5f);
        Assert.Empty(done);
        Engine.Frame(0.5f);
        // The interval is due at 1 s and the frame count at the second frame; both fire then, the
        // interval first.
        Assert.Equal(new[] { "interval", "frames" }, done);
    }

    [Fact]
    public void ZeroFramesRunAtOnceAndDeactivatingCancels()
    {
        var host = Activate(Add<Host>());
        var done = new List<string>();
        host.DoAfterFrames(0, () => done.Add("now"));
        Assert.Equal(new[] { "now" }, done);
        host.DoAfterInterval(1, () => done.Add("late"));
        // Turning the object off and on again drops the pending interval, so three one-second
        // frames never run it.
        host.gameObject.SetActive(false);
        host.gameObject.SetActive(true);
        Engine.Frames(3, 1);
        Assert.Equal(new[] { "now" }, done);
    }

    Oct13 Oct13Scene()
    {
        var oct13 = Add<Oct13>();
        oct13.emulator = RunningEmulator();
        oct13.mat = Mat("noise");
        oct13.text = new GameObject().AddComponent<TextMeshProUGUI>();
        Activate(oct13);
        return oct13;
    }

    [Fact]
    public void NoiseSeedComesFromThePlayersPosition()
    {
        var oct13 = Oct13Scene();
        oct13.emulator.CallMethod("SetPlayerXZ", "2000,3000");
        Engine.Frame();
        Assert.Equal(30000.6, oct13.mat.GetFloat("_NoiseSeed"), 0.01);
    }

    [Fact]
    public void EverySecondAttackEndShowsTheNextLineUntilTheLast()
    {
        var oct13 = Oct13Scene();
        var shown = new List<string>();
        // The first attack end shows nothing, the second shows the first line and the third keeps
        // it, so lines change on every second end. By the twelfth end they have run out and the
        // text is empty again.
        for (var i = 0; i < 12; i++)
        {
            oct13.emulator.CallMethod("ZombieAttackEnd", "");
            Engine.Frame();
            shown.Add(oct13.text.text);
        }
        Assert.Equal(new[] { "", "Certain kinds of stimulation", "Certain kinds of stimulation" }, shown.GetRange(0, 3));
        Assert.Equal("Eventually lose their appeal", shown[8]);
        Assert.Equal("", shown[11]);
    }

    Sequencer Sequence(out int[] loads)
    {
        var parent = new GameObject("fragments").transform;
        var sequencer = Add<Sequencer>();
        sequencer.fragments = new[] { Add<Fragment>("a", parent), Add<Fragment>("b", parent), Add<Fragment>("c", parent) };
        sequencer.loadDelay = 1;
        sequencer.onLoadFragment = new UnityEvent();
        // An out parameter cannot be used inside a lambda, so the listener captures a local that
        // points at the same one-element array the caller gets.
        var count = loads = new int[1];
        sequencer.onLoadFragment.AddListener(() => count[0]++);
        Activate(sequencer);
        // Three half-second frames pass the one-second load delay, so the first fragment has
        // loaded once.
        Engine.Frames(3, 0.5f);
        return sequencer;
    }

    [Fact]
    public void NextPreparesTheFragmentThenSolosItAfterTheLoadDelay()
    {
        var sequencer = Sequence(out var loads);
        var fragments = sequencer.fragments;
        Assert.Equal(1, loads[0]);
        sequencer.Next();
        // Next at once activates the next fragment beside the current one; the current one is only
        // turned off after the load delay.
        Assert.Equal((true, true), (fragments[0].gameObject.activeSelf, fragments[1].gameObject.activeSelf));
        Engine.Frames(2, 0.5f);
        Assert.Equal((false, true, 2), (fragments[0].gameObject.activeSelf, fragments[1].gameObject.activeSelf, loads[0]));
    }

    [Fact]
    public void PreviousWrapsFromTheFirstToTheLast()
    {
        var sequencer = Sequence(out _);
        sequencer.Previous();
        Engine.Frames(2, 0.5f);
        // Previous from index 0 wraps to the last index, 2.
        Assert.Equal(2, sequencer.currentIndex);
        Assert.Equal((false, true), (sequencer.fragments[0].gameObject.activeSelf, sequencer.fragments[2].gameObject.activeSelf));
    }

    [Fact]
    public void RestartAsksForTheMainScene()
    {
        Activate(Add<Sequencer>()).RestartGame();
        Assert.Equal("_Main", SceneManager.requestedScene);
    }
}
