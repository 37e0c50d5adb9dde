/*
 * Maps the ABP SMS message type onto the local SmsMessage type.
 */
using AutoMapper;
using Volo.Abp.Sms;


namespace EvreVex.Vcp.Sms
{
    public class VcpSmsAutoMapperProfile : Profile
    {
        public VcpSmsAutoMapperProfile()
        {
            CreateMap<Volo.Abp.Sms.SmsMessage, SmsMessage>();
        }
    }
}
