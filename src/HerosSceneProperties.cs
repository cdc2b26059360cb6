/*
 * Describes per-scene battle rules: a battle type, plus revival settings for PVP, team dungeons
 * and open-field battles. Most settings are tables with one entry per revival attempt, in seconds
 * or costs. `RebirthCost` is a nested serializable record of diamond, gold and item cost used as
 * list elements. `Clone` copies the arrays and builds new lists through `CUtils.CloneList`.
 * `WriteExternal` writes the enum, a count, the arrays and the lists in one order, and
 * `ReadExternal` mirrors it, replacing each array and list with one built from the stream.
 */
using System;
using System.Collections.Generic;
using CommonAI.Zone;
using CommonLang.Property;
using CommonLang.IO.Attribute;
using CommonLang.IO;
using CommonLang;

namespace HerosCommon.Plugins
{
    [Desc("场景属性")]
    [MessageType(655368)]
    public class HerosSceneProperties : ISceneProperties
    {
        /// <summary>
        /// Members take values by declaration order, starting at `PVE` = 0, and are streamed as
        /// 8-bit enums. Appending a member keeps existing encoded values valid; inserting one in
        /// the middle shifts every later value.
        /// </summary>
        public enum BattleType : byte
        {
            [Desc("PVE场景")]
            PVE,
            [Desc("组队副本")]
            TEAM_DUNGEON,
            [Desc("1V1, 3V3")]
            MOBA_PVP,
            [Desc("切磋")]
            SINGLE_PVP,
            [Desc("野外战场")]
            WILD_PVP,
        }

        /// <summary>
        /// `RebirthCost` has its own `MessageType` and implements the clone and externalize pair
        /// itself, so it can be streamed as a list element through `PutExt`/`GetExt`.
        /// </summary>
        [MessageType(655376)]
        public class RebirthCost : ICloneable, IExternalizable
        {
            [Desc("消耗钻石")]
            public int Diamond;

            [Desc("消耗金币")]
            public int Gold;

            [Desc("消耗道具")]
            public int ItemID;

            public object Clone()
            {
                return new RebirthCost
                {
                    Diamond = Diamond,
                    Gold = Gold,
                    ItemID = ItemID
                };
            }

            public void WriteExternal(IOutputStream output)
            {
                output.PutS32(Diamond);
                output.PutS32(Gold);
                output.PutS32(ItemID);
            }

            public void ReadExternal(IInputStream input)
            {
                Diamond = input.GetS32();
                Gold = input.GetS32();
                ItemID = input.GetS32();
            }

            /// <summary>
            /// True only when all three costs are zero. For example, {0, 0, 0} is empty, while {0,
            /// 5, 0} is not.
            /// </summary>
            public bool IsEmpty
            {
                get 
                {
                    if (Diamond == 0 && Gold == 0 && ItemID == 0)
                    { 
                        return true;
                    }
                    return false;
                }
            }
        }

        [Desc("战斗类型", "类型")]
        public BattleType BType = BattleType.PVE;

        /// <summary>
        /// `Desc` reads this as the seconds each successive revival needs. The default has nine
        /// entries, from 10 rising by 5 to 50.
        /// </summary>
        [Desc("PVP单位复活时间（每次需要多少秒）", "PVP")]
        public int[] PVP_PlayerRebirthTimeSEC = new int[] { 10, 15, 20, 25, 30, 35, 40, 45, 50 };

        /// <summary>
        /// Per `Desc`, 0 means no limit on automatic revival and -1 forbids it entirely.
        /// </summary>
        [Desc("单位自动复活限制，0表示无限制，-1表示禁止自动复活", "组队副本")]
        public int Dungeon_RebirthCountLimit = 0;

        [Desc("单位确认复活倒计时时间（每次需要多少秒）", "组队副本")]
        public int[] Dungeon_EveryRebirthConfirmTimeSEC = new int[] { 10, 15, 20, 25, 30, 35, 40, 45, 50 };

        /// <summary>
        /// Both cost lists start empty, so a scene lists no revival costs unless its data adds
        /// entries.
        /// </summary>
        [Desc("单位额外复活每次费用", "组队副本")]
        public List<RebirthCost> Dungeon_EveryRebirthCost = new List<RebirthCost>();

        [Desc("单位确认复活倒计时时间（每次需要多少秒）", "野外战场")]
        public int[] Wild_PVP_EveryRebirthConfirmTimeSEC = new int[] { 10, 15, 20, 25, 30, 35, 40, 45, 50 };

        [Desc("单位立即复活每次费用", "野外战场")]
        public List<RebirthCost> Wild_PVP_ImmediatelyRebirthCost = new List<RebirthCost>();

        public HerosSceneProperties()
        {
        }

        public override string ToString()
        {
            return "Heros 场景扩展属性";
        }

        /// <summary>
        /// The int arrays are copied with `Array.Clone`, which for ints yields independent arrays.
        /// Editing a copy's timing table therefore leaves the source untouched.
        /// </summary>
        public object Clone()
        {
            return new HerosSceneProperties
            {
                BType = BType,
                PVP_PlayerRebirthTimeSEC = (int[])PVP_PlayerRebirthTimeSEC.Clone(),
                Dungeon_RebirthCountLimit = Dungeon_RebirthCountLimit,
                Dungeon_EveryRebirthConfirmTimeSEC = (int[])Dungeon_EveryRebirthConfirmTimeSEC.Clone(),
                Dungeon_EveryRebirthCost = CUtils.CloneList(Dungeon_EveryRebirthCost),
                Wild_PVP_EveryRebirthConfirmTimeSEC = (int[])Wild_PVP_EveryRebirthConfirmTimeSEC.Clone(),
                Wild_PVP_ImmediatelyRebirthCost = CUtils.CloneList(Wild_PVP_ImmediatelyRebirthCost)
            };
        }

        public void WriteExternal(IOutputStream output)
        {
            output.PutEnum8(BType);
            // Arrays and lists are streamed with an element writer: `PutS32` for each int, and
            // `PutExt` for each `RebirthCost`.
            output.PutArray<int>(PVP_PlayerRebirthTimeSEC, output.PutS32);
            output.PutS32(Dungeon_RebirthCountLimit);
            output.PutArray<int>(Dungeon_EveryRebirthConfirmTimeSEC, output.PutS32);
            output.PutList(Dungeon_EveryRebirthCost, output.PutExt<RebirthCost>);
            output.PutArray<int>(Wild_PVP_EveryRebirthConfirmTimeSEC, output.PutS32);
            output.PutList(Wild_PVP_ImmediatelyRebirthCost, output.PutExt<RebirthCost>);
        }

        /// <summary>
        /// Each `GetArray`/`GetList` result replaces the field outright, so the default tables set
        /// at construction are discarded on read.
        /// </summary>
        public void ReadExternal(IInputStream input)
        {
            BType = input.GetEnum8<BattleType>();
            PVP_PlayerRebirthTimeSEC = input.GetArray<int>(input.GetS32);
            Dungeon_RebirthCountLimit = input.GetS32();
            Dungeon_EveryRebirthConfirmTimeSEC = input.GetArray<int>(input.GetS32);
            Dungeon_EveryRebirthCost = input.GetList(input.GetExt<RebirthCost>);
            Wild_PVP_EveryRebirthConfirmTimeSEC = input.GetArray<int>(input.GetS32);
            Wild_PVP_ImmediatelyRebirthCost = input.GetList(input.GetExt<RebirthCost>);
        }
    }
}
