/*
 * Adds an abstract `Init` that yields a `SkillTemplate` for a unit, plus an `InitOver` hook whose
 * default body does nothing.
 */
using CommonAI.Zone;

namespace HerosCommon.Plugins.Skills
{
    public abstract class UnitSkill : AbstractSkill
    {
        public abstract SkillTemplate Init(HerosUnitSkillInfo info, VirtualUnit unit);

        public virtual void InitOver(HerosUnitSkillInfo info, VirtualUnit unit, CareerSkill init)
        { 
        
        }
    }
}
