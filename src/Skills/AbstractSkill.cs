/*
 * Base for skills. It gives each subclass a logger named after its concrete type and an ordering:
 * skills compare first by the `Category` of the `SkillType` attribute on their class, then by
 * their `SkillCatgory` number.
 */
using System;
using CommonLang.Log;
using CommonLang.Property;

namespace HerosCommon.Plugins.Skills
{
    public abstract class AbstractSkill : IComparable<AbstractSkill>
    {
        protected readonly Logger log;

        public AbstractSkill()
        {
            log = LoggerFactory.GetLogger(GetType().Name);
        }

        public abstract int SkillCatgory { get; }

        public int CompareTo(AbstractSkill obj)
        {
            SkillTypeAttribute skill1 = PropertyUtil.GetAttribute<SkillTypeAttribute>(GetType());
            SkillTypeAttribute skill2 = PropertyUtil.GetAttribute<SkillTypeAttribute>(obj.GetType());
            // Example: two classes whose `SkillType` categories tie, with `SkillCatgory` 100000
            // and 300000, give 100000 - 300000 = -200000. The first therefore sorts earlier.
            int comp = skill1.Category.CompareTo(skill2.Category);
            if (comp != 0)
            {
                return comp;
            }
            else
            {
                return SkillCatgory - obj.SkillCatgory;
            }
        }
    }
}
