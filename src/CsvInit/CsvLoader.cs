using System;
using System.Collections.Generic;
using System.Reflection;

using CommonLang;
using CommonLang.Property;

namespace HerosCommon.Plugins.CsvInit
{
    /// <summary>
    /// Loads the unit, scene and skill tables and applies them to units.
    /// </summary>
    public class CsvLoader
    {
        private readonly CsvUnit mUnitCsv = new CsvUnit();
        private readonly CsvScene mSceneCsv = new CsvScene();
        private readonly CsvSkill mSkillCsv = new CsvSkill();

        public CsvLoader()
        {
        }

        public void LoadInRuntime(string data_dir)
        {
            mUnitCsv.LoadInRuntime(data_dir);
            mSceneCsv.LoadInRuntime(data_dir);
            mSkillCsv.LoadInRuntime(data_dir);
        }

        /// <summary>
        /// Base values from the unit table first, then the scene's grade scaling on them. Returns
        /// whether the unit table held the template.
        /// </summary>
        public bool SetUnitProp(int templateID, int levelId, int levelGrade, ref HerosUnitData prop)
        {
            if (mUnitCsv.SetUnitProp(templateID, ref prop))
            {
                mSceneCsv.SetUnitProp(levelId, levelGrade, ref prop);
                return true;
            }
            return false;
        }

        public SkillItem GetSkill(int id)
        {
            return mSkillCsv.GetSkill(id);
        }

        /// <summary>
        /// The first row names V's public fields; each later non-blank row becomes one V, put into
        /// map under its keyColumn value. A cell holding commas is quoted "…".
        /// </summary>
        public static void Load<K, V>(string text, ref HashMap<K, V> map, string keyColumn) where V : new()
        {
            string[] lines = text.Replace("\r", "").Split('\n');
            List<string> header = SplitRow(lines[0]);
            FieldInfo key = typeof(V).GetField(keyColumn);
            for (int r = 1; r < lines.Length; r++)
            {
                if (lines[r].Trim().Length == 0)
                    continue;
                List<string> cells = SplitRow(lines[r]);
                V item = new V();
                for (int c = 0; c < cells.Count && c < header.Count; c++)
                {
                    FieldInfo field = typeof(V).GetField(header[c].Trim());
                    if (field != null)
                        field.SetValue(item, Parser.StringToObject(cells[c], field.FieldType));
                }
                map.Put((K)key.GetValue(item), item);
            }
        }

        private static List<string> SplitRow(string line)
        {
            List<string> cells = new List<string>();
            bool quoted = false;
            int start = 0;
            for (int i = 0; i <= line.Length; i++)
            {
                if (i < line.Length && line[i] == '"')
                {
                    quoted = !quoted;
                }
                else if (i == line.Length || (line[i] == ',' && !quoted))
                {
                    cells.Add(line.Substring(start, i - start).Trim('"'));
                    start = i + 1;
                }
            }
            return cells;
        }
    }
}
