/*
 * Holds each provider's settings, keyed by provider name.
 */
using System.Collections.Generic;

namespace EvreVex.Vcp.Sms.ConfigurationStore
{
    public class VcpDefaultSmsProviderStoreOptions
    {
        public Dictionary<string, SmsProviderConfiguration> Providers { get; set; } = new();
    }
}
