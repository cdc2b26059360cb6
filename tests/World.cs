/*
 * Shared test fixture: the static constructor starts the plug-in host from the data folder once
 * and registers two skill templates. The helpers then add buffs, create scenes and spawn units,
 * all against that same template set. Every spawned unit gets a fixed random source, so combat
 * rolls are repeatable. Tests run serially because they all share this state.
 */
using System;
using System.IO;
using CommonAI.Zone;
using CommonAI.Zone.Instance;
using CommonAI.Zone.Instance.Formula;
using CommonAI.Zone.ZoneEditor;
using Example;
using HerosCommon.Plugins;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace HerosCommon.Tests
{
    /// <summary>
    /// One host for the whole run, since the plug-in loads its tables and skill templates once.
    /// </summary>
    static class World
    {
        /// <summary>
        /// Skill ids registered in the static constructor; Unit uses SKILL unless told otherwise.
        /// </summary>
        public const int SKILL = 7001;
        public const int BUILDING_SKILL = 7002;

        public static readonly string DataRoot = Path.Combine(AppContext.BaseDirectory, "data");
        public static readonly TemplateManager Templates;

        public static IFormula Formula { get { return Host.Formula; } }

        /// <summary>
        /// This runs once, on first use of any member, so every test sees the same Templates
        /// instance.
        /// </summary>
        static World()
        {
            Templates = Host.Start(DataRoot);
            SkillTemplate skill = Host.Skill(SKILL);
            // Properties are set before Templates.Add, so the registered template carries them:
            // ratio 150 and attack 40 here, and only the building attack type for BUILDING_SKILL.
            skill.Properties = new HerosSkillProperties { SkillRatioPrecent = 150, SkillAttack = 40 };
            Templates.Add(skill);
            skill = Host.Skill(BUILDING_SKILL);
            skill.Properties = new HerosSkillProperties { AttackType = HerosAttackType.Building_Peculiar };
            Templates.Add(skill);
        }

        public static EditorScene Scene(int level = 1)
        {
            // Each call makes a fresh scene over the shared templates; level becomes the default
            // level of units added to it.
            return new EditorScene(Templates, new SceneData { ID = 1, DefaultUnitLevel = level });
        }

        /// <summary>
        /// Adds a buff template with the given properties under id.
        /// </summary>
        public static int Buff(int id, HerosBuffProperties prop, bool stun = false, byte overlay = 1)
        {
            // Returns id so a test can register the buff and use its id in one expression.
            Templates.Add(new BuffTemplate { ID = id, Properties = prop, MakeStun = stun, MaxOverlay = overlay });
            return id;
        }

        /// <summary>
        /// A unit of a template that monster.csv lacks, so its server data stands; rolls are fixed
        /// at 0.5 (no dodge, no critical, no spread).
        /// </summary>
        public static InstanceUnit Unit(EditorScene scene, HerosUnitProperties prop, UnitInfo.UnitType type = UnitInfo.UnitType.monster, int skill = SKILL)
        {
            // Every unit uses template id 5000 and gets MaxMP 100.
            UnitInfo info = Host.Unit(5000, "Test", type, skill, prop);
            info.MaxMP = 100;
            InstanceUnit unit = scene.AddUnit(info, "Test", 0, 1, 0, 0, 0, null);
            // Only NextDouble is overridden, so only rolls drawn through it are fixed at 0.5.
            unit.RandomN = new FixedRandom(0.5);
            return unit;
        }

        public static InstanceUnit Attacker(EditorScene scene)
        {
            HerosUnitProperties prop = new HerosUnitProperties();
            prop.ServerData.HealthPoint = 1000;
            prop.ServerData.NormalAttack = 300;
            prop.ServerData.AddDam = 10;
            prop.ServerData.IncDamPct = 20;
            return Unit(scene, prop);
        }

        public static InstanceUnit Target(EditorScene scene, UnitInfo.UnitType type = UnitInfo.UnitType.monster)
        {
            HerosUnitProperties prop = new HerosUnitProperties { ManaPer10Hp = 100 };
            prop.ServerData.HealthPoint = 1000;
            prop.ServerData.NormalDefense = 100;
            prop.ServerData.MinDam = 5;
            prop.ServerData.DecDamPct = 10;
            return Unit(scene, prop, type);
        }

        public static VirtualUnit Virtual(InstanceUnit unit)
        {
            // The as-cast yields null for other property types, which then throws on .Virtual.
            return (unit.Info.Properties as HerosUnitProperties).Virtual;
        }
    }

    class FixedRandom : Random
    {
        private readonly double mValue;

        public FixedRandom(double value)
        {
            mValue = value;
        }

        public override double NextDouble()
        {
            return mValue;
        }
    }
}
