// Stand-in for the zone engine (CommonAI.Zone.Instance and around): zones, units, buffs, the formula and factory the plug-in fills in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using CommonAI.Zone.Helper;
using CommonAI.Zone.Instance.Formula;
using CommonAI.Zone.UnitTriggers;
using CommonAI.Zone.ZoneEditor;
using CommonLang.Concurrent;
using CommonLang.IO;
using CommonLang.Log;

namespace CommonAI.Zone.Instance
{
    public class InstanceZone
    {
        private readonly List<InstanceUnit> mUnits = new List<InstanceUnit>();
        private int mNextID = 1;

        public TemplateManager Templates { get; private set; }
        public Random RandomN = new Random();
        /// <summary>
        /// Events queued by the units, in order, for the host to read.
        /// </summary>
        public readonly List<Event> Events = new List<Event>();

        public InstanceZone(TemplateManager templates)
        {
            Templates = templates;
        }

        public InstanceUnit AddUnit(UnitInfo info, string name, byte force, int level, float x, float y, float direction, InstanceUnit summoner)
        {
            InstanceUnit unit = info.UType == UnitInfo.UnitType.player ? new InstancePlayer()
                : info.UType == UnitInfo.UnitType.pet ? new InstancePet() : new InstanceUnit();
            unit.ID = mNextID++;
            unit.Info = info;
            unit.Name = name;
            unit.Force = force;
            unit.Level = level;
            unit.X = x;
            unit.Y = y;
            unit.Direction = direction;
            unit.BodyBlockSize = info.BodySize;
            unit.Parent = this;
            unit.RandomN = RandomN;
            unit.MaxHP = info.HealthPoint;
            unit.MaxMP = info.MaxMP;
            unit.SetMoveSpeed(info.MoveSpeedSEC);
            unit.InitSkills(Templates.getSkill(info.BaseSkillID.SkillID), new SkillTemplate[0]);
            mUnits.Add(unit);
            info.Properties.OnInit(unit);
            unit.CurrentHP = unit.MaxHP;
            queueEvent(new AddUnitEvent { ObjectID = unit.ID });
            return unit;
        }

        /// <summary>
        /// Activates the units not yet active; those added meanwhile wait for the next update.
        /// </summary>
        public void Update()
        {
            foreach (InstanceUnit unit in mUnits.ToArray())
                if (!unit.IsActive)
                    unit.Activate();
        }

        public IEnumerable<InstanceUnit> Units { get { return mUnits; } }

        internal void queueEvent(Event evt)
        {
            Events.Add(evt);
        }
    }

    public class InstanceUnit
    {
        public class SkillState
        {
            public SkillTemplate Data;
            public int ID;
            public int ActionIndex;
            public int CoolDownMS;
        }

        public class BuffState
        {
            public BuffTemplate Data;
            public int OverlayLevel;
        }

        public class TriggerState
        {
            public UnitTriggerTemplate Data;
        }

        public delegate void UnitEventHandler(InstanceUnit unit);

        public event UnitEventHandler OnActivated;
        public event UnitEventHandler OnRebirth;

        private readonly List<BuffState> mBuffs = new List<BuffState>();
        private readonly List<SkillState> mSkills = new List<SkillState>();
        private float mBaseMoveSpeed;
        private int mMaxHP;

        public int ID { get; internal set; }
        public string Name { get; internal set; }
        public UnitInfo Info { get; internal set; }
        public InstanceZone Parent { get; internal set; }
        public TemplateManager Templates { get { return Parent.Templates; } }
        public int Level { get; internal set; }
        public byte Force { get; internal set; }
        public float X { get; internal set; }
        public float Y { get; internal set; }
        public float Direction { get; internal set; }
        public float BodyBlockSize { get; internal set; }
        public bool IsActive { get; private set; }
        public bool IsDead { get; private set; }
        public bool IsPlayer { get { return this is InstancePlayer; } }
        public Random RandomN { get; set; }
        public int CurrentHP { get; internal set; }
        public int CurrentMP { get; set; }
        public int MaxMP { get; set; }
        public float MoveSpeedSEC { get; private set; }
        public int NoneBlockTimeMS { get; private set; }
        public SkillState BaseSkill { get; private set; }
        public IEnumerable<SkillState> Skills { get { return mSkills; } }
        private IEnumerable<SkillState> HeldSkills { get { return mSkills.Prepend(BaseSkill).Where(s => s != null); } }
        public IEnumerable<BuffState> Buffs { get { return mBuffs; } }

        public int MaxHP
        {
            get { return mMaxHP; }
            set
            {
                mMaxHP = value;
                CurrentHP = Math.Min(CurrentHP, value);
            }
        }

