// Stand-in for the Loupe agent's configuration: the publisher names that a session is stored under.
using System;

namespace Loupe.Configuration
{
    public class AgentConfiguration
    {
        public PublisherConfiguration Publisher { get; } = new PublisherConfiguration();
    }

    /// <summary>
    /// Names left null are taken from the entry assembly when the session starts.
    /// </summary>
    public class PublisherConfiguration
    {
        public string ProductName { get; set; }

        public string ApplicationName { get; set; }

        public Version ApplicationVersion { get; set; }
    }
}
