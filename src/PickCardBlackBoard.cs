/*
 * Holds the pick shown on a card and a RandomSequence of picks.
 */
using UnityEngine;
using ALRARO;
using ALRARO.VeldaRia;

public class PickCardBlackBoard : MonoBehaviour
{
    public StaticDataPick Pick;
    public RandomSequence<StaticDataPick> Deck;
}
