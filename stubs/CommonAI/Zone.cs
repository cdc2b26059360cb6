// Stand-in for the zone engine (CommonAI.Zone): templates, property interfaces, events and the template manager.
using System;
using System.Collections.Generic;
using System.Linq;
using CommonAI.Zone.Instance;
using CommonAI.Zone.Instance.Formula;
using CommonAI.Zone.Plugins;
using CommonLang;
using CommonLang.IO;
using CommonLang.IO.Attribute;

namespace CommonAI.Zone
{
    public interface IUnitProperties : ICloneable, IExternalizable
    {
        void OnInit(InstanceUnit owner);
    }
    public interface IAttackProperties : ICloneable, IExternalizable { }
    public interface IBuffProperties : ICloneable, IExternalizable { }
    public interface ISkillProperties : ICloneable, IExternalizable { }
    public interface ISpellProperties : ICloneable, IExternalizable { }
    public interface IItemProperties : ICloneable, IExternalizable { }
    public interface IUnitTriggerProperties : ICloneable, IExternalizable { }
    public interface ISceneProperties : ICloneable, IExternalizable { }
    public interface ICommonConfig { }

    /// <summary>
    /// Holds the templates the host gives it; the static side holds the registered factory.
    /// </summary>
    public class TemplateManager
    {
        private static InstanceZoneFactory sFactory;

        public static MessageCodec MessageCodec { get; } = new MessageCodec();

        public static IFormula Formula { get { return sFactory.Formula; } }

        /// <summary>
        /// Registers the plug-in's factory and creates its common config.
        /// </summary>
        public static void SetFactory(InstanceZoneFactory factory)
        {
            sFactory = factory;
            factory.CreateCommonCFG();
        }

        private readonly Dictionary<int, UnitInfo> mUnits = new Dictionary<int, UnitInfo>();
        private readonly Dictionary<int, SkillTemplate> mSkills = new Dictionary<int, SkillTemplate>();
        private readonly Dictionary<int, BuffTemplate> mBuffs = new Dictionary<int, BuffTemplate>();
        private readonly Dictionary<int, SpellTemplate> mSpells = new Dictionary<int, SpellTemplate>();
        private readonly Dictionary<int, UnitTriggerTemplate> mTriggers = new Dictionary<int, UnitTriggerTemplate>();

        public void Add(UnitInfo unit) { mUnits[unit.ID] = unit; }
        public void Add(SkillTemplate skill) { mSkills[skill.ID] = skill; }
        public void Add(BuffTemplate buff) { mBuffs[buff.ID] = buff; }
        public void Add(SpellTemplate spell) { mSpells[spell.ID] = spell; }
        public void Add(UnitTriggerTemplate trigger) { mTriggers[trigger.ID] = trigger; }

        public UnitInfo getUnit(int id) { return mUnits.GetValueOrDefault(id); }
        public SkillTemplate getSkill(int id) { return mSkills.GetValueOrDefault(id); }
        public BuffTemplate getBuff(int id) { return mBuffs.GetValueOrDefault(id); }
        public SpellTemplate getSpell(int id) { return mSpells.GetValueOrDefault(id); }
        public UnitTriggerTemplate getUnitTrigger(int id) { return mTriggers.GetValueOrDefault(id); }
    }

    public class LaunchSkill
    {
        public int SkillID;
    }

    public class UnitInfo : ICloneable
    {
        public enum UnitType { monster, player, pet }

        public int ID;
        public string Name;
        public UnitType UType;
        public bool IsDynamic;
        public int HealthPoint;
        public int MaxMP;
        public float MoveSpeedSEC;
        public float BodySize;
        public IUnitProperties Properties;
        public List<InventoryItem> InventoryList = new List<InventoryItem>();
        public LaunchSkill BaseSkillID = new LaunchSkill();

        public object Clone()
        {
            UnitInfo ret = (UnitInfo)MemberwiseClone();
            ret.Properties = CUtils.TryClone(Properties);
            ret.InventoryList = new List<InventoryItem>(InventoryList);
            ret.BaseSkillID = new LaunchSkill { SkillID = BaseSkillID.SkillID };
            return ret;
        }
    }

    public class InventoryItem
    {
        public int ItemTemplateID;
        public int Count;
    }

    public class LaunchBuff : ICloneable
    {
        public int BuffID;
        public float LaunchPercent;

        public object Clone() { return MemberwiseClone(); }
    }

    public class AttackProp : ICloneable
    {
        public int Attack;
        public IAttackProperties Properties;
        public LaunchBuff Buff;

