/*
 * Returns the template for pet skill 30211043. When the pet has the skill at level 1 or more, it
 * also sets NormalDefense on the same-ID buff template from the level's CSV row and registers that
 * buff with the pet.
 */
using CommonAI.Zone;
using CommonAI.Zone.Instance;
using CommonAI.Zone.Instance.Formula;
using System.Collections.Generic;

namespace HerosCommon.Plugins.Skills
{
    [SkillType("【紫苑飞龙】加buff，增加防御15，持续7秒,冷却12秒", "坐骑技能")]
    public class Skill_PET_ZYFL_30211043 : PetSkill
    {
        public const int CT_PET_SKILL_ID_ = 30211043;
        public override int SkillCatgory { get { return CT_PET_SKILL_ID_; } }

        public override CommonAI.Zone.SkillTemplate Init(HerosUnitData.PetInfo pet_info, VirtualUnit master, VirtualUnit pet)
        {
            PetSkillData psd = pet_info.GetSkill(CT_PET_SKILL_ID_);
            CommonAI.Zone.SkillTemplate st = HerosBattleSkill.GetSkillTemplate(CT_PET_SKILL_ID_);
            CommonAI.Zone.BuffTemplate bt = HerosBattleSkill.GetBuffTemplate(CT_PET_SKILL_ID_);
            if (psd != null && psd.PetSkillLevel > 0 && st != null)
            {
                CsvInit.SkillItem t = HerosFormula.csv.GetSkill(CT_PET_SKILL_ID_);
                List<int> effectDatas = null;
                // The key is the level minus one. For example, level 1 with row [15] sets
                // NormalDefense to 15.
                if (t.skillEffect.TryGetValue(psd.PetSkillLevel - 1, out effectDatas))
                {
                    if (effectDatas.Count == 1)
                    {
                        HerosBuffProperties hbp = bt.Properties as HerosBuffProperties;
                        hbp.NormalDefense = effectDatas[0];
                        // The buff is registered only in this branch, so a missing or multi-value
                        // row leaves it unregistered.
                        pet.RegistSendBuff(bt);
                    }
                }

            }
            return st;
        }


    }
}
