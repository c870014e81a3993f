using UnityEngine;

/// <summary>
/// Sits on the root of a piece; its blocks share whether the piece has spawned the next one and
/// whether its link sound has played.
/// </summary>
public class Spawn : MonoBehaviour {
	public bool spawned = false;
	public bool played = false;
}
