using UnityEngine;

/// <summary>
/// A tab panel of the settings screen; UISetting opens the chosen one and closes the last.
/// </summary>
public class SettingChildPanelBase : MonoBehaviour
{
    public virtual void Open(Callback callback = null)
    {
        gameObject.SetActive(true);
    }

    public virtual void Close()
    {
        gameObject.SetActive(false);
    }
}
