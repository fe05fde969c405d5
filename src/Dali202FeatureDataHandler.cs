/*
 * Moves the five Dali202 settings between a view-model, FeatureData tables keyed by item name, and
 * a device script. SetFeatureData loads stored tables into a clone of the current model, and
 * GetFeatureData builds one single-row byte table per setting from the current model.
 * ReadConfiguration and WriteConfiguration run script operations under the feature name
 * FeatureSet.Dali202.Values. HandleFeatureDataReceived reacts only to that name, filling TempModel
 * rather than Model with seven device values, two of them lamp-time values that this class never
 * saves or writes.
 */
using System.Data;

using FeatureDali202;

using FeatureGenerics;
using FeatureGenerics.DataHandler;
using FeatureGenerics.ViewModel;

using Utility;

/// <summary>
/// Model and TempModel come from the base class; device reads land in TempModel, while saving and
/// writing take their values from Model.
/// </summary>
internal class Dali202FeatureDataHandler : FeatureDataHandlerBase, IFileDataHandler
{

    public Dali202FeatureDataHandler(FeatureViewModel viewModel)
        : base(viewModel, FeatureSet.Dali202.FeatureId)
    {
    }

    /// <summary>
    /// Typed view of the base Model; the cast throws InvalidCastException if Model is not a
    /// Dali202ViewModelData.
    /// </summary>
    private Dali202ViewModelData ViewModel
    {
        get
        {
            return (Dali202ViewModelData)Model;
        }
    }

    /// <summary>
    /// Typed view of the base TempModel, with the same cast rule as ViewModel.
    /// </summary>
    private Dali202ViewModelData TempViewModel
    {
        get
        {
            return (Dali202ViewModelData)TempModel;
        }
    }

    public bool IsDataValidForSaving()
    {
        return Model.IsValid;
    }

    public FeatureViewModel SetFeatureData(FeatureData data, bool allowLoadingEnabled, bool allowLoadingConfiguration)
    {
        // Edits a clone rather than ViewModel itself, and returns that clone to the caller.
        Dali202ViewModelData newViewModel = (Dali202ViewModelData)ViewModel.Clone();
        if (allowLoadingConfiguration)
        {
            newViewModel.SuspendEvents();
            FeatureItemData curItemData;
            curItemData = data.ItemData[FeatureSet.Dali202.EmergencyLevel];
            // Each item is expected as a table whose first row holds the value in a column named
            // after the item. The (byte) unboxing cast throws InvalidCastException unless the
            // stored value is a boxed byte, so a boxed int 5 fails. An empty table throws on
            // Rows[0].
            newViewModel.EmergencyLevel.Value = (byte)curItemData.FeatureData.Rows[0][FeatureSet.Dali202.EmergencyLevel];
            curItemData = data.ItemData[FeatureSet.Dali202.ProlongTime];
            newViewModel.ProlongTime.Value = (byte)curItemData.FeatureData.Rows[0][FeatureSet.Dali202.ProlongTime];
            curItemData = data.ItemData[FeatureSet.Dali202.TestExecutionTimeout];
            newViewModel.TestExecutionTimeout.Value = (byte)curItemData.FeatureData.Rows[0][FeatureSet.Dali202.TestExecutionTimeout];
            curItemData = data.ItemData[FeatureSet.Dali202.FunctionTestInterval];
            newViewModel.FunctionTestInterval.Value = (byte)curItemData.FeatureData.Rows[0][FeatureSet.Dali202.FunctionTestInterval];
            curItemData = data.ItemData[FeatureSet.Dali202.DurationTestInterval];
            newViewModel.DurationTestInterval.Value = (byte)curItemData.FeatureData.Rows[0][FeatureSet.Dali202.DurationTestInterval];
            newViewModel.ResumeEvents();
        }
        // Validate runs even when loading is skipped, so the returned clone's validity matches its
        // current values either way.
        newViewModel.Validate();
        return newViewModel;
    }

