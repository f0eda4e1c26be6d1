/*
 * Lists the states of a PosNet operation; Completed, Error and Cancelled are the outcomes.
 */
using System.IO.Ports;

namespace Syrilix.ERP.Client.Services;

public enum PosNetStatus
{
    Idle,
    WaitingCard,
    Processing,
    Completed,
    Error,
    Cancelled
}
