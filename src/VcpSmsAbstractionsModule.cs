using Verto.Vcp.Modularity;

namespace EvreVex.Vcp.Sms
{
    public class VcpSmsAbstractionsModule: VcpModule
    {
    }
}
