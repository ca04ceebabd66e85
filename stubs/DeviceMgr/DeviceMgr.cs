// Stand-in for the managed device library DeviceMgr, which no registry serves. There are no devices here,
// so each class works on the devices it is given, as if they answered on the local network.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DeviceMgr
{
    public class DiscoveredDevice
    {
        public string Name;
        public string Address;
    }

    public class DiscoveredDeviceList : Dictionary<string, DiscoveredDevice>
    {
    }

    public class Result(string device, int code, string message) : Exception(message)
    {
        public string Device = device;
        public int    Code   = code;
    }

    public class ResultList : List<Result>
    {
    }

    public class Operation
    {
        public string       Name;
        public List<string> Devices = new List<string>();
    }

    public class Discover(DiscoveredDeviceList devices)
    {
        public IAsyncResult BeginSearchLocal(Action<int> progress) => Task.Run(() => { progress(100); return devices; });

        public DiscoveredDeviceList EndSearchLocal(IAsyncResult asyncResult) => ((Task<DiscoveredDeviceList>)asyncResult).Result;
    }

    public class OperationMgr(DiscoveredDeviceList devices)
    {
        public IAsyncResult BeginOperation(Operation operation) => Task.Run(() =>
        {
            var results = new ResultList();
            foreach (string address in operation.Devices)
            {
                results.Add(devices.ContainsKey(address) ? new Result(address, 0, operation.Name + " done") : new Result(address, 1, "device not found"));
            }
            return results;
        });

        public ResultList EndOperation(IAsyncResult asyncResult) => ((Task<ResultList>)asyncResult).Result;
    }

    public class Upgrade(DiscoveredDeviceList devices)
    {
        public IAsyncResult BeginUpgrade(string address) => Task.Run(() => devices.ContainsKey(address) ? null : new Result(address, 1, "device not found"));

        public void EndUpgrade(IAsyncResult asyncResult, ref Result privateException) => privateException = ((Task<Result>)asyncResult).Result;
    }
}