    public FeatureData GetFeatureData(bool allowSaving)
    {
        // Id, extension and version are set before any checks, so a FeatureData is returned even
        // when no items are added.
        FeatureData featureData = new FeatureData(FeatureId, Model.FeatureIdExtension, Model.FeatureVersion);
        // Invalid data yields an item-less FeatureData plus an error message. Valid data with
        // allowSaving false also yields an item-less one, but without a message.
        if (ViewModel.IsValid)
        {
            if (allowSaving)
            {
                // Each setting becomes a single-column, single-row byte table named after the item
                // and stored under that name, the layout SetFeatureData reads back through
                // Rows[0]. Only these five settings are stored; LampEmergencyTime and
                // LampTotalOperationTime are not.
                DataTable emergencyLevelTable = new DataTable(FeatureSet.Dali202.EmergencyLevel);
                emergencyLevelTable.Columns.Add(FeatureSet.Dali202.EmergencyLevel, typeof(byte));
                emergencyLevelTable.Rows.Add(ViewModel.EmergencyLevel.Value);
                FeatureItemData emergencyLevelItemData = new FeatureItemData { ItemName = FeatureSet.Dali202.EmergencyLevel, FeatureData = emergencyLevelTable };
                featureData.ItemData.Add(emergencyLevelItemData.ItemName, emergencyLevelItemData);

                DataTable prolongTimeTable = new DataTable(FeatureSet.Dali202.ProlongTime);
                prolongTimeTable.Columns.Add(FeatureSet.Dali202.ProlongTime, typeof(byte));
                prolongTimeTable.Rows.Add(ViewModel.ProlongTime.Value);
                FeatureItemData prolongTimeItemData = new FeatureItemData { ItemName = FeatureSet.Dali202.ProlongTime, FeatureData = prolongTimeTable };
                featureData.ItemData.Add(prolongTimeItemData.ItemName, prolongTimeItemData);

                DataTable functionTestIntervalTable = new DataTable(FeatureSet.Dali202.FunctionTestInterval);
                functionTestIntervalTable.Columns.Add(FeatureSet.Dali202.FunctionTestInterval, typeof(byte));
                functionTestIntervalTable.Rows.Add(ViewModel.FunctionTestInterval.Value);
                FeatureItemData functionTestIntervalItemData = new FeatureItemData { ItemName = FeatureSet.Dali202.FunctionTestInterval, FeatureData = functionTestIntervalTable };
                featureData.ItemData.Add(functionTestIntervalItemData.ItemName, functionTestIntervalItemData);

                DataTable durationTestIntervalTable = new DataTable(FeatureSet.Dali202.DurationTestInterval);
                durationTestIntervalTable.Columns.Add(FeatureSet.Dali202.DurationTestInterval, typeof(byte));
                durationTestIntervalTable.Rows.Add(ViewModel.DurationTestInterval.Value);
                FeatureItemData durationTestIntervalItemData = new FeatureItemData { ItemName = FeatureSet.Dali202.DurationTestInterval, FeatureData = durationTestIntervalTable };
                featureData.ItemData.Add(durationTestIntervalItemData.ItemName, durationTestIntervalItemData);

                DataTable testExecutionTimeoutTable = new DataTable(FeatureSet.Dali202.TestExecutionTimeout);
                testExecutionTimeoutTable.Columns.Add(FeatureSet.Dali202.TestExecutionTimeout, typeof(byte));
                testExecutionTimeoutTable.Rows.Add(ViewModel.TestExecutionTimeout.Value);
                FeatureItemData testExecutionTimeoutItemData = new FeatureItemData { ItemName = FeatureSet.Dali202.TestExecutionTimeout, FeatureData = testExecutionTimeoutTable };
                featureData.ItemData.Add(testExecutionTimeoutItemData.ItemName, testExecutionTimeoutItemData);
            }
        }
        else
        {
            // The format string receives FeatureId, and no technical detail is passed along with
            // it.
            string errorMessage = string.Format(FeatureGenericStrings.DataHandler_Error_FeatureDataIsInvalid, FeatureId);
            string technicalErrorMessage = null;
            InvokeErrorMessage(errorMessage, technicalErrorMessage);
        }
        return featureData;
    }

