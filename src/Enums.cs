namespace melsadex.personal
{
    /// <summary>The three precedence bits of the service-type byte (RFC 791).</summary>
    public enum Precedence
    {
        Routine = 0,
        Priority = 1,
        Immediate = 2,
        Flash = 3,
        FlashOverride = 4,
        CriticECP = 5,
        InternetworkControl = 6,
        NetworkControl = 7
    }

    /// <summary>The delay bit of the service-type byte.</summary>
    public enum Delay
    {
        NormalDelay = 0,
        LowDelay = 1
    }

    /// <summary>The throughput bit of the service-type byte.</summary>
    public enum Throughput
    {
        NormalThroughput = 0,
        HighThroughput = 1
    }

    /// <summary>The reliability bit of the service-type byte.</summary>
    public enum Reliability
    {
        NormalReliability = 0,
        HighReliability = 1
    }

    /// <summary>The protocol byte of the IP header; numbers not listed here are Other.</summary>
    public enum Protocol
    {
        Tcp = 6,
        Udp = 17,
        Other = -1
    }
}
