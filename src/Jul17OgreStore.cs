/*
 * The emulator reports the selected item id as text through a Lua callback. Each frame, the image
 * shows the texture stored under that id in itemImages, starting from id 0.
 */
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.UI;
using UnityHawk;

[ExecuteInEditMode]
public class Jul17OgreStore : MonoBehaviour {
    public Emulator emulator;
    public RawImage targetImage;
    public SerializableDictionary<int, Texture> itemImages;
    [SerializeField][ReadOnly] private int selectedItemId;

    private void OnEnable()
    {
        emulator.RegisterLuaCallback("SetItemId", id =>
        {
            selectedItemId = int.Parse(id);
            return "xxx";
        });
    }

    void Update() {
        targetImage.texture = itemImages[selectedItemId];
    }
}
