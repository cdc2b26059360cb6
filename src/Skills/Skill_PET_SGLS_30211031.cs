/*
 * Returns the template for pet skill 30211031. When the pet has the skill at level 1 or higher, it
 * also sets Ductility on the buff template with the same ID from the level's CSV row and registers
 * the buff with the pet.
 */
using CommonAI.Zone;
using CommonAI.Zone.Instance;
using CommonAI.Zone.Instance.Formula;
using System.Collections.Generic;

namespace HerosCommon.Plugins.Skills
{
    [SkillType("【圣光灵狮】加buff，增加抗暴12，持续5秒，冷却12秒", "坐骑技能")]
    public class Skill_PET_SGLS_30211031 : PetSkill
    {
        public const int CT_PET_SKILL_ID_ = 30211031;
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
                // The level is 1-based and the key is 0-based, so level 3 reads key 2. A row [12]
                // sets Ductility to 12.
                if (t.skillEffect.TryGetValue(psd.PetSkillLevel - 1, out effectDatas))
                {
                    if (effectDatas.Count == 1)
                    {
                        HerosBuffProperties hbp = bt.Properties as HerosBuffProperties;
                        hbp.Ductility = effectDatas[0];
                        // The buff is registered only inside this branch. Without a one-value row
                        // for the level it is neither modified nor registered.
                        pet.RegistSendBuff( bt);
                    }
                }

            }
            return st;
        }

    }
}
