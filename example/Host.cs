/*
 * Sets up a small demo of the battle plug-in: Start registers the plug-in factory, adds player,
 * pet and monster units with their skill and buff templates, then gives the finished set to the
 * formula and binds a logger. The other helpers serve a running scene. AddUnit places a copy of a
 * unit template, and Hit plays one action of a unit's base skill through the formula and applies
 * the damage. Start must run before any other helper, because every formula call goes through the
 * factory it registers.
 */
using System.Collections.Generic;
using CommonAI.Zone;
using CommonAI.Zone.Instance;
using CommonAI.Zone.Instance.Formula;
using CommonAI.Zone.ZoneEditor;
using CommonLang.Log;
using HerosCommon.Plugins;
using HerosCommon.Plugins.Skills;

namespace Example
{
    /// <summary>
    /// The engine's part: registers the plug-in, defines the templates and drives units.
    /// </summary>
    public static class Host
    {
        public const int PLAYER = 1;
        public const int PET = 2;
        public const int MONSTER = 1001;
        public const int PLAYER_ATTACK = 302010000;
        public const int MONSTER_ATTACK = 900000;
        public const int SALVE = 9001;

        public static IFormula Formula { get { return TemplateManager.Formula; } }

        public static TemplateManager Start(string dataRoot)
        {
            // The factory is registered first because Formula, used at the end of this method, is
            // reached through it.
            TemplateManager.SetFactory(new HerosZoneFactory());
            TemplateManager templates = new TemplateManager();
            templates.Add(Player());
            templates.Add(Unit(PET, "Wolf", UnitInfo.UnitType.pet, 0, new HerosUnitProperties()));
            // The monster is the only template given ManaDeadDrop, set here to 30.
            templates.Add(Unit(MONSTER, "Ogre", UnitInfo.UnitType.monster, MONSTER_ATTACK, new HerosUnitProperties { ManaDeadDrop = 30 }));
            // The list holds both base skills, PLAYER_ATTACK and MONSTER_ATTACK, plus the ids the
            // player and pet name as their skills, so those lookups can find templates.
            foreach (int id in new int[] { PLAYER_ATTACK, 302030000, 302100010, 100000, 30211001, 30211003, MONSTER_ATTACK })
                templates.Add(Skill(id));
            // Each buff lasts 5000 ms and carries its own hit key frame, built by Attack.
            foreach (int id in new int[] { 30201012, 30201013, 30203012, 50310001, 30211003 })
                templates.Add(new BuffTemplate { ID = id, Properties = new HerosBuffProperties(), LifeTimeMS = 5000, HitKeyFrame = new UnitActionData.KeyFrame { Attack = Attack() } });
            // Runs only after every template above is added, so the plug-in is handed the complete
            // set together with the data root.
            Formula.InitPluginsData(new EditorTemplates(dataRoot, templates));
            Formula.BindLogger(LoggerFactory.GetLogger("Example"));
            return templates;
        }

        static UnitInfo Player()
        {
            // The player's stats go into the properties' server data rather than into UnitInfo,
            // which keeps Unit's shared defaults.
            HerosUnitProperties prop = new HerosUnitProperties { ManaPer10Hp = 100 };
            HerosUnitData data = prop.ServerData;
            data.HealthPoint = 2000;
            data.NormalAttack = 300;
            data.NormalDefense = 60;
            data.MoveSpeed = 6;
            data.SalveId = SALVE;
            data.SalveCount = 3;
            data.AcceptedQuests.Add(7);
            data.CareerSkillInfo = new HerosUnitSkillInfo { CharacterInnate = CareerInnate.CAREER_INNATE_ZJS_KJ };
            // Every career skill is added at level 1 with skill template id 1.
            foreach (int id in new int[] { 30201010, 30201012, 30201013, 30210001, 100000, 50310001 })
                data.CareerSkillInfo.UnitSkills.Add(new GameSkill { SkillCatgoryID = id, SkillTemplateID = 1, Level = 1 });
            // The pet refers to the PET template, and its two skills are ids that Start also adds
            // as skill templates.
            data.PetInfoData = new HerosUnitData.PetInfo { PetTemplateID = PET, PetLevel = 3 };
            data.PetInfoData.PetSkills.Add(new PetSkillData { PetSkillID = 30211001, PetSkillLevel = 1 });
            data.PetInfoData.PetSkills.Add(new PetSkillData { PetSkillID = 30211003, PetSkillLevel = 1 });
            UnitInfo info = Unit(PLAYER, "Hero", UnitInfo.UnitType.player, PLAYER_ATTACK, prop);
            // Set after Unit because Unit leaves MaxMP unset, and this makes the player the only
            // unit with mana room, 100.
            info.MaxMP = 100;
            return info;
        }

