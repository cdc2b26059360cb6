/*
 * Two concrete unit skills. Each skill's `Init` ignores both arguments and fetches one
 * `SkillTemplate` from `HerosBattleSkill` by a static ID. Each `SkillCatgory` returns a second
 * static number, which `AbstractSkill.CompareTo` uses when the `SkillType` categories tie.
 */
using CommonAI.Zone;
using CommonLang.Log;

namespace HerosCommon.Plugins.Skills
{
    [SkillType("魔射手", "必杀技")]
    public class Skill_FURY_ZJS : UnitSkill
    {
        /// <summary>
        /// The `SK_` value drives the template lookup and the `CT_` value the sort order. Both are
        /// mutable statics, so reassigning one affects every instance of the class.
        /// </summary>
        public static int SK_ZJS_必杀_ = 100000;
        public static int CT_ZJS_必杀_ = 100000;

        public override int SkillCatgory { get { return CT_ZJS_必杀_; } }

        public override SkillTemplate Init(HerosUnitSkillInfo info, VirtualUnit unit)
        {
            SkillTemplate skillTemplate = HerosBattleSkill.GetSkillTemplate(SK_ZJS_必杀_);
            return skillTemplate;
        }

    }

    [SkillType("魔射手", "必杀技")]
    public class Skill_FURY_MSS : UnitSkill
    {
        /// <summary>
        /// With `CT_MSS_必杀_` at 300000 against `CT_ZJS_必杀_` at 100000, this class sorts after
        /// `Skill_FURY_ZJS`, because both carry the same `SkillType` arguments.
        /// </summary>
        public static int SK_MSS_必杀_ = 300000;
        public static int CT_MSS_必杀_ = 300000;

        public override int SkillCatgory { get { return CT_MSS_必杀_; } }

        public override SkillTemplate Init(HerosUnitSkillInfo info, VirtualUnit unit)
        {
            SkillTemplate skillTemplate = HerosBattleSkill.GetSkillTemplate(SK_MSS_必杀_);
            return skillTemplate;
        }
    }
}
