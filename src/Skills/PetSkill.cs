/*
 * Defines the base class for pet (mount) skill handlers and the concrete handlers. Each handler
 * has one fixed id that serves as its category, skill template id, buff template id and CSV row
 * key. Init reads the pet's level for that id and looks up that level's effect list in the table.
 * When the list holds exactly one value, Init writes it into the cloned skill template's damage
 * ratio or into a buff stat, and registers the buff on the pet through RegistSendBuff.
 * HerosInitPetSkill calls Init, and then InitOver once all skills are in; none of these classes
 * override InitOver.
 */
using System.Collections.Generic;
using CommonAI.Zone;
using CommonLang.Log;
using HerosCommon.Plugins.CsvInit;

namespace HerosCommon.Plugins.Skills
{
    public abstract class PetSkill : AbstractSkill
    {
        /// <summary>
        /// Returns the template to add to the pet's skill list, or null to add none. It is called
        /// only for skills whose level is above zero.
        /// </summary>
        public abstract SkillTemplate Init(HerosUnitData.PetInfo pet_info, VirtualUnit master, VirtualUnit pet);

        /// <summary>
        /// Receives the finished CareerSkill after every Init has run. The default does nothing.
        /// </summary>
        public virtual void InitOver(HerosUnitData.PetInfo pet_info, VirtualUnit master, VirtualUnit pet, CareerSkill init)
        {
        }
    }
    /// <summary>
    /// 30211001	【烈焰狂狼】对前方小范围目标造成50%伤害,冷却4秒		30211001_lilangchichi104.swf
    /// </summary>
    [SkillType("【烈焰狂狼】对前方小范围目标造成50%伤害,冷却4秒", "坐骑技能")]
    public class Skill_PET_LYKL_30211001 : PetSkill
    {
        /// <summary>
        /// This id is the key in PetSkillMap, the skill template id and the CSV row id.
        /// </summary>
        public const int CT_PET_SKILL_ID_ = 30211001;

        public override int SkillCatgory
        {
            get { return CT_PET_SKILL_ID_; }
        }

        /// <summary>
        /// Returns the template even when no table value applies, and then its stored properties
        /// are unchanged. It returns null only when no template exists for the id.
        /// </summary>
        public override SkillTemplate Init(HerosUnitData.PetInfo pet_info, VirtualUnit master, VirtualUnit pet)
        {
            PetSkillData skillData = pet_info.GetSkill(CT_PET_SKILL_ID_);
            SkillTemplate template = HerosBattleSkill.GetSkillTemplate(CT_PET_SKILL_ID_);
            if (skillData != null && skillData.PetSkillLevel > 0 && template != null)
            {
                SkillItem skillItem = HerosFormula.csv.GetSkill(CT_PET_SKILL_ID_);
                List<int> ks = null;

                // skillEffect is keyed by level minus one, so level 3 reads key 2. A missing key,
                // or a list without exactly one value, leaves the template unchanged.
                if (skillItem.skillEffect.TryGetValue(skillData.PetSkillLevel - 1, out ks))
                {
                    if (ks.Count == 1)
                    {
                        HerosSkillProperties hsp = template.Properties as HerosSkillProperties;
                        // The table value is used as the damage ratio as it stands, with no
                        // scaling here.
                        hsp.SkillRatioPrecent = ks[0];
                    }
                }
            }
            return template;
        }
    }

    /// <summary>
    /// 30211002	【烈焰狂狼】对前方小范围目标造成70%伤害，附带流血buff，每秒掉攻击的5%的血，持续4秒，冷却8秒		30211002_lilangchichi104.swf
    /// </summary>
    [SkillType("【烈焰狂狼】对前方小范围目标造成70%伤害，附带流血buff，每秒掉攻击的5%的血，持续4秒，冷却8秒", "坐骑技能")]
    public class Skill_PET_LYKL_30211002 : PetSkill
    {
        public const int CT_PET_SKILL_ID_ = 30211002;

