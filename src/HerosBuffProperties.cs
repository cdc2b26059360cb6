/*
 * Holds the stat modifiers and status settings a buff carries, and copies and serializes them.
 * Each combat stat is a pair of fields: a plain amount and a `_Pct` amount. These are followed by
 * healing-on-hit values, damage reflection, three kinds of damage absorption, stoic and invincible
 * flags, a movement-impairing flag, attack and armor type settings, and a source skill ID. `Clone`
 * builds a field-by-field copy. `WriteExternal` and `ReadExternal` stream every field in
 * declaration order using S32, F32, bool and Enum8 calls. The reader depends on position alone, so
 * all three methods must change together whenever a field is added, removed or moved.
 */
using CommonAI.Zone;
using CommonLang.Property;
using CommonLang.IO;
using CommonLang.IO.Attribute;

namespace HerosCommon.Plugins
{
    [Desc("BUFF属性")]
    [MessageType(655363)]
    public class HerosBuffProperties : IBuffProperties
    {
        /// <summary>
        /// All paired stats are signed ints, so one field can hold a gain or a cut; the `Desc`
        /// category 增益/削减 (gain/reduction) marks this. The `_Pct` partner is a percentage amount,
        /// as its `Desc` suffix 百分比 says.
        /// </summary>
        [Desc("生命", "增益/削减")]
        public int HealthPoint;

        [Desc("生命_百分比", "增益/削减")]
        public int HealthPoint_Pct;

        [Desc("攻击", "增益/削减")]
        public int NormalAttack;

        [Desc("攻击_百分比", "增益/削减")]
        public int NormalAttack_Pct;

        [Desc("防御", "增益/削减")]
        public int NormalDefense;

        [Desc("防御_百分比", "增益/削减")]
        public int NormalDefense_Pct;

        [Desc("破防", "增益/削减")]
        public int BreakDef;

        [Desc("破防_百分比", "增益/削减")]
        public int BreakDef_Pct;

        [Desc("暴击", "增益/削减")]
        public int Critical;

        [Desc("暴击_百分比", "增益/削减")]
        public int Critical_Pct;

        [Desc("抗暴", "增益/削减")]
        public int Ductility;

        [Desc("抗暴_百分比", "增益/削减")]
        public int Ductility_Pct;

        [Desc("最终伤害", "增益/削减")]
        public int AddDam;

        [Desc("最终伤害_百分比", "增益/削减")]
        public int AddDam_Pct;

        [Desc("免伤", "增益/削减")]
        public int MinDam;

        [Desc("免伤_百分比", "增益/削减")]
        public int MinDam_Pct;

        [Desc("命中", "增益/削减")]
        public int Hit;

        [Desc("命中_百分比", "增益/削减")]
        public int Hit_Pct;

        [Desc("闪避", "增益/削减")]
        public int Dodge;

        [Desc("闪避_百分比", "增益/削减")]
        public int Dodge_Pct;

        /// <summary>
        /// From here the base stats themselves end in `Pct` and are still paired with a `_Pct`
        /// field, so `NormalVampirismPct_Pct` is a percentage amount applied to a stat that is
        /// already a percentage.
        /// </summary>
        [Desc("吸血", "增益/削减")]
        public int NormalVampirismPct;

        [Desc("吸血_百分比", "增益/削减")]
        public int NormalVampirismPct_Pct;

        [Desc("增伤", "增益/削减")]
        public int IncDamPct;

        [Desc("增伤_百分比", "增益/削减")]
        public int IncDamPct_Pct;

        [Desc("减伤", "增益/削减")]
        public int DecDamPct;

        [Desc("减伤_百分比", "增益/削减")]
        public int DecDamPct_Pct;

        [Desc("破防百分比", "增益/削减")]
        public int BreakDefPct;

        [Desc("破防百分比_百分比", "增益/削减")]
        public int BreakDefPct_Pct;

        [Desc("暴击百分比", "增益/削减")]
        public int CritPct;

        [Desc("暴击百分比_百分比", "增益/削减")]
        public int CritPct_Pct;

        [Desc("抗暴百分比", "增益/削减")]
        public int DecritPct;

        [Desc("抗暴百分比_百分比", "增益/削减")]
        public int DecritPct_Pct;

        [Desc("命中百分比", "增益/削减")]
        public int HitPct;

        [Desc("命中百分比_百分比", "增益/削减")]
        public int HitPct_Pct;

        [Desc("闪避百分比", "增益/削减")]
        public int DodgePct;

        [Desc("闪避百分比_百分比", "增益/削减")]
        public int DodgePct_Pct;

        [Desc("移动速度", "增益/削减")]
        public int MoveSpeed;

        [Desc("移动速度_百分比", "增益/削减")]
        public int MoveSpeed_Pct;

        /// <summary>
        /// `AddHP_Attack` and `AddHP_Hit` are grouped under 状态 (status); per their `Desc` they
        /// restore HP on landing an attack and on taking a hit.
        /// </summary>
        [Desc("击回", "状态")]
        public int AddHP_Attack;

        [Desc("伤回", "状态")]
        public int AddHP_Hit;

