/*
 * Keeps a battle unit's combat stats next to its engine unit and works out the damage of incoming
 * hits from them. The constructor loads stats from server data, which a CSV table may override,
 * builds career skills, and applies HP, potions and move speed; InitVirtual then seeds the
 * adjustable stat holders from that data. OnHit picks a damage routine from the attack type and
 * this unit's armor type. Most routines share one formula that rolls dodge and critical, applies
 * defense, skill ratios and registered passive handlers; shields and a percentage cut then trim
 * the result. OnBuffBegin adds a buff's stat changes, keyed by buff template ID, and OnBuffEnd
 * subtracts them again. Passive skills register handlers and replacement buff or spell templates,
 * which the hit, launch and send paths consult.
 */
using CommonAI.Zone;
using CommonAI.Zone.Helper;
using CommonAI.Zone.Instance;
using CommonAI.Zone.Instance.Formula;
using CommonAI.Zone.UnitTriggers;
using CommonAI.Zone.ZoneEditor;
using CommonLang;
using CommonLang.Log;
using HerosCommon.BattleMessage;
using HerosCommon.Plugins.Skills;
using System;
using System.Collections.Generic;
using System.Linq;

namespace HerosCommon.Plugins
{
    /// <summary>
    /// 虚拟单位
    /// </summary>
    public class VirtualUnit
    {

        public const int VERTIGO = 910022; //  910022 眩晕
        public const int REPEL = 910023; //  910023 击退
        public const int SLOW = 910024; //  910024 减速
        public const int DOWN = 910025; //  910025 减速倒地（击倒）
        public const int FLY = 910026; //  910026 浮空

        public const int SHIELD = 1555150; //  盾（物攻伤害吸收技能）
        /// <summary>
        /// Engine unit this object works alongside; HP, MP, buffs, queued events and the random
        /// generator used for every roll all go through it.
        /// </summary>
        public readonly InstanceUnit mUnit;
        public readonly UnitInfo mInfo;
        /// <summary>
        /// Battle stat block. The constructor passes it by ref to the CSV loader, which may replace
        /// it; on success it is stored back into mProp.ServerData so both refer to the same data.
        /// </summary>
        public readonly HerosUnitData mServerData;
        public readonly HerosUnitProperties mProp;
        EditorScene mSceneData;
        int mUnitLv;
        /// <summary>
        /// Stats that buffs adjust through flat additions on top of their base value. Damage code
        /// reads them through GetValue on every hit, so buff changes take effect at once.
        /// </summary>
        TriggerProperty mHealth;
        TriggerProperty mAttack;
        TriggerProperty mDefense;
        TriggerProperty mBreakDef;
        TriggerProperty mCritical;
        TriggerProperty mDuctility;
        TriggerProperty mHit;
        TriggerProperty mDodge;
        /// <summary>
        /// Flat and percentage modifiers. InitVirtual seeds them from server data, and OnBuffBegin
        /// and OnBuffEnd shift them by each buff's stored values. The hit formula divides the
        /// percent fields by 100, so they are whole percents, except mVampirismPct, which it
        /// divides by 10000.
        /// </summary>
        int mAddDam;
        int mMinDam;
        int mIncDamPct;
        int mDecDamPct;
        float mVampirismPct;
        int mBreakDefPct;
        int mCritPct;
        int mDecritPct;
        int mHitPct;
        int mDodgePct;
        /// <summary>
        /// HP given to this unit for each hit it takes (mAddHP_Hit) and for each hit it deals
        /// (mAddHP_Attack). Both start at zero and only buffs change them.
        /// </summary>
        int mAddHP_Hit;
        int mAddHP_Attack;
        /// <summary>
        /// Percent of damage removed in OnHit after shields have absorbed their share; a value of
        /// 30 keeps 70% of what got through.
        /// </summary>
        int mShield_Pct;

        /// <summary>
        /// Current armor class that OnHit switches on. A buff with IsChangeAmmor overrides it, and
        /// OnBuffEnd restores the value from mProp.
        /// </summary>
        HerosAmmorType mAmmorType = HerosAmmorType.Player_Light;
        /// <summary>
        /// Counts active invincibility buffs rather than acting as a flag. Overlapping buffs each
        /// add one, and OnHit refuses damage while the count is above zero.
        /// </summary>
        int mIsInvincible = 0;
        float mExtraDamage;
        float mDamageAdditionPct;
        float mDamageAddPct;
        float mPctDamagePct;
        float mCriticalHarm;
        float mCriticalHarmAddPct;
        float mCriticalHarmConditionAddPct;
        float mCriticalOddsPct;
        float mCriticalRateAddPct;
        float mIgnoreDefensePct;
        float mMoveSpeedAddPct;
        float mIronMaidenPct;
        float mIronMaidenValue;
        float mAvoidPct;
        float mAvoidValue;
        bool mYuXue = false;
        float mYuXueFactor = 1.4f;

        /// <summary>
        /// Career skill set, built in the constructor or, for a pet, when it activates. It is kept
        /// so TryResetSkill can reinstall the same base skill and skill list.
        /// </summary>
        private CareerSkill mCareerSkill;
        /// <summary>
        /// Passive handler lists registered by skills. Each Do* method walks its list from last to
        /// first, so the handler registered most recently runs first.
        /// </summary>
        private readonly List<OnHitOtherHandler> mOnHitBefore = new List<OnHitOtherHandler>();
        private readonly List<OnHitOtherHandler> mOnHitOther = new List<OnHitOtherHandler>();
        private readonly List<OnHitDamageHandler> mOnHitDamage = new List<OnHitDamageHandler>();
        private readonly List<OnTriggerStartHandler> mOnTriggerStart = new List<OnTriggerStartHandler>();
        private readonly List<TestTriggerStartHandler> mTestTriggerStart = new List<TestTriggerStartHandler>();
        private readonly List<OnBuffStartHandler> mOnBuffStart = new List<OnBuffStartHandler>();
        private readonly List<TestLaunchBuffHandler> mTestLaunchBuff = new List<TestLaunchBuffHandler>();
        private readonly List<TestLaunchSkillHandler> mTestLaunchSkill = new List<TestLaunchSkillHandler>();

        /// <summary>
        /// Active damage-absorbing shields. DoShield tests them from the end of the list backward
        /// on every hit.
        /// </summary>
        private List<ShieldObject> mShields = new List<ShieldObject>();

        /// <summary>
        /// Replacement templates keyed by template ID. TrySendBuff and TryLaunchSpell swap an
        /// outgoing template for the stored one with the same ID.
        /// </summary>
        private readonly HashMap<int, BuffTemplate> mTrySendBuff = new HashMap<int, BuffTemplate>();
        private readonly HashMap<int, SpellTemplate> mTrySendSpell = new HashMap<int, SpellTemplate>();

        /// <summary>
        /// Stat changes applied per active buff template ID, kept so OnBuffEnd subtracts exactly
        /// what OnBuffBegin added.
        /// </summary>
        private readonly HashMap<int, BuffValue> mBuffValues = new HashMap<int, BuffValue>();

        /// <summary>
        /// Battle constants copied from the shared config once, when the unit is constructed; a
        /// later change to the config does not reach a unit that already exists.
        /// </summary>
        readonly float DamageFixRange = HerosConfig.Instance.BATTLE_DAMAGE_FIX_RANGE;
        readonly float CriticalRate = HerosConfig.Instance.BATTLE_CRITICAL_RATE;
        readonly float Coefficient = HerosConfig.Instance.BATTLE_COEFFICIENT;
        readonly float Correction = HerosConfig.Instance.BATTLE_CORRECTION;

        /// <summary>
        /// Gives players mana scaled by the damage taken as a share of max HP, rounded up. With
        /// damage 300, ManaPer10Hp 5 and MaxHP 1000: 300*5/10/1000 = 0.15, rounded up to 1 MP.
        /// Other unit types gain nothing.
        /// </summary>
        void GenManaHit(float damage)
        {
            if (mInfo.UType == UnitInfo.UnitType.player)
            {
                int mana_add = (int)Math.Ceiling(damage * mProp.ManaPer10Hp / 10 / mUnit.MaxHP);
                mUnit.AddMP(mana_add);
            }
        }

        /// <summary>
        /// Random multiplier spread evenly over [1 - range, 1 + range). With a range of 0.1 it
        /// falls between 0.9 and 1.1.
        /// </summary>
        float GetDamageFix(System.Random random)
        {
            return (float)(1f - DamageFixRange + random.NextDouble() * DamageFixRange * 2);
        }

        /// <summary>
        /// Stores the flag and the factor; the factor replaces the 1.4 default.
        /// </summary>
        public void SetYuxue(bool enable, float factor)
        {
            mYuXue = enable;
            mYuXueFactor = factor;
        }

        /// <summary>
        /// Adds to the attacker-side critical percent used by the critical roll; a negative
        /// argument lowers it.
        /// </summary>
        public void AddCritPct(int factor)
        {
            mCritPct += factor;
        }

        #region ------------------------------【内部各种受击伤害判断】--------------------------------------


        float on_hit_dummy(VirtualUnit attacker, AttackSource source)
        {
            return 0f;
        }


