/*
 * Returns the skill template for pet skill 30211045 with its damage percentage taken from the CSV
 * row for the pet's skill level. If the pet lacks the skill, is at level 0, or no template exists,
 * the template is returned as fetched.
 */
using CommonAI.Zone;
using CommonAI.Zone.Instance;
using CommonAI.Zone.Instance.Formula;
using System.Collections.Generic;

namespace HerosCommon.Plugins.Skills
{
    [SkillType("【残金飞龙】对前方小范围目标造成60%伤害,冷却4秒", "坐骑技能")]
    public class Skill_PET_CJFL_30211045 : PetSkill
    {
        public const int CT_PET_SKILL_ID_ = 30211045;
        public override int SkillCatgory { get { return CT_PET_SKILL_ID_; } }

        public override CommonAI.Zone.SkillTemplate Init(HerosUnitData.PetInfo pet_info, VirtualUnit master, VirtualUnit pet)
        {
            PetSkillData psd = pet_info.GetSkill(CT_PET_SKILL_ID_);
            CommonAI.Zone.SkillTemplate st = HerosBattleSkill.GetSkillTemplate(CT_PET_SKILL_ID_);
            if (psd != null && psd.PetSkillLevel > 0 && st != null)
            {
                CsvInit.SkillItem t = HerosFormula.csv.GetSkill(CT_PET_SKILL_ID_);
                List<int> effectDatas = null;
                // Levels start at 1 but skillEffect keys start at 0, so level 3 reads key 2. Only
                // a one-element list such as [60] is applied, and it sets SkillRatioPrecent to 60.
                if (t.skillEffect.TryGetValue(psd.PetSkillLevel - 1, out effectDatas))
                {
                    if (effectDatas.Count == 1)
                    {
                        HerosSkillProperties hsp = st.Properties as HerosSkillProperties;
                        hsp.SkillRatioPrecent = effectDatas[0];
                    }
                }

            }
            return st;
        }

    }
}
