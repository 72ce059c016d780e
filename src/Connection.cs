/*
 * Reports internet as available unless Unity's reachability is NotReachable; carrier or
 * local-network reachability both count.
 */
using UnityEngine;

public static class Connection {

    public static bool InternetAvailable {
        get {
            if (Application.internetReachability == NetworkReachability.NotReachable) {
                return false;
            } else {
                return true;
            }
        }
    }
}