        public object Clone()
        {
            return new AttackProp { Attack = Attack, Properties = CUtils.TryClone(Properties), Buff = CUtils.TryClone(Buff) };
        }
    }

    public class UnitActionData : ICloneable
    {
        public class KeyFrame : ICloneable
        {
            public AttackProp Attack;

            public object Clone() { return new KeyFrame { Attack = CUtils.TryClone(Attack) }; }
        }

        public List<KeyFrame> KeyFrames = new List<KeyFrame>();

        public object Clone() { return new UnitActionData { KeyFrames = CUtils.CloneList(KeyFrames) }; }
    }

    public class SkillTemplate : ICloneable
    {
        public int ID;
        public ISkillProperties Properties;
        public List<UnitActionData> ActionQueue = new List<UnitActionData>();
        public float AttackRange;

        public object Clone()
        {
            return new SkillTemplate { ID = ID, Properties = CUtils.TryClone(Properties), ActionQueue = CUtils.CloneList(ActionQueue), AttackRange = AttackRange };
        }

        public override string ToString() { return "Skill(" + ID + ")"; }
    }

    public class BuffTemplate : ICloneable
    {
        public int ID;
        public IBuffProperties Properties;
        public bool MakeStun;
        public int LifeTimeMS;
        public byte MaxOverlay = 1;
        public UnitActionData.KeyFrame HitKeyFrame;

        public object Clone()
        {
            BuffTemplate ret = (BuffTemplate)MemberwiseClone();
            ret.Properties = CUtils.TryClone(Properties);
            ret.HitKeyFrame = CUtils.TryClone(HitKeyFrame);
            return ret;
        }
    }

    public class SpellTemplate : ICloneable
    {
        public int ID;
        public ISpellProperties Properties;
        public int LifeTimeMS;

        public object Clone()
        {
            return new SpellTemplate { ID = ID, Properties = CUtils.TryClone(Properties), LifeTimeMS = LifeTimeMS };
        }
    }

    public class UnitTriggerTemplate : ICloneable
    {
        public int ID;

        public object Clone() { return MemberwiseClone(); }
    }

    public class ItemTemplate
    {
        public IItemProperties Properties;
    }

    public class SummonUnit
    {
        public int UnitTemplateID;
        [CommonAI.Zone.Attributes.TemplateLevel]
        public int UnitLevel;
    }

    public class Event : IExternalizable
    {
        public virtual void WriteExternal(IOutputStream output) { }
        public virtual void ReadExternal(IInputStream input) { }
    }

    /// <summary>
    /// An event about one object, carrying its id.
    /// </summary>
    public class ObjectEvent : Event
    {
        public int ObjectID;

        public ObjectEvent() { }
        public ObjectEvent(int id) { ObjectID = id; }

        public override void WriteExternal(IOutputStream output) { output.PutS32(ObjectID); }
        public override void ReadExternal(IInputStream input) { ObjectID = input.GetS32(); }
    }

    public class PlayerEvent : ObjectEvent
    {
        public PlayerEvent() { }
        public PlayerEvent(int unit_id) : base(unit_id) { }
    }

    public interface KeyMessage { }

    [MessageType(100)] public class ClientEnterScene : ObjectEvent { }
    [MessageType(101)] public class LockActorEvent : ObjectEvent { }
    [MessageType(102)] public class UnitHitEvent : ObjectEvent { }
    [MessageType(103)] public class UnitLaunchSkillEvent : ObjectEvent { }
    [MessageType(104)] public class AddUnitEvent : ObjectEvent { }
    [MessageType(105)] public class UnitDeadEvent : ObjectEvent { }
    [MessageType(106)] public class UnitFieldChangedEvent : ObjectEvent { }

    public class Action : IExternalizable
    {
        public virtual void WriteExternal(IOutputStream output) { }
        public virtual void ReadExternal(IInputStream input) { }
    }

    public class ObjectAction : Action
    {
        public int ObjectID;

        public ObjectAction() { }
        public ObjectAction(int unit_id) { ObjectID = unit_id; }

        public override void WriteExternal(IOutputStream output) { output.PutS32(ObjectID); }
        public override void ReadExternal(IInputStream input) { ObjectID = input.GetS32(); }
    }
}

namespace CommonAI.Zone.Attributes
{
    public class TemplateIDAttribute : Attribute
    {
        public readonly Type TemplateType;

        public TemplateIDAttribute(Type type) { TemplateType = type; }
    }

    public class ResourceIDAttribute : Attribute { }

    public class TemplateLevel : Attribute { }
}
