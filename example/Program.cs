// Does the host program's part: loads the plug-in, reads and writes the configuration of a
// simulated device, and saves and loads it as file data.
using System;
using System.Linq;
using CommLayer;
using FeatureDali202;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using FeatureGenerics.ViewModel;
using NetworkLayout;

namespace Example
{
    /// <summary>
    /// Mirrors what the host does with the plug-in: it seeds a simulated device, reads it into the
    /// live model, changes and writes five settings, then saves to file data, loads it back and
    /// shows that an out-of-limit value blocks saving.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Memory bank that the feature's script uses; the seeding and the byte dump below must
        /// name the same bank to see the script's bytes.
        /// </summary>
        private const ushort FEATURE_MB = 0xBE05;

        public static void Main()
        {
            IFeaturePlugin plugin = new FeatureDali202.FeatureDali202();
            // Version 1 is what the saved header reports later as FeatureVersion.
            Dali202ViewModel viewModel = (Dali202ViewModel)plugin.GetViewModel(1);
            FeatureDataHandlerBase handler = plugin.GetDataHandler(viewModel);
            IFileDataHandler fileHandler = (IFileDataHandler)handler;
            // The technical message is dropped; only the user message is printed.
            handler.ErrorMessage += (message, technicalMessage) => Console.WriteLine("Error: " + message);
            Print("New view model of " + plugin.FeatureId, viewModel);

            // One node on the bus, whose bank holds distinct values at 0x04-0x05 and 0x0A-0x0E.
            SimulatedDaliBus bus = new SimulatedDaliBus();
            NetworkNode node = new NetworkNode();
            new byte[] { 200, 10 }.CopyTo(bus.MemoryBank(FEATURE_MB, node), 0x04);
            new byte[] { 7, 12, 5, 40, 90 }.CopyTo(bus.MemoryBank(FEATURE_MB, node), 0x0A);
            // Only the "Configuration" id yields a script; per the tests, any other id gives null.
            // Read and write share one node, so the write lands in the bank just read.
            handler.Script = plugin.GetScript("Configuration", bus);
            handler.ReadNode = node;
            handler.WriteNode = node;

            handler.ReadConfiguration();
            Print("Read from the device", handler.TempModel);
            // Device values 200, 10, 7, 12, 5, 40, 90 differ from the defaults 100, 0, 3, 2, 3, 0,
            // 0, so the read model is copied into the live one. The enable state is left out of
            // the comparison.
            if (!handler.TempModel.EqualsViewModelFromDevice(viewModel, false, true))
            {
                viewModel.Copy(handler.TempModel);
            }

            // Each value is within its limits; 30 stays under the duration test interval's maximum
            // of 32.
            viewModel.EmergencyLevel.Value = 150;
            viewModel.ProlongTime.Value = 20;
            viewModel.FunctionTestInterval.Value = 14;
            viewModel.DurationTestInterval.Value = 30;
            viewModel.TestExecutionTimeout.Value = 8;
            handler.WriteConfiguration();
            byte[] bank = bus.MemoryBank(FEATURE_MB, node);
            // Expected output is 150 20 and 14 30 8 40 90: the five settings land, and the lamp
            // bytes keep their seeded values.
            Console.WriteLine("Device bytes after the write: 0x04-0x05 " + string.Join(" ", bank.Skip(0x04).Take(2))
                + ", 0x0A-0x0E " + string.Join(" ", bank.Skip(0x0A).Take(5)));

            FeatureData data = fileHandler.GetFeatureData(true);
            Console.WriteLine("Saved " + data.FeatureId + " version " + data.FeatureVersion + ":");
            foreach (FeatureItemData item in data.ItemData.Values)
            {
                Console.WriteLine("  " + item.ItemName + " = " + item.FeatureData.Rows[0][0]);
            }
            Print("Loaded from the saved data", fileHandler.SetFeatureData(data, false, true));

            // 33 is above the maximum of 32, so the check prints False, the next save holds no
            // items, and the error handler above prints a message.
            viewModel.DurationTestInterval.Value = 33;
            Console.WriteLine("Duration test interval 33, valid for saving: " + fileHandler.IsDataValidForSaving());
            Console.WriteLine("Items saved: " + fileHandler.GetFeatureData(true).ItemData.Count);
        }

        private static void Print(string title, FeatureViewModel model)
        {
            Console.WriteLine(title + ":");
            foreach (Parameter parameter in model.Parameters.Values)
            {
                Console.WriteLine("  " + parameter.ReadableName + " = " + parameter.ObjectValue);
            }
        }
    }
}
