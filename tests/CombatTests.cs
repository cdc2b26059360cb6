/*
 * Tests for the hero battle formula (Host.Formula) and the unit hooks on VirtualUnit, run against
 * real units in an editor scene. Each of the ten tests starts with its own World.Scene() and
 * builds its units, buffs and templates inside it. Most tests hit with Host.Formula.OnHit or
 * Host.Hit and compare the result with Expected, which mirrors the damage steps for World.Attacker
 * against World.Target. Buffs are registered through World.Buff and removed again inside a test
 * when a later step must see the unbuffed numbers.
 */
using System;
using System.Linq;
using CommonAI.Zone;
using CommonAI.Zone.Instance;
using CommonAI.Zone.Instance.Formula;
using CommonAI.Zone.ZoneEditor;
using Example;
using HerosCommon.BattleMessage;
using HerosCommon.Plugins;
using HerosCommon.Plugins.Skills;
using Xunit;

namespace HerosCommon.Tests
{
    public class CombatTests
    {
        /// <summary>
        /// on_hit_unit_vs_unit for World.Attacker on World.Target with the given attack and roll.
        /// </summary>
        static int Expected(int attack, double roll = 0.5, float critical = 1)
        {
            // The spread factor is 1 - range + roll * 2 * range, so a roll of 0.5 leaves the 200
            // from attack 300 (300 - 100) unchanged up to float rounding, and a roll of 0 gives
            // the low end, 1 - range.
            float range = HerosConfig.Instance.BATTLE_DAMAGE_FIX_RANGE;
            float damage = attack - 100;
            damage *= (float)(1f - range + roll * range * 2);
            // The ceiling comes before the critical multiplier, so a critical hit scales a whole
            // number; changing the order shifts results by up to one point.
            damage = (float)Math.Ceiling(damage) * critical;
            damage *= 1f * 1.5f;
            damage = damage * (1f + (20 - 10) / 100f) + (10 - 5);
            damage += 40;
            // A second ceiling rounds the sum up, so the expected damage is always an int rounded
            // toward the larger value.
            return (int)Math.Ceiling(damage);
        }

        static AttackSource Source(InstanceUnit attacker)
        {
            // Each call builds a fresh AttackSource because OnHit writes its results, such as
            // OutIsCritical and OutIsDamage, back into the source, and the tests read them after
            // the hit.
            return Host.Source(attacker, 0);
        }

        [Fact]
        public void HitDamageFollowsTheFormula()
        {
            EditorScene scene = World.Scene();
            InstanceUnit attacker = World.Attacker(scene);
            InstanceUnit target = World.Target(scene);
            // Host.Hit returns the damage dealt, and the next assertion expects it to come off a
            // target that starts with 1000 HP.
            int damage = Host.Hit(attacker, target, 0);
            Assert.Equal(Expected(300), damage);
            Assert.Equal(1000 - damage, target.CurrentHP);
        }

        [Fact]
        public void AttackTypeAgainstArmourType()
        {
            EditorScene scene = World.Scene();
            InstanceUnit building = World.Unit(scene, new HerosUnitProperties { AmmorType = HerosAmmorType.Building_Fortification }, UnitInfo.UnitType.monster, World.BUILDING_SKILL);
            InstanceUnit target = World.Target(scene);
            // A unit with Building_Fortification armour deals a percentage of the target's 1000
            // max HP, gets 0 when it hits itself, and takes the fixed building damage when the
            // target hits it.
            Assert.Equal(HerosConfig.Instance.BATTLE_BUILDING_HIT_PLAYER_MAX_HP_PCT_DAMAGE * 1000 / 100, Host.Formula.OnHit(building, Source(building), target));
            Assert.Equal(0, Host.Formula.OnHit(building, Source(building), building));
            Assert.Equal(HerosConfig.Instance.BATTLE_PLAYER_HIT_BUILDING_FIXED_DAMAGE, Host.Formula.OnHit(target, Source(target), building));
        }

        [Fact]
        public void DodgeAndCriticalRolls()
        {
            EditorScene scene = World.Scene();
            InstanceUnit attacker = World.Attacker(scene);
            InstanceUnit target = World.Target(scene);
            // The rolls are drawn from the target's RandomN: with it fixed at 0, the spread uses
            // roll 0 and the extra 50 critical percent succeeds, so the expected value is
            // Expected(300, 0, critical rate).
            target.RandomN = new FixedRandom(0);
            World.Virtual(attacker).AddCritPct(50);
            AttackSource source = Source(attacker);
            Assert.Equal(Expected(300, 0, HerosConfig.Instance.BATTLE_CRITICAL_RATE), Host.Formula.OnHit(attacker, source, target));
            Assert.True(source.OutIsCritical);

            HerosUnitProperties prop = new HerosUnitProperties();
            // With a roll of 0 against Dodge 2000 the hit is dodged: damage is 0 and the last
            // UnitHitTextEvent is ShanBi for the dodger.
            prop.ServerData.Dodge = 2000;
            InstanceUnit dodger = World.Unit(scene, prop);
            dodger.RandomN = new FixedRandom(0);
            Assert.Equal(0, Host.Formula.OnHit(attacker, Source(attacker), dodger));
            UnitHitTextEvent text = scene.Events.OfType<UnitHitTextEvent>().Last();
            Assert.Equal((int)UnitHitTextEvent.HitType.ShanBi, text.HitText);
            Assert.Equal(dodger.ID, text.ObjectID);
        }

