// Stand-in for the host program's framework library FeatureGenerics: its strings, the privileges
// and feature set that the host passes to a plug-in, and the plug-in interface it loads.
using CommLayerInterface;
using DeviceLayerInterface;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Scripts;
using FeatureGenerics.ViewModel;
using NetworkLayout;

namespace FeatureGenerics
{
    public static class FeatureGenericStrings
    {
        public static string DataHandler_Error_FeatureDataIsInvalid => "The data of feature {0} is invalid.";
    }

    /// <summary>
    /// The user's privileges as the host hands them to a plug-in; this feature takes none.
    /// </summary>
    public class PrivilegesData
    {
    }
}

namespace FeatureGenerics.Interfaces
{
    /// <summary>
    /// The features of a device as the host hands them to a plug-in; this feature takes none.
    /// </summary>
    public interface IFeatures
    {
    }

    /// <summary>
    /// What the host loads from a feature plug-in.
    /// </summary>
    public interface IFeaturePlugin
    {
        string FeatureId { get; }

        FeatureScript GetScript(string scriptId, ICommunicationManager commManager, object specialParametersObject = null);

        FeatureViewModel GetViewModel(int featureVersion, string featureId = null, string readableName = null, object specialParametersObject = null);

        void InitializeViewModel(IDeviceProperties properties, FeatureViewModel viewModel, NetworkNode readNode = null);

        FeatureDataHandlerBase GetDataHandler(FeatureViewModel viewModel, IFeatures featureSet = null, PrivilegesData privilegesData = null);
    }
}
