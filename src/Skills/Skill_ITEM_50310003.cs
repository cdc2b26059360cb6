/*
 * With a fixed 30 percent chance, puts buff 50310003 on a target hit by skill 50310003, and passes
 * the attacker's unit along with it. Unlike the other two set skills, this one hooks hits instead
 * of launch tests. Init checks only that the skill entry exists, the damage passes through
 * unchanged, and no template is returned.
 */
using CommonLang;

using CommonAI.Zone.Instance;
using CommonAI.Zone.Instance.Formula;

namespace HerosCommon.Plugins.Skills
{
    [SkillType("50310003", "套装技能")]
    public class Skill_ITEM_50310003 : UnitSkill
    {
        public const int CT_ITEM_SKILL_ID_ = 50310003;
        public const int PCT_ITEM_SKILL_ID_ = 30;
        public override int SkillCatgory
        {
            get { return CT_ITEM_SKILL_ID_; }
        }
        public override CommonAI.Zone.SkillTemplate Init(HerosUnitSkillInfo info, VirtualUnit unit)
        {
            GameSkill gs = info.GetSkillCatgory(CT_ITEM_SKILL_ID_);
            if (gs != null)
            {
                CommonAI.Zone.BuffTemplate buff = HerosBattleSkill.GetBuffTemplate(CT_ITEM_SKILL_ID_);
                unit.RegistSendBuff(buff);
                unit.RegistOnHitOther(new IOnHitOther((damage, hitted, attacker, source, _sk, isCritical) =>
                {
                    if (_sk.SkillID == CT_ITEM_SKILL_ID_)
                    {
                        // Here the roll draws on the hit unit's random source rather than the
                        // attacker's, and 30 / 100 as a float gives 0.3.
                        if (CUtils.RandomPercent(hitted.mUnit.RandomN, (float)PCT_ITEM_SKILL_ID_ / 100))
                        {
                            hitted.mUnit.AddBuff(CT_ITEM_SKILL_ID_, attacker.mUnit);
                        }
                    }
                    return damage;
                }), gs);
            }
            return null;
        }
    }
}
