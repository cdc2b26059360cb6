/*
 * Checks that the Heros plugin's factory creates the Heros property and formula types, and that
 * the CSV tables shape units. The CsvLoader test adds the three tables one at a time and checks
 * that the missing one is named on each failed load. The unit tests compare stats, inventory and
 * quests from Host.AddUnit with fixed expected numbers. They also show how scene grade and server
 * data decide a monster's MaxHP.
 */
using System;
using System.IO;
using System.Linq;
using CommonAI.Zone;
using CommonAI.Zone.Helper;
using CommonAI.Zone.Instance;
using CommonAI.Zone.ZoneEditor;
using CommonLang.Log;
using Example;
using HerosCommon.Plugins;
using HerosCommon.Plugins.CsvInit;
using Xunit;

namespace HerosCommon.Tests
{
    public class StartAndTableTests
    {
        [Fact]
        public void PluginStartCreatesHerosTypes()
        {
            HerosZoneFactory factory = new HerosZoneFactory();
            Assert.IsType<HerosFormula>(factory.Formula);
            Assert.IsType<HerosItemProperties>(factory.CreateItemProperties());
            Assert.IsType<HerosUnitProperties>(factory.CreateUnitProperties());
            Assert.IsType<HerosAttackProperties>(factory.CreateAttackProperties());
            Assert.IsType<HerosBuffProperties>(factory.CreateBuffProperties());
            Assert.IsType<HerosSkillProperties>(factory.CreateSkillProperties());
            Assert.IsType<HerosSpellProperties>(factory.CreateSpellProperties());
            Assert.IsType<HerosUnitTriggerProperties>(factory.CreateTriggerProperties());
            Assert.IsType<HerosSceneProperties>(factory.CreateSceneProperties());
            ICommonConfig config = factory.CreateCommonCFG();
            Assert.Same(HerosConfig.Instance, config);
            // The factory is expected to hand back the shared HerosConfig.Instance, whose critical
            // rate is 2.
            Assert.Equal(2f, HerosConfig.Instance.BATTLE_CRITICAL_RATE);
            Assert.IsType<HerosQuestAdapter>(factory.CreateQuestAdapter(World.Scene()));
            Logger log = new BlankLogger();
            // Binding a logger on the formula is expected to set the static VirtualUnit.log.
            factory.Formula.BindLogger(log);
            Assert.Same(log, VirtualUnit.log);
        }

        [Fact]
        public void TablesLoadOnce()
        {
            // Calling InitPluginsData again with the "none" directory must not replace the tables
            // already loaded, so the monster keeps the 1500 MaxHP seen in the other tests.
            Host.Formula.InitPluginsData(new EditorTemplates(Path.Combine(World.DataRoot, "none"), World.Templates));
            InstanceUnit monster = Host.AddUnit(World.Scene(), Host.MONSTER, 1, 0);
            Assert.Equal(1500, monster.MaxHP);
        }

        [Fact]
        public void MissingTableThrowsItsMessage()
        {
            string dir = Directory.CreateTempSubdirectory("heros").FullName;
            string[] files = { "monster.csv", "level.csv", "skill.csv" };
            string[] names = { "怪物", "场景", "技能" };
            // The tables are checked in the order monster, level, skill. Each failed load names
            // the first file still missing, joined to the directory with "/", and that file is
            // then copied in before the next load.
            for (int i = 0; i < files.Length; i++)
            {
                Exception e = Assert.Throws<Exception>(() => new CsvLoader().LoadInRuntime(dir));
                Assert.Equal("无法加载" + names[i] + "配置文件 ：" + dir + "/" + files[i], e.Message);
                File.Copy(Path.Combine(World.DataRoot, files[i]), Path.Combine(dir, files[i]));
            }
            // With all three files present the load succeeds.
            new CsvLoader().LoadInRuntime(dir);
            Directory.Delete(dir, true);
        }

        [Fact]
        public void UnitSetUpFromTablesAndServerData()
        {
            EditorScene scene = World.Scene();
            InstanceUnit monster = Host.AddUnit(scene, Host.MONSTER, 1, 3);
            HerosUnitData data = (monster.Info.Properties as HerosUnitProperties).ServerData;
            Assert.Equal(1500, monster.MaxHP);
            Assert.Equal(1500, monster.CurrentHP);
            Assert.Equal(144, data.NormalAttack);
            Assert.Equal(55, data.NormalDefense);
            Assert.Equal(4, monster.MoveSpeedSEC);

            InstanceUnit player = Host.AddUnit(scene, Host.PLAYER, 0, 0);
            Assert.Equal(2000, player.MaxHP);
            Assert.Equal(6, player.MoveSpeedSEC);
            // The player starts with 0 MP, one stack of 3 SALVE, and quest "7" already accepted.
            Assert.Equal(0, player.CurrentMP);
            InventoryItem salve = player.Info.InventoryList.Single();
            Assert.Equal(Host.SALVE, salve.ItemTemplateID);
            Assert.Equal(3, salve.Count);
            QuestData quest = (player as InstancePlayer).Quests.Single();
            Assert.Equal("7", quest.QuestID);
            Assert.Equal(QuestState.Accepted, quest.State);
        }

        [Fact]
        public void GradeScalingAndUnknownTemplate()
        {
            // In scenes made with 0 and with 2, the monster has 1000 MaxHP, while the default
            // World.Scene() gives 1500.
            Assert.Equal(1000, Host.AddUnit(World.Scene(0), Host.MONSTER, 1, 0).MaxHP);
            Assert.Equal(1000, Host.AddUnit(World.Scene(2), Host.MONSTER, 1, 0).MaxHP);
            HerosUnitProperties prop = new HerosUnitProperties();
            prop.ServerData.HealthPoint = 777;
            // A unit built from bare properties takes its MaxHP of 777 straight from
            // ServerData.HealthPoint.
            Assert.Equal(777, World.Unit(World.Scene(), prop).MaxHP);
        }
    }
}
