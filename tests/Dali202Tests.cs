/*
 * xUnit tests that drive the Dali202 plug-in through the host's interfaces against a simulated
 * bus. They check the script ids it serves, the new model's defaults and limits, and reads landing
 * in the temporary model only. They also cover writes of five settings that leave the bank locked,
 * and comparing, copying and cloning models. The rest checks saving to file data, with the header
 * alone when the model is invalid, and loading into a separate validated model. xUnit makes a new
 * instance for each test, so every test starts with an empty bus and a default model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommLayer;
using FeatureDali202;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using FeatureGenerics.ViewModel;
using NetworkLayout;
using Xunit;
using Names = Utility.FeatureSet.Dali202;

namespace FeatureDali202.Tests
{
    /// <summary>
    /// Each job runs as the host joins the plug-in: the plug-in hands out the view model, the
    /// script on a simulated bus, and the data handler.
    /// </summary>
    public class Dali202Tests
    {
        /// <summary>
        /// Must equal the bank the script reports in UsedMemoryBanks, or the seeded and inspected
        /// bytes are not the ones the script touches.
        /// </summary>
        private const ushort FEATURE_MB = 0xBE05;

        private readonly IFeaturePlugin plugin = new FeatureDali202();
        private readonly SimulatedDaliBus bus = new SimulatedDaliBus();
        private readonly NetworkNode node = new NetworkNode();
        private readonly Dali202ViewModel viewModel;
        private readonly FeatureDataHandlerBase handler;

        /// <summary>
        /// Wires the handler as the host does. Reads and writes use one node, so the bytes a test
        /// seeds are the bytes the script reads and overwrites.
        /// </summary>
        public Dali202Tests()
        {
            viewModel = (Dali202ViewModel)plugin.GetViewModel(1);
            handler = plugin.GetDataHandler(viewModel);
            handler.Script = plugin.GetScript("Configuration", bus);
            handler.ReadNode = node;
            handler.WriteNode = node;
        }

        private IFileDataHandler FileHandler => (IFileDataHandler)handler;

        /// <summary>
        /// MemoryBank makes a zeroed 256-byte array on first use and then returns that same array,
        /// so writing into it seeds the device and reading it shows what the script wrote.
        /// </summary>
        private byte[] Bank => bus.MemoryBank(FEATURE_MB, node);

        /// <summary>
        /// Unboxing to byte throws unless every parameter holds a byte. The expected arrays follow
        /// the parameter order that the readable-name test pins down.
        /// </summary>
        private static byte[] Values(FeatureViewModel model)
        {
            return model.Parameters.Values.Select(parameter => (byte)parameter.ObjectValue).ToArray();
        }

        /// <summary>
        /// Sets only the five writable settings; the two lamp times are left as they are.
        /// </summary>
        private void SetWritable(byte emergencyLevel, byte prolongTime, byte functionTestInterval, byte durationTestInterval, byte testExecutionTimeout)
        {
            viewModel.EmergencyLevel.Value = emergencyLevel;
            viewModel.ProlongTime.Value = prolongTime;
            viewModel.FunctionTestInterval.Value = functionTestInterval;
            viewModel.DurationTestInterval.Value = durationTestInterval;
            viewModel.TestExecutionTimeout.Value = testExecutionTimeout;
        }

        #region Plug-in and script

        [Fact]
        public void PluginServesOnlyTheConfigurationScriptOnTheFeatureBank()
        {
            Assert.Equal(Names.FeatureId, plugin.FeatureId);
            Assert.Equal(new List<ushort> { FEATURE_MB }, plugin.GetScript("Configuration", bus).UsedMemoryBanks());
            Assert.Null(plugin.GetScript("Other", bus));
        }

        #endregion

        #region New view model

        [Fact]
        public void NewViewModelHasNamesDefaultsAndLimits()
        {
            Assert.Equal(new[] { "Emergency level", "Prolong time", "Function test interval", "Duration test interval",
                "Test execution timeout", "Lamp emergency time", "Lamp total operation time" },
                viewModel.Parameters.Values.Select(parameter => parameter.ReadableName));
            // Defaults in parameter order; the limits below are 0 to 255 for all parameters except
            // the duration test interval, which tops out at 32.
            Assert.Equal(new byte[] { 100, 0, 3, 2, 3, 0, 0 }, Values(viewModel));
            Assert.All(viewModel.Parameters.Values.Cast<Parameter<byte>>(), parameter => Assert.Equal(0, parameter.Min));
            Assert.Equal(new byte[] { 255, 255, 255, 32, 255, 255, 255 }, viewModel.Parameters.Values.Cast<Parameter<byte>>().Select(parameter => parameter.Max));
            Assert.False(viewModel.HasEnabled);
            Assert.Equal(1.5, viewModel.ProlongTimeMultiplyFactor);
            Assert.True(viewModel.IsValid);
        }

        #endregion

        #region Read the configuration

        [Fact]
        public void ReadConfigurationFillsTheTemporaryModelAndNotTheLiveOne()
        {
            // 0x04-0x05 feed the first two parameters and 0x0A-0x0E the last five, as the expected
            // values show.
            new byte[] { 201, 202 }.CopyTo(Bank, 0x04);
            new byte[] { 11, 12, 13, 14, 15 }.CopyTo(Bank, 0x0A);
            handler.ReadConfiguration();
            Assert.Equal(new byte[] { 201, 202, 11, 12, 13, 14, 15 }, Values(handler.TempModel));
            Assert.Equal(new byte[] { 100, 0, 3, 2, 3, 0, 0 }, Values(viewModel));

            // A second read gives the new values and leaves one row per table.
            new byte[] { 21, 22, 23, 24, 25 }.CopyTo(Bank, 0x0A);
            // After a second read the values are new and each table still has one row, so a read
            // replaces the rows and does not append to them.
            handler.ReadConfiguration();
            Assert.Equal(new byte[] { 201, 202, 21, 22, 23, 24, 25 }, Values(handler.TempModel));
            Assert.All(handler.Script.FeatureData.Values, table => Assert.Single(table.Rows));
        }

        #endregion

        #region Write the configuration

        [Fact]
        public void WriteConfigurationWritesTheFiveSettingsAndLocksTheBank()
        {
            // Lamp bytes are seeded so that the checks below can show the write leaves them
            // untouched.
            new byte[] { 40, 90 }.CopyTo(Bank, 0x0D);
            SetWritable(150, 20, 14, 30, 8);
            handler.WriteConfiguration();
            // Bytes 0x03 and 0x06 stay zero, so only 0x04-0x05 are written in this range.
            Assert.Equal(new byte[] { 0, 150, 20, 0 }, Bank.Skip(0x03).Take(4));
            // 0x0A-0x0C take the three settings, 0x0D-0x0E keep 40 and 90, and 0x09 and 0x0F stay
            // zero.
            Assert.Equal(new byte[] { 0, 14, 30, 8, 40, 90, 0 }, Bank.Skip(0x09).Take(7));

            // The simulated bus drops writes to a locked bank, so the byte staying at 150 shows
            // that the script locked the bank after writing.
            bus.WriteMemoryBank(FEATURE_MB, 0x04, new byte[] { 1 }, node);
            Assert.Equal(150, Bank[0x04]);
        }

        #endregion

        #region Compare and copy

        /// <summary>
        /// A model of another feature with one parameter under the EmergencyLevel key. It tests
        /// comparing and copying across model types.
        /// </summary>
        private sealed class OtherViewModel : FeatureViewModel
        {
            public OtherViewModel() : base("Other", "Other", 1, null)
            {
                InitializeParameterDictionary();
            }

            public override object Clone() => new OtherViewModel();

            public override bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable, bool compareConfiguration) => false;

            public override void InitializeParameterDictionary()
            {
                Parameters = new Dictionary<string, Parameter> { { Names.EmergencyLevel, new Parameter<byte>(Names.EmergencyLevel, "Other") } };
            }
        }

        [Fact]
        public void EqualsViewModelFromDeviceComparesValuesOfTheSameType()
        {
            // A second model from the plug-in matches. Changing only a lamp time breaks the match,
            // so comparison covers all seven values and not just the writable ones.
            Dali202ViewModel other = (Dali202ViewModel)plugin.GetViewModel(1);
            Assert.True(viewModel.EqualsViewModelFromDevice(other, false, true));
            other.LampTotalOperationTime.Value = 7;
            Assert.False(viewModel.EqualsViewModelFromDevice(other, false, true));
            Assert.False(viewModel.EqualsViewModelFromDevice(new OtherViewModel(), false, true));
        }

        [Fact]
        public void CopyTakesLimitsAndValuesAndTellsListeners()
        {
            Dali202ViewModel source = (Dali202ViewModel)plugin.GetViewModel(1);
            source.ProlongTime.Value = 77;
            // The changed maximum and factor check that Copy carries limits and the multiply
            // factor, not only values.
            source.DurationTestInterval.Max = 40;
            source.ProlongTimeMultiplyFactor = 2;
            int changes = 0;
            viewModel.ViewModelChanged += (sender, enabledChanged) => changes++;
            viewModel.Copy(source);
            Assert.Equal(77, viewModel.ProlongTime.Value);
            Assert.Equal(40, viewModel.DurationTestInterval.Max);
            Assert.Equal(2, viewModel.ProlongTimeMultiplyFactor);
            Assert.NotEqual(0, changes);
            // The other model's type makes Copy throw ArgumentException, as the test expects.
            Assert.Throws<ArgumentException>(() => viewModel.Copy(new OtherViewModel()));
        }

        [Fact]
        public void CloneSharesNoParameter()
        {
            viewModel.ProlongTime.Value = 9;
            // The clone's type is Dali202ViewModelData. Setting its EmergencyLevel to 1 while the
            // original stays at 100 proves that the two share no parameter objects.
            Dali202ViewModelData clone = (Dali202ViewModelData)viewModel.Clone();
            Assert.Equal(Values(viewModel), Values(clone));
            Assert.Equal(1.5, clone.ProlongTimeMultiplyFactor);
            clone.EmergencyLevel.Value = 1;
            Assert.Equal(100, viewModel.EmergencyLevel.Value);
        }

        #endregion

        #region Save to file data

        [Fact]
        public void GetFeatureDataSavesTheFiveSettingsWithTheHeader()
        {
            SetWritable(150, 20, 14, 30, 8);
            FeatureData data = FileHandler.GetFeatureData(true);
            // The header has the feature id, no extension, and version 1 as passed to
            // GetViewModel.
            Assert.Equal((Names.FeatureId, (int?)null, 1), (data.FeatureId, data.FeatureIdExtension, data.FeatureVersion));
            Assert.Equal(new[] { Names.EmergencyLevel, Names.ProlongTime, Names.FunctionTestInterval, Names.DurationTestInterval, Names.TestExecutionTimeout },
                data.ItemData.Keys);
            // Each item's table has one row with a column named after the item, and the table
            // carries the same name.
            Assert.Equal(new byte[] { 150, 20, 14, 30, 8 }, data.ItemData.Values.Select(item => (byte)item.FeatureData.Rows[0][item.ItemName]));
            Assert.All(data.ItemData.Values, item => Assert.Equal(item.ItemName, item.FeatureData.TableName));
            // With allowSaving false, only the header is produced.
            Assert.Empty(FileHandler.GetFeatureData(false).ItemData);
        }

        [Fact]
        public void InvalidModelReportsAnErrorAndSavesTheHeaderAlone()
        {
            string error = null;
            handler.ErrorMessage += (message, technicalMessage) => error = message;
            Assert.True(FileHandler.IsDataValidForSaving());
            // 33 is one above the maximum of 32.
            viewModel.DurationTestInterval.Value = 33;
            Assert.False(FileHandler.IsDataValidForSaving());
            FeatureData data = FileHandler.GetFeatureData(true);
            Assert.Empty(data.ItemData);
            Assert.Equal(Names.FeatureId, data.FeatureId);
            // The reported message names the feature.
            Assert.Contains(Names.FeatureId, error);

            // The model is valid again once the value is back within its limits.
            viewModel.DurationTestInterval.Value = 32;
            // The limits are inclusive, so 32 is valid again.
            Assert.True(FileHandler.IsDataValidForSaving());
        }

        #endregion

        #region Load from file data

        [Fact]
        public void SetFeatureDataLoadsIntoAValidatedCopy()
        {
            SetWritable(150, 20, 14, 30, 8);
            FeatureData data = FileHandler.GetFeatureData(true);
            // Resetting the live model first shows that loading leaves it alone. The lamp times,
            // which are not saved, stay 0 in the loaded model.
            SetWritable(100, 0, 3, 2, 3);
            FeatureViewModel loaded = FileHandler.SetFeatureData(data, true, true);
            Assert.Equal(new byte[] { 150, 20, 14, 30, 8, 0, 0 }, Values(loaded));
            Assert.True(loaded.IsValid);
            Assert.Equal(new byte[] { 100, 0, 3, 2, 3, 0, 0 }, Values(viewModel));

            // With allowLoadingConfiguration false the saved values are ignored, yet a new model
            // instance is still returned.
            FeatureViewModel notLoaded = FileHandler.SetFeatureData(data, true, false);
            Assert.Equal(new byte[] { 100, 0, 3, 2, 3, 0, 0 }, Values(notLoaded));
            Assert.NotSame(viewModel, notLoaded);
        }

        [Fact]
        public void SetFeatureDataWithAValueOutOfLimitsGivesAnInvalidModel()
        {
            FeatureData data = FileHandler.GetFeatureData(true);
            // Raising one saved value past its maximum makes the loaded copy invalid, while the
            // live model stays valid.
            data.ItemData[Names.DurationTestInterval].FeatureData.Rows[0][0] = (byte)33;
            Assert.False(FileHandler.SetFeatureData(data, true, true).IsValid);
            Assert.True(viewModel.IsValid);
        }

        #endregion
    }
}
