/*
 * Two Lua callbacks from the emulator feed a shader noise seed taken from the player's X and Z,
 * and a caption line picked by how many attack-end events have fired. Update pushes both out every
 * frame. A RawImage subclass renders with its own material copy, whose stencil comparison flips
 * with the invert flag.
 */
using System;
using NaughtyAttributes;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityHawk;
using Random = UnityEngine.Random;

[ExecuteInEditMode]
public class Oct13 : MonoBehaviour
{
	public Emulator emulator;

	public Material mat;
	
	[SerializeField, ReadOnly]
	float seed;
	public float seedBase = 30000;

	
	public TextMeshProUGUI text;
	[SerializeField, ReadOnly]
	string _text;
	string[] _lines = new[]
	{
		"",
		"Certain kinds of stimulation",
		"Which in the past you found captivating enough to pursue at some expense",
		"Through many repetitions over a long period of time",
		"Eventually lose their appeal",
		"",
	};
	
	void OnEnable()
	{
		emulator.RegisterLuaCallback("SetPlayerXZ", arg =>
		{
			var coords = arg.Split(',');
			var x = float.Parse(coords[0]);
			var z = float.Parse(coords[1]);
			// For example, x=100 and z=200 give a seed of 0.002, which Update adds to seedBase.
			seed = .0000001f * x * z;
			return "";
		});

		text.text = "";
		var attackEndCount = 0;
		emulator.RegisterLuaCallback("ZombieAttackEnd", arg =>
		{
			var index = ++attackEndCount;
			index /= 2;
			index = Mathf.Min(index, _lines.Length - 1);
			_text = _lines[index];
			Debug.Log("ZombieAttackEnd");
			return "";
		});

	}


	void Update()
	{
		mat.SetFloat("_NoiseSeed", seedBase + seed);
		// The callbacks only set _text; the UI text changes here.
		text.text = _text;
	}
}



public class InvertibleMaskRawImage : RawImage
{
	public bool invert = true;
	Material _baseMaterial;
	Material _material;

	public override Material materialForRendering
	{
		get
		{
			// A new copy is made only when the base material changes, replacing the old one, so the
			// stencil override leaves the shared material unchanged.
			var baseMaterial = base.materialForRendering;
			if (_material == null || _baseMaterial != baseMaterial)
			{
				if (_material != null) DestroyImmediate(_material);
				_baseMaterial = baseMaterial;
				_material = Instantiate(_baseMaterial);
			}
			// This is set on every call, so toggling invert takes effect without making a new
			// copy.
			_material.SetInt("_StencilComp", invert ? (int) UnityEngine.Rendering.CompareFunction.NotEqual : (int) UnityEngine.Rendering.CompareFunction.Equal);
			return _material;
		}
	}
}
