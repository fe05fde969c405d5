/*
 * Plugin entry point for the Dali202 feature: it reports the feature id and builds the script,
 * view model and data handler the host asks for. Only the script id "Configuration" yields a
 * script; any other id returns null. The view model always gets the Dali202 id and short name, and
 * InitializeViewModel does nothing.
 */
using CommLayer;
using CommLayerInterface;
using DeviceLayerInterface;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using FeatureGenerics.Scripts;
using FeatureGenerics.ViewModel;
using NetworkLayout;
using Utility;
using FeatureGenerics;

namespace FeatureDali202
{   
    public class FeatureDali202 : IFeaturePlugin
    {
        public string FeatureId => FeatureSet.Dali202.FeatureId;

        public FeatureScript GetScript(string scriptId, ICommunicationManager commManager, object specialParametersObject = null)
        {
            if (scriptId == "Configuration")
                return new Dali202Script(commManager);

            return null;
        }

        /// <summary>
        /// Only featureVersion is passed on; featureId, readableName and the special parameters
        /// object are ignored.
        /// </summary>
        public FeatureViewModel GetViewModel(int featureVersion, string featureId = null, string readableName = null, object specialParametersObject = null)
        {
            return new Dali202ViewModel(FeatureSet.Dali202.FeatureId, FeatureSet.Dali202.ShortName, featureVersion);
        }

        public void InitializeViewModel(IDeviceProperties properties, FeatureViewModel viewModel, NetworkNode readNode = null)
        {
        }

        /// <summary>
        /// The handler wraps the given view model; featureSet and privilegesData are not used.
        /// </summary>
        public FeatureDataHandlerBase GetDataHandler(FeatureViewModel viewModel, IFeatures featureSet = null, PrivilegesData privilegesData = null)
        {
            return new Dali202FeatureDataHandler(viewModel);
        }
    }
}
