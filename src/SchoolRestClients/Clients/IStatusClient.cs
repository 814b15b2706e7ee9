/*
 * Reports this machine's id and release version to the school server.
 */
using System;

namespace SchoolRestClients.Clients
{
    public interface IStatusClient
    {
        void SendStatus(Guid machineId, string releaseVersion);
    }
}
