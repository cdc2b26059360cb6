/*
 * Builds the normal-attack skill template for one unit and attaches the passives that the unit's
 * innate branch has learned. Init loads the template by SK_ZJS_普攻_, then dispatches on
 * info.CharacterInnate to at most one of InitKJ, InitMR or InitGW. Each of those looks up a
 * passive by its CT id and reads the effect row for the learned level from HerosFormula.csv. It
 * then edits the template's fourth action, configures and registers a buff template, or registers
 * a combat callback on the unit. Passives that are unlearned, or whose effect row is missing or
 * has an unexpected value count, are skipped silently.
 */
using static CommonAI.Zone.Instance.InstanceUnit;
using CommonAI.Zone.Instance.Formula;
using HerosCommon.Plugins.CsvInit;
using System.Collections.Generic;
using CommonLang;
using CommonAI.Zone;
using HerosCommon.Plugins;

namespace HerosCommon.Plugins.Skills
{
    [SkillType("重剑士普通攻击和被动", "职业技能")]
    public class Skill_ZJS_NormalAttack : UnitSkill
    {
        #region 重剑士普攻

        // 重剑士
        // 普攻
        public static int CT_ZJS_普攻_ = 1000;
        /// <summary>
        /// Used to fetch the template in Init, and by the 魔能复苏 hook to recognise a normal-attack
        /// launch by the launched skill's data ID.
        /// </summary>
        public static int SK_ZJS_普攻_ = 302010000;
        // 旧监狱
        // 死亡收割
        public static int CT_ZJS_KJ_被_死亡收割_ = 30201010;
        // 无畏
        public static int CT_ZJS_KJ_被_无畏_ = 30201011;
        // 凋零
        public static int CT_ZJS_KJ_被_凋零_ = 30201012;
        /// <summary>
        /// BF ids have the same numeric value as the matching CT ids, but they go to
        /// GetBuffTemplate and AddBuff rather than to skill lookups.
        /// </summary>
        public static int BF_ZJS_KJ_被_凋零_ = 30201012;
        // 浴血
        public static int CT_ZJS_KJ_被_浴血_ = 30201013;
        public static int BF_ZJS_KJ_被_浴血_ = 30201013;
        /// <summary>
        /// The PCT values are fixed trigger chances passed to CUtils.RandomPercent and are not read
        /// from the effect table: 浴血 rolls 20, while 裂甲 and 强力护甲 roll 30.
        /// </summary>
        public static int PCT_ZJS_KJ_被_浴血_ = 20;
        // 魔茧
        // 魔能复苏
        public static int CT_ZJS_MR_被_魔能复苏_ = 30201014;
        // 破击
        public static int CT_ZJS_MR_被_破击_ = 30201015;
        // 裂甲
        public static int CT_ZJS_MR_被_裂甲_ = 30201016;
        public static int BF_ZJS_MR_被_裂甲_ = 30201016;
        public static int PCT_ZJS_MR_被_裂甲_ = 30;
        // 疾行
        public static int CT_ZJS_MR_被_疾行_ = 30201017;
        public static int BF_ZJS_MR_被_疾行_ = 30201017;
        // 古堡
        // 迷幻漩涡
        public static int CT_ZJS_GW_被_迷幻漩涡_ = 30201018;
        public static int BF_ZJS_GW_被_迷幻漩涡_ = 30201018;
        // 天使祝福
        public static int CT_ZJS_GW_被_天使祝福_ = 30201019;
        // 强力护甲
        public static int CT_ZJS_GW_被_强力护甲_ = 30201020;
        public static int BF_ZJS_GW_被_强力护甲_ = 30201020;
        public static int PCT_ZJS_GW_被_强力护甲_ = 30;
        // 盲刺
        public static int CT_ZJS_GW_被_盲刺_ = 30201021;

        #endregion

        #region 实现 UnitSkill
        /// <summary>
        /// Returns 1000 through CT_ZJS_普攻_.
        /// </summary>
        public override int SkillCatgory
        {
            get
            {
                return CT_ZJS_普攻_;
            }
        }