        public override int SkillCatgory
        {
            get { return CT_PET_SKILL_ID_; }
        }

        /// <summary>
        /// Same as 30211001, plus a buff with the same id. The buff itself is not changed here.
        /// </summary>
        public override SkillTemplate Init(HerosUnitData.PetInfo pet_info, VirtualUnit master, VirtualUnit pet)
        {
            PetSkillData skillData = pet_info.GetSkill(CT_PET_SKILL_ID_);
            SkillTemplate template = HerosBattleSkill.GetSkillTemplate(CT_PET_SKILL_ID_);
            BuffTemplate buff = HerosBattleSkill.GetBuffTemplate(CT_PET_SKILL_ID_);
            if (skillData != null && skillData.PetSkillLevel > 0 && template != null)
            {
                SkillItem skillItem = HerosFormula.csv.GetSkill(CT_PET_SKILL_ID_);
                List<int> ks = null;

                if (skillItem.skillEffect.TryGetValue(skillData.PetSkillLevel - 1, out ks))
                {
                    if (ks.Count == 1)
                    {
                        // The buff is registered only when a single-value row exists for the
                        // level, so a pet without a row has no buff from this skill.
                        pet.RegistSendBuff(buff);
                        HerosSkillProperties hsp = template.Properties as HerosSkillProperties;
                        hsp.SkillRatioPrecent = ks[0];
                    }
                }
            }
            return template;
        }
    }


    /// <summary>
    /// 30211003	【烈焰狂狼】加buff，增加攻击12，持续5秒,冷却12秒		30211003_lilangchichi104.swf
    /// </summary>
    [SkillType("【烈焰狂狼】加buff，增加攻击12，持续5秒,冷却12秒", "坐骑技能")]
    public class Skill_PET_LYKL_30211003 : PetSkill
    {
        public const int CT_PET_SKILL_ID_ = 30211003;

        public override int SkillCatgory
        {
            get { return CT_PET_SKILL_ID_; }
        }

        /// <summary>
        /// Changes only the buff. The skill template is returned with its stored properties.
        /// </summary>
        public override SkillTemplate Init(HerosUnitData.PetInfo pet_info, VirtualUnit master, VirtualUnit pet)
        {
            PetSkillData skillData = pet_info.GetSkill(CT_PET_SKILL_ID_);
            SkillTemplate template = HerosBattleSkill.GetSkillTemplate(CT_PET_SKILL_ID_);
            BuffTemplate buff = HerosBattleSkill.GetBuffTemplate(CT_PET_SKILL_ID_);
            if (skillData != null && skillData.PetSkillLevel > 0 && template != null)
            {
                SkillItem skillItem = HerosFormula.csv.GetSkill(CT_PET_SKILL_ID_);
                List<int> ks = null;

                if (skillItem.skillEffect.TryGetValue(skillData.PetSkillLevel - 1, out ks))
                {
                    if (ks.Count == 1)
                    {
                        // The buff's stat is set before registration, so the pet gets the tuned
                        // values.
                        HerosBuffProperties hbp = buff.Properties as HerosBuffProperties;
                        hbp.NormalAttack = ks[0];
                        pet.RegistSendBuff(buff);
                    }
                }
            }
            return template;
        }
    }


    /// <summary>
    /// 30211004	【烈焰狂狼】对周围目标造成110%伤害，并附加减防buff，减少40点防御，buff持续5秒，冷却10秒		30211004_lilangchichi104.swf
    /// </summary>
    [SkillType("【烈焰狂狼】对周围目标造成110%伤害，并附加减防buff，减少40点防御，buff持续5秒，冷却10秒", "坐骑技能")]
    public class Skill_PET_LYKL_30211004 : PetSkill
    {
        public const int CT_PET_SKILL_ID_ = 30211004;

        public override int SkillCatgory
        {
            get { return CT_PET_SKILL_ID_; }
        }

