/*
 * Checks how career innates, passives, pets and the tunable skill config change units and skills
 * at run time. Each test builds its units in a fresh World.Scene() from the shared World.Templates
 * and compares the values on the unit instance with those on the registered templates. This shows
 * which changes stay on the instance and which leave the shared templates as they were. The config
 * test changes a static tuning field and puts it back in a finally block.
 */
using System;
using System.Linq;
using CommonAI.Zone;
using CommonAI.Zone.Instance;
using CommonAI.Zone.ZoneEditor;
using Example;
using HerosCommon.Plugins;
using HerosCommon.Plugins.Skills;
using Xunit;

namespace HerosCommon.Tests
{
    public class SkillTests
    {
        /// <summary>
        /// Reads AttackRatioPrecent from the first key frame of the fourth action in the skill's
        /// queue.
        /// </summary>
        static float LastSwingRatio(SkillTemplate skill)
        {
            return (skill.ActionQueue[3].KeyFrames[0].Attack.Properties as HerosAttackProperties).AttackRatioPrecent;
        }

        /// <summary>
        /// Edits a Clone of the player template rather than the registered one. It sets the innate
        /// and one level-1 skill per category id, then adds the unit to the given scene.
        /// </summary>
        static InstanceUnit Player(EditorScene scene, CareerInnate innate, params int[] skills)
        {
            UnitInfo info = (UnitInfo)World.Templates.getUnit(Host.PLAYER).Clone();
            HerosUnitSkillInfo career = (info.Properties as HerosUnitProperties).ServerData.CareerSkillInfo;
            career.CharacterInnate = innate;
            career.UnitSkills = skills.Select(id => new GameSkill { SkillCatgoryID = id, SkillTemplateID = 1, Level = 1 }).ToList();
            return scene.AddUnit(info, "Hero", 0, 1, 0, 0, 0, null);
        }

        [Fact]
        public void CareerSkillsOfAZjsPlayer()
        {
            InstanceUnit player = Host.AddUnit(World.Scene(), Host.PLAYER, 0, 0);
            Assert.Equal(Host.PLAYER_ATTACK, player.BaseSkill.ID);
            // The instance's base attack carries 100 + 150 = 250, while the registered template
            // below keeps 100.
            Assert.Equal(100 + 150, LastSwingRatio(player.BaseSkill.Data));
            Assert.Equal(100, LastSwingRatio(World.Templates.getSkill(Host.PLAYER_ATTACK)));
            // Only these two skill ids are expected on the unit, in this order.
            Assert.Equal(new int[] { 302100010, 100000 }, player.Skills.Select(s => s.ID));
            HerosSkillProperties table = player.getSkill(302100010).Properties as HerosSkillProperties;
            Assert.Equal(120, table.SkillRatioPrecent);
            Assert.Equal(50, table.SkillAttack);
            Assert.Equal(100, (World.Templates.getSkill(302100010).Properties as HerosSkillProperties).SkillRatioPrecent);

            // The roll is fixed at 0 before launching the base attack, and buff 50310001 is
            // expected to be applied.
            player.RandomN = new FixedRandom(0);
            Host.Formula.TryLaunchSkill(player, player.BaseSkill);
            Assert.NotNull(player.GetBuffByID(50310001));
        }

        [Fact]
        public void WitherPassiveAddsItsDebuffOnHit()
        {
            EditorScene scene = World.Scene();
            InstanceUnit player = Host.AddUnit(scene, Host.PLAYER, 0, 0);
            InstanceUnit monster = Host.AddUnit(scene, Host.MONSTER, 1, 3);
            scene.Update();
            // With the roll fixed at 0.99 the hit must not add debuff 30201012. With 0 it must,
            // and the debuff then carries an attack value of 20.
            monster.RandomN = new FixedRandom(0.99);
            Host.Hit(player, monster, 0);
            Assert.Null(monster.GetBuffByID(30201012));
            monster.RandomN = new FixedRandom(0);
            Host.Hit(player, monster, 0);
            Assert.Equal(20, monster.GetBuffByID(30201012).Data.HitKeyFrame.Attack.Attack);
        }

