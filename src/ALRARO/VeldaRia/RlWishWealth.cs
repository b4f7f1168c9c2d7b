/*
 * Sets the coin balance to the currency's initial amount plus the pulled value. This replaces the
 * current balance rather than adding to it.
 */
using UnityEngine;

namespace ALRARO.VeldaRia
{
    public class RlWishWealth : MonoBehaviour
    {
        public FlowInput2<int> ValueFrom;

        public void Execute()
        {
            HuangBiSystem.Instance.Coin = DataStoreMoney.GetMoneyById(StaticDataPkMoney.HuangBi).InitialAmount + ValueFrom.Pull();
        }
    }
}
