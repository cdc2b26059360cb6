/*
 * Checks editor export and the binary message codec against each other. Export writes the sample
 * workbooks with Datas() through World.Formula.OnEditorPluginSaved into a fresh temporary
 * directory, and XLSLoader reads that directory back the way the runtime does. RoundTrip encodes a
 * value with TemplateManager.MessageCodec, decodes it and encodes it again; it requires the same
 * runtime type and identical bytes before the test checks individual fields. The battle record
 * test feeds events through BattleCompleteC2R.OnHandlerEvent, reloads them through
 * ToBinary/FromBinary, and checks which events were kept, their times and the cap on the log.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using CommonAI.Zone;
using CommonAI.Zone.ZoneEditor;
using CommonAI.ZoneClient;
using CommonLang.Concurrent;
using CommonLang.IO;
using Example;
using HerosCommon.BattleMessage;
using HerosCommon.Plugins;
using HerosCommon.Plugins.Skills;
using Xunit;

namespace HerosCommon.Tests
{
    public class EditorAndWireTests
    {
        /// <summary>
        /// Builds a one-sheet workbook. The first row holds the column name in its fourth cell and
        /// is followed by an empty row. Each data row holds an id, a level and a value of
        /// id*10+level, so (101, 2) gives 1012, and the loader's results can be traced back to
        /// their row.
        /// </summary>
        static XmlDocument Book(string name, string field)
        {
            string rows = "<row><cell/><cell/><cell/><cell>" + field + "</cell></row><row/>";
            foreach (int[] r in new int[][] { new[] { 101, 1 }, new[] { 101, 2 }, new[] { 101, 3 }, new[] { 102, 1 }, new[] { 102, 2 }, new[] { 103, 1 } })
                rows += string.Format("<row><cell>u</cell><cell>{0}</cell><cell>{1}</cell><cell>{2}</cell></row>", r[0], r[1], r[0] * 10 + r[1]);
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<workbook name=\"" + name + "\"><sheet name=\"s\">" + rows + "</sheet></workbook>");
            return doc;
        }

        /// <summary>
        /// Scene data for the export. Unit 101 appears in the scene only at levels 2 and 3 (once as
        /// UnitData, once as SummonUnit). 102 is marked IsDynamic. 103 exists as a template but is
        /// never placed. The expected loads in EditorExportIsLoadedAtRunTime follow from this
        /// split.
        /// </summary>
        static EditorTemplatesData Datas()
        {
            EditorTemplatesData datas = new EditorTemplatesData();
            datas.Units[101] = new UnitInfo { ID = 101 };
            datas.Units[102] = new UnitInfo { ID = 102, IsDynamic = true };
            datas.Units[103] = new UnitInfo { ID = 103 };
            SceneData scene = new SceneData();
            scene.Objects.Add(new UnitData { UnitTemplateID = 101, UnitLevel = 2 });
            scene.Objects.Add(new SummonUnit { UnitTemplateID = 101, UnitLevel = 3 });
            datas.Scenes.Add(scene);
            return datas;
        }

        /// <summary>
        /// Places the exported tables under an "xls" subdirectory of a new temp root. The later
        /// tests delete files from there and load from the root.
        /// </summary>
        static DirectoryInfo Export(params XmlDocument[] books)
        {
            DirectoryInfo root = Directory.CreateTempSubdirectory("heros");
            World.Formula.OnEditorPluginSaved(Datas(), books.ToList(), root.CreateSubdirectory("xls"), new List<FileInfo>(), new AtomicFloat());
            return root;
        }

        /// <summary>
        /// HealthPoint starts at 0 and is returned only when SetUnitProp reports a match, so 0
        /// means the row was not found in the loaded data.
        /// </summary>
        static int Loaded(XLSLoader loader, int id, int level)
        {
            HerosUnitData data = new HerosUnitData { HealthPoint = 0 };
            return loader.SetUnitProp(id, level, ref data) ? data.HealthPoint : 0;
        }

        [Fact]
        public void EditorExportIsLoadedAtRunTime()
        {
            DirectoryInfo root = Export(Book("units.xls", "HealthPoint"));
            XLSLoader loader = new XLSLoader();
            loader.LoadInRuntime(root.FullName);
            // The expected values keep 101 only at the levels the scene uses (2, 3), keep every
            // row of the dynamic unit 102 and drop the unused 103, all read as 0.
            Assert.Equal(new int[] { 0, 1012, 1013, 1021, 1022, 0 }, new int[] { Loaded(loader, 101, 1), Loaded(loader, 101, 2), Loaded(loader, 101, 3), Loaded(loader, 102, 1), Loaded(loader, 102, 2), Loaded(loader, 103, 1) });
            root.Delete(true);
        }

        [Fact]
        public void XmlFallbackMissingFilesAndBadHeader()
        {
            DirectoryInfo root = Export(Book("units.xls", "HealthPoint"));
            // With the binary file removed, the load that follows must still find level 3 of unit
            // 101 in units.xml.
            File.Delete(Path.Combine(root.FullName, "xls", "units.xml.bin"));
            XLSLoader loader = new XLSLoader();
            loader.LoadInRuntime(root.FullName);
            Assert.Equal(1013, Loaded(loader, 101, 3));
            File.Delete(Path.Combine(root.FullName, "xls", "units.xml"));
            // With neither file present the load throws, and the message begins with the text
            // checked below.
            Exception e = Assert.Throws<Exception>(() => loader.LoadInRuntime(root.FullName));
            Assert.StartsWith("Can not read units data from", e.Message);
            // A header naming a field that does not exist fails the export, and the message starts
            // with the workbook name.
            e = Assert.Throws<Exception>(() => Export(Book("units.xls", "NoSuchField")));
            Assert.StartsWith("解析units.xls错误", e.Message);
            AtomicFloat progress = new AtomicFloat();
            // A workbook other than units is saved straight into the root here, and the progress
            // value must still end at 1.
            World.Formula.OnEditorPluginSaved(Datas(), new List<XmlDocument> { Book("items.xls", "HealthPoint") }, root, new List<FileInfo>(), progress);
            Assert.Equal(1, progress.Value);
            root.Delete(true);
        }

        static T RoundTrip<T>(T value) where T : IExternalizable
        {
            byte[] bin = IOUtil.ObjectToBin(TemplateManager.MessageCodec, value);
            T back = IOUtil.BinToObject<T>(TemplateManager.MessageCodec, bin);
            // The second encoding of the decoded copy must match the first byte for byte, so any
            // field that is written but not read back, or read in a different order, shows up as a
            // mismatch.
            Assert.IsType(value.GetType(), back);
            Assert.Equal(bin, IOUtil.ObjectToBin(TemplateManager.MessageCodec, back));
            return back;
        }

        [Fact]
        public void UnitPropertiesReadBackWhatTheyWrote()
        {
            HerosUnitProperties prop = new HerosUnitProperties { IgnoreStun = true, ManaDeadDrop = 3, AmmorType = HerosAmmorType.Boss_Holy, FileName_Half = "half" };
            // data is the object held by prop, so the edits below are expected to travel with prop
            // through the round trip.
            HerosUnitData data = prop.ServerData;
            data.NormalAttack = 42;
            data.ServerInfoData = new HerosUnitData.ServerInfo { UnitName = "hero", UnitLevel = 9, UnitProf = 2, UintId = 77 };
            data.AvatarInfoData = new HerosUnitData.AvatarInfo();
            data.AvatarInfoData.AvatarItems.Add(5);
            data.CareerSkillInfo = new HerosUnitSkillInfo { CharacterInnate = CareerInnate.CAREER_INNATE_MSS_DL };
            data.CareerSkillInfo.UnitSkills.Add(new GameSkill { SkillCatgoryID = 30203014, SkillTemplateID = 1, Level = 2 });
            data.PetInfoData = new HerosUnitData.PetInfo { PetTemplateID = 2, PetLevel = 4 };
            data.PetInfoData.PetSkills.Add(new PetSkillData { PetSkillID = 30211001, PetSkillLevel = 1 });
            data.AcceptedQuests.Add(8);
            HerosUnitProperties back = RoundTrip(prop);
            Assert.Equal(HerosAmmorType.Boss_Holy, back.AmmorType);
            // FileName_Enough was never set and must still be null after decoding.
            Assert.Null(back.FileName_Enough);
            Assert.Equal("hero", back.ServerData.ServerInfoData.UnitName);
            Assert.Equal(CareerInnate.CAREER_INNATE_MSS_DL, back.ServerData.CareerSkillInfo.CharacterInnate);
            Assert.Equal(30211001, back.ServerData.PetInfoData.PetSkills.Single().PetSkillID);
            Assert.Equal(8, back.ServerData.AcceptedQuests.Single());
        }

        /// <summary>
        /// One sample per message type, mostly with values other than their defaults, so that a
        /// field lost on the way back changes the equivalence check.
        /// </summary>
        public static IEnumerable<object[]> Messages()
        {
            HerosSceneProperties scene = new HerosSceneProperties { BType = HerosSceneProperties.BattleType.WILD_PVP };
            scene.Dungeon_EveryRebirthCost.Add(new HerosSceneProperties.RebirthCost { Diamond = 1, Gold = 2, ItemID = 3 });
            scene.Wild_PVP_ImmediatelyRebirthCost.Add(new HerosSceneProperties.RebirthCost { Gold = 5 });
            yield return new object[] { scene };
            yield return new object[] { new HerosAttackProperties { AttackRatioPrecent = 150, IsDontDoSkill = true } };
            yield return new object[] { new HerosBuffProperties { NormalAttack_Pct = 20, IronMaidenNormal = 1.5f, DamageShield_Pct = 30, AttackType = HerosAttackType.Boss_Holy, SkillId = 4 } };
            yield return new object[] { new HerosSkillProperties { SkillRatioPrecent = 120, CleanBuff = true, AttackType = HerosAttackType.Pet_Sprite } };
            yield return new object[] { new HerosSpellProperties { SkillId = 6 } };
            yield return new object[] { new HerosItemProperties { AddHP = 10, AddMP_Pct = 2.5f, AddBuffID_2 = 3 } };
            yield return new object[] { new HerosUnitTriggerProperties() };
            yield return new object[] { new HerosPetData { PetLevel = 2, MasterObjectID = 9 } };
            yield return new object[] { new UnitHitTextEvent(1, 2, UnitHitTextEvent.HitType.BaoJi) };
            yield return new object[] { new PlayerDeadEventB2C(1, 2, 3, 4, 5, true) };
            yield return new object[] { new PlayerRebirthRequestC2B(7) };
            yield return new object[] { new BattleCompleteR2B { PlayerUUID = "p", SceneID = 3, BattleCompleteC2R_bin = new byte[] { 1, 2 } } };
        }

        [Theory]
        [MemberData(nameof(Messages))]
        public void MessagesReadBackWhatTheyWrote(IExternalizable message)
        {
            // Assert.Equivalent compares the public members of the two objects structurally, not
            // their references.
            Assert.Equivalent(message, RoundTrip(message));
        }

        [Fact]
        public void TriggerSkillKeepsItsIdOnAnUnknownOne()
        {
            // 999 is not a listed TriggerSkillId. The asserts expect it to decode as NA while P
            // and CD keep their values.
            HerosUnitData.TriggerSkill skill = new HerosUnitData.TriggerSkill { TriggerSkill_ID = (VirtualUnit.TriggerSkillId)999, TriggerSkill_P = 0.5f, TriggerSkill_CD = 8 };
            HerosUnitData.TriggerSkill back = IOUtil.BinToObject<HerosUnitData.TriggerSkill>(TemplateManager.MessageCodec, IOUtil.ObjectToBin(TemplateManager.MessageCodec, skill));
            Assert.Equal(VirtualUnit.TriggerSkillId.NA, back.TriggerSkill_ID);
            Assert.Equal(0.5f, back.TriggerSkill_P);
            Assert.Equal(8, back.TriggerSkill_CD);
        }

        [Fact]
        public void BattleRecordKeepsListedEventsUpTo1000()
        {
            BattleCompleteC2R record = new BattleCompleteC2R();
            ZoneLayer layer = new ZoneLayer { ServerTimeMS = 40 };
            // This hit-text event arrives at ServerTimeMS 40 and is expected to be left out of the
            // log, because it is not one of the kept types.
            record.OnHandlerEvent(layer, new UnitHitTextEvent(1, 2, UnitHitTextEvent.HitType.NA));
            Event[] kept = { new ClientEnterScene(), new LockActorEvent(), new UnitHitEvent(), new UnitLaunchSkillEvent(), new AddUnitEvent(), new UnitDeadEvent(), new UnitFieldChangedEvent { ObjectID = 5 } };
            foreach (Event evt in kept)
            {
                // Each kept event arrives 10 ms after the one before, so the logged PassTimeMS run
                // 50, 60, up to 110.
                layer.ServerTimeMS += 10;
                record.OnHandlerEvent(layer, evt);
            }
            BattleCompleteC2R back = BattleCompleteC2R.FromBinary(BattleCompleteC2R.ToBinary(record));
            Assert.Equal(kept.Select(e => e.GetType()), back.Logs.Select(l => l.EventData.GetType()));
            Assert.Equal(new long[] { 50, 60, 70, 80, 90, 100, 110 }, back.Logs.Select(l => l.PassTimeMS));
            Assert.Equal(5, (back.Logs.Last().EventData as ObjectEvent).ObjectID);
            // 7 logged events plus 1100 hits would make 1107 entries, and the log must stop at
            // 1000.
            for (int i = 0; i < 1100; i++)
                record.OnHandlerEvent(layer, new UnitHitEvent());
            Assert.Equal(1000, record.Logs.Count);
        }
    }
}
