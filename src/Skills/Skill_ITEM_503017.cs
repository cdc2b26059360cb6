/*
 * Heals the owning unit when it lands skill 503017 through either of two normal attacks. Init
 * registers the on-hit hook only when the level is positive, and it sends no buff. The damage
 * returns unchanged, and no skill template is returned.
 */
using CommonLang;

using CommonAI.Zone.Instance;
using CommonAI.Zone.Instance.Formula;


namespace HerosCommon.Plugins.Skills
{
    /// <summary>
    /// 洗练技能
    /// </summary>
    [SkillType("503017", "洗练技能")]
    public class Skill_ITEM_503017 : UnitSkill
    {
        public const int CT_ITEM_SKILL_ID_ = 503017;

        public override int SkillCatgory
        {
            get { return CT_ITEM_SKILL_ID_; }
        }
        public override CommonAI.Zone.SkillTemplate Init(HerosUnitSkillInfo info, VirtualUnit unit)
        {
            GameSkill gs = info.GetSkillCatgory(CT_ITEM_SKILL_ID_);
            if (gs != null && gs.Level > 0)
            {
                unit.RegistOnHitOther(new IOnHitOther((damage, hitted, attacker, source, _sk, isCritical) =>
                {
                    if (_sk.SkillID == CT_ITEM_SKILL_ID_)
                    {
                        if(source.FromSkill != null && (source.FromSkill.ID == Skill_ZJS_NormalAttack.SK_ZJS_普攻_ || source.FromSkill.ID == Skill_MSS_NormalAttack.SK_MSS_普攻_ ))
                        {
                            // The heal is the level itself, not a percent, so level 30 adds 30 HP.
                            // It goes to the unit captured from Init, not to the one that was hit.
                            unit.mUnit.AddHP(gs.Level);
                        }
                    }
                    return damage;
                }), gs);
            }
            return null;
        }
    }
}
