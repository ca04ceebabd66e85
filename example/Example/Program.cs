// Plays the native program: each argument is a device present (name=address) or an address that is only targeted.
using CppDeviceMgr;

unsafe
{
    // Keyed by address, so a later argument with the same address replaces the earlier device;
    // only arguments of the form name=address add an entry.
    var devices = new DeviceMgr.DiscoveredDeviceList();
    var operation = new DeviceMgr.Operation { Name = "restart" };
    foreach (string argument in args)
    {
        string[] parts = argument.Split('=');
        // The last piece is the address either way: "camera=00:1A" splits into two parts and gives
        // "00:1A", while a bare "00:1A" is one part and is only targeted.
        string address = parts[^1];
        if (parts.Length == 2)
        {
            devices[address] = new DeviceMgr.DiscoveredDevice { Name = parts[0], Address = address };
        }
        // Every argument's address is targeted, present or not, so absent ones come back below as
        // failing results.
        operation.Devices.Add(address);
    }

    std.StdDeviceVector* found = Module1.ConvertDiscoverStateToNative(NativeDeviceMgr.BeginSearchLocal(new DeviceMgr.Discover(devices), null));
    if (found == null)
    {
        Console.WriteLine("no devices found");
    }
    // The null check in the loop condition keeps a null vector from being read.
    for (uint i = 0; found != null && i < found->m_Size; i++)
    {
        Console.WriteLine($"found {new string(found->m_First[i].m_Name.m_Text)} at {new string(found->m_First[i].m_Address.m_Text)}");
    }

    std.StdResultVector* results = Module1.ConvertOperationStateToNative(NativeDeviceMgr.BeginOperation(new DeviceMgr.OperationMgr(devices), operation, null));
    for (uint i = 0; results != null && i < results->m_Size; i++)
    {
        Result* result = results->m_First + i;
        Console.WriteLine($"restart {new string(result->m_Device.m_Text)}: code {result->m_Code}, {new string(result->m_Message.m_Text)}");
    }

    var upgrade = new DeviceMgr.Upgrade(devices);
    foreach (string address in operation.Devices)
    {
        Result* failure = Module1.ConvertUpgradeStateToNative(NativeDeviceMgr.BeginUpgrade(upgrade, address, null));
        // A null pointer means the upgrade succeeded; otherwise the native result carries the
        // device and the message.
        Console.WriteLine(failure == null ? $"upgrade {address}: done" : $"upgrade {new string(failure->m_Device.m_Text)}: failed, {new string(failure->m_Message.m_Text)}");
    }
}