        /// <summary>
        /// Shared damage formula for hits between units. The order is: pre-hit handlers, the zero
        /// and negative shortcuts, fixed buff damage, dodge roll, critical roll, defense, random
        /// spread, critical multiplier, skill ratios, percentage and flat modifiers, skill and
        /// max-HP bonuses, the attacker's then this unit's handlers, and finally lifesteal,
        /// heal-on-hit and reflected damage. A dodge returns 0 after queuing a hit-text event.
        /// </summary>
        float on_hit_unit_vs_unit(VirtualUnit attacker, AttackSource source)
        {
            AttackProp prop = source.Attack;
            System.Random random = mUnit.RandomN;
            var attacker_attackProp = source.Attack.Properties as HerosAttackProperties;
            float final_damage = 0f;
            bool final_critical = false;
            // Runs the attacker's pre-hit handlers with zero damage and no critical, because
            // neither is known yet. Their return values are discarded, so they cannot change the
            // damage.
            attacker.DoHitBefore(final_damage, this, source, final_critical);

            // The skill ID comes from the last non-null source in the order skill, spell, buff, so
            // a buff's SkillId wins over a spell's. The template is looked up on the attacker, and
            // skillProps stays null when the attacker has no skill with that ID.
            int skillId = 0;
            HerosSkillProperties skillProps = null;
            if (source.FromSkill != null)
            {
                skillId = source.FromSkill.ID;
            }
            if (source.FromSpell != null)
            {
                skillId = (source.FromSpell.Properties as HerosSpellProperties).SkillId;
            }
            if (source.FromBuff != null)
            {
                skillId = (source.FromBuff.Properties as HerosBuffProperties).SkillId;
            }
            SkillTemplate template = attacker.mUnit.getSkill(skillId);
            if (template != null)
            {
                skillProps = template.Properties as HerosSkillProperties;
            }


            // When both the ratio and the max-HP percentage are zero, the attack deals nothing,
            // and no roll or handler after this point runs.
            if(attacker_attackProp.AttackRatioPrecent == 0 && attacker_attackProp.AttackBloodPrecent == 0)
            {
                return 0;
            }
            // Negative inputs are summed first: a negative flat attack, a negative share of the
            // attacker's attack and a negative share of this unit's max HP. A negative total is
            // returned as it is, skipping dodge, critical and defense. For example, a ratio of -50
            // with attack 400 gives -200.
            float attack_base = 0;
            if (prop.Attack < 0)
            {
                attack_base += prop.Attack;
            }
            if (attacker_attackProp.AttackRatioPrecent < 0)
            {
                attack_base += attacker.mAttack.GetValue() * attacker_attackProp.AttackRatioPrecent / 100f;
            }
            if (attacker_attackProp.AttackBloodPrecent < 0)
            {
                attack_base += mUnit.MaxHP * attacker_attackProp.AttackBloodPrecent / 100f;
            }
            if (attack_base < 0)
            {
                return attack_base;
            }
                
            
            // A hit from a buff with a positive flat attack deals exactly that value, bypassing
            // every roll, modifier and handler below.
            if (source.FromBuff != null && prop.Attack > 0)
            {
                return prop.Attack;
            }

            // Only the part of this unit's dodge above the attacker's hit counts; a negative
            // difference becomes zero.
            int def_dodge = mDodge.GetValue() - attacker.mHit.GetValue() > 0 ? mDodge.GetValue() - attacker.mHit.GetValue() : 0;
            float self_def_dodge_pct = mDodgePct / 100f;
            float attack_hit_pct = attacker.mHitPct / 100f;

            #region 闪避

            // Dodge chance rises from zero with the surplus: 0 gives 0.5 - 0.5 = 0, 2000 gives 0.5
            // - 0.25 = 0.25, and large surpluses approach 0.5. This unit's dodge percent is then
            // added and the attacker's hit percent subtracted, and the result is clamped to [0,
            // 1].
            float dodgeOdds = 0.5f - 1000f / (2000 + def_dodge) + self_def_dodge_pct - attack_hit_pct;
            dodgeOdds = dodgeOdds < 0f ? 0f : dodgeOdds;
            dodgeOdds = dodgeOdds > 1f ? 1f : dodgeOdds;
            if (dodgeOdds > random.NextDouble())
            {
                mUnit.queueEvent(new UnitHitTextEvent(mUnit.ID, attacker.mUnit.ID, UnitHitTextEvent.HitType.ShanBi));  //【闪避】
                return final_damage;
            }

            #endregion


            // Critical chance uses the attacker's critical above this unit's ductility in the same
            // way: a surplus of 0 gives 0.8 - 0.8 = 0, and 3500 gives 0.8 - 0.4 = 0.4. The
            // attacker's crit percent minus this unit's decrit percent is then added and the
            // result clamped to [0, 1]. The outcome is written to source.OutIsCritical for
            // callers.
            int att_ductility = attacker.mCritical.GetValue() - mDuctility.GetValue() > 0 ? attacker.mCritical.GetValue() - mDuctility.GetValue() : 0;
            float att_self_ductility_pct = attacker.mCritPct / 100f - mDecritPct / 100f;
            float isCriticalOdds = 0.8f - 2800f / (3500 + att_ductility) + att_self_ductility_pct;
            isCriticalOdds = isCriticalOdds < 0f ? 0f : isCriticalOdds;
            isCriticalOdds = isCriticalOdds > 1 ? 1 : isCriticalOdds;
            final_critical = isCriticalOdds > random.NextDouble();
            source.OutIsCritical = final_critical;
            // Fraction of this unit's defense that the attacker ignores: 0 with no break-defense,
            // 0.5 at 4500 break-defense, plus the break-defense percent, capped at 1.
            float def = 1f - 4500f / (4500 + attacker.mBreakDef.GetValue()) + attacker.mBreakDefPct / 100f;
            def = def > 1f ? 1f : def;
            float   self_def = mDefense.GetValue() * (1f - def);
            // When attack clearly beats effective defense, damage is attack minus defense.
            // Otherwise it is attack squared times the range, divided by defense times (1 + range)
            // squared, with the divisor kept at least 1. With range 0.1: attack 1000 against
            // defense 500 gives 500, and attack 500 against defense 1000 gives 250000*0.1/1210 ≈
            // 20.7. Both branches give about 0.0909 of the attack at the switch point, so damage
            // does not jump there.
            if (attacker.mAttack.GetValue() > self_def * (1f + DamageFixRange))
            {
                final_damage = attacker.mAttack.GetValue() - self_def;
            }
            else
            {
                float q_value = self_def * (1f + DamageFixRange) * (1f + DamageFixRange);
                q_value = q_value < 1 ? 1 : q_value;
                final_damage = (float)attacker.mAttack.GetValue() * (float)attacker.mAttack.GetValue() * DamageFixRange / q_value;

            }
            // The random spread is applied and the result rounded up before the critical
            // multiplier, so a critical hit can be fractional again.
            final_damage *= GetDamageFix(random);


            final_damage = (float)Math.Ceiling(final_damage);


            if (final_critical)
            {
                final_damage *= CriticalRate;
            }

            // The ratio is the attack's percent times the skill's percent, both as fractions: 150
            // and 200 give 1.5 * 2 = 3. Without a matching skill, only the attack's percent
            // applies.
            float skill_ratio = attacker_attackProp.AttackRatioPrecent / 100f;
            if (skillProps != null)
            {
                skill_ratio *= skillProps.SkillRatioPrecent / 100f;
            }
            final_damage *= skill_ratio;

            #region 增减百分比,绝对增减
            // The multiplier is the attacker's increase percent minus this unit's decrease
            // percent, kept at least 0.05: 20 and 30 give 0.9, while 0 and 200 would give -1 and
            // are raised to 0.05. The flat part is the attacker's added damage minus this unit's
            // reduction, and it may be negative.
            float _IncDamPct = (1f + (attacker.mIncDamPct - mDecDamPct) / 100f);
            _IncDamPct = _IncDamPct < 0.05 ? 0.05f : _IncDamPct;

            int _AddDam = attacker.mAddDam - mMinDam;
            final_damage = final_damage * _IncDamPct + _AddDam;
            #endregion
            // The floor of 1 applies before the skill's flat attack and the max-HP bonus are
            // added, so those bonuses always land on top of at least 1.
            final_damage = final_damage < 1f ? 1 : final_damage;
            if (skillProps != null)
            {
                final_damage += skillProps.SkillAttack;
            }
            // A positive blood percent adds that share of this unit's own max HP: 5 on 20000 max
            // HP adds 1000.
            if(attacker_attackProp.AttackBloodPrecent > 0)
            {
                final_damage += mUnit.MaxHP * attacker_attackProp.AttackBloodPrecent / 100f;
            }

            // The attacker's OnHitOther handlers may rewrite the damage first, then this unit's
            // OnHitDamage handlers; each handler receives the previous result.
            final_damage = attacker.DoHitOther(final_damage, this, source, final_critical);
            final_damage = DoHitDamage(final_damage, attacker, source);

            // Lifesteal uses a scale of 10000: a value of 500 on 2000 damage heals the attacker
            // 100, truncated.
            if (attacker.mVampirismPct > 0f)
            {
                attacker.mUnit.AddHP((int)(attacker.mVampirismPct * final_damage / 10000f));
            }

            if (attacker.mAddHP_Attack > 0)
            {
                attacker.mUnit.AddHP(attacker.mAddHP_Attack);
            }

            if (mAddHP_Hit > 0)
            {
                mUnit.AddHP(mAddHP_Hit);
            }

            // Reflects a percent of the final damage to the attacker, truncated, with this unit
            // passed as the source: 20 on 333 damage reflects 66.
            if (mIronMaidenPct > 0f)
            {
                int backDmg = (int)(final_damage * mIronMaidenPct / 100f);
                attacker.mUnit.ReduceHP(backDmg, mUnit);
            }
            FormatLog("OnHit: {0} --------> {1}  =  {2}",attacker.mInfo, mInfo, final_damage);
            return final_damage;
        }
        /// <summary>
        /// Routines named by attack type and armor type. Those targeting buildings return a fixed
        /// config value, and those from buildings take a config percent of this unit's max HP; both
        /// skip every roll and handler. The rest run the shared formula and some scale it by a
        /// config multiplier.
        /// </summary>
        private float on_hit_player_vs_player(VirtualUnit attacker, AttackSource source)
        {
            float hit_damage = on_hit_unit_vs_unit(attacker, source);
            return hit_damage ;
        }
        private float on_hit_player_vs_vehicle(VirtualUnit attacker, AttackSource source)
        {
            float hit_damage = on_hit_unit_vs_unit(attacker, source);
            return hit_damage * HerosConfig.Instance.BATTLE_PLAYER_HIT_VEHICLE_MULTIPLY;
        }
        private float on_hit_player_vs_building(VirtualUnit attacker, AttackSource source)
        {
            float hit_damage = HerosConfig.Instance.BATTLE_PLAYER_HIT_BUILDING_FIXED_DAMAGE;
            return hit_damage;
        }
        private float on_hit_player_vs_boss(VirtualUnit attacker, AttackSource source)
        {
            float hit_damage = on_hit_unit_vs_unit(attacker, source);
            return hit_damage * HerosConfig.Instance.BATTLE_PLAYER_HIT_BOSS_MULTIPLY;
        }
        private float on_hit_vehicle_vs_player(VirtualUnit attacker, AttackSource source)
        {
            float hit_damage = on_hit_unit_vs_unit(attacker, source);
            return hit_damage * HerosConfig.Instance.BATTLE_VEHICLE_HIT_PLAYER_MULTIPLY;
        }
        private float on_hit_vehicle_vs_vehicle(VirtualUnit attacker, AttackSource source)
        {
            float hit_damage = on_hit_unit_vs_unit(attacker, source);
            return hit_damage;
        }
        private float on_hit_vehicle_vs_building(VirtualUnit attacker, AttackSource source)
        {
            float hit_damage = HerosConfig.Instance.BATTLE_VEHICLE_HIT_BUILDING_FIXED_DAMAGE;
            return hit_damage;
        }
        private float on_hit_vehicle_vs_boss(VirtualUnit attacker, AttackSource source)
        {
            float hit_damage = on_hit_unit_vs_unit(attacker, source);
            return hit_damage * HerosConfig.Instance.BATTLE_VEHICLE_HIT_BOSS_MULTIPLY;
        }
        /// <summary>
        /// Damage is a percent of the target's own max HP: 5 against 20000 max HP gives 1000,
        /// whatever the attacker's stats.
        /// </summary>
        private float on_hit_building_vs_player(VirtualUnit attacker, AttackSource source)
        {
            float _pctDamage = HerosConfig.Instance.BATTLE_BUILDING_HIT_PLAYER_MAX_HP_PCT_DAMAGE;
            return mUnit.MaxHP * _pctDamage / 100f;
        }
        private float on_hit_building_vs_vehicle(VirtualUnit attacker, AttackSource source)
        {
            float _pctDamage = HerosConfig.Instance.BATTLE_BUILDING_HIT_VEHICLE_MAX_HP_PCT_DAMAGE;
            return mUnit.MaxHP * _pctDamage / 100f;
        }
        private float on_hit_building_vs_boss(VirtualUnit attacker, AttackSource source)
        {
            float _pctDamage = HerosConfig.Instance.BATTLE_BUILDING_HIT_BOSS_MAX_HP_PCT_DAMAGE;
            return mUnit.MaxHP * _pctDamage / 100f;
        }
        private float on_hit_boss_vs_player(VirtualUnit attacker, AttackSource source)
        {
            float hit_damage = on_hit_unit_vs_unit(attacker, source);
            return hit_damage * HerosConfig.Instance.BATTLE_BOSS_HIT_PLAYER_MULTIPLY;
        }
        private float on_hit_boss_vs_vehicle(VirtualUnit attacker, AttackSource source)
        {
            float hit_damage = on_hit_unit_vs_unit(attacker, source);
            return hit_damage * HerosConfig.Instance.BATTLE_BOSS_HIT_VEHICLE_MULTIPLY;
        }
        private float on_hit_boss_vs_building(VirtualUnit attacker, AttackSource source)
        {
            float hit_damage = HerosConfig.Instance.BATTLE_BOSS_HIT_BUILDING_FIXED_DAMAGE;
            return hit_damage;
        }
        private float on_hit_boss_vs_boss(VirtualUnit attacker, AttackSource source)
        {
            float hit_damage = on_hit_unit_vs_unit(attacker, source);
            return hit_damage;
        }
        private float on_hit_pet_vs_boss(VirtualUnit attacker, AttackSource source)
        {
            float hit_damage = on_hit_unit_vs_unit(attacker, source);
            return hit_damage * HerosConfig.Instance.BATTLE_PET_HIT_BOSS_MULTIPLY;
        }
        private float on_hit_pet_vs_player(VirtualUnit attacker, AttackSource source)
        {
            float hit_damage = on_hit_unit_vs_unit(attacker, source);
            return hit_damage * HerosConfig.Instance.BATTLE_PET_HIT_PLAYER_MULTIPLY;
        }
        private float on_hit_pet_vs_vehicle(VirtualUnit attacker, AttackSource source)
        {
            float hit_damage = on_hit_unit_vs_unit(attacker, source);
            return hit_damage * HerosConfig.Instance.BATTLE_PET_HIT_VEHICLE_MULTIPLY;
        }
        #endregion



