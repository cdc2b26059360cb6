/*
 * Holds skill data that is sent in messages: the skill set of a unit and one skill of a pet.
 * HerosUnitSkillInfo writes the innate as an int, then the skill count, then each skill's category
 * id, template id and level. ReadExternal reads the same order back. PetSkillData writes the id,
 * then the level.
 */
using CommonAI.Zone;
using CommonLang.IO;
using CommonLang.IO.Attribute;
using CommonLang.Property;
using System;
using System.Collections.Generic;

namespace HerosCommon.Plugins.Skills {
    /// <summary>
    /// 单位天赋数据
    /// </summary>
    [MessageType(659456)]
    [Desc("单位天赋数据")]
    public class HerosUnitSkillInfo : IExternalizable, System.ICloneable
    {
        /// <summary>
        /// Stays NA unless it is set or a known value is read.
        /// </summary>
        [Desc("职业天赋")]
        public CareerInnate CharacterInnate = CareerInnate.NA;

        [Desc("所有技能")]
        public System.Collections.Generic.List<GameSkill> UnitSkills = new List<GameSkill>();

        /// <summary>
        /// Linear search; returns the first skill with that category, or null if there is none.
        /// </summary>
        public GameSkill GetSkillCatgory(int catgory)
        {
            foreach (GameSkill s in UnitSkills)
            {
                if (s.SkillCatgoryID == catgory) return s;
            }
            return null;
        }

        public override string ToString()
        {
            return string.Format("职业天赋:{0} - [{1}]个技能", CharacterInnate, UnitSkills.Count);
        }

        public object Clone()
        {
            return new HerosUnitSkillInfo() { CharacterInnate = this.CharacterInnate, UnitSkills = CommonLang.CUtils.CloneList(this.UnitSkills) };
        }

        public void WriteExternal(CommonLang.IO.IOutputStream output)
        {
            int i = (int)CharacterInnate;
            output.PutS32(i);

            output.PutS32(UnitSkills.Count);
            for (int n = 0; n < UnitSkills.Count; n++)
            {
                output.PutS32(UnitSkills[n].SkillCatgoryID);
                output.PutS32(UnitSkills[n].SkillTemplateID);
                output.PutS32(UnitSkills[n].Level);
            }
        }

        /// <summary>
        /// The innate is read first but assigned after the list. An int that is not a defined
        /// CareerInnate leaves CharacterInnate unchanged. The list is cleared before reading, and a
        /// count of zero or less leaves it empty.
        /// </summary>
        public void ReadExternal(CommonLang.IO.IInputStream input)
        {
            int i = input.GetS32();

            int size = input.GetS32();
            UnitSkills.Clear();
            for (int n = 0; n < size; n++)
            {
                GameSkill skill = new GameSkill();
                skill.SkillCatgoryID = input.GetS32();
                skill.SkillTemplateID = input.GetS32();
                skill.Level = input.GetS32();
                UnitSkills.Add(skill);
            }

            if (Enum.IsDefined(typeof(CareerInnate), i))
            {
                CharacterInnate = (CareerInnate)i;
            }

        }

    }


    [MessageType(659712)]
    public class PetSkillData : IExternalizable, System.ICloneable, IGameSkillData
    {
        [Desc("坐骑技能的唯一标识")]
        public int PetSkillID = 0;
        [Desc("技能等级")]
        public int PetSkillLevel = 0;

        /// <summary>
        /// These properties expose the two fields through IGameSkillData.
        /// </summary>
        public int SkillID { get { return PetSkillID; } }

        public int SkillLevel { get { return PetSkillLevel; } }

        public void WriteExternal(CommonLang.IO.IOutputStream output)
        {
            output.PutS32(PetSkillID);
            output.PutS32(PetSkillLevel);
        }

        /// <summary>
        /// Must read in the same order as WriteExternal: id, then level.
        /// </summary>
        public void ReadExternal(CommonLang.IO.IInputStream input)
        {
            PetSkillID = input.GetS32();
            PetSkillLevel = input.GetS32();
        }

        public object Clone()
        {
            return new PetSkillData()
            {
                PetSkillID = this.PetSkillID,
                PetSkillLevel = this.PetSkillLevel,
            };
        }

        public override string ToString()
        {
            return string.Format("技能:PetSkillID={0} Level={1}", PetSkillID, PetSkillLevel);
        }
    }
}
