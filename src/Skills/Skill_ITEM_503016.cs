/*
 * For a unit holding skill 503016 at a positive level, each hit landed with that skill rolls a
 * level-percent chance to apply buff 503016 to the target. This only happens if the buff template
 * is found. Init registers that template for sending and installs the hook, and it returns no
 * skill template.
 */
using CommonLang;

using CommonAI.Zone.Instance;
using CommonAI.Zone.Instance.Formula;


namespace HerosCommon.Plugins.Skills
{
    /// <summary>
    /// 洗练技能
    /// </summary>
    [SkillType("503016", "洗练技能")]
    public class Skill_ITEM_503016 : UnitSkill
    {
        public const int CT_ITEM_SKILL_ID_ = 503016;

        public override int SkillCatgory
        {
            get { return CT_ITEM_SKILL_ID_; }
        }
        public override CommonAI.Zone.SkillTemplate Init(HerosUnitSkillInfo info, VirtualUnit unit)
        {
            GameSkill gs = info.GetSkillCatgory(CT_ITEM_SKILL_ID_);
            if (gs != null && gs.Level > 0)
            {
                CommonAI.Zone.BuffTemplate buff = HerosBattleSkill.GetBuffTemplate(CT_ITEM_SKILL_ID_);
                if (buff != null)
                {
                    unit.RegistSendBuff(buff);
                    unit.RegistOnHitOther(new IOnHitOther((damage, hitted, attacker, source, _sk, isCritical) =>
                    {
                        // Hits from other skills skip the roll and only pass their damage back.
                        if (_sk.SkillID == CT_ITEM_SKILL_ID_)
                        {
                            // A level of 10 becomes a chance of 0.1, because the float cast stops
                            // integer division from rounding it to zero.
                            if (CUtils.RandomPercent(hitted.mUnit.RandomN, (float)gs.Level / 100))
                            {
                                hitted.mUnit.AddBuff(CT_ITEM_SKILL_ID_, attacker.mUnit);
                            }
                        }
                        return damage;
                    }), gs);
                }
            }
            return null;
        }
    }
}