        /// <summary>
        /// Shared by every unit. Replacing the static logger redirects all their output, and
        /// log_enable skips the string formatting as well as the write.
        /// </summary>
        public static Logger log = new BlankLogger();
        public static bool log_enable = true;
        public static void FormatLog(string txt, params object[] args)
        {
            if (log_enable) log.Info(string.Format(txt, args));
        }

        public TemplateManager Templates { get { return mUnit.Templates; } }
        /// <summary>
        /// Order matters here. Server data, possibly loaded from CSV, must be settled before
        /// skills, HP, speed and InitVirtual read it. HealthPoint is updated before InitVirtual so
        /// mHealth starts from the server value.
        /// </summary>
        public VirtualUnit(InstanceUnit unit, UnitInfo info, HerosUnitProperties prop)
        {
            FormatLog("----------------------------------------");
            FormatLog("- 初始化单位 : {0} - {1} ", unit.ID, unit.Name);
            this.mUnit = unit;
            this.mInfo = info;
            this.mProp = prop;
            this.mServerData = prop.ServerData;
            // The parent is cast to EditorScene, and its data ID and default unit level key the
            // CSV lookup.
            mSceneData = this.mUnit.Parent as EditorScene;

            if (HerosFormula.csv.SetUnitProp(info.ID, mSceneData.Data.ID, mSceneData.Data.DefaultUnitLevel, ref mServerData))
            {
                prop.ServerData = mServerData;
                FormatLog("初始化战斗属性字段从Csv表 : {0}({1})", info.Name, info.ID);
            }

            // A failure while building skills is logged and leaves mCareerSkill null; InitSkills
            // is then not called here, and TryResetSkill later returns true.
            if (mServerData.CareerSkillInfo != null)
            {
                try
                {
                    HerosCommon.Plugins.Skills.HerosBattleSkill.HerosInitSkill hero_skills_init = new HerosCommon.Plugins.Skills.HerosBattleSkill.HerosInitSkill(mServerData.CareerSkillInfo, this);
                    mCareerSkill = hero_skills_init.InitSkills();
                    if (mCareerSkill != null)
                    {
                        mUnit.InitSkills(mCareerSkill.BaseSkill, mCareerSkill.Skills.ToArray());
                        FormatLog("初始化职业技能 : {0}", mServerData.CareerSkillInfo.CharacterInnate);
                        FormatLog("                 {0} - {1}", mCareerSkill.BaseSkill, CUtils.ListToString(mCareerSkill.Skills, ", ", "", ""));

                    }
                }
                catch (Exception e)
                {
                    log.Error(e.Message, e);
                    mCareerSkill = null;
                }
            }
            // A zero or negative server value leaves the template's HP untouched; the same holds
            // for potions and speed below.
            if (mServerData.HealthPoint > 0)
            {
                mInfo.HealthPoint = mServerData.HealthPoint;
                mUnit.MaxHP = mServerData.HealthPoint;
                FormatLog("初始化血量扩展属性  : {0}", mUnit.MaxHP);
            }

            // Potions become one inventory entry carrying the server's item ID and count.
            if (mServerData.SalveCount > 0)
            {
                InventoryItem item = new InventoryItem();
                item.ItemTemplateID = mServerData.SalveId;
                item.Count = mServerData.SalveCount;
                mInfo.InventoryList.Add(item);
                FormatLog("初始化携带血瓶 : ID={0} 数量={1}", mServerData.SalveId, mServerData.SalveCount);
            }

            if (mServerData.MoveSpeed > 0)
            {
                mInfo.MoveSpeedSEC = mServerData.MoveSpeed;
                mUnit.SetMoveSpeed(mServerData.MoveSpeed);
                FormatLog("初始化速度扩展属性 : {0}", mUnit.MoveSpeedSEC);
            }

            InitVirtual();

            // For players, each accepted quest ID becomes a QuestData entry already marked
            // accepted.
            if (this.mUnit is InstancePlayer && mServerData.AcceptedQuests.Count > 0)
            {
                //初始化角色已接受任务信息
                List<QuestData> quests = new List<QuestData>();
                foreach (int qst in mServerData.AcceptedQuests)
                {
                    QuestData data = new QuestData(qst.ToString());
                    data.State = CommonAI.Zone.Helper.QuestState.Accepted;
                    quests.Add(data);
                }
                (this.mUnit as InstancePlayer).InitQuestData(quests);
            }

            // The unit starts with no mana. A pet is spawned on the first activation and again on
            // every rebirth.
            mUnit.CurrentMP = 0;
            mUnit.OnActivated += Unit_OnActivated;

            mUnit.OnRebirth += Unit_OnRebirth;
        }

