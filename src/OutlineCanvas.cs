/*
 * A CanvasBase subclass whose Awake only calls the base Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class OutlineCanvas : CanvasBase
{
    protected override void Awake()
    {
        base.Awake();
    }

    void Start()
    {

    }
}
