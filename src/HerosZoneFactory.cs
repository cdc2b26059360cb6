/*
 * Plugs the Heros rules into the zone engine. HerosZoneFactory hands the engine Heros property
 * types and one HerosFormula, whose overrides mostly cast each unit's Info.Properties to
 * HerosUnitProperties and forward the event to that object's Virtual. InitPluginsData loads the
 * CSV tables once into the static csv field and starts battle skill setup, and BindLogger sends
 * configuration errors to the static VirtualUnit.log. HerosQuestAdapter accepts quest operations
 * without acting on them, and HerosConfig holds tunable battle and text settings, exposing the
 * most recently constructed instance through Instance.
 */
using System.Collections.Generic;
using System.Xml;

using CommonAI.Zone;
using CommonAI.Zone.Helper;
using CommonAI.Zone.Instance;
using HerosCommon.Plugins.CsvInit;
using CommonAI.Zone.Plugins;
using CommonLang.IO;
using CommonLang;
using CommonAI.Zone.ZoneEditor;
using CommonAI.Zone.UnitTriggers;

using CommonLang.Collection;
using System.IO;
using CommonLang.Log;
using CommonLang.Concurrent;
using CommonLang.Property;

namespace HerosCommon.Plugins
{

	public class HerosFormula : CommonAI.Zone.Instance.Formula.IFormula
	{

		internal static XLSLoader xls;
		/// <summary>
		/// Static, so every HerosFormula shares one loaded table set; it stays null until
		/// InitPluginsData completes without throwing.
		/// </summary>
		internal static CsvLoader csv;

		#region 战斗范式

		public override  void OnEditorSaving(DirectoryInfo data_root, List<FileInfo> savedfiles, AtomicFloat progress_percent)
		{ 
			// Writes nothing and marks progress as finished at once.
			progress_percent.GetAndSet(1f);
		}

		public override  void OnEditorPluginSaved(EditorTemplatesData datas, List<XmlDocument> xls2csv,
				DirectoryInfo xls_dir, List<FileInfo> savedfiles, AtomicFloat progress_percent)
		{
			// Export of editor data and the xls-to-csv documents is left entirely to XLSWriter.
			XLSWriter.SaveOnEditor(datas, xls2csv, xls_dir, progress_percent);
		}
		public override void InitPluginsData(EditorTemplates data_root)
		{
            // Tables and skill setup load only on the first call that succeeds. Later calls with
            // another data_root reuse that load.
            if (csv == null)
            {
                CsvLoader loader = new CsvLoader();
                // If this load or the skill setup below throws, csv is still null and the next
                // call tries again from scratch.
                loader.LoadInRuntime(data_root.DataRoot);

                // Runs after the tables are loaded, with the editor templates rather than the data
                // root.
                HerosCommon.Plugins.Skills.HerosBattleSkill.BeginInit(data_root.Templates);
                // Published last, so no caller sees tables that are missing or half loaded.
                csv = loader;
            }
		}

		public override void BindLogger(Logger log)
		{ //配置表错误 输出到 LOG
			// A static field, so the logger bound last is the one every unit writes to.
			VirtualUnit.log = log;
		}

		/// <summary>
		/// Both units must carry HerosUnitProperties; the target's Virtual resolves the hit against
		/// the attacker's Virtual, and its int result goes back to the engine unchanged.
		/// </summary>
		public override int OnHit(InstanceUnit attacker, CommonAI.Zone.Instance.Formula.AttackSource source
			, InstanceUnit targget)
		{
			HerosUnitProperties atk = attacker.Info.Properties as HerosUnitProperties;
			HerosUnitProperties tag = targget.Info.Properties as HerosUnitProperties;
			return tag.Virtual.OnHit(atk.Virtual, source);
		}

		public override void OnTriggerStart(InstanceUnit unit, InstanceUnit.TriggerState trigger, InstanceUnit target)
		{
			HerosUnitProperties atk = unit.Info.Properties as HerosUnitProperties;
			HerosUnitProperties tag = target.Info.Properties as HerosUnitProperties;
			// Unlike OnHit, the unit that owns the trigger handles the event, receiving the
			// target's Virtual.
			atk.Virtual.OnTriggerStart(trigger, tag.Virtual);
		}

		public override bool TryLaunchSkill(InstanceUnit unit, InstanceUnit.SkillState skill)
		{
			HerosUnitProperties p = unit.Info.Properties as HerosUnitProperties;
			return p.Virtual.TryLaunchSkill(skill);
		}

