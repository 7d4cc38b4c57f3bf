/*
 * Lists the two transports the command client can use: HTTP or JSON-RPC.
 */
using UnityEngine;

namespace Dortario.MageSDK.Command.Client
{
    public enum CommandTransportType
    {
        HTTP,
        JSONRPC,
    }
}
