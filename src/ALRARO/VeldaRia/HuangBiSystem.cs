/*
 * Turns coin values into pooled coin items and keeps the balance in MoneySystem under the HuangBi
 * money type. While enabled, it listens for enemy deaths and converts each enemy's drop value,
 * scaled by a multiplier, into coins. A value is first split into big and single coins. The coins
 * are then either thrown out all at once as a burst or released over time by a coroutine as a
 * fountain. LoseCoin takes coins from the balance and sprays the lost amount out of the player
 * character as a fountain.
 */
using UnityEngine;
using System.Collections;
using ALRARO.EventChannel;

namespace ALRARO.VeldaRia
{
    public class HuangBiSystem : MonoBehaviour
    {
        public static HuangBiSystem Instance { get; private set; }
        /// <summary>
        /// Has no storage of its own: every read and write goes to MoneySystem.Instance.
        /// </summary>
        public int Coin { 
            get => MoneySystem.Instance.GetMoneyAmount(StaticDataPkMoney.HuangBi);
            set => MoneySystem.Instance.SetMoneyAmount(StaticDataPkMoney.HuangBi, value);
            }

        public GameObject HuangBiOnePrefab;
        public GameObject HuangPoopPrefab;
        public GameObject HuangBiFivePrefab;
        [Header("Coin Settings")]
        public float AmountMultiplier = 1f;
        /// <summary>
        /// Reset to the inspector's AmountMultiplier on each OnEnable, so a value given to
        /// SetAmountMultiplier is lost when the component is re-enabled.
        /// </summary>
        private float _amountMultiplier;
        
        [Header("Burst Settings")] 
        public float MinBurstForce = 1f;
        public float MaxBurstForce = 5f;
        public float CountMultiplier = 1.5f;
        public float BurstUpForce = 2f;
        
        [Header("Fountain Settings")] 
        public float FountainRate = 15f;
        public float FountainSpread = 10f;
        public float FountainMaxForce = 20f;
        public float FountainMinForce = 25f;

        private void Awake()
        {
            Instance = this;
        }

        private void OnEnable()
        {
            _amountMultiplier = AmountMultiplier;
            EventChannelBus.Lib.OnEnemyDied.AddListener(OnEnemyDied);
        }
        
        private void OnDisable()
        {
            EventChannelBus.Lib.OnEnemyDied.RemoveListener(OnEnemyDied);
        }

        public void SetAmountMultiplier(float multiplier)
        {
            _amountMultiplier = multiplier;
        }

        private void OnEnemyDied(EventChannelSO eventChannelSO)
        {
            var ac = eventChannelSO.GetFirstParaValue<ActorComponentEnemy>();
            // Rounded down, e.g. DropCoin 7 × multiplier 1.5 = 10.5 gives 10 coins of value.
            int actualCoin = Mathf.FloorToInt(ac.DropCoin * _amountMultiplier);

            CreateCoins(actualCoin, ac.DropType, ac.AcBase.EffectSocket, true);
        }

        /// <summary>
        /// This position-only overload handles only Burst; any other drop type logs an error and
        /// spawns nothing.
        /// </summary>
        public void CreateCoins(int actualHuangBiValue, HuangBiDropType dropType, Vector3 position, bool createHbBig)
        {
            int oneCount, bigCount;
            if (createHbBig)
            {
                CalculateCoinCount(actualHuangBiValue, out oneCount, out bigCount);
            }
            else
            {
                oneCount = actualHuangBiValue;
                bigCount = 0;
            }
            
            if (dropType == HuangBiDropType.Burst)
            {
                CreateItemBurst(position, oneCount, bigCount);
                return;
            }
            
            Debug.LogError("wrong type : " + dropType.ToString());
        }

        /// <summary>
        /// Burst reads the transform's position once, and Fountain keeps following it. Any other
        /// drop type spawns nothing here and logs no error.
        /// </summary>
        public void CreateCoins(int actualHuangBiValue, HuangBiDropType dropType, Transform follow, bool createHbBig)
        {
            int oneCount, bigCount;
            if (createHbBig)
            {
                CalculateCoinCount(actualHuangBiValue, out oneCount, out bigCount);
            }
            else
            {
                oneCount = actualHuangBiValue;
                bigCount = 0;
            }
            
            switch (dropType)
            {
                case HuangBiDropType.Burst:
                    CreateItemBurst(follow.position, oneCount, bigCount);
                    break;
                case HuangBiDropType.Fountain:
                    StartCoroutine(CreateItemFountain(follow, oneCount, bigCount));
                    break;
            }
        }

