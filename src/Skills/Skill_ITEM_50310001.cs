/*
 * When skill 50310001 is tested for launch, there is a fixed 30 percent chance to put buff
 * 50310001 on the unit launching it. Init only needs the skill entry to exist and does not check
 * its level. It registers the buff for sending and a launch-test hook, then returns no skill
 * template.
 */
using CommonLang;

using CommonAI.Zone.Instance;
using CommonAI.Zone.Instance.Formula;

namespace HerosCommon.Plugins.Skills
{
    [SkillType("50310001", "套装技能")]
    public class Skill_ITEM_50310001 : UnitSkill
    {
        public const int CT_ITEM_SKILL_ID_ = 50310001;
        /// <summary>
        /// This is a fixed chance in percent. The hook divides it by 100 as a float, so 30 becomes
        /// 0.3.
        /// </summary>
        public const int PCT_ITEM_SKILL_ID_ = 30;
        public override int SkillCatgory
        {
            get { return CT_ITEM_SKILL_ID_; }
        }
        public override CommonAI.Zone.SkillTemplate Init(HerosUnitSkillInfo info, VirtualUnit unit)
        {
            GameSkill gs = info.GetSkillCatgory(CT_ITEM_SKILL_ID_);
            if (gs!=null)
            {
                CommonAI.Zone.BuffTemplate buff = HerosBattleSkill.GetBuffTemplate(CT_ITEM_SKILL_ID_);
                unit.RegistSendBuff(buff);
                unit.RegistTestLaunchSkill(new ITestLaunchSkill((_unit, _skill, sk) =>
                {
                    if (sk.SkillID == CT_ITEM_SKILL_ID_)
                    {
                        if (CUtils.RandomPercent(_unit.mUnit.RandomN, (float)PCT_ITEM_SKILL_ID_ / 100))
                        {
                            _unit.mUnit.AddBuff(CT_ITEM_SKILL_ID_);
                        }
                    }
                    return true;
                }), gs);
            }
            return null;
        }
    }
}
