/*
 * Holds the hero unit data that is cloned and sent through the binary stream: full combat and
 * server data, pet data, and the unit and attack extension properties. HerosUnitProperties owns a
 * HerosUnitData as ServerData and writes it as a nested object ahead of its own fields, and
 * HerosUnitData in turn nests ServerInfo, AvatarInfo, the career skill info and PetInfo. In every
 * class ReadExternal must read the same fields in the same order and width as WriteExternal wrote
 * them. TriggerSkill also carries runtime timing state, driven by one CheckStart followed by
 * repeated CheckEnd calls. OnInit must run before Virtual returns a unit.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CommonLang;
using CommonLang.Property;
using CommonAI.Zone;
using CommonAI.Zone.Instance;
using CommonAI.Zone.Attributes;
using CommonLang.IO;
using CommonLang.IO.Attribute;

using HerosCommon;
using HerosCommon.Plugins.Skills;
namespace HerosCommon.Plugins
{
    #region HerosUnitData
    /// <summary>
    /// 英雄 单位全属性
    /// </summary>
    [MessageType(655360)]
    public class HerosUnitData : ICloneable, IExternalizable
    {
        #region 战斗属性
        /// <summary>
        /// HealthPoint is the only combat stat with a nonzero default (100); every other stat
        /// starts at 0.
        /// </summary>
        [DescAttribute("生命", "基本")]
        public int HealthPoint = 100;
        [DescAttribute("攻击", "基本")]
        public int NormalAttack;
        [DescAttribute("防御", "基本")]
        public int NormalDefense;
        [DescAttribute("破防", "基本")]
        public int BreakDef;
        [DescAttribute("暴击", "基本")]
        public int Critical;
        [DescAttribute("抗暴", "基本")]
        public int Ductility;
        [DescAttribute("最终伤害", "基本")]
        public int AddDam;
        [DescAttribute("免伤", "基本")]
        public int MinDam;
        [DescAttribute("命中", "基本")]
        public int Hit;
        [DescAttribute("闪避", "基本")]
        public int Dodge;
        [DescAttribute("吸血", "基本")]
        public int NormalVampirismPct;
        [DescAttribute("增伤", "基本")]
        public int IncDamPct;
        [DescAttribute("减伤", "基本")]
        public int DecDamPct;
        [DescAttribute("破防百分比", "扩展")]
        public int BreakDefPct;
        [DescAttribute("暴击百分比", "扩展")]
        public int CritPct;
        [DescAttribute("抗暴百分比", "扩展")]
        public int DecritPct;
        [DescAttribute("命中百分比", "扩展")]
        public int HitPct;
        [DescAttribute("闪避百分比", "扩展")]
        public int DodgePct;
        [DescAttribute("移动速度", "扩展")]
        public int MoveSpeed;
        #endregion
        #region 血瓶
        [DescAttribute("血瓶Id", "血瓶相关")]
        public int SalveId;
        [DescAttribute("血瓶数量", "血瓶相关")]
        public int SalveCount;
        #endregion

        #region 服务器数据
        /// <summary>
        /// These nested server objects start null on a new instance and are only filled by the
        /// server push, by ReadExternal or by Clone.
        /// </summary>
        [DescAttribute("游戏服务器数据", "服务器")]
        public ServerInfo ServerInfoData = null;
        /// <summary>
        /// 角色换装信息
        /// </summary>
        [DescAttribute("Avatar数据","服务器")]
        public AvatarInfo AvatarInfoData = null;
        /// <summary>
        /// 职业技能天赋 (服务器数据) 玩家
        /// </summary>
        [DescAttribute("职业天赋数据", "服务器")]
        public HerosUnitSkillInfo CareerSkillInfo;
        [DescAttribute("携带宠物数据", "服务器")]
        public PetInfo PetInfoData;
        [DescAttribute("当前任务列表", "服务器")]
        public List<int> AcceptedQuests = new List<int>();
        #endregion

        #region 数据操作
        /// <summary>
        /// 全属性拷贝给战斗属性 (服务器推送的战斗属性数据)
        /// </summary>
        public void CopyToPanelData(HerosUnitData ret)
        {
            // Copies only the 19 combat stats, from HealthPoint to MoveSpeed; the target's salve
            // fields, nested server objects and quest list are left as they were.
            ret.HealthPoint = this.HealthPoint;
            ret.NormalAttack = this.NormalAttack;
            ret.NormalDefense = this.NormalDefense;
            ret.BreakDef = this.BreakDef;
            ret.Critical = this.Critical;
            ret.Ductility = this.Ductility;
            ret.AddDam = this.AddDam;
            ret.MinDam = this.MinDam;
            ret.Hit = this.Hit;
            ret.Dodge = this.Dodge;
            ret.NormalVampirismPct = this.NormalVampirismPct;
            ret.IncDamPct = this.IncDamPct;
            ret.DecDamPct = this.DecDamPct;
            ret.BreakDefPct = this.BreakDefPct;
            ret.CritPct = this.CritPct;
            ret.DecritPct = this.DecritPct;
            ret.HitPct = this.HitPct;
            ret.DodgePct = this.DodgePct;
            ret.MoveSpeed = this.MoveSpeed;
        }

        /// <summary>
        /// The copy gets a new quest list, so later changes to one object's quests do not show in
        /// the other; the nested objects are copied through CUtils.TryClone.
        /// </summary>
        public object Clone()
        {
            return new HerosUnitData()
            {
                HealthPoint = this.HealthPoint,
                NormalAttack = this.NormalAttack,
                NormalDefense = this.NormalDefense,
                BreakDef = this.BreakDef,
                Critical = this.Critical,
                Ductility = this.Ductility,
                AddDam = this.AddDam,
                MinDam = this.MinDam,
                Hit = this.Hit,
                Dodge = this.Dodge,
                NormalVampirismPct = this.NormalVampirismPct,
                IncDamPct = this.IncDamPct,
                DecDamPct = this.DecDamPct,
                BreakDefPct = this.BreakDefPct,
                CritPct = this.CritPct,
                DecritPct = this.DecritPct,
                HitPct = this.HitPct,
                DodgePct = this.DodgePct,
                MoveSpeed = this.MoveSpeed,

                SalveId = this.SalveId,
                SalveCount = this.SalveCount,
                ServerInfoData = CUtils.TryClone<ServerInfo>(this.ServerInfoData),
                AvatarInfoData = CUtils.TryClone<AvatarInfo>(this.AvatarInfoData),
                CareerSkillInfo = CUtils.TryClone<HerosUnitSkillInfo>(this.CareerSkillInfo),
                PetInfoData = CUtils.TryClone<PetInfo>(this.PetInfoData),

                AcceptedQuests = new List<int>(this.AcceptedQuests)
            };
        }

        public void WriteExternal(IOutputStream output)
        {
            // Writes 21 ints in declaration order, then the four nested objects, then the quest
            // list. Adding a field means putting it at the same position here, in ReadExternal and
            // in Clone.
            output.PutS32(this.HealthPoint);
            output.PutS32(this.NormalAttack);
            output.PutS32(this.NormalDefense);
            output.PutS32(this.BreakDef);
            output.PutS32(this.Critical);
            output.PutS32(this.Ductility);
            output.PutS32(this.AddDam);
            output.PutS32(this.MinDam);
            output.PutS32(this.Hit);
            output.PutS32(this.Dodge);
            output.PutS32(this.NormalVampirismPct);
            output.PutS32(this.IncDamPct);
            output.PutS32(this.DecDamPct);
            output.PutS32(this.BreakDefPct);
            output.PutS32(this.CritPct);
            output.PutS32(this.DecritPct);
            output.PutS32(this.HitPct);
            output.PutS32(this.DodgePct);
            output.PutS32(this.MoveSpeed);
            output.PutS32(this.SalveId);
            output.PutS32(this.SalveCount);

            output.PutExt(this.ServerInfoData);
            output.PutExt(this.AvatarInfoData);
            output.PutExt(this.CareerSkillInfo);
            output.PutExt(this.PetInfoData);
            output.PutList<int>(this.AcceptedQuests, output.PutS32);
        }
        public void ReadExternal(IInputStream input)
        {
            // Must mirror WriteExternal exactly: reading one int too few or too many shifts every
            // later field, so the nested objects and the list would be read from the wrong bytes.
            this.HealthPoint = input.GetS32();
            this.NormalAttack = input.GetS32();
            this.NormalDefense = input.GetS32();
            this.BreakDef = input.GetS32();
            this.Critical = input.GetS32();
            this.Ductility = input.GetS32();
            this.AddDam = input.GetS32();
            this.MinDam = input.GetS32();
            this.Hit = input.GetS32();
            this.Dodge = input.GetS32();
            this.NormalVampirismPct = input.GetS32();
            this.IncDamPct = input.GetS32();
            this.DecDamPct = input.GetS32();
            this.BreakDefPct = input.GetS32();
            this.CritPct = input.GetS32();
            this.DecritPct = input.GetS32();
            this.HitPct = input.GetS32();
            this.DodgePct = input.GetS32();
            this.MoveSpeed = input.GetS32();
            this.SalveId = input.GetS32();
            this.SalveCount = input.GetS32();

            this.ServerInfoData = input.GetExt<ServerInfo>();
            this.AvatarInfoData = input.GetExt<AvatarInfo>();
            this.CareerSkillInfo = input.GetExt<HerosUnitSkillInfo>();
            this.PetInfoData = input.GetExt<PetInfo>();
            this.AcceptedQuests = input.GetList<int>(input.GetS32);
        }
        #endregion

        /// <summary>
        /// Carries the unit's name, level, profession and game server id as a string, an int, a
        /// single byte and an int.
        /// </summary>
        [MessageType(655616)]
        public class ServerInfo : IExternalizable,ICloneable
        {
            [DescAttribute("名字", "服务器")]
            public string UnitName;
            [DescAttribute("等级", "服务器")]
            public int UnitLevel;
            /// <summary>
            /// Stored as a byte and written with PutU8, so profession values must lie in 0–255.
            /// </summary>
            [DescAttribute("职业", "服务器")]
            public byte UnitProf;
            [DescAttribute("游戏服ID", "服务器")]
            public int UintId;
            public void WriteExternal(IOutputStream output)
            {
                output.PutUTF(this.UnitName);
                output.PutS32(this.UnitLevel);
                output.PutU8(this.UnitProf);
                output.PutS32(this.UintId);
            }
            public void ReadExternal(IInputStream input)
            {
                this.UnitName = input.GetUTF();
                this.UnitLevel = input.GetS32();
                this.UnitProf = input.GetU8();
                this.UintId = input.GetS32();
            }

            public object Clone()
            {
                return new ServerInfo()
                {
                    UnitName = this.UnitName,
                    UnitLevel = this.UnitLevel,
                    UnitProf = this.UnitProf,
                    UintId = this.UintId,
                };
            }
        }
        /// <summary>
        /// The avatar item list is copied into a new list on Clone and replaced with a freshly read
        /// list on ReadExternal.
        /// </summary>
        [MessageType(655872)]
        /// <summary>
        /// Avatar数据
        /// </summary>
        public class AvatarInfo : IExternalizable, ICloneable
        {
            [DescAttribute("单位换装数据", "装备")]
            public List<int> AvatarItems = new List<int>();
            public void WriteExternal(IOutputStream output)
            {
                output.PutList<int>(this.AvatarItems, output.PutS32);
            }
            public void ReadExternal(IInputStream input)
            {
                this.AvatarItems = input.GetList<int>(input.GetS32);
            }

            public object Clone()
            {
                return new AvatarInfo()
                {
                    AvatarItems = new List<int>(this.AvatarItems)
                };
            }
        }
        /// <summary>
        /// Joins a serialized trigger configuration (id, chance, value, duration, cooldown) with
        /// private runtime state that tracks whether the effect is active and whether it is cooling
        /// down.
        /// </summary>
        [MessageType(656128)]
        public class TriggerSkill : IExternalizable, ICloneable
        {
            [DescAttribute("触发技能_ID", "触发技能")]
            public VirtualUnit.TriggerSkillId TriggerSkill_ID;
            [DescAttribute("触发技能_几率", "触发技能")]
            public float TriggerSkill_P;
            [DescAttribute("触发技能_参数", "触发技能")]
            public float TriggerSkill_Value;

            [DescAttribute("触发技能_时间", "触发技能")]
            public int TriggerSkill_Time;
            [DescAttribute("触发技能_CD", "触发技能")]
            public int TriggerSkill_CD;

            public int TriggerSkill_Temp;

            public void WriteExternal(IOutputStream output)
            {
                // The enum id is sent as a 32-bit int; ReadExternal reads it back from the same
                // slot.
                output.PutS32((int)TriggerSkill_ID);
                output.PutF32(TriggerSkill_P);
                output.PutF32(TriggerSkill_Value);

                output.PutS32(TriggerSkill_Time);
                output.PutS32(TriggerSkill_CD);
            }
            public void ReadExternal(IInputStream input)
            {
                // The int is always consumed, so the stream stays aligned. If it is not a defined
                // TriggerSkillId the field keeps its current value, which on a fresh object is the
                // enum's default.
                int o = input.GetS32();
                if (Enum.IsDefined(typeof(VirtualUnit.TriggerSkillId), o))
                {
                    TriggerSkill_ID = (VirtualUnit.TriggerSkillId)o;
                }
                TriggerSkill_P = input.GetF32();
                TriggerSkill_Value = input.GetF32();

                TriggerSkill_Time = input.GetS32();
                TriggerSkill_CD = input.GetS32();
            }

            public object Clone()
            {
                return new TriggerSkill()
                {
                    TriggerSkill_ID = this.TriggerSkill_ID,
                    TriggerSkill_P = this.TriggerSkill_P,
                    TriggerSkill_Value = this.TriggerSkill_Value,
                    TriggerSkill_Time = this.TriggerSkill_Time,
                    TriggerSkill_CD = this.TriggerSkill_CD,
                };
            }



            /// <summary>
            /// This runtime state is neither serialized nor cloned, so every clone or deserialized
            /// copy starts idle, with no active effect and no cooldown.
            /// </summary>
            private bool isStart = false;
            private bool isCD = false;

            private int passtime = 0;
            /// <summary>
            /// Starts the effect only when it is neither active nor cooling down and the chance is
            /// strictly greater than the roll. With TriggerSkill_P = 0.3, a roll of 0.25 starts it
            /// and a roll of 0.3 does not. Starting sets both flags and resets passtime, so the
            /// duration and the cooldown are timed from the same moment.
            /// </summary>
            public bool CheckStart(float ran)
            {
                if (!isStart && !isCD)
                {
                    if (TriggerSkill_P > ran)
                    {
                        isStart = true;
                        isCD = true;
                        passtime = 0;
                        return true;
                    }
                }
                return false;
            }
            /// <summary>
            /// The same start as the roll-based overload, but with no chance check: it succeeds
            /// whenever the skill is idle.
            /// </summary>
            public bool CheckStart()
            {
                if (!isStart && !isCD)
                {
                    isStart = true;
                    isCD = true;
                    passtime = 0;
                    return true;
                }
                return false;
            }
            /// <summary>
            /// Adds the elapsed time, clears the cooldown once passtime reaches TriggerSkill_CD,
            /// and returns true only on the call where the active duration runs out. With Time =
            /// 3000, CD = 5000 and steps of 1000, the third call returns true; the cooldown lasts
            /// until the fifth call, and CheckStart fails until then.
            /// </summary>
            public bool CheckEnd(int time)
            {
                passtime += time;
                if (isCD)
                {
                    if (passtime >= TriggerSkill_CD)
                    {
                        isCD = false;
                    }
                }
                // isStart is cleared at the moment it returns true, so each activation reports its
                // end once. If CD is shorter than Time, the cooldown clears first, but CheckStart
                // stays blocked while isStart is true.
                if (isStart)
                {
                    if (passtime >= TriggerSkill_Time)
                    {
                        isStart = false;
                        return true;
                    }
                }
                return false;
            }
        }
        /// <summary>
        /// Holds the carried pet's template id, level and skill list; each skill is written and
        /// read as a nested object.
        /// </summary>
        [MessageType(656384)]
        public class PetInfo : IExternalizable, ICloneable
        {
            [DescAttribute("宠物模板ID", "宠物")]
            [TemplateID(typeof(UnitInfo))]
            public int PetTemplateID = 0;
            [DescAttribute("宠物等级", "宠物")]
            public int PetLevel = 0;
            [DescAttribute("宠物技能", "宠物")]
            public List<PetSkillData> PetSkills = new List<PetSkillData>();

            /// <summary>
            /// The skill list is copied through CUtils.CloneList, so the copy's list is a separate
            /// list object.
            /// </summary>
            public object Clone()
            {
                return new PetInfo()
                {
                    PetTemplateID = this.PetTemplateID,
                    PetLevel = this.PetLevel,
                    PetSkills = CUtils.CloneList<PetSkillData>(this.PetSkills),
                };
            }

            public void WriteExternal(IOutputStream output)
            {
                output.PutS32(this.PetTemplateID);
                output.PutS32(this.PetLevel);
                output.PutList<PetSkillData>(this.PetSkills, output.PutExt);
            }
            public void ReadExternal(IInputStream input)
            {
                this.PetTemplateID = input.GetS32();
                this.PetLevel = input.GetS32();
                this.PetSkills = input.GetList<PetSkillData>(input.GetExt<PetSkillData>);
            }

            /// <summary>
            /// A linear scan that returns the first skill whose PetSkillID equals id, or null if
            /// none does; if ids repeat, the earliest entry wins.
            /// </summary>
            public PetSkillData GetSkill(int id)
            {
                for (int i = 0; i < PetSkills.Count; ++i )
                {
                    if (PetSkills[i].PetSkillID == id)
                        return PetSkills[i];
                }
                return null;
            }
            public override string ToString()
            {
                 // Shows only how many skills the pet has, for example "宠物: [3]个技能" for three
                 // skills.
                 return string.Format("宠物: [{0}]个技能", PetSkills.Count);
            }
        }
    }
    #endregion
    #region 宠物全属性
    /// <summary>
    /// 宠物 单位全属性
    /// </summary>
    [MessageType(655369)]
    public class HerosPetData : ICloneable, IExternalizable
    {
        /// <summary>
        /// Pet-side data: the level and the object id of the master unit, each sent as a 32-bit
        /// int.
        /// </summary>
        [DescAttribute("宠物等级", "宠物")]
        public int PetLevel;
        [DescAttribute("主人单位ID", "宠物")]
        public int MasterObjectID;

        public object Clone()
        {
            return new HerosPetData() 
            {
                PetLevel = this.PetLevel,
                MasterObjectID = this.MasterObjectID
            };
        }

        public void WriteExternal(IOutputStream output)
        {
            output.PutS32(this.PetLevel);
            output.PutS32(this.MasterObjectID);
        }
        public void ReadExternal(IInputStream input)
        {
            this.PetLevel = input.GetS32();
            this.MasterObjectID = input.GetS32();
        }
    }
    #endregion

    /// <summary>
    /// Unit extension properties: the server data, stun immunity, armor type, rage tuning values
    /// and three model resource names, plus the VirtualUnit built in OnInit.
    /// </summary>
    [MessageType(655361)]
    [DescAttribute("战斗属性")]
    public class HerosUnitProperties : IUnitProperties, ICloneable, IExternalizable
    {
        /// <summary>
        /// 真正战斗用的属性对象
        /// </summary>
        private VirtualUnit mVirtual;
        /// <summary>
        /// Null until OnInit runs. The virtual unit is not copied by Clone and not serialized, so a
        /// clone or deserialized instance needs OnInit again before use.
        /// </summary>
        public VirtualUnit Virtual { get { return this.mVirtual; } }

        /// <summary>
        /// 服务器推送的战斗属性
        /// </summary>
        [DescAttribute("服务器推送数据", "服务器")]
        public HerosUnitData ServerData = new HerosUnitData();
        /// <summary>
        /// 免疫任何Stun效果
        /// </summary>
        [DescAttribute("免疫Stun", "BOSS")]
        public bool IgnoreStun = false;
        /// <summary>
        /// 护甲类型
        /// </summary>
        [DescAttribute("护甲类型", "功防")]
        public HerosAmmorType AmmorType = HerosAmmorType.Player_Light;
        /// <summary>
        /// 10%血起自动回复怒气数值
        /// </summary>
        [DescAttribute("10%血量对应的怒气值","怒气相关")]
        public int ManaPer10Hp = 0;
        /// <summary>
        /// 死亡系数 怒气掉落
        /// </summary>
        [DescAttribute("死亡掉落的怒气值","怒气相关")]
        public int ManaDeadDrop = 0;

        /// <summary>
        /// Three model resource names, keyed to how much health the unit has left; each is sent as
        /// a UTF string.
        /// </summary>
        [DescAttribute("多血模型", "资源")]
        [ResourceID]
        public string FileName_Enough;
        [DescAttribute("半血模型", "资源")]
        [ResourceID]
        public string FileName_Half;
        [DescAttribute("少血模型", "资源")]
        [ResourceID]
        public string FileName_Empty;
        /// <summary>
        /// Builds a new VirtualUnit from the owner, the owner's Info and this object; calling it
        /// again replaces the previous virtual unit.
        /// </summary>
        public void OnInit(InstanceUnit owner)
        {
            this.mVirtual = new VirtualUnit(owner, owner.Info, this);

        }
        public override string ToString()
        {
            return "Heros 单位扩展属性";
        }

        /// <summary>
        /// Copies the configuration and clones ServerData through TryClone; the virtual unit is
        /// left null in the copy.
        /// </summary>
        public object Clone()
        {
            return new HerosUnitProperties()
            {
                ServerData = CUtils.TryClone<HerosUnitData>(ServerData),
                IgnoreStun = this.IgnoreStun,
                ManaPer10Hp = this.ManaPer10Hp,
                ManaDeadDrop = this.ManaDeadDrop,
                AmmorType = this.AmmorType,
                FileName_Enough = this.FileName_Enough,
                FileName_Half = this.FileName_Half,
                FileName_Empty = this.FileName_Empty,
            };
        }

        /// <summary>
        /// ServerData goes first as a nested object, then the flag, the two rage values, the armor
        /// type and the three file names.
        /// </summary>
        public void WriteExternal(IOutputStream output)
        {
            output.PutExt(this.ServerData);
            output.PutBool(this.IgnoreStun);
            output.PutS32(this.ManaPer10Hp);
            output.PutS32(this.ManaDeadDrop);
            // The armor type is narrowed to a single byte, so its enum values must lie in 0–255 to
            // survive the trip.
            output.PutU8((byte)this.AmmorType);
            output.PutUTF(this.FileName_Enough);
            output.PutUTF(this.FileName_Half);
            output.PutUTF(this.FileName_Empty);
        }
        /// <summary>
        /// Reads in the same order WriteExternal writes; the armor byte is cast straight back to
        /// the enum with no range check.
        /// </summary>
        public void ReadExternal(IInputStream input)
        {
            this.ServerData = input.GetExt<HerosUnitData>();
            this.IgnoreStun = input.GetBool();
            this.ManaPer10Hp = input.GetS32();
            this.ManaDeadDrop = input.GetS32();
            this.AmmorType = (HerosAmmorType)input.GetU8();
            this.FileName_Enough = input.GetUTF();
            this.FileName_Half = input.GetUTF();
            this.FileName_Empty = input.GetUTF();
        }
    }

    /// <summary>
    /// 攻击属性
    /// </summary>
    [DescAttribute("攻击属性")]
    [MessageType(655362)]
    public class HerosAttackProperties : IAttackProperties, ICloneable, IExternalizable
    {
        /// <summary>
        /// A percentage, so the default of 100 means a ratio of one to one.
        /// </summary>
        [DescAttribute("技能系数(百分数)")]
        public float AttackRatioPrecent = 100f;

        /// <summary>
        /// Defaults to 0. Its description says a nonzero value deals percentage damage and skips
        /// the combat formula.
        /// </summary>
        [DescAttribute("直接掉血(百分数)，假如此值不为0，则百分比掉血，忽略战斗公式")]
        public float AttackBloodPrecent = 0f;

        [DescAttribute("是否不触发被动技能")]
        public bool IsDontDoSkill = false;

        public override string ToString()
        {
            return "Heros 攻击扩展属性";
        }
        public object Clone()
        {
            return new HerosAttackProperties()
            {
                AttackRatioPrecent = this.AttackRatioPrecent,
                AttackBloodPrecent = this.AttackBloodPrecent,
                IsDontDoSkill = this.IsDontDoSkill
            };
        }

        /// <summary>
        /// Writes two floats and a bool; ReadExternal reads them back in the same order.
        /// </summary>
        public void WriteExternal(IOutputStream output)
        {
            output.PutF32(this.AttackRatioPrecent);
            output.PutF32(this.AttackBloodPrecent);
            output.PutBool(this.IsDontDoSkill);
        }
        public void ReadExternal(IInputStream input)
        {
            this.AttackRatioPrecent = input.GetF32();
            this.AttackBloodPrecent = input.GetF32();
            this.IsDontDoSkill = input.GetBool();
        }
    }

}
