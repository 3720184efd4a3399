/*
 * Extends the Windows service host lifetime and keeps a reference to one hosted service.
 */
using System.ServiceProcess;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Hosting.WindowsServices;

namespace SMEVService
{
    public partial class SmevServiceLifetime : WindowsServiceLifetime
    {
        /// <summary>
        /// Readonly, so it can be assigned only during construction.
        /// </summary>
        private readonly IHostedService _service;
        
    }
}
