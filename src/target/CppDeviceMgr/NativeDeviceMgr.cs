/*
 * Starts discovery, a named operation or an upgrade of one address and returns an opaque native
 * handle instead of a result. Each Begin method packs the library object and the caller's
 * stateObject into a state object, obtains the handle for that state before starting the
 * asynchronous work, then stores the returned IAsyncResult on the state. The matching Module1
 * Convert*StateToNative method later turns the handle into native records.
 */
namespace CppDeviceMgr
{
    internal static unsafe class NativeDeviceMgr
    {
        static public unsafe void* BeginSearchLocal(DeviceMgr.Discover discover, void* stateObject)
        {
            var state = new DiscoverState { m_Discover = discover, m_StateObject = stateObject };
            state.m_NativeHandle = CommonManaged.ToNativeHandleAndLock(state);
            // Only discovery reports progress: the lambda forwards each percentage with the
            // caller's stateObject to Module1.DiscoverProgressCallback.
            state.m_AsyncResult = discover.BeginSearchLocal(progress => Module1.DiscoverProgressCallback(progress, state.m_StateObject));
            return state.m_NativeHandle;
        }

        static public unsafe void* BeginOperation(DeviceMgr.OperationMgr operationMgr, DeviceMgr.Operation operation, void* stateObject)
        {
            var state = new OperationState { m_OperationMgr = operationMgr, m_Operation = operation, m_StateObject = stateObject };
            state.m_NativeHandle = CommonManaged.ToNativeHandleAndLock(state);
            state.m_AsyncResult = operationMgr.BeginOperation(operation);
            return state.m_NativeHandle;
        }

        static public unsafe void* BeginUpgrade(DeviceMgr.Upgrade upgrade, string address, void* stateObject)
        {
            var state = new UpgradeState { m_Upgrade = upgrade, m_StateObject = stateObject };
            state.m_NativeHandle = CommonManaged.ToNativeHandleAndLock(state);
            state.m_AsyncResult = upgrade.BeginUpgrade(address);
            return state.m_NativeHandle;
        }
    }
}
