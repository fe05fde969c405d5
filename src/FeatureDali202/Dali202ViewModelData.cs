/*
 * Holds the editable Dali202 settings as seven byte parameters in the Parameters dictionary, plus
 * a ProlongTimeMultiplyFactor that starts at 1.5. The protected constructor builds the dictionary,
 * then sets each parameter's range and starting value. The private copy constructor builds a new
 * dictionary of new parameter objects and fills it from the source through base.Copy, which is how
 * Clone works. The typed properties cast entries back to Parameter<byte>, so every entry must be
 * created with that type. Copy and the device comparison accept only another Dali202ViewModelData.
 */
using FeatureGenerics.ViewModel;
using System;
using System.Collections.Generic;
using Utility;
using Parameter = Utility.FeatureSet.Dali202;

namespace FeatureDali202
{   
   public class Dali202ViewModelData : FeatureViewModel
    {
        /// <summary>
        /// The dictionary has to exist before InitializeParameterLimits runs, because that method
        /// indexes into it.
        /// </summary>
        protected Dali202ViewModelData(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null) : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            HasEnabled = false;
            ProlongTimeMultiplyFactor = 1.5;
            InitializeParameterDictionary();
            InitializeParameterLimits();
        }

        /// <summary>
        /// Limits are not initialized here; base.Copy supplies the values from the source model
        /// instead.
        /// </summary>
        private Dali202ViewModelData(Dali202ViewModelData model) : base(model.FeatureId, model.ReadableName, model.FeatureVersion, model.FeatureIdExtension)
        {
            ProlongTimeMultiplyFactor = model.ProlongTimeMultiplyFactor;
            InitializeParameterDictionary();
            base.Copy(model);
        }

        /// <summary>
        /// The factor lives outside Parameters, which is why both the copy constructor and Copy
        /// assign it explicitly.
        /// </summary>
        public double ProlongTimeMultiplyFactor { get; set; }
        
        /// <summary>
        /// Each accessor casts its dictionary entry. A missing key or an entry of another type
        /// throws when the property is read.
        /// </summary>
        public Parameter<byte> EmergencyLevel { get { return (Parameter<byte>)Parameters[Parameter.EmergencyLevel]; } }

        public Parameter<byte> ProlongTime { get { return (Parameter<byte>)Parameters[Parameter.ProlongTime]; } }

        public Parameter<byte> FunctionTestInterval { get { return (Parameter<byte>)Parameters[Parameter.FunctionTestInterval]; } }       

        public Parameter<byte> DurationTestInterval { get { return (Parameter<byte>)Parameters[Parameter.DurationTestInterval]; } }

        public Parameter<byte> TestExecutionTimeout { get { return (Parameter<byte>)Parameters[Parameter.TestExecutionTimeout]; } }

        public Parameter<byte> LampEmergencyTime { get { return (Parameter<byte>)Parameters[Parameter.LampEmergencyTime]; } }

        public Parameter<byte> LampTotalOperationTime { get { return (Parameter<byte>)Parameters[Parameter.LampTotalOperationTime]; } }
        
        #region Overrides of ViewModel

        public override object Clone()
        {
            return new Dali202ViewModelData(this);
        }

        /// <summary>
        /// A wrong model type throws ArgumentException before any state changes, so a failed call
        /// leaves this instance untouched. On success the changed notification is raised once, with
        /// false.
        /// </summary>
        public override void Copy(FeatureViewModel model)
        {
            var dali202Data = model as Dali202ViewModelData;

            if (dali202Data == null)
            {
                throw new ArgumentException("Wrong model type!");
            }

            base.Copy(model);
            // The base Copy does not carry the prolong factor, so it is copied here as well.
            ProlongTimeMultiplyFactor = dali202Data.ProlongTimeMultiplyFactor;
            InvokeViewModelChanged(false);

        }

