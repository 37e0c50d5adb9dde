using AutoMapper;
using Verto.Vcp.Sms;


namespace EvreVex.Vcp.Sms
{
    public class VcpSmsAutoMapperProfile : Profile
    {
        public VcpSmsAutoMapperProfile()
        {
            // Maps the platform message into this module's own SmsMessage form.
            CreateMap<Verto.Vcp.Sms.SmsMessage, SmsMessage>();
        }
    }
}