        /// <summary>
        /// Each coin gets a uniform random direction around the full circle plus the same upward
        /// push.
        /// </summary>
        private void CreateItemBurst(Vector3 position, int oneCount, int bigCount)
        {
            for (int i = 0; i < oneCount; i++)
            {
                var burstAngle = UnityEngine.Random.Range(0f, 360f);
                // The force range grows with the log of the single-coin count. E.g. 10 coins give
                // (log10 10 + 1) × 1.5 = 3, so forces fall between 3 and 15 with the defaults.
                var minForce = MinBurstForce * (Mathf.Log10(oneCount) + 1) * CountMultiplier;
                var maxForce = MaxBurstForce * (Mathf.Log10(oneCount) + 1) * CountMultiplier;
                var burstforce = UnityEngine.Random.Range(minForce, maxForce);
                CreateCoinItem(HuangBiOnePrefab, position, burstAngle, burstforce, BurstUpForce, false);
            }

            for (int i = 0; i < bigCount; i++)
            {
                var burstAngle = UnityEngine.Random.Range(0f, 360f);
                // Big coins also scale by the single-coin count. When the split comes from
                // CalculateCoinCount, any big coins leave at least 7 single coins, so this count
                // is never zero then.
                var minForce = MinBurstForce * (Mathf.Log10(oneCount) + 1) * CountMultiplier;
                var maxForce = MaxBurstForce * (Mathf.Log10(oneCount) + 1) * CountMultiplier;
                var burstforce = UnityEngine.Random.Range(minForce, maxForce);
                CreateCoinItem(HuangBiFivePrefab, position, burstAngle, burstforce, BurstUpForce, false);
            }
        }

        /// <summary>
        /// Releases coins at FountainRate per second: 1/15 s apart with the default. Big coins come
        /// out first, then single ones. If the carrier is destroyed, the coins keep coming from its
        /// last known position.
        /// </summary>
        private IEnumerator CreateItemFountain(Transform carrier, int normalCount, int bigCount)
        {
            int remaining = normalCount + bigCount;
            int remainingNormal = normalCount;
            int remainingBig = bigCount;
            float elapsedTime = 0f;
            // Calculate interval based on Fountain Rate (items per second)
            float interval = 1f / FountainRate;
            Vector3 position = carrier.position;

            while (remaining > 0)
            {
                // Update position if carrier still exists
                if (carrier)
                {
                    position = carrier.position;
                }

                float deltaTime = WbtTree.GeneralDeltaTime;
                elapsedTime += deltaTime;

                // Spawn items based on how much time has passed
                // This handles cases where frame time is larger than interval
                while (elapsedTime >= interval && remaining > 0)
                {
                    // The difference of two uniform randoms clusters the angle around straight up
                    // (90°), within ±FountainSpread degrees.
                    float angle = 90 + (UnityEngine.Random.value - UnityEngine.Random.value) * FountainSpread;
                    float forceMul = UnityEngine.Random.Range(FountainMinForce, FountainMaxForce);
                    
                    // Determine which prefab to use
                    // Prefer big coins first, then normal coins
                    GameObject prefab = (remainingBig > 0) ? HuangBiFivePrefab : HuangBiOnePrefab;
                    CreateCoinItem(prefab, position, angle, forceMul, 0f, true);
                    
                    // Update counters
                    remaining--;
                    if (remainingBig > 0)
                    {
                        remainingBig--;
                    }
                    else if (remainingNormal > 0)
                    {
                        remainingNormal--;
                    }
                    
                    elapsedTime -= interval;
                }

                yield return null;
            }
        }

        /// <summary>
        /// Each big coin removes 3 from the value while 10 or more remains. E.g. 25 goes 22, 19,
        /// 16, 13, 10, 7, giving 6 big and 7 single coins; any value below 10 becomes only single
        /// coins.
        /// </summary>
        private static void CalculateCoinCount(int value, out int one, out int big)
        {
            big = 0;
            while (value >= 10)
            {
                value -= 3;
                big++;
            }

            one = value;
        }

        private void CreateCoinItem(GameObject prefab, Vector3 position, float burstAngle, float burstForce, float upForce, bool playSfx)
        {
            var go = AlraroPool.Spawn(prefab, position, Quaternion.identity);
            var mov = go.GetComponent<ActorComponentMovement>();
            // Rotates the right vector by the angle, scales it by the force, then adds the upward
            // push; e.g. 90° and force 20 with no push gives (0, 20, 0).
            var vel = Quaternion.Euler(0, 0, burstAngle) * Vector3.right * burstForce + Vector3.up * upForce;
            mov.SetVelocity(vel);
            if (playSfx)
            {
                // The sound is posted on this system's own GameObject, and only fountain coins
                // request it.
                HyAudio.PostEvent(AK.EVENTS.PLAY_CHESTCREATE, gameObject);
            }
        }

        public void LoseCoin(int amount)
        {
            var hlb = BattleLogic.Instance.HuangLaoBing;
            // Clamped to what the player holds: with Coin 4, a request for 10 loses and spawns
            // only 4, and a negative request loses nothing.
            int actualCoin = Mathf.Clamp(amount, 0, Coin);
            Coin -= actualCoin;
            CreateCoins(actualCoin, HuangBiDropType.Fountain, hlb.CenterSocket, true);
        }
    }
}