        /// <summary>
        /// Unsubscribes itself first, so this handler spawns a pet only on the first activation.
        /// </summary>
        private void Unit_OnActivated(InstanceUnit unit)
        {
            mUnit.OnActivated -= Unit_OnActivated;
            if (mServerData.PetInfoData != null)
            {
                new SpawnPet(this);
            }
        }

        private void Unit_OnRebirth(InstanceUnit unit)
        {
            if (mServerData.PetInfoData != null)
            {
                new SpawnPet(this);
            }
        }

        /// <summary>
        /// Creates the pet during construction; callers in this class do not keep the object. It
        /// writes the master's panel data into a clone of the pet template, places the pet at a
        /// random point within the master's body size plus the pet's, and leaves skill setup until
        /// the pet activates.
        /// </summary>
        public class SpawnPet
        {
            public SpawnPet(VirtualUnit master)
            {
                UnitInfo info = master.mUnit.Templates.getUnit(master.mServerData.PetInfoData.PetTemplateID);
                if (info != null)
                {
                    info = info.Clone() as UnitInfo;
                    HerosUnitData Data = (info.Properties as HerosUnitProperties).ServerData;
                    master.mProp.ServerData.CopyToPanelData(Data);
                    float born_x, born_y;
                    CommonLang.CMath.RandomPosInCycle(master.mUnit.RandomN, master.mUnit.X, master.mUnit.Y, master.mUnit.BodyBlockSize + info.BodySize, out born_x, out born_y);

                    InstancePet pet = master.mUnit.Parent.AddUnit(
                             info,
                             master.mUnit.Name + "_pet_" + info.Name,
                             master.mUnit.Force,
                             master.mServerData.PetInfoData.PetLevel,
                             born_x, born_y, master.mUnit.Direction, null) as InstancePet;
                    // Links the pet to its master and gives it a game-server info record carrying
                    // its template ID, level and master object ID.
                    if (pet != null)
                    {
                        pet.Master = master.mUnit;
                        HerosPetData petInfoData = new HerosPetData();
                        petInfoData.PetLevel = master.mServerData.PetInfoData.PetLevel;
                        petInfoData.MasterObjectID = master.mUnit.ID;

                        CommonAI.ZoneClient.SyncUnitInfo syncInfo = pet.GenSyncInfo();
                        pet.SetGameServerPlayerInfo(new CommonAI.ZoneServer.CreateUnitInfoR2B());
                        pet.GameServerPlayerInfo.UnitTemplateID = info.ID;
                        pet.GameServerPlayerInfo.UnitPropData = petInfoData;

                        pet.OnActivated += Pet_OnActivated;

                        FormatLog("初始化携带宠物 : {0}", info.Name);
                    }
                }
            }
            /// <summary>
            /// Runs once per pet, since it unsubscribes first. It reads both VirtualUnits through
            /// each unit's HerosUnitProperties, builds skills from the master's pet info, and
            /// installs them with no base skill, only the list.
            /// </summary>
            static void Pet_OnActivated(InstanceUnit unit)
            {
                unit.OnActivated -= Pet_OnActivated;
                InstancePet pet = unit as InstancePet;
                VirtualUnit master_unit = (pet.Master.Info.Properties as HerosUnitProperties).Virtual;
                VirtualUnit pet_unit = (pet.Info.Properties as HerosUnitProperties).Virtual;
                HerosUnitData.PetInfo info = master_unit.mServerData.PetInfoData;
                if (info != null)
                {
                    HerosCommon.Plugins.Skills.HerosBattleSkill.HerosInitPetSkill hero_skills_init = new HerosCommon.Plugins.Skills.HerosBattleSkill.HerosInitPetSkill(info, master_unit, pet_unit);
                    pet_unit.mCareerSkill = hero_skills_init.InitSkills();
                    if (pet_unit.mCareerSkill != null)
                    {
                        pet.InitSkills(null, pet_unit.mCareerSkill.Skills.ToArray());

                        FormatLog("初始化宠物技能: {0} ", CUtils.ListToString(pet_unit.mCareerSkill.Skills, ", ", "", ""));

                    }
                }
            }
        }


        /// <summary>
        /// Rebuilds every modifier from server data and zeroes the buff-driven ones, then clears
        /// shields, which fires their break callbacks. mBuffValues and mIsInvincible are left as
        /// they are.
        /// </summary>
        void InitVirtual()
        {
            mUnitLv = mUnit.Level;
            mAmmorType = mProp.AmmorType;
            mHealth = new TriggerProperty(mInfo.HealthPoint);
            mAttack = new TriggerProperty(mServerData.NormalAttack);
            mDefense = new TriggerProperty(mServerData.NormalDefense);
            mBreakDef = new TriggerProperty(mServerData.BreakDef);
            mCritical = new TriggerProperty(mServerData.Critical);
            mDuctility = new TriggerProperty(mServerData.Ductility);
            mHit = new TriggerProperty(mServerData.Hit);
            mDodge = new TriggerProperty(mServerData.Dodge);
            mAddDam = mServerData.AddDam;
            mMinDam = mServerData.MinDam;


            mIncDamPct = mServerData.IncDamPct;
            mDecDamPct = mServerData.DecDamPct;
            mVampirismPct = mServerData.NormalVampirismPct;
            mBreakDefPct = mServerData.BreakDefPct;
            mCritPct = mServerData.CritPct;
            mDecritPct = mServerData.DecritPct;
            mHitPct = mServerData.HitPct;
            mDodgePct = mServerData.DodgePct;
            mAddHP_Hit = 0;
            mAddHP_Attack = 0;
            mShield_Pct = 0;

            mDamageAdditionPct = 0f;
            mDamageAddPct = 0f;
            mPctDamagePct = 0f;

            mCriticalHarmAddPct = 0f;
            mCriticalHarmConditionAddPct = 0f;
            mIgnoreDefensePct = 0f;
            mMoveSpeedAddPct = 0f;
            mIronMaidenPct = 0f;
            mIronMaidenValue = 0f;
            mAvoidPct = 0f;
            mAvoidValue = 0f;

            ClearShields();
        }