        public override SkillTemplate Init(HerosUnitData.PetInfo pet_info, VirtualUnit master, VirtualUnit pet)
        {
            // Damage ratio stays as stored; only the buff's defense is tuned.
            PetSkillData skillData = pet_info.GetSkill(CT_PET_SKILL_ID_);
            SkillTemplate template = HerosBattleSkill.GetSkillTemplate(CT_PET_SKILL_ID_);
            BuffTemplate buff = HerosBattleSkill.GetBuffTemplate(CT_PET_SKILL_ID_);
            if (skillData != null && skillData.PetSkillLevel > 0 && template != null)
            {
                SkillItem skillItem = HerosFormula.csv.GetSkill(CT_PET_SKILL_ID_);
                List<int> ks = null;

                if (skillItem.skillEffect.TryGetValue(skillData.PetSkillLevel - 1, out ks))
                {
                    if (ks.Count == 1)
                    {
                        HerosBuffProperties hbp = buff.Properties as HerosBuffProperties;
                        // The table holds a positive amount and the buff stores it negated: a
                        // value of 40 gives NormalDefense -40.
                        hbp.NormalDefense = -ks[0];
                        pet.RegistSendBuff(buff);
                    }
                }
            }
            return template;
        }
    }



    /// <summary>
    /// 30211005	【紫魅凶狼】对前方小范围目标造成50%伤害,冷却4秒		30211005_zimeixionglang104.swf
    /// </summary>
    [SkillType("【紫魅凶狼】对前方小范围目标造成50%伤害,冷却4秒", "坐骑技能")]
    public class Skill_PET_ZMXL_30211005 : PetSkill
    {
        public const int CT_PET_SKILL_ID_ = 30211005;

        public override int SkillCatgory
        {
            get { return CT_PET_SKILL_ID_; }
        }

        /// <summary>
        /// Same steps as Skill_PET_LYKL_30211001, under its own id.
        /// </summary>
        public override SkillTemplate Init(HerosUnitData.PetInfo pet_info, VirtualUnit master, VirtualUnit pet)
        {
            PetSkillData skillData = pet_info.GetSkill(CT_PET_SKILL_ID_);
            SkillTemplate template = HerosBattleSkill.GetSkillTemplate(CT_PET_SKILL_ID_);
            if (skillData != null && skillData.PetSkillLevel > 0 && template != null)
            {
                SkillItem skillItem = HerosFormula.csv.GetSkill(CT_PET_SKILL_ID_);
                List<int> ks = null;

                if (skillItem.skillEffect.TryGetValue(skillData.PetSkillLevel - 1, out ks))
                {
                    if (ks.Count == 1)
                    {
                        HerosSkillProperties hsp = template.Properties as HerosSkillProperties;
                        hsp.SkillRatioPrecent = ks[0];
                    }
                }
            }
            return template;
        }
    }

    /// <summary>
    /// 30211006	【紫魅凶狼】对前方小范围距离造成2次伤害，每次40%伤害，冷却12秒		30211006_zimeixionglang104.swf
    /// </summary>
    [SkillType("【紫魅凶狼】对前方小范围距离造成2次伤害，每次40%伤害，冷却12秒", "坐骑技能")]
    public class Skill_PET_ZMXL_30211006 : PetSkill
    {
        public const int CT_PET_SKILL_ID_ = 30211006;

        public override int SkillCatgory
        {
            get { return CT_PET_SKILL_ID_; }
        }

        /// <summary>
        /// Same steps as Skill_PET_ZMXL_30211005. The table value sets SkillRatioPrecent once, for
        /// the whole template.
        /// </summary>
        public override SkillTemplate Init(HerosUnitData.PetInfo pet_info, VirtualUnit master, VirtualUnit pet)
        {
            PetSkillData skillData = pet_info.GetSkill(CT_PET_SKILL_ID_);
            SkillTemplate template = HerosBattleSkill.GetSkillTemplate(CT_PET_SKILL_ID_);
            if (skillData != null && skillData.PetSkillLevel > 0 && template != null)
            {
                SkillItem skillItem = HerosFormula.csv.GetSkill(CT_PET_SKILL_ID_);
                List<int> ks = null;

                if (skillItem.skillEffect.TryGetValue(skillData.PetSkillLevel - 1, out ks))
                {
                    if (ks.Count == 1)
                    {
                        HerosSkillProperties hsp = template.Properties as HerosSkillProperties;
                        hsp.SkillRatioPrecent = ks[0];
                    }
                }
            }
            return template;
        }
    }

