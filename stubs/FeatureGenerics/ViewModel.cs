// Stand-in for the host program's framework library FeatureGenerics.ViewModel: a feature's view
// model and its parameters, with validation and change notification.
using System;
using System.Collections.Generic;
using System.Linq;

namespace FeatureGenerics.ViewModel
{
    /// <summary>
    /// A parameter of a view model; its name is its key in the model's parameter dictionary.
    /// </summary>
    public abstract class Parameter
    {
        protected Parameter(string name, string readableName)
        {
            ReadableName = readableName;
        }

        public string ReadableName { get; }

        public abstract object ObjectValue { get; }

        public abstract bool IsWithinLimits { get; }

        public event EventHandler ValueChanged;

        /// <summary>
        /// Takes the limits and the value of another parameter of the same type.
        /// </summary>
        public abstract void CopyFrom(Parameter other);

        protected void InvokeValueChanged()
        {
            ValueChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    public class Parameter<T> : Parameter where T : IComparable<T>
    {
        private T value;

        public Parameter(string name, string readableName) : base(name, readableName)
        {
        }

        public T Min { get; set; }

        public T Max { get; set; }

        public T Value
        {
            get
            {
                return value;
            }
            set
            {
                if (!EqualityComparer<T>.Default.Equals(this.value, value))
                {
                    this.value = value;
                    InvokeValueChanged();
                }
            }
        }

        public override object ObjectValue => Value;

        public override bool IsWithinLimits => Value.CompareTo(Min) >= 0 && Value.CompareTo(Max) <= 0;

        public override void CopyFrom(Parameter other)
        {
            Parameter<T> source = (Parameter<T>)other;
            Min = source.Min;
            Max = source.Max;
            Value = source.Value;
        }
    }

    public abstract class FeatureViewModel
    {
        private bool eventsSuspended;

        protected FeatureViewModel(string featureId, string readableName, int featureVersion, int? featureIdExtension)
        {
            FeatureId = featureId;
            ReadableName = readableName;
            FeatureVersion = featureVersion;
            FeatureIdExtension = featureIdExtension;
            IsValid = true;
        }

        public string FeatureId { get; }

        public string ReadableName { get; }

        public int FeatureVersion { get; }

        public int? FeatureIdExtension { get; }

        public bool HasEnabled { get; set; }

        public bool IsValid { get; private set; }

        public Dictionary<string, Parameter> Parameters { get; protected set; }

        /// <summary>
        /// Raised when the model has changed; the flag tells whether the enable state changed.
        /// </summary>
        public event EventHandler<bool> ViewModelChanged;

        public abstract object Clone();

        public abstract bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable, bool compareConfiguration);

        public abstract void InitializeParameterDictionary();

        /// <summary>
        /// Carries the enable flag and each parameter's limits and value over by key into this
        /// model's own parameters.
        /// </summary>
        public virtual void Copy(FeatureViewModel model)
        {
            HasEnabled = model.HasEnabled;
            foreach (KeyValuePair<string, Parameter> parameter in model.Parameters)
            {
                Parameters[parameter.Key].CopyFrom(parameter.Value);
            }
        }

        public void Validate()
        {
            IsValid = Parameters.Values.All(parameter => parameter.IsWithinLimits);
        }

        public void SubscribeEvents()
        {
            foreach (Parameter parameter in Parameters.Values)
            {
                parameter.ValueChanged += OnParameterValueChanged;
            }
        }

        public void UnsubscribeEvents()
        {
            foreach (Parameter parameter in Parameters.Values)
            {
                parameter.ValueChanged -= OnParameterValueChanged;
            }
        }

        public void SuspendEvents()
        {
            eventsSuspended = true;
        }

        public void ResumeEvents()
        {
            eventsSuspended = false;
        }

        protected void InvokeViewModelChanged(bool enabledChanged)
        {
            ViewModelChanged?.Invoke(this, enabledChanged);
        }

        protected bool EqualsWithParams(FeatureViewModel other, bool compareEnable, bool compareConfiguration)
        {
            return !compareConfiguration || Parameters.All(parameter => Equals(parameter.Value.ObjectValue, other.Parameters[parameter.Key].ObjectValue));
        }

        private void OnParameterValueChanged(object sender, EventArgs e)
        {
            if (!eventsSuspended)
            {
                Validate();
                InvokeViewModelChanged(false);
            }
        }
    }
}
