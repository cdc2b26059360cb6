/*
 * Sets up the normal attack of a character class and its passives when a unit is initialised. Init
 * fetches the normal-attack skill template, then picks one of three branches by the unit's innate
 * career (DL, MY or SY). Each branch looks up the unit's passives by category ID and, for any with
 * a level above zero, reads per-level numbers from the CSV skill table. It applies them either by
 * editing template data (attack keyframes, buff properties, attack range, spell lifetimes) or by
 * registering callbacks on the unit that run on hits or skill launches. Each callback acts only
 * when the passed skill data's SkillID matches its own passive.
 */
using System.Collections.Generic;
using CommonAI.Zone;
using CommonLang.Log;
using CommonAI.Zone.Instance.Formula;
using CommonLang;
using CommonAI.Zone.Instance;

namespace HerosCommon.Plugins.Skills
{
    /// <summary>
    /// 魔射手普通攻击和被动
    /// </summary>
    [SkillType("魔射手普通攻击和被动", "职业技能")]
    public class Skill_MSS_NormalAttack : UnitSkill
    {
        /// <summary>
        /// Category reported by SkillCatgory, and template ID of the normal attack. The hit and
        /// launch callbacks compare AttackSource or skill-state IDs against SK_MSS_普攻_ to tell
        /// normal attacks apart from other skills.
        /// </summary>
        public static int CT_MSS_普攻_ = 3000;
        public static int SK_MSS_普攻_ = 302030000;

        #region 女射手技能1
        // 鹰眼之力
        public static int CT_MSS_DL_被_鹰眼之力_ = 30203014;
        /// <summary>
        /// The buff ID has the same value as its category ID. The hit callback below compares the
        /// incoming skill ID with this buff constant, so the two values must stay equal for the
        /// callback to act.
        /// </summary>
        public static int BF_MSS_DL_被_鹰眼之力_ = 30203014;
        // 狂热
        public static int CT_MSS_DL_被_狂热_ = 30203015;
        // 死亡箭矢
        public static int CT_MSS_DL_被_死亡箭矢_ = 30203016;
        // 眩光
        public static int CT_MSS_DL_被_眩光_ = 30203017;
        public static int BF_MSS_DL_被_眩光_ = 30203017;
        #endregion

        #region 幻影射手技能2
        // 蚀裂
        public static int CT_MSS_MY_被_蚀裂_ = 30203010;
        public static int BF_MSS_MY_被_蚀裂_ = 30203010;
        // 侵袭
        public static int CT_MSS_MY_被_侵袭_ = 30203011;
        // 星速
        public static int CT_MSS_MY_被_星速_ = 30203012;
        public static int BF_MSS_MY_被_星速_ = 30203012;
        // 飞羽
        public static int CT_MSS_MY_被_飞羽_ = 30203013;
        /// <summary>
        /// Spell template IDs whose lifetime is set from the second per-level value of
        /// CT_MSS_MY_被_飞羽_.
        /// </summary>
        public static int[] SP_MSS_MY_被_飞羽_ = new int[] { 302030001, 302030003 };
        #endregion

        #region 冰霜射手技能3
        // 缓速
        public static int CT_MSS_SY_被_缓速_ = 30203018;
        public static int BF_MSS_SY_被_缓速_ = 30203018;
        // 白雪之吻
        public static int CT_MSS_SY_被_白雪之吻_ = 30203019;
        // 霜冻
        public static int CT_MSS_SY_被_霜冻_ = 30203020;
        public static int BF_MSS_SY_被_霜冻_ = 30203020;
        // 寒冰之刺
        public static int CT_MSS_SY_被_寒冰之刺_ = 30203021;
        #endregion

        public override int SkillCatgory
        {
            get { return CT_MSS_普攻_; }
        }
        /// <summary>
        /// Returns the normal-attack template after the branch for the unit's innate career has
        /// edited it. An innate that matches none of the three cases returns it unchanged, and the
        /// passives of the other branches are never looked at.
        /// </summary>
        public override SkillTemplate Init(HerosUnitSkillInfo info, VirtualUnit unit)
        {
            // The branches below modify this same template object, and Init returns it.
            SkillTemplate tp = HerosBattleSkill.GetSkillTemplate(SK_MSS_普攻_);
            switch (info.CharacterInnate)
            {
                case CareerInnate.CAREER_INNATE_MSS_DL:
                    InitDL(info, unit, tp);
                    break;
                case CareerInnate.CAREER_INNATE_MSS_MY:
                    InitMY(info, unit, tp);
                    break;
                case CareerInnate.CAREER_INNATE_MSS_SY:
                    InitSY(info, unit, tp);
                    break;
            }

            return tp;
        }