		public override bool TryResetSkill(InstanceUnit owner)
		{
			HerosUnitProperties p = owner.Info.Properties as HerosUnitProperties;
			return p.Virtual.TryResetSkill();
		}

        public override bool TryLaunchSpell(InstanceUnit launcher, ref SpellTemplate spell)
		{ 
			HerosUnitProperties p = launcher.Info.Properties as HerosUnitProperties;
			return p.Virtual.TryLaunchSpell(ref spell);
		}

        /// <summary>
        /// The owner's stun immunity is checked before the sender is consulted, so an immune owner
        /// can veto a buff the sender would allow.
        /// </summary>
        public override bool TryAddBuff(InstanceUnit owner, InstanceUnit sender
			, ref BuffTemplate buff)
		{ 
			HerosUnitProperties p = owner.Info.Properties as HerosUnitProperties;
			HerosUnitProperties s = sender.Info.Properties as HerosUnitProperties;
			if( p.IgnoreStun )
			{
				HerosBuffProperties b = buff.Properties as HerosBuffProperties;
				if( buff.MakeStun )
					return false;
				// Any nonzero flat or percentage move speed change counts, whether it speeds up or
				// slows down: a buff with MoveSpeed_Pct of -20 is refused for an IgnoreStun owner.
				if( 0 != b.MoveSpeed || 0!= b.MoveSpeed_Pct )
					return false;
			}
            // The sender's Virtual makes the final call and gets the buff by ref, so it may swap
            // or alter the template.
            return s.Virtual.TrySendBuff(ref buff, p.Virtual);
		}

		public override bool TryLaunchTrigger(InstanceUnit owner, UnitTriggerTemplate trigger, BaseTriggerEvent evt, CommonAI.Zone.Instance.Formula.AttackSource source )
		{ 
			HerosUnitProperties p = owner.Info.Properties as HerosUnitProperties;
            return p.Virtual.TryLaunchTrigger(trigger, evt, source);

		}

		public override bool TrySummonUnit(InstanceUnit owner, SummonUnit summon, ref UnitInfo summonUnit, ref string name)
		{ 
			// Every summon is permitted, and summonUnit and name are passed back unchanged.
			return true;
		}

		#endregion

		#region 单位生命周期

		public override void OnUnitDead(InstanceUnit targget, InstanceUnit killer)
		{ 
			HerosUnitProperties tag = targget.Info.Properties as HerosUnitProperties;
			HerosUnitProperties atk = killer.Info.Properties as HerosUnitProperties;
			// The dead unit's Virtual handles its death and receives the killer's Virtual.
			tag.Virtual.OnUnitDead(atk.Virtual);
		}

		public override void OnUnitRemoved(InstanceUnit unit)
		{ 
			HerosUnitProperties p = unit.Info.Properties as HerosUnitProperties;
			p.Virtual.OnUnitRemoved();
		}

        #endregion

        #region Buff API

        public override void OnBuffBegin(InstanceUnit unit, InstanceUnit.BuffState buff, InstanceUnit sender)
		{ 
			HerosUnitProperties p = unit.Info.Properties as HerosUnitProperties;
			p.Virtual.OnBuffBegin(buff);
		}

		public override void OnBuffUpdate(InstanceUnit unit
			, InstanceUnit.BuffState buff, int time)
		{ 
			HerosUnitProperties p = unit.Info.Properties as HerosUnitProperties;
			// The engine's time value is passed through unchanged.
			p.Virtual.OnBuffUpdate(buff, time);
        }

		public override void OnBuffEnd(InstanceUnit unit
			, InstanceUnit.BuffState buff, string result)
		{ 
			HerosUnitProperties p = unit.Info.Properties as HerosUnitProperties;
			p.Virtual.OnBuffEnd(buff);
		}


        public override void OnUpdateTriggerSkill(InstanceUnit unit, int time)
        {
			HerosUnitProperties p = unit.Info.Properties as HerosUnitProperties;
			p.Virtual.OnTriggerSkillUpdate(time);
		}
		#endregion

		#region 物品交互
		public override void OnGotInventoryItem(InstanceUnit unit, ItemTemplate item)
		{
			HerosUnitProperties p = unit.Info.Properties as HerosUnitProperties;
			p.Virtual.OnGotItem(item);
		}

