/*
 * Adds LoseValue to a coin loss passed by reference, so a loss of 10 with LoseValue -3 becomes 7.
 */
using UnityEngine;

public class RlCoinDefense : MonoBehaviour
{
    public int LoseValue;

    public void ModifyCoinLoseValue(ref int loseCoin)
    {
        loseCoin += LoseValue;
    }
}
