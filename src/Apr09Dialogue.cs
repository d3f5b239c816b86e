/*
 * The emulator reports an NPC id and a running character count through registered methods, and a
 * drop in the count advances the line index. Each frame, the line for that id, language and index
 * is read from a JSON script. When the index changes, the text panel is updated after a delay:
 * preDelay for the first line and postDelay for later ones. In edit mode the lookup still runs but
 * the panel is left alone.
 */
using System.Linq;
using NaughtyAttributes;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TMPro;
using UnityEngine;
using UnityHawk;
using Application = UnityEngine.Application;
using Object = UnityEngine.Object;

[ExecuteInEditMode]
public class Apr09Dialogue : MonoBehaviour
{
    public Emulator emulator;
    public TextAsset script;
    public GameObject textPanel;
    public TMP_Text text;
    public Language language;
    public float preDelay;
    public float postDelay;

    public float englishFontSize = 17;
    public float chineseFontSize = 20;
    
    [ReadOnly] [SerializeField] private string npcId;
    [ReadOnly] [SerializeField] private int charCount;
    [ReadOnly] [SerializeField] private int lineIndex;
    [ReadOnly] [SerializeField] private int prevLineIndex;
    private JObject _script;
    
    private void OnEnable()
    {
        lineIndex = -1;
        // An id of "0" is always accepted and ends the dialogue. Any other id is accepted only
        // while no line is active, so an id reported mid-conversation is ignored.
        emulator.RegisterMethod("SetNpcId", npcId =>
        {
            if (npcId == "0" || lineIndex == -1)
            {
                this.npcId = npcId;
            }

            return "xyz";
        });
        
        emulator.RegisterMethod("SetCharCount", charCountStr =>
        {
            var count = int.Parse(charCountStr);
            // A count lower than the previous one is taken as a new line starting. For example, 42
            // followed by 3 moves lineIndex from -1 to 0.
            if (count < charCount)
            {
                lineIndex += 1;
            }

            charCount = count;
            return "xyz";
        });

        ReloadScript();
        // The panel starts hidden with empty text.
        SetDialogue(null);
    }

    [Button]
    private void ReloadScript()
    {
        _script = JObject.Parse(script.text);
    }

    void Update()
    {
        string dialogue;
        if (npcId == "0")
        {
            dialogue = null;
            lineIndex = -1;
        } else if (_script.ContainsKey(npcId))
        {
            // Each npc id key holds "chinese" and "english" arrays of lines, indexed by lineIndex.
            // With no line active (-1) or past the last line, nothing is shown.
            var speech = language == Language.Chinese
                ? _script[npcId]["chinese"]
                : _script[npcId]["english"];
            var line = speech.ElementAtOrDefault(lineIndex);
            dialogue = line == null ? null : $"{line}";
        } else
        {
            Debug.LogError("No dialogue for npc " + npcId);
            dialogue = null;
        }

        if (!Application.isPlaying)
        {
            return;
        }

        if (prevLineIndex != lineIndex)
        {
            // delay appearance of text
            this.DoAfterInterval(prevLineIndex == -1 ? preDelay : postDelay, () => SetDialogue(dialogue));
            prevLineIndex = lineIndex;
        }
    }

    private void SetDialogue(string dialogue)
    {
        Debug.Log("SetDialogue " + dialogue);
        text.text = dialogue;
        text.fontSize = (language == Language.Chinese) ? chineseFontSize : englishFontSize;
        textPanel.SetActive(dialogue != null);
    }

    public enum Language
    {
        Chinese,
        English
    }
}
