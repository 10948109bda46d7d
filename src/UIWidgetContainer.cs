/*
 * Component with no members, listed under NGUI's Widget Container menu entry.
 */
using UnityEngine;
[AddComponentMenu("NGUI/Interaction/Widget Container")]
public class UIWidgetContainer : MonoBehaviour
{
}
