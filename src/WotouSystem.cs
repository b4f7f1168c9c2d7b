/*
 * Owns the saved Wotou mode flag and keeps the Uni_Wotou perk in step with it, acquiring the perk
 * when the mode is on and removing it when the mode is off. The flag is loaded through ApplyData,
 * and InitProgress reapplies it so the perk matches the loaded value.
 */
using UnityEngine;
using ALRARO.VeldaRia;
using ALRARO;

public class WotouSystem : MonoBehaviour, ISaver<HySaveDataV1>
{
    public static WotouSystem Instance { get; private set; }

    bool _wotouMode;
    StaticDataPerk _wotouPerk;

    void Awake()
    {
        Instance = this;
        HySaveSystem.Instance.RegisterSaver(this, 0);

        _wotouPerk = DataStorePerk.GetPerk(StaticDataPkPerk.Uni_Wotou);
    }

    public void ApplyData(HySaveDataV1 data)
    {
        _wotouMode = data.WotouMode;
    }

    public void RecordData(ref HySaveDataV1 data)
    {
        data.WotouMode = _wotouMode;
    }

    public bool InitProgress()
    {
        SetWotouMode(_wotouMode);
        return true;
    }

    public bool GetWotouMode()
    {
        return _wotouMode;
    }

    public void SetWotouMode(bool value)
    {
        _wotouMode = value;

        if (value)
        {
            // The HasPerk checks keep repeated calls from acquiring or removing the perk twice.
            if (!PerkSystem.Instance.HasPerk(_wotouPerk))
            {
                PerkSystem.Instance.AcquirePerk(_wotouPerk);
            }
        }
        else
        {
            if (PerkSystem.Instance.HasPerk(_wotouPerk))
            {
                PerkSystem.Instance.RemovePerk(_wotouPerk);
            }
        }
    }
}
