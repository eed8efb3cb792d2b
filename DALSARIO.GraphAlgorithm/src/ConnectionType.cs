/*
 * Three-state connection status: not connected, connected at one end, or both.
 */
namespace DALSARIO.GraphAlgorithm
{
    internal enum ConnectionType
    {
        NotConnected, ConnectAtOneEnd, BothConnected
    }
}
