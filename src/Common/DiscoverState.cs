partial class DiscoverState
{
    public unsafe void *            m_NativeHandle;
    public DeviceMgr.Discover       m_Discover;
    public System.IAsyncResult      m_AsyncResult;
    public unsafe void*             m_StateObject;

    /// <summary>
    /// Converts discovered devices the same way results are converted: allocate a vector header,
    /// reserve Count slots, then convert each entry of Values through the element overload. Null or
    /// empty lists leave result_ptr null, so null is returned.
    /// </summary>
    static public unsafe std.StdDeviceVector * ToNative(DeviceMgr.DiscoveredDeviceList managedDeviceList)
    {
        std.StdDeviceVector * vector_ptr = null;
        std.StdDeviceVector * result_ptr = null;

        if (managedDeviceList != null && managedDeviceList.Count > 0)
        {
            vector_ptr = (std.StdDeviceVector *)Module1.@new((uint)sizeof(std.StdDeviceVector));
            bool success = false;
            try
            {
                if (vector_ptr != null)
                {
                    result_ptr = Module1.ReserveDeviceVector(vector_ptr, (uint)managedDeviceList.Count);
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
                // This is true only when ReserveDeviceVector threw. The header is freed before the
                // exception leaves the method.
                if (!success)
                {
                    Module1.delete(vector_ptr);
                }
            }

            int count = 0;

            // Keys are not used; only Values are converted. count gives each value its slot,
            // starting at zero.
            foreach (DeviceMgr.DiscoveredDevice managedDevice in managedDeviceList.Values)
            {
                DiscoveredDevice * nativeDevice = Module1.ResizeDeviceVectorAndReturnElement(result_ptr, (uint)count);

                ToNative(managedDevice, nativeDevice);

                count++;
            }
        }

        return result_ptr;

    }
}
