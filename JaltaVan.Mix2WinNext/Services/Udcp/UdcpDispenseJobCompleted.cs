/*
 * Carries one IUdcpDispenseJob, set only by the constructor and read through DispenseJob.
 */
using JaltaVan.Mix2WinNext.Entities.Dispense;

namespace JaltaVan.Mix2WinNext.Services.Udcp
{
    public class UdcpDispenseJobCompleted
    {
        public UdcpDispenseJobCompleted(IUdcpDispenseJob job)
        {
            DispenseJob = job;
        }

        public IUdcpDispenseJob DispenseJob { get; private set; }

    }
}
