namespace Obdalio.Business.THModule
{
    /// <summary>Which calibration dates a probe keeps.</summary>
    public enum THModuleCalDateSupportType
    {
        OnlyOne,
        Both,
    }
}
