/*
 * Returns the template for pet skill 30211034. At level 1 or more, with a one-value CSV row, it
 * derives a flat amount from that percentage and the pet's NormalAttack. That amount becomes both
 * the buff's DamageShield and the skill's SkillAttack, and the buff and spell with the same ID are
 * registered with the pet.
 */
using CommonAI.Zone;
using CommonAI.Zone.Instance;
using CommonAI.Zone.Instance.Formula;
using System.Collections.Generic;

namespace HerosCommon.Plugins.Skills
{
    [SkillType("【蒸汽魔偶】给主人释放一个护盾，最高可吸收攻击90%的伤害，持续4秒，护盾消失时对周围造成等同伤害吸收值的伤害，冷却9秒", "坐骑技能")]
    public class Skill_PET_ZQMO_30211034 : PetSkill
    {
        public const int CT_PET_SKILL_ID_ = 30211034;
        public override int SkillCatgory { get { return CT_PET_SKILL_ID_; } }

        public override CommonAI.Zone.SkillTemplate Init(HerosUnitData.PetInfo pet_info, VirtualUnit master, VirtualUnit pet)
        {
            PetSkillData psd = pet_info.GetSkill(CT_PET_SKILL_ID_);
            CommonAI.Zone.SkillTemplate st = HerosBattleSkill.GetSkillTemplate(CT_PET_SKILL_ID_);
            CommonAI.Zone.BuffTemplate bt = HerosBattleSkill.GetBuffTemplate(CT_PET_SKILL_ID_);
            CommonAI.Zone.SpellTemplate sp = HerosBattleSkill.GetSpellTemplate(CT_PET_SKILL_ID_);
            if (psd != null && psd.PetSkillLevel > 0 && st != null)
            {
                CsvInit.SkillItem t = HerosFormula.csv.GetSkill(CT_PET_SKILL_ID_);
                List<int> effectDatas = null;
                if (t.skillEffect.TryGetValue(psd.PetSkillLevel - 1, out effectDatas))
                {
                    if (effectDatas.Count == 1)
                    {
                        HerosBuffProperties hbp = bt.Properties as HerosBuffProperties;
                        // Multiplies first, then divides by 100. For example, a value of 90 with
                        // NormalAttack 500 gives 45000 / 100 = 450.
                        hbp.DamageShield = effectDatas[0] * pet.mServerData.NormalAttack / 100;
                        pet.RegistSendBuff(bt);
                        // The spell is registered together with the buff, and only when the row is
                        // usable.
                        pet.RegistSendSpell(sp);

                        HerosSkillProperties hsp = st.Properties as HerosSkillProperties;
                        // This uses the same formula as the shield, so the skill's attack equals
                        // the shield amount, for example 450.
                        hsp.SkillAttack = effectDatas[0] * pet.mServerData.NormalAttack / 100;
                    }
                }

            }
            return st;
        }

    }
}
