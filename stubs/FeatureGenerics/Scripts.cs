// Stand-in for the host program's framework library FeatureGenerics.Scripts: a feature's device
// script, which runs its queued jobs on the communication manager and keeps what they read.
using System;
using System.Collections.Generic;
using System.Data;
using CommLayer;
using CommLayerInterface;
using NetworkLayout;

namespace FeatureGenerics.Scripts
{
    public enum ReadWriteStatus
    {
        ReadValues,
        WriteValues
    }

    public abstract class FeatureScript
    {
        private readonly ICommunicationManager commManager;

        protected FeatureScript(ICommunicationManager commManager)
        {
            this.commManager = commManager;
        }

        /// <summary>
        /// The tables that the script's read callbacks fill, by name.
        /// </summary>
        public Dictionary<string, DataTable> FeatureData { get; } = new Dictionary<string, DataTable>();

        /// <summary>
        /// Raised with the feature name and status of a job once all its actions have run.
        /// </summary>
        public event Action<string, ReadWriteStatus> JobFinished;

        public abstract List<ushort> UsedMemoryBanks();

        public DataTable GetData(string name)
        {
            return FeatureData[name];
        }

        protected void QueueAction(Action action, string featureName, ReadWriteStatus status, NetworkNode node)
        {
            QueueActions(new List<Action> { action }, featureName, status, node);
        }

        /// <summary>
        /// Runs the actions at once, in order, as one job, then tells that the job has finished.
        /// </summary>
        protected void QueueActions(List<Action> actions, string featureName, ReadWriteStatus status, NetworkNode node)
        {
            foreach (Action action in actions)
            {
                action();
            }
            JobFinished?.Invoke(featureName, status);
        }

        protected void ReadMemoryBank(ushort bank, byte address, byte count, Action<CommunicationMessage> callback, NetworkNode node)
        {
            callback(commManager.ReadMemoryBank(bank, address, count, node));
        }

        protected void WriteMemoryBank(ushort bank, byte address, byte[] data, NetworkNode node)
        {
            commManager.WriteMemoryBank(bank, address, data, node);
        }

        protected void UnlockMemoryBank(ushort bank, NetworkNode node)
        {
            commManager.UnlockMemoryBank(bank, node);
        }

        protected void LockMemoryBank(ushort bank, NetworkNode node)
        {
            commManager.LockMemoryBank(bank, node);
        }
    }
}
