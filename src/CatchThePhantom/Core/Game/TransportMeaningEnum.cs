namespace CatchThePhantom.Core.Game
{
  /// <summary>
  /// The enum holds the types of transports. Some metro stations can be accessible only
  /// via taxi etc.
  /// </summary>
  public enum TransportMeaningEnum
  {
    Unknown = 0x0,

    NoTransportType = Unknown,

    Type1 = 0x1,

    Type2 = 0x2,

    Type3 = 0x4,

    Type4 = 0x8,

    Type5 = 0x10,

    Type6 = 0x20,

    /// <summary>
    /// 0xFFFF has every type bit set, so it overlaps any single transport type.
    /// </summary>
    Inkognito = 0xFFFF
  }
}
