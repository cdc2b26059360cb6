/*
 * Holds per-spell settings: a normal-attack flag, a percentage coefficient defaulting to 100, an
 * attack type and the source skill ID. `Clone` copies the four fields, and the external methods
 * stream them in the same order.
 */
using CommonAI.Zone;
using CommonLang.Property;
using CommonLang.IO;
using CommonLang.IO.Attribute;

namespace HerosCommon.Plugins
{
    [Desc("法术属性")]
    [MessageType(655366)]
    public class HerosSpellProperties : ISpellProperties
    {
        [Desc("是否是普通攻击")]
        public bool IsNormalAttack = false;

        [Desc("技能系数(百分数)")]
        public int SkillRatioPrecent = 100;

        [Desc("攻击类型", "功防")]
        public HerosAttackType AttackType = HerosAttackType.Player_Normal;

		/// <summary>
		/// `Desc` labels this the skill that is the source of the damage, with 0 as the default.
		/// </summary>
		[Desc("伤害", "来源技能Id")]
		public int SkillId = 0;

        public HerosSpellProperties()
        {
        }

        public override string ToString()
        {
            return "Heros 法术扩展属性";
        }

        public object Clone()
        {
            return new HerosSpellProperties
            {
                IsNormalAttack = IsNormalAttack,
                SkillRatioPrecent = SkillRatioPrecent,
                AttackType = AttackType,
				SkillId = SkillId
            };
        }

        public void WriteExternal(IOutputStream output)
        {
            output.PutBool(IsNormalAttack);
            output.PutS32(SkillRatioPrecent);
            // As in the skill properties, the enum is streamed as a cast byte through
            // `PutU8`/`GetU8` rather than `PutEnum8`.
            output.PutU8((byte)AttackType);
			output.PutS32(SkillId);
        }

        public void ReadExternal(IInputStream input)
        {
            IsNormalAttack = input.GetBool();
            SkillRatioPrecent = input.GetS32();
            AttackType = (HerosAttackType)input.GetU8();
			SkillId = input.GetS32();
        }
    }
}
