// Stand-in for the host program's framework library Utility: the feature constants that the plug-in uses.
namespace Utility
{
    public static class FeatureSet
    {
        public static class Dali202
        {
            public const string FeatureId = "Dali202";
            public const string ShortName = "DALI 202";
            public const string Values = "Dali202Values";
            public const string EmergencyLevel = "EmergencyLevel";
            public const string ProlongTime = "ProlongTime";
            public const string FunctionTestInterval = "FunctionTestInterval";
            public const string DurationTestInterval = "DurationTestInterval";
            public const string TestExecutionTimeout = "TestExecutionTimeout";
            public const string LampEmergencyTime = "LampEmergencyTime";
            public const string LampTotalOperationTime = "LampTotalOperationTime";
        }
    }
}
