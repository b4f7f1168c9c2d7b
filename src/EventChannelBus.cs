/*
 * Keeps one process-wide set of named event channels that code reaches through the static Lib,
 * plus a MonoBehaviour whose EventChannelLib and Instance let scene objects reach the same set.
 * The set is a nested Channels object built on the first read of Lib, whether or not any bus
 * component exists. Building it makes every channel at once. Each channel is a new in-memory
 * ScriptableObject, named after its field and initialised inside Create. Instance is separate from
 * the channels and only records a bus that has woken.
 */
using UnityEngine;

/// <summary>
/// Owns the game's event channels. The channels are made and initialised on first use, so they are
/// ready before any caller's Awake or OnEnable reaches them.
/// </summary>
public class EventChannelBus : MonoBehaviour
{
    /// <summary>
    /// Backing field of Lib and the only holder of the channel set. It is shared by every bus
    /// component and assigned only by Lib, so after the first read the same channel objects serve
    /// every later caller.
    /// </summary>
    private static Channels _lib;

    /// <summary>
    /// Set only in Awake. It is null until a bus wakes, and with several buses it holds the one
    /// that woke last.
    /// </summary>
    public static EventChannelBus Instance { get; private set; }

    /// <summary>
    /// The first read constructs Channels, which runs Unity's ScriptableObject.CreateInstance for
    /// every channel, so that read belongs on the main thread; later reads return the same object.
    /// </summary>
    public static Channels Lib => _lib ??= new Channels();

