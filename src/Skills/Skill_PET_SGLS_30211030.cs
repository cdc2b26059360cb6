/*
 * Returns the template for pet skill 30211030 with its damage percentage set from the pet's level
 * row in the CSV table. It also hooks the pet's outgoing hits so that damage dealt by this skill
 * is added to the master's HP. The hook is registered whenever the level guard passes, even if no
 * usable CSV row exists.
 */
using CommonAI.Zone;
using CommonAI.Zone.Instance;
using CommonAI.Zone.Instance.Formula;
using System.Collections.Generic;

namespace HerosCommon.Plugins.Skills
{
    [SkillType("【圣光灵狮】对单个目标造成90%的伤害，并回复同伤害量的血，冷却9秒", "坐骑技能")]
    public class Skill_PET_SGLS_30211030 : PetSkill
    {
        public const int CT_PET_SKILL_ID_ = 30211030;
        public override int SkillCatgory { get { return CT_PET_SKILL_ID_; } }

        public override CommonAI.Zone.SkillTemplate Init(HerosUnitData.PetInfo pet_info, VirtualUnit master, VirtualUnit pet)
        {
            PetSkillData psd = pet_info.GetSkill(CT_PET_SKILL_ID_);
            CommonAI.Zone.SkillTemplate st = HerosBattleSkill.GetSkillTemplate(CT_PET_SKILL_ID_);
            if (psd != null && psd.PetSkillLevel > 0 && st != null)
            {
                CsvInit.SkillItem t = HerosFormula.csv.GetSkill(CT_PET_SKILL_ID_);
                List<int> effectDatas = null;
                if (t.skillEffect.TryGetValue(psd.PetSkillLevel - 1, out effectDatas))
                {
                    if (effectDatas.Count == 1)
                    {
                        HerosSkillProperties hsp = st.Properties as HerosSkillProperties;
                        hsp.SkillRatioPrecent = effectDatas[0];
                    }
                }

                // This runs on hits the pet deals. Both the hit's skill and the source's
                // originating skill must carry this ID, so hits from other pet skills heal
                // nothing.
                pet.RegistOnHitOther((damage, _hitted, _attacker, _source, _sk, isCritical) =>
                {
                    if (_sk.SkillID == CT_PET_SKILL_ID_)
                    {
                        if (_source.FromSkill != null && _source.FromSkill.ID == CT_PET_SKILL_ID_)
                        {
                            // The damage is converted to int and given to the master's unit, not
                            // to the pet.
                            int addHp = (int)damage;
                            master.mUnit.AddHP(addHp);
                        }
                    }

                    // The damage is returned unchanged, so the heal does not alter the hit itself.
                    return damage;
                }, psd);

            }
            return st;
        }

    }
}
