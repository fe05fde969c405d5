/*
 * Keeps the Dali202 read results as seven single-column byte tables, one per parameter, in
 * FeatureData. It turns read and write requests into queued actions tagged with Parameter.Values
 * and a read or write status. A full read first empties all seven tables, then queues the
 * first-bank and second-bank reads as two actions in that order, and the subclass callbacks refill
 * the tables. A write queues a single action that hands both byte arrays to the subclass.
 * Subclasses supply only the bank layout, through the three abstract methods.
 */
using System;
using System.Collections.Generic;
using System.Data;
using CommLayer;
using CommLayerInterface;
using FeatureGenerics.Scripts;
using Utility;
using NetworkLayout;
using Parameter = Utility.FeatureSet.Dali202;

internal abstract class Dali202ScriptBase : FeatureScript
{
    /// <summary>
    /// Each table and its only column are named by the same Parameter constant, so one key finds
    /// both. The columns are typed byte so that the raw reply bytes can be added directly as rows.
    /// </summary>
    protected Dali202ScriptBase(ICommunicationManager commManager) : base(commManager)
    {
        FeatureData.Add(Parameter.EmergencyLevel, new DataTable(Parameter.EmergencyLevel));
        FeatureData.Add(Parameter.ProlongTime, new DataTable(Parameter.ProlongTime));
        FeatureData.Add(Parameter.FunctionTestInterval, new DataTable(Parameter.FunctionTestInterval));
        FeatureData.Add(Parameter.DurationTestInterval, new DataTable(Parameter.DurationTestInterval));
        FeatureData.Add(Parameter.TestExecutionTimeout, new DataTable(Parameter.TestExecutionTimeout));
        FeatureData.Add(Parameter.LampEmergencyTime, new DataTable(Parameter.LampEmergencyTime));
        FeatureData.Add(Parameter.LampTotalOperationTime, new DataTable(Parameter.LampTotalOperationTime));
        FeatureData[Parameter.EmergencyLevel].Columns.Add(Parameter.EmergencyLevel, typeof(byte));
        FeatureData[Parameter.ProlongTime].Columns.Add(Parameter.ProlongTime, typeof(byte));
        FeatureData[Parameter.FunctionTestInterval].Columns.Add(Parameter.FunctionTestInterval, typeof(byte));
        FeatureData[Parameter.TestExecutionTimeout].Columns.Add(Parameter.TestExecutionTimeout, typeof(byte));
        FeatureData[Parameter.LampTotalOperationTime].Columns.Add(Parameter.LampTotalOperationTime, typeof(byte));
        FeatureData[Parameter.DurationTestInterval].Columns.Add(Parameter.DurationTestInterval, typeof(byte));
        FeatureData[Parameter.LampEmergencyTime].Columns.Add(Parameter.LampEmergencyTime, typeof(byte));
    }

    /// <summary>
    /// Clearing first keeps each table at one row per full read instead of adding rows across
    /// repeated reads. The clearing happens right here, while the reads themselves are only handed
    /// to QueueActions.
    /// </summary>
    internal void ReadAllMemoryBanks(NetworkNode node)
    {
        FeatureData[Parameter.EmergencyLevel].Clear();
        FeatureData[Parameter.ProlongTime].Clear();
        FeatureData[Parameter.FunctionTestInterval].Clear();
        FeatureData[Parameter.TestExecutionTimeout].Clear();
        FeatureData[Parameter.LampTotalOperationTime].Clear();
        FeatureData[Parameter.DurationTestInterval].Clear();
        FeatureData[Parameter.LampEmergencyTime].Clear();

        // The list order puts the first-bank read ahead of the second-bank read.
        QueueActions(new List<Action>
        {
            () => ReadFirstMemoryBank(node),
            () => ReadSecondMemoryBank(node)
        }, Parameter.Values, ReadWriteStatus.ReadValues, node);
    }

    /// <summary>
    /// Both arrays travel in one action, so the unlock, both writes and the lock are queued as a
    /// single step.
    /// </summary>
    internal void WriteAllMemoryBanks(byte[] firstValues, byte[] secondValues, NetworkNode node)
    {
        QueueAction(() => WriteMemoryBanks(firstValues, secondValues, node), Parameter.Values, ReadWriteStatus.WriteValues, node);
    }

    protected abstract void ReadFirstMemoryBank(NetworkNode node);
    protected abstract void ReadSecondMemoryBank(NetworkNode node);
    protected abstract void WriteMemoryBanks(byte[] firstData, byte[] secondData, NetworkNode node);
}
