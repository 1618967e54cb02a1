using System;
using System.Text;
using UnityEngine;

/// <summary>
/// Lists the month's stat totals, one line a stat that the month has raised.
/// </summary>
public class AttributesUI : MonoBehaviour
{
    public tk2dTextMesh attributesText;

    public void UpdateItems()
    {
        StringBuilder text = new StringBuilder();
        foreach (Stat.Type type in Enum.GetValues(typeof(Stat.Type)))
        {
            int amount = MonoSingleton<MonthlySkillManager>.Instance.GetDictionaryAmount(type);
            if (amount != 0)
            {
                text.AppendFormat("{0} +{1}\n", type, amount);
            }
        }
        attributesText.SetText(text.ToString().TrimEnd());
    }
}
