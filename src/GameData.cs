/*
 * Builds a trimmed unit table for the editor. Among the converted spreadsheet documents, the one
 * named units.xls is parsed into HerosUnitData keyed by template ID and then level. The template
 * ID and level pairs that the editor templates reference are gathered. Only those rows, plus every
 * level of dynamic units, are written to units.xml.bin and units.xml in the target directory. Each
 * stage advances a shared AtomicFloat progress counter as it goes, and two byte-backed enums for
 * attack and armour categories are declared alongside.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

using CommonLang;
using CommonLang.Annotation;
using CommonLang.Concurrent;
using CommonLang.Property;
using CommonLang.XCSV;
using System.IO;

using CommonAI.Zone;
using CommonAI.Zone.Attributes;
using CommonAI.Zone.ZoneEditor;
using HerosCommon.Plugins;

namespace HerosCommon.Plugins {
    public static class XLSWriter {
        /// <summary>
        /// Dispatches on the root element's name attribute, which must match units.xls exactly.
        /// Every other document adds a flat 1 to the progress counter, while units.xls advances it
        /// through its three stages instead.
        /// </summary>
        public static void SaveOnEditor(EditorTemplatesData datas, List<XmlDocument> xls2csv, DirectoryInfo saveto, AtomicFloat progress_percent) {
            XmlElement doc;
            string xname;
            foreach (XmlDocument x in xls2csv) {
                doc = x.DocumentElement;
                xname = doc.GetAttribute("name");
                if ( string.Equals(xname, "units.xls") ) {
                    SaveOnEditorUnitsXCSV(datas, x, saveto, progress_percent);
                }else{
                    progress_percent.AddAndGet(1);
                }
            }
        }
        /// <summary>
        /// The stages run in this order because filtering needs both the loaded table and the
        /// collected pairs. Both outputs are written from the same filtered map, and
        /// FileMode.Create replaces any existing file of the same name under saveto.
        /// </summary>
        private static void SaveOnEditorUnitsXCSV(EditorTemplatesData datas, XmlDocument doc, DirectoryInfo saveto, AtomicFloat progress_percent) {
            HashMap<int, HashMap<int, HerosUnitData>> units = LoadUnitsXCSV(doc, progress_percent);
            List<UnitIDLevel> used = FilterUnitsUsedLevel(datas, progress_percent);
            HashMap<int, HashMap<int, HerosUnitData>> needed = FilterUsedXCSV(datas, used, units, progress_percent);
            using (FileStream fs = new FileStream(saveto.FullName + "/units.xml.bin", FileMode.Create, FileAccess.Write)) {
                XLSMap.SaveToBin(needed, fs);
                fs.Flush();
            }
            using (FileStream fs = new FileStream(saveto.FullName + "/units.xml", FileMode.Create, FileAccess.Write)) {
                XLSMap.SaveToXml(needed, fs);
                fs.Flush();
            }
        }

        /// <summary>
        /// Each of the two loops adds acc per item, so together they add a quarter to progress.
        /// With 30 units and 10 used pairs, acc is 1/40*0.25 = 0.00625.
        /// </summary>
        private static HashMap<int, HashMap<int, HerosUnitData>> FilterUsedXCSV(EditorTemplatesData datas, List<UnitIDLevel> usedLevel, HashMap<int, HashMap<int, HerosUnitData>> unitsXCSV,AtomicFloat progress_percent) {
            float acc = 1.0f / (usedLevel.Count + datas.Units.Count) * 0.25f;

            HashMap<int, HashMap<int, HerosUnitData>> unitsAvailable = new HashMap<int, HashMap<int, HerosUnitData>>();

            // Dynamic units keep every level the table has for their ID, whatever levels the
            // templates reference.
            foreach (UnitInfo v in datas.Units.Values) {
                if (v.IsDynamic) {
                    HashMap<int, HerosUnitData> h = unitsXCSV.Get(v.ID);
                    if (h != null) {
                        unitsAvailable.Put(v.ID, new HashMap<int, HerosUnitData>(h));
                    }
                }
                progress_percent.AddAndGet(acc);
            }

            int id, level;
            HerosUnitData udata;
            HashMap<int, HerosUnitData> lvmap;
            // A referenced pair is added only when both its ID and its level exist in the table,
            // and unknown pairs are dropped without error. For example, pair (1001, 3) with the
            // table holding levels 1 to 5 for 1001 adds level 3 to 1001's output entry, creating
            // that entry if 1001 was not dynamic.
            foreach (UnitIDLevel uid in usedLevel) {
                id = uid.ID;
                level = uid.Level;
                lvmap = unitsXCSV.Get(id);
                if (lvmap != null) {
                    udata = lvmap.Get(level);
                    if (udata != null) {
                        // This lookup is in the output map, not the table, so the level lands in
                        // the entry being built.
                        lvmap = unitsAvailable.Get(id);
                        if (lvmap == null) {
                            lvmap = new HashMap<int, HerosUnitData>();
                            unitsAvailable.Put(id, lvmap);
                        }
                        lvmap.Put(level, udata);
                    }
                }
                progress_percent.AddAndGet(acc);
            }

            return unitsAvailable;
        }

        /// <summary>
        /// Holds a unit template ID and the level at which some template refers to it. The list
        /// built from these may hold the same pair more than once.
        /// </summary>
        private struct UnitIDLevel {
            public int ID;
            public int Level;
            public UnitIDLevel(int id, int level) {
                this.ID = id;
                this.Level = level;
            }
        }

        /// <summary>
        /// Gathers every field carrying the TemplateLevel attribute across the editor data. For
        /// each one, it reads the template ID and level from the object owning that field, choosing
        /// them by the owner's type. Across the whole list this adds a quarter to progress.
        /// </summary>
        private static List<UnitIDLevel> FilterUnitsUsedLevel(EditorTemplatesData datas, AtomicFloat progress_percent) {
            List<UnitIDLevel> result = new List<UnitIDLevel>();

            List<TFieldAttributeValue<TemplateLevel, int>> targets = new List<TFieldAttributeValue<TemplateLevel, int>>();
            PropertyUtil.CollectFieldAttributeValuesGeneric<TemplateLevel, int>(datas,targets);

            float acc = 1.0f / targets.Count * 0.25f;

            foreach (TFieldAttributeValue<TemplateLevel, int> tf in targets) {
                if (tf.FieldOwner is SummonUnit) {
                    SummonUnit su = tf.FieldOwner as SummonUnit;
                    result.Add(new UnitIDLevel(su.UnitTemplateID, su.UnitLevel));
                } else if (tf.FieldOwner is PlayerStartAbilityData) {
                    PlayerStartAbilityData ps = tf.FieldOwner as PlayerStartAbilityData;
                    result.Add(new UnitIDLevel(ps.TestActorTemplateID, ps.TestActorLevel));
                } else if (tf.FieldOwner is UnitData) {
                    UnitData ud = tf.FieldOwner as UnitData;
                    result.Add(new UnitIDLevel(ud.UnitTemplateID, ud.UnitLevel));
                } else if (tf.FieldOwner is SpawnUnitAbilityData) {
                    SpawnUnitAbilityData su = tf.FieldOwner as SpawnUnitAbilityData;
                    foreach (int ut in su.UnitTemplatesID) {
                        result.Add(new UnitIDLevel(ut,su.UnitLevel));
                    }
                } else if (tf.FieldOwner is SpawnUnitAbilityData.SpawnUnit) {
                    SpawnUnitAbilityData.SpawnUnit su = tf.FieldOwner as SpawnUnitAbilityData.SpawnUnit;
                    result.Add(new UnitIDLevel(su.UnitTemplateID, su.UnitLevel));
                } else if (tf.FieldOwner is EventTrigger.AddUnitAction) {
                    EventTrigger.AddUnitAction au = tf.FieldOwner as EventTrigger.AddUnitAction;
                    result.Add(new UnitIDLevel(au.UnitTemplateID, au.UnitLevel));
                } else if (tf.FieldOwner is SceneData) {
                    // nothing to do
                } else if( tf.FieldOwner != null ){
                    // Any other non-null owner type aborts the export with its type name, so a new
                    // owner type needs a branch above. Fields with a null owner are passed over.
                    throw new Exception("没有检查此类型，在过滤units.xls可用性时。" + tf.FieldOwner.GetType());
                }
                // 其他自定义类型但地图数据有关系的都在这列出
                progress_percent.AddAndGet(acc);
            }

            return result;
        }

        /// <summary>
        /// On every sheet, row 0 names a HerosUnitData field for each column, row 1 is skipped, and
        /// data starts at row 2. Column 1 is the template ID, column 2 the level, and columns 3
        /// onward fill the field named in row 0.
        /// </summary>
        private static HashMap<int/*模板ID*/, HashMap<int/*模板等级*/, HerosUnitData>> LoadUnitsXCSV(XmlDocument doc, AtomicFloat progress_percent) {
            WorkBook wb = WorkBook.LoadFromXML(doc);
            HashMap<int/*模板ID*/, HashMap<int/*模板等级*/, HerosUnitData>> Datas = new HashMap<int, HashMap<int, HerosUnitData>>();

            {
                int count = 0;
                foreach (Sheet sheet in wb.Sheets)
                    count += sheet.Rows.Count - 2;

                // This is the progress step per data row. For example, two sheets of 52 rows give
                // 100 data rows and an acc of 0.0025, a quarter in total.
                float acc = 1.0f / count * 0.25f;

                foreach (Sheet sheet in wb.Sheets) {
                    for (int i = 2; i < sheet.Rows.Count; ++i) {
                        try {
                            Row row = sheet.Rows[i];
                            Row title = sheet.Rows[0];

                            int id = int.Parse(row.Cells[1].Text);
                            int level = int.Parse(row.Cells[2].Text);
                            // Rows whose ID is zero or negative are skipped. A non-numeric ID or
                            // level throws out of the try.
                            if (id > 0) {
                                HerosUnitData data = new HerosUnitData();
                                for (int c = 3; c < row.Cells.Count; ++c) {
                                    Cell cell = row.Cells[c];
                                    try {
                                        // A header matching no public field makes GetField return
                                        // null, so SetValue fails, and the failure is reported
                                        // with the cell's row, column and sheet.
                                        System.Reflection.FieldInfo finfo = typeof(HerosUnitData).GetField( title.Cells[c].Text );
                                        finfo.SetValue(data, Parser.StringToObject(cell.Text, finfo.FieldType));
                                    } catch (Exception e) {
                                        throw new Exception(string.Format("解析units.xls错误 : row[{0}] column[{1}] sheet[{2}]", cell.RowIndex, cell.ColumnIndex, cell.OwnSheet.Name), e);
                                    }
                                }
                                HashMap<int, HerosUnitData> levelGroup = Datas.Get(id);
                                if (levelGroup == null) {
                                    levelGroup = new HashMap<int, HerosUnitData>();
                                    Datas.Put(id, levelGroup);
                                }
                                levelGroup.Put(level, data);
                            }
                        } finally {
                            // This sits in finally so progress advances even when a row throws.
                            progress_percent.AddAndGet(acc);
                        }
                    }
                }
            }

            return Datas;
        }
    }

    /// <summary>
    /// The enum is byte-backed, so its members take 0 through 4 in declaration order; the same
    /// holds for HerosAmmorType.
    /// </summary>
    public enum HerosAttackType : byte {
        Player_Normal,
        Vehicle_Chaos,
        Building_Peculiar,
        Boss_Holy,
        Pet_Sprite
    }

    public enum HerosAmmorType : byte {
        Player_Light,
        Vehicle_Machine,
        Building_Fortification,
        Boss_Holy,
        Pet_Sprite
    }
}
