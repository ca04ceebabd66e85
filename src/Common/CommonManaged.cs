partial class CommonManaged
{
    /// <summary>
    /// Recovers the Operation from a pointer made by GCHandle.ToIntPtr. The handle's target must be
    /// an OperationState, or the cast throws InvalidCastException. The handle is left allocated.
    /// </summary>
    static public unsafe DeviceMgr.Operation ToManaged(void * nativeOperation)
    {
        System.IntPtr ip = new System.IntPtr(nativeOperation);
        System.Runtime.InteropServices.GCHandle handle = System.Runtime.InteropServices.GCHandle.FromIntPtr(ip);
        OperationState state = (OperationState)handle.Target;
        return state.m_Operation;
    }

    /// <summary>
    /// Builds a native result vector from the list in three steps: allocate the vector header,
    /// reserve Count elements, then fill each slot in list order. Null or empty input returns null,
    /// not an empty vector.
    /// </summary>
    static public unsafe std.StdResultVector * ToNative(DeviceMgr.ResultList managedResultList)
    {
        if (managedResultList != null && managedResultList.Count > 0)
        {
            std.StdResultVector * vector_ptr = (std.StdResultVector *)Module1.@new((uint)sizeof(std.StdResultVector));

            std.StdResultVector * result_ptr;
            bool success = false;
            try
            {
                if (vector_ptr != null)
                {
                    result_ptr = Module1.ReserveResultVector(vector_ptr, (uint)managedResultList.Count);
                    success = true;
                }
                else
                {
                    result_ptr = null;
                    success = true;
                }
            }
            finally
            {
                // This is reached only when ReserveResultVector throws. The header is then deleted
                // before the exception propagates, so it is not leaked.
                if (!success)
                {
                    Module1.delete(vector_ptr);
                }
            }

            int count = 0;
            foreach (DeviceMgr.Result managedResult in managedResultList)
            {
                // count is the zero-based slot being filled, so the third result in the list goes
                // to index 2.
                Result * nativeResult = Module1.ResizeResultVectorAndReturnElement(result_ptr, (uint)count);

                ToNative(managedResult, nativeResult);

                count++;
            }

            return result_ptr;
        }

        return null;
    }

    /// <summary>
    /// Each call allocates a new GCHandle that keeps the object reachable. The returned pointer
    /// stays usable until FreeNativeHandle is called on it, and every call needs its own
    /// FreeNativeHandle.
    /// </summary>
    static public unsafe void * ToNativeHandleAndLock(object managedObject)
    {
        if (managedObject != null)
        {
            System.IntPtr ip = System.Runtime.InteropServices.GCHandle.ToIntPtr(System.Runtime.InteropServices.GCHandle.Alloc(managedObject));
            return ip.ToPointer();
        }
        return null;
    }

    /// <summary>
    /// A null pointer maps to null. Otherwise the handle's target is returned and the handle stays
    /// allocated.
    /// </summary>
    static public unsafe object ToManagedObject(void * nativeHandle)
    {
        if (nativeHandle != null)
        {
            System.IntPtr ip = new System.IntPtr(nativeHandle);
            System.Runtime.InteropServices.GCHandle handle = System.Runtime.InteropServices.GCHandle.FromIntPtr(ip);
            return handle.Target;
        }
        return null;
    }

    static public unsafe void FreeNativeHandle(void* nativeHandle)
    {
        if (nativeHandle != null)
        {
            System.IntPtr ip = new System.IntPtr(nativeHandle);
            System.Runtime.InteropServices.GCHandle handle = System.Runtime.InteropServices.GCHandle.FromIntPtr(ip);
            handle.Free();
        }
    }
}
