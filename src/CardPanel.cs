/*
 * Spawns card prefabs under CardContainer, tracks them in Cards and reports each one through
 * OnCardSpawned.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

[HideMonoScript]
public class CardPanel : MonoBehaviour
{
    public Transform CardContainer;

    public UnityEvent<GameObject> OnCardSpawned;

    public List<GameObject> Cards { get; private set; }

    public void Cleanup()
    {
        GameObjectUtil.DestroyChildren(CardContainer);
        // Cards is assigned only here, so Cleanup must run before the first SpawnCard.
        Cards = new List<GameObject>();
    }

    public GameObject SpawnCard(GameObject cardPrefab)
    {
        GameObject card = Instantiate(cardPrefab, CardContainer);
        Cards.Add(card);

        OnCardSpawned.Invoke(card);
        return card;
    }
}