        [Fact]
        public void InvincibleAndShields()
        {
            EditorScene scene = World.Scene();
            InstanceUnit attacker = World.Attacker(scene);
            InstanceUnit target = World.Target(scene);
            target.AddBuff(World.Buff(8001, new HerosBuffProperties { IsInvincible = true }));
            AttackSource source = Source(attacker);
            // An invincible target takes 0 and the source reports no damage; the buff is removed
            // so the shield steps below hit normally.
            Assert.Equal(0, Host.Formula.OnHit(attacker, source, target));
            Assert.False(source.OutIsDamage);
            target.removeBuff(8001, "test");

            target.AddBuff(World.Buff(8002, new HerosBuffProperties { DamageShield = 100 }));
            // A 100-point shield takes exactly 100 from the hit, is used up and removed, and the
            // hit text becomes XiShou.
            Assert.Equal(Expected(300) - 100, Host.Formula.OnHit(attacker, Source(attacker), target));
            Assert.Null(target.GetBuffByID(8002));
            Assert.Equal((int)UnitHitTextEvent.HitType.XiShou, scene.Events.OfType<UnitHitTextEvent>().Last().HitText);

            target.AddBuff(World.Buff(8003, new HerosBuffProperties { DamageShield_HitCount = 2 }));
            // A shield with two hits absorbs two whole hits and is removed after the second, so
            // the third deals full damage.
            Assert.Equal(0, Host.Formula.OnHit(attacker, Source(attacker), target));
            Assert.NotNull(target.GetBuffByID(8003));
            Assert.Equal(0, Host.Formula.OnHit(attacker, Source(attacker), target));
            Assert.Null(target.GetBuffByID(8003));
            Assert.Equal(Expected(300), Host.Formula.OnHit(attacker, Source(attacker), target));
        }

        [Fact]
        public void LifeStealReflectionAndMana()
        {
            EditorScene scene = World.Scene();
            InstanceUnit attacker = World.Attacker(scene);
            InstanceUnit target = World.Target(scene, UnitInfo.UnitType.player);
            // The attacker is brought down to 500 HP so the heal from life steal is visible and
            // not capped at max HP.
            attacker.ReduceHP(500, target);
            attacker.AddBuff(World.Buff(8004, new HerosBuffProperties { NormalVampirismPct = 1000 }));
            int damage = Host.Formula.OnHit(attacker, Source(attacker), target);
            // NormalVampirismPct is counted in ten-thousandths of the damage: 1000 heals a tenth,
            // truncated to an int.
            Assert.Equal(500 + (int)(1000f * damage / 10000f), attacker.CurrentHP);
            // A player target gains mana from the damage it takes, damage * 100 / 10 / 1000
            // rounded up.
            Assert.Equal((int)Math.Ceiling(damage * 100f / 10 / 1000), target.CurrentMP);

            // The life steal buff goes first so no heal offsets the reflected damage checked
            // below.
            attacker.removeBuff(8004, "test");
            target.AddBuff(World.Buff(8005, new HerosBuffProperties { IronMaidenNormal = 50 }));
            int before = attacker.CurrentHP;
            damage = Host.Formula.OnHit(attacker, Source(attacker), target);
            // IronMaidenNormal 50 sends half the damage, truncated, back to the attacker.
            Assert.Equal(before - (int)(damage * 50 / 100f), attacker.CurrentHP);
        }

