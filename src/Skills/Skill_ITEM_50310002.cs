/*
 * Puts buff 50310002 on the launching unit with a fixed 30 percent chance each time skill 50310002
 * is tested for launch. Init runs whenever the skill entry exists, at any level. It registers the
 * buff template and a launch-test hook, and returns null instead of a template.
 */
using CommonLang;

using CommonAI.Zone.Instance;
using CommonAI.Zone.Instance.Formula;

namespace HerosCommon.Plugins.Skills
{
    [SkillType("50310002", "套装技能")]
    public class Skill_ITEM_50310002 : UnitSkill
    {
        public const int CT_ITEM_SKILL_ID_ = 50310002;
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
                unit.RegistTestLaunchSkill(new ITestLaunchSkill((_unit, _skill, sk) =>
                {
                    if (sk.SkillID == CT_ITEM_SKILL_ID_)
                    {
                        // The roll uses the launching unit's own random source, and 30 / 100 as a
                        // float gives 0.3.
                        if (CUtils.RandomPercent(_unit.mUnit.RandomN, (float)PCT_ITEM_SKILL_ID_ / 100))
                        {
                            _unit.mUnit.AddBuff(CT_ITEM_SKILL_ID_);
                        }
                    }
                    // The hook returns true on every path, so it never blocks a launch, whatever
                    // the roll or the skill id.
                    return true;
                }), gs);
            }
            return null;
        }
    }
}
