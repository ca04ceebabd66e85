/*
 * Runs each Begin method of NativeDeviceMgr against the stub library, converts the returned handle
 * with the matching Module1 Convert method and checks the native records field by field. Two
 * devices are present and a third address is absent, so each check covers a found and a missing
 * device. The last test checks that copying a native string gives the copy its own buffer.
 */
using CppDeviceMgr;
using Xunit;

public unsafe class NativeDeviceMgrTests
{
    const string Camera  = "00:1A:2B:3C:4D:5E";
    const string Printer = "00:1A:2B:3C:4D:5F";
    const string Absent  = "00:1A:2B:3C:4D:60";

    /// <summary>
    /// Absent is left out of this list, which makes the stubs report "device not found" for it.
    /// </summary>
    static readonly DeviceMgr.DiscoveredDeviceList s_Present = new DeviceMgr.DiscoveredDeviceList
    {
        [Camera]  = new DeviceMgr.DiscoveredDevice { Name = "camera", Address = Camera },
        [Printer] = new DeviceMgr.DiscoveredDevice { Name = "printer", Address = Printer },
    };

    /// <summary>
    /// Reads bytes up to the terminating zero written by CommonManaged.ToNative.
    /// </summary>
    static string Text(std.StdString text) => new string(text.m_Text);

    [Fact]
    public void SearchGivesEachDeviceFoundInOrderAndNullWhenNone()
    {
        std.StdDeviceVector* found = Module1.ConvertDiscoverStateToNative(NativeDeviceMgr.BeginSearchLocal(new DeviceMgr.Discover(s_Present), null));
        // Expects the devices in the order they were added to s_Present.
        Assert.Equal(2u, found->m_Size);
        Assert.Equal("camera", Text(found->m_First[0].m_Name));
        Assert.Equal(Camera, Text(found->m_First[0].m_Address));
        Assert.Equal("printer", Text(found->m_First[1].m_Name));
        Assert.Equal(Printer, Text(found->m_First[1].m_Address));

        // An empty device list gives a null vector, not an empty one.
        Assert.True(Module1.ConvertDiscoverStateToNative(NativeDeviceMgr.BeginSearchLocal(new DeviceMgr.Discover(new DeviceMgr.DiscoveredDeviceList()), null)) == null);
    }

    [Fact]
    public void OperationGivesANativeResultPerAddress()
    {
        var operation = new DeviceMgr.Operation { Name = "restart", Devices = { Camera, Absent } };
        void* handle = NativeDeviceMgr.BeginOperation(new DeviceMgr.OperationMgr(s_Present), operation, null);
        Assert.Same(operation, CommonManaged.ToManaged(handle));

        std.StdResultVector* results = Module1.ConvertOperationStateToNative(handle);
        Assert.Equal(2u, results->m_Size);
        // A present device gets code 0 and the operation name followed by " done".
        Assert.Equal(0, results->m_First[0].m_Code);
        Assert.Equal(Camera, Text(results->m_First[0].m_Device));
        Assert.Equal("restart done", Text(results->m_First[0].m_Message));
        Assert.NotEqual(0, results->m_First[1].m_Code);
        Assert.Equal(Absent, Text(results->m_First[1].m_Device));
        Assert.Equal("device not found", Text(results->m_First[1].m_Message));
    }

    [Fact]
    public void UpgradeGivesNullOnSuccessAndANativeResultOnFailure()
    {
        var upgrade = new DeviceMgr.Upgrade(s_Present);
        // Success comes back as a null pointer rather than as a result with code 0.
        Assert.True(Module1.ConvertUpgradeStateToNative(NativeDeviceMgr.BeginUpgrade(upgrade, Camera, null)) == null);

        Result* failure = Module1.ConvertUpgradeStateToNative(NativeDeviceMgr.BeginUpgrade(upgrade, Absent, null));
        Assert.NotEqual(0, failure->m_Code);
        Assert.Equal(Absent, Text(failure->m_Device));
        Assert.Equal("device not found", Text(failure->m_Message));
    }

    [Fact]
    public void CopiedStringOutlivesReleaseOfItsSource()
    {
        std.StdString source, copy;
        CommonManaged.ToNative("camera", &source);
        std.StdString.CopyFrom(&copy, &source);
        sbyte* sourceText = source.m_Text;
        std.StdString.Release(&source);

        Assert.True(source.m_Text == null);
        // The copy must own a different buffer, and its length of 6 counts the bytes of "camera"
        // without the terminator.
        Assert.True(copy.m_Text != sourceText);
        Assert.Equal(6u, copy.m_Length);
        Assert.Equal("camera", Text(copy));
    }
}
