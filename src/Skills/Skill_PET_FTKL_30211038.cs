/*
 * Returns the skill template for pet skill 30211038, overriding its damage percentage with the CSV
 * value for the pet's skill level. The template passes through unchanged if the pet lacks the
 * skill, sits at level 0, or has no usable row.
 */
using CommonAI.Zone;
using CommonAI.Zone.Instance;
using CommonAI.Zone.Instance.Formula;
using System.Collections.Generic;

namespace HerosCommon.Plugins.Skills
{
    [SkillType("【发条傀儡】每秒对周围小范围敌人造成5%伤害，每次伤害有25%概率使敌人眩晕1秒，持续4秒，冷却8秒", "坐骑技能")]
    public class Skill_PET_FTKL_30211038 : PetSkill
    {
        public const int CT_PET_SKILL_ID_ = 30211038;
        public override int SkillCatgory { get { return CT_PET_SKILL_ID_; } }

        public override CommonAI.Zone.SkillTemplate Init(HerosUnitData.PetInfo pet_info, VirtualUnit master, VirtualUnit pet)
        {
            PetSkillData psd = pet_info.GetSkill(CT_PET_SKILL_ID_);
            CommonAI.Zone.SkillTemplate st = HerosBattleSkill.GetSkillTemplate(CT_PET_SKILL_ID_);
            if (psd != null && psd.PetSkillLevel > 0 && st != null)
            {
                CsvInit.SkillItem t = HerosFormula.csv.GetSkill(CT_PET_SKILL_ID_);
                List<int> effectDatas = null;
                // skillEffect is indexed from 0 while levels start at 1, so level 4 reads key 3.
                // Only a row with exactly one entry, for example [5], is written, and it gives
                // SkillRatioPrecent 5.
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
