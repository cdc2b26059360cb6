/*
 * Returns the template for pet skill 30211039. When the pet has the skill at level 1 or more, it
 * also sets MinDam on the buff template with the same ID from the level's CSV row and registers
 * that buff with the pet through RegistSendBuff.
 */
using CommonAI.Zone;
using CommonAI.Zone.Instance;
using CommonAI.Zone.Instance.Formula;
using System.Collections.Generic;

namespace HerosCommon.Plugins.Skills
{
    [SkillType("【发条傀儡】加buff，增加免伤12，持续7秒,冷却12秒", "坐骑技能")]
    public class Skill_PET_FTKL_30211039 : PetSkill
    {
        public const int CT_PET_SKILL_ID_ = 30211039;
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
                // Level 1 reads key 0. A row [12] sets MinDam to 12.
                if (t.skillEffect.TryGetValue(psd.PetSkillLevel - 1, out effectDatas))
                {
                    if (effectDatas.Count == 1)
                    {
                        HerosBuffProperties hbp = bt.Properties as HerosBuffProperties;
                        hbp.MinDam = effectDatas[0];
                        // Registration happens only inside this branch. A missing key or a row of
                        // another length leaves the buff both unchanged and unregistered.
                        pet.RegistSendBuff(bt);
                    }
                }

            }
            return st;
        }

    }
}