        [Fact]
        public void BuffsRaiseAndRestoreStatsByLevel()
        {
            EditorScene scene = World.Scene();
            InstanceUnit attacker = World.Attacker(scene);
            InstanceUnit target = World.Target(scene);
            // The template is only registered here and then added by ID twice, so the second
            // AddBuff stacks onto the first.
            World.Buff(8010, new HerosBuffProperties { NormalAttack_Pct = 50, MoveSpeed_Pct = 50 }, false, 3);
            attacker.AddBuff(8010);
            // NormalAttack_Pct 50 raises the attack of 300 by 150 at the first level; move speed
            // goes from 4 to 6.
            Assert.Equal(Expected(450), Host.Formula.OnHit(attacker, Source(attacker), target));
            Assert.Equal(6, attacker.MoveSpeedSEC);
            attacker.AddBuff(8010);
            // OverlayLevel counts from 0, so the stacked buff reads 1 and attack reaches 600, 150
            // per level.
            Assert.Equal(1, attacker.GetBuffByID(8010).OverlayLevel);
            Assert.Equal(Expected(600), Host.Formula.OnHit(attacker, Source(attacker), target));
            attacker.removeBuff(8010, "test");
            Assert.Equal(Expected(300), Host.Formula.OnHit(attacker, Source(attacker), target));
            Assert.Equal(4, attacker.MoveSpeedSEC);
            // A BuffState held outside the unit is begun at level 0, begun again at level 2 and
            // ended once; attack is back at 300, so the single end undoes what both begins added.
            InstanceUnit.BuffState held = new InstanceUnit.BuffState { Data = World.Templates.getBuff(8010) };
            Host.Formula.OnBuffBegin(attacker, held, attacker);
            held.OverlayLevel = 2;
            Host.Formula.OnBuffBegin(attacker, held, attacker);
            Host.Formula.OnBuffEnd(attacker, held, "test");
            Assert.Equal(Expected(300), Host.Formula.OnHit(attacker, Source(attacker), target));

            target.AddBuff(World.Buff(8011, new HerosBuffProperties { IsChangeAmmor = true, ChangeAmmorType = HerosAmmorType.Building_Fortification }));
            // A buff that changes the target's armour to Building_Fortification makes the attacker
            // deal only the fixed building damage until it is removed.
            Assert.Equal(HerosConfig.Instance.BATTLE_PLAYER_HIT_BUILDING_FIXED_DAMAGE, Host.Formula.OnHit(attacker, Source(attacker), target));
            target.removeBuff(8011, "test");
            Assert.Equal(Expected(300), Host.Formula.OnHit(attacker, Source(attacker), target));
        }

        [Fact]
        public void BuffRefusalsAndReplacement()
        {
            EditorScene scene = World.Scene();
            InstanceUnit sender = World.Attacker(scene);
            InstanceUnit boss = World.Unit(scene, new HerosUnitProperties { IgnoreStun = true });
            InstanceUnit target = World.Target(scene);
            World.Buff(8020, new HerosBuffProperties(), true);
            World.Buff(8021, new HerosBuffProperties { MoveSpeed = 1 });
            foreach (int id in new int[] { 8020, 8021 })
            {
                // The IgnoreStun boss refuses both buffs while the plain target keeps them, and
                // the target ends up stunned.
                boss.AddBuff(id, sender);
                target.AddBuff(id, sender);
                Assert.Null(boss.GetBuffByID(id));
                Assert.NotNull(target.GetBuffByID(id));
            }
            Assert.True(target.IsStun);

            // A buff test hook that returns false for 8022 blocks only that buff.
            World.Virtual(target).RegistTestLaunchBuff((unit, buff, from, sk) => buff.ID != 8022, new GameSkill());
            target.AddBuff(World.Buff(8022, new HerosBuffProperties()), sender);
            Assert.Null(target.GetBuffByID(8022));

            BuffTemplate replacement = new BuffTemplate { ID = 8023, Properties = new HerosBuffProperties { NormalAttack = 7 } };
            // A registered send buff with the same ID replaces the template the sender passes, so
            // the target holds the replacement's Data.
            World.Virtual(sender).RegistSendBuff(replacement);
            target.AddBuff(World.Buff(8023, new HerosBuffProperties()), sender);
            Assert.Same(replacement, target.GetBuffByID(8023).Data);
        }