        public static UnitInfo Unit(int id, string name, UnitInfo.UnitType type, int baseSkill, HerosUnitProperties prop)
        {
            // Defaults shared by all three units: 500 HP, speed 4 and body size 1.
            UnitInfo info = new UnitInfo { ID = id, Name = name, UType = type, HealthPoint = 500, MoveSpeedSEC = 4, BodySize = 1, Properties = prop };
            // A baseSkill of 0, as passed for the pet, names a skill id that Start never adds.
            info.BaseSkillID.SkillID = baseSkill;
            return info;
        }

        public static AttackProp Attack()
        {
            // A new properties object is made on each call, so no two key frames or buffs share
            // attack properties.
            return new AttackProp { Properties = new HerosAttackProperties() };
        }

        /// <summary>
        /// A skill of four actions, each with one attack frame.
        /// </summary>
        public static SkillTemplate Skill(int id)
        {
            SkillTemplate skill = new SkillTemplate { ID = id, Properties = new HerosSkillProperties() };
            // Four actions are made, so the valid action indexes for Source and Hit are 0 to 3.
            for (int i = 0; i < 4; i++)
                skill.ActionQueue.Add(new UnitActionData { KeyFrames = new List<UnitActionData.KeyFrame> { new UnitActionData.KeyFrame { Attack = Attack() } } });
            return skill;
        }

        /// <summary>
        /// Adds a copy of the template to the scene.
        /// </summary>
        public static InstanceUnit AddUnit(EditorScene scene, int templateID, byte force, float x)
        {
            // The template is cloned so that changes to the unit's info or properties leave the
            // shared template untouched.
            UnitInfo info = (UnitInfo)scene.Templates.getUnit(templateID).Clone();
            // The unit is added at level 1, at (x, 0), facing 0, with no summoner.
            return scene.AddUnit(info, info.Name, force, 1, x, 0, 0, null);
        }

        /// <summary>
        /// The attack of one action of the attacker's base skill.
        /// </summary>
        public static AttackSource Source(InstanceUnit attacker, int action)
        {
            InstanceUnit.SkillState state = attacker.BaseSkill;
            // Only the first key frame of the action is used. An action index beyond the queue
            // makes the list indexer throw ArgumentOutOfRangeException.
            return new AttackSource { Attack = state.Data.ActionQueue[action].KeyFrames[0].Attack, FromSkill = state.Data, FromSkillState = state };
        }

        /// <summary>
        /// One action of the attacker's base skill: launch check, hit, then the damage.
        /// </summary>
        public static int Hit(InstanceUnit attacker, InstanceUnit target, int action)
        {
            InstanceUnit.SkillState state = attacker.BaseSkill;
            // ActionIndex is set before the launch check, so the formula sees which action is
            // being tried.
            state.ActionIndex = action;
            if (!Formula.TryLaunchSkill(attacker, state))
                return 0;
            int damage = Formula.OnHit(attacker, Source(attacker, action), target);
            // The attacker is passed along so the damage is credited to it.
            target.ReduceHP(damage, attacker);
            return damage;
        }
    }
}