        /// <summary>
        /// The as-cast turns both a null and a different-type argument into false, without calling
        /// EqualsWithParams.
        /// </summary>
        public override bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable, bool compareConfiguration)
        {
            var dali202Data = other as Dali202ViewModelData;

            return dali202Data != null && EqualsWithParams(dali202Data, compareEnable, compareConfiguration);
        }

        /// <summary>
        /// Sealed because both constructors call it. Replacing the whole dictionary discards any
        /// earlier parameter objects and their values. Keys and parameter names use the same
        /// constants, which the typed properties rely on.
        /// </summary>
        public sealed override void InitializeParameterDictionary()
        {
            Parameters = new Dictionary<string, FeatureGenerics.ViewModel.Parameter>
            {
                { Parameter.EmergencyLevel, new Parameter<byte>(Parameter.EmergencyLevel, Strings.Intensity) },
                { Parameter.ProlongTime, new Parameter<byte>(Parameter.ProlongTime, Strings.ProlongTime) },
                { Parameter.FunctionTestInterval, new Parameter<byte>(Parameter.FunctionTestInterval, Strings.FunctionTestInterval) },
                { Parameter.DurationTestInterval, new Parameter<byte>(Parameter.DurationTestInterval, Strings.DurationTestInterval) },
                { Parameter.TestExecutionTimeout, new Parameter<byte>(Parameter.TestExecutionTimeout, Strings.TestExecutionTimeout) },
                { Parameter.LampEmergencyTime, new Parameter<byte>(Parameter.LampEmergencyTime, Strings.LampEmergencyTime) },
                { Parameter.LampTotalOperationTime, new Parameter<byte>(Parameter.LampTotalOperationTime, Strings.LampTotalOperationTime) }
            };
        }
        #endregion
        /// <summary>
        /// Every parameter accepts the full byte range 0 to 255, except DurationTestInterval, which
        /// is capped at 32. Defaults are 100 for EmergencyLevel, 3 for FunctionTestInterval and
        /// TestExecutionTimeout, 2 for DurationTestInterval, and 0 for the rest.
        /// </summary>
        private void InitializeParameterLimits()
        {
            ((Parameter<byte>)Parameters[Parameter.EmergencyLevel]).Max = 255;
            ((Parameter<byte>)Parameters[Parameter.EmergencyLevel]).Min = 0;
            ((Parameter<byte>)Parameters[Parameter.EmergencyLevel]).Value = 100;
            ((Parameter<byte>)Parameters[Parameter.ProlongTime]).Max = 255;
            ((Parameter<byte>)Parameters[Parameter.ProlongTime]).Min = 0;
            ((Parameter<byte>)Parameters[Parameter.ProlongTime]).Value = 0;
            ((Parameter<byte>)Parameters[Parameter.FunctionTestInterval]).Max = 255;
            ((Parameter<byte>)Parameters[Parameter.FunctionTestInterval]).Min = 0;
            ((Parameter<byte>)Parameters[Parameter.FunctionTestInterval]).Value = 3;
            ((Parameter<byte>)Parameters[Parameter.DurationTestInterval]).Max = 32;
            ((Parameter<byte>)Parameters[Parameter.DurationTestInterval]).Min = 0;
            ((Parameter<byte>)Parameters[Parameter.DurationTestInterval]).Value = 2;
            ((Parameter<byte>)Parameters[Parameter.TestExecutionTimeout]).Max = 255;
            ((Parameter<byte>)Parameters[Parameter.TestExecutionTimeout]).Min = 0;
            ((Parameter<byte>)Parameters[Parameter.TestExecutionTimeout]).Value = 3;
            ((Parameter<byte>)Parameters[Parameter.LampEmergencyTime]).Max = 255;
            ((Parameter<byte>)Parameters[Parameter.LampEmergencyTime]).Min = 0;
            ((Parameter<byte>)Parameters[Parameter.LampEmergencyTime]).Value = 0;
            ((Parameter<byte>)Parameters[Parameter.LampTotalOperationTime]).Max = 255;
            ((Parameter<byte>)Parameters[Parameter.LampTotalOperationTime]).Min = 0;
            ((Parameter<byte>)Parameters[Parameter.LampTotalOperationTime]).Value = 0;
        }

    }
}