        [Fact]
        public void LaunchChecks()
        {
            EditorScene scene = World.Scene();
            InstanceUnit unit = World.Attacker(scene);
            VirtualUnit virtualUnit = World.Virtual(unit);
            SkillTemplate clean = Host.Skill(7003);
            clean.Properties = new HerosSkillProperties { CleanBuff = true };
            unit.AddBuff(World.Buff(8030, new HerosBuffProperties()));
            // A CleanBuff skill launches and strips every buff from the caster.
            Assert.True(Host.Formula.TryLaunchSkill(unit, new InstanceUnit.SkillState { Data = clean, ID = clean.ID }));
            Assert.Empty(unit.Buffs);
            // Once a launch test hook rejects skill 7003, the same launch returns false.
            virtualUnit.RegistTestLaunchSkill((u, skill, sk) => skill.ID != 7003, new GameSkill());
            Assert.False(Host.Formula.TryLaunchSkill(unit, new InstanceUnit.SkillState { Data = clean, ID = clean.ID }));

            SpellTemplate spell = new SpellTemplate { ID = 1 };
            SpellTemplate registered = new SpellTemplate { ID = 1, LifeTimeMS = 9 };
            virtualUnit.RegistSendSpell(registered);
            // TryLaunchSpell swaps the spell passed by ref for the one registered with the same
            // ID.
            Assert.True(Host.Formula.TryLaunchSpell(unit, ref spell));
            Assert.Same(registered, spell);

            UnitTriggerTemplate trigger = new UnitTriggerTemplate { ID = 3 };
            Assert.True(Host.Formula.TryLaunchTrigger(unit, trigger, null, null));
            UnitTriggerTemplate started = null;
            virtualUnit.RegistTestTriggerStart((u, t, evt, source, sk) => false, new GameSkill());
            virtualUnit.RegistOnTriggerStart((u, target, t, sk) => started = t, new GameSkill());
            // With no hooks a trigger passes; after a start test returning false it is refused,
            // while OnTriggerStart still hands the trigger to the start hook.
            Assert.False(Host.Formula.TryLaunchTrigger(unit, trigger, null, null));
            Host.Formula.OnTriggerStart(unit, new InstanceUnit.TriggerState { Data = trigger }, unit);
            Assert.Same(trigger, started);

            UnitInfo info = null;
            string name = null;
            Assert.True(Host.Formula.TrySummonUnit(unit, new SummonUnit(), ref info, ref name));
            Assert.True(Host.Formula.TryResetSkill(unit));
            InstanceUnit player = Host.AddUnit(scene, Host.PLAYER, 0, 0);
            player.InitSkills(null, new SkillTemplate[0]);
            // For the player, TryResetSkill returns false, yet afterwards the player has
            // PLAYER_ATTACK as base skill and a non-empty skill list, though InitSkills was given
            // none.
            Assert.False(Host.Formula.TryResetSkill(player));
            Assert.Equal(Host.PLAYER_ATTACK, player.BaseSkill.ID);
            Assert.NotEmpty(player.Skills);
        }

        [Fact]
        public void ItemUseRaisesHpMpAndAddsBuffs()
        {
            EditorScene scene = World.Scene();
            InstanceUnit unit = World.Attacker(scene);
            // HP drops to 400 of 1000, leaving room for both the flat and the percentage heal.
            unit.ReduceHP(600, unit);
            HerosItemProperties prop = new HerosItemProperties { AddHP = 100, AddHP_Pct = 10, AddMP = 10, AddMP_Pct = 20 };
            prop.AddBuffID_0 = World.Buff(8040, new HerosBuffProperties());
            prop.AddBuffID_1 = World.Buff(8041, new HerosBuffProperties());
            prop.AddBuffID_2 = World.Buff(8042, new HerosBuffProperties());
            Host.Formula.OnUseItem(unit, new ItemTemplate { Properties = prop }, unit);
            // AddHP 100 plus AddHP_Pct 10 of 1000 max HP gives 600.
            Assert.Equal(400 + 100 + 100, unit.CurrentHP);
            // MP starts at 0 here: 10 flat plus 20 from AddMP_Pct 20 gives 30.
            Assert.Equal(10 + 20, unit.CurrentMP);
            Assert.Equal(new int[] { 8040, 8041, 8042 }, unit.Buffs.Select(b => b.Data.ID));
        }

        [Fact]
        public void DeathGivesManaToPlayerKillersAndRemovalClearsHooks()
        {
            EditorScene scene = World.Scene();
            InstanceUnit player = Host.AddUnit(scene, Host.PLAYER, 0, 0);
            InstanceUnit monster = Host.AddUnit(scene, Host.MONSTER, 1, 3);
            InstanceUnit other = Host.AddUnit(scene, Host.MONSTER, 1, 3);
            other.MaxMP = 100;
            monster.ReduceHP(monster.MaxHP, other);
            // A monster killer gains no mana, even with room for 100 MP.
            Assert.Equal(0, other.CurrentMP);
            monster = Host.AddUnit(scene, Host.MONSTER, 1, 3);
            monster.ReduceHP(monster.MaxHP, player);
            // A player killer gains 30 MP from the kill.
            Assert.Equal(30, player.CurrentMP);

            InstanceUnit attacker = World.Attacker(scene);
            InstanceUnit target = World.Target(scene);
            scene.Update();
            int calls = 0;
            // The hook only counts calls and passes the damage through unchanged.
            World.Virtual(attacker).RegistOnHitOther((damage, hitted, from, source, sk, critical) => { calls++; return damage; }, new GameSkill());
            Host.Hit(attacker, target, 0);
            Host.Formula.OnUnitRemoved(attacker);
            Host.Hit(attacker, target, 0);
            // OnUnitRemoved clears the attacker's hooks, so only the hit before removal is
            // counted.
            Assert.Equal(1, calls);
        }
    }
}
