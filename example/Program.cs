/*
 * Runs the plug-in end to end against an in-memory scene. A hero and an ogre trade blows until the
 * ogre dies or 100 rounds pass, with hit texts printed and one potion used along the way. The
 * scene's queued events are then replayed into a battle record, which is sent through two binary
 * round trips. Finally an editor export is written to a temporary folder and loaded back to read
 * the ogre's level-2 stats. Each stage depends on the templates and formula that Host.Start sets
 * up.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using CommonAI.Zone;
using CommonAI.Zone.Instance;
using CommonAI.Zone.ZoneEditor;
using CommonAI.ZoneClient;
using CommonLang.Concurrent;
using CommonLang.IO;
using HerosCommon.BattleMessage;
using HerosCommon.Plugins;

namespace Example
{
    /// <summary>
    /// Starts the plug-in as the zone engine would: a short fight, its battle record, then an
    /// editor export read back at run time.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            // The first argument, if present, is the data root; otherwise "data" is used.
            TemplateManager templates = Host.Start(args.Length > 0 ? args[0] : "data");
            EditorScene scene = new EditorScene(templates, new SceneData { ID = 1, DefaultUnitLevel = 1 });
            // The two units get different forces, 0 and 1, and start 3 apart on x.
            InstanceUnit player = Host.AddUnit(scene, Host.PLAYER, 0, 0);
            InstanceUnit monster = Host.AddUnit(scene, Host.MONSTER, 1, 3);
            scene.Update();
            scene.Update();
            // The pet is looked up only after the two updates. First throws
            // InvalidOperationException if no pet unit exists by then.
            InstancePet pet = scene.Units.OfType<InstancePet>().First();
            Console.WriteLine("Pet {0} of {1}, skills {2}", pet.Name, pet.Master.Name, string.Join(", ", pet.Skills.Select(s => s.ID)));

            ItemTemplate potion = new ItemTemplate { Properties = new HerosItemProperties { AddHP = 300 } };
            bool used = false;
            int events = 0;
            // The loop stops when the ogre dies or after 100 rounds, whichever comes first.
            for (int round = 0; round < 100 && !monster.IsDead; round++)
            {
                // The hero's action cycles through its four actions in turn: rounds 1 to 5 use
                // actions 0, 1, 2, 3, 0.
                int dealt = Host.Hit(player, monster, round % 4);
                // A dead ogre does not strike back.
                int taken = monster.IsDead ? 0 : Host.Hit(monster, player, 0);
                Console.WriteLine("Round {0}: hero deals {1}, ogre deals {2}; HP hero {3}/{4}, ogre {5}/{6}", round + 1, dealt, taken, player.CurrentHP, player.MaxHP, monster.CurrentHP, monster.MaxHP);
                // Skip passes over the events already printed, so each round shows only the hit
                // texts queued during that round.
                foreach (UnitHitTextEvent text in scene.Events.Skip(events).OfType<UnitHitTextEvent>())
                    Console.WriteLine("  hit text {0} on unit {1}", (UnitHitTextEvent.HitType)text.HitText, text.ObjectID);
                events = scene.Events.Count;
                // The potion is used once, after the first round that leaves the hero below full
                // HP.
                if (!used && player.CurrentHP < player.MaxHP)
                {
                    Host.Formula.OnUseItem(player, potion, player);
                    used = true;
                    Console.WriteLine("  hero drinks a potion: HP {0}", player.CurrentHP);
                }
            }
            Console.WriteLine("Ogre dead: {0}; hero mana {1}", monster.IsDead, player.CurrentMP);
            Host.Formula.OnUnitRemoved(monster);

            BattleCompleteC2R record = new BattleCompleteC2R();
            ZoneLayer layer = new ZoneLayer();
            foreach (Event evt in scene.Events)
            {
                // Each replayed event gets a later server time, 100 ms apart: the first at 100,
                // the second at 200.
                layer.ServerTimeMS += 100;
                record.OnHandlerEvent(layer, evt);
            }
            BattleCompleteR2B report = new BattleCompleteR2B { PlayerUUID = "hero", SceneID = 1, BattleCompleteC2R_bin = BattleCompleteC2R.ToBinary(record) };
            // The report is encoded with the message codec and decoded again, and the record
            // inside it is then decoded from its own binary form.
            report = IOUtil.BinToObject<BattleCompleteR2B>(TemplateManager.MessageCodec, IOUtil.ObjectToBin(TemplateManager.MessageCodec, report));
            Console.WriteLine("Battle record: {0} logs read back", BattleCompleteC2R.FromBinary(report.BattleCompleteC2R_bin).Logs.Count);

            DirectoryInfo root = Directory.CreateTempSubdirectory("heros");
            DirectoryInfo xls = root.CreateSubdirectory("xls");
            EditorTemplatesData datas = new EditorTemplatesData();
            // The export data holds the ogre template and one scene that places it at level 2.
            datas.Units[Host.MONSTER] = templates.getUnit(Host.MONSTER);
            SceneData sceneData = new SceneData { ID = 1 };
            sceneData.Objects.Add(new UnitData { UnitTemplateID = Host.MONSTER, UnitLevel = 2 });
            datas.Scenes.Add(sceneData);
            XmlDocument book = new XmlDocument();
            // The sheet's first row names the columns, a row of empty cells follows, and the last
            // row is the ogre (id 1001, the MONSTER id) at level 2 with 2400 HP and attack 150.
            book.LoadXml("<workbook name=\"units.xls\"><sheet name=\"units\">"
                + "<row><cell>name</cell><cell>id</cell><cell>level</cell><cell>HealthPoint</cell><cell>NormalAttack</cell></row>"
                + "<row><cell/><cell/><cell/><cell/><cell/></row>"
                + "<row><cell>ogre</cell><cell>1001</cell><cell>2</cell><cell>2400</cell><cell>150</cell></row></sheet></workbook>");
            // An empty saved-files list and a new progress counter are passed.
            Host.Formula.OnEditorPluginSaved(datas, new List<XmlDocument> { book }, xls, new List<FileInfo>(), new AtomicFloat());
            XLSLoader loader = new XLSLoader();
            // The loader is given the root folder, the parent of the xls folder the export was
            // written to.
            loader.LoadInRuntime(root.FullName);
            HerosUnitData data = new HerosUnitData();
            // Asks for template 1001 at level 2, the id and level given in the sheet's data row.
            loader.SetUnitProp(Host.MONSTER, 2, ref data);
            Console.WriteLine("Exported ogre Lv2: HP {0}, attack {1}", data.HealthPoint, data.NormalAttack);
            // The temporary folder and everything in it are deleted.
            root.Delete(true);
            return 0;
        }
    }
}