        [Fact]
        public void OtherInnates()
        {
            // Registers the spell at 500 ms so that the innate's change to a launched copy can be
            // told apart from the template.
            World.Templates.Add(new SpellTemplate { ID = 302030001, LifeTimeMS = 500 });
            InstanceUnit mss = Player(World.Scene(), CareerInnate.CAREER_INNATE_MSS_MY, 30203012, 30203013, 100000);
            Assert.Equal(302030000, mss.BaseSkill.ID);
            Host.Formula.TryLaunchSkill(mss, mss.Skills.Single());
            // After the single skill is launched, move speed is expected at 6 * 1.3 = 7.8,
            // compared to 3 decimal places.
            Assert.Equal(6 * 1.3f, mss.MoveSpeedSEC, 3);
            SpellTemplate spell = World.Templates.getSpell(302030001);
            // TryLaunchSpell gets the spell by ref and is expected to change it to 900 ms, while
            // the registered template stays at 500.
            Host.Formula.TryLaunchSpell(mss, ref spell);
            Assert.Equal(900, spell.LifeTimeMS);
            Assert.Equal(500, World.Templates.getSpell(302030001).LifeTimeMS);

            // A player with innate NA and no skills keeps the plain player attack at ratio 100.
            InstanceUnit plain = Player(World.Scene(), CareerInnate.NA);
            Assert.Equal(Host.PLAYER_ATTACK, plain.BaseSkill.ID);
            Assert.Equal(100, LastSwingRatio(plain.BaseSkill.Data));
        }

        [Fact]
        public void PetComesBesideItsMaster()
        {
            EditorScene scene = World.Scene();
            InstanceUnit player = Host.AddUnit(scene, Host.PLAYER, 0, 0);
            // The pet is expected to appear only after an Update, linked to the player as its
            // master.
            scene.Update();
            InstancePet pet = scene.Units.OfType<InstancePet>().Single();
            Assert.Same(player, pet.Master);
            // The pet has 2000 MaxHP although its own template lists HealthPoint 100.
            Assert.Equal(2000, pet.MaxHP);
            Assert.Equal(100, (World.Templates.getUnit(Host.PET).Properties as HerosUnitProperties).ServerData.HealthPoint);
            HerosPetData petData = pet.GameServerPlayerInfo.UnitPropData as HerosPetData;
            Assert.Equal(3, petData.PetLevel);
            Assert.Equal(player.ID, petData.MasterObjectID);

            // The second Update is expected to apply the pet's skill ratio of 50 and its sent
            // buff's NormalAttack of 12.
            scene.Update();
            Assert.Equal(50, (pet.getSkill(30211001).Properties as HerosSkillProperties).SkillRatioPrecent);
            Assert.Equal(12, (World.Virtual(pet).GetSendBuff(30211003).Properties as HerosBuffProperties).NormalAttack);

            // After the player is killed by its pet and reborn, the scene is expected to hold two
            // pets.
            player.ReduceHP(player.MaxHP, pet);
            player.Rebirth();
            Assert.Equal(2, scene.Units.OfType<InstancePet>().Count());
        }

        [Fact]
        public void SkillConfigSampleAndLoad()
        {
            // Sample lines have the form "Class.Field , value" under "###" category headings.
            string sample = HerosBattleSkill.GenSampleSkillConfig();
            Assert.Contains("### 职业技能 Catgory=1000", sample);
            Assert.Contains("Skill_ZJS_NormalAttack.PCT_ZJS_KJ_被_浴血_ , 20", sample);
            Assert.Contains("Skill_PET_LYKL_30211001.CT_PET_SKILL_ID_ , 30211001", sample);
            try
            {
                HerosBattleSkill.LoadSkillConfig("# tuned\nSkill_ZJS_NormalAttack.PCT_ZJS_KJ_被_浴血_ , 35\n");
                Assert.Equal(35, Skill_ZJS_NormalAttack.PCT_ZJS_KJ_被_浴血_);
                // A value that is not a number is expected to leave 35 in place without throwing.
                HerosBattleSkill.LoadSkillConfig("Skill_ZJS_NormalAttack.PCT_ZJS_KJ_被_浴血_ , many");
                Assert.Equal(35, Skill_ZJS_NormalAttack.PCT_ZJS_KJ_被_浴血_);
            }
            finally
            {
                // The field is static and shared by every test in the process, so it is set back
                // to its sample value of 20.
                Skill_ZJS_NormalAttack.PCT_ZJS_KJ_被_浴血_ = 20;
            }
            // A field name that does not exist throws, and the message carries the full
            // Class.Field text.
            Exception e = Assert.Throws<Exception>(() => HerosBattleSkill.LoadSkillConfig("Skill_ZJS_NormalAttack.NoSuchField , 1"));
            Assert.Contains("Skill_ZJS_NormalAttack.NoSuchField", e.Message);
        }
    }
}
