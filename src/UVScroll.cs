using UnityEngine;

/// <summary>
/// Texture scroll of a track block: TrackBlock.UVAnimationOn turns its object on and off
/// </summary>
public class UVScroll : MonoBehaviour
{
}
