/*
 * One provider's string settings by key, such as Signature.
 */
using System.Collections.Generic;

namespace EvreVex.Vcp.Sms
{
    public class SmsProviderConfiguration : Dictionary<string, string>
    {
    }
}