    public override void ReadConfiguration()
    {
        // The cast throws if the base Script is not a Dali202ScriptBase.
        // FeatureSet.Dali202.Values, given here, is the name HandleFeatureDataReceived checks for.
        Dali202ScriptBase script = (Dali202ScriptBase)Script;
        ExecuteReadWriteFunction(() => script.ReadAllMemoryBanks(ReadNode), FeatureSet.Dali202.Values);
    }
    public override void WriteConfiguration()
    {
        Dali202ScriptBase daliScript = (Dali202ScriptBase)Script;
        // The settings are split over two arrays by position: the first holds emergency level then
        // prolong time, and the second holds function test interval, duration test interval and
        // test execution timeout. Reordering these assignments changes which value lands in which
        // slot passed to WriteAllMemoryBanks.
        byte[] firstData = new byte[2];
        byte[] secondData = new byte[3];
        // Values come from Model, not from TempModel, where device reads land.
        firstData[0] = ViewModel.EmergencyLevel.Value;
        firstData[1] = ViewModel.ProlongTime.Value;
        secondData[0] = ViewModel.FunctionTestInterval.Value;
        secondData[1] = ViewModel.DurationTestInterval.Value;
        secondData[2] = ViewModel.TestExecutionTimeout.Value;
        ExecuteReadWriteFunction(() => daliScript.WriteAllMemoryBanks(firstData, secondData, WriteNode), FeatureSet.Dali202.Values);
    }

    public override void HandleFeatureDataReceived(string featureName)
    {
        // Any other feature name is ignored. Each value is taken from the first row of the
        // script's table for that item; Field<byte> throws on a DBNull or non-byte value, and
        // Rows[0] throws on an empty table.
        if (featureName == FeatureSet.Dali202.Values)
        {
            // Results go into TempViewModel and leave Model as it is, including the two lamp-time
            // values that GetFeatureData and WriteConfiguration do not use.
            DataTable emergencyLevelTable = Script.GetData(FeatureSet.Dali202.EmergencyLevel);
            TempViewModel.EmergencyLevel.Value = emergencyLevelTable.Rows[0].Field<byte>(FeatureSet.Dali202.EmergencyLevel);

            DataTable prolongTimeTable = Script.GetData(FeatureSet.Dali202.ProlongTime);
            TempViewModel.ProlongTime.Value = prolongTimeTable.Rows[0].Field<byte>(FeatureSet.Dali202.ProlongTime);

            DataTable functionTestIntervalTable = Script.GetData(FeatureSet.Dali202.FunctionTestInterval);
            TempViewModel.FunctionTestInterval.Value = functionTestIntervalTable.Rows[0].Field<byte>(FeatureSet.Dali202.FunctionTestInterval);

            DataTable durationTestIntervalTable = Script.GetData(FeatureSet.Dali202.DurationTestInterval);
            TempViewModel.DurationTestInterval.Value = durationTestIntervalTable.Rows[0].Field<byte>(FeatureSet.Dali202.DurationTestInterval);

            DataTable testExecutionTimeoutTable = Script.GetData(FeatureSet.Dali202.TestExecutionTimeout);
            TempViewModel.TestExecutionTimeout.Value = testExecutionTimeoutTable.Rows[0].Field<byte>(FeatureSet.Dali202.TestExecutionTimeout);

            DataTable lampEmergencyTimeTable = Script.GetData(FeatureSet.Dali202.LampEmergencyTime);
            TempViewModel.LampEmergencyTime.Value = lampEmergencyTimeTable.Rows[0].Field<byte>(FeatureSet.Dali202.LampEmergencyTime);

            DataTable lampTotalOperationTimeTable = Script.GetData(FeatureSet.Dali202.LampTotalOperationTime);
            TempViewModel.LampTotalOperationTime.Value = lampTotalOperationTimeTable.Rows[0].Field<byte>(FeatureSet.Dali202.LampTotalOperationTime);
        }
    }
}
