// Stand-in for the host program's framework library FeatureGenerics.DataHandler: the bridge between
// a feature's view model, its device script and the host's file data.
using System;
using System.Collections.Generic;
using System.Data;
using FeatureGenerics.Scripts;
using FeatureGenerics.ViewModel;
using NetworkLayout;

namespace FeatureGenerics.DataHandler
{
    /// <summary>
    /// A feature's part of a host file: its header and one table per item.
    /// </summary>
    public class FeatureData
    {
        public FeatureData(string featureId, int? featureIdExtension, int featureVersion)
        {
            FeatureId = featureId;
            FeatureIdExtension = featureIdExtension;
            FeatureVersion = featureVersion;
        }

        public string FeatureId { get; }

        public int? FeatureIdExtension { get; }

        public int FeatureVersion { get; }

        public Dictionary<string, FeatureItemData> ItemData { get; } = new Dictionary<string, FeatureItemData>();
    }

    public class FeatureItemData
    {
        public string ItemName { get; set; }

        public DataTable FeatureData { get; set; }
    }

    public interface IFileDataHandler
    {
        bool IsDataValidForSaving();

        FeatureViewModel SetFeatureData(FeatureData data, bool allowLoadingEnabled, bool allowLoadingConfiguration);

        FeatureData GetFeatureData(bool allowSaving);
    }

    public abstract class FeatureDataHandlerBase
    {
        /// <summary>
        /// The temporary model is a clone of the live one; reads from the device fill it.
        /// </summary>
        protected FeatureDataHandlerBase(FeatureViewModel viewModel, string featureId)
        {
            Model = viewModel;
            FeatureId = featureId;
            TempModel = (FeatureViewModel)viewModel.Clone();
        }

        public FeatureViewModel Model { get; }

        public FeatureViewModel TempModel { get; }

        public string FeatureId { get; }

        public FeatureScript Script { get; set; }

        public NetworkNode ReadNode { get; set; }

        public NetworkNode WriteNode { get; set; }

        /// <summary>
        /// Raised with a message for the user and a technical message.
        /// </summary>
        public event Action<string, string> ErrorMessage;

        public abstract void ReadConfiguration();

        public abstract void WriteConfiguration();

        public abstract void HandleFeatureDataReceived(string featureName);

        /// <summary>
        /// Runs the script call; once the script's read job for the feature name has finished, the
        /// data it read is handed to HandleFeatureDataReceived.
        /// </summary>
        protected void ExecuteReadWriteFunction(Action call, string featureName)
        {
            Action<string, ReadWriteStatus> jobFinished = (name, status) =>
            {
                if (name == featureName && status == ReadWriteStatus.ReadValues)
                {
                    HandleFeatureDataReceived(name);
                }
            };
            Script.JobFinished += jobFinished;
            try
            {
                call();
            }
            finally
            {
                Script.JobFinished -= jobFinished;
            }
        }

        protected void InvokeErrorMessage(string message, string technicalMessage)
        {
            ErrorMessage?.Invoke(message, technicalMessage);
        }
    }
}
