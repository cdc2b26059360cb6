/*
 * Stores a learned skill point as a category ID, a template ID and a level. It copies itself and
 * exposes the category ID and level through the `IGameSkillData` properties.
 */
using System;
using CommonLang.Property;
using CommonLang.IO;

namespace HerosCommon.Plugins.Skills
{
    /// <summary>
    /// 服务器端技能
    /// </summary>
    [Desc("技能学习点")]
    public class GameSkill : ICloneable, IGameSkillData
    {
        [Desc("服务端技能ID")]
        public int SkillCatgoryID;

        [Desc("技能品质")]
        public int SkillTemplateID;

        [Desc("技能等级")]
        public int Level;

        public object Clone()
        {
            return new GameSkill
            {
                SkillCatgoryID = SkillCatgoryID,
                SkillTemplateID = SkillTemplateID,
                Level = Level,
            };
        }

        /// <summary>
        /// The text shows category and level only; `SkillTemplateID` is left out.
        /// </summary>
        public override string ToString()
        {
            return string.Format("技能:Catgory={0} Level={1}", SkillCatgoryID, Level);
        }

        /// <summary>
        /// Returns the category ID, not `SkillTemplateID`, so callers working through
        /// `IGameSkillData` never see the template ID.
        /// </summary>
        public int SkillID
        {
            get { return SkillCatgoryID; }
        }

        public int SkillLevel
        {
            get { return Level; }
        }
    }
}
