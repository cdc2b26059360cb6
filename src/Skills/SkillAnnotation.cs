/*
 * FieldConfigurable marks a tunable static field with a description, which is written as a "###"
 * line in the sample config and logged when the field is loaded. SkillTypeAttribute gives a skill
 * class the description and category name used in config banners.
 */
using System;
using CommonAI.Zone;
using CommonLang.Property;
using HerosCommon.Plugins.CsvInit;

namespace HerosCommon.Plugins.Skills
{
    [AttributeUsage(AttributeTargets.Field)]
    public class FieldConfigurable : Attribute
    {
        public readonly string Desc;

        public FieldConfigurable(string desc)
        {
            Desc = desc;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class SkillTypeAttribute : Attribute
    {
        public readonly string Desc;
        public readonly string Category;
        /// <summary>
        /// The description is split on newlines, one "###" banner line each.
        /// </summary>
        public SkillTypeAttribute(string desc, string catgory)
        {
            Desc = desc;
            Category = catgory;
        }
    }
}
