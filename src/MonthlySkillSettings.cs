/*
 * Asset describing one monthly skill: its id, type, stats, activation action, icons, colour and
 * text keys.
 */
using UnityEngine;

public class MonthlySkillSettings : ScriptableObject
{
    public enum SkillType
    {
        Normal,
        Special
    }

    public enum SpecialAction
    {
        None,
        BoostHorizontal,
        BoostVertical
    }

    public enum ColorType
    {
        Green,
        Blue,
        Gold
    }

    public int id;
    public SkillType type;
    public Stat[] stats = new Stat[0];
    public SpecialAction onActivateAction;
    public tk2dSpriteData icon;
    public tk2dSpriteData inactiveIcon;
    public ColorType colorType;
    public string nameKey;
    public string descriptionKey;

    /// <summary>
    /// Both texts come from the MonthlySkill language sheet, and a missing key shows the key
    /// itself.
    /// </summary>
    public string Name { get { return Language.Get(nameKey, "MonthlySkill"); } }
    public string DescriptionFormat { get { return Language.Get(descriptionKey, "MonthlySkill"); } }
}