        public bool IsStun { get { return mBuffs.Any(b => b.Data.MakeStun); } }

        internal void Activate()
        {
            IsActive = true;
            if (OnActivated != null)
                OnActivated(this);
        }

        /// <summary>
        /// Brings a dead unit back with full HP.
        /// </summary>
        public void Rebirth()
        {
            IsDead = false;
            CurrentHP = MaxHP;
            if (OnRebirth != null)
                OnRebirth(this);
        }

        public void AddHP(int hp)
        {
            if (!IsDead)
                CurrentHP = Math.Min(MaxHP, CurrentHP + hp);
        }

        /// <summary>
        /// At 0 HP the unit dies once and the formula hears of it.
        /// </summary>
        public void ReduceHP(int hp, InstanceUnit attacker)
        {
            if (IsDead)
                return;
            CurrentHP = Math.Min(MaxHP, CurrentHP - hp);
            if (CurrentHP <= 0)
            {
                CurrentHP = 0;
                IsDead = true;
                queueEvent(new UnitDeadEvent { ObjectID = ID });
                TemplateManager.Formula.OnUnitDead(this, attacker);
            }
        }

        public void AddMP(int mp)
        {
            CurrentMP = Math.Max(0, Math.Min(MaxMP, CurrentMP + mp));
        }

        public void queueEvent(Event evt)
        {
            Parent.queueEvent(evt);
        }

        /// <summary>
        /// Asks the formula, then holds the buff; a buff already held stacks one level higher and
        /// begins again.
        /// </summary>
        public void AddBuff(int id, InstanceUnit sender = null)
        {
            BuffTemplate template = Templates.getBuff(id);
            if (template == null)
                return;
            template = (BuffTemplate)template.Clone();
            if (!TemplateManager.Formula.TryAddBuff(this, sender ?? this, ref template))
                return;
            BuffState state = GetBuffByID(template.ID);
            if (state != null)
            {
                removeBuff(state.Data.ID, "overlay");
                state.OverlayLevel = Math.Min(state.OverlayLevel + 1, Math.Max(0, template.MaxOverlay - 1));
            }
            else
            {
                state = new BuffState();
            }
            state.Data = template;
            mBuffs.Add(state);
            TemplateManager.Formula.OnBuffBegin(this, state, sender);
        }

        public BuffState GetBuffByID(int id)
        {
            return mBuffs.Find(b => b.Data.ID == id);
        }

        public void removeBuff(int id, string reason)
        {
            BuffState state = GetBuffByID(id);
            if (state != null)
            {
                mBuffs.Remove(state);
                TemplateManager.Formula.OnBuffEnd(this, state, reason);
            }
        }

        public void clearBuffs(string reason)
        {
            foreach (BuffState state in mBuffs.ToArray())
                removeBuff(state.Data.ID, reason);
        }

        public void InitSkills(SkillTemplate baseSkill, SkillTemplate[] skills)
        {
            BaseSkill = baseSkill == null ? null : new SkillState { Data = baseSkill, ID = baseSkill.ID };
            mSkills.Clear();
            mSkills.AddRange(skills.Select(s => new SkillState { Data = s, ID = s.ID }));
        }

        public SkillTemplate getSkill(int id)
        {
            SkillState state = HeldSkills.FirstOrDefault(s => s.ID == id);
            return state == null ? null : state.Data;
        }

        public void DecreaseAllSkillCD(int ms)
        {
            foreach (SkillState state in HeldSkills)
                state.CoolDownMS = Math.Max(0, state.CoolDownMS - ms);
        }

        public void SetMoveSpeed(float speed)
        {
            mBaseMoveSpeed = speed;
            MoveSpeedSEC = speed;
        }

        public void AddMoveSpeedPct(float pct)
        {
            MoveSpeedSEC = mBaseMoveSpeed * (100 + pct) / 100;
        }

        public void SetNoneBlockTimeMS(int ms)
        {
            NoneBlockTimeMS = ms;
        }
    }

    public class InstancePlayer : InstanceUnit
    {
        public List<QuestData> Quests { get; private set; }

        public void InitQuestData(List<QuestData> quests)
        {
            Quests = quests;
        }
    }

    public class InstancePet : InstanceUnit
    {
        public InstanceUnit Master { get; set; }
        public CommonAI.ZoneServer.CreateUnitInfoR2B GameServerPlayerInfo { get; private set; }

        public void SetGameServerPlayerInfo(CommonAI.ZoneServer.CreateUnitInfoR2B info)
        {
            GameServerPlayerInfo = info;
        }

