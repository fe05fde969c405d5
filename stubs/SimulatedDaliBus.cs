// Stand-in for the DALI bus and its emergency-lighting control gear: each node's memory banks are
// kept as plain bytes, and a write lands only while its bank is unlocked, as on the device.
using System.Collections.Generic;
using System.Linq;
using CommLayerInterface;
using NetworkLayout;

namespace CommLayer
{
    public class SimulatedDaliBus : ICommunicationManager
    {
        private const int BANK_SIZE = 256;

        private readonly Dictionary<(NetworkNode, ushort), byte[]> banks = new Dictionary<(NetworkNode, ushort), byte[]>();
        private readonly HashSet<(NetworkNode, ushort)> unlockedBanks = new HashSet<(NetworkNode, ushort)>();

        /// <summary>
        /// The bytes of one bank of a node, made empty on first use; the caller may read and set them.
        /// </summary>
        public byte[] MemoryBank(ushort bank, NetworkNode node)
        {
            if (!banks.TryGetValue((node, bank), out byte[] bytes))
            {
                bytes = new byte[BANK_SIZE];
                banks.Add((node, bank), bytes);
            }
            return bytes;
        }

        public CommunicationMessage ReadMemoryBank(ushort bank, byte address, byte count, NetworkNode node)
        {
            return new CommunicationMessage { Data = MemoryBank(bank, node).Skip(address).Take(count).ToArray() };
        }

        public void WriteMemoryBank(ushort bank, byte address, byte[] data, NetworkNode node)
        {
            if (unlockedBanks.Contains((node, bank)))
            {
                data.CopyTo(MemoryBank(bank, node), address);
            }
        }

        public void UnlockMemoryBank(ushort bank, NetworkNode node)
        {
            unlockedBanks.Add((node, bank));
        }

        public void LockMemoryBank(ushort bank, NetworkNode node)
        {
            unlockedBanks.Remove((node, bank));
        }
    }
}
