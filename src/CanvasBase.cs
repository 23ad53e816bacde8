/*
 * Base for canvas images that ignore pointer hits on pixels whose alpha is below 0.1.
 */
using UnityEngine;
using UnityEngine.UI;

[DisallowMultipleComponent]
[RequireComponent(typeof(Image))]
public class CanvasBase : MonoBehaviour
{
    protected Image _canvasBase;
    protected virtual void Awake() {
        _canvasBase = GetComponent<Image>();
        _canvasBase.alphaHitTestMinimumThreshold = 0.1f;
    }
}