		/// <summary>
		/// Losing an item has no effect on the unit's Virtual.
		/// </summary>
		public override void OnLostInventoryItem(InstanceUnit unit, ItemTemplate item)
		{ }

		public override void OnUseItem(InstanceUnit unit, ItemTemplate item, InstanceUnit creater)
		{
			HerosUnitProperties p = unit.Info.Properties as HerosUnitProperties;
			p.Virtual.OnUseItem(item);
		}

		#endregion

		#region 网络消息

		/// <summary>
		/// Zone-level messages are ignored; only unit messages are forwarded.
		/// </summary>
		public override void OnZoneHandleNetMessage(InstanceZone zone, Action action)
		{ }

		public override void OnUnitHandleNetMessage(InstanceUnit unit, ObjectAction action)
		{ 
			HerosUnitProperties p = unit.Info.Properties as HerosUnitProperties;
			p.Virtual.OnHandleNetMessage(action);
        }

        #endregion
    }
    
    public class HerosZoneFactory : InstanceZoneFactory
    {
        /// <summary>
        /// One formula per factory, but its table data lives in static fields and is shared by all
        /// factories.
        /// </summary>
        private HerosFormula mFormula = new HerosFormula();

        public override CommonAI.Zone.Instance.Formula.IFormula Formula
        { get { return mFormula; } }

        #region 工厂方法
        /// <summary>
        /// Each factory method returns a new, separate properties object on every call.
        /// </summary>
        public override IItemProperties CreateItemProperties()
        { return new HerosItemProperties(); }
        public override IUnitProperties CreateUnitProperties()
        { return new HerosUnitProperties(); }
        public override IAttackProperties CreateAttackProperties()
        { return new HerosAttackProperties(); }
        public override IBuffProperties CreateBuffProperties()
        { return new HerosBuffProperties(); }
        public override ISkillProperties CreateSkillProperties()
        { return new HerosSkillProperties(); }
        public override ISpellProperties CreateSpellProperties()
        { return new HerosSpellProperties(); }
        public override IUnitTriggerProperties CreateTriggerProperties()
        { return new HerosUnitTriggerProperties(); }
        public override ISceneProperties CreateSceneProperties()
        { return new HerosSceneProperties(); }

        public override ICommonConfig CreateCommonCFG()
        { return new HerosConfig(); }

        public override IQuestAdapter CreateQuestAdapter(InstanceZone zone)
        { return new HerosQuestAdapter(zone); }
        #endregion
    }

    /// <summary>
    /// Every quest operation is accepted and does nothing.
    /// </summary>
    public class HerosQuestAdapter : IQuestAdapter
	{ 
		public HerosQuestAdapter(InstanceZone zone)
			: base(zone)
		{ }

		#region 任务交互操作

		public override void DoAcceptQuest(string playerUUID, string quest, string args)
		{ 
		}

		public override void DoCommitQuest(string playerUUID, string quest, string args)
		{ 
		}

		public override void DoDropQuest(string playerUUID, string quest, string args)
		{ 
		}

		public override void DoUpdateQuestStatus(string playerUUID, string quest, string key, string value)
		{ 
		}
		#endregion

	}

    [DescAttribute("公共配置")]
    public class HerosConfig : ICommonConfig
    {
        /// <summary>
        /// Null until the first HerosConfig is constructed.
        /// </summary>
        private static HerosConfig s_instance = null;
        public override string ToString()
        { return "Heros 配置扩展属性"; }
        public static HerosConfig Instance
        {
            get { return HerosConfig.s_instance; }
            private set { HerosConfig.s_instance = value; }
        }

        public HerosConfig()
        {
            // Each construction replaces the shared instance, so the newest HerosConfig is the one
            // Instance returns.
            Instance = this;
        }


        [DescAttribute("生成技能配置是否增加注释", "编辑器")]
        public bool EDITOR_GEN_SKILL_CONFIG_ANNOTATION = false;

        [DescAttribute("获取金币提示", "提示")]
        public string RICH_TXT_UNIT_GOT_MONEY = "<font face=\"Arial\" size=\"20\" color=\"ffffff00\">获取金币</font>";

        [DescAttribute("获取金币提示（显示数量）", "提示")]
        public string RICH_TXT_UNIT_GOT_MONEY_COUNT = "<font face=\"Arial\" size=\"20\" color=\"ffffff00\">获取金币{0}</font>";