        /// <summary>
        /// Entry point for incoming damage; it returns a whole number, rounded up. The attack type
        /// comes from the buff if present, else the skill, else the spell, and otherwise defaults
        /// to Player_Normal; together with this unit's armor type it picks a routine. Building or
        /// pet attacks on a building, and any pair outside the switch, leave the damage at 0.
        /// </summary>
        public int OnHit(VirtualUnit attacker, AttackSource source)
        {
            // An invincible unit reports no damage without running any routine or handler.
            if (mIsInvincible > 0)
            {
                source.OutIsDamage = false;
                return 0;
            }
            var attacker_attackProp = source.Attack.Properties as HerosAttackProperties;
            HerosAmmorType self_ammor_type = mAmmorType;
            HerosAttackType att_attackType = HerosAttackType.Player_Normal;
            if (source.FromBuff != null)
            {
                att_attackType = (source.FromBuff.Properties as HerosBuffProperties).AttackType;
            }
            else if (source.FromSkill != null)
            {
                att_attackType = (source.FromSkill.Properties as HerosSkillProperties).AttackType;
            }
            else if (source.FromSpell != null)
            {
                att_attackType = (source.FromSpell.Properties as HerosSpellProperties).AttackType;
            }

            float hit_damage = 0f;
            switch (att_attackType)
            {
                case HerosAttackType.Player_Normal:
                    switch (self_ammor_type)
                    {
                        case HerosAmmorType.Player_Light:
                            hit_damage = on_hit_player_vs_player(attacker, source);
                            break;
                        case HerosAmmorType.Building_Fortification:
                            hit_damage = on_hit_player_vs_building(attacker, source);
                            break;
                        case HerosAmmorType.Boss_Holy:
                            hit_damage = on_hit_player_vs_boss(attacker, source);
                            break;
                        case HerosAmmorType.Vehicle_Machine:
                            hit_damage = on_hit_player_vs_vehicle(attacker, source);
                            break;
                    }
                    break;
                case HerosAttackType.Vehicle_Chaos:
                    switch (self_ammor_type)
                    {
                        case HerosAmmorType.Player_Light:
                            hit_damage = on_hit_vehicle_vs_player(attacker, source);
                            break;
                        case HerosAmmorType.Building_Fortification:
                            hit_damage = on_hit_vehicle_vs_building(attacker, source);
                            break;
                        case HerosAmmorType.Boss_Holy:
                            hit_damage = on_hit_vehicle_vs_boss(attacker, source);
                            break;
                        case HerosAmmorType.Vehicle_Machine:
                            hit_damage = on_hit_vehicle_vs_vehicle(attacker, source);
                            break;
                    }
                    break;
                case HerosAttackType.Building_Peculiar:
                    switch (self_ammor_type)
                    {
                        case HerosAmmorType.Player_Light:
                            hit_damage = on_hit_building_vs_player(attacker, source);
                            break;
                        case HerosAmmorType.Building_Fortification:
                            break;
                        case HerosAmmorType.Boss_Holy:
                            hit_damage = on_hit_building_vs_boss(attacker, source);
                            break;
                        case HerosAmmorType.Vehicle_Machine:
                            hit_damage = on_hit_building_vs_vehicle(attacker, source);
                            break;
                    }
                    break;
                case HerosAttackType.Boss_Holy:
                    switch (self_ammor_type)
                    {
                        case HerosAmmorType.Player_Light:
                            hit_damage = on_hit_boss_vs_player(attacker, source);
                            break;
                        case HerosAmmorType.Building_Fortification:
                            hit_damage = on_hit_boss_vs_building(attacker, source);
                            break;
                        case HerosAmmorType.Boss_Holy:
                            hit_damage = on_hit_boss_vs_boss(attacker, source);
                            break;
                        case HerosAmmorType.Vehicle_Machine:
                            hit_damage = on_hit_boss_vs_vehicle(attacker, source);
                            break;
                    }
                    break;
                case HerosAttackType.Pet_Sprite:
                    switch (self_ammor_type)
                    {
                        case HerosAmmorType.Player_Light:
                            hit_damage = on_hit_pet_vs_player(attacker, source);
                            break;
                        case HerosAmmorType.Building_Fortification:
                            break;
                        case HerosAmmorType.Boss_Holy:
                            hit_damage = on_hit_pet_vs_boss(attacker, source);
                            break;
                        case HerosAmmorType.Vehicle_Machine:
                            hit_damage = on_hit_pet_vs_vehicle(attacker, source);
                            break;
                    }
                    break;
            }


            if (!attacker_attackProp.IsDontDoSkill)
            {
                attacker.OnTriggerSkillUpdate(1);
            }
            OnTriggerSkillUpdate(1);
            // A positive fraction becomes 1, so a landed hit costs at least one point; negative
            // values pass through unchanged.
            if (hit_damage > 0 && hit_damage < 1)
            {
                hit_damage = 1;
            }
            // Shields absorb first, then the percentage cut applies to what is left: 100 damage
            // through a 60-point shield and a 50% cut leaves 20. Any drop below the pre-shield
            // amount queues an absorb hit-text event.
            float fix_dam = hit_damage;
            DoShield(ref hit_damage);
            if (mShield_Pct != 0)
            {
                //蔓欧护盾
                hit_damage *= (1f - mShield_Pct / 100f);
            }
            if (hit_damage < fix_dam)
            {
                mUnit.queueEvent(new UnitHitTextEvent(mUnit.ID, attacker.mUnit.ID, UnitHitTextEvent.HitType.XiShou));
            }

            // Mana is granted on the reduced damage, before it is rounded up.
            GenManaHit(hit_damage);
            return (int)Math.Ceiling(hit_damage);
        }

        /// <summary>
        /// Forwards the trigger's template to this unit's trigger-start handlers, newest first.
        /// </summary>
        public void OnTriggerStart(InstanceUnit.TriggerState trigger, VirtualUnit target)
        {
            DoTriggerStart(trigger.Data, target);
        }

        /// <summary>
        /// Drops every registered passive handler when the unit is removed.
        /// </summary>
        public void OnUnitRemoved()
        {
            ClearPassives();
        }

        /// <summary>
        /// The killer gains this unit's ManaDeadDrop, but only when the killer is a player.
        /// </summary>
        public void OnUnitDead(VirtualUnit killer)
        {
            if (killer.mUnit.IsPlayer)
            {
                killer.mUnit.AddMP(mProp.ManaDeadDrop);
            }

        }

        public void OnHandleNetMessage(ObjectAction action)
        {
        }

        public void OnGotItem(ItemTemplate item)
        {
        }

        /// <summary>
        /// Applies every nonzero effect of the item in turn. Percentages are of max MP or max HP
        /// and truncated, so 15 on 1000 max HP heals 150. Up to three buffs are added by ID.
        /// </summary>
        public void OnUseItem(ItemTemplate item)
        {
            var prop = item.Properties as HerosItemProperties;
            if (prop.AddMP != 0)
            {
                mUnit.AddMP(prop.AddMP);
                FormatLog("获取道具：增加MP");
            }
            if (prop.AddHP != 0)
            {
                mUnit.AddHP(prop.AddHP);
                FormatLog("获取道具：增加HP");
            }
            if (prop.AddMP_Pct != 0f)
            {
                mUnit.AddMP((int)(prop.AddMP_Pct * mUnit.MaxMP / 100));
                FormatLog("获取道具：增加MP百分比");
            }
            if (prop.AddHP_Pct != 0f)
            {
                mUnit.AddHP((int)(prop.AddHP_Pct * mUnit.MaxHP / 100));
                FormatLog("获取道具：增加HP百分比");
            }
            if (prop.AddBuffID_0 != 0)
            {
                mUnit.AddBuff(prop.AddBuffID_0);
                FormatLog("获取道具：增加BUFF ID=" + prop.AddBuffID_0);
            }
            if (prop.AddBuffID_1 != 0)
            {
                mUnit.AddBuff(prop.AddBuffID_1);
                FormatLog("获取道具：增加BUFF ID=" + prop.AddBuffID_1);
            }
            if (prop.AddBuffID_2 != 0)
            {
                mUnit.AddBuff(prop.AddBuffID_2);
                FormatLog("获取道具：增加BUFF ID=" + prop.AddBuffID_2);
            }
        }

        /// <summary>
        /// Each Regist* call appends, so registering the same handler twice runs it twice. Only
        /// ClearPassives empties these lists.
        /// </summary>
        public void RegistOnHitBefore(IOnHitOther hit, IGameSkillData sk)
        {
            mOnHitBefore.Add(new OnHitOtherHandler(hit, sk));
        }

        public void RegistOnHitOther(IOnHitOther hit, IGameSkillData sk)
        {
            mOnHitOther.Add(new OnHitOtherHandler(hit, sk));
        }

        public void RegistOnHitDamage(IOnHitDamage hit, IGameSkillData sk)
        {
            mOnHitDamage.Add(new OnHitDamageHandler(hit, sk));
        }

        public void RegistOnTriggerStart(IOnTriggerStart tg, IGameSkillData sk)
        {
            mOnTriggerStart.Add(new OnTriggerStartHandler(tg, sk));
        }

        public void RegistTestTriggerStart(ITestTriggerStart tg, IGameSkillData sk)
        {
            mTestTriggerStart.Add(new TestTriggerStartHandler(tg, sk));
        }

        public void RegistOnBuffStart(IOnBuffStart tg, IGameSkillData sk)
        {
            mOnBuffStart.Add(new OnBuffStartHandler(tg, sk));
        }

        public void RegistTestLaunchBuff(ITestLaunchBuff tg, IGameSkillData sk)
        {
            mTestLaunchBuff.Add(new TestLaunchBuffHandler(tg, sk));
        }

        public void RegistTestLaunchSkill(ITestLaunchSkill tg, IGameSkillData sk)
        {
            mTestLaunchSkill.Add(new TestLaunchSkillHandler(tg, sk));
        }

        public void ClearPassives()
        {
            mOnHitOther.Clear();
            mOnHitDamage.Clear();
            mOnTriggerStart.Clear();
            mTestTriggerStart.Clear();
            mOnBuffStart.Clear();
            mTestLaunchBuff.Clear();
            mTestLaunchSkill.Clear();
            mOnHitBefore.Clear();
        }

