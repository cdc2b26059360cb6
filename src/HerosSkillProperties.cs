/*
 * Holds per-skill numbers: a percentage coefficient defaulting to 100, a flat skill damage, a
 * buff-clearing flag, a slot index and an attack type. `Clone` copies each field, and the external
 * methods stream them in declaration order, so the two must change together.
 */
using CommonAI.Zone;
using CommonLang.Property;
using CommonLang.IO.Attribute;
using CommonLang.IO;

namespace HerosCommon.Plugins
{
    [Desc("技能属性")]
    [MessageType(655365)]
    public class HerosSkillProperties : ISkillProperties
    {
        /// <summary>
        /// `Desc` marks this as a percentage, so the default of 100 stands for 100 percent.
        /// </summary>
        [Desc("技能系数(百分数)")]
        public int SkillRatioPrecent = 100;

        [Desc("技能伤害")]
        public int SkillAttack = 0;

        [Desc("清理BUFF")]
        public bool CleanBuff = false;

        [Desc("技能位置")]
        public int SkillPosIndex = 0;

        [Desc("攻击类型", "功防")]
        public HerosAttackType AttackType = HerosAttackType.Player_Normal;

        public HerosSkillProperties()
        {
        }

        public override string ToString()
        {
            return "Heros 技能扩展属性";
        }

        public object Clone()
        {
            return new HerosSkillProperties
            {
                SkillRatioPrecent = SkillRatioPrecent,
                SkillAttack = SkillAttack,
                CleanBuff = CleanBuff,
                SkillPosIndex = SkillPosIndex,
                AttackType = AttackType
            };
        }

        /// <summary>
        /// Writes four fields through typed calls, then `AttackType` as a raw byte.
        /// </summary>
        public void WriteExternal(IOutputStream output)
        {
            output.PutS32(SkillRatioPrecent);
            output.PutS32(SkillAttack);
            output.PutBool(CleanBuff);
            output.PutS32(SkillPosIndex);
            // `AttackType` is cast to byte and written with `PutU8`, then read back by casting
            // `GetU8`. Only enum values that fit in 0–255 round-trip unchanged.
            output.PutU8((byte)AttackType);
        }

        public void ReadExternal(IInputStream input)
        {
            SkillRatioPrecent = input.GetS32();
            SkillAttack = input.GetS32();
            CleanBuff = input.GetBool();
            SkillPosIndex = input.GetS32();
            AttackType = (HerosAttackType)input.GetU8();
        }
    }
}
