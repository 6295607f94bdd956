// Stand-in for Internet Reachability Verifier: a re-verification records whether a network is up.
using System.Net.NetworkInformation;

public class InternetReachabilityVerifier
{
    public enum Status
    {
        Offline,
        PendingVerification,
        NetVerified
    }

    public Status status = Status.PendingVerification;

    public void forceReverification()
    {
        status = NetworkInterface.GetIsNetworkAvailable() ? Status.NetVerified : Status.Offline;
        UnityEngine.Debug.Log("Internet reachability: " + status);
    }
}