        /// <summary>
        /// Handles four passives in order. CT_MSS_DL_被_狂热_ only logs, and each of the others needs
        /// a per-level entry with exactly one value.
        /// </summary>
        private void InitDL(HerosUnitSkillInfo info, VirtualUnit unit, SkillTemplate tp)
        {
            GameSkill gs;
            HerosCommon.Plugins.CsvInit.SkillItem skv;
            BuffTemplate bft;
            gs = info.GetSkillCatgory(CT_MSS_DL_被_鹰眼之力_);
            if (gs != null && gs.Level > 0)
            {
                skv = HerosCommon.Plugins.HerosFormula.csv.GetSkill(CT_MSS_DL_被_鹰眼之力_);
                List<int> eft = null;
                // skillEffect is keyed by level minus one, so level 1 reads key 0. A missing key,
                // or a list of another length, skips the passive without any error.
                if (skv.skillEffect.TryGetValue(gs.Level - 1, out eft))
                {
                    if (eft.Count == 1)
                    {
                        bft = HerosBattleSkill.GetBuffTemplate(BF_MSS_DL_被_鹰眼之力_);
                        if (bft != null)
                        {
                            unit.RegistSendBuff(bft);
                            // A normal-attack hit marks the target with the buff. A later hit from
                            // another skill, or from a spell, removes the mark and adds eft[0]
                            // flat damage. With eft[0] = 50, a 200-damage skill hit on a marked
                            // target returns 250.
                            unit.RegistOnHitOther(delegate(float damage, VirtualUnit hitted, VirtualUnit attacker, AttackSource source, IGameSkillData sk, bool isCritical)
                            {
                                if (sk.SkillID == BF_MSS_DL_被_鹰眼之力_)
                                {
                                    if (source.FromSkill != null && source.FromSkill.ID == SK_MSS_普攻_)
                                    {
                                        hitted.mUnit.AddBuff(BF_MSS_DL_被_鹰眼之力_);
                                    }
                                    // Reads as (a skill other than the normal attack) or (any
                                    // spell), because && binds tighter than ||.
                                    if (source.FromSkill != null && source.FromSkill.ID != SK_MSS_普攻_ || source.FromSpell != null)
                                    {
                                        if (hitted.mUnit.GetBuffByID(BF_MSS_DL_被_鹰眼之力_) != null)
                                        {
                                            // The mark is removed before the damage is added, so
                                            // each mark pays out once. A second skill hit finds no
                                            // buff and keeps its damage.
                                            hitted.mUnit.removeBuff(BF_MSS_DL_被_鹰眼之力_, "code");
                                            damage += eft[0];
                                        }
                                    }
                                }

                                return damage;
                            }, gs);
                            log.Info(string.Format("[鹰眼之力 (Lv{0})] 普攻给敌方加标记，技能命中消除印记额外造成{1}伤害，持续3秒",
                                gs.Level, eft[0]));
                        }
                    }
                }
            }
            gs = info.GetSkillCatgory(CT_MSS_DL_被_狂热_);
            if (gs != null && gs.Level > 0)
            {
                // Panel-stat passive: nothing is applied here, and only the level is logged.
                log.Info(string.Format("[狂热 (Lv{0})] 面板属性", gs.Level));
            }
            gs = info.GetSkillCatgory(CT_MSS_DL_被_死亡箭矢_);
            if (gs != null && gs.Level > 0)
            {
                skv = HerosCommon.Plugins.HerosFormula.csv.GetSkill(CT_MSS_DL_被_死亡箭矢_);
                List<int> eft = null;
                if (skv.skillEffect.TryGetValue(gs.Level - 1, out eft))
                {
                    if (eft.Count == 1)
                    {
                        // Shared by both callbacks below. It is set when crit is raised before the
                        // hit and cleared when crit is lowered afterwards, so the bonus cannot
                        // stack.
                        bool isAdd = false;
                        unit.RegistOnHitBefore(delegate(float damage, VirtualUnit hitted, VirtualUnit attacker, AttackSource source, IGameSkillData sk, bool isCritical)
                        {
                            if (sk.SkillID == CT_MSS_DL_被_死亡箭矢_)
                            {
                                // ActionIndex 2 is the third action of the normal attack, and only
                                // that stage gets the crit bonus. With eft[0] = 15, crit rises by
                                // 15 before the hit and drops by 15 afterwards.
                                if (source.FromSkillState != null && source.FromSkillState.ID == SK_MSS_普攻_ &&
                                    source.FromSkillState.ActionIndex == 2)
                                {
                                    if (!isAdd)
                                    {
                                        isAdd = true;
                                        unit.AddCritPct(eft[0]);
                                    }
                                }
                            }
                            return damage;
                        }, gs);
                        // Runs after the hit and takes the bonus back only if the before-hit
                        // callback set isAdd.
                        unit.RegistOnHitOther(delegate(float damage, VirtualUnit hitted, VirtualUnit attacker, AttackSource source, IGameSkillData sk, bool isCritical)
                        {
                            if (sk.SkillID == CT_MSS_DL_被_死亡箭矢_)
                            {
                                if (isAdd)
                                {
                                    isAdd = false;
                                    unit.AddCritPct(-eft[0]);
                                }
                            }
                            return damage;
                        }, gs);
                        log.Info(string.Format("[死亡箭矢 (Lv{0})] 增加普攻最后一段攻击的暴击概率{1}%", gs.Level, eft[0]));
                    }
                }
            }
            gs = info.GetSkillCatgory(CT_MSS_DL_被_眩光_);
            if (gs != null && gs.Level > 0)
            {
                skv = HerosCommon.Plugins.HerosFormula.csv.GetSkill(CT_MSS_DL_被_眩光_);
                List<int> eft = null;
                if (skv.skillEffect.TryGetValue(gs.Level - 1, out eft))
                {
                    if (eft.Count == 1)
                    {
                        bft = HerosBattleSkill.GetBuffTemplate(BF_MSS_DL_被_眩光_);
                        if (bft != null)
                        {
                            unit.RegistSendBuff(bft);
                            // Every keyframe with an attack, in every action of the normal attack,
                            // gets a new LaunchBuff with launch chance eft[0]. Any buff that frame
                            // launched before is replaced.
                            foreach (UnitActionData act in tp.ActionQueue)
                            {
                                foreach (UnitActionData.KeyFrame fm in act.KeyFrames)
                                {
                                    if (fm.Attack != null)
                                    {
                                        fm.Attack.Buff = new LaunchBuff();
                                        fm.Attack.Buff.BuffID = bft.ID;
                                        fm.Attack.Buff.LaunchPercent = eft[0];
                                    }
                                }
                            }
                        }
                        log.Info(string.Format("[眩光 (Lv{0})] 普通攻击{1}%概率眩晕2秒", gs.Level, eft[0]));
                    }
                }
            }
        }

