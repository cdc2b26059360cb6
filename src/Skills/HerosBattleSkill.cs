/*
 * Builds the battle skill set of a unit or a pet from its saved skill data, joining skill
 * templates with skill handler objects written in code. The static constructor finds every
 * concrete UnitSkill and PetSkill subclass in the assembly of its base type, keeps one instance of
 * each, and Reset indexes them by SkillCatgory. BeginInit must supply the TemplateManager before
 * any Get*Template call, because those calls read s_templates and return a Clone of the stored
 * template. The public static fields of the skill classes act as tunables: GenSampleSkillConfig
 * writes them out as "Type.Field , value" lines, and LoadSkillConfig parses such text and sets the
 * fields.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using CommonAI.Zone;
using CommonLang;
using CommonLang.Collection;
using CommonLang.Log;
using CommonLang.Property;
using HerosCommon.Plugins.CsvInit;

namespace HerosCommon.Plugins.Skills
{
    /// <summary>
    /// CSV Heros 技能配置
    /// 技能配置 配置表和流程分离
    /// 确保技能没有配置表也能工作
    /// 技能初始化和流程分离
    /// </summary>
    public static class HerosBattleSkill
    {
        /// <summary>
        /// Holds one unit's skill data and the unit it belongs to, and InitSkills turns them into a
        /// CareerSkill.
        /// </summary>
        public class HerosInitSkill
        {
            private readonly HerosUnitSkillInfo info;
            private readonly VirtualUnit unit;

            public HerosInitSkill(HerosUnitSkillInfo info, VirtualUnit unit)
            {
                this.info = info;
                this.unit = unit;
            }
            /// <summary>
            /// Works in two passes. First, each GameSkill adds templates to sklist, and each
            /// matched handler is queued in initSkills. Second, every queued handler gets InitOver
            /// with the finished CareerSkill, so it can see the BaseSkill and all templates.
            /// </summary>
            public CareerSkill InitSkills()
            {
                List<UnitSkill> initSkills = new List<UnitSkill>();
                SkillTemplate baseSkill = null;
                List<SkillTemplate> sklist = new List<SkillTemplate>();

                // Innates in the ZJS group use the shared ZJS_NormalAttack handler and those in
                // the MSS group use MSS_NormalAttack. The handler is queued so that it also gets
                // InitOver.
                switch (info.CharacterInnate)
                {
                    case CareerInnate.CAREER_INNATE_ZJS_KJ:
                    case CareerInnate.CAREER_INNATE_ZJS_MR:
                    case CareerInnate.CAREER_INNATE_ZJS_GW:
                        baseSkill = ZJS_NormalAttack.Init(info, unit);
                        initSkills.Add(ZJS_NormalAttack);
                        break;

                    case CareerInnate.CAREER_INNATE_MSS_MY:
                    case CareerInnate.CAREER_INNATE_MSS_DL:
                    case CareerInnate.CAREER_INNATE_MSS_SY:
                        baseSkill = MSS_NormalAttack.Init(info, unit);
                        initSkills.Add(MSS_NormalAttack);
                        break;


                }
                // Any other innate, or a normal-attack Init that returned null, falls back to a
                // clone of the template named by the unit's BaseSkillID.
                if (baseSkill == null)
                    baseSkill = HerosBattleSkill.GetSkillTemplate(unit.mInfo.BaseSkillID.SkillID);

                // One entry can add up to two templates: one tuned from the CSV table and one from
                // a registered handler that has the same category id.
                foreach (GameSkill gameSkill in info.UnitSkills)
                {
                    // Only learned skills (Level above zero) take the CSV path. The handler lookup
                    // below runs whatever the level is.
                    if (gameSkill.Level > 0)
                    {
                        SkillItem skillItem = HerosFormula.csv.GetSkill(gameSkill.SkillCatgoryID);
                        // Only table rows whose skillType is below 3 take this path. A category
                        // with no row is skipped.
                        if (skillItem != null && skillItem.skillType < 3)
                        {
                            // The template id is the category times ten plus the template index
                            // minus one. For example, category 1234 with SkillTemplateID 2 gives
                            // 12340 + 1 = 12341.
                            int templateID = (gameSkill.SkillCatgoryID * 10) + (gameSkill.SkillTemplateID - 1);
                            SkillTemplate template = HerosBattleSkill.GetSkillTemplate(templateID);
                            if (template != null)
                            {
                                HerosSkillProperties hsp = template.Properties as HerosSkillProperties;
                                // InitData receives Level - 1, so level 1 is passed as 0. The
                                // properties object is changed on the cloned template, which is
                                // then kept.
                                skillItem.InitData(gameSkill.Level - 1, ref hsp);
                                sklist.Add(template);
                            }
                        }
                    }

                    UnitSkill us;
                    if (UnitSkillMap.TryGetValue(gameSkill.SkillCatgoryID, out us))
                    {
                        initSkills.Add(us);
                        // The handler is queued before Init runs. A handler whose Init throws is
                        // logged and contributes no template, but it still gets InitOver.
                        try
                        {
                            SkillTemplate template = us.Init(info, unit);
                            if (template != null)
                                sklist.Add(template);

                        }
                        catch (System.Exception e)
                        {
                            log.Error(e.Message, e);
                        }

                    }
                }

                CareerSkill sk = new CareerSkill();
                sk.BaseSkill = baseSkill;
                sk.Skills = sklist;

                // InitOver runs from the last queued handler to the first, so the normal-attack
                // handler from the innate switch runs after all category handlers.
                for (int i = initSkills.Count - 1; i >= 0; i--)
                {
                    UnitSkill s = initSkills[i];
                    // A failing InitOver is logged, and the remaining handlers still run.
                    try
                    {
                        s.InitOver(info, unit, sk);
                    }
                    catch (System.Exception e)
                    {
                        log.Error(e.Message, e);
                    }
                }

                return sk;

            }
        }

        /// <summary>
        /// Pet version of HerosInitSkill. It takes the pet's data, the master unit and the pet
        /// unit, and every PetSkill handler receives all three.
        /// </summary>
        public class HerosInitPetSkill
        {
            private readonly HerosUnitData.PetInfo petinfo;
            private readonly VirtualUnit master;
            private readonly VirtualUnit pet;

            public HerosInitPetSkill(HerosUnitData.PetInfo petinfo, VirtualUnit master, VirtualUnit pet)
            {
                this.petinfo = petinfo;
                this.master = master;
                this.pet = pet;
            }
            /// <summary>
            /// Unlike the unit version, a skill is looked up only when its level is above zero.
            /// There is no CSV template path, and BaseSkill is left unset on the result.
            /// </summary>
            public CareerSkill InitSkills()
            {
                List<PetSkill> initSkills = new List<PetSkill>();
                List<SkillTemplate> sklist = new List<SkillTemplate>();

                foreach (PetSkillData gameSkill in petinfo.PetSkills)
                {
                    if (gameSkill.PetSkillLevel > 0)
                    {
                        PetSkill us;
                        if (PetSkillMap.TryGetValue(gameSkill.PetSkillID, out us))
                        {
                            initSkills.Add(us);
                            try
                            {
                                SkillTemplate template = us.Init(petinfo, master, pet);
                                if (template != null)
                                    sklist.Add(template);

                            }
                            catch (System.Exception e)
                            {
                                log.Error(e.Message, e);
                            }
                        }
                    }
                }

                CareerSkill sk = new CareerSkill();
                sk.Skills = sklist;

                // Same reverse order and error handling as the unit version: every queued handler
                // gets InitOver, and failures are only logged.
                for (int i = initSkills.Count - 1; i >= 0; i--)
                {
                    PetSkill s = initSkills[i];
                    try
                    {
                        s.InitOver(petinfo, master, pet, sk);
                    }
                    catch (System.Exception e)
                    {
                        log.Error(e.Message, e);
                    }
                }

                return sk;

            }
        }



        private static Logger log = LoggerFactory.GetLogger("HerosBattleSkill");

        /// <summary>
        /// One normal-attack handler instance per group. Each HerosInitSkill call uses the same
        /// instance.
        /// </summary>
        private static UnitSkill ZJS_NormalAttack = new Skill_ZJS_NormalAttack();
        private static UnitSkill MSS_NormalAttack = new Skill_MSS_NormalAttack();

        /// <summary>
        /// Category id to handler. Reset rebuilds this map. The AllTypes lists keep every handler
        /// found by reflection, including any left out of the map.
        /// </summary>
        private static IDictionary<int, UnitSkill> UnitSkillMap = new SortedDictionary<int, UnitSkill>();
        private static List<UnitSkill> UnitSkillAllTypes = new List<UnitSkill>();


        private static IDictionary<int, PetSkill> PetSkillMap = new SortedDictionary<int, PetSkill>();
        private static List<PetSkill> PetSkillAllTypes = new List<PetSkill>();

        /// <summary>
        /// Set by BeginInit. All Get*Template methods read it, so BeginInit has to come first.
        /// </summary>
        private static TemplateManager s_templates;

        public static void BeginInit(TemplateManager tempates)
        {
            s_templates = tempates;
        }


        /// <summary>
        /// Runs once, before the first use of the class. It creates one instance of each concrete
        /// subclass found in the base type's assembly, logs it, and then builds the maps through
        /// Reset.
        /// </summary>
        static HerosBattleSkill()
        {
            Type type = typeof(UnitSkill);
            foreach (Type clazz in ReflectionUtil.GetNoneVirtualSubTypes(type, type.Assembly))
            {
                UnitSkill skill = ReflectionUtil.CreateInstance(clazz) as UnitSkill;
                log.Info("Regist skill : " + clazz.FullName);
                UnitSkillAllTypes.Add(skill);
            }

            Type type2 = typeof(PetSkill);
            foreach (Type clazz in ReflectionUtil.GetNoneVirtualSubTypes(type2, type2.Assembly))
            {
                PetSkill skill = ReflectionUtil.CreateInstance(clazz) as PetSkill;
                log.Info("Regist skill : " + clazz.FullName);
                PetSkillAllTypes.Add(skill);
            }


            Reset();
        }

        /// <summary>
        /// A handler whose SkillCatgory is 0 stays out of the maps, so it is never matched to skill
        /// data, but it is still written and configured through the AllTypes lists. Two handlers
        /// with the same nonzero category make Add throw.
        /// </summary>
        public static void Reset()
        {
            UnitSkillMap.Clear();
            foreach (UnitSkill s in UnitSkillAllTypes)
            {
                if (s.SkillCatgory != 0)
                    UnitSkillMap.Add(s.SkillCatgory, s);
            }

            PetSkillMap.Clear();
            foreach (PetSkill s in PetSkillAllTypes)
            {
                if (s.SkillCatgory != 0)
                    PetSkillMap.Add(s.SkillCatgory, s);
            }
        }

        /// <summary>
        /// 生成CSV样例
        /// </summary>
        public static string GenSampleSkillConfig()
        {
            // Unit handlers are written first, then pet handlers. Each gets a banner with its
            // category and description, then one "TypeName.FieldName , value" line per public
            // static field. When annotation is on, a FieldConfigurable field is preceded by its
            // "###" description.
            bool annotation = HerosConfig.Instance.EDITOR_GEN_SKILL_CONFIG_ANNOTATION;
            StringBuilder sb = new StringBuilder();
            // Sorting changes the shared list in place, so the order stays changed for later
            // callers.
            UnitSkillAllTypes.Sort();
            foreach (UnitSkill us in UnitSkillAllTypes)
            {
                Type type = us.GetType();
                SkillTypeAttribute attrType = PropertyUtil.GetAttribute<SkillTypeAttribute>(type);

                sb.AppendLine("#################################################################");
                sb.AppendLine(string.Format("### {0} Catgory={1}", attrType.Category, us.SkillCatgory));
                foreach (string line in attrType.Desc.Split('\n'))
                    sb.AppendLine(string.Format("### {0}", line));
                sb.AppendLine("#################################################################");

                // GetFields() returns public fields, and const fields count as public static. So a
                // pet handler's CT_PET_SKILL_ID_ is listed here too.
                foreach (FieldInfo field in type.GetFields())
                {
                    if (field.IsStatic && field.IsPublic)
                    {
                        FieldConfigurable attr = PropertyUtil.GetAttribute<FieldConfigurable>(field);
                        object value = field.GetValue(null);
                        string fval = Parser.ObjectToString(value);

                        if (attr != null && annotation)
                            sb.AppendLine("### " + attr.Desc);
                        sb.AppendLine(string.Format("{0}.{1} , {2}", type.Name, field.Name, fval));
                    }
                }
                sb.AppendLine();
                sb.AppendLine();

            }

            PetSkillAllTypes.Sort();
            foreach (PetSkill us in PetSkillAllTypes)
            {
                Type type = us.GetType();
                SkillTypeAttribute attrType = PropertyUtil.GetAttribute<SkillTypeAttribute>(type);

                sb.AppendLine("#################################################################");
                // The pet header puts Catgory before the category name, the reverse of the unit
                // header.
                sb.AppendLine(string.Format("### Catgory={0} {1}", us.SkillCatgory, attrType.Category));
                foreach (string line in attrType.Desc.Split('\n'))
                    sb.AppendLine(string.Format("### {0}", line));
                sb.AppendLine("#################################################################");

                foreach (FieldInfo field in type.GetFields())
                {
                    if (field.IsStatic && field.IsPublic)
                    {
                        FieldConfigurable attr = PropertyUtil.GetAttribute<FieldConfigurable>(field);
                        object value = field.GetValue(null);
                        string fval = Parser.ObjectToString(value);

                        if (attr != null && annotation)
                            sb.AppendLine("### " + attr.Desc);
                        sb.AppendLine(string.Format("{0}.{1} , {2}", type.Name, field.Name, fval));
                    }
                }
                sb.AppendLine();
                sb.AppendLine();

            }

            return sb.ToString();
        }

        /// <summary>
        /// Each key names a handler by its short class name, then a field, such as "Skill_X.Field".
        /// The value is parsed into the field's type and stored in that static field.
        /// </summary>
        public static void LoadSkillConfig(string csv)
        {
            IDictionary<string, object> all = new SortedDictionary<string, object>();
            // The short class name is the key. If a unit handler and a pet handler shared a name,
            // Add would throw here.
            foreach (UnitSkill us in UnitSkillAllTypes)
            {
                all.Add(us.GetType().Name, us);
            }
            foreach (PetSkill us in PetSkillAllTypes)
            {
                all.Add(us.GetType().Name, us);
            }


            CommonLang.Properties p = new CommonLang.Properties();
            p.ParseText(csv, ",");
            foreach (KeyValuePair<string, string> attr in p)
            {
                try
                {
                    // With a count of 2, only the first dot splits. "Skill_X.A.B" gives type
                    // "Skill_X" and field "A.B".
                    string[] dotattr = attr.Key.Split(new char[] { '.' }, 2);
                    if (dotattr.Length == 2)
                    {
                        string type = dotattr[0];
                        string field = dotattr[1];
                        // Keys without a dot, or with an unknown type name, are ignored without a
                        // log entry.
                        if (all.ContainsKey(type))
                        {
                            object us = all[type];
                            FieldInfo info = us.GetType().GetField(field);
                            FieldConfigurable attr2 = PropertyUtil.GetAttribute<FieldConfigurable>(info);
                            object newValue = Parser.StringToObject(attr.Value, info.FieldType);
                            // A value the parser cannot convert is logged, and the field keeps its
                            // old value.
                            if (newValue != null)
                            {
                                info.SetValue(null, newValue);

                                if (attr2 != null)
                                {
                                    log.Info("### " + attr2.Desc);
                                }
                                log.Info(" ---------------------    " + attr.Key + " = " + attr.Value);
                            }
                            else
                            {
                                log.Error("无法解析配置项 : " + attr.Key + " = " + attr.Value);
                            }
                        }
                    }
                }
                catch (System.Exception e)
                {
                    // Any exception stops the load, wrapped with the key and value. Lines before
                    // it have already been applied.
                    throw new System.Exception("无法解析配置项 : " + attr.Key + " = " + attr.Value + " : " + e.Message, e);
                }

            }

            // The category maps are rebuilt once all fields are set.
            Reset();

        }

        /// <summary>
        /// Returns the Clone of the stored template, or null when the manager has none. Callers
        /// then change properties on the returned object.
        /// </summary>
        public static SkillTemplate GetSkillTemplate(int skillTemplateID)
        {
            SkillTemplate ret = s_templates.getSkill(skillTemplateID);
            if (ret != null)
                ret = ret.Clone() as SkillTemplate;
            return ret;
        }

        public static BuffTemplate GetBuffTemplate(int templateID)
        {
            BuffTemplate ret = s_templates.getBuff(templateID);
            if (ret != null)
                ret = ret.Clone() as BuffTemplate;
            return ret;
        }

        public static SpellTemplate GetSpellTemplate(int spellTemplateID)
        {
            SpellTemplate ret = s_templates.getSpell(spellTemplateID);
            if (ret != null)
                ret = ret.Clone() as SpellTemplate;
            return ret;
        }

        public static UnitTriggerTemplate GetUnitTriggerTemplate(int triggerTemplateID)
        {
            UnitTriggerTemplate ret = s_templates.getUnitTrigger(triggerTemplateID);
            if (ret != null)
                ret = ret.Clone() as UnitTriggerTemplate;
            return ret;
        }
    }
}