    /// <summary>
    /// 30211007	【紫魅凶狼】加buff，增加暴击12，持续5秒,冷却12秒		30211007_zimeixionglang104.swf
    /// </summary>
    [SkillType("【紫魅凶狼】加buff，增加暴击12，持续5秒,冷却12秒", "坐骑技能")]
    public class Skill_PET_ZMXL_30211007 : PetSkill
    {
        public const int CT_PET_SKILL_ID_ = 30211007;

        public override int SkillCatgory
        {
            get { return CT_PET_SKILL_ID_; }
        }

        public override SkillTemplate Init(HerosUnitData.PetInfo pet_info, VirtualUnit master, VirtualUnit pet)
        {
            // Same pattern as 30211003, but the table value goes into the buff's Critical stat.
            PetSkillData skillData = pet_info.GetSkill(CT_PET_SKILL_ID_);
            SkillTemplate template = HerosBattleSkill.GetSkillTemplate(CT_PET_SKILL_ID_);
            BuffTemplate buff = HerosBattleSkill.GetBuffTemplate(CT_PET_SKILL_ID_);
            if (skillData != null && skillData.PetSkillLevel > 0 && template != null)
            {
                SkillItem skillItem = HerosFormula.csv.GetSkill(CT_PET_SKILL_ID_);
                List<int> ks = null;

                if (skillItem.skillEffect.TryGetValue(skillData.PetSkillLevel - 1, out ks))
                {
                    if (ks.Count == 1)
                    {
                        HerosBuffProperties hbp = buff.Properties as HerosBuffProperties;
                        hbp.Critical = ks[0];
                        pet.RegistSendBuff(buff);
                    }
                }
            }
            return template;
        }
    }

    /// <summary>
    /// 30211008	【紫魅凶狼】对周围目标造成80%伤害，并增加减攻debuff，减少攻击20点，buff持续5秒，冷却10秒		30211008_zimeixionglang104.swf
    /// </summary>
    [SkillType("【紫魅凶狼】对周围目标造成80%伤害，并增加减攻debuff，减少攻击20点，buff持续5秒，冷却10秒", "坐骑技能")]
    public class Skill_PET_ZMXL_30211008 : PetSkill
    {
        public const int CT_PET_SKILL_ID_ = 30211008;

        public override int SkillCatgory
        {
            get { return CT_PET_SKILL_ID_; }
        }

        public override SkillTemplate Init(HerosUnitData.PetInfo pet_info, VirtualUnit master, VirtualUnit pet)
        {
            // Sets the damage ratio on neither template nor buff, only a negated attack stat.
            PetSkillData skillData = pet_info.GetSkill(CT_PET_SKILL_ID_);
            SkillTemplate template = HerosBattleSkill.GetSkillTemplate(CT_PET_SKILL_ID_);
            BuffTemplate buff = HerosBattleSkill.GetBuffTemplate(CT_PET_SKILL_ID_);
            if (skillData != null && skillData.PetSkillLevel > 0 && template != null)
            {
                SkillItem skillItem = HerosFormula.csv.GetSkill(CT_PET_SKILL_ID_);
                List<int> ks = null;

                if (skillItem.skillEffect.TryGetValue(skillData.PetSkillLevel - 1, out ks))
                {
                    if (ks.Count == 1)
                    {
                        HerosBuffProperties hbp = buff.Properties as HerosBuffProperties;
                        // Negated like 30211004: a table value of 20 gives NormalAttack -20.
                        hbp.NormalAttack = -ks[0];
                        pet.RegistSendBuff(buff);
                    }
                }
            }
            return template;
        }
    }
}
