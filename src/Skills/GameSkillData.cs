/*
 * Declares the callback signatures through which skill plugin code tests or reacts to skill
 * launches, buff application and start, unit triggers and hits. Each callback receives the
 * IGameSkillData that supplies the owning skill's ID and level, and a career-innate enum is
 * declared alongside.
 */
using CommonLang;
using CommonLang.Annotation;
using CommonLang.XCSV;
using CommonLang.Property;

using CommonAI.Zone;
using CommonAI.Zone.UnitTriggers;
using CommonAI.Zone.Attributes;
using CommonAI.Zone.Instance;
using CommonAI.Zone.Instance.Formula;
using CommonAI.Zone.ZoneEditor;

namespace HerosCommon.Plugins.Skills {
    public delegate bool ITestLaunchSkill(VirtualUnit unit, InstanceUnit.SkillState skill, IGameSkillData sk);

    public delegate bool ITestLaunchBuff(VirtualUnit unit, BuffTemplate buff, VirtualUnit sender, IGameSkillData sk);

    public delegate void IOnBuffStart(VirtualUnit unit, InstanceUnit.BuffState buff, IGameSkillData sk);

    public delegate bool ITestTriggerStart(VirtualUnit unit, UnitTriggerTemplate trigger, BaseTriggerEvent evt, AttackSource source, IGameSkillData sk);

    public delegate void IOnTriggerStart(VirtualUnit unit, VirtualUnit target, UnitTriggerTemplate trigger, IGameSkillData sk);

    public delegate float IOnHitDamage(float damage, VirtualUnit hitted, VirtualUnit attacker, AttackSource source, IGameSkillData sk);

    /// <summary>
    /// Has the same shape as IOnHitDamage, with an added flag for a critical hit.
    /// </summary>
    public delegate float IOnHitOther(float damage, VirtualUnit hitted, VirtualUnit attacker, AttackSource source, IGameSkillData sk ,bool isCritical);

    public interface IGameSkillData {
        int SkillID { get; }
        int SkillLevel { get; }
    }

    /// <summary>
    /// Members without a value follow the previous one, so CAREER_INNATE_ZJS_MR is 30101002 and
    /// CAREER_INNATE_MSS_SY is 30103003, while NA is 0.
    /// </summary>
    public enum CareerInnate {
        NA,
        CAREER_INNATE_ZJS_KJ = 30101001,
        CAREER_INNATE_ZJS_MR,
        CAREER_INNATE_ZJS_GW,
        CAREER_INNATE_MSS_MY = 30103001,
        CAREER_INNATE_MSS_DL,
        CAREER_INNATE_MSS_SY,
    }
}
