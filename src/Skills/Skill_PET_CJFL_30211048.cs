/*
 * Sets SkillRatioPrecent on the 30211048 skill template from the pet's skill level, then returns
 * that template. No buff or hook is involved. The ratio is written only when the pet has the skill
 * at a positive level, the template exists, and the CSV row for that level holds exactly one
 * value.
 */
using System.Collections.Generic;

using CommonLang;

using CommonAI.Zone.Instance;


namespace HerosCommon.Plugins.Skills
{
    [SkillType("【残金飞龙】对周围目标造成150%伤害，冷却10秒", "坐骑技能")]
    public class Skill_PET_CJFL_30211048 : PetSkill
    {
        private const int CT_PET_SKILL_ID_ = 30211048;

        public override int SkillCatgory
        {
            get { return CT_PET_SKILL_ID_; }
        }
        public override CommonAI.Zone.SkillTemplate Init(HerosUnitData.PetInfo pet_info, VirtualUnit master, VirtualUnit pet)
        {
            PetSkillData _sk = pet_info.GetSkill(CT_PET_SKILL_ID_);
            CommonAI.Zone.SkillTemplate skill = HerosBattleSkill.GetSkillTemplate(CT_PET_SKILL_ID_);
            if (_sk != null && _sk.PetSkillLevel > 0 && skill != null)
            {
                CsvInit.SkillItem item = HerosFormula.csv.GetSkill(CT_PET_SKILL_ID_);
                List<int> datas = null;
                // Level 2 reads key 1 from skillEffect. If there is no row for that key, the
                // template comes back with its ratio unchanged.
                if (item.skillEffect.TryGetValue(_sk.PetSkillLevel-1, out datas))
                {
                    if (datas.Count == 1)
                    {
                        HerosSkillProperties p = skill.Properties as HerosSkillProperties;
                        p.SkillRatioPrecent = datas[0];
                    }
                }
            }
            return skill;
        }
    }
}
