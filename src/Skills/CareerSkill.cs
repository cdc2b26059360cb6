/*
 * Groups a base skill with a list of further skills and looks one up by template ID. The base
 * skill is checked first, then the list in order; the first match is returned, or null when
 * neither holds the ID.
 */
using System.Collections.Generic;
using CommonAI.Zone;

namespace HerosCommon.Plugins.Skills
{
    public class CareerSkill
    {
        public SkillTemplate BaseSkill;
        public List<SkillTemplate> Skills;

        public SkillTemplate GetCareerSkillByID(int skillID)
        { 
            if(BaseSkill != null)
                if(skillID == BaseSkill.ID)
                    return BaseSkill;

            if (Skills != null)
            {
                // Linear scan, so if the list holds the same ID twice, the earliest entry wins.
                for (int i = 0; i < Skills.Count; i++)
                {
                    if (Skills[i].ID == skillID)
                        return Skills[i];
                }
            }

            return null;
        }
    }
}
