/*
 * Completes asynchronous device operations for native callers: each converter gets the managed
 * state object behind a native handle, frees that handle, calls the matching End method on the
 * stored async result and converts the outcome to a native structure. Native memory comes from
 * libc malloc and free, bound here as @new and delete.
 */
using CppDeviceMgr;
using System.Runtime.InteropServices;
using System.Security;
using DeviceMgr;

internal static unsafe partial class Module1
{
    /// <summary>
    /// Binds libc malloc, which can return null, so callers check the pointer before constructing
    /// into it.
    /// </summary>
    [DllImport("libc", CallingConvention = CallingConvention.Cdecl, SetLastError = true, EntryPoint = "malloc")]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void* @new(uint size);

    [SuppressUnmanagedCodeSecurity]
    [DllImport("libc", CallingConvention = CallingConvention.Cdecl, SetLastError = true, EntryPoint = "free")]
    internal static extern void delete(void* pointer);

    internal static std.StdDeviceVector* ConvertDiscoverStateToNative(void* stateObject)
    {
        var discoverState = (DiscoverState)CommonManaged.ToManagedObject(stateObject);
        CommonManaged.FreeNativeHandle(discoverState.m_NativeHandle);
        return DiscoverState.ToNative(discoverState.m_Discover.EndSearchLocal(discoverState.m_AsyncResult));
    }

    internal static std.StdResultVector* ConvertOperationStateToNative(void* stateObject)
    {
        var operationState = (OperationState)CommonManaged.ToManagedObject(stateObject);
        CommonManaged.FreeNativeHandle(stateObject);
        return CommonManaged.ToNative(operationState.m_OperationMgr.EndOperation(operationState.m_AsyncResult));
    }

    /// <summary>
    /// Progress reports for discovery are accepted and ignored.
    /// </summary>
    internal static void DiscoverProgressCallback(int progress, void* stateObject)
    {
    }

    internal static Result* ConvertUpgradeStateToNative(void* stateObject)
    {
        var upgradeState = (UpgradeState)CommonManaged.ToManagedObject(stateObject);
        CommonManaged.FreeNativeHandle(stateObject);
        // EndUpgrade reports failure through this ref parameter; if it stays null the method
        // returns null.
        DeviceMgr.Result privateException = null;
        upgradeState.m_Upgrade.EndUpgrade(upgradeState.m_AsyncResult, ref privateException);
        if (privateException != null)
        {
            Result* nativeResult = null;
            var ptr = (Result*)@new((uint)sizeof(Result));
            var success = false;
            // If ConstructResult throws, the finally block frees the raw block; otherwise the
            // caller owns it.
            try
            {
                if (ptr != null)
                {
                    nativeResult = ConstructResult(ptr);
                }

                success = true;
            }
            finally
            {
                if (!success)
                {
                    delete(ptr);
                }
            }

            CommonManaged.ToNative(privateException, nativeResult);
            return nativeResult;
        }

        return null;
    }
}
