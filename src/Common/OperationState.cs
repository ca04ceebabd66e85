/// <summary>
/// Holds the state for one operation. CommonManaged.ToManaged returns its m_Operation through a
/// GCHandle.
/// </summary>
class OperationState
{
    public unsafe void*             m_NativeHandle;
    public DeviceMgr.OperationMgr   m_OperationMgr;
    public DeviceMgr.Operation      m_Operation;
    public System.IAsyncResult      m_AsyncResult;
    public unsafe void*             m_StateObject;
}
