/*
 * Maps the Dali202 feature onto one memory bank, 0xBE05. A read fetches 2 bytes at offset 0x04 and
 * 5 bytes at offset 0x0a, and each reply's bytes are added by position as one row in the matching
 * feature tables. A write unlocks the bank, writes both ranges at those same offsets, then locks
 * it again. The base class decides when these overrides are invoked.
 */
using CommLayer;
using CommLayerInterface;
using FeatureGenerics.ViewModel;
using NetworkLayout;
using System.Collections.Generic;
using Utility;
using Parameter = Utility.FeatureSet.Dali202;

internal class Dali202Script : Dali202ScriptBase
{
    public Dali202Script(ICommunicationManager commManager) : base(commManager)
    {
    }

    #region Privates

    private const ushort FEATURE_MB = 0xBE05;
    private const byte FIRST_ADDRESS = 0x04;
    private const byte NUMBER_OF_BYTES_FIRST = 0x02;
    private const byte SECOND_ADDRESS = 0x0a;
    private const byte NUMBER_OF_BYTES_SECOND = 0x05;

    #endregion Privates

    #region Public

    /// <summary>
    /// Only one bank is reported, because both ranges below live in it.
    /// </summary>
    public override List<ushort> UsedMemoryBanks()
    {
        return new List<ushort> { FEATURE_MB };
    }

    protected override void ReadFirstMemoryBank(NetworkNode node)
    {
        ReadMemoryBank(FEATURE_MB, FIRST_ADDRESS, NUMBER_OF_BYTES_FIRST, ReadFirstMethod, node);
    }

    protected override void ReadSecondMemoryBank(NetworkNode node)
    {
        ReadMemoryBank(FEATURE_MB, SECOND_ADDRESS, NUMBER_OF_BYTES_SECOND, ReadSecondMethod, node);
    }

    /// <summary>
    /// Unlock comes first and lock last, so both writes fall inside one unlocked window. The arrays
    /// pass through unchanged: the first belongs at offset 0x04 and the second at 0x0a.
    /// </summary>
    protected override void WriteMemoryBanks(byte[] firstData, byte[] secondData, NetworkNode node)
    {
        UnlockMemoryBank(FEATURE_MB, node);
        WriteMemoryBank(FEATURE_MB, FIRST_ADDRESS, firstData, node);
        WriteMemoryBank(FEATURE_MB, SECOND_ADDRESS, secondData, node);
        LockMemoryBank(FEATURE_MB, node);
    }

    #endregion Public

    #region ModelInvolved

    /// <summary>
    /// Data[0] is bank offset 0x04 and Data[1] is offset 0x05, so this byte order has to match the
    /// two-byte first range.
    /// </summary>
    private void ReadFirstMethod(CommunicationMessage message)
    {
        FeatureData[Parameter.EmergencyLevel].Rows.Add(message.Data[0]);
        FeatureData[Parameter.ProlongTime].Rows.Add(message.Data[1]);
    }

    /// <summary>
    /// Covers offsets 0x0a to 0x0e: Data[0] is 0x0a and Data[4] is 0x0e. Each byte becomes one row
    /// in its own table.
    /// </summary>
    private void ReadSecondMethod(CommunicationMessage message)
    {
        FeatureData[Parameter.FunctionTestInterval].Rows.Add(message.Data[0]);
        FeatureData[Parameter.DurationTestInterval].Rows.Add(message.Data[1]);
        FeatureData[Parameter.TestExecutionTimeout].Rows.Add(message.Data[2]);
        FeatureData[Parameter.LampEmergencyTime].Rows.Add(message.Data[3]);
        FeatureData[Parameter.LampTotalOperationTime].Rows.Add(message.Data[4]);
    }
    #endregion ModelInvolved
}
