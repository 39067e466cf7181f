/// <summary>
/// Reserialization options, numbered explicitly from 0 to 2.
/// </summary>
public enum ReserializeSettings
{
    AddDigitsToFileName = 0,
    ReserializeWithProvidedFilename = 1,
    EncryptWhenReserializing = 2
}
