/*
 * Loads monster.csv into a map of UnitItem rows keyed by monster template and copies a row's
 * absolute combat stats over a unit's HerosUnitData. LoadInRuntime must succeed first; until then
 * SetUnitProp returns false without logging. Unlike the level table, nothing here is scaled: every
 * stat is replaced.
 */
using System;

using CommonLang;
using CommonLang.Log;
using CommonLang.Collection;
using CommonLang.Property;
using CommonLang.IO;

namespace HerosCommon.Plugins.CsvInit
{
    public class CsvUnit
    {
        public void LoadInRuntime(string data_dir)
        {
            string PATH = Resource.FormatPath(data_dir + UNIT_PATH);
            string text = Resource.LoadAllText(PATH);
            if (text != null)
            {
                this.UnitCsv = new HashMap<int, UnitItem>();

                // Rows are keyed by the "monsterTemplate" column, so SetUnitProp expects a
                // template id, not monsterId.
                CsvLoader.Load<int, UnitItem>(text, ref this.UnitCsv, "monsterTemplate");
            }
            else
            { throw new Exception("无法加载怪物配置文件 ："+PATH); }
        }

        private const string UNIT_PATH = "/monster.csv";

        private HashMap<int, UnitItem> UnitCsv;

        /// <summary>
        /// Returns true only when a row was found and copied; prop is left untouched otherwise.
        /// </summary>
        public bool SetUnitProp(int templateID, ref HerosUnitData prop)
        {

            if (this.UnitCsv != null)
            {
                UnitItem item = this.UnitCsv.Get(templateID);

                if (item != null)
                {
                    item.InitData(ref prop);
                    return true; 
                }

                // Reached only when tables are loaded but templateID has no row, so the log names
                // the missing id.
                log.Error(String.Format("单位属性表读取错误 CSV : {0}"
                    , templateID));
            }
            return false;
        }

        /// <summary>
        /// An instance field, unlike the static loggers of the other table classes, so each CsvUnit
        /// holds its own reference.
        /// </summary>
        private Logger log = LoggerFactory.GetLogger("Heros CsvUnit");
    }

    public class UnitItem
    {
        public int monsterId;

        public int monsterName;

        public int monsterType;

        public int monsterTemplate;

        public int monsterAiBuild;

        public string monsterSkills;

        public string monsterTriggers;

        public int monsterMoveSpeed;

        public int monsterHp;

        public int monsterAtk;

        public int monsterDef;

        public int monsterBreakDef;

        public int monsterCrit;

        public int monsterDecrit;

        public int monsterAddDam;

        public int monsterMinDam;

        public int monsterHit;

        public int monsterDodge;

        public int monsterVamp;

        public int monsterIncDamPer;

        public int monsterDecDamPer;

        /// <summary>
        /// Overwrites all thirteen stats unconditionally; Ductility comes from monsterDecrit, and
        /// zero columns become zero stats.
        /// </summary>
        public void InitData(ref HerosUnitData prop)
        {
            prop.HealthPoint = this.monsterHp;
            prop.NormalAttack = this.monsterAtk;
            prop.NormalDefense = this.monsterDef;
            prop.BreakDef = this.monsterBreakDef;
            prop.Critical = this.monsterCrit;
            prop.Ductility = this.monsterDecrit;
            prop.AddDam = this.monsterAddDam;
            prop.MinDam = this.monsterMinDam;
            prop.Hit = this.monsterHit;
            prop.Dodge = this.monsterDodge;
            prop.NormalVampirismPct = this.monsterVamp;
            prop.IncDamPct = this.monsterIncDamPer;
            prop.DecDamPct = this.monsterDecDamPer;
        }
    }
}
