/*
 * Defines two battle messages on the zone's PlayerEvent and ObjectAction bases. One is a death
 * notice that carries a death count, a confirm time, diamond and gold costs and a lose flag. The
 * other is a rebirth request that adds no fields of its own. Each override calls the base
 * serializer first, so the base fields lead the stream and the subclass fields follow in one fixed
 * order on both sides.
 */
using CommonAI.Zone;
using CommonLang.IO;
using CommonLang.IO.Attribute;
using CommonLang.Log;

namespace HerosCommon.BattleMessage
{
    [MessageType(35329)]
    public class PlayerDeadEventB2C : PlayerEvent, KeyMessage
    {
        public int DeadCount;
        public int ConfrimTimeSEC;
        public int DiamondCost;
        public int GoldCost;
        public bool IsLose;

        /// <summary>
        /// Leaves every field at its default until ReadExternal fills it.
        /// </summary>
        public PlayerDeadEventB2C() { }

        public PlayerDeadEventB2C(int unit_id, int deadcount,int confrimTimeSec, int diamondCost, int goldCost, bool is_lose)
            : base(unit_id)
        {
            DeadCount = deadcount;
            ConfrimTimeSEC = confrimTimeSec;
            DiamondCost = diamondCost;
            GoldCost = goldCost;
            IsLose = is_lose;
        }

        public override void WriteExternal(IOutputStream output)
        {
            base.WriteExternal(output);
            output.PutS32(DeadCount);
            output.PutS32(ConfrimTimeSEC);
            output.PutS32(DiamondCost);
            output.PutS32(GoldCost);
            // The flag is written last as a bool. ReadExternal must read these five values in
            // exactly this order, or every later field shifts.
            output.PutBool(IsLose);

        }

        public override void ReadExternal(IInputStream input)
        {
            base.ReadExternal(input);
            DeadCount = input.GetS32();
            ConfrimTimeSEC = input.GetS32();
            DiamondCost = input.GetS32();
            GoldCost = input.GetS32();
            IsLose = input.GetBool();
        }
    }

    [MessageType(35330)]
    public class PlayerRebirthRequestC2B : ObjectAction
    {
        public PlayerRebirthRequestC2B() { }

        public PlayerRebirthRequestC2B(int unit_id) : base(unit_id) { }

        /// <summary>
        /// Both overrides only forward to the base, so the payload is just the base action's
        /// fields.
        /// </summary>
        public override void WriteExternal(IOutputStream output)
        {
            base.WriteExternal(output);
        }

        public override void ReadExternal(IInputStream input)
        {
            base.ReadExternal(input);
        }
    }
}
