/*
 * Returns the template for pet skill 30211035. If the pet has the skill at level 1 or above, it
 * sets NormalDefense on the buff template with the same ID from the level's CSV row and registers
 * the buff with the pet.
 */
using CommonAI.Zone;
using CommonAI.Zone.Instance;
using CommonAI.Zone.Instance.Formula;
using System.Collections.Generic;

namespace HerosCommon.Plugins.Skills
{
    [SkillType("【蒸汽魔偶】加buff，增加防御15，持续7秒,冷却12秒", "坐骑技能")]
    public class Skill_PET_ZQMO_30211035 : PetSkill
    {
        public const int CT_PET_SKILL_ID_ = 30211035;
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
                // Level 1 reads key 0. A row [15] sets NormalDefense to 15.
                if (t.skillEffect.TryGetValue(psd.PetSkillLevel - 1, out effectDatas))
                {
                    if (effectDatas.Count == 1)
                    {
                        HerosBuffProperties hbp = bt.Properties as HerosBuffProperties;
                        hbp.NormalDefense = effectDatas[0];
                        // Registration only happens here. A missing row or one with several values
                        // leaves the buff unregistered.
                        pet.RegistSendBuff(bt);
                    }
                }

            }
            return st;
        }

    }
}