            [DescAttribute("伤害波幅范围", "战斗公式")]
        public float BATTLE_DAMAGE_FIX_RANGE = 0.075f; //伤害波幅范围

        [DescAttribute("暴击倍数", "战斗公式")]
        public float BATTLE_CRITICAL_RATE = 2;  //暴击倍数

            [DescAttribute("系数", "战斗公式")]
        public float BATTLE_COEFFICIENT = 220;   // 系数

            [DescAttribute("修正", "战斗公式")]
        public float BATTLE_CORRECTION = 2000;   // 修正


            #region 战斗公式 - 固定伤害
            [DescAttribute("(人)打(建筑物)固定伤害", "战斗公式 - 固定伤害")]
        public int BATTLE_PLAYER_HIT_BUILDING_FIXED_DAMAGE = 25;  //人打建筑物固定扣血
            [DescAttribute("(载具)打(建筑物)固定伤害", "战斗公式 - 固定伤害")]
        public int BATTLE_VEHICLE_HIT_BUILDING_FIXED_DAMAGE = 100;   //载具打建筑物固定扣血
            [DescAttribute("(首领)打(建筑物)固定伤害", "战斗公式 - 固定伤害")]
        public int BATTLE_BOSS_HIT_BUILDING_FIXED_DAMAGE = 200;  //首领打建筑物固定扣血
        #endregion


        #region 战斗公式 - 伤害修正
        [DescAttribute("(人)打(载具)伤害修正", "战斗公式 - 伤害修正")]
        public float BATTLE_PLAYER_HIT_VEHICLE_MULTIPLY = 0.25f;   //人打载具伤害修正
        [DescAttribute("(人)打(首领)伤害修正", "战斗公式 - 伤害修正")]
        public float BATTLE_PLAYER_HIT_BOSS_MULTIPLY = 0.25f;   //人打首领伤害修正
        [DescAttribute("(载具)打(人)伤害修正", "战斗公式 - 伤害修正")]
        public float BATTLE_VEHICLE_HIT_PLAYER_MULTIPLY = 1;  //载具打人伤害修正
        [DescAttribute("(载具)打(首领)伤害修正", "战斗公式 - 伤害修正")]
        public float BATTLE_VEHICLE_HIT_BOSS_MULTIPLY = 0.25f;   //载具打首领伤害修正
        [DescAttribute("(首领)打(人)伤害修正", "战斗公式 - 伤害修正")]
        public float BATTLE_BOSS_HIT_PLAYER_MULTIPLY = 1.25f; //首领打人伤害修正
        [DescAttribute("(首领)打(载具)伤害修正", "战斗公式 - 伤害修正")]
        public float BATTLE_BOSS_HIT_VEHICLE_MULTIPLY = 1.25f; //首领打载具伤害修正
        [DescAttribute("(宠物)打(首领)伤害修正", "战斗公式 - 伤害修正")]
        public float BATTLE_PET_HIT_BOSS_MULTIPLY = 0.25f; //宠物打Boss修正
        [DescAttribute("(宠物)打(人)伤害修正", "战斗公式 - 伤害修正")]
        public float BATTLE_PET_HIT_PLAYER_MULTIPLY = 1; //宠物打人修正
        [DescAttribute("(宠物)打(载具)伤害修正", "战斗公式 - 伤害修正")]
        public float BATTLE_PET_HIT_VEHICLE_MULTIPLY = 0.25f; //宠物打载具修正
        #endregion

        #region 战斗公式 - 百分比扣血
        [DescAttribute("(建筑物)打(人)扣除血总量百分比", "战斗公式 - 百分比扣血")]
        public float BATTLE_BUILDING_HIT_PLAYER_MAX_HP_PCT_DAMAGE = 25f;//建筑物攻击玩家 扣除总血量百分比

        [DescAttribute("(建筑物)打(载具)扣除血总量百分比", "战斗公式 - 百分比扣血")]
        public float BATTLE_BUILDING_HIT_VEHICLE_MAX_HP_PCT_DAMAGE = 7f;//建筑物攻击战车 扣除总血量百分比

        [DescAttribute("(建筑物)打(首领)扣除血总量百分比","战斗公式 - 百分比扣血")]
        public float BATTLE_BUILDING_HIT_BOSS_MAX_HP_PCT_DAMAGE = 1f;//建筑物攻击首领 扣除总血量百分比
        #endregion
    }
}
