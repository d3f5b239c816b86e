using NaughtyAttributes;
using UnityEngine;
using UnityHawk;

/// <summary>
/// Only one emulator runs and captures at a time; the others are paused with their text hidden.
/// </summary>
public class CrossFaceChickenWing : MonoBehaviour {
    public Emulator[] emulators;
    public GameObject[] texts;
    [SerializeField][ReadOnly] private int prevI;
    public int currentI;
    // Start is called once before the first execution of Update after the MonoBehaviour is created
    void Start()
    {
        currentI = 0;
    }

    /// <summary>
    /// Hides every emulator, then shows only currentI.
    /// </summary>
    public void OnEmulatorsReady()
    {
        for (var i = 0; i < emulators.Length; i++)
        {
            Hide(i);
        }
        Show(currentI);
    }
    // Update is called once per frame
    void Update()
    {
        // Setting currentI swaps which emulator runs on the next frame.
        if (prevI != currentI)
        {
            Hide(prevI);
            Show(currentI);
            prevI = currentI;
        }
    }

    /// <summary>
    /// Expects a CaptureTexture on the emulator and a text at the same index.
    /// </summary>
    public void Hide(int i)
    {
        emulators[i].GetComponent<Plundertools.CaptureTexture>().enabled = false;
        emulators[i].Pause();
        texts[i].SetActive(false);
    }

    public void Show(int i)
    {
        emulators[i].GetComponent<Plundertools.CaptureTexture>().enabled = true;
        emulators[i].Unpause();
        texts[i].SetActive(true);
    }
}
