/*
 * Sets up a peaceful stage when sockets are ready: a chef friend appears at the first side socket
 * with a near camp, and the map merchant appears at the teleport socket, each with its panel
 * opened.
 */
using UnityEngine;

public class StageComponentPeace : MonoBehaviour, IStageEventHandler
{
    public void OnStageBegin() { }

    public void OnTerrainGenerate()
    {
    }

    public void OnSocketReady()
    {
        var combat = this.GetComponent<StageComponentBase>();   
        
        // Friend
        Transform sideSocket = combat.SocketManager.GetAllSocket("Friend_Side")[0];
        var sideFriend = FriendManager.Instance.GetFriend(FriendType.ChefMan);
        sideFriend.TurnOnFriendPawn(sideSocket.position, sideSocket.rotation, true, false);
        sideFriend.TurnOnCampNear(sideSocket.position, true, false);
        sideFriend.TurnOnFriendPanel();
        
        
        // Portal
        var portalFriend = FriendManager.Instance.GetFriend(FriendType.MapMan);
        Transform teleportSocket = combat.SocketManager.GetFirstSocket("Friend_Teleport");
        portalFriend.TurnOnFriendPawn(teleportSocket.position, teleportSocket.rotation, true, false);
        portalFriend.TurnOnFriendPanel();
    }

    public void OnHlbHaveControl() { }

    public void AfterCombatEvent() { }
}
