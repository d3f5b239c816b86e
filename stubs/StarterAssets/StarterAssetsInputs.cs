// Stand-in for the Starter Assets' input holder: the host sets move.
using UnityEngine;

namespace StarterAssets
{
    public class StarterAssetsInputs : MonoBehaviour
    {
        public Vector2 move;
    }
}