        /// <summary>
        /// Pre-hit handlers are only notified. The call is skipped when the target is inactive.
        /// </summary>
        void DoHitBefore(float damage, VirtualUnit target, AttackSource source, bool isCritical)
        {
            if (target.mUnit.IsActive)
            {
                for (int i = mOnHitBefore.Count - 1; i >= 0; i--)
                {
                    OnHitOtherHandler h = mOnHitBefore[i];
                    h.m_hit(damage, target, this, source, h.m_skill, isCritical);
                }
            }
        }
        /// <summary>
        /// Chains the damage through the attacker's handlers, newest first, each receiving the last
        /// result. The chain is skipped entirely when the target is inactive, leaving the damage
        /// unchanged.
        /// </summary>
        float DoHitOther(float damage, VirtualUnit target, AttackSource source, bool isCritical)
        {
            if (target.mUnit.IsActive)
            {
                for (int i = mOnHitOther.Count - 1; i >= 0; i--)
                {
                    OnHitOtherHandler h = mOnHitOther[i];
                    damage = h.m_hit(damage, target, this, source, h.m_skill, isCritical);
                }
            }
            return damage;
        }

        /// <summary>
        /// Chains the damage through this unit's handlers in the same way, but the gate is whether
        /// the attacker is active.
        /// </summary>
        float DoHitDamage(float damage, VirtualUnit attacker, AttackSource source)
        {
            if (attacker.mUnit.IsActive)
            {
                for (int i = mOnHitDamage.Count - 1; i >= 0; i--)
                {
                    OnHitDamageHandler h = mOnHitDamage[i];
                    damage = h.m_hit(damage, this, attacker, source, h.m_skill);
                }
            }
            return damage;
        }

        void DoTriggerStart(UnitTriggerTemplate trigger, VirtualUnit target)
        {
            for (int i = mOnTriggerStart.Count - 1; i >= 0; i--)
            {
                OnTriggerStartHandler h = mOnTriggerStart[i];
                h.m_tg(this, target, trigger, h.m_skill);
            }
        }

        /// <summary>
        /// Every test handler must agree; the first false stops the walk and vetoes the trigger.
        /// With no handlers registered the answer is true.
        /// </summary>
        bool DoTestTriggerStart(UnitTriggerTemplate trigger, BaseTriggerEvent evt, AttackSource source)
        {
            for (int i = mTestTriggerStart.Count - 1; i >= 0; i--)
            {
                TestTriggerStartHandler h = mTestTriggerStart[i];
                if (!h.m_tg(this, trigger, evt, source, h.m_skill)) return false;
            }
            return true;
        }

        /// <summary>
        /// Returns true whatever happens, since the handlers only observe the buff.
        /// </summary>
        bool DoOnBuffStart(InstanceUnit.BuffState buff)
        {
            for (int i = mOnBuffStart.Count - 1; i >= 0; i--)
            { 
                OnBuffStartHandler h = mOnBuffStart[i];
                h.m_tg(this, buff, h.m_skill);
            }
            return true;
        }
        /// <summary>
        /// Runs on the target, so each of its handlers can veto a buff from sender; the first false
        /// ends the walk.
        /// </summary>
        bool DoTestLaunchBuff(BuffTemplate buff, VirtualUnit sender)
        {
            for (int i = mTestLaunchBuff.Count - 1; i >= 0; i--)
            {
                TestLaunchBuffHandler h = mTestLaunchBuff[i];
                if (!h.m_tg(this, buff, sender, h.m_skill)) return false;
            }
            return true;
        }

