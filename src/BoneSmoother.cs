/*
 * Smooths the motion of a bone hierarchy. Start caches every transform under the root bone. Each
 * LateUpdate then blends each bone's kept pose toward its current local pose and writes the blend
 * back. Because each BoneData keeps the last blended pose, a sudden jump in the animation is
 * spread over several frames.
 */
using System.Collections.Generic;
using UnityEngine;

public class BoneSmoother : MonoBehaviour
{
    [Range(0f,1f)]
    public float smoothingFactor = 0.2f;
    public Transform rootBone;
    List<BoneData> bones = new();

    void Start()
    {
        // Cache bones
        var rootBones = rootBone.GetComponentsInChildren<Transform>();
        foreach (var bone in rootBones)
        {
            bones.Add(new BoneData { bone = bone });
        }
    }

    void LateUpdate()
    {
        foreach (var boneData in bones)
        {
            var bone = boneData.bone;

            // Initialize smoothed values if not already done
            if (!boneData.initialized)
            {
                // The first frame takes the pose unchanged so smoothing does not start from zero.
                boneData.smoothedPosition = bone.localPosition;
                boneData.smoothedRotation = bone.localRotation;
                boneData.initialized = true;
            }
            else
            {
                // Smooth position and rotation
                boneData.smoothedPosition = Vector3.Lerp(boneData.smoothedPosition, bone.localPosition, smoothingFactor);
                boneData.smoothedRotation = Quaternion.Slerp(boneData.smoothedRotation, bone.localRotation, smoothingFactor);
            }

            // Update the bone's local position and rotation
            bone.localPosition = boneData.smoothedPosition;
            bone.localRotation = boneData.smoothedRotation;
        }
    }

    /// <summary>
    /// A reference type, so changes made through the foreach variable stay in the list.
    /// </summary>
    private class BoneData
    {
        public Transform bone;
        public Vector3 smoothedPosition;
        public Quaternion smoothedRotation;
        public bool initialized;
    }
}
