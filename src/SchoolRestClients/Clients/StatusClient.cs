/*
 * Posts the machine id and release version as one JSON object to the status path, whose keys are
 * the anonymous type's member names.
 */
using System;
using Serilog;

namespace SchoolRestClients.Clients
{
    public class StatusClient : RestClient, IStatusClient
    {
        public StatusClient(string baseUrl, string token, ILogger logger) : base(baseUrl, token, logger)
        {
        }

        public void SendStatus(Guid machineId, string releaseVersion)
        {
            Post("status", new { MachineId = machineId, ReleaseVersion = releaseVersion });
        }
    }
}