        /// <summary>
        /// This is the only float field, and `Desc` gives it as a reflected-damage percentage. It
        /// is written with `PutF32` and read with `GetF32`, so changing its type means changing
        /// both calls.
        /// </summary>
        [Desc("反弹伤害(%)", "状态")]
        public float IronMaidenNormal;

        /// <summary>
        /// The three absorption fields are a flat amount, a percentage of incoming damage, and a
        /// hit count. `Desc` says the hit count takes priority over the damage-based forms; this
        /// class only stores the values.
        /// </summary>
        [Desc("吸收伤害（按伤害）", "状态")]
        public int DamageShield;

        [Desc("吸收伤害（按伤害百分比）", "状态")]
        public int DamageShield_Pct;

        [Desc("吸收伤害（按次数，比伤害优先级高）", "状态")]
        public int DamageShield_HitCount;

        [Desc("霸体", "状态")]
        public bool IsStoic;

        [Desc("无敌", "状态")]
        public bool IsInvincible;

        /// <summary>
        /// Flags a stun- or slow-type control effect. It defaults to false so buffs without control
        /// effects need not set it.
        /// </summary>
        [Desc("是否为移动控制类(眩晕或减速)", "标志")]
        public bool IsMovementImpairing = false;

        /// <summary>
        /// Defaults to `Player_Normal`, the same default as the skill and spell property classes.
        /// </summary>
        [Desc("攻击类型", "功防")]
        public HerosAttackType AttackType = HerosAttackType.Player_Normal;

        /// <summary>
        /// `ChangeAmmorType` defaults to `Player_Light` and is serialized even when `IsChangeAmmor`
        /// is false, so the reader always consumes both values.
        /// </summary>
        [Desc("是否改变护甲", "功防")]
        public bool IsChangeAmmor = false;

        [Desc("改变护甲类型", "功防")]
        public HerosAmmorType ChangeAmmorType = HerosAmmorType.Player_Light;

        /// <summary>
        /// `Desc` labels this the skill that is the source of the damage. 0 is the default when no
        /// skill is set.
        /// </summary>
        [Desc("伤害", "来源技能Id")]
        public int SkillId = 0;

        public HerosBuffProperties()
        {
        }

        public override string ToString()
        {
            return "Heros BUFF扩展属性";
        }

        /// <summary>
        /// Every field is a value type, so this copy is complete and independent of the source. A
        /// new field left out here would silently fall back to its default in every clone.
        /// </summary>
        public object Clone()
        {
            return new HerosBuffProperties
            {
                HealthPoint = HealthPoint,
                HealthPoint_Pct = HealthPoint_Pct,
                NormalAttack = NormalAttack,
                NormalAttack_Pct = NormalAttack_Pct,
                NormalDefense = NormalDefense,
                NormalDefense_Pct = NormalDefense_Pct,
                BreakDef = BreakDef,
                BreakDef_Pct = BreakDef_Pct,
                Critical = Critical,
                Critical_Pct = Critical_Pct,
                Ductility = Ductility,
                Ductility_Pct = Ductility_Pct,
                AddDam = AddDam,
                AddDam_Pct = AddDam_Pct,
                MinDam = MinDam,
                MinDam_Pct = MinDam_Pct,
                Hit = Hit,
                Hit_Pct = Hit_Pct,
                Dodge = Dodge,
                Dodge_Pct = Dodge_Pct,
                NormalVampirismPct = NormalVampirismPct,
                NormalVampirismPct_Pct = NormalVampirismPct_Pct,
                IncDamPct = IncDamPct,
                IncDamPct_Pct = IncDamPct_Pct,
                DecDamPct = DecDamPct,
                DecDamPct_Pct = DecDamPct_Pct,
                BreakDefPct = BreakDefPct,
                BreakDefPct_Pct = BreakDefPct_Pct,
                CritPct = CritPct,
                CritPct_Pct = CritPct_Pct,
                DecritPct = DecritPct,
                DecritPct_Pct = DecritPct_Pct,
                HitPct = HitPct,
                HitPct_Pct = HitPct_Pct,
                DodgePct = DodgePct,
                DodgePct_Pct = DodgePct_Pct,
                MoveSpeed = MoveSpeed,
                MoveSpeed_Pct = MoveSpeed_Pct,
                AddHP_Attack = AddHP_Attack,
                AddHP_Hit = AddHP_Hit,
                IronMaidenNormal = IronMaidenNormal,
                DamageShield = DamageShield,
                DamageShield_Pct = DamageShield_Pct,
                DamageShield_HitCount = DamageShield_HitCount,
                IsStoic = IsStoic,
                IsInvincible = IsInvincible,
                IsMovementImpairing = IsMovementImpairing,
                AttackType = AttackType,
                IsChangeAmmor = IsChangeAmmor,
                ChangeAmmorType = ChangeAmmorType,
                SkillId = SkillId
            };
        }