        /// <summary>
        /// Phantom specialisation: these passives change this unit's own copies of the buff, skill
        /// and spell templates.
        /// </summary>
        private void InitMY(HerosUnitSkillInfo info, VirtualUnit unit, SkillTemplate tp)
        {
            // CT_MSS_MY_被_蚀裂_ sets the buff template's NormalDefense_Pct to the negated per-level
            // value. For example, eft[0] = 10 sets it to -10.
            GameSkill gs = info.GetSkillCatgory(CT_MSS_MY_被_蚀裂_);
            if (gs != null && gs.Level > 0)
            {
                HerosCommon.Plugins.CsvInit.SkillItem skv = HerosCommon.Plugins.HerosFormula.csv.GetSkill(CT_MSS_MY_被_蚀裂_);
                List<int> eft = null;
                if (skv.skillEffect.TryGetValue(gs.Level - 1, out eft))
                {
                    if (eft.Count == 1)
                    {
                        BuffTemplate bft = HerosBattleSkill.GetBuffTemplate(BF_MSS_MY_被_蚀裂_);
                        if (bft != null)
                        {
                            HerosBuffProperties prop = bft.Properties as HerosBuffProperties;
                            prop.NormalDefense_Pct = -eft[0];
                            unit.RegistSendBuff(bft);
                            // Only the third action (index 2) of the normal attack launches the
                            // debuff, at 100 percent on each of its attack keyframes. The action
                            // queue must hold at least three actions.
                            UnitActionData act = tp.ActionQueue[2];
                            foreach (UnitActionData.KeyFrame keyFrame in act.KeyFrames)
                            {
                                if (keyFrame.Attack != null)
                                {
                                    keyFrame.Attack.Buff = new LaunchBuff();
                                    keyFrame.Attack.Buff.BuffID = bft.ID;
                                    keyFrame.Attack.Buff.LaunchPercent = 100;
                                }
                            }
                        }
                        log.Info(string.Format("[蚀裂 (Lv{0})] 普攻最后一击给敌方增加debuff，减少{1}%防御", gs.Level, eft[0]));
                    }
                }
            }
            gs = info.GetSkillCatgory(CT_MSS_MY_被_侵袭_);
            if (gs != null && gs.Level > 0)
            {
                // Panel-stat passive, logged only.
                log.Info(string.Format("[侵袭 (Lv{0})] 面板属性", gs.Level));
            }
            gs = info.GetSkillCatgory(CT_MSS_MY_被_星速_);
            if (gs != null && gs.Level > 0)
            {
                HerosCommon.Plugins.CsvInit.SkillItem skv = HerosCommon.Plugins.HerosFormula.csv.GetSkill(CT_MSS_MY_被_星速_);
                List<int> eft = null;
                if (skv.skillEffect.TryGetValue(gs.Level - 1, out eft))
                {
                    if (eft.Count == 1)
                    {
                        BuffTemplate bft = HerosBattleSkill.GetBuffTemplate(BF_MSS_MY_被_星速_);
                        if (bft != null)
                        {
                            HerosBuffProperties prop = bft.Properties as HerosBuffProperties;
                            // The buff's move-speed percent is set to eft[0] before the buff is
                            // registered.
                            prop.MoveSpeed_Pct = eft[0];
                            unit.RegistSendBuff(bft);
                            // Runs when the unit tests a skill launch. It always returns true, and
                            // it adds the speed buff to the launching unit only for skills other
                            // than the normal attack.
                            unit.RegistTestLaunchSkill(delegate(VirtualUnit _unit, InstanceUnit.SkillState _skill, IGameSkillData sk)
                            {
                                if (sk.SkillID == CT_MSS_MY_被_星速_)
                                {
                                    if (_skill.Data.ID != SK_MSS_普攻_)
                                    {
                                        _unit.mUnit.AddBuff(BF_MSS_MY_被_星速_);
                                    }
                                }

                                return true;
                            }, gs);
                        }
                        log.Info(string.Format("[星速 (Lv{0})] 释放技能后提升自身移动速度{1}", gs.Level, eft[0]));
                    }
                }
            }
            gs = info.GetSkillCatgory(CT_MSS_MY_被_飞羽_);
            if (gs != null && gs.Level > 0)
            {
                HerosCommon.Plugins.CsvInit.SkillItem skv = HerosCommon.Plugins.HerosFormula.csv.GetSkill(CT_MSS_MY_被_飞羽_);
                List<int> eft = null;
                if (skv.skillEffect.TryGetValue(gs.Level - 1, out eft))
                {
                    // Needs two values. eft[0] is the attack range in tenths, so 55 gives 5.5, and
                    // eft[1] becomes LifeTimeMS of each listed spell.
                    if (eft.Count == 2)
                    {
                        tp.AttackRange = eft[0] / 10f;
                        // A spell ID with no template is skipped. Each spell that is found is
                        // retimed and registered with the unit.
                        foreach (int spID in SP_MSS_MY_被_飞羽_)
                        {
                            SpellTemplate spt = HerosBattleSkill.GetSpellTemplate(spID);
                            if (spt != null)
                            {
                                spt.LifeTimeMS = eft[1];
                                unit.RegistSendSpell(spt);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Follows the same pattern as InitDL. CT_MSS_SY_被_缓速_ edits the normal-attack keyframes,
        /// CT_MSS_SY_被_白雪之吻_ only logs, and the last two passives register hit callbacks.
        /// </summary>
        private void InitSY(HerosUnitSkillInfo info, VirtualUnit unit, SkillTemplate tp)
        {
            GameSkill gs = info.GetSkillCatgory(CT_MSS_SY_被_缓速_);
            if (gs != null && gs.Level > 0)
            {
                HerosCommon.Plugins.CsvInit.SkillItem skv = HerosCommon.Plugins.HerosFormula.csv.GetSkill(CT_MSS_SY_被_缓速_);
                List<int> eft = null;
                if (skv.skillEffect.TryGetValue(gs.Level - 1, out eft))
                {
                    if (eft.Count == 1)
                    {
                        BuffTemplate bft = HerosBattleSkill.GetBuffTemplate(BF_MSS_SY_被_缓速_);
                        if (bft != null)
                        {
                            unit.RegistSendBuff(bft);
                            // As in the DL branch, each attack keyframe in every action gets a new
                            // LaunchBuff with chance eft[0], replacing any earlier one.
                            foreach (UnitActionData act in tp.ActionQueue)
                            {
                                foreach (UnitActionData.KeyFrame fm in act.KeyFrames)
                                {
                                    if (fm.Attack != null)
                                    {
                                        fm.Attack.Buff = new LaunchBuff();
                                        fm.Attack.Buff.BuffID = bft.ID;
                                        fm.Attack.Buff.LaunchPercent = eft[0];
                                    }
                                }
                            }
                        }
                        log.Info(string.Format("[缓速 (Lv{0})] 普攻{1}%概率使敌人减速30%，持续3秒", gs.Level, eft[0]));
                    }
                }
            }
            gs = info.GetSkillCatgory(CT_MSS_SY_被_白雪之吻_);
            if (gs != null && gs.Level > 0)
            {
                log.Info(string.Format("[白雪之吻 (Lv{0})] 面板属性", gs.Level));
            }
            gs = info.GetSkillCatgory(CT_MSS_SY_被_霜冻_);
            if (gs != null && gs.Level > 0)
            {
                HerosCommon.Plugins.CsvInit.SkillItem skv = HerosCommon.Plugins.HerosFormula.csv.GetSkill(CT_MSS_SY_被_霜冻_);
                List<int> eft = null;
                if (skv.skillEffect.TryGetValue(gs.Level - 1, out eft))
                {
                    if (eft.Count == 1)
                    {

                        BuffTemplate bft = HerosBattleSkill.GetBuffTemplate(BF_MSS_SY_被_霜冻_);
                        if (bft != null)
                        {
                            unit.RegistSendBuff(bft);
                            // When damage lands on the hit unit, this rolls eft[0] percent using
                            // that unit's random source. On success it puts the buff on the
                            // attacker, passing the attacker as the second argument.
                            unit.RegistOnHitDamage(delegate(float damage, VirtualUnit hitted, VirtualUnit attacker, AttackSource source, IGameSkillData sk)
                            {
                                if (sk.SkillID == CT_MSS_SY_被_霜冻_)
                                {
                                    if (hitted.mUnit.RandomN.RandomPercent(eft[0]))
                                    {
                                        attacker.mUnit.AddBuff(BF_MSS_SY_被_霜冻_, attacker.mUnit);
                                    }
                                }

                                return damage;
                            }, gs);
                            log.Info(string.Format("[霜冻 (Lv{0})] 被攻击{1}%概率使敌人减速30%，持续3秒", gs.Level, eft[0]));
                        }
                    }
                }
            }
            gs = info.GetSkillCatgory(CT_MSS_SY_被_寒冰之刺_);
            if (gs != null && gs.Level > 0)
            {
                HerosCommon.Plugins.CsvInit.SkillItem skv = HerosCommon.Plugins.HerosFormula.csv.GetSkill(CT_MSS_SY_被_寒冰之刺_);
                List<int> eft = null;
                if (skv.skillEffect.TryGetValue(gs.Level - 1, out eft))
                {
                    if (eft.Count == 1)
                    {
                        // No buff is involved here: the bonus depends only on the target's state
                        // at the time of the hit.
                        unit.RegistOnHitOther(delegate(float damage, VirtualUnit hitted, VirtualUnit attacker, AttackSource source, IGameSkillData sk, bool isCritical)
                        {
                            if (sk.SkillID == CT_MSS_SY_被_寒冰之刺_)
                            {
                                // The target counts when its current move speed is below the base
                                // speed in mInfo, or when it is stunned.
                                if (hitted.mInfo.MoveSpeedSEC > hitted.mUnit.MoveSpeedSEC || hitted.mUnit.IsStun)
                                {
                                    // The bonus multiplies rather than adds: eft[0] = 20 turns 100
                                    // damage into 120.
                                    damage *= 1 + eft[0] / 100.0f;
                                }
                            }
                            return damage;
                        }, gs);
                        log.Info(string.Format("[寒冰之刺 (Lv{0})] 对冰冻、减速的敌人额外造成{1}%伤害", gs.Level, eft[0]));
                    }
                }
            }
        }
    }
}
