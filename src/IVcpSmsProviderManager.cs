/*
 * Contract for sending one SMS message through implementation-chosen providers.
 */
using System.Threading.Tasks;

namespace EvreVex.Vcp.Sms
{
    public interface IVcpSmsProviderManager
    {
        Task SendAsync(SmsMessage message);
    }
}
