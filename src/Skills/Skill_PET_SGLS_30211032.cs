/*
 * Returns the template for pet skill 30211032. When the pet has the skill at level 1 or more, it
 * writes the level's CSV value into AddHP_Attack on the same-ID buff template and registers that
 * buff with the pet.
 */
using CommonAI.Zone;
using CommonAI.Zone.Instance;
using CommonAI.Zone.Instance.Formula;
using System.Collections.Generic;

namespace HerosCommon.Plugins.Skills
{
    [SkillType("【圣光灵狮】给主人增加buff，buff持续期间每次攻击恢复30点血，buff持续5秒，冷却12秒", "坐骑技能")]
    public class Skill_PET_SGLS_30211032 : PetSkill
    {
        const int CT_PET_SKILL_ID_ = 30211032;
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
                // Level minus one is the key, so level 1 reads key 0. A row [30] sets AddHP_Attack
                // to 30.
                if (t.skillEffect.TryGetValue(psd.PetSkillLevel - 1, out effectDatas))
                {
                    if (effectDatas.Count == 1)
                    {
                        HerosBuffProperties hbp = bt.Properties as HerosBuffProperties;
                        hbp.AddHP_Attack = effectDatas[0];
                        // Registration depends on the one-value row existing. If the row is
                        // missing or has another length, the buff stays unregistered.
                        pet.RegistSendBuff(bt);
                    }
                }

            }
            return st;
        }


    }
}
