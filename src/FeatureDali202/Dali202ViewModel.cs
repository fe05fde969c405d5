using FeatureGenerics.ViewModel;

namespace FeatureDali202
{
    public sealed class Dali202ViewModel : Dali202ViewModelData
    {
        public Dali202ViewModel(string featureId, string readableName,
            int featureVersion = 1, int? featureIdExtension = null)
            : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            SubscribeEvents();
        }

        /// <summary>
        /// Events are detached during the copy so the base copy raises no per-property
        /// notifications; the base copy then raises the single change notification.
        /// </summary>
        public override void Copy(FeatureViewModel model)
        {
            UnsubscribeEvents();
            base.Copy(model);
            SubscribeEvents();
        }
    }
}
