/*
 * Returns the skill template for pet skill 30211040 with SkillRatioPrecent replaced by the CSV
 * value for the pet's skill level. The replacement requires that the pet owns the skill above
 * level 0, a template exists, and the level's row holds exactly one value.
 */
using CommonAI.Zone;
using CommonAI.Zone.Instance;
using CommonAI.Zone.Instance.Formula;
using System.Collections.Generic;

namespace HerosCommon.Plugins.Skills
{
    [SkillType("【发条傀儡】踩地板，对周围敌人造成110%伤害，将敌人击倒，冷却12秒", "坐骑技能")]
    public class Skill_PET_FTKL_30211040 : PetSkill
    {
        const int CT_PET_SKILL_ID_ = 30211040;
        public override int SkillCatgory { get { return CT_PET_SKILL_ID_; } }

        public override CommonAI.Zone.SkillTemplate Init(HerosUnitData.PetInfo pet_info, VirtualUnit master, VirtualUnit pet)
        {
            PetSkillData psd = pet_info.GetSkill(CT_PET_SKILL_ID_);
            CommonAI.Zone.SkillTemplate st = HerosBattleSkill.GetSkillTemplate(CT_PET_SKILL_ID_);
            if (psd != null && psd.PetSkillLevel > 0 && st != null)
            {
                CsvInit.SkillItem t = HerosFormula.csv.GetSkill(CT_PET_SKILL_ID_);
                List<int> effectDatas = null;
                // The lookup key is the level minus one, so level 5 reads key 4. A row [110] there
                // sets the ratio to 110.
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
