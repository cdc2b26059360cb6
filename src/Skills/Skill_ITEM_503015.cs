/*
 * When the unit has skill 503015 at a positive level and its buff template exists, hits made with
 * that skill may put buff 503015 on the target. Init wires the buff for sending and adds an on-hit
 * hook whose chance is the level read as a percent. The damage passes through untouched, and null
 * is returned instead of a template.
 */
using CommonLang;

using CommonAI.Zone.Instance;
using CommonAI.Zone.Instance.Formula;


namespace HerosCommon.Plugins.Skills
{
    /// <summary>
    /// 洗练技能
    /// </summary>
    [SkillType("503015", "洗练技能")]
    public class Skill_ITEM_503015 : UnitSkill
    {
        public const int CT_ITEM_SKILL_ID_ = 503015;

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
                        if (_sk.SkillID == CT_ITEM_SKILL_ID_)
                        {
                            // Level 40 becomes 40f / 100 = 0.4 here; without the cast, levels
                            // below 100 would give zero.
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
