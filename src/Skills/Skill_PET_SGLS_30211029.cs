/*
 * Returns the skill template for pet skill 30211029, with its damage percentage taken from the
 * pet's level row in the CSV skill table. It only does so when the pet has the skill, its level is
 * above 0 and a template was found.
 */
using CommonAI.Zone;
using CommonAI.Zone.Instance;
using CommonAI.Zone.Instance.Formula;
using System.Collections.Generic;

namespace HerosCommon.Plugins.Skills
{
    [SkillType("【圣光灵狮】对前方小范围目标造成50%伤害,冷却4秒", "坐骑技能")]
    public class Skill_PET_SGLS_30211029 : PetSkill
    {
        public const int CT_PET_SKILL_ID_ = 30211029;
        public override int SkillCatgory { get { return CT_PET_SKILL_ID_; } }

        public override CommonAI.Zone.SkillTemplate Init(HerosUnitData.PetInfo pet_info, VirtualUnit master, VirtualUnit pet)
        {
            PetSkillData psd = pet_info.GetSkill(CT_PET_SKILL_ID_);
            CommonAI.Zone.SkillTemplate st = HerosBattleSkill.GetSkillTemplate(CT_PET_SKILL_ID_);
            if (psd != null && psd.PetSkillLevel > 0 && st != null)
            {
                CsvInit.SkillItem t = HerosFormula.csv.GetSkill(CT_PET_SKILL_ID_);
                List<int> effectDatas = null;
                // Level 1 reads key 0. A one-entry row such as [50] sets SkillRatioPrecent to 50,
                // and other row lengths are skipped.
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
