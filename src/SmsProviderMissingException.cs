/*
 * Exception whose message reports, quoting the phone number, that it has no SMS provider.
 */
using System;

namespace EvreVex.Vcp.Sms
{
    public class SmsProviderMissingException : Exception
    {
        public SmsProviderMissingException(string phoneNumber)
            : base($"No SMS provider for '{phoneNumber}'.")
        {
        }
    }
}
