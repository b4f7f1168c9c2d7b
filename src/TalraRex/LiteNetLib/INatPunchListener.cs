/*
 * Callbacks for NAT introduction: a request with local and remote endpoints plus a token, and a
 * success with the target endpoint and whether its address is internal or external.
 */
using System.Net;

namespace TalraRex.LiteNetLib
{
    public enum NatAddressType
    {
        Internal,
        External
    }

    public interface INatPunchListener
    {
        void OnNatIntroductionRequest(IPEndPoint localEndPoint, IPEndPoint remoteEndPoint, string token);
        void OnNatIntroductionSuccess(IPEndPoint targetEndPoint, NatAddressType type, string token);
    }
}
