/*
 * Logs 3D and 2D trigger entries and keeps the GameObject of the latest 2D entry for TriggerObj;
 * 3D entries are only logged.
 */
using UnityEngine;

public class ColorColliderObj : MonoBehaviour
{
    private GameObject _triggerObj;
    public GameObject TriggerObj
    {
        get
        {
            return _triggerObj;
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        Debug.Log("OnTriggerEnter name = " + other.gameObject.name);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        Debug.Log("OnTriggerEnter2D name = " + collision.gameObject.name);
        _triggerObj = collision.gameObject;
    }
}
