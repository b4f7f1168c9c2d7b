/*
 * Data source for a Paginator. GetArray reads a HeatSystem field named by ArrayFieldName through
 * reflection and returns it as floats. GetIndex uses the player's amount of MoneyData as the
 * index. SetIndex changes that amount by a delta, limited by the remaining heat.
 */
using System.Linq;
using System.Reflection;
using JetBrains.Annotations;
using UnityEngine;
using ALRARO.VeldaRia;

public class PaginatorHeat : MonoBehaviour
{
    public StaticDataMoney MoneyData;
    public string ArrayFieldName;

    [UsedImplicitly]
    public float[] GetArray()
    {
        // Type.GetField with only a name finds public fields only, so ArrayFieldName must name a
        // public field.
        FieldInfo fi = typeof(HeatSystem).GetField(ArrayFieldName);
        HeatSystem heatSystem = HeatSystem.Instance;
        object fieldValue = fi.GetValue(heatSystem);
        if (fieldValue is int[] intFa)
        {
            // Int arrays are converted element by element, so {1, 2} becomes {1f, 2f}.
            float[] floatA = intFa.Select(el => (float)el).ToArray();
            return floatA;
        }

        if (fieldValue is float[] fa)
        {
            return fa;
        }

        return null;
    }

    [UsedImplicitly]
    public int GetIndex()
    {
        return MoneySystem.Instance.GetMoneyAmount(MoneyData);
    }

    public void SetIndex(int deltaValue)
    {
        int remainHeat = HeatSystem.Instance.GetRemainHeat();
        if (deltaValue > 0)
        {
            // Only increases are checked. With 2 heat left, a delta of 3 does nothing while 2 is
            // applied; decreases always go through.
            if (remainHeat < deltaValue)
            {
                return;
            }
        }

        int originValue = MoneySystem.Instance.GetMoneyAmount(MoneyData);
        originValue += deltaValue;
        MoneySystem.Instance.SetMoneyAmount(MoneyData.Id, originValue);
    }
}