        /// <summary>
        /// The first handler that refuses the skill stops the walk and blocks the launch.
        /// </summary>
        bool DoTestLaunchSkill(CommonAI.Zone.Instance.InstanceUnit.SkillState skill)
        {
            for (int i = mTestLaunchSkill.Count - 1; i >= 0; i--)
            {
                TestLaunchSkillHandler h = mTestLaunchSkill[i];
                if (!h.m_tg(this, skill, h.m_skill))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Callback fired when a shield breaks or is cleared, receiving the sender given when the
        /// shield was created.
        /// </summary>
        public delegate void OnShieldBreak(object sender);

        /// <summary>
        /// A shield absorbs either a damage pool or a number of hits, chosen by constructor
        /// overload: a float value makes a pool, an int makes a hit counter.
        /// </summary>
        class ShieldObject
        {
            internal readonly object sender;
            internal readonly bool by_count;
            float damage_value;
            int damage_count;
            OnShieldBreak OnBreak;
            public ShieldObject(float value, object sender, OnShieldBreak callback)
            {
                this.by_count = false;
                this.damage_value = value;
                this.sender = sender;
                this.OnBreak = callback;
            }
            public ShieldObject(int count, object sender, OnShieldBreak callback)
            {
                this.by_count = true;
                this.damage_count = count;
                this.sender = sender;
                this.OnBreak = callback;
            }
            /// <summary>
            /// Fires the break callback at most once and then drops it, so a later break of the
            /// same shield stays silent.
            /// </summary>
            public void Clear()
            {
                if (this.OnBreak != null)
                {
                    this.OnBreak(this.sender);
                    this.OnBreak = null;
                }
            }
            /// <summary>
            /// 吸收伤害，减少伤害值
            /// </summary>
            /// <param name="damage"></param>
            /// <returns>该护盾是否被击破，请移除该护盾</returns>
            public bool TestDamage(ref float damage)
            {
                // A hit-count shield swallows the whole hit, however large, and breaks when its
                // count reaches zero.
                if (by_count)
                {
                    damage_count--;
                    damage = 0;
                    if (damage_count <= 0)
                    {
                        if (this.OnBreak != null)
                        {
                            this.OnBreak(this.sender);
                            this.OnBreak = null;
                        }
                        return true;
                    }
                    return false;
                }
                else
                {
                    // A pool shield subtracts the hit and passes on any excess: a pool of 100
                    // against 150 damage passes 50 to the next shield and breaks. A hit that
                    // exactly empties the pool also breaks it, passing on 0.
                    damage_value -= damage;
                    if (damage_value > 0)
                    {
                        damage = 0;
                        return false;
                    }
                    damage = -damage_value;
                    if (this.OnBreak != null)
                    {
                        this.OnBreak(this.sender);
                        this.OnBreak = null;
                    }
                    return true;
                }
            }
        }

        public void AddShieldByDamage(float value, object sender = null, OnShieldBreak callback = null)
        {
            mShields.Add(new ShieldObject(value, sender, callback));
        }

        public void AddShieldByHitCount(int count, object sender = null, OnShieldBreak callback = null)
        {
            mShields.Add(new ShieldObject(count, sender, callback));
        }

        /// <summary>
        /// Walks backward so removing by index keeps the remaining indexes valid. The count check
        /// stops the walk if a break callback has emptied the list.
        /// </summary>
        public void ClearShieldBySender(object sender)
        {
            for (int i = mShields.Count - 1; i >= 0; i--)
            {
                ShieldObject s = mShields[i];
                if (s.sender == sender)
                {
                    s.Clear();
                    if (mShields.Count == 0) break;
                    mShields.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Fires every shield's break callback, then empties the list.
        /// </summary>
        public void ClearShields()
        {
            for (int i = mShields.Count - 1; i >= 0; i--)
            {
                ShieldObject s = mShields[i];
                s.Clear();
                if (mShields.Count == 0)
                {
                    break;
                }
            }
            mShields.Clear();
        }

        /// <summary>
        /// Passes the damage through the shields from the newest backward, each taking what the
        /// previous one left. Broken shields are collected and removed after the walk, so indexes
        /// stay valid during it.
        /// </summary>
        void DoShield(ref float damage)
        {
            List<ShieldObject> cs = null;
            for (int i = mShields.Count - 1; i >= 0; i--)
            {
                ShieldObject s = mShields[i];
                if (s.TestDamage(ref damage))
                {
                    if (mShields.Count == 0)
                    {
                        cs = null;
                        break;
                    }
                    if (cs == null) cs = new List<ShieldObject>();
                    cs.Add(s);
                }
            }
            if (cs != null)
            {
                foreach (var s in cs)
                {
                    mShields.Remove(s);
                }
            }
        }

        /// <summary>
        /// Reinstalls the career skills and returns false when a set exists; returns true, doing
        /// nothing, when none was built.
        /// </summary>
        public bool TryResetSkill()
        {
            if (mCareerSkill != null)
            {
                mUnit.InitSkills(mCareerSkill.BaseSkill, mCareerSkill.Skills.ToArray());
                return false;
            }
            return true;
        }
        /// <summary>
        /// Asks the skill-launch handlers first. Once they allow it, a skill flagged CleanBuff
        /// clears this unit's buffs before reporting success.
        /// </summary>
        public bool TryLaunchSkill(InstanceUnit.SkillState skill)
        {
            if (DoTestLaunchSkill(skill))
            {
                var prop = skill.Data.Properties as HerosSkillProperties;
                if (prop.CleanBuff)
                {
                    mUnit.clearBuffs("code");
                }
                return true;
            }
            return false;
        }
        /// <summary>
        /// Allowed unless a trigger-start test handler vetoes it.
        /// </summary>
        public bool TryLaunchTrigger(UnitTriggerTemplate trigger, BaseTriggerEvent evt, AttackSource source)
        {
            if (!DoTestTriggerStart(trigger, evt, source))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Never refuses; it only swaps in a registered replacement with the same ID.
        /// </summary>
        public bool TryLaunchSpell(ref SpellTemplate spell)
        {
            SpellTemplate template;
            if (mTrySendSpell.TryGetValue(spell.ID, out template))
            {
                spell = template;
            }
            return true;
        }

        /// <summary>
        /// The target's buff tests run first and may veto. Once allowed, a replacement registered
        /// on this sender under the same ID takes the buff's place.
        /// </summary>
        public bool TrySendBuff(ref BuffTemplate buff, VirtualUnit target)
        {
            if (!target.DoTestLaunchBuff(buff, this))
            {
                return false;
            }
            BuffTemplate template;
            if (mTrySendBuff.TryGetValue(buff.ID, out template))
            {
                buff = template;
            }
            return true;
        }

        public void RegistSendBuff(BuffTemplate buff)
        {
            mTrySendBuff.Put(buff.ID, buff);
        }

        public void RegistSendSpell(SpellTemplate spell)
        {
            mTrySendSpell.Put(spell.ID, spell);
        }

        public BuffTemplate GetSendBuff(int templateID)
        {
            return mTrySendBuff.Get(templateID);
        }

        public SpellTemplate GetSendSpell(int templateID)
        {
            return mTrySendSpell.Get(templateID);
        }

        public System.Collections.Generic.ICollection<BuffTemplate> SendBuffs { get { return mTrySendBuff.Values; } }
        public System.Collections.Generic.ICollection<SpellTemplate> SendSpells { get { return mTrySendSpell.Values; } }

        /// <summary>
        /// A stat with a base value, a percent bonus and a flat bonus: base 100 with +10% and +5
        /// gives 115. Flat additions are truncated to int as they arrive, and GetValue truncates
        /// the total.
        /// </summary>
        class TriggerProperty
        {
            int mOriginalValue;
            float mAddPct;
            int mAddValue;
            public TriggerProperty(int original)
            {
                this.mOriginalValue = original;
            }
            public void AddPct(float pct)
            {
                mAddPct += pct;
            }
            public void AddValue(float value)
            {
                mAddValue += (int)value;
            }
            public int GetValue()
            {
                return (int)(mOriginalValue * (100f + mAddPct) / 100f + mAddValue);
            }
        }

        /// <summary>
        /// Pairs a handler with the skill data it was registered with; the Do* methods pass that
        /// data back on every call. The same pattern holds for the wrapper classes below.
        /// </summary>
        class OnHitOtherHandler
        {
            public readonly IOnHitOther m_hit;
            public readonly IGameSkillData m_skill;
            public OnHitOtherHandler(IOnHitOther hit, IGameSkillData skill)
            {
                this.m_hit = hit;
                this.m_skill = skill;
            }
        }

        class OnHitDamageHandler
        {
            public readonly IOnHitDamage m_hit;
            public readonly IGameSkillData m_skill;
            public OnHitDamageHandler(IOnHitDamage hit, IGameSkillData skill)
            {
                this.m_hit = hit;
                this.m_skill = skill;
            }
        }

        class OnTriggerStartHandler
        {
            public readonly IOnTriggerStart m_tg;
            public readonly IGameSkillData m_skill;
            public OnTriggerStartHandler(IOnTriggerStart tg, IGameSkillData skill)
            {
                this.m_tg = tg;
                this.m_skill = skill;
            }
        }

        class TestTriggerStartHandler
        {
            public readonly ITestTriggerStart m_tg;
            public readonly IGameSkillData m_skill;
            public TestTriggerStartHandler(ITestTriggerStart tg, IGameSkillData skill)
            {
                this.m_tg = tg;
                this.m_skill = skill;
            }
        }

        class OnBuffStartHandler
        {
            public readonly IOnBuffStart m_tg;
            public readonly IGameSkillData m_skill;
            public OnBuffStartHandler(IOnBuffStart tg, IGameSkillData skill)
            {
                this.m_tg = tg;
                this.m_skill = skill;
            }
        }

        class TestLaunchBuffHandler
        {
            public readonly ITestLaunchBuff m_tg;
            public readonly IGameSkillData m_skill;
            public TestLaunchBuffHandler(ITestLaunchBuff tg, IGameSkillData skill)
            {
                this.m_tg = tg;
                this.m_skill = skill;
            }
        }

        class TestLaunchSkillHandler
        {
            public readonly ITestLaunchSkill m_tg;
            public readonly IGameSkillData m_skill;
            public TestLaunchSkillHandler(ITestLaunchSkill tg, IGameSkillData skill)
            {
                this.m_tg = tg;
                this.m_skill = skill;
            }
        }

        /// <summary>
        /// Snapshot of one buff's stat changes per stack level, each a flat amount plus a percent
        /// of the unit's base server or template value, taken when the buff begins. Because the
        /// base is used, other active buffs do not change this buff's percent gains.
        /// </summary>
        class BuffValue
        {
            public readonly HerosBuffProperties buff_prop;
            public int HealthPoint;
            public int NormalAttack;
            public int NormalDefense;
            public int BreakDef;
            public int Critical;
            public int Ductility;
            public int AddDam;
            public int MinDam;
            public int Hit;
            public int Dodge;
            public int NormalVampirismPct;
            public int IncDamPct;
            public int DecDamPct;
            public int BreakDefPct;
            public int CritPct;
            public int DecritPct;
            public int HitPct;
            public int DodgePct;
            public float MoveSpeed;
            public int Level;

            public BuffValue(HerosBuffProperties buff_prop, VirtualUnit unit)
            {
                this.buff_prop = buff_prop;
                UnitInfo info = unit.mInfo;
                HerosUnitData Data = unit.mServerData;

                HealthPoint = TryGetAddPct(info.HealthPoint, buff_prop.HealthPoint_Pct, buff_prop.HealthPoint);
                NormalAttack = TryGetAddPct(Data.NormalAttack, buff_prop.NormalAttack_Pct, buff_prop.NormalAttack);
                NormalDefense = TryGetAddPct(Data.NormalDefense, buff_prop.NormalDefense_Pct, buff_prop.NormalDefense);
                BreakDef = TryGetAddPct(Data.BreakDef, buff_prop.BreakDef_Pct, buff_prop.BreakDef);
                Critical = TryGetAddPct(Data.Critical, buff_prop.Critical_Pct, buff_prop.Critical);
                Ductility = TryGetAddPct(Data.Ductility, buff_prop.Ductility_Pct, buff_prop.Ductility);
                AddDam = TryGetAddPct(Data.AddDam, buff_prop.AddDam_Pct, buff_prop.AddDam);
                MinDam = TryGetAddPct(Data.MinDam, buff_prop.MinDam_Pct, buff_prop.MinDam);
                Hit = TryGetAddPct(Data.Hit, buff_prop.Hit_Pct, buff_prop.Hit);
                Dodge = TryGetAddPct(Data.Dodge, buff_prop.Dodge_Pct, buff_prop.Dodge);
                NormalVampirismPct = TryGetAddPct(Data.NormalVampirismPct, buff_prop.NormalVampirismPct_Pct, buff_prop.NormalVampirismPct);
                IncDamPct = TryGetAddPct(Data.IncDamPct, buff_prop.IncDamPct_Pct, buff_prop.IncDamPct);
                DecDamPct = TryGetAddPct(Data.DecDamPct, buff_prop.DecDamPct_Pct, buff_prop.DecDamPct);
                BreakDefPct = TryGetAddPct(Data.BreakDefPct, buff_prop.BreakDefPct_Pct, buff_prop.BreakDefPct);
                CritPct = TryGetAddPct(Data.CritPct, buff_prop.CritPct_Pct, buff_prop.CritPct);
                DecritPct = TryGetAddPct(Data.DecritPct, buff_prop.DecritPct_Pct, buff_prop.DecritPct);
                HitPct = TryGetAddPct(Data.HitPct, buff_prop.HitPct_Pct, buff_prop.HitPct);
                DodgePct = TryGetAddPct(Data.DodgePct, buff_prop.DodgePct_Pct, buff_prop.DodgePct);
                MoveSpeed = TryGetAddPctF(info.MoveSpeedSEC, buff_prop.MoveSpeed_Pct, buff_prop.MoveSpeed);
            }

            /// <summary>
            /// Flat value plus a rounded percent of the base: base 1000 at 5% with +20 gives 70.
            /// </summary>
            static int TryGetAddPct(int max, float pct, int add_value)
            {
                int r = add_value;
                if (pct != 0)
                {
                    r += (int)Math.Round(max * (pct / 100));
                }
                return r;
            }



            /// <summary>
            /// Same as TryGetAddPct for floats, without rounding: base 5 at 10% with +1 gives 1.5.
            /// </summary>
            static float TryGetAddPctF(float max, float pct, float add_value)
            {
                float r = add_value;
                if (pct != 0)
                {
                    r += max * (pct / 100);
                }
                return r;
            }

        }

        /// <summary>
        /// Notifies the buff-start handlers, then applies the buff's stats only when this template
        /// ID has no stored value yet, so further starts of the same ID while one is stored change
        /// nothing. Every change is multiplied by the stack level, which is OverlayLevel + 1.
        /// </summary>
        public void OnBuffBegin(InstanceUnit.BuffState state)
        {
            DoOnBuffStart(state);
            BuffTemplate template = state.Data;
            HerosBuffProperties prop = state.Data.Properties as HerosBuffProperties;
            int level = state.OverlayLevel + 1;
            BuffValue value;
            if (!mBuffValues.ContainsKey(template.ID) && level > 0)
            {
                value = new BuffValue(prop, this);
                value.Level = level;


                this.mHealth.AddValue(value.HealthPoint * level);

                // Max HP is recomputed from the health stat right after its flat change.
                mUnit.MaxHP = this.mHealth.GetValue();
                this.mAttack.AddValue(value.NormalAttack * level);
                this.mDefense.AddValue(value.NormalDefense * level);
                this.mBreakDef.AddValue(value.BreakDef * level);
                this.mCritical.AddValue(value.Critical * level);
                this.mDuctility.AddValue(value.Ductility * level);
                this.mHit.AddValue(value.Hit * level);
                this.mDodge.AddValue(value.Dodge * level);
                mAddDam += value.AddDam * level;
                mMinDam += value.MinDam * level;
                mIncDamPct += value.IncDamPct * level;
                mDecDamPct += value.DecDamPct * level;
                mVampirismPct += value.NormalVampirismPct * level;
                mBreakDefPct += value.BreakDefPct * level;
                mCritPct += value.CritPct * level;
                mDecritPct += value.DecritPct * level;
                mHitPct += value.HitPct * level;
                mDodgePct += value.DodgePct * level;
                mAddHP_Attack += prop.AddHP_Attack * level;
                mAddHP_Hit += prop.AddHP_Hit * level;
                mShield_Pct += prop.DamageShield_Pct * level;

                // The speed bonus becomes a percent of the template speed: +1 on speed 5 at level
                // 2 adds 40. The running total, not just this buff's share, is passed to the unit.
                if (value.MoveSpeed != 0f && this.mInfo.MoveSpeedSEC > 0)
                {
                    this.mMoveSpeedAddPct += 100f * value.MoveSpeed / this.mInfo.MoveSpeedSEC * level;
                    this.mUnit.AddMoveSpeedPct(this.mMoveSpeedAddPct);
                }


                if (prop.IronMaidenNormal != 0f)
                {
                    mIronMaidenPct += prop.IronMaidenNormal * level;
                }
                // A stoic buff sets the unit's non-block time to the buff's lifetime.
                if (prop.IsStoic)
                {
                    mUnit.SetNoneBlockTimeMS(template.LifeTimeMS);
                }

                // A hit-count shield takes precedence when both shield kinds are set. The buff
                // template is the shield's sender, so a break removes that buff and OnBuffEnd can
                // find the shield by the same sender.
                if (prop.DamageShield_HitCount > 0)
                {
                    int hit_count = prop.DamageShield_HitCount * level;
                    OnShieldBreak callback = (object sender) => { var b = sender as BuffTemplate; this.mUnit.removeBuff(b.ID, "code"); };
                    AddShieldByHitCount(hit_count, template, callback);
                }
                else if (prop.DamageShield > 0)
                {
                    float value_ = prop.DamageShield * level;
                    OnShieldBreak callback = (object sender) => { var b = sender as BuffTemplate; this.mUnit.removeBuff(b.ID, "code"); };
                    AddShieldByDamage(value_, template, callback);
                }
                if (prop.IsInvincible)
                {
                    this.mIsInvincible++;
                }
                if (prop.IsChangeAmmor)
                {
                    this.mAmmorType = prop.ChangeAmmorType;
                }

                // Stored last; OnBuffEnd reverses exactly this entry.
                mBuffValues.Add(template.ID, value);
            }
        }

        public void OnBuffUpdate(InstanceUnit.BuffState buff, int time)
        {
        }

        /// <summary>
        /// Reverses the stored buff values using the stack level they were applied at. Nothing is
        /// done for ids never applied.
        /// </summary>
        public void OnBuffEnd(InstanceUnit.BuffState state)
        {
            BuffTemplate template = state.Data;
            HerosBuffProperties prop = state.Data.Properties as HerosBuffProperties;
            // Uses the level stored at start, so a change in stack count in between does not skew
            // the reversal.
            var value = mBuffValues.RemoveByKey(template.ID);
            if (value != null)
            {
                int level = value.Level;
                this.mHealth.AddValue(-value.HealthPoint * level);
                mUnit.MaxHP = this.mHealth.GetValue();
                this.mAttack.AddValue(-value.NormalAttack * level);
                this.mDefense.AddValue(-value.NormalDefense * level);
                this.mBreakDef.AddValue(-value.BreakDef * level);
                this.mCritical.AddValue(-value.Critical * level);
                this.mDuctility.AddValue(-value.Ductility * level);
                this.mHit.AddValue(-value.Hit * level);
                this.mDodge.AddValue(-value.Dodge * level);
                mAddDam -= value.AddDam * level;
                mMinDam -= value.MinDam * level;
                mIncDamPct -= value.IncDamPct * level;
                mDecDamPct -= value.DecDamPct * level;
                mVampirismPct -= value.NormalVampirismPct * level;
                mBreakDefPct -= value.BreakDefPct * level;
                mCritPct -= value.CritPct * level;
                mDecritPct -= value.DecritPct * level;
                mHitPct -= value.HitPct * level;
                mDodgePct -= value.DodgePct * level;
                mAddHP_Attack -= prop.AddHP_Attack * level;
                mAddHP_Hit -= prop.AddHP_Hit * level;
                mShield_Pct -= prop.DamageShield_Pct * level;

                if (value.MoveSpeed != 0f && this.mInfo.MoveSpeedSEC > 0)
                {
                    this.mMoveSpeedAddPct -= 100f * value.MoveSpeed / this.mInfo.MoveSpeedSEC * level;
                    this.mUnit.AddMoveSpeedPct(this.mMoveSpeedAddPct);
                }

                // Either shield kind is removed by sender, and ClearShieldBySender fires the break
                // callback of any such shield still present.
                if (prop.DamageShield != 0)
                {
                    ClearShieldBySender(template);
                }
                if (prop.DamageShield_HitCount != 0)
                {
                    ClearShieldBySender(template);
                }

                if (prop.IronMaidenNormal != 0f)
                {
                    mIronMaidenPct -= prop.IronMaidenNormal * level;
                }

                if (prop.IsInvincible)
                {
                    this.mIsInvincible--;
                }
                // Armor goes back to the template armor type.
                if (prop.IsChangeAmmor)
                {
                    this.mAmmorType = mProp.AmmorType;
                }
            }
        }

        public void OnTriggerSkillStart(System.Random random, bool isAttacker, VirtualUnit other)
        {
        }

        public void OnTriggerSkillUpdate(int time)
        {
        }

        /// <summary>
        /// After NA the values run consecutively from 30 to 74.
        /// </summary>
        public enum TriggerSkillId : int
        {
            NA = 0,
            JZ_22_Vertigo = 30,
            JZ_23_Repel = 31,
            JZ_24_Slow = 32,
            JZ_25_Down = 33,
            JZ_26_Fly = 34,
            XL_27_AddAttack = 35,
            XL_28_AddDefense = 36,
            XL_29_AddResist = 37,
            XL_30_AddDuctility = 38,
            XL_31_AddCritical = 39,
            XL_32_AddCriticalOdds = 40,
            XL_33_AddPenetration = 41,
            XL_34_AddCriticalHarm = 42,
            XL_35_AddVampirism = 43,
            XL_36_AddMoveSpeed = 44,
            XL_37_AddAll = 45,
            HS_39_AddCoolDownReduce = 46,
            XJ_40_Reduction = 47,
            XJ_41_ReductionValue = 48,
            XJ_42_Rebound = 49,
            XJ_43_ReboundValue = 50,
            XJ_44_Reduction = 51,
            XJ_45_ReductionValue = 52,
            XJ_46_Rebound = 53,
            XJ_47_ReboundValue = 54,
            XJ_48_TriggerSkill_HD = 55,
            XJ_49_Invincible = 56,
            WQ_50_IgnoreDefense = 57,
            WQ_51_TriggerSkill_SDL = 58,
            WQ_52_TriggerSkill_YS = 59,
            WQ_53_PctDamage = 60,
            WQ_54_ConditionDamage = 61,
            WQ_55_TriggerSkill_ZS = 62,
            WQ_56_TriggerSkill_BH = 63,
            WQ_57_CoolDown = 64,
            BD_58_ConditionCriticalHarm = 65,
            BD_59_ReduceDefense = 66,
            BD_60_AddMoveSpeed = 67,
            BD_61_ConditionInvincible = 68,
            BD_62_AddDefense = 69,
            BD_63_ConditionAddMoveSpeed = 70,
            BD_64_TriggerSkill_BS = 71,
            BD_65_Critical = 72,
            BD_66_DamageAddPct = 73,
            BD_67_DamageAddPct = 74,
        }
    }
}
