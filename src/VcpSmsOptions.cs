using System;
using System.Collections.Generic;

namespace EvreVex.Vcp.Sms
{
    public class VcpSmsOptions
    {
        /// <summary>The ISmsProvider types, in the order they are tried.</summary>
        public List<Type> Providers { get; } = new();

        public IReadOnlyList<Type> GetProviders() => Providers;
    }
}
