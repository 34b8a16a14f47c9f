namespace PrinoTo.Utils
{
    /// <summary>
    /// An attribute that tells which discriminator value its class is serialized under.
    /// </summary>
    public interface ITypeLocator<T>
    {
        bool IsEqualType(T type);
    }
}
