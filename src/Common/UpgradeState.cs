/// <summary>
/// Holds an Upgrade together with its native handle, async result and native state pointer.
/// </summary>
class UpgradeState
{
    public unsafe void *            m_NativeHandle;
    public DeviceMgr.Upgrade        m_Upgrade;
    public System.IAsyncResult      m_AsyncResult;
    public unsafe void*             m_StateObject;
}