        /// <summary>
        /// Returns the normal-attack template after the branch-specific passives have modified it
        /// or attached their hooks to the unit.
        /// </summary>
        public override SkillTemplate Init(HerosUnitSkillInfo info, VirtualUnit unit)
        {
            SkillTemplate tp = HerosBattleSkill.GetSkillTemplate(SK_ZJS_普攻_);
            // If CharacterInnate matches none of the three branches, the template is returned
            // unchanged and no hooks are registered.
            switch(info.CharacterInnate)
            {
                case CareerInnate.CAREER_INNATE_ZJS_KJ:
                    InitKJ(info, unit, tp);
                    break;
                case CareerInnate.CAREER_INNATE_ZJS_MR:
                    InitMR(info, unit, tp);
                    break;
                case CareerInnate.CAREER_INNATE_ZJS_GW:
                    InitGW(info, unit, tp);
                    break;
            }
            return tp;
        }

        /// <summary>
        /// Handles the KJ branch. 死亡收割 edits the template, 无畏 only logs, and 凋零 and 浴血 each
        /// configure a buff and register a hook.
        /// </summary>
        void InitKJ(HerosUnitSkillInfo info, VirtualUnit unit, SkillTemplate tp)
        {
            // This step repeats for every passive: GetSkillCatgory yields null or the learned
            // skill, and only level > 0 counts. Effect rows are keyed by level - 1, so level 1
            // reads row 0 and level 3 reads row 2.
            GameSkill ret = info.GetSkillCatgory(CT_ZJS_KJ_被_死亡收割_);
            if (ret != null && ret.Level > 0)
            {
                SkillItem item = HerosFormula.csv.GetSkill(CT_ZJS_KJ_被_死亡收割_);
                List<int> value = null;
                if(item.skillEffect.TryGetValue(ret.Level - 1, out value))
                {
                    if(value.Count == 1)
                    {
                        // Only the action at index 3 of ActionQueue is changed, which the log text
                        // calls the final hit. Every keyframe in it that carries an Attack is
                        // raised: a ratio of 100 with value[0] = 15 becomes 115.
                        UnitActionData data = tp.ActionQueue[3];
                        foreach (UnitActionData.KeyFrame fr in data.KeyFrames)
                        {
                            if (fr.Attack != null)
                            {
                                HerosAttackProperties prop = fr.Attack.Properties as HerosAttackProperties;
                                prop.AttackRatioPrecent += value[0];
                            }
                        }
                        log.Info(string.Format("[死亡收割 (Lv{0})] 普攻最后一击增加 {1}%伤害", ret.Level, value[0]));
                    }
                }
            }

            // No effect is applied here. The passive is only logged when learned.
            ret = info.GetSkillCatgory(CT_ZJS_KJ_被_无畏_);
            if (ret != null && ret.Level > 0)
            {
                log.Info(string.Format("[无畏 (Lv{0})] 面板属性", ret.Level));
            }

            ret = info.GetSkillCatgory(CT_ZJS_KJ_被_凋零_);
            if (ret != null && ret.Level > 0)
            {
                SkillItem item = HerosFormula.csv.GetSkill(CT_ZJS_KJ_被_凋零_);
                List<int> value = null;
                if (item.skillEffect.TryGetValue(ret.Level - 1, out value))
                {
                    if (value.Count == 2)
                    {
                        // The row holds two values: value[0] is the chance to apply the debuff and
                        // value[1] becomes the attack value of the buff's hit keyframe.
                        float percent = value[0];
                        int attack = value[1];
                        BuffTemplate db = HerosBattleSkill.GetBuffTemplate(BF_ZJS_KJ_被_凋零_);
                        // The attack value is written and the hook is registered only if the buff
                        // template and its hit keyframe attack all exist.
                        if (db != null && db.HitKeyFrame != null && db.HitKeyFrame.Attack != null)
                        {
                            VirtualUnit _unit = unit; // 防止闭包变化
                            (db.HitKeyFrame.Attack).Attack = attack;
                            // The configured buff template is registered with the unit before the
                            // hit hook that applies it.
                            unit.RegistSendBuff(db);
                            _unit.RegistOnHitOther(new IOnHitOther((float damage, VirtualUnit hitted, VirtualUnit attacker, AttackSource source, IGameSkillData sk, bool isCritical) =>
                            {
                                // 普攻触发凋零
                                if (sk.SkillID == CT_ZJS_KJ_被_凋零_)
                                {
                                    // The roll uses the hit unit's random source, and the attacker
                                    // is passed as the buff's source unit.
                                    if (CUtils.RandomPercent(hitted.mUnit.RandomN, percent))
                                    {
                                        hitted.mUnit.AddBuff(BF_ZJS_KJ_被_凋零_, attacker.mUnit);
                                    }
                                }
                                // Damage passes through unchanged. This hook only adds the debuff.
                                return damage;
                            }), ret);

                            log.Info(string.Format("[凋零 (Lv{0})] 命中{1}%概率给敌方附加debuff，每秒掉血{2}", ret.Level, percent, attack));
                        }
                    }
                }
            }

            ret = info.GetSkillCatgory(CT_ZJS_KJ_被_浴血_);
            if (ret != null && ret.Level > 0)
            {
                SkillItem item = HerosFormula.csv.GetSkill(CT_ZJS_KJ_被_浴血_);
                List<int> value = null;
                if (item.skillEffect.TryGetValue(ret.Level - 1, out value))
                {
                    if (value.Count == 1)
                    {
                        BuffTemplate bt = HerosBattleSkill.GetBuffTemplate(BF_ZJS_KJ_被_浴血_);

                        if (bt != null)
                        {
                            HerosBuffProperties bp = bt.Properties as HerosBuffProperties;
                            // value[0] sets NormalAttack_Pct on the buff template's properties
                            // before the template is registered.
                            bp.NormalAttack_Pct = value[0];
                            unit.RegistSendBuff(bt);
                            // Runs on skill launch. Apart from the sk.SkillID match, it does not
                            // check which skill is being launched, unlike the 魔能复苏 hook.
                            unit.RegistTestLaunchSkill(new ITestLaunchSkill((VirtualUnit _unit, SkillState _skill, IGameSkillData sk) =>
                            {
                                if(sk.SkillID == CT_ZJS_KJ_被_浴血_)
                                {
                                    // Uses the launching unit's own random source and adds the
                                    // buff to that same unit, with no source unit given.
                                    if (CUtils.RandomPercent(_unit.mUnit.RandomN, PCT_ZJS_KJ_被_浴血_))
                                    {
                                        _unit.mUnit.AddBuff(BF_ZJS_KJ_被_浴血_);
                                    }
                                }
                                // Returns true whether or not the roll succeeds. The roll only
                                // decides whether the buff is added.
                                return true;
                            }), ret);
                            log.Info(string.Format("[浴血 (Lv{0})] 攻击20%概率给自己加buff，buff增加{1}%攻击力，持续5秒", ret.Level, value[0]));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles the MR branch. 魔能复苏 reduces cooldowns on launch, 破击 only logs, 裂甲 debuffs the
        /// target on hit, and 疾行 buffs on being hit.
        /// </summary>
        void InitMR(HerosUnitSkillInfo info, VirtualUnit unit, SkillTemplate tp)
        {
            GameSkill ret = info.GetSkillCatgory(CT_ZJS_MR_被_魔能复苏_);
            if (ret != null && ret.Level > 0)
            {
                SkillItem item = HerosFormula.csv.GetSkill(CT_ZJS_MR_被_魔能复苏_);
                List<int> value = null;
                if (item.skillEffect.TryGetValue(ret.Level - 1, out value))
                {
                    if (value.Count == 2)
                    {
                        // value[0] is the trigger chance and value[1] is the amount passed to
                        // DecreaseAllSkillCD.
                        float percent = value[0];
                        int cd = value[1];
                        unit.RegistTestLaunchSkill(new ITestLaunchSkill((VirtualUnit _unit, SkillState _skill, IGameSkillData sk) =>
                        {
                            if (sk.SkillID == CT_ZJS_MR_被_魔能复苏_)
                            {
                                // Restricts the cooldown roll to launches whose skill data ID is
                                // the normal attack's SK id.
                                if (_skill.Data.ID == SK_ZJS_普攻_)
                                {
                                    if (CUtils.RandomPercent(_unit.mUnit.RandomN, percent))
                                    {
                                        // value[1] is passed as-is, with no scaling.
                                        _unit.mUnit.DecreaseAllSkillCD(cd);
                                    }
                                }
                            }
                            return true;
                        }
                        ), ret);

                        log.Info(string.Format("[魔能复苏 (Lv{0})] 普攻{1}%概率减少全技能cd{2}毫秒", ret.Level, value[0], value[1]));
                    }
                }
            }

            // No effect is applied here. The passive is only logged when learned.
            ret = info.GetSkillCatgory(CT_ZJS_MR_被_破击_);
            if (ret != null && ret.Level > 0)
            {
                log.Info(string.Format("[破击 (Lv{0})] 面板属性", ret.Level));
            }

            ret = info.GetSkillCatgory(CT_ZJS_MR_被_裂甲_);
            if (ret != null && ret.Level > 0)
            {
                SkillItem item = HerosFormula.csv.GetSkill(CT_ZJS_MR_被_裂甲_);
                List<int> value = null;
                if (item.skillEffect.TryGetValue(ret.Level - 1, out value))
                {
                    if (value.Count == 1)
                    {
                        BuffTemplate bt = HerosBattleSkill.GetBuffTemplate(BF_ZJS_MR_被_裂甲_);
                        if (bt != null)
                        {
                            // value[0] sets the maximum stack count. The byte cast keeps 5 as 5
                            // but wraps values above 255, so 300 becomes 44.
                            bt.MaxOverlay = (byte)value[0];
                            unit.RegistSendBuff(bt);
                            unit.RegistOnHitOther(new IOnHitOther((float damage, VirtualUnit hitted, VirtualUnit attacker, AttackSource source, IGameSkillData sk, bool isCritical) =>
                            {
                                // 普攻触发裂甲
                                if (sk.SkillID == CT_ZJS_MR_被_裂甲_)
                                {
                                    // Uses the fixed 30 chance from PCT_ZJS_MR_被_裂甲_, rolled on
                                    // the hit unit's random source, and credits the attacker as
                                    // the debuff's source.
                                    if (CUtils.RandomPercent(hitted.mUnit.RandomN, PCT_ZJS_MR_被_裂甲_))
                                    {
                                        hitted.mUnit.AddBuff(BF_ZJS_MR_被_裂甲_, attacker.mUnit);
                                    }
                                }
                                return damage;
                            }), ret);
                            log.Info(string.Format("[裂甲 (Lv{0})] 命中30%概率给敌人加debuff，debuff减5%防御，可叠加{1}层，持续5秒", ret.Level, value[0]));
                        }
                    }
                }
            }

            ret = info.GetSkillCatgory(CT_ZJS_MR_被_疾行_);
            if (ret != null && ret.Level > 0)
            {
                SkillItem item = HerosFormula.csv.GetSkill(CT_ZJS_MR_被_疾行_);
                List<int> value = null;
                if (item.skillEffect.TryGetValue(ret.Level - 1, out value))
                {
                    if (value.Count == 2)
                    {
                        BuffTemplate bt = HerosBattleSkill.GetBuffTemplate(BF_ZJS_MR_被_疾行_);
                        if (bt != null)
                        {
                            // value[0] is the trigger chance and value[1] becomes MoveSpeed_Pct on
                            // the buff template's properties.
                            float percent = value[0];
                            int speed = value[1];
                            HerosBuffProperties bp = bt.Properties as HerosBuffProperties;
                            bp.MoveSpeed_Pct = speed;
                            unit.RegistSendBuff(bt);
                            // Registered through RegistOnHitDamage rather than RegistOnHitOther.
                            // The buff is added to the hitted unit with no source unit, and the
                            // damage value is returned unchanged.
                            unit.RegistOnHitDamage(new IOnHitDamage((float damage, VirtualUnit hitted, VirtualUnit attacker, AttackSource source, IGameSkillData sk) =>
                            {
                                // 受击时触发疾行
                                if (sk.SkillID == CT_ZJS_MR_被_疾行_)
                                {
                                    if (CUtils.RandomPercent(hitted.mUnit.RandomN, percent))
                                    {
                                        hitted.mUnit.AddBuff(BF_ZJS_MR_被_疾行_);
                                    }
                                }
                                return damage;
                            }), ret);
                            log.Info(string.Format("[疾行 (Lv{0})] 被攻击时{1}%概率增加移动速度{2}", ret.Level, value[0], value[1]));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles the GW branch. 迷幻漩涡 edits the template, 天使祝福 only logs, 强力护甲 buffs on being hit,
        /// and 盲刺 scales damage against stunned targets.
        /// </summary>
        void InitGW(HerosUnitSkillInfo info, VirtualUnit unit, SkillTemplate tp)
        {
            GameSkill ret = info.GetSkillCatgory(CT_ZJS_GW_被_迷幻漩涡_);
            if (ret != null && ret.Level > 0)
            {
                SkillItem item = HerosFormula.csv.GetSkill(CT_ZJS_GW_被_迷幻漩涡_);
                List<int> value = null;
                if (item.skillEffect.TryGetValue(ret.Level - 1, out value))
                {
                    if (value.Count == 1)
                    {
                        BuffTemplate bt = HerosBattleSkill.GetBuffTemplate(BF_ZJS_GW_被_迷幻漩涡_);
                        if (bt != null)
                        {
                            // The buff template is registered with the unit, and its ID is then
                            // attached to attacks.
                            unit.RegistSendBuff(bt);
                            // Touches the same index-3 action as 死亡收割, but launches a buff instead
                            // of changing the attack ratio.
                            UnitActionData data = tp.ActionQueue[3];
                            foreach (UnitActionData.KeyFrame fr in data.KeyFrames)
                            {
                                if (fr.Attack != null)
                                {
                                    // Each attacking keyframe gets a new LaunchBuff, which
                                    // replaces any buff it already had. value[0] becomes its
                                    // launch percent, so 25 gives a 25 percent chance.
                                    fr.Attack.Buff = new LaunchBuff();
                                    fr.Attack.Buff.BuffID = bt.ID;
                                    fr.Attack.Buff.LaunchPercent = value[0];
                                }
                            }
                            log.Info(string.Format("[迷幻漩涡 (Lv{0})] 普攻最后一击{1}%概率眩晕2秒", ret.Level, value[0]));
                        }
                    }
                }
            }

            // No effect is applied here. The passive is only logged when learned.
            ret = info.GetSkillCatgory(CT_ZJS_GW_被_天使祝福_);
            if (ret != null && ret.Level > 0)
            {
                log.Info(string.Format("[天使祝福 (Lv{0})] 面板属性", ret.Level));
            }

            ret = info.GetSkillCatgory(CT_ZJS_GW_被_强力护甲_);
            if (ret != null && ret.Level > 0)
            {
                SkillItem item = HerosFormula.csv.GetSkill(CT_ZJS_GW_被_强力护甲_);
                List<int> value = null;
                if(item.skillEffect.TryGetValue(ret.Level - 1, out value))
                {
                    if(value.Count == 1)
                    {
                        BuffTemplate bt = HerosBattleSkill.GetBuffTemplate(BF_ZJS_GW_被_强力护甲_);
                        if(bt != null)
                        {
                            // value[0] sets the maximum stack count, with the same byte wrap as
                            // 裂甲.
                            bt.MaxOverlay = (byte)value[0];
                            unit.RegistSendBuff(bt);
                            // Mirrors the 疾行 hook, but uses the fixed 30 chance from
                            // PCT_ZJS_GW_被_强力护甲_ instead of a table value.
                            unit.RegistOnHitDamage(new IOnHitDamage((float damage, VirtualUnit hitted, VirtualUnit attacker, AttackSource source, IGameSkillData sk) =>
                            {
                                if(sk.SkillID == CT_ZJS_GW_被_强力护甲_)
                                {
                                    if(CUtils.RandomPercent(hitted.mUnit.RandomN, PCT_ZJS_GW_被_强力护甲_))
                                    {
                                        hitted.mUnit.AddBuff(BF_ZJS_GW_被_强力护甲_);
                                    }
                                }
                                return damage;
                            }), ret);
                            log.Info(string.Format("[强力护甲 (Lv{0})] 被攻击时30%概率给自身加buff，buff提高5%防御力，可叠加{1}层，持续5秒", ret.Level, value[0]));
                        }
                    }
                }
            }

            // This passive registers no buff. It only changes the damage value that passes through
            // its hook.
            ret = info.GetSkillCatgory(CT_ZJS_GW_被_盲刺_);
            if (ret != null && ret.Level > 0)
            {
                List<int> value = null;
                SkillItem item = HerosFormula.csv.GetSkill(CT_ZJS_GW_被_盲刺_);
                if(item.skillEffect.TryGetValue(ret.Level - 1, out value))
                {
                    if(value.Count == 1)
                    {
                        // The lambda captures the value list, so value[0] is read each time a hit
                        // is processed.
                        unit.RegistOnHitOther(new IOnHitOther((float damage, VirtualUnit hitted, VirtualUnit attacker, AttackSource source, IGameSkillData sk, bool isCritical) =>
                        {
                            if(sk.SkillID == CT_ZJS_GW_被_盲刺_)
                            {
                                // 对眩晕对象造成额外伤害
                                if(hitted.mUnit.IsStun)
                                {
                                    // Dividing by 100f keeps the division in floating point, since
                                    // 20 / 100 in integers would be 0. With value[0] = 20 the
                                    // multiplier is 1.2, so 100 damage against a stunned target
                                    // becomes 120.
                                    damage *= (1 + value[0] / 100f);
                                }
                            }
                            return damage;
                        }), ret);

                        log.Info(string.Format("[盲刺 (Lv{0})] 对处于眩晕状态的敌人额外造成{1}%伤害", ret.Level, value[0]));
                    }
                }
            }
        }
        #endregion
    }
}
