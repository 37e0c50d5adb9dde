/*
 * ABP module with no setup of its own; it depends on AbpAutoMapperModule.
 */
using Volo.Abp.AutoMapper;
using Volo.Abp.Modularity;

namespace EvreVex.Vcp.Sms
{
    [DependsOn(typeof(AbpAutoMapperModule))]
    public class VcpSmsAbstractionsModule: AbpModule
    {
    }
}
