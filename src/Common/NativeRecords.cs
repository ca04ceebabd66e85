/// <summary>
/// Copies managed results and discovered devices into native records whose strings are separate
/// blocks from Module1.@new, holding UTF-8 text followed by a zero byte. Result keeps sequential
/// field order and a fixed size of 72 bytes. Both record converters pass every string to
/// CommonManaged.ToNative(string, ...).
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 72)]
internal struct Result
{
    public int                      m_Code;
    public std.StdString            m_Device;
    public std.StdString            m_Message;
}

internal struct DiscoveredDevice
{
    public std.StdString            m_Name;
    public std.StdString            m_Address;
}

partial class CommonManaged
{
    static public unsafe void ToNative(DeviceMgr.Result managedResult, Result * nativeResult)
    {
        nativeResult->m_Code = managedResult.Code;
        ToNative(managedResult.Device, &nativeResult->m_Device);
        ToNative(managedResult.Message, &nativeResult->m_Message);
    }

    static public unsafe void ToNative(string managedString, std.StdString * nativeString)
    {
        // The appended zero is encoded with the text, so the copy below also writes the
        // terminator: "camera" gives 7 bytes and m_Length 6.
        byte[] text = System.Text.Encoding.UTF8.GetBytes(managedString + "\0");
        nativeString->m_Text = (sbyte *)Module1.@new((uint)text.Length);
        nativeString->m_Length = (uint)text.Length - 1u;
        System.Runtime.InteropServices.Marshal.Copy(text, 0, (System.IntPtr)nativeString->m_Text, text.Length);
    }
}

partial class DiscoverState
{
    static public unsafe void ToNative(DeviceMgr.DiscoveredDevice managedDevice, DiscoveredDevice * nativeDevice)
    {
        CommonManaged.ToNative(managedDevice.Name, &nativeDevice->m_Name);
        CommonManaged.ToNative(managedDevice.Address, &nativeDevice->m_Address);
    }
}
