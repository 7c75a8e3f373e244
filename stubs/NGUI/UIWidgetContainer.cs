// Stands in for NGUI's UIWidgetContainer: the base of input-handling controls.
using UnityEngine;

public abstract class UIWidgetContainer : MonoBehaviour
{
}
