// Stand-in for the 2D Toolkit components the project calls. Nothing is drawn: each component only
// keeps its state, and a text mesh records what it shows when committed, for the host to print.
using System.Collections.Generic;
using UnityEngine;

public class tk2dSprite : Component
{
	public int spriteId;
	public Color color = Color.white;
	public Vector3 scale = new Vector3(1, 1, 1);
}

public class tk2dCamera : Component
{
	public float ZoomFactor = 1f;
}

public class tk2dSpriteAnimator : Component
{
	/// <summary>The clip playing.</summary>
	public string CurrentClip;
	public void Play(string name) { CurrentClip = name; }
}

public class tk2dTextMesh : Component
{
	// The texts shown since the host last read them: "object: text".
	public static readonly List<string> shown = new List<string>();
	public string text = "";
	public void Commit() { shown.Add(gameObject.name + ": " + text); }
}
