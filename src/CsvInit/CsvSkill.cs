/*
 * Loads skill.csv into a map of SkillItem rows keyed by skill id and, once all rows are read, has
 * each row parse its passive effect text into numbered integer lists. GetSkill returns a row or
 * null, and SkillItem.InitData copies the per-level power and damage values into a
 * HerosSkillProperties. LoadInRuntime must succeed before GetSkill is used, since SkillCsv is null
 * until then.
 */
using System;
using System.Collections.Generic;

using CommonLang;
using CommonLang.Log;
using CommonLang.Collection;
using CommonLang.Property;
using CommonLang.IO;

using CommonAI.Zone;

namespace HerosCommon.Plugins.CsvInit
{
    class CsvSkill
    {
        public static Logger log = LoggerFactory.GetLogger("Heros CsvScene");

        private const string SKILL_PATH = "/skill.csv";

        public void LoadInRuntime(string data_dir)
        {
            string PATH = Resource.FormatPath(data_dir + SKILL_PATH);
            string text = Resource.LoadAllText(PATH);
            if (text != null)
            {
                this.SkillCsv = new HashMap<int, SkillItem>();

                // Rows are keyed by the "skillId" column named here, matching the id passed to
                // GetSkill.
                CsvLoader.Load<int, SkillItem>(text, ref this.SkillCsv, "skillId");

                // Init runs only after every row is loaded, so each returned SkillItem already has
                // skillEffect built.
                foreach (SkillItem item in this.SkillCsv.Values)
                {
                    item.Init();
                }
            }
            else
            { throw new Exception("无法加载技能配置文件 ：" + PATH); }
        }

        private HashMap<int, SkillItem> SkillCsv;

        public SkillItem GetSkill(int id)
        {
            SkillItem item = null;
            // On an unknown id TryGetValue leaves item null, so callers get null rather than an
            // exception.
            SkillCsv.TryGetValue(id, out item);
            return item;
        }

    }

    public class SkillItem
    {
        public enum SkillType
        {
            //主动技
            ZhuDong = 1,
            //怒气技
            NuQi = 2,
            //被动技
            BeiDong = 3,
        }


        public int skillId;

        public int skillType;

        public List<int> skillPower;
        public List<int> skillDamage;
        public string skillPassiveEffectValue;

        /// <summary>
        /// Stays null when skillPassiveEffectValue is null or empty; otherwise keys run 0, 1, 2 in
        /// the order of the segments that parsed.
        /// </summary>
        public HashMap<int, List<int>> skillEffect;

        public void Init()
        {
            if (!string.IsNullOrEmpty(this.skillPassiveEffectValue))
            {
                this.skillEffect = new HashMap<int, List<int>>();

                int index = 0;
                string[] e = this.skillPassiveEffectValue.Split(';');
                foreach (string str in e)
                {
                    object ret = Parser.StringToObject(str, typeof(List<int>));

                    // The index advances only on a successful parse, so keys stay contiguous:
                    // three segments with the middle one unparsable give keys 0 and 1.
                    if (ret != null)
                    {
                        this.skillEffect.Put(index++, (List<int>)ret);
                    }
                }
            }
        }

        /// <summary>
        /// lv indexes both lists directly; a null list or an lv past its end leaves that property
        /// at its current value.
        /// </summary>
        public void InitData(int lv, ref HerosSkillProperties prop)
        {
            if (this.skillPower != null && lv < this.skillPower.Count)
            {
                prop.SkillRatioPrecent = this.skillPower[lv];
            }
            if (this.skillDamage != null && lv < this.skillDamage.Count)
            {
                prop.SkillAttack = this.skillDamage[lv];
            }
        }
}
}
