/*
 * Fills the lobby when sockets are ready. Fixed friends and the inspector-chosen main friend are
 * placed as pawns at named sockets with their panels opened, and the main friend also gets a near
 * camp. A scarecrow enemy is created at the same time, and the progress and gate friends follow
 * half a second later in DelayInit. The scarecrow keeps itself going: each one subscribes to its
 * own death events, waits two seconds on the general time scale, then creates the next one.
 */
using ALRARO;
using ALRARO.VeldaRia;
using UnityEngine;

public class StageComponentLobby : MonoBehaviour, IStageEventHandler
{
    public LobbyGate LobbyGate;
    
    public FriendType FriendType;
    
    public StaticDataEnemy ScarecrowData;
    /// <summary>
    /// Holds the latest scarecrow; each respawn replaces this reference.
    /// </summary>
    private ActorComponentEnemy _scarecrow;
    
    public void OnStageBegin()
    {
    }

    public void OnTerrainGenerate()
    {
    }

    public void OnSocketReady()
    {
        StageSocketManager socketManager = this.GetComponent<StageSocketManager>();
        // 剑柄姐
        Transform notchSocket = socketManager.GetFirstSocket("Friend_LongBar");
        Vector3 notchPoint = notchSocket.position;
        var notchFriend = FriendManager.Instance.GetFriend(global::FriendType.LongBarMan);
        notchFriend.TurnOnFriendPawn(notchPoint, notchSocket.rotation, true, false);
        notchFriend.TurnOnFriendPanel();
        
        Transform wikiSocket = socketManager.GetFirstSocket("Friend_Wiki");
        Vector3 wikiPoint = wikiSocket.position;
        var wikiFriend = FriendManager.Instance.GetFriend(global::FriendType.WikiMan);
        wikiFriend.TurnOnFriendPawn(wikiPoint, wikiSocket.rotation, true, false);
        wikiFriend.TurnOnFriendPanel();
        
        Transform cosplaySocket = socketManager.GetFirstSocket("Friend_Cosplay");
        Vector3 cosplayPoint = cosplaySocket.position;
        var cosplayFriend = FriendManager.Instance.GetFriend(global::FriendType.CosplayMan);
        cosplayFriend.TurnOnFriendPawn(cosplayPoint, cosplaySocket.rotation, false, false);
        cosplayFriend.TurnOnFriendPanel();
        
        Transform mainSocket = socketManager.GetFirstSocket("Friend_Main");
        Vector3 mainPoint = mainSocket.position;
        // Uses the inspector-set FriendType field, so the main friend can differ between lobby
        // setups.
        var mainFriend = FriendManager.Instance.GetFriend(this.FriendType);
        mainFriend.TurnOnFriendPawn(mainPoint, mainSocket.rotation, false, false);
        mainFriend.TurnOnCampNear(mainPoint, false, false);
        mainFriend.TurnOnFriendPanel();

        Transform musicSocket = socketManager.GetFirstSocket("Friend_Music");
        Vector3 musicPoint = musicSocket.position;
        var musicFriend = FriendManager.Instance.GetFriend(global::FriendType.MusicMen);
        musicFriend.TurnOnFriendPawn(musicPoint, musicSocket.rotation, false, false);
        musicFriend.TurnOnFriendPanel();

        // The first scarecrow skips its birth so that it is already standing when the lobby opens.
        this.CreateScarecrow(true);
        
        // DelayInit runs 0.5 seconds later, measured on the General time scale.
        WbtDOTween.DelayedCall(WbtTree.ScaleType.General, 0.5f, DelayInit);
    }

    private void DelayInit()
    {
        StageSocketManager socketManager = this.GetComponent<StageSocketManager>();
        Transform refreshSocket = socketManager.GetFirstSocket("Friend_Progress");
        Vector3 refreshPoint = refreshSocket.position;
        var refreshFriend = FriendManager.Instance.GetFriend(global::FriendType.ProgressMan);
        refreshFriend.TurnOnFriendPawn(refreshPoint, refreshSocket.rotation, false, false);
        refreshFriend.TurnOnCampNear(refreshPoint, false, false);
        refreshFriend.TurnOnFriendPanel();
        // The progress camp is set to follow its socket rather than stay at the captured point.
        refreshFriend.FriendCampNear.SetFollow(refreshSocket);
        
        Transform gateSocket = socketManager.GetFirstSocket("Friend_Gate");
        Vector3 gatePoint = gateSocket.position;
        var gateFriend = FriendManager.Instance.GetFriend(global::FriendType.Gate);
        gateFriend.TurnOnFriendPawn(gatePoint, gateSocket.rotation, false, false);
        gateFriend.TurnOnFriendPanel();
    }

    public void OnHlbHaveControl() { }

    public void AfterCombatEvent() { }

    private void OnScarecrowDead(HitHurtEventData data)
    {
        // Either death path starts a respawn.
        StartCoroutine(CreateScarecrow_Co());
    }

    private System.Collections.IEnumerator CreateScarecrow_Co()
    {
        yield return WbtTree.WaitForSeconds(2f, WbtTree.ScaleType.General);
        
        this.CreateScarecrow();
    }

    /// <summary>
    /// skipBorn defaults to false, so respawned scarecrows go through their birth.
    /// </summary>
    private void CreateScarecrow(bool skipBorn = false)
    {
        Transform cosplaySocket = this.GetComponent<StageSocketManager>().GetFirstSocket("Friend_Scarecrow");
        this._scarecrow = EnemyManager.Instance.CreateEnemy(EnemyManager.WhoCreateTypeEnum.Other, ScarecrowData, cosplaySocket.position, cosplaySocket.rotation, false);
        if (skipBorn)
        {
            this._scarecrow.SetSkipBorn();
        }

        var nanShou = _scarecrow.GetComponent<ActorComponentNanShou>();
        nanShou.SetLock(1);
        
        // The handlers are attached to each new scarecrow's own hp component, so every scarecrow
        // triggers the next one when it dies.
        var hp = _scarecrow.GetComponent<ActorComponentHp>();
        hp.OnGotDamageDead += this.OnScarecrowDead;
        hp.OnRunOffHpDead += this.OnScarecrowDead;
    }
}
