// Stand-in for the host program's framework libraries NetworkLayout, CommLayer, CommLayerInterface
// and DeviceLayerInterface: the types that the plug-in and the other stand-ins use.
namespace NetworkLayout
{
    /// <summary>
    /// A node on the DALI bus; the simulated bus tells nodes apart by reference.
    /// </summary>
    public class NetworkNode
    {
    }
}

namespace CommLayer
{
    /// <summary>
    /// An answer from the bus; Data holds the bytes that were read.
    /// </summary>
    public class CommunicationMessage
    {
        public byte[] Data { get; set; }
    }
}

namespace CommLayerInterface
{
    using CommLayer;
    using NetworkLayout;

    public interface ICommunicationManager
    {
        CommunicationMessage ReadMemoryBank(ushort bank, byte address, byte count, NetworkNode node);

        void WriteMemoryBank(ushort bank, byte address, byte[] data, NetworkNode node);

        void UnlockMemoryBank(ushort bank, NetworkNode node);

        void LockMemoryBank(ushort bank, NetworkNode node);
    }
}

namespace DeviceLayerInterface
{
    /// <summary>
    /// The device's properties as the host hands them to a plug-in; this feature takes none.
    /// </summary>
    public interface IDeviceProperties
    {
    }
}
