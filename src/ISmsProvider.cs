using System.Threading.Tasks;

namespace EvreVex.Vcp.Sms
{
    public interface ISmsProvider
    {
        string Name { get; }

        /// <summary>Applies the provider's stored settings, null where the store holds none.</summary>
        Task Initial(SmsProviderConfiguration configuration);

        Task<bool> CanSendAsync(SmsMessage message);

        Task SendAsync(SmsMessage message);
    }
}