    /// <summary>
    /// Instance-side route to the same static set, so every bus component returns the identical
    /// Channels object.
    /// </summary>
    public Channels EventChannelLib => Lib;

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// A plain class, not a Unity object, so it can be built with new from a static context. Its
    /// readonly fields are initialised in declaration order when it is constructed, 71 channels in
    /// all, and none is reassigned afterwards.
    /// </summary>
    public class Channels
    {
        /// <summary>
        /// nameof passes the field's own identifier, so this channel is named
        /// "ForceRefreshDrugCard", and renaming a field renames its channel with it.
        /// </summary>
        public readonly EventChannelSO ForceRefreshDrugCard = Create(nameof(ForceRefreshDrugCard));
        public readonly EventChannelSO OnAcquireFood = Create(nameof(OnAcquireFood));
        public readonly EventChannelSO OnAcquirePerk = Create(nameof(OnAcquirePerk));
        public readonly EventChannelSO OnBossBye = Create(nameof(OnBossBye));
        public readonly EventChannelSO OnBossHello = Create(nameof(OnBossHello));
        public readonly EventChannelSO OnCombatStart = Create(nameof(OnCombatStart));
        public readonly EventChannelSO OnComboOver = Create(nameof(OnComboOver));
        public readonly EventChannelSO OnCreateLogicCreateEnemy = Create(nameof(OnCreateLogicCreateEnemy));
        public readonly EventChannelSO OnEnemyDied = Create(nameof(OnEnemyDied));
        public readonly EventChannelSO OnEnemyGotDamage = Create(nameof(OnEnemyGotDamage));
        public readonly EventChannelSO OnEnemyGotDamageBefore = Create(nameof(OnEnemyGotDamageBefore));
        public readonly EventChannelSO OnEnemyGotHurt = Create(nameof(OnEnemyGotHurt));
        public readonly EventChannelSO OnEnemyRunOff = Create(nameof(OnEnemyRunOff));
        public readonly EventChannelSO OnEnemySpawn = Create(nameof(OnEnemySpawn));
        public readonly EventChannelSO OnExchangeItem = Create(nameof(OnExchangeItem));
        public readonly EventChannelSO OnGameObjectSpawn = Create(nameof(OnGameObjectSpawn));
        public readonly EventChannelSO OnGateClose = Create(nameof(OnGateClose));
        public readonly EventChannelSO OnGateOpen = Create(nameof(OnGateOpen));
        public readonly EventChannelSO OnHeatEnded = Create(nameof(OnHeatEnded));
        public readonly EventChannelSO OnHlbAirRecoveryFromStun = Create(nameof(OnHlbAirRecoveryFromStun));
        public readonly EventChannelSO OnHlbBeg = Create(nameof(OnHlbBeg));
        public readonly EventChannelSO OnHlbBuy = Create(nameof(OnHlbBuy));
        public readonly EventChannelSO OnHlbDied = Create(nameof(OnHlbDied));
        public readonly EventChannelSO OnHlbDownEnter = Create(nameof(OnHlbDownEnter));
        public readonly EventChannelSO OnHlbDownExit = Create(nameof(OnHlbDownExit));
        public readonly EventChannelSO OnHlbGotBing = Create(nameof(OnHlbGotBing));
        public readonly EventChannelSO OnHlbGotGround = Create(nameof(OnHlbGotGround));
        public readonly EventChannelSO OnHlbGotHurt = Create(nameof(OnHlbGotHurt));
        public readonly EventChannelSO OnHlbGotPick = Create(nameof(OnHlbGotPick));
        public readonly EventChannelSO OnHlbGpChanged = Create(nameof(OnHlbGpChanged));
        public readonly EventChannelSO OnHlbHatStay = Create(nameof(OnHlbHatStay));
        public readonly EventChannelSO OnHlbHeal = Create(nameof(OnHlbHeal));
        public readonly EventChannelSO OnHlbHpChanged = Create(nameof(OnHlbHpChanged));
        public readonly EventChannelSO OnHlbJumpBase = Create(nameof(OnHlbJumpBase));
        public readonly EventChannelSO OnHlbJumpDouble = Create(nameof(OnHlbJumpDouble));
        public readonly EventChannelSO OnHlbJumpHigh = Create(nameof(OnHlbJumpHigh));
        public readonly EventChannelSO OnHlbLantern = Create(nameof(OnHlbLantern));
        public readonly EventChannelSO OnHlbMoveDown = Create(nameof(OnHlbMoveDown));
        public readonly EventChannelSO OnHlbMoveHorizontal = Create(nameof(OnHlbMoveHorizontal));
        public readonly EventChannelSO OnHlbPortalScare = Create(nameof(OnHlbPortalScare));
        public readonly EventChannelSO OnHlbRunOff = Create(nameof(OnHlbRunOff));
        public readonly EventChannelSO OnHlbSetupSkill = Create(nameof(OnHlbSetupSkill));
        public readonly EventChannelSO OnHlbSkillAxePrimary = Create(nameof(OnHlbSkillAxePrimary));
        public readonly EventChannelSO OnHlbSkillAxeSecondary = Create(nameof(OnHlbSkillAxeSecondary));
        public readonly EventChannelSO OnHlbSkillBowCritical = Create(nameof(OnHlbSkillBowCritical));
        public readonly EventChannelSO OnHlbSkillBowPrimary = Create(nameof(OnHlbSkillBowPrimary));
        public readonly EventChannelSO OnHlbSkillCan = Create(nameof(OnHlbSkillCan));
        public readonly EventChannelSO OnHlbSkillExecute = Create(nameof(OnHlbSkillExecute));
        public readonly EventChannelSO OnHlbSkillHatBackHead = Create(nameof(OnHlbSkillHatBackHead));
        public readonly EventChannelSO OnHlbSkillHatDashFinish = Create(nameof(OnHlbSkillHatDashFinish));
        public readonly EventChannelSO OnHlbSkillHatDashStart = Create(nameof(OnHlbSkillHatDashStart));
        public readonly EventChannelSO OnHlbSkillHatThrow = Create(nameof(OnHlbSkillHatThrow));
        public readonly EventChannelSO OnHlbSkillQiangPrimary = Create(nameof(OnHlbSkillQiangPrimary));
        public readonly EventChannelSO OnHlbSkillQiangSecondary = Create(nameof(OnHlbSkillQiangSecondary));
        public readonly EventChannelSO OnHlbSkillQinPrimary = Create(nameof(OnHlbSkillQinPrimary));
        public readonly EventChannelSO OnHlbSkillQinSecondary = Create(nameof(OnHlbSkillQinSecondary));
        public readonly EventChannelSO OnHlbSkillSecondary = Create(nameof(OnHlbSkillSecondary));
        public readonly EventChannelSO OnHlbStomp = Create(nameof(OnHlbStomp));
        public readonly EventChannelSO OnHlbTargetRecoveryHpLost = Create(nameof(OnHlbTargetRecoveryHpLost));
        public readonly EventChannelSO OnHlbWeaponChanged = Create(nameof(OnHlbWeaponChanged));
        public readonly EventChannelSO OnIntermissionStart = Create(nameof(OnIntermissionStart));
        public readonly EventChannelSO OnMountain2Lightning = Create(nameof(OnMountain2Lightning));
        public readonly EventChannelSO OnPause = Create(nameof(OnPause));
        public readonly EventChannelSO OnPickGotGroundWarning = Create(nameof(OnPickGotGroundWarning));
        public readonly EventChannelSO OnProgressLevelUp = Create(nameof(OnProgressLevelUp));
        public readonly EventChannelSO OnStageCreated = Create(nameof(OnStageCreated));
        public readonly EventChannelSO OnStageDestroy = Create(nameof(OnStageDestroy));
        public readonly EventChannelSO OnStageSekiroStart = Create(nameof(OnStageSekiroStart));
        public readonly EventChannelSO OnTitleToLobby = Create(nameof(OnTitleToLobby));
        public readonly EventChannelSO OnTutorialFinishAll = Create(nameof(OnTutorialFinishAll));
        public readonly EventChannelSO OnTutorialFinishStep = Create(nameof(OnTutorialFinishStep));

        /// <summary>
        /// Static because a field initialiser may not call an instance method of the object being
        /// built.
        /// </summary>
        private static EventChannelSO Create(string name)
        {
            // Made in memory rather than loaded, so this channel is a different object from any
            // EventChannelSO asset saved in the project.
            var channel = ScriptableObject.CreateInstance<EventChannelSO>();
            // The name is set before Init, so Init already sees it.
            channel.name = name;
            // Init runs before Create returns, so no field ever holds a channel that has not been
            // initialised.
            channel.Init();
            return channel;
        }
    }
}
