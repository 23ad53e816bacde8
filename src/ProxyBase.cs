/*
 * Base for data proxies. The protected constructor stores the proxy type and calls the virtual
 * Init, which subscribes through AddListener. End unsubscribes through ReleaseListener, and
 * _addListener keeps each call from running twice in a row.
 */
using System;

/// <summary>
/// 数据代理基类
/// </summary>
public class ProxyBase : IDisposable
{
    protected EPROXYTYPE _proxyType;
    protected bool _addListener;

    private ProxyBase()
    {
    }

    /// <summary>
    /// Init is virtual and called here, so a subclass override runs before the subclass constructor
    /// body.
    /// </summary>
    protected ProxyBase(EPROXYTYPE proxyType)
    {
        _proxyType = proxyType;
        Init();
    }

    public EPROXYTYPE ProxyType
    {
        get { return _proxyType; }
    }

    protected virtual void Init()
    {
        AddListenering();
    }

    public virtual void Update()
    {
    }

    private void AddListenering()
    {
        if (!_addListener)
        {
            AddListener();
            _addListener = true;
        }
    }

    private void RemoveListenering()
    {
        if (_addListener)
        {
            ReleaseListener();
            _addListener = false;
        }
    }

    protected virtual void AddListener()
    {
    }

    protected virtual void ReleaseListener()
    {
    }

    protected virtual void End()
    {
        RemoveListenering();
    }

    public void Dispose()
    {
        GC.SuppressFinalize(this);
    }
}
