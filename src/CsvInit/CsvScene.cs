/*
 * Loads level.csv from a data directory into a map of SceneItem rows keyed by level, then scales a
 * unit's combat stats by per-grade percentages from the row for a given level. LoadInRuntime must
 * succeed before SetUnitProp is called, because SceneCsv stays null until the first successful
 * load. SetUnitProp finds the row and hands the stats to SceneItem.InitData, which changes them in
 * place.
 */
using System;
using System.Collections.Generic;

using CommonLang;
using CommonLang.Log;
using CommonLang.Collection;
using CommonLang.Property;
using CommonLang.IO;

namespace HerosCommon.Plugins.CsvInit
{
    public class CsvScene 
    { 
        private const string SCENE_PATH = "/level.csv";

        public static Logger log = LoggerFactory.GetLogger("Heros CsvScene");

        public void LoadInRuntime(string data_dir)
        {
            // The file name is appended to data_dir before FormatPath, so data_dir is expected
            // without a trailing separator.
            string PATH = Resource.FormatPath(data_dir + SCENE_PATH);
            string text = Resource.LoadAllText(PATH);
            // A null text means nothing was read; the exception leaves any map from an earlier
            // successful load in place.
            if (text != null)
            {
                this.SceneCsv = new HashMap<int, SceneItem>(); 

                // The row type's key is taken from the "levelId" column named here, so row keys
                // and lookups in SetUnitProp use the same id.
                CsvLoader.Load<int, SceneItem>(text, ref this.SceneCsv, "levelId");
            }
            else
            { throw new Exception("无法加载场景配置文件 ："+PATH); }
        }

        private HashMap<int, SceneItem> SceneCsv;

        /// <summary>
        /// Returns false and leaves prop untouched when there is no row for levelId or when the row
        /// rejects levelGrade.
        /// </summary>
        public bool SetUnitProp(int levelId, int levelGrade, ref HerosUnitData prop)
        {
            SceneItem item = SceneCsv.Get(levelId);
            if (item != null)
            {
                return item.InitData(levelGrade, ref prop);
            }
            else return false;
        }

    }

    /// <summary>
    /// One row of level.csv; each list holds one percentage per grade, indexed by grade.
    /// </summary>
    public class SceneItem
    {
        public int levelId;

        /// <summary>
        /// Upper bound on accepted grades: InitData only acts when 0 &lt;= grade &lt; levelGrade,
        /// whatever the list lengths are.
        /// </summary>
        public int  levelGrade;

        public List<int> levelHp;
        public List<int> levelAtk;
        public List<int> levelDef;
        public List<int> levelBreakDef;
        public List<int> levelCrit;
        public List<int> levelDecrit;
        public List<int> levelAddDam;
        public List<int> levelMinDam;
        public List<int> levelHit;
        public List<int> levelDodge;
        public List<int> levelVamp;
        public List<int> levelIncDamPer;
        public List<int> levelDecDamPer;


        public bool InitData(int grade, ref HerosUnitData prop)
        {
            // With levelGrade 3, grades 0, 1 and 2 are applied; grade 3 or -1 returns false with
            // prop unchanged.
            if (grade >= 0 && grade < this.levelGrade)
            {
                // Each stat is scaled only if its list has an entry for this grade, so a shorter
                // list leaves that stat as it was. The product is taken in int before the float
                // division, then truncated: HealthPoint 1000 with 150 gives 1500, and 333 with 50
                // gives 166.5, stored as 166.
                if (grade < levelHp.Count)
                    prop.HealthPoint = (int)(prop.HealthPoint * levelHp[grade] / 100.0f);

                if (grade < levelAtk.Count)
                    prop.NormalAttack = (int)(prop.NormalAttack * levelAtk[grade] / 100.0f);

                if (grade < levelDef.Count)
                    prop.NormalDefense = (int)(prop.NormalDefense * levelDef[grade] / 100.0f);

                if (grade < levelBreakDef.Count)
                    prop.BreakDef = (int)(prop.BreakDef * levelBreakDef[grade] / 100.0f);

                if (grade < levelCrit.Count)
                    prop.Critical = (int)(prop.Critical * levelCrit[grade] / 100.0f);

                if (grade < levelDecrit.Count)
                    prop.Ductility = (int)(prop.Ductility * levelDecrit[grade] / 100.0f);

                if (grade < levelAddDam.Count)
                    prop.AddDam = (int)(prop.AddDam * levelAddDam[grade] / 100.0f);

                if (grade < levelMinDam.Count)
                    prop.MinDam = (int)(prop.MinDam * levelMinDam[grade] / 100.0f);

                if (grade < levelHit.Count)
                    prop.Hit = (int)(prop.Hit * levelHit[grade] / 100.0f);

                if (grade < levelDodge.Count)
                    prop.Dodge = (int)(prop.Dodge * levelDodge[grade] / 100.0f);

                if (grade < levelVamp.Count)
                    prop.NormalVampirismPct = (int)(prop.NormalVampirismPct * levelVamp[grade] / 100.0f);

                if (grade < levelIncDamPer.Count)
                    prop.IncDamPct = (int)(prop.IncDamPct * levelIncDamPer[grade] / 100.0f);

                if (grade < levelDecDamPer.Count)
                    prop.DecDamPct = (int)(prop.DecDamPct * levelDecDamPer[grade] / 100.0f);

                // True means the grade was in range, even if every list was too short to change a
                // stat.
                return true;
            }
            return false;
        }
    }

}
