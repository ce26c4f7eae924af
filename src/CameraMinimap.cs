using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Minimap camera; each pooled enemy hands it its minimap marker.
/// </summary>
public class CameraMinimap : MonoBehaviour
{
	public List<Transform> markers = new List<Transform>();
}
