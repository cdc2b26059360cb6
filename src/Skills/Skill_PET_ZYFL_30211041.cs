/*
 * Returns the skill template for pet skill 30211041 with its damage percentage drawn from the CSV
 * row matching the pet's skill level. When the pet lacks the skill, is at level 0, or there is no
 * template, the template is left as fetched.
 */
using CommonAI.Zone;
using CommonAI.Zone.Instance;
using CommonAI.Zone.Instance.Formula;
using System.Collections.Generic;

namespace HerosCommon.Plugins.Skills
{
    [SkillType("【紫苑飞龙】对前方小范围目标造成60%伤害,冷却4秒", "坐骑技能")]
    public class Skill_PET_ZYFL_30211041 : PetSkill
    {
        public const int CT_PET_SKILL_ID_ = 30211041;
        public override int SkillCatgory { get { return CT_PET_SKILL_ID_; } }

        public override CommonAI.Zone.SkillTemplate Init(HerosUnitData.PetInfo pet_info, VirtualUnit master, VirtualUnit pet)
        {
            PetSkillData psd = pet_info.GetSkill(CT_PET_SKILL_ID_);
            CommonAI.Zone.SkillTemplate st = HerosBattleSkill.GetSkillTemplate(CT_PET_SKILL_ID_);
            if (psd != null && psd.PetSkillLevel > 0 && st != null)
            {
                CsvInit.SkillItem t = HerosFormula.csv.GetSkill(CT_PET_SKILL_ID_);
                List<int> effectDatas = null;
                // Keys are 0-based and levels 1-based, so level 1 reads key 0. A row [60] sets
                // SkillRatioPrecent to 60; rows of other lengths are ignored.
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
