/*
 * Returns the skill template for pet skill 30211046 with its damage percentage set from the CSV
 * row for the pet's current level. When the pet lacks the skill, is at level 0, or the template is
 * missing, nothing is changed.
 */
using CommonAI.Zone;
using CommonAI.Zone.Instance;
using CommonAI.Zone.Instance.Formula;
using System.Collections.Generic;

namespace HerosCommon.Plugins.Skills
{
    [SkillType("【残金飞龙】对前方目标造成3次伤害，每次造成30%伤害，冷却8秒", "坐骑技能")]
    public class Skill_PET_CJFL_30211046 : PetSkill
    {
        public const int CT_PET_SKILL_ID_ = 30211046;
        public override int SkillCatgory { get { return CT_PET_SKILL_ID_; } }

        public override CommonAI.Zone.SkillTemplate Init(HerosUnitData.PetInfo pet_info, VirtualUnit master, VirtualUnit pet)
        {
            PetSkillData psd = pet_info.GetSkill(CT_PET_SKILL_ID_);
            CommonAI.Zone.SkillTemplate st = HerosBattleSkill.GetSkillTemplate(CT_PET_SKILL_ID_);
            if (psd != null && psd.PetSkillLevel > 0 && st != null)
            {
                CsvInit.SkillItem t = HerosFormula.csv.GetSkill(CT_PET_SKILL_ID_);
                List<int> effectDatas = null;
                // The key is the level minus one, so level 1 reads key 0. A row holding one value,
                // for example [30], sets SkillRatioPrecent to 30; a row of any other length is
                // ignored.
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
