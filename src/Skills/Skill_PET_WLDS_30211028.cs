/*
 * Returns the template for pet skill 30211028. When the pet's level row holds one value, it writes
 * that value as AttackRatioPrecent on the attack fired by the buff's hit key frame, then registers
 * the buff with the pet.
 */
using CommonAI.Zone;
using CommonAI.Zone.Instance;
using CommonAI.Zone.Instance.Formula;
using System.Collections.Generic;

namespace HerosCommon.Plugins.Skills
{
    [SkillType("【亡魂毒狮】释放一个毒雾，在毒雾区域中每秒减少攻击的1%附加100点伤害，毒雾持续7秒，冷却13秒", "坐骑技能")]
    public class Skill_PET_WLDS_30211028 : PetSkill
    {
        const int CT_PET_SKILL_ID_ = 30211028;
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
                // Level 1 reads key 0. A row [1] sets the key-frame attack's ratio to 1.
                if (t.skillEffect.TryGetValue(psd.PetSkillLevel - 1, out effectDatas))
                {
                    if (effectDatas.Count == 1)
                    {
                        HerosAttackProperties hap = bt.HitKeyFrame.Attack.Properties as HerosAttackProperties;
                        hap.AttackRatioPrecent = effectDatas[0];
                        // Only a usable row leads to registration; otherwise the buff stays
                        // unregistered.
                        pet.RegistSendBuff(bt);
                    }
                }

            }
            return st;
        }


    }
}
