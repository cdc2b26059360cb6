/*
 * Gives a unit with a positive level in skill 503014 a chance to put buff 503014 on targets it
 * hits with that same skill. Init registers the buff template for sending and an on-hit hook that
 * rolls the unit's level as a percent chance. The hook always returns the damage unchanged, and
 * Init returns no skill template.
 */
using CommonLang;

using CommonAI.Zone.Instance;
using CommonAI.Zone.Instance.Formula;


namespace HerosCommon.Plugins.Skills
{
    /// <summary>
    /// 洗练技能
    /// </summary>
    [SkillType("503014", "洗练技能")]
    public class Skill_ITEM_503014 : UnitSkill
    {
        public const int CT_ITEM_SKILL_ID_ = 503014;

        public override int SkillCatgory
        {
            get { return CT_ITEM_SKILL_ID_; }
        }
        public override CommonAI.Zone.SkillTemplate Init(HerosUnitSkillInfo info, VirtualUnit unit)
        {
            GameSkill gs = info.GetSkillCatgory(CT_ITEM_SKILL_ID_);
            if (gs != null&& gs.Level > 0)
            {
                CommonAI.Zone.BuffTemplate buff = HerosBattleSkill.GetBuffTemplate(CT_ITEM_SKILL_ID_);
                if (buff != null)
                {
                    unit.RegistSendBuff(buff);
                    unit.RegistOnHitOther(new IOnHitOther((damage, hitted, attacker, source, _sk, isCritical) =>
                    {                     
                        if (_sk.SkillID == CT_ITEM_SKILL_ID_)
                        {
                            // The float cast keeps the fraction, since integer division would turn
                            // any level under 100 into zero; level 25 passes 0.25 here.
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