        public CommonAI.ZoneClient.SyncUnitInfo GenSyncInfo()
        {
            return new CommonAI.ZoneClient.SyncUnitInfo { ObjectID = ID, TemplateID = Info.ID };
        }
    }
}

namespace CommonAI.Zone.Instance.Formula
{
    public class AttackSource
    {
        public AttackProp Attack;
        public SkillTemplate FromSkill;
        public SpellTemplate FromSpell;
        public BuffTemplate FromBuff;
        public InstanceUnit.SkillState FromSkillState;
        public bool OutIsCritical;
        public bool OutIsDamage = true;
    }

    /// <summary>
    /// The battle formula the plug-in provides; the engine calls it where each rule applies.
    /// </summary>
    public abstract class IFormula
    {
        public abstract void OnEditorSaving(DirectoryInfo data_root, List<FileInfo> savedfiles, AtomicFloat progress_percent);
        public abstract void OnEditorPluginSaved(EditorTemplatesData datas, List<XmlDocument> xls2csv, DirectoryInfo xls_dir, List<FileInfo> savedfiles, AtomicFloat progress_percent);
        public abstract void InitPluginsData(EditorTemplates data_root);
        public abstract void BindLogger(Logger log);
        public abstract int OnHit(InstanceUnit attacker, AttackSource source, InstanceUnit target);
        public abstract void OnTriggerStart(InstanceUnit unit, InstanceUnit.TriggerState trigger, InstanceUnit target);
        public abstract bool TryLaunchSkill(InstanceUnit unit, InstanceUnit.SkillState skill);
        public abstract bool TryResetSkill(InstanceUnit owner);
        public abstract bool TryLaunchSpell(InstanceUnit launcher, ref SpellTemplate spell);
        public abstract bool TryAddBuff(InstanceUnit owner, InstanceUnit sender, ref BuffTemplate buff);
        public abstract bool TryLaunchTrigger(InstanceUnit owner, UnitTriggerTemplate trigger, BaseTriggerEvent evt, AttackSource source);
        public abstract bool TrySummonUnit(InstanceUnit owner, SummonUnit summon, ref UnitInfo summonUnit, ref string name);
        public abstract void OnUnitDead(InstanceUnit target, InstanceUnit killer);
        public abstract void OnUnitRemoved(InstanceUnit unit);
        public abstract void OnBuffBegin(InstanceUnit unit, InstanceUnit.BuffState buff, InstanceUnit sender);
        public abstract void OnBuffUpdate(InstanceUnit unit, InstanceUnit.BuffState buff, int time);
        public abstract void OnBuffEnd(InstanceUnit unit, InstanceUnit.BuffState buff, string result);
        public abstract void OnUpdateTriggerSkill(InstanceUnit unit, int time);
        public abstract void OnGotInventoryItem(InstanceUnit unit, ItemTemplate item);
        public abstract void OnLostInventoryItem(InstanceUnit unit, ItemTemplate item);
        public abstract void OnUseItem(InstanceUnit unit, ItemTemplate item, InstanceUnit creater);
        public abstract void OnZoneHandleNetMessage(InstanceZone zone, CommonAI.Zone.Action action);
        public abstract void OnUnitHandleNetMessage(InstanceUnit unit, ObjectAction action);
    }
}

namespace CommonAI.Zone.Plugins
{
    /// <summary>
    /// What a plug-in hands the engine: its formula and its property and config objects.
    /// </summary>
    public abstract class InstanceZoneFactory
    {
        public abstract CommonAI.Zone.Instance.Formula.IFormula Formula { get; }
        public abstract IItemProperties CreateItemProperties();
        public abstract IUnitProperties CreateUnitProperties();
        public abstract IAttackProperties CreateAttackProperties();
        public abstract IBuffProperties CreateBuffProperties();
        public abstract ISkillProperties CreateSkillProperties();
        public abstract ISpellProperties CreateSpellProperties();
        public abstract IUnitTriggerProperties CreateTriggerProperties();
        public abstract ISceneProperties CreateSceneProperties();
        public abstract ICommonConfig CreateCommonCFG();
        public abstract IQuestAdapter CreateQuestAdapter(CommonAI.Zone.Instance.InstanceZone zone);
    }
}

namespace CommonAI.ZoneServer
{
    public class CreateUnitInfoR2B
    {
        public int UnitTemplateID;
        public IExternalizable UnitPropData;
    }
}

namespace CommonAI.ZoneClient
{
    public class SyncUnitInfo
    {
        public int ObjectID;
        public int TemplateID;
    }

    public class ZoneLayer
    {
        public long ServerTimeMS;
    }
}
