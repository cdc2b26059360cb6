/*
 * Writes the pet's level-based MinDam value into the 30211047 buff's properties, then registers
 * that buff for the pet to send. The skill template, buff template and CSV row are all looked up
 * by the same id. The template is returned whether or not the buff was set up, so it can be null
 * when the template is missing.
 */
using System.Collections.Generic;

using CommonLang;

using CommonAI.Zone.Instance;


namespace HerosCommon.Plugins.Skills
{
    [SkillType("【残金飞龙】加buff，增加免伤12，持续7秒,冷却12秒", "坐骑技能")]
    public class Skill_PET_CJFL_30211047 : PetSkill
    {
        public const int CT_PET_SKILL_ID_ = 30211047;
        public override int SkillCatgory
        {
            get { return CT_PET_SKILL_ID_; }
        }
        public override CommonAI.Zone.SkillTemplate Init(HerosUnitData.PetInfo pet_info, VirtualUnit master, VirtualUnit pet)
        {
            PetSkillData _sk = pet_info.GetSkill(CT_PET_SKILL_ID_);
            CommonAI.Zone.SkillTemplate skill = HerosBattleSkill.GetSkillTemplate(CT_PET_SKILL_ID_);
            CommonAI.Zone.BuffTemplate buff = HerosBattleSkill.GetBuffTemplate(CT_PET_SKILL_ID_);
            if (_sk != null && _sk.PetSkillLevel > 0 && skill != null)
            {
                CsvInit.SkillItem item = HerosFormula.csv.GetSkill(CT_PET_SKILL_ID_);
                List<int> datas = null;
                // Effect rows are keyed from zero, so level 1 reads key 0 and level 3 reads key 2.
                if(item.skillEffect.TryGetValue(_sk.PetSkillLevel-1, out datas))
                {
                    // Only a row with exactly one value is used. Any other count, or a missing
                    // key, leaves the buff both unset and unregistered.
                    if (datas.Count == 1 )
                    {
                        HerosBuffProperties p = buff.Properties as HerosBuffProperties;
                        p.MinDam = datas[0];
                        pet.RegistSendBuff(buff);
                    }
                }
            }
            return skill;
        }
    }
}