        /// <summary>
        /// The stream carries no field tags or lengths. For example, dropping the `PutF32` for
        /// `IronMaidenNormal` would make the reader load `DamageShield` from the float's bytes and
        /// shift every later field.
        /// </summary>
        public void WriteExternal(IOutputStream output)
        {
            output.PutS32(HealthPoint);
            output.PutS32(HealthPoint_Pct);
            output.PutS32(NormalAttack);
            output.PutS32(NormalAttack_Pct);
            output.PutS32(NormalDefense);
            output.PutS32(NormalDefense_Pct);
            output.PutS32(BreakDef);
            output.PutS32(BreakDef_Pct);
            output.PutS32(Critical);
            output.PutS32(Critical_Pct);
            output.PutS32(Ductility);
            output.PutS32(Ductility_Pct);
            output.PutS32(AddDam);
            output.PutS32(AddDam_Pct);
            output.PutS32(MinDam);
            output.PutS32(MinDam_Pct);
            output.PutS32(Hit);
            output.PutS32(Hit_Pct);
            output.PutS32(Dodge);
            output.PutS32(Dodge_Pct);
            output.PutS32(NormalVampirismPct);
            output.PutS32(NormalVampirismPct_Pct);
            output.PutS32(IncDamPct);
            output.PutS32(IncDamPct_Pct);
            output.PutS32(DecDamPct);
            output.PutS32(DecDamPct_Pct);
            output.PutS32(BreakDefPct);
            output.PutS32(BreakDefPct_Pct);
            output.PutS32(CritPct);
            output.PutS32(CritPct_Pct);
            output.PutS32(DecritPct);
            output.PutS32(DecritPct_Pct);
            output.PutS32(HitPct);
            output.PutS32(HitPct_Pct);
            output.PutS32(DodgePct);
            output.PutS32(DodgePct_Pct);
            output.PutS32(MoveSpeed);
            output.PutS32(MoveSpeed_Pct);
            output.PutS32(AddHP_Attack);
            output.PutS32(AddHP_Hit);
            output.PutF32(IronMaidenNormal);
            output.PutS32(DamageShield);
            output.PutS32(DamageShield_Pct);
            output.PutS32(DamageShield_HitCount);
            output.PutBool(IsStoic);
            output.PutBool(IsInvincible);
            output.PutBool(IsMovementImpairing);
            // Enums go out through `PutEnum8` and come back through `GetEnum8` with the same enum
            // type. The skill and spell classes instead cast `AttackType` through a raw U8, so the
            // two encodings are not interchangeable.
            output.PutEnum8(AttackType);
            output.PutBool(IsChangeAmmor);
            output.PutEnum8(ChangeAmmorType);
            output.PutS32(SkillId);
        }

        /// <summary>
        /// Overwrites every field from the stream in exactly the write order. Constructor defaults
        /// such as `AttackType = Player_Normal` never survive a read.
        /// </summary>
        public void ReadExternal(IInputStream input)
        {
            HealthPoint = input.GetS32();
            HealthPoint_Pct = input.GetS32();
            NormalAttack = input.GetS32();
            NormalAttack_Pct = input.GetS32();
            NormalDefense = input.GetS32();
            NormalDefense_Pct = input.GetS32();
            BreakDef = input.GetS32();
            BreakDef_Pct = input.GetS32();
            Critical = input.GetS32();
            Critical_Pct = input.GetS32();
            Ductility = input.GetS32();
            Ductility_Pct = input.GetS32();
            AddDam = input.GetS32();
            AddDam_Pct = input.GetS32();
            MinDam = input.GetS32();
            MinDam_Pct = input.GetS32();
            Hit = input.GetS32();
            Hit_Pct = input.GetS32();
            Dodge = input.GetS32();
            Dodge_Pct = input.GetS32();
            NormalVampirismPct = input.GetS32();
            NormalVampirismPct_Pct = input.GetS32();
            IncDamPct = input.GetS32();
            IncDamPct_Pct = input.GetS32();
            DecDamPct = input.GetS32();
            DecDamPct_Pct = input.GetS32();
            BreakDefPct = input.GetS32();
            BreakDefPct_Pct = input.GetS32();
            CritPct = input.GetS32();
            CritPct_Pct = input.GetS32();
            DecritPct = input.GetS32();
            DecritPct_Pct = input.GetS32();
            HitPct = input.GetS32();
            HitPct_Pct = input.GetS32();
            DodgePct = input.GetS32();
            DodgePct_Pct = input.GetS32();
            MoveSpeed = input.GetS32();
            MoveSpeed_Pct = input.GetS32();
            AddHP_Attack = input.GetS32();
            AddHP_Hit = input.GetS32();
            IronMaidenNormal = input.GetF32();
            DamageShield = input.GetS32();
            DamageShield_Pct = input.GetS32();
            DamageShield_HitCount = input.GetS32();
            IsStoic = input.GetBool();
            IsInvincible = input.GetBool();
            IsMovementImpairing = input.GetBool();
            AttackType = input.GetEnum8<HerosAttackType>();
            IsChangeAmmor = input.GetBool();
            ChangeAmmorType = input.GetEnum8<HerosAmmorType>();
            SkillId = input.GetS32();
        }
    }
}
