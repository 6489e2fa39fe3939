/*
 * Defines the byte parameter codes for Mode, Secret1 and Secret2, and the two encryption modes,
 * payload (0) and datagram (0x0A).
 */
using ExitGames.Client.Photon;

/// <summary>Shortened parameter codes for Data Encryption.</summary>
public static class EncryptionDataParameters
{
    public const byte Mode = 0;     // Settings
    public const byte Secret1 = 1;  // Secret 1 (64 bytes of random data, public key)
    public const byte Secret2 = 2;  // Secret 2 (64 bytes of random data, public key, not available for RC4)
}

/// <summary>Available modes for Data Encryption.</summary>
public enum EncryptionMode
{
    PayloadEncryption = 0,
    DatagramEncryption = 0x0A,
}
