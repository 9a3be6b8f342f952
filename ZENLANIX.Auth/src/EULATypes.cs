using System;

namespace ZENLANIX.Auth
{
    /// <summary>
    /// Bit flags, so several EULA types combine in one value, e.g. ZentaTro | Google = 3; None must
    /// stay 0.
    /// </summary>
    [Flags]
    public enum EULATypes
    {
        None = 0,
        ZentaTro = 1 << 0,
        Google = 1 << 1,
        Here = 1 << 2,
        TalvoZo = 1 << 3,
        Vision = 1 << 4,
        Other = 1 << 5,
        Default = ZentaTro,
        GoogleMaps = Google,
        HereMaps = Here,
        Brirenix = 1 << 6,
        Taltario = 1 << 7
    }
}
