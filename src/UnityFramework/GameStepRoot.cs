/*
 * Parents game steps under a show root or a hide root found among its children. Init is a
 * coroutine that must finish before ShowGameStep or HideGameStep use the root table. Showing
 * resets the step's local transform so it sits at the root's origin; hiding only reparents it.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

namespace UnityFramework
{
    public class GameStepRoot : MonoBehaviour
    {
        [SerializeField]
        private Camera _UICamera;
        private Dictionary<EGAMESTEP, Transform> _rootGroup;

        public IEnumerator Init()
        {
            // A missing camera is logged and Quit is requested, but the coroutine continues and
            // builds the table.
            if (null == _UICamera)
            {
                Debug.LogError("UICamera no found");
                Application.Quit();
            }
            _rootGroup = new Dictionary<EGAMESTEP, Transform>();
            Transform canvasChild = null;
            // Both roots are optional. A missing child just leaves its key out of the table.
            canvasChild = transform.Find("HideRoot");
            if (null != canvasChild)
            {
                _rootGroup.Add(EGAMESTEP.Hide, canvasChild);
            }

            canvasChild = transform.Find("ShowRoot");
            if (null != canvasChild)
            {
                _rootGroup.Add(EGAMESTEP.Show, canvasChild);
            }

            // The coroutine waits one frame before finishing.
            yield return null;
        }

        public Camera GetUICamera()
        {
            return _UICamera;
        }

        public void ShowGameStep(global::GameStepBase step)
        {
            if (null != step)
            {
                Transform parent = null;
                // Without a ShowRoot, parent stays null and the step moves to the scene root.
                _rootGroup.TryGetValue(EGAMESTEP.Show, out parent);
                // With worldPositionStays false, the step keeps its local values under the new
                // parent, and the code below then overwrites them.
                step.RectTransform.SetParent(parent, false);
                if (null != step.RectTransform)
                {
                    // Steps with fixed anchors keep their size. Stretched anchors get sizeDelta
                    // zero, so they exactly fill the parent.
                    if (step.RectTransform.anchorMax.Equals(step.RectTransform.anchorMin))
                    {

                    }
                    else
                    {
                        step.RectTransform.sizeDelta = Vector2.zero;
                    }
                    step.RectTransform.localPosition = Vector3.zero;
                }
                else
                {
                    step.RectTransform.localPosition = Vector3.zero;
                }
                step.RectTransform.localRotation = Quaternion.identity;
                step.RectTransform.localScale = Vector3.one;
            }
        }

        public void HideGameStep(global::GameStepBase step)
        {
            if (null != step)
            {
                Transform parent = transform;
                // Without a HideRoot the step is parked under the root itself.
                if (!_rootGroup.TryGetValue(EGAMESTEP.Hide, out parent))
                {
                    parent = transform;
                }
                // The default SetParent keeps the step's world position. Nothing is reset until it
                // is shown again.
                step.RectTransform.SetParent(parent);
            }
        }
    }
}
