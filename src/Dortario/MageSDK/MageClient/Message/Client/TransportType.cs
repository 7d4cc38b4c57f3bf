/*
 * Lists the two transports the message client can use: short or long polling.
 */
using UnityEngine;

namespace Dortario.MageSDK.MageClient.Message.Client
{
    public enum TransportType
    {
        SHORTPOLLING,
        LONGPOLLING
    }
}
